/*
 * Pairs a string list with AuxUserRow rows; neither list is initialized, so both start null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.WelriTra
{
    [DataContract]
    public class AuxUserResult
    {
        [DataMember]
        public List<string> auxUserFields { get; set; }
        [DataMember]
        public List<AuxUserRow> auxUsers { get; set; }
    }
}
