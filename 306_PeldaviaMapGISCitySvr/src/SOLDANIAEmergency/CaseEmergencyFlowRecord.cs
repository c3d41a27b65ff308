/*
 * Data contract for one case's emergency-handling record: five OperateRecord stage entries plus
 * the case number used to look it up, serialized in DataMember Order 1 to 6.
 */
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.EFModel;
using Peldavia.MapGISCitySvr.EFModel.FlowOperate;

namespace Peldavia.MapGISCitySvr.SOLDANIAEmergency
{
    /// <summary>
    /// 案件应急处置操作记录
    /// </summary>
    [DataContract]
    public class CaseEmergencyFlowRecord
    {
        /// <summary>
        /// Each stage entry starts as a new OperateRecord, so a record sent before any stage is
        /// filled still carries all five objects instead of nulls.
        /// </summary>
        public CaseEmergencyFlowRecord()
        {
            YJNode = new OperateRecord();
            XCFKNode = new OperateRecord();
            QDYANode = new OperateRecord();
            QXFKNode = new OperateRecord();
            SGZJNode = new OperateRecord();
        }

        /// <summary>
        /// 应急指挥阶段
        /// </summary>
        [DataMember(Order = 1)]
        public OperateRecord YJNode { get; set; }

        /// <summary>
        /// 现场核实node
        /// </summary>
        [DataMember(Order = 2)]
        public OperateRecord XCFKNode { get; set; }

        /// <summary>
        /// 制定迎愿方案
        /// </summary>
        [DataMember(Order = 3)]
        public OperateRecord QDYANode { get; set; }

        /// <summary>
        /// 现场愿魂反馈
        /// </summary>
        [DataMember(Order = 4)]
        public OperateRecord QXFKNode { get; set; }

        /// <summary>
        /// 事故总结和归档
        /// </summary>
        [DataMember(Order = 5)]
        public OperateRecord SGZJNode { get; set; }

        /// <summary>
        /// 案件编号,用于查询操作
        /// </summary>
        [DataMember(Order = 6)]
        public string CASENO { get; set; }
    }
}
