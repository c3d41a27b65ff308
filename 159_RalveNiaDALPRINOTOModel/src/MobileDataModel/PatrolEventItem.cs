namespace RalveNia.DAL.PRINOTO_Model.MobileDataModel
{
    /// <summary>
    /// 移动终端巡线事件信息
    /// </summary>
    public class PatrolEventItem
    {
        /// <summary>
        /// 事件来源 (179's patrol event list sets it)
        /// </summary>
        public string EventSource;
        /// <summary>
        /// 报修类型；附属物异常报修/设施异常报修
        /// </summary>
        public string EventState;
        /// <summary>
        /// These fields have no initialiser and start null.
        /// </summary>
        public string EventType;
        public string EventClass;
        public string Position;
        public string Address;
        public string Description;
        /// <summary>
        /// Images and Audios are single strings, not lists.
        /// </summary>
        public string Images;
        public string Audios;
        public string ReporterId;
        public string ReporterName;
        /// <summary>
        /// ReportTime is text, so the format is whatever the sender used.
        /// </summary>
        public string ReportTime;
    }
}
