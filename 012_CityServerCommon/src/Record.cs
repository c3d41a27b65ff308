/*
 * Data contract for one entry with id, maintainman, description and time, all strings. Order 0 to
 * 3 fixes their serialized sequence.
 */
using System;


using System.Runtime.Serialization;

namespace CityServer.Common
{
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class Record
    {
        [DataMember(Order = 0)]
        public String id;
        [DataMember(Order = 1)]
        public String maintainman;
        [DataMember(Order = 2)]
        public String description;
        [DataMember(Order = 3)]
        public String time;
    }
}
