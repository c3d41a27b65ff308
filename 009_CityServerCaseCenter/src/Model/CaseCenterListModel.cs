/*
 * Holds the data shapes the case center passes around: token and ticket replies, user lists,
 * calendar days, case, message, schedule, duration, copy, lifecycle and layer records. Most are
 * plain field or property bags; some constructors preset strings to "" and numbers to 0 so
 * unfilled instances carry no nulls there. CM_Table_AttachTableResult extends BaseResult to pair a
 * success flag and messages with a list of text/value items. The one class with logic is
 * ImportModel.MaintenanceConfigMng. Its InitConfig builds a query on the maintenance configuration
 * joined with its feedback configuration, reads the first row into its fields, and reports the
 * outcome as 1 or 0 with a status code.
 */
using System;
using System.Collections.Generic;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace CityServer.CaseCenter.Model
{
    /// <summary>
    /// 企业微信应用的token鉴权
    /// </summary>
    public class AppToken
    {
        //企业应用的全局唯一票据
        public string access_token;
        //错误码
        public int errcode;
        //doc:access_token的有效时间（秒）
        public int expires_in;
        //错误信息
        public string errmsg;
        /// <summary>
        /// Strings start as "" and both numbers as 0, so an instance that is never filled reads as
        /// errcode 0 with an empty token and message rather than nulls.
        /// </summary>
        public AppToken()
        {
            access_token = "";
            errcode = 0;
            expires_in = 0;
            errmsg = "";
        }
    }

    /// <summary>
    /// 企业微信获取JsTicket 鉴权
    /// </summary>
    public class Ticket
    {
        //企业应用的全局唯一票据
        public string ticket;
        /// <summary>
        /// Starts the ticket as "" so a reader never gets null from an unfilled instance.
        /// </summary>
        public Ticket()
        {
            ticket = "";
        }
    }

    /// <summary>
    /// Has no constructor, so each of the five strings stays null until assigned; timeStamp is kept
    /// as text rather than a number.
    /// </summary>
    public class MinAppConfig
    {
        public string agentId;
        public string corpId;
        public string timeStamp;
        public string nonceStr;
        public string signature;
    }

    /// <summary>
    /// Carries a single user id string, which is null unless assigned.
    /// </summary>
    public class QywxUserID
    {
        //成员UserID。若需要获得用户详情信息，可调用QWX.API['user/getuserinfo']接口。
        public string UserId;
    }

    /// <summary>
    /// The users sit two levels down, under result.list, because DUser wraps the actual list.
    /// </summary>
    public class DdUserList
    {
        //钉钉使用返回值
        public DUser result;
    }

    /// <summary>
    /// list is an auto-property without an initializer, so it is null until set.
    /// </summary>
    public class DUser
    {
        public List<UserInfoItem> list { get; set; }
    }

    /// <summary>
    /// A title/key pair of strings with no defaults.
    /// </summary>
    public class UserList
    {
        public string title;
        public string key;
    }

    /// <summary>
    /// Uses the same UserInfoItem type as DUser.list, so both list shapes give callers identical
    /// user records.
    /// </summary>
    public class AppUserList
    {
        public List<UserInfoItem> userlist { get; set; }
    }


    /// <summary>
    /// Each item holds only a user id and a display name.
    /// </summary>
    public class UserInfoItem
    {
        public string userid { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// status and type are integer codes; every other member, including unixtime and the week
    /// fields, is a string.
    /// </summary>
    public class CalendarModel
    {
        public int status;    //-1：100以后或者2015年以前的数据 0:正常 2：false
        public int type;      //0:无特殊节日 1:国定假日（全体放假） 2:节日
        public string typename;    //所有日期类型归类字符串
        public string day;        //获取日期
        public string unixtime;   //    时间戳
        public string yearname;   //    生肖年
        public string nonglicn;   //    农历的中文名称：初三
        public string nongli;  //    农历的日期名称：2015-01-19
        public string shengxiao;  //    生肖
        public string jieqi;  //    农历节气
        public string weekcn;  //    星期名称
        public string week1;   //    星期名称前两个汉字：星期
        public string week2;   //    星期名称1个汉字：日
        public string week3;   //    英文缩写：Sun
        public string daynum;  //    公历日期
        public string weeknum;   //    当年第几周
        public string avoid;   //    节日
        public string suit;  //    农历节日

        /// <summary>
        /// Sets status and type to 0, which by the codes above means normal data with no special
        /// holiday, so an unfilled instance reads as an ordinary day; all strings become "".
        /// </summary>
        public CalendarModel()
        {
            status = 0;    //-1：100以后或者2015年以前的数据 0:正常 2：false
            type = 0;      //0:无特殊节日 1:国定假日（全体放假） 2:节日
            typename = "";    //所有日期类型归类字符串
            day = "";        //获取日期
            unixtime = "";   //    时间戳
            yearname = "";   //    生肖年
            nonglicn = "";   //    农历的中文名称：初三
            nongli = "";  //    农历的日期名称：2015-01-19
            shengxiao = "";  //    生肖
            jieqi = "";  //    农历节气
            weekcn = "";  //    星期名称
            week1 = "";   //    星期名称前两个汉字：星期
            week2 = "";   //    星期名称1个汉字：日
            week3 = "";   //    英文缩写：Sun
            daynum = "";  //    公历日期
            weeknum = "";   //    当年第几周
            avoid = "";   //    节日
            suit = "";  //    农历节日
        }
    }

    /// <summary>
    /// 退单列表模型
    /// </summary>
    public class CaseDrawBackListModal
    {
        /// <summary>
        /// 事件单号
        /// </summary>
        public string eventNo;
        /// <summary>
        /// 工单单号
        /// </summary>
        public string caseNo;
        /// <summary>
        /// 是否结束
        /// </summary>
        public string isOver;
        /// <summary>
        /// These fields have no XML docs and no defaults.
        /// </summary>
        public string station;
        public string report;
        public string reportDepart;
        public string reportTime;
        public string flowName;
        public string eventName;
        public string time;
        public string ActiveName;
        /// <summary>
        /// The empty constructor leaves every field null, unlike most models here, which preset
        /// strings to "".
        /// </summary>
        public CaseDrawBackListModal()
        {
        }
    }
    /// <summary>
    /// Describes one problem report: reporter, unit, description, attachments, source, type, phone,
    /// business type, site and login account.
    /// </summary>
    public class CaseService
    {
        /// <summary>
        /// All ten properties start as "", so an unfilled report has no null members.
        /// </summary>
        public CaseService()
        {
            caseReportor = "";      //上报人
            departName = "";     //机构
            problemDescription = "";    //问题描述
            problemFiles = "";    //相关附件
            problemResourse = "";       //问题来源
            problemType = "";   //问题类型
            telephoneNumber = "";  //电话
            BizName = "";    //业务类型
            loginName = "";  //登录账号
            site = "";    //地点
        }
        /// <summary>
        /// 上报人
        /// </summary>
        public string caseReportor { get; set; }
        /// <summary>
        /// 机构
        /// </summary>
        public string departName { get; set; }
        /// <summary>
        /// 问题描述
        /// </summary>
        public string problemDescription { get; set; }
        /// <summary>
        /// 附件
        /// </summary>
        public string problemFiles { get; set; }
        /// <summary>
        /// 问题来源
        /// </summary>
        public string problemResourse { get; set; }
        /// <summary>
        /// 问题类型
        /// </summary>
        public string problemType { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string telephoneNumber { get; set; }


        /// <summary>
        /// BizName, site and loginName are auto-properties like the rest; they are only laid out
        /// differently.
        /// </summary>
        public string BizName
        {
            get;
            set;
        }
        public string site
        {
            get;
            set;
        }
        public string loginName
        {
            get;
            set;
        }

    }
    /// <summary>
    /// 这是一个事件/工单信息列表
    /// </summary>
    public class CaseInfoList
    {
        /// <summary>
        /// id starts at 0 and every string property at "", isRead included.
        /// </summary>
        public CaseInfoList()
        {
            id = 0;   //自动编号
            caseNumber = "";    //事件单号
            caseReportor = "";  //上报人
            phone = "";  //联系电话
            companyName = "";  //所属公司
            acceptPerson = "";  //审核人
            problemResourse = "";  //问题来源
            problemFiles = "";  //相关附件
            problemDescription = "";    //问题描述
            problemType = "";  //问题分类
            dealPerson = "";   //处理人
            reportTime = "";    //上报时间
            acceptTime = "";    //审核时间
            finishTime = "";   //结束时间
            caseState = "";    //工单状态
            evaluation = "";   //满意度评价
            feedbackInfo = "";   //反馈信息
            isRead = "";
            site = "";  //地点
            loginName = "";  //登录账号
        }
        /// <summary>
        /// 编码
        /// </summary>
        public int id
        {
            get;
            set;
        }
        /// <summary>
        /// 事件编码
        /// </summary>
        public string caseNumber
        {
            get;
            set;
        }
        /// <summary>
        /// 上报人
        /// </summary>
        public string caseReportor
        {
            get;
            set;
        }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string phone
        {
            get;
            set;
        }
        /// <summary>
        /// 所属公司
        /// </summary>
        public string companyName
        {
            get;
            set;
        }
        /// <summary>
        /// 审核人
        /// </summary>
        public string acceptPerson
        {
            get;
            set;
        }
        /// <summary>
        /// 问题来源
        /// </summary>
        public string problemResourse
        {
            get;
            set;
        }
        /// <summary>
        /// 相关附件
        /// </summary>
        public string problemFiles
        {
            get;
            set;
        }
        /// <summary>
        /// 问题描述
        /// </summary>
        public string problemDescription
        {
            get;
            set;
        }
        /// <summary>
        /// 问题分类
        /// </summary>
        public string problemType
        {
            get;
            set;
        }
        /// <summary>
        /// 处理人
        /// </summary>
        public string dealPerson
        {
            get;
            set;
        }
        /// <summary>
        /// 上报时间
        /// </summary>
        public string reportTime
        {
            get;
            set;
        }
        /// <summary>
        /// 审核时间
        /// </summary>
        public string acceptTime
        {
            get;
            set;
        }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string finishTime
        {
            get;
            set;
        }
        /// <summary>
        /// 工单状态
        /// </summary>
        public string caseState
        {
            get;
            set;
        }
        /// <summary>
        /// 满意度评价
        /// </summary>
        public string evaluation
        {
            get;
            set;
        }
        /// <summary>
        /// 处理情况（详情）
        /// </summary>
        public string feedbackInfo
        {
            get;
            set;
        }
        /// <summary>
        /// isRead is a string here, while CaseMessageList.isRead is an int, so code that checks the
        /// read state must compare text in one model and a number in the other.
        /// </summary>
        public string isRead
        {
            get;
            set;
        }
        public string site
        {
            get;
            set;
        }
        public string loginName
        {
            get;
            set;
        }
    }
    /// <summary>
    /// 这是一个消息信息列表
    /// </summary>
    public class CaseMessageList
    {
        /// <summary>
        /// id is not assigned here, so it keeps the int default of 0, the same value isRead is
        /// given explicitly; the strings start as "".
        /// </summary>
        public CaseMessageList()
        {
            caseNumber = "";    //工单编号
            sender = "";    //发送人
            accepter = "";  //接收人
            sendTime = "";  //发送时间
            sendInfo = "";  //留言内容
            oper = "";  //操作（留言 or 回复）
            isRead = 0;  //是否已读
        }
        /// <summary>
        /// 自动编号
        /// </summary>
        public int id
        {
            get;
            set;
        }
        /// <summary>
        /// 是否已读
        /// </summary>
        public int isRead
        {
            get;
            set;
        }
        /// <summary>
        /// 工单编号
        /// </summary>
        public string caseNumber
        {
            get;
            set;
        }
        /// <summary>
        /// 发送人
        /// </summary>
        public string sender
        {
            get;
            set;
        }
        /// <summary>
        /// 接收人
        /// </summary>
        public string accepter
        {
            get;
            set;
        }
        /// <summary>
        /// 操作（留言 or 回复）
        /// </summary>
        public string oper
        {
            get;
            set;
        }
        /// <summary>
        /// 发送时间
        /// </summary>
        public string sendTime
        {
            get;
            set;
        }
        /// <summary>
        /// 留言内容
        /// </summary>
        public string sendInfo
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 角色名称实体
    /// </summary>
    public class RoleName
    {
        /// <summary>
        /// Sets both ids to 0 and both strings to "".
        /// </summary>
        public RoleName()
        {
            institutionID = 0;   //机构ID
            userName = "";    //角色名称
            userID = 0;  //角色ID
            GobID = "";    //GUID
        }
        /// <summary>
        /// 机构ID
        /// </summary>
        public int institutionID { get; set; }
        /// <summary>
        /// 角色名称
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 角色ID
        /// </summary>
        public int userID { get; set; }
        /// <summary>
        /// GobID has no XML doc; it is only given "" by the constructor.
        /// </summary>
        public string GobID { get; set; }
    }

    /// <summary>
    /// 改派过程数据
    /// </summary>
    public class TransforInfo
    {
        /// <summary>
        /// All three strings start as "".
        /// </summary>
        public TransforInfo()
        {
            operPerson = "";   //操作人
            operTime = "";    //操作时间
            operInfo = "";  //操作情况
        }
        /// <summary>
        /// 操作人
        /// </summary>
        public string operPerson { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public string operTime { get; set; }
        /// <summary>
        /// 操作情况
        /// </summary>
        public string operInfo { get; set; }
    }

    /// <summary>
    /// 流转记录。目前仅用于工单记录的修改
    /// </summary>
    public class RecordInfo
    {
        /// <summary>
        /// feedbackTable together with feedbackID point at one record; infos has no initializer and
        /// stays null until a list is assigned.
        /// </summary>
        public string feedbackTable;
        public int feedbackID;
        public List<KeyValue> infos { get; set; }
    }

    /// <summary>
    /// 流转记录
    /// </summary>
    public class KeyValue
    {
        /// <summary>
        /// Three plain strings; the value is not typed, and type is a separate string alongside it.
        /// </summary>
        public string key;
        public string value;
        public string type;
    }

    /// <summary>
    /// 临时排班
    /// </summary>
    public class TentativeScheduleTask
    {
        /// <summary>
        /// 业务类型编码
        /// </summary>
        public string ID
        {
            // Every property, the dateFrom and dateEnd times included, is a string; the class has
            // no constructor, so all of them start null.
            get;
            set;
        }
        /// <summary>
        /// 业务类型名称
        /// </summary>
        public string bizType
        {
            get;
            set;
        }
        /// <summary>
        /// 任务类型名称
        /// </summary>
        public string keepType
        {
            get;
            set;
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userID
        {
            get;
            set;
        }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string userName
        {
            get;
            set;
        }
        /// <summary>
        /// 排班开始时间
        /// </summary>
        public string dateFrom
        {
            get;
            set;
        }
        /// <summary>
        /// 排班结束时间
        /// </summary>
        public string dateEnd
        {
            get;
            set;
        }
        /// <summary>
        /// 排班名称
        /// </summary>
        public string planName
        {
            get;
            set;
        }
        /// <summary>
        /// remark, gisCode and cycle have no XML docs and, like the rest, start null.
        /// </summary>
        public string remark
        {
            get;
            set;
        }
        public string gisCode
        {
            get;
            set;
        }
        public string cycle
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Pairs a list of ids with a list of tasks; neither list is created here, so both are null
    /// until assigned.
    /// </summary>
    public class ChoiceScheduleTask
    {
        public List<String> idArray { get; set; }
        public List<TentativeScheduleTask> infos { get; set; }
    }

    /// <summary>
    /// 路线历时
    /// </summary>
    public class DurationInfo
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string uesrID { get; set; }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string uesrName { get; set; }
        /// <summary>
        /// 用户所属单位
        /// </summary>
        public string uesrDepartment { get; set; }
        /// <summary>
        /// 平均历时
        /// </summary>
        public string avgTime { get; set; }
        /// <summary>
        /// 最小历时
        /// </summary>
        public string minTime { get; set; }
        /// <summary>
        /// 最大历时
        /// </summary>
        public string maxTime { get; set; }
        /// <summary>
        /// nodes holds per-node durations, while the user-level average, minimum and maximum above
        /// are plain strings; nodes starts null.
        /// </summary>
        public List<NodeDuration> nodes { get; set; }
    }
    /// <summary>
    /// 流程节点历时
    /// </summary>
    public class NodeDuration
    {
        /// <summary>
        /// The three times start as the text "0" rather than "", so an unfilled node shows zero
        /// durations; nodeName starts as "".
        /// </summary>
        public NodeDuration()
        {
            nodeName = "";  //节点名称
            nodeAvgTime = "0";  //平均历时
            nodeMinTime = "0";  //最小历时
            nodeMaxTime = "0";  //最大历时
        }
        /// <summary>
        /// 节点名称
        /// </summary>
        public string nodeName { get; set; }
        /// <summary>
        /// 平均历时
        /// </summary>
        public string nodeAvgTime { get; set; }
        /// <summary>
        /// 最小历时
        /// </summary>
        public string nodeMinTime { get; set; }
        /// <summary>
        /// 最大历时
        /// </summary>
        public string nodeMaxTime { get; set; }
    }

    /// <summary>
    /// 抄送
    /// </summary>
    public class CcInfo
    {
        /// <summary>
        /// 发件人ID
        /// </summary>
        public string SenderID { get; set; }
        /// <summary>
        /// 收件人ID
        /// </summary>
        public string ReceiverID { get; set; }
        /// <summary>
        /// 操作流
        /// </summary>
        public string FlowName { get; set; }
        /// <summary>
        /// 流节点名称
        /// </summary>
        public string NodeName { get; set; }
        /// <summary>
        /// 工作编号
        /// </summary>
        public string JobCode { get; set; }
        /// <summary>
        /// 抄送时间
        /// </summary>
        public string CcTime { get; set; }
        /// <summary>
        /// 事件编码
        /// </summary>
        public string EventCode { get; set; }

    }
    /// <summary>
    /// Both values are floats with no constructor, so they start at 0.
    /// </summary>
    public class Regioninfo
    {
        /// <summary>
        /// 耗时时间
        /// </summary>
        public float Timelong { get; set; }
        /// <summary>
        /// 里程数
        /// </summary>
        public float mileage { get; set; }
    }
    /// <summary>
    /// The list is created in the constructor, so callers can add entries straight away without a
    /// null check.
    /// </summary>
    public class CaseHandleTimeInfo
    {
        public string 工单编号;
        public List<FlowNodeHandleTime> 列表信息;
        public CaseHandleTimeInfo()
        {
            工单编号 = "";
            列表信息 = new List<FlowNodeHandleTime>();
        }
    }
    /// <summary>
    /// A name/value pair of strings, both preset to "".
    /// </summary>
    public class FlowNodeHandleTime
    {
        public string FieldName;
        public string FieldValue;
        public FlowNodeHandleTime()
        {
            FieldName = "";
            FieldValue = "";
        }
    }

    /// <summary>
    /// 设备生命周期
    /// </summary>
    public class DeviceLifecycleModel
    {
        /// <summary>
        /// No constructor: id, sourceRecordId and sourceType start at 0 and every string starts
        /// null.
        /// </summary>
        public int id;
        public string createTime;
        public string creator;
        public string descInfo;
        public string gisCode;
        public string gisLayer;
        public string sourceTable;
        public int sourceRecordId;
        public string sourceRecordNo;
        public int sourceType;
        public string sourceBizName;
    }

    /// <summary>
    /// 双核查
    /// </summary>
    public class DoubleCheckModal
    {
        /// <summary>
        /// Ten string fields with no defaults; expiration and skipMenuTest are kept as text.
        /// </summary>
        public string username;
        public string password;
        public string client;
        public string referer;
        public string ip;
        public string expiration;
        public string callback;
        public string skipMenuTest;
        public string keyID;
        public string code;
    }
    /// <summary>
    /// ID is an int and the other nine fields are strings; none has a default.
    /// </summary>
    public class LayerConfig
    {
        public int ID;
        public string 图层名称;
        public string 记录名称;
        public string 业务类型;
        public string 业务主表;
        public string 摘要字段; //显示的详情内容默认就是摘要字段
        public string 详情字段;
        public string 操作人;
        public string 操作时间;
        public string 描述;
    }
    /// <summary>
    /// Inherits success false, source ErrorSource.Service and empty messages from BaseResult, and
    /// root starts as an empty list, so an unfilled result reports failure with no items.
    /// </summary>
    public class CM_Table_AttachTableResult : BaseResult
    {
        public List<CM_Table_AttachTableItem> root;
        public CM_Table_AttachTableResult()
        {
            root = new List<CM_Table_AttachTableItem>();
        }
    }
    /// <summary>
    /// One entry of the result list, a text/value pair of strings.
    /// </summary>
    public class CM_Table_AttachTableItem
    {
        public string text;
        public string value;
    }
    /// <summary>
    /// The field initializers make every new result start as a failure from ErrorSource.Service
    /// with empty message and messageEx.
    /// </summary>
    public class BaseResult
    {
        public bool success = false;
        public ErrorSource source = ErrorSource.Service;
        public string message = "";
        public string messageEx = "";
    }
    /// <summary>
    /// 设备管理生命周期类
    /// sample:
    /// 随意找一个设备，由某人员创建于2018-12-15 12:23:12，存储至表XX，主键在XX列
    /// 专业巡检（事件编码EQ2018122400000002）发现，堵塞严重，修改于2018-12-24，存储至表【XX】，主键在【XX】
    ///  该状态被 （什么人） 修改为 什么状态
    /// </summary>
    public class LifeCycleModel
    {
        /// <summary>
        /// Every field is a string, the times and record ID included.
        /// </summary>
        public string ID;
        public string 业务类型;    //"杭州摄像头"
        public string 设备ID;        //“GIS编码”
        public string 设备名称;     //XXX摄像头 42342342
        public string 操作类型;         //创建、确认修改
        public string 操作时间;         //2018-12-15 14:22:11
        public string 操作人;    //修改人姓名
        public string 操作描述;  //堵塞严重
        public string 操作详情记录表;          //来自平板的巡检  视频监控反馈
        public string 操作详情记录ID;
        public string 上报人;   //张三
        public string 上报时间;        //2018-12-15 09:12:11
        public LifeCycleModel()
        {
            ID = "";    
            业务类型 = "";    //"杭州摄像头"
            设备ID = "";        //“GIS编码”
            设备名称 = "";     //XXX摄像头 42342342
            操作类型 = "";         //创建、确认修改
            操作时间 = "";         //2018-12-15 14:22:11
            操作人 = "";    //修改人姓名
            操作描述 = "";  //堵塞严重
            操作详情记录表 = "";          //来自平板的巡检  视频监控反馈
            操作详情记录ID = "";
            上报时间 = "";
        }
    }
    /// <summary>
    /// ImportModel has no members of its own and only nests the configuration and field-schema
    /// classes; being internal, it and its nested classes are usable only inside this assembly.
    /// </summary>
    internal class ImportModel
    {
        /// <summary>
        /// 巡检任务配置
        /// </summary>
        public class MaintenanceConfigMng
        {
            public string relateEvent;      // 关联事件           
            public string accountTable;     // 设备台账表
            public string accountFields;        //台账字段集
            public string feedBackTable;        //设备反馈表
            public string accountShowFields;    //台账显示字段
            public string taskTable;            //设备任务表
            public string taskExportField;      //任务字段集
            public string taskField;            //任务显示字段集
            /// <summary>
            /// The yes/no settings are ints, set from their columns through DBTool.ToInt when
            /// InitConfig runs.
            /// </summary>
            public int isAreaShow;              //能否GIS分区
            public int isDelay;                 //能否延期
            public int isDrawBack;              //能否退单
            public int allowEditAccount;        //能否编辑台账
            public int hasConsumable;           //能否添加耗材
            public int hasMaterial;             //能否添加材料
            public int hasCaiGouOrder;          //能否添加采购单
            public string taskPlanType;         //计划养护类型
            public string feedbackIncludeFields;   //巡检数据包含字段集
            public string preCode;                  //任务编码前缀
            public int isSynData;                   // 能否同步数据
            /// <summary>
            /// 构造函数，初始化配置信息
            /// </summary>
            public MaintenanceConfigMng()
            {
                // Starts the strings as "" and the flags as 0, so an instance whose InitConfig
                // fails early still holds defaults in these fields.
                relateEvent = "";      // 关联事件           
                accountTable = "";     // 设备台账表
                accountFields = "";        //台账字段集
                accountShowFields = "";    //台账显示字段
                accountShowFields = "";    
                taskTable = "";            //设备任务表
                taskExportField = "";      //任务字段集
                taskField = "";            //任务显示字段集
                isAreaShow = 0;              //能否GIS分区
                isDelay = 0;                 //能否延期
                isDrawBack = 0;                 //能否退单
                allowEditAccount = 0;        //能否编辑台账
                hasConsumable = 0;           //能否添加耗材
                hasMaterial = 0;             //能否添加材料
                hasCaiGouOrder = 0;          //能否添加采购单
                preCode = "";                  //任务编码前缀
                isSynData = 0;                 // 能否同步数据
            }
            /// <summary>
            /// 初始化配置信息
            /// </summary>
            /// <param name="userID">用户ID</param>
            /// <param name="bizName">业务名称</param>
            /// <param name="filterField">过滤条件字段</param>
            /// <param name="filterValue">过滤条件值</param>
            /// <param name="statusCode">状态码</param>
            /// <param name="errMsg">错误信息</param>
            /// <returns>1：成功 0：失败</returns>
            public int InitConfig(string userID, string bizName, string filterField, string filterValue, out string statusCode, out string errMsg)
            {
                // Forwards with string.Empty as feedbackType, which the other overload treats as
                // blank, so no 反馈类型 condition is added.
                return InitConfig(userID, bizName, filterField, filterValue, string.Empty, out statusCode, out errMsg);
            }
            /// <summary>
            /// 初始化配置信息
            /// </summary>
            /// <param name="userID">用户ID</param>
            /// <param name="bizName">业务名称</param>
            /// <param name="filterField">过滤条件字段</param>
            /// <param name="filterValue">过滤条件值</param>
            /// <param name="feedbackType">反馈类型</param>
            /// <param name="statusCode">状态码</param>
            /// <param name="errMsg">错误信息</param>
            /// <returns>1：成功 0：失败</returns>
            public int InitConfig(string userID, string bizName, string filterField, string filterValue,string feedbackType, out string statusCode, out string errMsg)
            {
                // "0000" stays as the status only on success; each failure returns 0 with its own
                // code: 1001 blank business name, 1002 query error, 1003 no row, 1004 missing
                // ledger table or display fields.
                statusCode = "0000";
                errMsg = "";
                // The business name is checked before any query is built, since the WHERE clause
                // needs it.
                if (string.IsNullOrWhiteSpace(bizName))
                {
                    statusCode = "1001";
                    errMsg = "设备类型参数不能为空";
                    return 0;
                }
                // Takes only one row of the LEFT JOIN; when no feedback config row matches, the t2
                // columns in that row are null.
                string sql = @"SELECT top 1  t1.*, t2.[设备反馈表], t2.[包含字段集],t2.[排除字段集]
                                FROM [设备养护配置表] t1 LEFT JOIN [设备养护反馈配置表] t2 ON t1.[业务名称] = t2.[业务名称] 
                                WHERE t1.[业务名称] = '{0}'";
                // Each single quote is doubled so the value stays inside the quoted literal, e.g.
                // a'b becomes 'a''b'.
                sql = string.Format(sql, bizName.Replace("'", "''"));
                // Each optional filter is added only when non-blank and appended as an AND
                // condition on t2. With a filter on t2 in WHERE, rows whose t2 columns are null
                // fail it and are dropped.
                if (!string.IsNullOrWhiteSpace(filterField))
                {
                    sql += string.Format(" and t2.过滤条件字段='{0}'", filterField.Replace("'", "''"));
                }
                if (!string.IsNullOrWhiteSpace(filterValue))
                {
                    sql += string.Format(" and t2.过滤条件值='{0}'", filterValue.Replace("'", "''"));
                }
                if (!string.IsNullOrWhiteSpace(feedbackType))
                {
                    sql += string.Format(" AND t2.反馈类型='{0}'", feedbackType.Replace("'", "''"));
                }
                // errMsg is filled by the query call and checked together with the table just
                // below.
                System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // A null table or any error text gives 1002, and the database message is kept
                // after the Chinese prefix.
                if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1002";
                    errMsg = "数据库查询出现错误." + errMsg;
                    return 0;
                }
                // An empty result means no configuration matches the name and filters, reported as
                // 1003.
                if (dt.Rows.Count == 0)
                {
                    statusCode = "1003";
                    errMsg = "设备养护配置表的配置不正确";
                    return 0;
                }
                System.Data.DataRow dr = dt.Rows[0];
                //关联事件，可能暂时还没有,判断一下
                if (DatabaseHelper.Instance.ExistColumn("设备养护配置表", "关联事件", ref errMsg))
                {
                    relateEvent = dr["关联事件"].ToString();
                }
                accountTable = dr["设备台账表"].ToString();
                // Trim strips only leading and trailing commas, e.g. ",a,b," becomes "a,b"; commas
                // inside the list stay.
                accountFields = dr["台账字段集"].ToString().Trim(new char[] { ',' });
                accountShowFields = dr["台账显示字段"].ToString().Trim(new char[] { ',' });
                feedBackTable = dr["设备反馈表"].ToString();
                taskPlanType = dr["计划养护类型"].ToString();
                taskTable = dr["设备任务表"].ToString();
                taskExportField = dr["任务字段集"].ToString().Trim(new char[] { ',' });
                taskField = dr["任务显示字段集"].ToString().Trim(new char[] { ',' });
                feedbackIncludeFields = dr["包含字段集"].ToString().Trim(new char[] { ',' });
                isAreaShow = DBTool.ToInt(dr["能否GIS分区"]);
                isDelay = DBTool.ToInt(dr["能否延期"]);
                isDrawBack = DBTool.ToInt(dr["能否退单"]);
                allowEditAccount = DBTool.ToInt(dr["能否编辑台账"]);
                hasConsumable = DBTool.ToInt(dr["能否添加耗材"]);
                hasMaterial = DBTool.ToInt(dr["能否添加材料"]);
                hasCaiGouOrder = DBTool.ToInt(dr["能否添加材料"]);
                preCode = dr["任务编码前缀"].ToString();
                isSynData = DBTool.ToInt(dr["能否同步数据"]);
                // This check runs after all fields are assigned, so on a 1004 failure the instance
                // already holds the values read from the row.
                if (string.IsNullOrWhiteSpace(accountShowFields) || string.IsNullOrWhiteSpace(accountTable))
                {
                    statusCode = "1004";
                    errMsg = "台账表或显示字段不能为空";
                    return 0;
                }
                // 1 means the row was read and both the ledger table and its display fields are
                // non-blank.
                return 1;
            }
        }

        /// <summary>
        /// 字段属性结构
        /// </summary>
        public class FieldSchema
        {
            /// <summary>
            /// 表名
            /// </summary>
            public string TableName;
            /// <summary>
            /// 字段名
            /// </summary>
            public string FieldName;
            /// <summary>
            /// 字段别名
            /// </summary>
            public string Alias;
            /// <summary>
            /// UI分组
            /// </summary>
            public string UIGroup;
            /// <summary>
            /// 表格分组
            /// </summary>
            public string TableGroup;


            /// <summary>
            /// 类型：文本框  下拉框  地图选择   时间输入框 列表
            /// </summary>
            public string Type;
            /// <summary>
            /// 形状,不同前端根据形状判断输入框的宽高
            /// </summary>
            public string Shape;
            /// <summary>
            /// 单位，需要录入单位
            /// </summary>
            public string Unit;
            /// <summary>
            /// 关联信息，下拉框的关联信息  例如：流量 流程异常19/流程延缓18 字段流程时长的关联信息就是流量,流程异常19/流程延缓18，下拉框的信息来自表M_Map_帽子图中满足字段名是流量且字段值为这些的记录
            /// </summary>
            public string ConfigInfo;
            /// <summary>
            ///  预设值,常用于设备编码="{att:GIS编码}"
            /// </summary>
            public string PresetValue;
            /// <summary>
            /// 行跨度  1或2
            /// </summary>
            public int RowSpan;
            /// <summary>
            /// 列跨度  1或2
            /// </summary>
            public int ColSpan;
            /// <summary>
            /// 只读
            /// </summary>
            public int ReadOnly;
            /// <summary>
            /// 验证规则      
            /// </summary>
            public string ValidateRule;
            /// <summary>
            /// 允许变更   一般视频是0，
            /// </summary>
            public int AllowCorrect;
            /// <summary>
            /// 顺序，值越小越靠上
            /// </summary>
            public int Order;
            /// <summary>
            /// 可见
            /// </summary>
            public int Visible;
            /// <summary>
            /// 是否同步字段到工单中
            /// </summary>
            public int IsSync;
            /// <summary>
            /// 触发异常的值
            /// </summary>
            public string TriggerProblemValue;
            /// <summary>
            /// 触发事件
            /// </summary>
            public string TriggerEvent;
            /// <summary>
            /// 触发事件所需字段
            /// </summary>
            public string TriggerEventFields;
            /// <summary>
            /// 文字样式{大，小}
            /// </summary>
            public string ShowCss;
            /// <summary>
            /// 构造函数
            /// </summary>
            public FieldSchema()
            {
                // Shape is 文本框, both spans 1, AllowCorrect 1, IsSync 0 and ShowCss 大. ReadOnly,
                // Order and Visible keep the int default 0, so a field is invisible unless Visible
                // is set, and the other strings stay null.
                Shape = "文本框";
                RowSpan = 1;
                ColSpan = 1;
                AllowCorrect = 1;
                IsSync = 0;
                ShowCss = "大";
            }
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="fieldName">字段名</param>
            /// <param name="type">类型</param>
            public FieldSchema(string fieldName, string type)
            {
                // Applies the same defaults as the parameterless constructor, then sets FieldName
                // and Type from the arguments; Shape still starts as 文本框 whatever type is passed.
                Shape = "文本框";
                RowSpan = 1;
                ColSpan = 1;
                AllowCorrect = 1;
                IsSync = 0;
                FieldName = fieldName;
                Type = type;
                ShowCss = "大";
            }
        }
    }
    /// <summary>
    /// 功能
    /// </summary>
    public class FunctionModal
    {
        /// <summary>
        /// 功能名
        /// </summary>
        public string name;
    }
    /// <summary>
    /// Three string fields with no defaults.
    /// </summary>
    public class VerificationCodeModal
        {

            /// <summary>
            /// 返回消息
            /// </summary>
            public string message;
            /// <summary>
            /// 后台传回的key
            /// </summary>
            public string key;
            /// <summary>
            /// 用户输入的值,暂时没用
            /// </summary>
            public string code;
        }
}
