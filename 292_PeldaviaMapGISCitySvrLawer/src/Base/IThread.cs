/*
 * A startable unit of work: Start has an event-handler signature, and ThreadHandler is an event
 * others subscribe to.
 */
using System;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 线程接口，类似IRunnable
    /// </summary>
    public interface IThread : IServiceFactory, ICloneable
    {
        event EventHandler ThreadHandler;
        void Start(object sender, EventArgs e);
    }
}
