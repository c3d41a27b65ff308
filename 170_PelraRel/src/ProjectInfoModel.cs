/*
 * Holds one project list row: ID, acceptance number, case number, name, address, active node name,
 * applicant, business type, report time, finish state, area and event code, all strings marked
 * [JsonProperty] for Json.NET.
 */
using Newtonsoft.Json;
namespace PelraRel
{
    /// <summary>
    /// 项目信息
    /// </summary>
    public class ProjectInfoModel
    {
        [JsonProperty]
        public string ID;
        [JsonProperty]
        public string AcceptNO;//工程编号
        [JsonProperty]
        public string CaseNO;
        [JsonProperty]
        public string ProjectName;
        [JsonProperty]
        public string ProjectAddr;
        [JsonProperty]
        public string ActiveName;
        [JsonProperty]
        public string ApplyMan;
        [JsonProperty]
        public string BizType;
        [JsonProperty]
        public string ReportTime;
        [JsonProperty]
        public string FinishState;
        [JsonProperty]
        public string Area;
        [JsonProperty]
        public string EventCode;

        /// <summary>
        /// Sets all twelve fields to empty strings, so a new instance serializes empty values
        /// instead of nulls.
        /// </summary>
        public ProjectInfoModel()
        {
            ID = "";
            AcceptNO = "";
            CaseNO = "";
            ProjectName = "";
            ProjectAddr = "";
            ActiveName = "";
            ApplyMan = "";
            BizType = "";
            ReportTime = "";
            FinishState = "";
            Area = "";
            EventCode = "";
        }

    }
}
