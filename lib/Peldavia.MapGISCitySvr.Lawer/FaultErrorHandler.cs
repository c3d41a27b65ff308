using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// The error handler that the Lawer's services add to each of their channel dispatchers
    /// (ApplyDispatchBehavior). It leaves the exception unhandled and the fault that the host
    /// makes of it as it is: the caller gets the exception's message.
    /// </summary>
    public class FaultErrorHandler : IErrorHandler
    {
        public bool HandleError(Exception error)
        {
            return false;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
        }
    }
}
