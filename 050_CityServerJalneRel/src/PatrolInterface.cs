/*
 * Exposes CaseManagerInjection as PatrolInterface in this namespace without adding any members.
 */
namespace CityServer.JalneRel {
    using System.Data.SqlClient;
    using TelnoDex;

    public class PatrolInterface : CaseManagerInjection {
    }
}
