namespace CityServer.MelvoTecSql
{
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;

    /// <summary>
    /// Endpoint behavior that CivLogBehaviorExtensionElementSql names: every operation's string
    /// parameters pass CivParameterValidater (SQL and script checks) and the channel's errors go
    /// to CivErrorHandler.
    /// </summary>
    public class CivLogEndpointBehavior : IEndpointBehavior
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
                operation.ParameterInspectors.Add(new CivParameterValidater());
            }
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(new CivErrorHandler());
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
