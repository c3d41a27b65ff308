/*
 * Describes one station by ID, name and category as a data contract; all three are strings that
 * stay null until assigned.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    /// <summary>
    /// 厂站JSON数据结构
    /// </summary>
    [DataContract(Namespace = "http://www.raltetec.com/civ")]
    public class ScadaStation
    {
        [DataMember]
        public String StationID;

        [DataMember]
        public String Name;

        [DataMember]
        public String Category;

    }
}
