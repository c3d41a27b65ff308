/*
 * Holds one IThread object made from the "Thread" load code in Assembly.xml, and gives each caller
 * a clone of it.
 */
namespace Peldavia.MapGISCitySvr.Lawer.Base {
    public class ThreadTool {
        // 字段
        private static IThread ithread = null;
        /// <summary>
        ///     属性名称:InstanceThread
        ///     大概作用:获取线程实例的副本
        /// </summary>
        static public IThread InstanceThread {
            get {
                // Created on first use, so the first read loads Assembly.xml.
                if (ithread == null) {
                    Refresh();
                }
                // Each caller gets its own clone, so registering handlers on it does not change
                // the shared object.
                return (IThread)ithread.Clone();
            }
        }
        /// <summary>
        ///     名称:Refresh
        ///     大概作用:刷新
        /// </summary>
        static public void Refresh() {
            // An empty service name skips LinkGroup mappings, so DefObj or the first item decides
            // the type. AssemblyTool caches the created object, so Refresh here clones the same
            // cached instance unless AssemblyTool.Refresh runs first.
            ithread = (IThread)AssemblyTool.IFrameworkInstance<IThread>("Thread","").Clone();
        }
    }
}
