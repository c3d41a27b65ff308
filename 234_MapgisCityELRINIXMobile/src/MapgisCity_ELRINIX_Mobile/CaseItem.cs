/*
 * Plain data holders for the mobile repair-work-order service: a self-nesting event-type node, a
 * work-order record and a pending-item counter. EventType links to children of its own type
 * through SubItem, which lets a top-level entry carry a list of sub-entries and form a tree.
 * CaseItem keeps every value as a string, including IDs, times and levels, so whoever fills or
 * reads it does its own formatting and parsing. None of these types validate or default their
 * values, so any string or list property left unset reads as null.
 */
using System;
using System.Collections.Generic;


#region 事件类型
namespace MapgisCity_ELRINIX_Mobile
{
    /// <summary>
    /// 事件类型
    /// </summary>
    public class EventType
    {        
        /// <summary>
        /// Node identifier stored as text; nothing here checks that it is unique among siblings.
        /// </summary>
        private string _NODEID;

        public string NODEID 
        {
            set { _NODEID = value; }
            get { return _NODEID; }
        }
        /// <summary>
        /// The field and the public property both spell NODENNAME with a doubled N, so renaming it
        /// changes the member name that callers and any name-based mapping see.
        /// </summary>
        private string _NODENNAME;

        public string NODENNAME
        {
            set { _NODENNAME = value; }
            get { return _NODENNAME; }
        }
        /// <summary>
        /// The sort key is a string, so ordering by it compares text: "10" sorts before "9" unless
        /// the reader parses it first.
        /// </summary>
        private string _ORDERID;

        public string ORDERID
        {
            set { _ORDERID = value; }
            get { return _ORDERID; }
        }

        /// <summary>
        /// Child nodes of the same type; null until assigned, so a reader must check for null
        /// before iterating, while an empty list means a node with no children.
        /// </summary>
        private List<EventType> _SubItem;

        public List<EventType> SubItem
        {
            get { return _SubItem; }
            set { _SubItem = value; }
        }
    }
}
#endregion
#region 案卷信息
namespace MapgisCity_ELRINIX_Mobile
{
    /// <summary>
    /// 维修工单信息
    /// </summary>
    public class CaseItem
    {
        //ID
        private string _ID0;
        /// <summary>
        /// Record ID held as text, while the hand-back and hand-over service calls take this ID as
        /// a long, so the client converts it.
        /// </summary>
        public string ID0
        {
            get { return _ID0; }
            set { _ID0 = value; }
        }
        //工单编号
        private string _CaseNO;
        public string CaseNO
        {
            get { return _CaseNO; }
            set { _CaseNO = value; }
        }

        //当前用户信息和阶段信息
        
        /// <summary>
        ///   用户ID
        /// </summary>
        private string _UserID;
        public string UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        /// <summary>
        ///   用户名称
        /// </summary>
        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        /// <summary>
        ///   当前阶段ID
        /// </summary>
        private string _ActiveID;
        /// <summary>
        /// Together with UserID, the stage fields say who holds the order and at which workflow
        /// step.
        /// </summary>
        public string ActiveID
        {
            get { return _ActiveID; }
            set { _ActiveID = value; }
        }
        /// <summary>
        ///   当前阶段名称
        /// </summary>
        private string _ActiveName;
        public string ActiveName
        {
            get { return _ActiveName; }
            set { _ActiveName = value; }
        }
        /// <summary>
        ///   审批意见
        /// </summary>
        private string _Opinion;
        public string Opinion
        {
            get { return _Opinion; }
            set { _Opinion = value; }
        }
        /// <summary>
        ///   审批方向
        /// </summary>
        private string _Direction;
        public string Direction
        {
            get { return _Direction; }
            set { _Direction = value; }
        }

        //上报来源和id
        /// <summary>
        ///    申报方式数据字典表
        /// </summary>
        private string _EventSource;
        public string EventSource
        {
            get { return _EventSource; }
            set { _EventSource = value; }
        }
        /// <summary>
        ///  关联ID
        ///  1.巡查上报的 上报id
        ///  2.多源融合的 事件id
        ///  3.窨井盖的 窨井盖id
        ///  4.管网独立上报的 上报id
        /// </summary>
        private string _EventID;
        /// <summary>
        /// The meaning of this ID depends on EventSource, so the two must be read together.
        /// </summary>
        public string EventID
        {
            get { return _EventID; }
            set { _EventID = value; }
        }

        //案卷案件
        /// <summary>
        ///   案卷号
        /// </summary>
        private string _CaseCode;
        public string CaseCode
        {
            get { return _CaseCode; }
            set { _CaseCode = value; }
        }

        /// <summary>
        ///   案件id
        /// </summary>
        private string _CaseID;
        /// <summary>
        /// CaseID, CID and CaseCode are three separate fields, and none is derived from another
        /// here.
        /// </summary>
        public string CaseID
        {
            get { return _CaseID; }
            set { _CaseID = value; }
        }
        //案卷id
        private string _CID;
        public string CID
        {
            get { return _CID; }
            set { _CID = value; }
        }
        
