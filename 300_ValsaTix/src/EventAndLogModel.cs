/*
 * Data record for one reported event and its log details, with every field kept as a string. The
 * constructor fills in defaults so that code reading a fresh instance gets empty strings instead
 * of null for nearly every field.
 */
namespace ValsaTix
{
    /// <summary>
    /// 事件和日志Model
    /// </summary>
    public class EventAndLogModel
    {
        /// <summary>
        /// Every property except PROJECTTYPE is set to an empty string here. A new instance
        /// therefore returns "" for fields such as MONEY or REPORTTIME, which are kept as text and
        /// not parsed into numbers or dates.
        /// </summary>
        public EventAndLogModel()
        {
            ID = "";
            PROJECTNAME = "";
            EVENTSOURCE = "";
            EVENTSTATE = "";
            EVENTTYPE = "";
            EVENTCLASS = "";
            DISTRICTNAME = "";
            ADDRESS = "";
            DESCRIPTION = "";
            IMAGES = "";
            AUDIOS = "";
            REPORTERID = "";
            REPORTERNAME = "";
            REPORTERGROUP = "";
            REPORTTIME = "";
            POSITION = "";
            REASON = "";
            USERCODE = "";
            USERNAME = "";
            USERTEL = "";
            EXIST = "";
            EVENTCODE = "";
            MONEY = "";
            PROJECTID = "";
        }
        public string ID { get; set; }
        public string PROJECTNAME { get; set; }
        public string EVENTSOURCE { get; set; }
        public string EVENTSTATE { get; set; }
        public string EVENTTYPE { get; set; }
        public string EVENTCLASS { get; set; }
        public string DISTRICTNAME { get; set; }
        public string ADDRESS { get; set; }
        public string DESCRIPTION { get; set; }
        public string IMAGES { get; set; }
        public string AUDIOS { get; set; }
        public string REPORTERID { get; set; }
        public string REPORTERNAME { get; set; }
        public string REPORTERGROUP { get; set; }
        public string REPORTTIME { get; set; }
        public string POSITION { get; set; }
        public string REASON { get; set; }
        public string USERCODE { get; set; }
        public string USERNAME { get; set; }
        public string USERTEL { get; set; }
        public string EXIST { get; set; }
        public string EVENTCODE { get; set; }
        public string MONEY { get; set; }
        public string PROJECTID { get; set; }
        /// <summary>
        /// This is the only property the constructor leaves unset, so it stays null until assigned.
        /// </summary>
        public string PROJECTTYPE { get; set; }
    }
}
