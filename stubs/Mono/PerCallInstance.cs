// Stand-in for what .NET's dispatcher does and Mono 6.8's does not: a service without a session (webHttpBinding) whose
// ServiceBehavior does not ask for one instance (InstanceContextMode.Single) gets a new instance of its class for each
// call, disposed after it, as PerSession and PerCall both come to without a session; Mono hands every call the same
// instance, so what one call leaves in its fields the next reads. WebHttpTemplateOrderBehavior wraps each operation's
// invoker with this one.
using System.ServiceModel.Dispatcher;

namespace System.ServiceModel.Web
{
    internal class PerCallInstanceInvoker : IOperationInvoker
    {
        private readonly IOperationInvoker inner;

        private PerCallInstanceInvoker(IOperationInvoker inner)
        {
            this.inner = inner;
        }

        public static void Apply(DispatchRuntime runtime, Type serviceType)
        {
            ServiceBehaviorAttribute behavior = (ServiceBehaviorAttribute)Attribute.GetCustomAttribute(serviceType, typeof(ServiceBehaviorAttribute));
            if (behavior != null && behavior.InstanceContextMode == InstanceContextMode.Single)
                return;
            foreach (DispatchOperation operation in runtime.Operations)
                if (operation.Invoker != null && !(operation.Invoker is PerCallInstanceInvoker))
                    operation.Invoker = new PerCallInstanceInvoker(operation.Invoker);
        }

        public object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            object own = instance == null ? null : Activator.CreateInstance(instance.GetType(), true);
            try
            {
                return inner.Invoke(own, inputs, out outputs);
            }
            finally
            {
                (own as IDisposable)?.Dispose();
            }
        }

        public bool IsSynchronous { get { return inner.IsSynchronous; } }
        public object[] AllocateInputs() { return inner.AllocateInputs(); }
        public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state) { return inner.InvokeBegin(instance, inputs, callback, state); }
        public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result) { return inner.InvokeEnd(instance, out outputs, result); }
    }
}
