using System.ServiceModel;
using MapgisCity_WorkFlowForm;
using RalveNia.DAL.Common_Model;


namespace MapgisCity_BRITENIX_Product
{
    /// <summary>
    /// One operation step on a case, with who did it, when and any attached picture or recording.
    /// </summary>
    public class CaseReportInfo
    {
        /// <summary>
        /// All fields start as empty strings.
        /// </summary>
        public CaseReportInfo()
        {
            ID = "";
            CaseID = "";
            TypeName = "";
            OperatorID = "";
            Operator = "";
            OperatorDepartment = "";
            OperateTime = "";
            Picture = "";
            Recording = "";
            Description = "";

        }
        /// <summary>
        /// 环节编码
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 案件ID
        /// </summary>
        public string CaseID { get; set; }

        /// <summary>
        /// 环节名称
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// 操作人ID
        /// </summary>
        public string OperatorID { get; set; }

        /// <summary>
        /// 操作人名称
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 所属部门
        /// </summary>
        public string OperatorDepartment { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public string OperateTime { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string Picture { get; set; }

        /// <summary>
        /// 录音地址
        ///</summary>
        public string Recording { get; set; }


        /// <summary>
        /// 描述
        ///</summary>
        public string Description { get; set; }

    }
}
