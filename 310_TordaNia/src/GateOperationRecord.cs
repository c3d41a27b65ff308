/*
 * function:  闸门操作记录信息
*/
using System;
using System.Data.Common;
using CityServer.DataTypes;
using System.Xml.Serialization;

namespace TordaNia
{
    // 闸门操作记录详情
    public class GateOperationRecord
    {
        /// <summary>
        /// The constructor sets every string field to an empty string, so code reading a new record
        /// can call string members on it without a null check. ReceivedState is the one string
        /// field it leaves out, so it keeps its null initializer. IsArrive and IsFeedback keep -1,
        /// because their initializers run before this body and the body never touches them.
        /// </summary>
        public GateOperationRecord()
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
            // CloseEvent starts at 0, not the value 1 that its field comment gives for closing. A
            // new record therefore does not ask for the event to be closed until a caller stores
            // 1.
            CloseEvent = 0;
            OperType = "";
            FlowMap = "";
            IsOverTime = "";
            OverTimeInfo = "";
            ReadCaseTime = "";
            // 自定义属性
            ID = "";
            // The gate fields are blanked the same way as the workflow fields above. The class has
            // no base type, so the shared case, workflow and business fields are declared again
            // here rather than inherited.
            工单编号 = "";
            闸门编号 = "";
            口径 = "";
            闸门类型 = "";
            闸门类别 = "";
            闸门状态 = "";
            闸门转数 = "";
            操作转数 = "";
            故障类别 = "";
            操作类别 = "";
            操作人员 = "";
            操作原因 = "";
            操作时间 = "";
            是否同步成功 = "";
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
        }
        // ... 案件基础信息
        // 案件编号
        public string CaseNo;
        // 事件名称
        public string EventName;
        // 事件类型编码
        public string EventCode;
        // 事件状态
        public string EventState;
        // 街道
        public string Station;
        // 上报人
        public string ReporterName;
        // 上报人部门
        public string ReporterDepart;
        // 上报时间
        public string ReportTime;
        // 坐标
        public string XY;
        // 案件类型
        public string BusinessType;
        // 运行实例ID
        public string StepID;
        // 事件概述
        public string Summary;
        // 详细描述
        public string SummaryDetail;
        
        // 步骤名
        public string ActiveName;
        // 节点类型
        public string NodeType;
        // 步骤ID
        public string ActiveID;
        // 下一步骤ID,如果知道下一步ID,除了停止节点步骤,工作流引擎会根据下一步骤ID在此传入LastNodeID
        public string NextNodeID;
        /// <summary>
        /// NextStepID has no comment of its own. The constructor empties it alongside NextNodeID,
        /// and nothing in this class ties the two values together.
        /// </summary>
        public string NextStepID;
        // 标识工作流是否结束
        public string IsOver;
        // 工作流名字
        public string FlowName;
        // 工作流ID
        public string FlowID;
        // 承办人姓名
        public string UnderTakeMan;
        // 承办人ID
        public string UnderTakeManID;
        // 承办时间
        public string UnderTakeTime;
        // 办结时间
        public string FinishTime;
        // 流转方向类型
        public string Direction;
        // 案件意见,初始化是""(空串),如果自动流转这里必须拓展SQL格式化文本
        public string Opinion;
        // 可办理节点,包含多个时以英文,进行分隔
        public string UndertakeNodes;
        // 办理页面
        public string DoingPage;
        // 移动办理页面
        public string MobileDoingPage;
        // 是否关闭事件,1是需要关闭
        public int CloseEvent;
        // 操作类型：流转、暂存、回退。
        public string OperType;
        // 流程图,BASE64后的字符串
        public string FlowMap;
        // 是否超时
        public string IsOverTime;
        // 超时配置信息
        public string OverTimeInfo;
        // 签收时间
        public string ReadCaseTime;
        // 是否到达，准点数级别，小于0表示不计算，大于等于0则判断逻辑 0表示准点到达、1表示提前到达、2表示延迟到达
        // 是否反馈，准点数级别，小于0表示不计算，大于等于0则判断逻辑 0表示正常反馈、1表示提前反馈、2表示延迟反馈
        // 为兼容旧版业务代码，IsArrive/StepID属性分别在业务基础信息和工作流引擎信息中均存在
        public Int32 IsArrive = -1;
        /// <summary>
        /// IsFeedback shares the -1 default with IsArrive, and the constructor changes neither. A
        /// new record reads as not evaluated for both until a caller stores 0, 1 or 2.
        /// </summary>
        public Int32 IsFeedback = -1;

        //===============
        // ... 业务基础信息
        // 签收状态
        public string ReceivedState = null;
        // 业务类型编码
        public string BusinessCode;
        // 主表名
        public string EventMainTable;
        // 显示字段组
        public string FieldGroup;
        // 概述的字段
        public string SummaryField;
        // 权限
        public string EventPurview;
        // 是否允许创建，1是允许，创建事件根据此字段进行判断
        public string IsCreate;
        // 是否允许上报，1是允许，上报数据根据此字段进行判断
        public string IsReport;
        // 接口配置
        public string InterfaceConfig;
        // 坐标路径
        public string GeoPath;
        // 区域范围
        public string GeoArea;

        // 闸门操作记录服务自定义属性
        public string ID;
        /// <summary>
        /// Every gate value below is text, including counts and times such as 闸门转数, 操作转数 and 操作时间.
        /// Arithmetic or date comparison on them needs parsing first, and the empty string set by
        /// the constructor does not parse as a number or a date.
        /// </summary>
        public string 工单编号;
        public string 闸门编号;
        public string 口径;
        public string 闸门类型;
        public string 闸门类别;
        public string 闸门状态;
        public string 闸门转数;
        public string 操作转数;
        public string 故障类别;
        public string 操作类别;
        public string 操作人员;
        public string 操作原因;
        public string 操作时间;
        /// <summary>
        /// 是否同步成功 is also plain text, so this class fixes no encoding for its flag value. It starts
        /// as an empty string, which matches no particular flag value.
        /// </summary>
        public string 是否同步成功;
    }
}
