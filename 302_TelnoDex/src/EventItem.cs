/*
 * A flat record of one event: its identity, type and state, reporting and dealing stations,
 * reporter, times, media, position, business and table setup, relations and geometry. The
 * constructor sets each string field to an empty string and each of ID, IsRelatedCase and IsStick
 * to zero, so no field of a new instance is null. EventEditableItem and EventItemV2 both derive
 * from it.
 */
namespace TelnoDex
{
    public class EventItem
    {
        /// <summary>
        /// ID is the only int identifier; EventID and EventCode are separate strings, and this
        /// class keeps no rule between them.
        /// </summary>
        public int ID;
        public string EventID;
        public string EventName;
        public string EventType;
        public string EventCode;
        public string EventState;
        public string ReportStation;
        public string DealStation;
        public string ReporterName;
        public string ReporterDepart;
        public string ReportTime;
        public string FinishTime;
        public string UpdateTime;
        public string UpdateState;
        public string Picture;
        public string Radios;
        public string XY;
        public string BusinessType;
        public string Summary;
        public string SummaryDetail;
        public string BizCode;
        public string EventMainTable;
        public string FieldGroup;
        public string SummaryField;
        /// <summary>
        /// IsCreate and IsReport are strings while IsRelatedCase and IsStick are ints, so each must
        /// be compared by its own type.
        /// </summary>
        public string IsCreate;
        public string IsReport;
        public int IsRelatedCase;
        public int IsStick;
        public string RelateEvents;//事件关联
        public string RelateFields;//关联的字段
        /// <summary>
        /// 处理经过
        /// </summary>
        public string DealInfo;
        /// <summary>
        /// 父主事件 DataBase 公共类中对应此字段名 parentControlEvent，但是EventItem类对应字段 RelateParentEvent
        /// </summary>
        public string RelateParentEvent;
        /// <summary>
        /// 事件关联地理空间信息
        /// </summary>
        public string GeoPath;
        /// <summary>
        /// 区域面数据
        /// </summary>
        public string GeoArea;

        public EventItem()
        {
            ID = 0;
            EventID = "";
            EventName = "";
            EventType = "";
            EventCode = "";
            EventState = "";
            ReportStation = "";
            DealStation = "";
            ReporterName = "";
            ReporterDepart = "";
            ReportTime = "";
            FinishTime = "";
            UpdateTime = "";
            UpdateState = "";
            Picture = "";
            Radios = "";
            XY = "";
            BusinessType = "";
            Summary = "";
            SummaryDetail = "";
            BizCode = "";
            EventMainTable = "";
            FieldGroup = "";
            SummaryField = "";
            IsCreate = "";
            IsReport = "";
            IsRelatedCase = 0;
            IsStick = 0;
            RelateEvents = "";//事件关联
            RelateFields = "";//关联的字段
            DealInfo = "";
            RelateParentEvent = "";
            GeoPath = "";
            GeoArea = "";
        }
    }
}
