using System.Runtime.Serialization;

namespace Peldavia.LorlaLix.Lawer.Entity
{
    /// <summary>
    /// The reply of 096's report exports (IReportREST), carrying a value of type T; no part holds
    /// the service that fills it, so it has no members yet.
    /// </summary>
    [DataContract]
    public class Result<T>
    {
    }
}
