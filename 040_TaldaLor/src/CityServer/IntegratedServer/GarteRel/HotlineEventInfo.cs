/*
 * Defines the data contracts for two listings. HotlineEventPageResult wraps a page of
 * HotlineEventInfo items with a total count. SimpleRecordResult adds a list of SimpleRecord items
 * and a total to the success flag and message it inherits from OperResult. All classes share one
 * contract namespace, so their serialized element names are qualified the same way.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace CityServer.IntegratedServer.GarteRel
{
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class HotlineEventInfo
    {
        /// <summary>
        /// Every event field is carried as a plain string, including the time, pictures and
        /// position fields, so serialization neither checks nor converts their format; the Order
        /// values fix the element order from 0 to 12.
        /// </summary>
        [DataMember(Order = 0)]
        public string id;

        [DataMember(Order = 1)]
        public string eventID;

        [DataMember(Order = 2)]
        public string eventState;

        [DataMember(Order = 3)]
        public string reportTime;

        [DataMember(Order = 4)]
        public string reportDepart;

        [DataMember(Order = 5)]
        public string reporter;

        [DataMember(Order = 6)]
        public string pictures;

        [DataMember(Order = 7)]
        public string position;

        [DataMember(Order = 8)]
        public string address;

        [DataMember(Order = 9)]
        public string eventInfo;

        [DataMember(Order = 10)]
        public string eventType;

        [DataMember(Order = 11)]
        public string user;

        [DataMember(Order = 12)]
        public string phone;
    }

    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class HotlineEventPageResult
    {
        /// <summary>
        /// total is set independently of list, and nothing here ties it to list.Count.
        /// </summary>
        [DataMember(Order = 0)]
        public int total;

        [DataMember(Order = 1)]
        public List<HotlineEventInfo> list;
    }

    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class SimpleRecord
    {
        [DataMember(Order = 0)]
        public long id;
        [DataMember(Order = 1)]
        public string fileName;
        [DataMember(Order = 2)]
        public string reporter;
        [DataMember(Order = 3)]
        public string department;
        [DataMember(Order = 4)]
        public string reportTime;
    }

    /// <summary>
    /// Order starts at 2 so the members follow success and msg at 0 and 1 in one increasing
    /// sequence; DataContractSerializer writes base-class members before derived ones.
    /// </summary>
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class SimpleRecordResult : OperResult
    {
        [DataMember(Order = 2)]
        public List<SimpleRecord> records;
        [DataMember(Order = 3)]
        public int total;
    }

    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class OperResult
    {
        [DataMember(Order = 0)]
        public bool success;
        [DataMember(Order = 1)]
        public string msg;
    }
}
