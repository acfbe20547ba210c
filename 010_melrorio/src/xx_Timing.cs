using System;
using System.Diagnostics;

namespace melrorio
{
    /// <summary>
    /// Measures the steps of a job and reports them through xx_Debug.
    /// </summary>
    public class xx_Timing
    {
        private readonly Stopwatch m_total = new Stopwatch();
        private TimeSpan m_last;

        public void Start()
        {
            m_last = TimeSpan.Zero;
            m_total.Reset();
            m_total.Start();
        }

        /// <summary>
        /// Reports the time since Start or the previous Time call.
        /// </summary>
        public void Time(string description)
        {
            TimeSpan now = m_total.Elapsed;
            xx_Debug.Message("{0}: {1:0} ms", description, (now - m_last).TotalMilliseconds);
            m_last = now;
        }

        /// <summary>
        /// Reports the time since Start.
        /// </summary>
        public void TimeTotal(string description)
        {
            xx_Debug.Message("{0}: {1:0} ms total", description, m_total.Elapsed.TotalMilliseconds);
        }
    }
}
