/*
 * Describes a tie-in project as settable values, with times kept as strings rather than DateTime.
 */
using System.Web;

namespace TelnoDex
{
    /// <summary>
    /// 碰口项目
    /// </summary>
    public class CrashReplaceProject
    {
        /// <summary>
        /// Most members start as an empty string or 0, but XY, UpdateState and BusinessType are not
        /// assigned here and stay null until a caller sets them.
        /// </summary>
        public CrashReplaceProject()
        {
            ID = 0;
            EventCode = "";
            EventName = "";
            CrashState = "";
            ProjectCode = "";
            ProjectName = "";
            ProjectAddr = "";
            ProjectCharacter = "";
            UpdateTime = "";
            PlanStartTime = "";

            BizCode = "";
            EventMainTable = "";
            FieldGroup = "";
            SummaryField = "";
            IsCreate = "";
            IsReport = "";
            IsRelatedCase = 0;
            IsStick = 0;
        }

        public int ID { get; set; }
        public string EventCode { get; set; }
        public string EventName { get; set; }
        public string CrashState { get; set; }
        public string ProjectCode { get; set; }
        public string ProjectName { get; set; }
        public string ProjectAddr { get; set; }
        public string ProjectCharacter { get; set; }
        public string UpdateTime { get; set; } //创建时间
        public string XY { get; set; } //xy
        public string UpdateState { get; set; } // 状态
        public string PlanStartTime { get; set; }

        /// <summary>
        /// From here on the members are public fields rather than properties. IsRelatedCase and
        /// IsStick are int flags that start at 0, while IsCreate and IsReport are strings.
        /// </summary>
        public string BizCode;
        public string BusinessType;
        public string EventMainTable;
        public string FieldGroup;
        public string SummaryField;
        public string IsCreate;
        public string IsReport;
        public int IsRelatedCase;
        public int IsStick;

    }
}
