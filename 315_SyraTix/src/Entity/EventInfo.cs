using System;

namespace SyraTix.Entity
{
    /// <summary>
    /// An event that the mobile client reports (ReportEvent2, a JSON or XML body): the fields of
    /// EventDetail with the name of its uploaded picture (UploadFile) in place of the picture's bytes.
    /// </summary>
    public class EventInfo
    {
        public EventInfo()
        {
            EventSource = "";
            EventType = "0";
            Desc = "";
            Addr = "";
            UserID = "";
            CaseNO = "";
            Position = "0,0";
            ReportTime = DateTime.Now.ToString();
            EquipEntity = "";
            EquipType = "";
            FileName = "";
        }

        public string EventSource { set; get; }
        public string EventType { set; get; }
        public string Desc { set; get; }
        public string Addr { set; get; }
        public string UserID { set; get; }
        public string Position { set; get; }
        public string ReportTime { set; get; }
        public string EquipEntity { set; get; }
        public string EquipType { set; get; }
        public string CaseNO { set; get; }
        public string FileName { set; get; }
    }
}
