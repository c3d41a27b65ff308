namespace TordaNia
{
    /// <summary>
    /// Work-order view combining the workflow step, the event record and the business
    /// configuration. Public fields are used, so only field-aware serializers pick them up.
    /// </summary>
    public class PipeCaseItem
    {
        #region 工单信息

        /// <summary>
        /// 工单编号
        /// </summary>
        public string CaseNo;

        /// <summary>
        /// 事件名称
        /// </summary>
        public string EventName;

        /// <summary>
        /// 事件编号
        /// </summary> 
        public string EventCode;

        /// <summary>
        /// 事件状态
        /// </summary>
        public string EventState;

        /// <summary>
        /// 上报站点(受理部门)
        /// </summary>
        public string Station;

        /// <summary>
        /// 上报人名称
        /// </summary>
        public string ReporterName;

        /// <summary>
        /// 上报人部门
        /// </summary>
        public string ReporterDepart;

        /// <summary>
        /// 上报时间
        /// </summary>
        public string ReportTime;

        /// <summary>
        /// 空间坐标
        /// </summary>
        public string XY;

        /// <summary>
        /// 当前工单类型
        /// </summary>
        public string BusinessType;

        /// <summary>
        /// 当前步骤ID
        /// </summary>
        public string StepID;

        /// <summary>
        /// 摘要
        /// </summary>
        public string Summary;

        /// <summary>
        /// 摘要全文
        /// </summary>
        public string SummaryDetail;

        /// <summary>
        /// 当前节点名称
        /// </summary>
        public string ActiveName;

        /// <summary>
        /// 节点类型
        /// </summary>
        public string NodeType;

        /// <summary>
        /// 节点ID
        /// </summary>
        public string ActiveID;

        /// <summary>
        /// 下一步节点ID
        /// </summary>
        public string NextNodeID;

        /// <summary>
        /// 下一步步骤ID
        /// </summary>
        public string NextStepID;

        /// <summary>
        /// 是否完结
        /// </summary>
        public string IsOver;

        /// <summary>
        /// 流程名称
        /// </summary>
        public string FlowName;

        /// <summary>
        /// 流程ID
        /// </summary>
        public string FlowID;

        /// <summary>
        /// 承办人联系方式
        /// </summary>
        public string UnderTakeMan;

        /// <summary>
        /// 责任单位值班员联系方式
        /// </summary>
        public string PreUnderTakeMan;

        /// <summary>
        /// 承办人ID
        /// </summary>
        public string UnderTakeManID;

        /// <summary>
        /// 承办时间
        /// </summary>
        public string UnderTakeTime;

        /// <summary>
        /// 办结时间
        /// </summary>
        public string FinishTime;

        /// <summary>
        /// 办理说明
        /// </summary>
        public string Direction;

        /// <summary>
        /// 办理意见
        /// </summary>
        public string Opinion;

        /// <summary>
        /// 承办节点名称
        /// </summary>
        public string UndertakeNodes;

        /// <summary>
        /// 当前工单执行界面
        /// </summary>
        public string DoingPage;

        /// <summary>
        /// 移动端执行界面
        /// </summary>
        public string MobileDoingPage;

        /// <summary>
        /// 关闭事件
        /// </summary>
        public int CloseEvent;

        /// <summary>
        /// 处理过程，审核过程等，用于区分不同的过程
        /// </summary>
        public string OperType;

        /// <summary>
        /// 流程图
        /// </summary>
        public string FlowMap;

        /// <summary>
        /// 是否超时
        /// </summary>
        public string IsOverTime;

        /// <summary>
        /// 超时说明
        /// </summary>
        public string OverTimeInfo;

        /// <summary>
        /// 读工单时间
        /// </summary>
        public string ReadCaseTime;

        /// <summary>
        /// 到达标志
        /// </summary>
        public int IsArrive = -1;

        /// <summary>
        /// 反馈标志
        /// </summary>
        public int IsFeedback = -1;

        /// <summary>
        /// 是否已经被接收
        /// </summary>
        public string ReceivedState;

        /// <summary>
        /// 热线工单号
        /// </summary>
        public string 热线工单号;

        /// <summary>
        /// 漏水地址
        /// </summary>
        public string 漏水地址;

        /// <summary>
        /// 派工时间
        /// </summary>
        public string 派工时间;

        /// <summary>
        /// 故障类别
        /// </summary>
        public string 故障类别;

        /// <summary>
        /// 回单信息
        /// </summary>
        public string 回单信息;

        /// <summary>
        /// 完成时间
        /// </summary>
        public string 完成时间;

        /// <summary>
        /// 求助内容
        /// </summary>
        public string 求助内容;

        /// <summary>
        /// 责任单位
        /// </summary>
        public string 责任单位;

        #endregion

        #region 数据信息

        /// <summary>
        /// 业务编号
        /// </summary>
        public string BusinessCode;

        /// <summary>
        /// 事件主表
        /// </summary>
        public string EventMainTable;

        /// <summary>
        /// 字段分组
        /// </summary>
        public string FieldGroup;

        /// <summary>
        /// 摘要字段
        /// </summary>
        public string SummaryField;

        /// <summary>
        /// 事件权限
        /// </summary>
        public string EventPurview;

        /// <summary>
        /// 事件是否可以新建工单
        /// </summary>
        public string IsCreate;

        /// <summary>
        /// 允许第三方报事件
        /// </summary>
        public string IsReport;

        /// <summary>
        /// 接口配置
        /// </summary>
        public string InterfaceConfig;

        /// <summary>
        /// 路径图例节点
        /// </summary>
        public string GeoPath;

        /// <summary>
        /// 区域图例节点
        /// </summary>
        public string GeoArea;

        #endregion

        /// <summary>
        /// Sets nearly every string to "" so consumers never see null. IsArrive and IsFeedback keep
        /// their -1 initializers, which differ from the 0 given to CloseEvent.
        /// </summary>
        public PipeCaseItem()
        {
            CaseNo = "";
            ActiveName = "";
            NodeType = "";
            ActiveID = "";
            NextNodeID = "";
            NextStepID = "";
            IsOver = "";
            StepID = "";
            FlowID = "";
            FlowName = "";
            UnderTakeMan = "";
            UnderTakeManID = "";
            UnderTakeTime = "";
            Direction = "";
            Opinion = "";
            FinishTime = "";
            UndertakeNodes = "";
            DoingPage = "";
            MobileDoingPage = "";
            // 0 is the default, so a new item does not close its event unless this is set.
            CloseEvent = 0;
            OperType = "";
            FlowMap = "";
            IsOverTime = "";
            OverTimeInfo = "";
            ReadCaseTime = "";
            BusinessType = "";
            EventName = "";
            EventCode = "";
            EventState = "";
            Station = "";
            ReporterName = "";
            ReporterDepart = "";
            ReportTime = "";
            XY = "";
            Summary = "";
            SummaryDetail = "";
            BusinessCode = "";
            EventMainTable = "";
            FieldGroup = "";
            SummaryField = "";
            EventPurview = "";
            IsCreate = "";
            IsReport = "";
            InterfaceConfig = "";
            GeoPath = "";
            GeoArea = "";
            // The order fields are also initialized here, matching the empty-string default of the
            // workflow fields.
            热线工单号="";
            漏水地址="";
            派工时间="";
            故障类别="";
            回单信息="";
            完成时间="";
            求助内容="";
            责任单位="";
        }
    }
}
