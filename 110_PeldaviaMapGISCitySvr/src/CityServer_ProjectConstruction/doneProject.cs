/*
 * Data contract for a record holding a numeric id and username, password, email and phone strings,
 * serialized by DataContractSerializer in the declared Order 1 to 5.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.CityServer_ProjectConstruction
{
     [DataContract]
    public class doneProject
    {
        [DataMember(Order = 1)]
        public int id { get; set; }

        [DataMember(Order = 2)]
        public string username { get; set; }

        [DataMember(Order = 3)]
        public string password { get; set; }

        [DataMember(Order = 4)]
        public string email { get; set; }

        [DataMember(Order = 5)]
        public string phone { get; set; }
    }
}
