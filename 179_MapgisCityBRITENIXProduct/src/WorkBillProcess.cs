using System.ServiceModel;
using MapgisCity_WorkFlowForm;
using RalveNia.DAL.Common_Model;
using MapgisCity_WorkFlowForm.MIRADEX.CaseManageWcf;


namespace MapgisCity_BRITENIX_Product
{
    /// <summary>
    /// One progress report on a work bill for a case.
    /// </summary>
    public class WorkBillProcess
    {
        /// <summary>
        /// ReporterName and ReporterDept are not set here and stay null; ReporterID is an int and
        /// defaults to zero.
        /// </summary>
        public WorkBillProcess()
        {
            ID = "";
            CaseID = "";
            WorkBillState = "";
            Time = "";
            Remark = "";
            Images = "";
            Audios = "";

        }
        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 案件ID
        /// </summary>
        public string CaseID { get; set; }

        /// <summary>
        /// 工单状态
        /// </summary>
        public string WorkBillState { get; set; }

        /// <summary>
        /// 回报时间
        /// </summary>
        public string Time { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string Images { get; set; }

        /// <summary>
        /// 录音
        ///</summary>
        public string Audios { get; set; }


        /// <summary>
        /// 回报人姓名
        ///</summary>
        public string ReporterName { get; set; }


        /// <summary>
        /// 回报人ID
        ///</summary>
        public int ReporterID { get; set; }

        /// <summary>
        /// 回报人部门
        /// </summary>
        public string ReporterDept { get; set; }
    }
}
