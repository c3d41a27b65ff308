/*
 * function:  漏点信息
*/
using System;
using System.Data.Common;
using CityServer.DataTypes;
using System.Xml.Serialization;

namespace TordaNia
{
    //  漏水工单概要信息
    public class WaterLeakCaseOverviewInfo
    {
        /// <summary>
        /// The constructor sets each string field to an empty string, so a new record can be read
        /// without null checks. ReceivedState is the one exception and keeps its null initializer.
        /// IsArrive and IsFeedback keep -1 from initializers that run before this body. The class
        /// has no base type, so all shared workflow and case fields are declared here.
        /// </summary>
        public WaterLeakCaseOverviewInfo()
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
            // CloseEvent begins at 0 instead of 1, so the record does not ask for its event to be
            // closed until a caller changes it.
            CloseEvent = 0;
            OperType = "";
            FlowMap = "";
            IsOverTime = "";
            OverTimeInfo = "";
            ReadCaseTime = "";
            // 自定义属性
            漏水管段 = "";
            ID = "";
            工单编号 = "";
            工单状态 = "";
            定点编号 = "";
            检漏单位 = "";
            上报类型 = "";
            漏水地址 = "";
            情况说明 = "";
            上报时间 = "";
            结束时间 = "";
            现场回复说明 = "";
            管道口径 = "";
            管材 = "";
            处理结果 = "";
            填表日期 = "";
            签证通过时间 = "";
            维修类别 = "";
            漏水原因 = "";
            漏水区域 = "";
            配属队伍 = "";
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
        /// NextStepID is emptied alongside NextNodeID, and this class does not relate the two.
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
        /// IsFeedback shares the -1 default with IsArrive and is never reset by the constructor, so
        /// both read as not evaluated until 0, 1 or 2 is stored.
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

        // 漏水管段
        public string 漏水管段;
        // 漏水工单实例
        public string ID;
        /// <summary>
        /// All leak-order values are strings, including the dates 上报时间, 结束时间, 填表日期 and 签证通过时间.
        /// Comparing or sorting them chronologically needs parsing, and the empty defaults will not
        /// parse as dates.
        /// </summary>
        public string 工单编号;
        public string 工单状态;
        public string 定点编号;
        public string 检漏单位;
        public string 上报类型;
        public string 漏水地址;
        public string 情况说明;
        public string 上报时间;
        public string 结束时间;
        public string 现场回复说明;
        public string 管道口径;
        public string 管材;
        public string 处理结果;
        public string 填表日期;
        public string 签证通过时间;
        public string 维修类别;
        public string 漏水原因;
        public string 漏水区域;
        /// <summary>
        /// 配属队伍 is the last custom field and also starts as an empty string, matching every other
        /// field the constructor sets.
        /// </summary>
        public string 配属队伍;
    }
}
