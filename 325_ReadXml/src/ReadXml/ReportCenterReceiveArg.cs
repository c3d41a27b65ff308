/*
 * One caller-supplied argument value; CombineParameter copies value onto the defined parameter
 * whose Id equals id.
 */
using System.Runtime.Serialization;

namespace ReadXml
{
    [DataContract]
    public class ReportCenterReceiveArg
    {
        [DataMember(Name = "id")]
        public string id;

        [DataMember(Name = "value")]
        public string value;
    }
}
