using System.Runtime.Serialization;

namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    /// <summary>
    /// 案卷信息扩展类
    /// </summary>
    public class MeterHookCaseInfo
    {
        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public MeterHookCaseInfo() { }

        /// <summary>
        /// 项目ID
        /// </summary>
        [DataMember(Order = 1)]
        public string ProjectID { get; set; }

        /// <summary>
        /// 申请编号
        /// </summary>
        [DataMember(Order = 2)]
        public string ApplyNO { get; set; }

        /// <summary>
        /// 受理编号
        /// </summary>
        [DataMember(Order = 3)]
        public string AcceptNO { get; set; }

        /// <summary>
        /// 案卷编号
        /// </summary>
        [DataMember(Order = 4)]
        public string CaseNO { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        [DataMember(Order = 5)]
        public string ProjectName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [DataMember(Order = 6)]
        public string CreateTime { get; set; }

        /// <summary>
        /// 项目地址
        /// </summary>
        [DataMember(Order = 7)]
        public string ProjectAddr { get; set; }

        /// <summary>
        /// 活动名称
        /// </summary>
        [DataMember(Order = 8)]
        public string ActiveName { get; set; }

        /// <summary>
        /// 委托客户名称
        /// </summary>
        [DataMember(Order = 9)]
        public string CustomerName { get; set; }

        /// <summary>
        /// 节点ID
        /// </summary>
        [DataMember(Order = 10)]
        public string StepID { get; set; }

    }
}
