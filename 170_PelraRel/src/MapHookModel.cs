/*
 * Holds a map hookup record for a project as eleven strings: ID, acceptance and case numbers,
 * project name and address, two drawing numbers with their files, reporter and report date. Every
 * field is marked [JsonProperty] for Json.NET.
 */
using Newtonsoft.Json;

namespace PelraRel
{
    public class MapHookModel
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
        public string Map1NO;
        [JsonProperty]
        public string Map1File;
        [JsonProperty]
        public string Map2NO;
        [JsonProperty]
        public string Map2File;
        [JsonProperty]
        public string Reporter;
        [JsonProperty]
        public string ReportDate;

        /// <summary>
        /// Sets all eleven fields to empty strings, so Json.NET writes empty values rather than
        /// nulls for a new instance.
        /// </summary>
        public MapHookModel()
        {
            ID = "";
            AcceptNO = "";
            CaseNO = "";
            ProjectName = "";
            ProjectAddr = "";
            Map1NO = "";
            Map1File = "";
            Map2NO = "";
            Map2File = "";
            Reporter = "";
            ReportDate = "";
        }

    }
}
