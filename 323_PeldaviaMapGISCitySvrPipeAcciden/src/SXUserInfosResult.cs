/*
 * Two result types for data-contract serialization, each with a success flag and a message, and
 * each defaulting to failure with empty strings so an unfilled result reads as unsuccessful.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Peldavia.MapGISCitySvr.PipeAccident
{
    [DataContract]
    public class SXUserIdsResult
    {
        /// <summary>
        /// Order fixes where each member appears in the serialized output.
        /// </summary>
        [DataMember(Order = 0)]
        public bool IsSuccess;
        [DataMember(Order = 1)]
        public string Msg;
        [DataMember(Order = 2)]
        public string IDs;

        /// <summary>
        /// These defaults apply only to objects built in code, since DataContractSerializer skips
        /// constructors when deserializing.
        /// </summary>
        public SXUserIdsResult()
        {
            this.IsSuccess = false;
            this.Msg = "";
            this.IDs = "";
        }
    }

    [DataContract]
    public class SXUserInfosResult
    {
        [DataMember(Order = 0)]
        public bool IsSuccess;
        [DataMember(Order = 1)]
        public string Msg;
        [DataMember(Order = 2)]
        public List<Dictionary<string, string>> UserInfos;
        [DataMember(Order = 3)]
        public string ExportURL;

        public SXUserInfosResult()
        {
            this.IsSuccess = false;
            this.Msg = "";
            // Starts as an empty list rather than null, so callers can add records directly.
            this.UserInfos = new List<Dictionary<string, string>>();
            this.ExportURL = "";
        }
    }
}
