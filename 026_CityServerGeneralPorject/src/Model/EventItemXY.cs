/*
 * Holds one event record as public fields; times, coordinates and pictures are kept as strings, so
 * their formats are whatever the source supplies.
 */
namespace CityServer.GeneralPorject.Model
{
    /// <summary>
    /// 事件类型巡查，燃气巡线，管网巡查等
    /// </summary>
    public class EventItemXY
    {
        public int ID; 
        public string SummaryDetail;
        public string BizCode;
        public string EventMainTable; 
        public string FieldGroup; 
        public string SummaryField; 
        public string IsCreate; /*是否允许创建任务*/ 
        public string Summary; 
        public string IsReport; /*是否允许从Task上报*/ 
        /// <summary>
        /// Unlike the string flags IsCreate and IsReport, IsStick is an int, as is IsRelatedCase,
        /// so comparisons must match each field's type.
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
        /// <summary>
        /// XY holds the coordinate as a single string; splitting it into numbers is up to the
        /// reader.
        /// </summary>
        public string XY;
        public string DealStation; 
        public string ReporterDepart;
        public string ReportTime;
        public string FinishTime; 
        public string UpdateTime; 
        public string UpdateState; 
        public string Picture; 
        public string ReporterName;
        public string CloseMan; 
        public string CloseTime; 
    }
}
