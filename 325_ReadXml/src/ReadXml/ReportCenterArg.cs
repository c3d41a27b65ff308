/*
 * Describes one report argument for clients that list reports. GetJson fills it from Page/Args,
 * and the DataMember names give the serialized keys id, desc, name, default, type and data.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Resource.CommonClass;

namespace ReadXml
{
    [DataContract]
    public class ReportCenterArg
    {
        [DataMember(Name = "id")]
        public string id;

        [DataMember(Name = "desc")]
        public string desc;

        [DataMember(Name = "name")]
        public string name;

        [DataMember(Name = "default")]
        public string defaultValue;

        [DataMember(Name = "type")]
        public ReportCenterArgType rcArgType;

        /// <summary>
        /// Option pairs, filled only for Select arguments and otherwise left empty.
        /// </summary>
        [DataMember(Name = "data")]
        public List<ReportCenterArgInfoDataItem> reportCenterArgInfoData;

        public ReportCenterArg()
        {
            this.reportCenterArgInfoData = new List<ReportCenterArgInfoDataItem>();
        }
    }
}
