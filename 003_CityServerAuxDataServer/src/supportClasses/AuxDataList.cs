/*
 * Wraps a success flag and a string-to-string map, serialized under the keys Success and List.
 */
using System.Collections.Generic;
using System.ServiceModel.Web;
using System.Runtime.Serialization;
using CityServer.DataTypes;
using System.ServiceModel;
using CityServer.Lawer;
using System.IO.Ports;

namespace CityServer.AuxDataServer.supportClasses
{
    [DataContract]
    public class AuxDataList
    {
        /// <summary>
        /// Creating the dictionary here lets callers add entries at once, and List is not null
        /// unless it is reassigned.
        /// </summary>
        public AuxDataList() {
            auxid_name = new Dictionary<string,string> ();
        }

        [DataMember(Order=0,Name = "Success")]
        public bool Success { get; set; }

        [DataMember(Order=1,Name = "List")]
        public Dictionary<string, string> auxid_name { set; get; }
    }
}
