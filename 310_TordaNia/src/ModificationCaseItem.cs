/*
 * function:  有效竣工单信息
*/
using System;
using System.Data.Common;
using CityServer.DataTypes;
using System.Xml.Serialization;

namespace TordaNia
{
    // 有效竣工单详情
    public class ModificationCaseItem
    {
        /// <summary>
        /// The constructor gives each string field an empty string, except two that keep null on a
        /// new instance. ReceivedState keeps its null initializer, and PreUnderTakeMan is never
        /// assigned. Callers must null-check those two even though every other string is safe to
        /// read. IsArrive and IsFeedback keep -1 from their initializers.
        /// </summary>
        public ModificationCaseItem()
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
            // CloseEvent starts at 0 rather than 1, so a freshly built item does not request
            // closing the event.
            CloseEvent = 0;
            OperType = "";
            FlowMap = "";
            IsOverTime = "";
            OverTimeInfo = "";
            ReadCaseTime = "";

            // This block sets the case-level and business fields. Each line only writes a
            // constant, so the order of the assignments has no effect on the result.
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
            // 自定义属性
            ID = "";
            // The completion-order fields are blanked here. Like the rest of the class they are
            // plain strings with no validation, so any value, including an empty one, can be
            // stored.
            原始热线工单号 = "";
            工程名称 = "";
            工程地址 = "";
            改管原因 = "";
            申请部门 = "";
            申请时间 = "";
            状态 = "";
            工程编号 = "";
            施工单位 = "";
            工程签证 = "";
            有效竣工单ID = "";
            是否有设施单 = "";
            签证状态 = "";
            审计编号 = "";
            报审造价 = "";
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
        /// NextStepID is emptied by the constructor next to NextNodeID. No code in this class reads
        /// it or links it to NextNodeID.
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
        /// <summary>
        /// PreUnderTakeMan is not set by the constructor. It is null on a new instance while
        /// UnderTakeMan beside it is an empty string, so code that compares or joins the two must
        /// allow for that difference.
        /// </summary>
        public string PreUnderTakeMan;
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
        /// IsFeedback keeps -1 after construction, below zero, so it stays in the not-evaluated
        /// range until set to 0, 1 or 2.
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

        //有效竣工单服务自定义属性
        public string ID;
        /// <summary>
        /// The custom fields below are all strings, including times such as 申请时间 and amounts such
        /// as 报审造价. Sorting, date comparison or arithmetic needs parsing first.
        /// </summary>
        public string 原始热线工单号;
        public string 工程名称;
        public string 工程地址;
        public string 改管原因;
        public string 申请部门;
        public string 申请时间;
        public string 状态;
        public string 工程编号;
        public string 施工单位;
        public string 工程签证;
        public string 有效竣工单ID;
        public string 是否有设施单;
        public string 签证状态;
        public string 审计编号;
        /// <summary>
        /// 报审造价 starts as an empty string. Parsing that value as a number fails, so a caller
        /// summing costs must treat empty entries separately.
        /// </summary>
        public string 报审造价;
    }
}
