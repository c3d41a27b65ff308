/*
 * One option of a Select argument, serialized as its display text and the value returned when
 * chosen.
 */
using System.Runtime.Serialization;

namespace ReadXml
{
    [DataContract]
    public class ReportCenterArgInfoDataItem
    {
        [DataMember(Name = "display")]
        public string displayString;

        [DataMember(Name = "value")]
        public string retValue;
    }
}
