using System;
using System.Threading;

namespace SoldaNor
{
    class AlarmClock : IDisposable
    {
        private Timer Timer;
        private bool IsDisposed;
        private int DueTime;
        private TimerCallback Callback;
        private bool Expired;
        private int Period = -1; //snooze
        /// <summary>
        /// Constructor for the class. 
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="state"></param>
        /// <param name="dueTime"></param>
        /// <param name="period"></param>
        public AlarmClock(TimerCallback callback, object state, int dueTime, int period = -1)
        {
            DueTime = dueTime;
            Callback = callback;
            Period = period;

            // The timer starts here, so the callback can fire before the constructor returns; Snooze
            // restarts it with the same period.
            Timer = new Timer(AlarmClockCallback, state, dueTime, period);
        }
        /// <summary>
        /// Readonly property that indicates wether the  alarm has been triggered or not
        /// </summary>
        public bool HasExpired { get { return Expired; } }
        /// <summary>
        /// Private callback method that's passed to the Timer. 
        /// Marks the instance of this class as expired by setting the Boolean HasExpired property to true. 
        /// </summary>
        /// <param name="state"></param>
        private void AlarmClockCallback(object state)
        {
            // Set before the user callback runs, so the callback already sees HasExpired as true.
            Expired = true;
            Callback(state);
        }
        /// <summary>
        /// Public method to reinitialize an alarm with the same interval.
        /// </summary>
        public void Snooze()
        {
            // Cleared before Change, so a very short DueTime that fires at once still leaves Expired
            // set.
            Expired = false;
            // The alarm fires after DueTime milliseconds, then repeats every Period as it did at
            // construction.
            Timer.Change(DueTime, Period);
        }
        /// <summary>
        /// Public dispose method that actually calls the private dispose method to dispose resources. 
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Actual method that handles all the resources disposal. 
        /// Currently it only disposes the local instance of the timer.
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Guards against a second dispose, so calling Dispose twice is harmless.
                if (!IsDisposed)
                {
                    if (Timer != null)
                        Timer.Dispose();

                    IsDisposed = true;
                }
            }

        }
    }
}
