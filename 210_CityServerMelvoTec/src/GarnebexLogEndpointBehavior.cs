/*
 * Hooks into a WCF service endpoint. When the service side is built, each operation gets a
 * GarnebexParameterValidater as a parameter inspector and the channel dispatcher gets a
 * GarnebexErrorHandler. Binding parameters, the client side and validation are left untouched.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace CityServer.MelvoTec
{
    /// <summary>
    /// GarnebexLogEndpointBehavior 终结点行为：每个操作加上参数验证(GarnebexParameterValidater，权限认证与日志)，通道加上错误处理(GarnebexErrorHandler)
    /// </summary>
    public class GarnebexLogEndpointBehavior : IEndpointBehavior
    {
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            foreach (DispatchOperation operation in endpointDispatcher.DispatchRuntime.Operations)
            {
                // A new inspector is added per operation, so operations share no inspector
                // instance.
                operation.ParameterInspectors.Add(new GarnebexParameterValidater());
            }
            // Added once, outside the loop, because error handlers belong to the channel
            // dispatcher and serve all of its operations.
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(new GarnebexErrorHandler());
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
