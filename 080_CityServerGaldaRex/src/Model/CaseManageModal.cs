using System.Collections.Generic;
using TelnoDex;

namespace CityServer.GaldaRex.Model
{
    /// <summary>
    /// One customer's cases together with the related event record.
    /// </summary>
    public class CaseInfoList
    {
        public string khbh;//客户编号
        public string caseNo;//案卷编号

        /// <summary>
        /// Initialized so callers can add nodes without a null check; eventDetail stays null until
        /// assigned.
        /// </summary>
        public List<FlowNodeMeta> caseDetail = new List<FlowNodeMeta>();

        public string eventCode;
        public FlowNodeMeta eventDetail;
    }
    public class CaseManageModal
    {
        /// <summary>
        /// Event row extended with flow and case data. The string fields default to "" so an
        /// unfilled value serializes as empty text, not null.
        /// </summary>
        public class EventItemNew : EventItem
        {
            /// <summary>
            /// 归属流程名称
            /// </summary>
            public string flowName = "";

            /// <summary>
            /// 案卷编号
            /// </summary>
            public string caseNo = "";

            /// <summary>
            /// 待办所在的节点名
            /// </summary>
            public string nodeName = "";

            /// <summary>
            /// 归属案件的办理人
            /// </summary>
            public string userId = "";
        }

        /// <summary>
        /// Case row with arrival and handling details. slRemark has no initializer and stays null
        /// unless set.
        /// </summary>
        public class CaseItemNew : CaseItem
        {
            /// <summary>
            /// 接收人
            /// </summary>
            public string arriveMan = "";

            /// <summary>
            /// 接收时间
            /// </summary>
            public string arriveTime = "";

            /// <summary>
            /// 接收备注
            /// </summary>
            public string arriveInfo = "";

            /// <summary>
            /// 处理人
            /// </summary>
            public string dealInfo = "";

            /// <summary>
            /// 处理备注
            /// </summary>
            public string dealRemark = "";

            /// <summary>
            /// 受理备注
            /// </summary>
            public string slRemark;
        }
    }
}
