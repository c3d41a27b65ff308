/*
 * One record describes a patrol event from report through acceptance: its source, state, type and
 * class, the district, the contact person and phone numbers, the address and description, attached
 * photos and recordings, the reporter and their unit, the report time, a position and a disposal
 * reason. Every field is a string, and the constructor sets each one to an empty string. A new
 * event therefore holds no null text, and code can test for a missing value with an empty check
 * alone.
 */
namespace GalroRex
{
    /// <summary>
    /// 巡查事件信息(上报、受理)
    /// </summary>
    public class PatrolEvent
    {
        private string _ID;
        private string _EventSource;
        /// <summary>
        /// The state is free text, so nothing in this class limits which states an event may take.
        /// </summary>
        private string _EventState;
        private string _EventType;
        private string _EventClass;
        private string _DistrictName;
        /// <summary>
        /// Per its summary this holds a mobile number, while UserTel below holds the contact phone,
        /// so the two phone fields are separate values.
        /// </summary>
        private string _UserCode;
        private string _UserTel;
        private string _UserName;
        private string _Address;
        private string _Description;
        /// <summary>
        /// Several photo references share one comma-separated string, so splitting on commas yields
        /// the list. An empty string means no photos were attached, but splitting it still gives
        /// one empty entry.
        /// </summary>
        private string _Images;
        /// <summary>
        /// Recordings use the same comma-separated format as the photos, with the same empty-string
        /// case.
        /// </summary>
        private string _Audios;
        private string _ReporterID;
        private string _ReporterName;
        private string _ReporterGroup;
        /// <summary>
        /// The report time is kept as text, so its format and any parsing are set by whoever writes
        /// it.
        /// </summary>
        private string _ReportTime;
        /// <summary>
        /// The coordinates share one string, so reading them back as numbers depends on the format
        /// the writer used.
        /// </summary>
        private string _Position;
        private string _Reason;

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
            // Every setter only stores its value, so the order of these assignments has no effect.
            Reason = "";
        }
        /// <summary>
        /// 事件ID
        /// </summary>
        public string ID { get => _ID; set => _ID = value; }

        /// <summary>
        /// 事件来源
        /// </summary>
        public string EventSource { get => _EventSource; set => _EventSource = value; }

        /// <summary>
        /// 案件状态
        /// </summary>
        public string EventState { get => _EventState; set => _EventState = value; }

        /// <summary>
        /// 巡检事件类型
        /// </summary>
        public string EventType { get => _EventType; set => _EventType = value; }

        /// <summary>
        /// 事件类型
        /// </summary>
        public string EventClass { get => _EventClass; set => _EventClass = value; }

        /// <summary>
        /// 行政区划名称
        /// </summary>
        public string DistrictName { get => _DistrictName; set => _DistrictName = value; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string UserCode { get => _UserCode; set => _UserCode = value; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string UserTel { get => _UserTel; set => _UserTel = value; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string UserName { get => _UserName; set => _UserName = value; }

        /// <summary>
        /// 地点
        /// </summary>
        public string Address { get => _Address; set => _Address = value; }

        /// <summary>
        /// 事件描述
        /// </summary>
        public string Description { get => _Description; set => _Description = value; }

        /// <summary>
        /// 事件现场照片（用逗号分隔）
        /// </summary>
        public string Images { get => _Images; set => _Images = value; }

        /// <summary>
        /// 事件现场录音（用逗号分隔）
        /// </summary>
        public string Audios { get => _Audios; set => _Audios = value; }

        /// <summary>
        /// 上报人ID
        /// </summary>
        public string ReporterID { get => _ReporterID; set => _ReporterID = value; }

        /// <summary>
        /// 上报人名称
        /// </summary>
        public string ReporterName { get => _ReporterName; set => _ReporterName = value; }

        /// <summary>
        /// 上报人单位/部门
        /// </summary>
        public string ReporterGroup { get => _ReporterGroup; set => _ReporterGroup = value; }

        /// <summary>
        /// 上报时间
        /// </summary>
        public string ReportTime { get => _ReportTime; set => _ReportTime = value; }

        /// <summary>
        /// 坐标位置
        /// </summary>
        public string Position { get => _Position; set => _Position = value; }

        /// <summary>
        /// 处置原因
        /// </summary>
        public string Reason { get => _Reason; set => _Reason = value; }
    }
}
