/*
 * Keeps a single 30-minute timer whose firing calls MyFunctions.ClearAllData; Start restarts the
 * countdown and Stop halts it.
 */
using System;
using System.Timers;

namespace communityhealth
{
    public static class InactivityHandler
    {
        static Timer inactivityTimer;
        public static void Start()
        {
            // Each call to Start stops the previous timer before making a new one.
            Stop();
            inactivityTimer = new Timer();
            inactivityTimer.Interval = (new TimeSpan(0, 30, 0)).TotalMilliseconds;
            // Elapsed runs on a thread-pool thread, and with AutoReset left true the data is
            // cleared again every 30 minutes until Stop.
            inactivityTimer.Elapsed += (sender, e) =>
            {
                MyFunctions.ClearAllData();
            };
            inactivityTimer.Enabled = true;
        }

        public static void Stop()
        {
            if (inactivityTimer == null)
                return;
            
            inactivityTimer.Stop();
        }
    }
}
