using System;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// One callback run by TimerManager every interval, repeatCount times, after which the timer
    /// ends by itself. A float interval is in seconds. An int interval counts frames: callers step
    /// an animation with Timer(1, step, type, n), one step a frame for n frames.
    /// </summary>
    public class Timer
    {
        public enum TimerType
        {
            /// <summary> Game time: stands still while TimerManager.IsPause is set and follows Time.timeScale. </summary>
            Suspendable,
            /// <summary> Runs for the life of the app on unscaled time, through pauses (stamina refill, time limits). </summary>
            LifeCycle
        }

        private readonly float interval;
        private readonly bool countFrames;
        private readonly Action callBack;
        private uint repeatCount;
        private float elapsed;

        public TimerType timerType { get; private set; }

        /// <summary> Set once the timer has fired its last time or was removed. </summary>
        public bool isDone { get; internal set; }

        public Timer(float interval, Action callBack, TimerType timerType, uint repeatCount = 1)
        {
            this.interval = interval;
            this.callBack = callBack;
            this.timerType = timerType;
            this.repeatCount = repeatCount;
        }

        public Timer(int frames, Action callBack, TimerType timerType, uint repeatCount)
            : this((float)frames, callBack, timerType, repeatCount)
        {
            countFrames = true;
        }

        /// <summary> Seconds until the next call. </summary>
        public float LeftTime
        {
            get
            {
                float left = interval - elapsed;
                return countFrames ? left * Time.deltaTime : left;
            }
        }

        /// <summary>
        /// Advances by deltaTime seconds (or one frame) and makes every call that falls due.
        /// </summary>
        internal void Tick(float deltaTime)
        {
            elapsed += countFrames ? 1f : deltaTime;
            // The small margin absorbs float error from summing frame steps (5 x 0.02 < 0.1).
            while (!isDone && elapsed >= interval - 0.0001f)
            {
                elapsed -= interval;
                repeatCount--;
                if (repeatCount == 0)
                {
                    isDone = true;
                }
                if (callBack != null)
                {
                    callBack();
                }
                if (interval <= 0f)
                {
                    break;
                }
            }
        }
    }
}
