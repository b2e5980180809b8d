/*
 * Each frame, calls DriverLoop with Time.deltaTime; TimeMgr creates it and Timers subscribe their
 * Update.
 */
using UnityEngine;
using System;


namespace ZalraZo.Tools
{
    public class MTimeDriver : MonoBehaviour, IDriver
    {
        public Action<float> DriverLoop { get; set; }

        private void Update()
        {
            if (DriverLoop != null)
            {
                DriverLoop(Time.deltaTime);
            }
        }
    }
}
