/*
 * Runs the delegates registered on ThreadHandler on a new thread, passing the caller's sender and
 * null event arguments. The class returns the fixed load code "ThreadLocal" and gives out shallow
 * copies of itself.
 */
using System;
using System.Threading;
using System.ServiceModel;

namespace Peldavia.MapGISCitySvr.Lawer.Base {
    public class CityThread:IThread {
        /// <summary>
        ///     名称:_GetLoadCode
        ///     大概作用:返回固定字符串
        /// </summary>
        /// <returns>返回值:ThreadLocal</returns>
        public string _GetLoadCode() {
            return "ThreadLocal";
        }
        /// <summary>
        /// 名称:Clone
        /// 大概作用:获取当前实例的浅表副本并返回。
        /// </summary>
        /// <returns>返回值:当前实例的浅表副本。</returns>
        public object Clone() {
            // The copy shares the handler list held at the time of copying. Handlers added later
            // to one object do not appear on the other, because each += gives that object a new
            // delegate.
            return this.MemberwiseClone();
        }
        /// <summary>
        ///     事件名称:ThreadHandler
        ///     大概作用:API开发人员可以登记此事件,以便在组织API开发人员编写的代码体调用并执行。
        /// </summary>
        public event EventHandler ThreadHandler;
        /// <summary>
        ///     名称:Start
        ///     大概作用:启动线程
        /// </summary>
        /// <param name="sender">事件的发送者，可以传送自定义对象</param>
        /// <param name="e">事件参数，为null</param>
        public void Start(object sender, EventArgs e) {
            // A missing handler fails at once on the caller's thread, before any thread is
            // created.
            if (ThreadHandler == null) {
                throw (new FaultException("没有发现有效事件，可能原因是ThreadHandler没有添加有效事件"));
            }
            // A new thread is started for each call; Start does not wait for it.
            Thread thread = new Thread(new ParameterizedThreadStart(_Start));
            thread.Start(sender);
        }
        /// <summary>
        ///     名称:_Start
        ///     大概作用:辅助线程启动
        /// </summary>
        /// <param name="sender">事件的发送者，可以传送自定义对象</param>
        private void _Start(object sender) {
            // Returns quietly if every handler was removed before the new thread runs.
            if (ThreadHandler == null) {
                return;
            }
            // Exceptions thrown by handlers are not caught here and surface on the new thread.
            ThreadHandler(sender, null);
        }
    }
}
