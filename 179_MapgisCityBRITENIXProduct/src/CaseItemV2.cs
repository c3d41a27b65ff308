namespace MapgisCity_BRITENIX_Product
{
    /// <summary>
    /// Wider case record with dispatch, arrival, repair, verification and delay-request times as
    /// well as the CaseItem fields; all values are text.
    /// </summary>
    public class CaseItemV2
    {
        /// <summary>
        /// Fields start as empty strings so nothing is null after construction, except EventCode,
        /// ConfirmTime, DelayTargetTime, DelayRequestTime, DelayRequestState, LayerName, FieldName
        /// and FieldValue, which are not set and stay null.
        /// </summary>
        public CaseItemV2()
        {
            ID0 = "";
            CaseCode = "";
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
            ReceiveTime = "";
            EmergencyLevel = "";
            Level = "";
            ReportGroup = "";
            ContactTel = "";
            MobilePhone = "";
            Email = "";
            ReportType = "";
            ReportContent = "";
            ReportSource = "";
            ReportForm = "";
            ReportST = "";
            MeterState = "";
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
            FlowID = "";
            DepoistMen = "";
            Description = "";
            DepoistTime = "";
            DepoistOpinion = "";
            CaseState = "";
            DispatchManID = "";
            IsRead = "";
            // Predicted, extended and remaining finish times are held as text; any arithmetic
            // between them happens outside this class.
            PredictFinishTime = "";
            DelayFinishTime = "";
            RemainFinishTime = "";

            // Reporter, then dispatch, repair and verification groups follow the order of the case
            // workflow steps.
            ReportMan = "";
            ReportManID = "";
            ReportDepartment = "";
            OccurTime = "";


            DispatchMan = "";
            DispatchDepartment = "";
            DispatchTime = "";
            RepairMan = "";
            RepairDepartment = "";
            ArriveTime = "";
            RepairTime = "";
            CaseFinishTime = "";
            VerifyMan = "";
            VerifyDepartment = "";
            VerifyTime = "";

            // Only the meter number is added beyond the workflow times; it starts empty like the
            // others.
            WaterMeterNo = "";
        }
        /// <summary>
        /// 事件ID
        /// </summary>
        public string ID0 { get; set; }

        /// <summary>
        /// 案卷编码
        /// </summary>
        public string CaseCode { get; set; }

        /// <summary>
        /// 案卷编码
        /// </summary>
        public string CaseNO { get; set; }

        /// <summary>
        /// 提交人ID
        /// </summary>
        public string UserID { get; set; }

        /// <summary>
        /// 提交人
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 当前环节
        /// </summary>
        public string FlowName { get; set; }

        /// <summary>
        /// 当前环节ID
        /// </summary>
        public string ActiveID { get; set; }

        /// <summary>
        /// 环节ID
        /// </summary>
        public string UserCode { get; set; }
        /// <summary>
        /// No doc comment covers this field, unlike its neighbours.
        /// </summary>
        public string UserTel { get; set; }

        /// <summary>
        /// 操作人姓名
        /// </summary>
        public string UserTrueName { get; set; }

        /// <summary>
        /// 环节名称
        /// </summary>
        public string ActiveName { get; set; }

        /// <summary>
        /// 处理意见
        /// </summary>
        public string Opinion { get; set; }

        /// <summary>
        /// 案件来源
        /// </summary>
        public string EventSource { get; set; }

        /// <summary>
        /// 事件类型
        /// </summary>
        public string EventType { get; set; }

        /// <summary>
        /// 事件类别
        /// </summary>
        public string EventClass { get; set; }

        /// <summary>
        /// 事件编号
        /// </summary>
        public string EventID { get; set; }
        /// <summary>
        /// 事件ID
        /// </summary>
        public string EventCode { get; set; }
        /// <summary>
        /// 案件ID
        /// </summary>
        public string CaseID { get; set; }

        /// <summary>
        /// CID and State have no doc comment and are separate from CaseID and CaseState.
        /// </summary>
        public string CID { get; set; }

        public string State { get; set; }

        /// <summary>
        /// 事件编号
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 接收时间
        /// </summary>
        public string ReceiveTime { get; set; }

        /// <summary>
        /// 紧急程度
        /// </summary>
        public string EmergencyLevel { get; set; }

        /// <summary>
        /// 等级如：一般、紧急
        /// </summary>
        public string Level { get; set; }

        /// <summary>
        /// 上报人部门
        /// </summary>
        public string ReportGroup { get; set; }

        /// <summary>
        /// 联系人电话
        /// </summary>
        public string ContactTel { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        public string MobilePhone { get; set; }

        /// <summary>
        /// Email
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// 上报方式
        /// </summary>
        public string ReportType { get; set; }

        /// <summary>
        /// 上报内容
        /// </summary>
        public string ReportContent { get; set; }

        /// <summary>
        /// 信息来源
        /// </summary>
        public string ReportSource { get; set; }

        /// <summary>
        /// 上报形式
        /// </summary>
        public string ReportForm { get; set; }

        /// <summary>
        /// 上报类别
        /// </summary>
        public string ReportST { get; set; }

        /// <summary>
        /// 水表状态
        /// </summary>
        public string MeterState { get; set; }

        /// <summary>
        /// 预约时间
        /// </summary>
        public string AppointmentTime { get; set; }

        /// <summary>
        /// 受理部门
        /// </summary>
        public string AcceptDepartment { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// These two fields are undocumented; both start empty.
        /// </summary>
        public string LoginMan { get; set; }

        public string LoginST2 { get; set; }

        /// <summary>
        /// 地理位置
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string Picture { get; set; }

        /// <summary>
        /// 录音地址
        /// </summary>
        public string Recording { get; set; }

        //受理时间
        public string AcceptTime { get; set; }

        /// <summary>
        /// 是否完结
        /// </summary>
        public string IsOver { get; set; }

        /// <summary>
        /// 方向
        /// </summary>
        public string Direction { get; set; }

        /// <summary>
        /// 案件完结时间
        /// </summary>
        public string FinishTime { get; set; }

        

        /// <summary>
        /// 下个环节ID
        /// </summary>
        public string NextStepID { get; set; }

        /// <summary>
        /// 流程ID
        /// </summary>
        public string FlowID { get; set; }


        /// <summary>
        /// 派遣人ID
        /// </summary>
        public string DispatchManID { get; set; }


        /// <summary>
        /// 案件状态（流转状态、响应状态）
        /// </summary>
        public string CaseState { get; set; }
        /// <summary>
        /// 回退人
        /// </summary>
        public string DepoistMen { get; set; }
        /// <summary>
        /// 回退意见
        /// </summary>
        public string DepoistOpinion { get; set; }

        /// <summary>
        /// 回退时间
        /// </summary>
        public string DepoistTime { get; set; }

        /// <summary>
        /// 是否已读
        /// </summary>
        public string IsRead { get; set; }

        /// <summary>
        /// 预计完成时间
        /// </summary>
        public string PredictFinishTime { get; set; }

        /// <summary>
        /// 延长完成时间
        /// </summary>
        public string DelayFinishTime { get; set; }

        /// <summary>
        /// 剩余完成时间
        /// </summary>
        public string RemainFinishTime { get; set; }
        /// <summary>
        /// 上报人
        /// </summary>
        public string ReportMan { get; set; }
        /// <summary>
        /// 上报人ID
        /// </summary>
        public string ReportManID { get; set; }
        /// <summary>
        /// 上报人部门
        /// </summary>
        public string ReportDepartment { get; set; }
        /// <summary>
        /// 上报时间
        /// </summary>
        public string OccurTime { get; set; }

        /// <summary>
        /// 派遣人
        /// </summary>
        public string DispatchMan { get; set; }

        /// <summary>
        /// 派单人所属部门
        /// </summary>
        public string DispatchDepartment { get; set; }
        /// <summary>
        /// 派单时间
        /// </summary>
        public string DispatchTime { get; set; }
        /// <summary>
        /// 维修责任人
        /// </summary>
        public string RepairMan { get; set; }
        /// <summary>
        /// 维修责任人所属部门
        /// </summary>
        public string RepairDepartment { get; set; }
        
        /// <summary>
        /// 确认接单时间
        /// </summary>
        public string ConfirmTime { get; set; }

        /// <summary>
        /// 到场时间
        /// </summary>
        public string ArriveTime { get; set; }



        /// <summary>
        /// 维修完成时间
        /// </summary>
        public string RepairTime { get; set; }

        /// <summary>
        /// 案件完成时间
        /// </summary>
        public string CaseFinishTime { get; set; }
        /// <summary>
        /// 核实人
        /// </summary>
        public string VerifyMan { get; set; }
        /// <summary>
        /// 核实人所属部门
        /// </summary>
        public string VerifyDepartment { get; set; }
        /// <summary>
        /// 核实时间
        /// </summary>
        public string VerifyTime { get; set; }

        

        /// <summary>
        /// 请求延期时间
        /// </summary>
        public string DelayTargetTime { get; set; }

        /// <summary>
        /// 延期请求时间
        /// </summary>
        public string DelayRequestTime { get; set; }

        /// <summary>
        /// 延期请求状态
        /// </summary>
        public string DelayRequestState { get; set; }


        // 地图图层名称
        public string LayerName { get; set; }
        // 地图字段名称
        public string FieldName { get; set; }
        // 地图字段值
        public string FieldValue { get; set; }

        /// <summary>
        /// 水表编号
        /// </summary>
        public string WaterMeterNo { get; set; }
    }
}
