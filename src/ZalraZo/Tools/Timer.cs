/*
 * Runs an action each time the delta times fed to Update add up to more than spanTime, and ends
 * after the given count. With spanTime 1, times 3 and 0.4 s frames, the sums 0.4, 0.8 and 1.2 fire
 * at 1.2 s, the sum resets to 0 dropping the spare 0.2, and after the third firing times reaches 0
 * and Stop unsubscribes and runs onEnd. A count of 0 or less is never decremented, so such a timer
 * repeats until stopped. Pause and Resume only gate Update.
 */
using System;
using UnityEngine;


namespace ZalraZo.Tools
{

    public class Timer
    {

        public Action onEnd;
        private float passedTime;
        private int times;
        private float spanTime;
        private Action action;
        private bool begin;
        private int resetTimes;

        public Timer(float spanTime, int times, Action ac)
        {
            this.spanTime = spanTime;
            this.times = times;
            resetTimes = times;
            action = ac;
            begin = true;

        }

        /// <summary>
        /// Resets the count and elapsed time, and puts a timer that ran out back on the driver. The
        /// pause state is unchanged, so a paused timer stays paused.
        /// </summary>
        public void ReStart()
        {
            times = resetTimes;
            passedTime = 0;
            TimeMgr.driver.DriverLoop -= Update;
            TimeMgr.driver.DriverLoop += Update;
        }

        public void Pause()
        {
            begin = false;
        }

        public void Resume()
        {
            begin = true;
        }

        public void Stop()
        {
            TimeMgr.driver.DriverLoop -= Update;
            if (onEnd != null)
            {
                onEnd();
            }
            Debug.Log("UI:计时器停止");
        }

        public void Update(float t)
        {
            if (!begin)
            {
                return;
            }

            passedTime += t;

            if (passedTime > spanTime)
            {
                passedTime = 0;
                action();
                if (times > 0)
                {
                    times--;
                    if (times == 0)
                    {
                        Stop();
                    }
                }
            }

        }

    }

}
