/*
 * Holds one pipe project row for the project statistics list. The fields are ID, source, case
 * number, state, name, address, active node name, reporter, report time, finish state and event
 * code, all strings marked [JsonProperty] for Json.NET.
 */
using Newtonsoft.Json;

namespace PelraRel
{
    /// <summary>
    /// 工程管理-管道工程-工程统计接口
    /// </summary>
    public class PipeProjectInfoModel
    {
        [JsonProperty]
        public string ID;
        [JsonProperty]
        public string ProjectSource;
        [JsonProperty]
        public string CaseNO;
        [JsonProperty]
        public string State;
        [JsonProperty]
        public string ProjectName;
        [JsonProperty]
        public string ProjectAddr;
        [JsonProperty]
        public string ActiveName;
        [JsonProperty]
        public string Reporter;
        [JsonProperty]
        public string ReportTime;
        [JsonProperty]
        public string FinishState;
        [JsonProperty]
        public string EventCode;

        /// <summary>
        /// Starts the fields it lists as empty strings, so they serialize as empty values rather
        /// than nulls.
        /// </summary>
        public PipeProjectInfoModel()
        {
            ID = "";
            ProjectSource = "";
            CaseNO = "";
            ProjectName = "";
            ProjectAddr = "";
            ActiveName = "";
            Reporter = "";
            ReportTime = "";
            FinishState = "";
            EventCode = "";
        }
    }
}
