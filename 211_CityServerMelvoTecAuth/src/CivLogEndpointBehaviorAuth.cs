/*
 * A WCF endpoint behavior that acts only on the service side: each operation of the endpoint gets
 * its own CivParameterValidaterAuth parameter inspector. Binding parameters, client behavior and
 * validation do nothing, and no error handler is added.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace CityServer.MelvoTecAuth
{
    /// <summary>
    /// Endpoint behavior that CivLogBehaviorExtensionElementAuth names: every operation passes
    /// CivParameterValidaterAuth (the system's authorization code) before it runs.
    /// </summary>
    public class CivLogEndpointBehaviorAuth : IEndpointBehavior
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
                // Parameter inspectors run around every call of the operation. A fresh instance
                // per operation keeps inspector state from being shared between operations.
                operation.ParameterInspectors.Add(new CivParameterValidaterAuth());
            }
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
