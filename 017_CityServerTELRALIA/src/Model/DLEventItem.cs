/*
 * Carries one event record as public fields with no logic. Times such as ReportTime, FinishTime
 * and UpdateTime are strings, so any parsing or formatting happens wherever the object is filled
 * or read.
 */
namespace CityServer.TELRALIA.Model
{
    public class DLEventItem
    {
        public int ID;
        public string SummaryDetail;
        public string BizCode;
        public string EventMainTable;
        public string FieldGroup;
        public string SummaryField;
        public string IsCreate;
        public string Summary;
        public string IsReport;
        /// <summary>
        /// IsStick and IsRelatedCase are int while IsCreate and IsReport are string, so the code
        /// that sets them must match each field's type.
        /// </summary>
        public int IsStick;
        public string RelateEvents;
        public string RelateFields;
        public string DealInfo;
        public string RelateParentEvent;
        public string GeoPath;
        public int IsRelatedCase;
        public string GeoArea;
        public string BusinessType;
        public string Radios;
        public string EventID;
        public string EventName;
        public string EventType;
        public string EventCode;
        public string EventState;
        public string ReportStation;
        public string XY;
        public string DealStation;
        public string ReporterDepart;
        public string ReportTime;
        public string FinishTime;
        public string UpdateTime;
        public string UpdateState;
        public string Picture;
        public string ReporterName;
        public string Condition;
    }
}
