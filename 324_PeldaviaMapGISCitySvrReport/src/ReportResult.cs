using System.Collections.Generic;

using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Report
{
    /// <summary>
    /// rtn
    /// </summary>
    [DataContract]
    public class ReportResult
    {
        /// <summary>
        /// lngStNum
        /// </summary>
        [DataMember]
        public long lngStNum { get; set; }

        /// <summary>
        /// lngStRltNum
        /// </summary>
        [DataMember]
        public long lngStRltNum { get; set; }

        /// <summary>
        /// rtn string
        /// </summary>
        [DataMember ]
        public List<Dictionary<string, string>> resultString { get; set; }
    }
}
