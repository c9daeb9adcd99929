using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Runs every Timer once a frame on simulated time, driven by StaticUpdater. While IsPause is
    /// set, Suspendable timers stand still and LifeCycle timers keep running.
    /// </summary>
    public class TimerManager : Singleton<TimerManager>
    {
        private List<Timer> timers = new List<Timer>();

        public bool IsPause { get; set; }

        public Timer AddTimer(float delay, Action callBack, Timer.TimerType timerType = Timer.TimerType.Suspendable, uint repeatCount = 1)
        {
            Timer timer = new Timer(delay, callBack, timerType, repeatCount);
            AddTimer(timer);
            return timer;
        }

        public Timer AddTimer(Timer timer)
        {
            if (!timers.Contains(timer))
            {
                timer.isDone = false;
                timers.Add(timer);
            }
            // Adding is idempotent; it also remakes the updater's object if a scene reset took it.
            Singleton<StaticUpdater>.Instance.AddRenderUpdateCallBack(Update);
            return timer;
        }

        /// <summary>
        /// Stops the timer; null or an already finished timer is ignored.
        /// </summary>
        public void RemoveTimer(Timer timer)
        {
            if (timer == null)
            {
                return;
            }
            timer.isDone = true;
            timers.Remove(timer);
        }

        /// <summary>
        /// A countdown as h:mm:ss, or mm:ss under an hour.
        /// </summary>
        public string GetLeftTimeString(float leftTime)
        {
            return UtilTools.TimeLabel(Mathf.CeilToInt(leftTime));
        }

        /// <summary>
        /// Seconds from time until now on the game's clock.
        /// </summary>
        public double GetDataInternal(DateTime time)
        {
            return (Singleton<SystemTime>.Instance.GetNowSystemDateTime() - time).TotalSeconds;
        }

        private void Update()
        {
            if (timers.Count == 0)
            {
                return;
            }
            // A callback may add or remove timers, or dispose the manager.
            Timer[] running = timers.ToArray();
            for (int i = 0; i < running.Length; i++)
            {
                Timer timer = running[i];
                if (timer.isDone || (IsPause && timer.timerType == Timer.TimerType.Suspendable))
                {
                    continue;
                }
                try
                {
                    timer.Tick(timer.timerType == Timer.TimerType.LifeCycle ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            timers.RemoveAll(t => t.isDone);
        }

        public override void Dispose()
        {
            for (int i = 0; i < timers.Count; i++)
            {
                timers[i].isDone = true;
            }
            timers.Clear();
            Singleton<StaticUpdater>.Instance.RemoveRenderUpdateCallBack(Update);
            base.Dispose();
        }
    }
}
