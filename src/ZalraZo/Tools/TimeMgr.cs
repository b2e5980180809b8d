/*
 * Creates Timers and subscribes their Update to a shared driver, built on first use as a
 * GameObject with an MTimeDriver that survives scene loads. Named timers are kept in a dictionary:
 * starting a name already there restarts that timer and ignores the new span, count and actions,
 * and Stop by name stops it, runs its onEnd and forgets it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace ZalraZo.Tools
{
    public class TimeMgr : Singleton<TimeMgr>
    {

        /// <summary>
        /// Timer.ReStart and Timer.Stop use it too, so they rely on a Start having created it.
        /// </summary>
        public static IDriver driver;

        private Dictionary<string, Timer> timeDic = new Dictionary<string, Timer>();

        public Timer Start(string name, float spanTime, int times, Action ac, Action onEnd = null)
        {
            if (timeDic.ContainsKey(name))
            {
                timeDic[name].ReStart();
            }
            else
            {
                timeDic[name] = Start(spanTime, times, ac, onEnd);
            }
            return timeDic[name];
        }

        public Timer Start(float spanTime, int times, Action ac)
        {
            if (driver == null)
            {
                GameObject go = new GameObject("MTimerDriver");
                GameObject.DontDestroyOnLoad(go);
                driver = go.AddComponent<MTimeDriver>();

            }
            Timer timer = new Timer(spanTime, times, ac);
            driver.DriverLoop += timer.Update;

            return timer;
        }

        public Timer Start(float spanTime, int times, Action ac, Action onEnd)
        {
            Timer timer = Start(spanTime, times, ac);
            timer.onEnd = onEnd;
            return timer;
        }

        public void Stop(string name)
        {
            if (timeDic.ContainsKey(name))
            {
                var timer = timeDic[name];
                timer.Stop();
                timeDic.Remove(name);
            }
        }
    }
}
