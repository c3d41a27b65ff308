// Stand-in for what Mono's contract description lacks: .NET takes a service class's non-public methods
// marked [OperationContract] (where the class is its own contract) as operations, Mono only its public
// ones (099's FenvoLorRest holds most of its operations as private methods). Before the endpoint's
// dispatcher is built, the missing ones are added to the contract by Mono's own description builder.
using System.Linq;
using System.Reflection;
using System.ServiceModel.Description;

namespace System.ServiceModel.Web
{
    static class NonPublicOperations
    {
        static readonly MethodInfo create = typeof(ServiceHost).Assembly
            .GetType("System.ServiceModel.Description.ContractDescriptionGenerator")
            ?.GetMethod("GetOrCreateOperation", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);

        public static void Add(ServiceEndpoint endpoint)
        {
            ContractDescription contract = endpoint.Contract;
            Type type = contract.ContractType;
            if (create == null || type == null || type.IsInterface)
                return;
            foreach (MethodInfo mi in type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                OperationContractAttribute oca = mi.GetCustomAttributes(typeof(OperationContractAttribute), true).Cast<OperationContractAttribute>().FirstOrDefault();
                if (oca == null || contract.Operations.Any(o => o.SyncMethod == mi))
                    continue;
                create.Invoke(null, new object[] { contract, mi, mi, oca, null, false, type });
            }
        }
    }
}
