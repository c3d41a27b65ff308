/*
 * Data contract holding an id, a name, a state and the previous and next maintenance times. All
 * are strings, so the time values carry no format check.
 */
using System;


using System.Runtime.Serialization;

namespace CityServer.Common
{
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class Property
    {
        [DataMember(Order = 0)]
        public String id;
        [DataMember(Order = 1)]
        public String name;
        [DataMember(Order = 2)]
        public String state;        
        [DataMember(Order = 3)]
        public String prevMaintainTime;        
        [DataMember(Order = 4)]
        public String nextMaintainTime;
    }
}
