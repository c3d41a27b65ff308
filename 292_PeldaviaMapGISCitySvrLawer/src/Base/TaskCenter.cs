// 文件名：TaskCenter.cs
// 创建时间：2011-1-27
using System.Collections;
using System.Threading;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// Keeps a list of scheduled tasks and starts or stops all of them or one at a time.
    /// </summary>
    public class TaskCenter
    {
        /// <summary>
        /// An untyped list in insertion order; duplicates are allowed.
        /// </summary>
        ArrayList m_scheduleTasks;
        public TaskCenter()
        {
            m_scheduleTasks = new ArrayList();
        }

        public void AddTask(Task newTask)
        {
            m_scheduleTasks.Add(newTask);
        }

        public void DelTask(Task delTask)
        {
            // Removes only the first matching entry and does nothing if the task is not in the
            // list.
            m_scheduleTasks.Remove(delTask);
        }

        public void StartAllTask()
        {
            // Adding or removing tasks during this loop makes the enumerator throw.
            foreach (Task task in ScheduleTasks)
            {
                StartTask(task);
            }
        }

        public void StartTask(Task task)
        {
            // Execute is attached only when Job is empty, so a task's own callback is kept and
            // repeated starts don't attach Execute twice.
            if (task.Job == null)
            {
                task.Job += new TimerCallback(task.Execute);
            }
            task.Start();
        }

        public void TerminateAllTask()
        {
            foreach (Task task in ScheduleTasks)
            {
                TerminateTask(task);
            }
        }

        public void TerminateTask(Task task)
        {
            task.Stop();
        }

        private ArrayList ScheduleTasks
        {
            get { return m_scheduleTasks; }
        }
    }
}
