using System.ServiceModel;
using MapgisCity_WorkFlowForm;
using MelsaRio;
using TelnoDex;
using RalveNia.DAL.Common_Model;
using MapgisCity_WorkFlowForm.MIRADEX.CaseManageWcf;

namespace MapgisCity_BRITENIX_Product
{
    /// <summary>
    /// Event reported from patrol; images, audio, position and report time are all carried as
    /// strings.
    /// </summary>
    public class PatrolEvent
    {
        /// <summary>
        /// Every field is set to empty so a new event has no null members.
        /// </summary>
        public PatrolEvent()
        {
            ID = "";
            EventSource = "";
            EventState = "";
            EventType = "";
            EventClass = "";
            DistrictName = "";
            UserCode = "";
            UserTel = "";
            UserName = "";
            Address = "";
            Description = "";
            Images = "";
            Audios = "";
            ReporterID = "";
            ReporterName = "";
            ReporterGroup = "";
            ReportTime = "";
            Position = "";
            Reason = "";

        }
        /// <summary>
        /// 事件ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 事件来源
        /// </summary>
        public string EventSource { get; set; }

        /// <summary>
        /// 事件状态
        /// </summary>
        public string EventState { get; set; }

        /// <summary>
        /// 事件类型
        /// </summary>
        public string EventType { get; set; }

        /// <summary>
        /// 管线类型
        /// </summary>
        public string EventClass { get; set; }

        /// <summary>
        /// 地区
        /// </summary>
        public string DistrictName { get; set; }

        /// <summary>
        /// 联系方式
        /// </summary>
        public string UserCode { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string UserTel { get; set; }

        /// <summary>
        /// 联系人名称
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string Images { get; set; }

        /// <summary>
        /// 录音
        /// </summary>
        public string Audios { get; set; }

        /// <summary>
        /// 上报人ID
        /// </summary>
        public string ReporterID { get; set; }

        /// <summary>
        /// 上报人姓名
        /// </summary>
        public string ReporterName { get; set; }

        /// <summary>
        /// 上报人组名
        /// </summary>
        public string ReporterGroup { get; set; }

        /// <summary>
        /// 上报时间
        /// </summary>
        public string ReportTime { get; set; }

        /// <summary>
        /// 地理位置
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// 理由
        /// </summary>
        public string Reason { get; set; }

    }
}
