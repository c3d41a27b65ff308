/*
 * Extends System.Timers.Timer so that each timer carries an integer ID and a ProjectTimerInfo
 * object.
 */
using System.Timers;

namespace ValsaTix
{
    public class ProjectCaseTimer : Timer
    {
        private int id;
        private ProjectTimerInfo paramCaseInfo;

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public ProjectTimerInfo caseInfo
        {
            get { return paramCaseInfo; }
            set { paramCaseInfo = value; }
        }
        public ProjectCaseTimer()
        {
        }
        /// <summary>
        /// Timeout is in milliseconds, and setting AutoReset makes Elapsed fire again after each
        /// interval rather than only once.
        /// </summary>
        public ProjectCaseTimer(double timeout)
        {
            this.Interval = timeout;
            this.AutoReset = true;
        }
    }
}