        //案件状态
        private string _State;
        public string State
        {
            get { return _State; }
            set { _State = value; }
        }
        //已读时间
        private string _ReadGDTime;
        /// <summary>
        /// Stored as text with no enforced format.
        /// </summary>
        public string ReadGDTime
        {
            get { return _ReadGDTime; }
            set { _ReadGDTime = value; }
        }
        /// <summary>
        ///   工单来源
        /// </summary>
        private string _MessageCode;
        public string MessageCode
        {
            get { return _MessageCode; }
            set { _MessageCode = value; }
        }
        /// <summary>
        ///   接收时间
        /// </summary>
        private string _Receivetime;
        public string Receivetime
        {
            get { return _Receivetime; }
            set { _Receivetime = value; }
        }
       //等级
        private string _Level;
        /// <summary>
        /// Kept as a string, so any numeric ranking has to be parsed by the reader.
        /// </summary>
        public string Level
        {
            get { return _Level; }
            set { _Level = value; }
        }
        /// <summary>
        ///   上报人
        /// </summary>
        private string _ReportMan;
        public string ReportMan
        {
            get { return _ReportMan; }
            set { _ReportMan = value; }
        }
        /// <summary>
        ///   联系电话1
        /// </summary>
        private string _ContactTel;
        /// <summary>
        /// ContactTel and MobilePhone are independent; nothing here prefers one over the other.
        /// </summary>
        public string ContactTel
        {
            get { return _ContactTel; }
            set { _ContactTel = value; }
        }
        /// <summary>
        ///   联系电话2
        /// </summary>
        private string _MobilePhone;
        public string MobilePhone
        {
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }
        /// <summary>
        ///   电子邮件
        /// </summary>
        private string _Email;
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

        #region 申报和处理单位信息
        /// <summary>
        ///   申报单位
        /// </summary>
        private string _ReportDepartment;
        public string ReportDepartment
        {
            get { return _ReportDepartment; }
            set { _ReportDepartment = value; }
        }
        /// <summary>
        ///   申报方式
        /// </summary>
        private string _ReportType;
        /// <summary>
        /// ReportType, ReportContent, ReportSource and ReportForm are filled independently of
        /// EventSource, so both sets of values must be set by the producer.
        /// </summary>
        public string ReportType
        {
            get { return _ReportType; }
            set { _ReportType = value; }
        }
        /// <summary>
        ///   事件类型
        /// </summary>
        private string _ReportContent;
        public string ReportContent
        {
            get { return _ReportContent; }
            set { _ReportContent = value; }
        }
        /// <summary>
        ///   申报来源（行业职能）
        /// </summary>
        private string _ReportSource;
        public string ReportSource
        {
            get { return _ReportSource; }
            set { _ReportSource = value; }
        }
        /// <summary>
        ///   申报形式
        /// </summary>
        private string _ReportForm;
        public string ReportForm
        {
            get { return _ReportForm; }
            set { _ReportForm = value; }
        }

        /// <summary>
        ///   区域
        /// </summary>
        private string _ReportST;
        public string ReportST
        {
            get { return _ReportST; }
            set { _ReportST = value; }
        }
        #endregion
        #region 事件和事件处理单位信息
        /// <summary>
        /// 事件状态
        /// </summary>
        private string _MeterState;
        /// <summary>
        /// State, MeterState and CaseState are three separate status strings, and setting one never
        /// updates the others.
        /// </summary>
        public string MeterState
        {
            get { return _MeterState; }
            set { _MeterState = value; }
        }
        /// <summary>
        /// 发生时间
        /// </summary>
        private string _OccurTime;
        public string OccurTime
        {
            get { return _OccurTime; }
            set { _OccurTime = value; }
        }
        /// <summary>
        ///  要求到场时间
        /// </summary>
        private string _AppointmentTime;
        public string AppointmentTime
        {
            get { return _AppointmentTime; }
            set { _AppointmentTime = value; }
        }
        /// <summary>
        /// 受理部门
        /// </summary>
        private string _AcceptDepartment;
        public string AcceptDepartment
        {
            get { return _AcceptDepartment; }
            set { _AcceptDepartment = value; }
        }
        /// <summary>
        /// 地址
        /// </summary>
        private string _Address;
        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        /// <summary>
        /// 登记人
        /// </summary>
        private string _LoginMan;
        public string LoginMan
        {
            get { return _LoginMan; }
            set { _LoginMan = value; }
        }
        /// <summary>
        /// 登记时间
        /// </summary>
        private string _LoginST2;
        public string LoginST2
        {
            get { return _LoginST2; }
            set { _LoginST2 = value; }
        }

        /// <summary>
        /// 位置
        /// </summary>
        private string _Position;
        public string Position
        {
            get { return _Position; }
            set { _Position = value; }
        }
        /// <summary>
        /// 图片id
        /// </summary>
        private string _Picture;
        /// <summary>
        /// All picture identifiers share one string, so how several are joined is up to whoever
        /// fills it.
        /// </summary>
        public string Picture
        {
            get { return _Picture; }
            set { _Picture = value; }
        }

        /// <summary>
        /// 录音
        /// </summary>
        private string _Recording;
        public string Recording
        {
            get { return _Recording; }
            set { _Recording = value; }
        }
        #endregion

        /// <summary>
        /// A status field kept apart from State and MeterState, with no link between them in this
        /// class.
        /// </summary>
        private string _CaseState;
        public string CaseState
        {
            get { return _CaseState; }
            set { _CaseState = value; }
        }
    }

    //待办信息
    public class MsgCountItem
    {
        /// <summary>
        /// Exposed as plain public fields rather than properties.
        /// </summary>
        public string ItemName;
        public Int32 ItemCount;
        /// <summary>
        /// All IDs travel in one string, and ItemCount is set separately rather than computed from
        /// it, so the two values can disagree.
        /// </summary>
        public string ItemIds;

        /// <summary>
        /// Leaves ItemName and ItemIds null and ItemCount at 0.
        /// </summary>
        public MsgCountItem() { }
        /// <summary>
        /// The parameters share the field names, so the this. prefix is required; without it each
        /// assignment would write the parameter to itself and leave the fields unset.
        /// </summary>
        public MsgCountItem(string ItemName, int ItemCount, string ItemIds)
        {
            this.ItemName = ItemName;
            this.ItemCount = ItemCount;
            this.ItemIds = ItemIds;
        }
    }
}
#endregion
