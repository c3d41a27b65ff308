// Stand-in for what .NET's dispatcher does and Mono 6.8's does not: call each operation's
// parameter inspectors (DispatchOperation.ParameterInspectors), BeforeCall in order before the
// operation and AfterCall in reverse order after it, passing each its own correlation state.
// WebHttpTemplateOrderBehavior wraps every operation's invoker with this one; the inspectors are
// read at call time, so those that behaviors add later run too.
using System.Linq;
using System.ServiceModel.Dispatcher;

namespace System.ServiceModel.Web
{
    public class ParameterInspectingInvoker : IOperationInvoker
    {
        private readonly DispatchOperation operation;
        private readonly IOperationInvoker inner;

        public ParameterInspectingInvoker(DispatchOperation operation, IOperationInvoker inner)
        {
            this.operation = operation;
            this.inner = inner;
        }

        public static void Apply(DispatchRuntime runtime)
        {
            foreach (DispatchOperation operation in runtime.Operations)
            {
                if (operation.Invoker != null && !(operation.Invoker is ParameterInspectingInvoker))
                {
                    operation.Invoker = new ParameterInspectingInvoker(operation, operation.Invoker);
                }
            }
        }

        public bool IsSynchronous
        {
            get { return inner.IsSynchronous; }
        }

        public object[] AllocateInputs()
        {
            return inner.AllocateInputs();
        }

        public object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            RemoteEndpoint.Add(OperationContext.Current);
            IParameterInspector[] inspectors = operation.ParameterInspectors.ToArray();
            object[] states = new object[inspectors.Length];
            for (int i = 0; i < inspectors.Length; i++)
            {
                states[i] = inspectors[i].BeforeCall(operation.Name, inputs);
            }
            object result = inner.Invoke(instance, inputs, out outputs);
            for (int i = inspectors.Length - 1; i >= 0; i--)
            {
                inspectors[i].AfterCall(operation.Name, outputs, result, states[i]);
            }
            return result;
        }

        public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
        {
            return inner.InvokeBegin(instance, inputs, callback, state);
        }

        public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
        {
            return inner.InvokeEnd(instance, out outputs, result);
        }
    }
}
