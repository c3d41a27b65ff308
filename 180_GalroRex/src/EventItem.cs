/*
 * Holds one reported event as a mutable data object, with the reporter's details stored beside the
 * event's own description, place and media. The constructor gives the numeric identifiers 0 and
 * most text properties an empty string. Each property then reads or writes only its own backing
 * value, with no validation or conversion, so callers fill and interpret every value themselves.
 */
using System.Web.Configuration;
using Peldavia.MapGISCitySvr.Lawer;
using DatabaseDAL;
using System.Data.SqlClient;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowModel;
using System.ServiceModel.Web;
using MelveTec.EgovInterface;

namespace GalroRex
{
    /// <summary>
    /// ID and ReporterID are ints, unlike the string identifiers on CaseItem. Their default of 0
    /// therefore cannot be told apart from a real identifier of 0.
    /// </summary>
    public class EventItem
    {
        #region 私有变量

        private int _ID;
        private string _EventSource;
        private string _EventState;
        private string _EventType;
        private string _EventClass;
        private string _Position;
        private string _UserCode;
        private string _UserTel;
        private string _UserName;
        private string _DistrictName;

        private string _Address;
        private string _Description;
        /// <summary>
        /// _Images and _Audios are single strings. Holding several files means the caller has to
        /// pack them into one string and split them out again.
        /// </summary>
        private string _Images;
        private string _Audios;

        private int _ReporterID;
        private string _ReporterName;

        //上报人分组
        private string _ReporterGroup;

        private string _ReportTime;

        //审批意见
        private string _Reason;


        #endregion


        #region 属性

        /// <summary>
        /// The constructor assigns through the setters but has no line for Reason or for the
        /// Backman auto-property. A new event therefore returns null for those two while every
        /// other string starts empty, so calling string methods on them without a null check throws
        /// a NullReferenceException.
        /// </summary>
        public EventItem()
        {
            this.ID = 0;
            this.EventSource = "";
            this.EventState = "";
            this.EventType = "";
            this.EventClass = "";
            this.Position = "";
            this.UserCode = "";
            this.UserTel = "";
            this.UserName = "";
            this.DistrictName = "";
            this.Address = "";
            this.Description = "";

            this.Images = "";
            this.Audios = "";

            this.ReporterID = 0;
            this.ReporterName = "";

            this.ReporterGroup = "";
            this.ReportTime = "";

        }


        public int ID
        {
            set { _ID = value; }
            get { return _ID; }
        }

        public string EventSource
        {
            set { _EventSource = value; }
            get { return _EventSource; }
        }

        public string EventState
        {
            set { _EventState = value; }
            get { return _EventState; }
        }


        public string EventType
        {
            set { _EventType = value; }
            get { return _EventType; }
        }

        public string EventClass
        {
            set { _EventClass = value; }
            get { return _EventClass; }
        }

        public string Position
        {
            set { _Position = value; }
            get { return _Position; }
        }


        public string DistrictName
        {
            set { _DistrictName = value; }
            get { return _DistrictName; }
        }

        public string UserCode
        {
            set { _UserCode = value; }
            get { return _UserCode; }
        }

        public string UserTel
        {
            set { _UserTel = value; }
            get { return _UserTel; }
        }

        public string UserName
        {
            set { _UserName = value; }
            get { return _UserName; }
        }

        public string Address
        {
            set { _Address = value; }
            get { return _Address; }
        }

        public string Description
        {
            set { _Description = value; }
            get { return _Description; }
        }

        public string Images
        {
            set { _Images = value; }
            get { return _Images; }
        }

        public string Audios
        {
            set { _Audios = value; }
            get { return _Audios; }
        }

        #region 上报人
        /// <summary>
        /// ReporterID starts at 0, and ReporterName and ReporterGroup start empty. The three are
        /// set independently, so the name and group are never looked up from the ID.
        /// </summary>
        public int ReporterID
        {
            set { _ReporterID = value; }
            get { return _ReporterID; }
        }

        public string ReporterName
        {
            set { _ReporterName = value; }
            get { return _ReporterName; }
        }

        public string ReporterGroup
        {
            set { _ReporterGroup = value; }
            get { return _ReporterGroup; }
        }

        #endregion

        /// <summary>
        /// ReportTime is stored as text, so comparing or sorting reports by time depends on every
        /// writer using the same format.
        /// </summary>
        public string ReportTime
        {
            set { _ReportTime = value; }
            get { return _ReportTime; }
        }

        /// <summary>
        /// Reason has no default in the constructor, so reading it before any assignment yields
        /// null rather than an empty string.
        /// </summary>
        public string Reason
        {
            set { _Reason = value; }
            get { return _Reason; }
        }

        /// <summary>
        /// 退回人 (179's event list sets it from BACKMAN)
        /// </summary>
        public string Backman { get; set; }
        #endregion
    }
}
