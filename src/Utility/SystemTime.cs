using System;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// The game's clock in Unix seconds. OpenTime starts it from the device's clock; online, the
    /// login then sets systemCurrTime from the server. From there it runs on the engine's time
    /// (Time.realtimeSinceStartup). Close keeps the last time in PlayerPrefs, so that GetTimeLegal
    /// can tell at the next start whether the device's clock was set back behind it.
    /// </summary>
    public class SystemTime : Singleton<SystemTime>
    {
        private const string LastTimeKey = "SystemTime_LastTime";
        /// <summary> Seconds a device clock may lag the last kept time and still count as right. </summary>
        private const long LegalLag = 300;

        /// <summary> True when the clock follows the server's time, false when the device's. </summary>
        public bool isOnLile;

        private bool isOpen;
        private long startTime;
        private float startRealtime;

        /// <summary>
        /// Now, in whole seconds; setting it starts the clock there. While the clock is closed it
        /// is the device's clock.
        /// </summary>
        public long systemCurrTime
        {
            get { return GetCurrMilliseconds() / 1000; }
            set
            {
                startTime = value;
                startRealtime = Time.realtimeSinceStartup;
                isOpen = true;
            }
        }

        public void OpenTime()
        {
            systemCurrTime = DeviceSeconds();
        }

        /// <summary>
        /// Stops the clock and keeps its time for the next start's GetTimeLegal.
        /// </summary>
        public void Close()
        {
            if (isOpen)
            {
                PlayerPrefs.SetString(LastTimeKey, systemCurrTime.ToString());
                PlayerPrefs.Save();
            }
            isOpen = false;
        }

        /// <summary>
        /// Stops the clock after the device's time was found wrong; nothing is kept.
        /// </summary>
        public void CloseTimeError()
        {
            isOpen = false;
        }

        /// <summary>
        /// False when the device's clock is behind the time kept at the last Close.
        /// </summary>
        public bool GetTimeLegal()
        {
            long lastTime;
            if (!long.TryParse(PlayerPrefs.GetString(LastTimeKey, string.Empty), out lastTime))
            {
                return true;
            }
            return DeviceSeconds() + LegalLag >= lastTime;
        }

        public long GetCurrMilliseconds()
        {
            if (!isOpen)
            {
                return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            }
            return startTime * 1000 + (long)Math.Round((Time.realtimeSinceStartup - startRealtime) * 1000.0);
        }

        /// <summary> Now in Unix milliseconds. </summary>
        public long GetTimeStamp()
        {
            return GetCurrMilliseconds();
        }

        /// <summary> Now as local date and time. </summary>
        public DateTime GetNowSystemDateTime()
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(GetCurrMilliseconds()).LocalDateTime;
        }

        private static long DeviceSeconds()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
