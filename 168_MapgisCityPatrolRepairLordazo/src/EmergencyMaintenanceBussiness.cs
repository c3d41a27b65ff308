/*
 * Declares three plain data holders with public fields and no behaviour: an emergency maintenance
 * event record, a manual cost entry and a material entry. Each constructor sets every string field
 * to an empty string, so code reading a fresh instance finds empty strings rather than null.
 * Numeric fields start at zero.
 */
using Robot;
using CityWorkFlow.DataAuthority;
using CityWorkFlow;
using System.Web;
using CityWorkFlowPublicTableUtilsLib;
namespace MapgisCity_PatrolRepair_Lordazo
{
    /// <summary>
    /// Event record that keeps its times (ReportTime, UpdateTime) and its coordinates (XY) as
    /// strings, not as typed values, so any parsing is left to the code that reads them.
    /// </summary>
    public class EmergencyMaintenanceEvent
    {

        /// <summary>
        /// The int assignments here repeat the C# default of zero. The string assignments are the
        /// ones that matter, because they replace the default null with an empty string.
        /// </summary>
        public EmergencyMaintenanceEvent()
        {
            ID = 0;
            EventCode = "";
            EventName = "";
            EventState = "";
            Station = "";
            Level = "";
            Description = "";
            Address = "";
            TimeDescription = "";
            ReportTime = "";
            Reporter = "";
            Rescuers = "";
            UpdateTime = "";
            XY = "";
            BizCode = "";
            BusinessType = "";
            EventMainTable = "";
            FieldGroup = "";
            SummaryField = "";
            IsCreate = "";
            IsReport = "";

            IsRelatedCase = 0;
            IsStick = 0;
            RelateEvents = "";
            RelateFields = "";
        }
        public int ID;
        public string EventCode;
        public string EventName;
        public string EventState;
        public string Station;
        public string Level;
        public string Description;
        public string Address;
        public string TimeDescription;
        public string Reporter;
        public string ReportTime;
        public string Rescuers;
        public string UpdateTime;
        public string XY;
        public string BizCode;
        public string BusinessType;
        public string EventMainTable;
        public string FieldGroup;
        public string SummaryField;
        /// <summary>
        /// IsCreate and IsReport are string flags that start empty, while IsRelatedCase and IsStick
        /// below are int flags that start at zero.
        /// </summary>
        public string IsCreate;
        public string IsReport;

        public int IsRelatedCase;
        public int IsStick;
        public string RelateEvents;
        public string RelateFields;
    }

    /// <summary>
    /// Manual entry that keeps its amount (金额), time and tax code as strings, all empty until set.
    /// </summary>
    public class ManualModel
    {
        public ManualModel()
        {
            操作人员 = "";
            操作时间 = "";
            成本中心 = "";
            供应商 = "";
            税码 = "";
            金额 = "";
            操作类型 = "";
        }
        /// <summary>
        /// 操作人员
        /// </summary>
        public string 操作人员;
        /// <summary>
        /// 操作时间
        /// </summary>
        public string 操作时间;
        /// <summary>
        /// 成本中心
        /// </summary>
        public string 成本中心;
        /// <summary>
        /// 供应商
        /// </summary>
        public string 供应商;
        /// <summary>
        /// 税码
        /// </summary>
        public string 税码;
        /// <summary>
        /// 金额
        /// </summary>
        public string 金额;
        /// <summary>
        /// 操作类型
        /// </summary>
        public string 操作类型;
    }
    /// <summary>
    /// Material entry that keeps its quantity as a string rather than as a number.
    /// </summary>
    public class MaterialModel
    {
        public MaterialModel()
        {
            操作人员 = "";
            操作时间 = "";
            工厂 = "";
            成本中心 = "";
            物料库 = "";
            物料组 = "";
            物料 = "";
            物料编码 = "";
            // 数量 is the only field here that does not start empty. It starts as the text "0", so
            // an untouched instance still holds a numeric string for its quantity.
            数量 = "0";
            操作类型 = "";
        }
        /// <summary>
        /// 操作人员
        /// </summary>
        public string 操作人员;
        /// <summary>
        /// 操作时间
        /// </summary>
        public string 操作时间;
        /// <summary>
        /// 工厂
        /// </summary>
        public string 工厂;
        /// <summary>
        /// 成本中心
        /// </summary>
        public string 成本中心;
        /// <summary>
        /// 物料库
        /// </summary>
        public string 物料库;
        /// <summary>
        /// 物料组
        /// </summary>
        public string 物料组;
        /// <summary>
        /// 物料
        /// </summary>
        public string 物料;
        /// <summary>
        /// 物料编码
        /// </summary>
        public string 物料编码;
        /// <summary>
        /// 数量
        /// </summary>
        public string 数量;
        /// <summary>
        /// 操作类型
        /// </summary>
        public string 操作类型;
    }
}
