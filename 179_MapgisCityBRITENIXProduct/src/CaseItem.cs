/*
 * Flattens one case moving through a workflow into a single object of string properties. These
 * cover the reporter, the event, the current step, dispatch, repair, send-back and read status,
 * plus map layer fields. The constructor is the only code here, and it fills most properties with
 * empty strings so the item can be filled piecemeal. Every value is text, including times, levels
 * and flags such as IsOver and IsRead, so any parsing, comparison or validation is left to whoever
 * reads the item.
 */
namespace MapgisCity_BRITENIX_Product
{
    public class CaseItem
    {
        /// <summary>
        /// Sets 64 properties to empty strings. RepairAcceptTime, RepairTime, LayerName, FieldName
        /// and FieldValue are never assigned here, so they start as null, and code that reads them,
        /// for example to call Trim or Length, must allow for null until they are set.
        /// </summary>
        public CaseItem()
        {
            // The assignments follow no grouping of the declarations below. A new property needs
            // its own line here if it should start as an empty string rather than null.
            ID0 = "";
            CaseNO = "";
            UserID = "";
            UserName = "";
            FlowName = "";
            ActiveID = "";
            ActiveName = "";
            Opinion = "";
            UserCode = "";
            UserTel = "";
            UserTrueName = "";
            EventSource = "";
            EventClass = "";
            EventType = "";
            EventID = "";
            CaseID = "";
            CID = "";
            State = "";
            Code = "";
            Receivetime = "";
            Level = "";
            ReportMan = "";
            ReportGroup = "";
            ContactTel = "";
            MobilePhone = "";
            Email = "";
            ReportDepartment = "";
            ReportType = "";
            ReportContent = "";
            ReportSource = "";
            ReportForm = "";
            ReportST = "";
            MeterState = "";
            OccurTime = "";
            AppointmentTime = "";
            AcceptDepartment = "";
            Address = "";
            Remark = "";
            LoginMan = "";
            LoginST2 = "";
            Position = "";
            Picture = "";
            Recording = "";
            AcceptTime = "";
            IsOver = "";
            Direction = "";
            FinishTime = "";
            NextStepID = "";
            BillCode = "";
            FlowID = "";
            DepoistMen = "";
            Description = "";
            DepoistTime = "";
            DepoistOpinion = "";
            EventState = "";
            DispatchManID = "";
            DispatchMan = "";
            RepairMan = "";
            RepairDepartment = "";
            IsRead = "";
            ReplyContent = "";
            ReadTime = "";
            DispatchTime = "";
            CaseState = "";
            
        }
        //事件ID
        public string ID0 { get; set; }
        //案卷编码
        public string CaseNO { get; set; }
        //提交人ID
        public string UserID { get; set; }
        //提交人
        public string UserName { get; set; }
        //当前环节
        public string FlowName { get; set; }
        //当前环节ID
        public string ActiveID { get; set; }
        //环节ID
        public string UserCode { get; set; }
        /// <summary>
        /// UserTel has no description of its own. Like its neighbours it is unchecked free text
        /// that holds an empty string until set.
        /// </summary>
        public string UserTel { get; set; }
        //操作人姓名
        public string UserTrueName { get; set; }
        //环节名称
        public string ActiveName { get; set; }
        //处理意见
        public string Opinion { get; set; }
        //案件来源
        public string EventSource { get; set; }
        //事件类型
        public string EventType { get; set; }
        //事件类别
        public string EventClass { get; set; }
        //事件编号
        public string EventID { get; set; }
        //案件ID
        public string CaseID { get; set; }
        /// <summary>
        /// CID and State have no descriptions and are separate from CaseState and EventState
        /// further down. The class stores all four independently and nothing here keeps them in
        /// step.
        /// </summary>
        public string CID { get; set; }
        public string State { get; set; }
        // 事件编号
        public string Code { get; set; }
        // 接收时间
        public string Receivetime { get; set; }
        // 等级
        public string Level { get; set; }
        // 上报人
        public string ReportMan { get; set; }
        // 上报人部门
        public string ReportGroup { get; set; }
        // 联系人电话
        public string ContactTel { get; set; }
        // 手机号码
        public string MobilePhone { get; set; }
        // Email
        public string Email { get; set; }
        // 上报人部门
        public string ReportDepartment { get; set; }
        // 上报方式
        public string ReportType { get; set; }
        // 上报内容
        public string ReportContent { get; set; }
        // 信息来源
        public string ReportSource { get; set; }
        // 上报形式
        public string ReportForm { get; set; }
        // 上报类别
        public string ReportST { get; set; }
        // 水表状态
        public string MeterState { get; set; }
        // 发生时间
        public string OccurTime { get; set; }
        // 预约时间
        public string AppointmentTime { get; set; }
        // 受理部门
        public string AcceptDepartment { get; set; }
        // 地址
        public string Address { get; set; }
        // 备注
        public string Remark { get; set; }
        /// <summary>
        /// LoginMan and LoginST2 have no descriptions. They start empty like the rest, and nothing
        /// in this class links them to UserID or UserName.
        /// </summary>
        public string LoginMan { get; set; }
        public string LoginST2 { get; set; }
        // 地理位置
        public string Position { get; set; }
        // 图片地址
        public string Picture { get; set; }
        // 录音地址
        public string Recording { get; set; }
        //受理时间
        public string AcceptTime { get; set; }
        // 是否完结
        public string IsOver { get; set; }
        // 方向
        public string Direction { get; set; }
        /// <summary>
        /// FinishTime, NextStepID, BillCode and FlowID have no descriptions. FinishTime, like every
        /// other time here, is an unparsed string, and BillCode appears only in this class, not in
        /// CaseItemV2.
        /// </summary>
        public string FinishTime { get; set; }
        public string NextStepID { get; set; }
        public string BillCode { get; set; }
        public string FlowID { get; set; }
        // 派遣人
        public string DispatchMan { get; set; }
        // 派遣人ID
        public string DispatchManID { get; set; }
        // 维修员
        public string RepairMan { get; set; }
        // 维修部门
        public string RepairDepartment { get; set; }
        // 案件状态
        public string CaseState { get; set; }

        // 回退人
        public string DepoistMen { get; set; }
        // 事件描述
        public string Description { get; set; }
        // 回退意见
        public string DepoistOpinion { get; set; }
        // 回退时间
        public string DepoistTime { get; set; }
        // 是否已读
        public string IsRead { get; set; }
        //已读时间
        public string ReadTime { get; set; }
        //派遣时间 
        public string DispatchTime { get; set; }
        
        //维修受理时间
        public string RepairAcceptTime { get; set; }

        //维修完成时间
        public string RepairTime { get; set; }

        // 回复内容
        public string ReplyContent { get; set; }
        // 事件完成地图专题缓存字段
        public string EventState { get; set; }
        // 地图图层名称
        public string LayerName { get; set; }
        // 地图字段名称
        public string FieldName { get; set; }
        // 地图字段值
        public string FieldValue { get; set; }
    }
}
