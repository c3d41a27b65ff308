/*
 * Data contract result that extends Rnt with the list of case emergency records a query found,
 * serialized at DataMember Order 3.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.EFModel;
using Peldavia.MapGISCitySvr.EFModel.FlowOperate;
using TalreLia;

namespace Peldavia.MapGISCitySvr.SOLDANIAEmergency
{
    [DataContract]
    public class CaseEmergencyRecordList : Rnt
    {
        /// <summary>
        /// 查询到的事件列表
        /// </summary>
        [DataMember(Order = 3)]
        public List<CaseEmergencyFlowRecord> RecordList { get; set; }
    }
}
