/*
 * Defines the serializable reply of an attribute query: a success flag, a message, and a list of
 * records, each an OID with name/value pairs held as strings. The constructors fill every string
 * and list, so a new reply is a failure with an empty message and no records instead of holding
 * nulls.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 属性结果查询结构
    /// </summary>
    [DataContract()]
    public class AttInfoResult
    {
        public AttInfoResult()
        {
            isSuccess = false;
            Msg = string.Empty;
            attInfo = new List<AttInfo>();
        }

        [DataMember(Order = 1)]
        public bool isSuccess { get; set; }

        [DataMember(Order = 2)]
        public string Msg { get; set; }

        [DataMember(Order = 3)]
        public List<AttInfo> attInfo { get; set; }
    }

    [DataContract()]
    public class AttInfo
    {
        public AttInfo()
        {
            OID = 0;
            infoList = new List<RcdInfo>();
        }
         [DataMember(Order = 1)]
        public long OID { get; set; }


        [DataMember(Order = 2)]
         public List<RcdInfo> infoList{ get; set; }
    }

    [DataContract()]
    public class RcdInfo
    {
        public RcdInfo()
        {
            // Both members start empty, never null, so a pair that is never given a value keeps an
            // empty string.
            filedName = string.Empty;
            filedVal = string.Empty;
        }
        [DataMember(Order = 1)]
        public string filedName { get; set; }

        [DataMember(Order = 2)]
        public string filedVal { get; set; }
    }
}
