/*
 * A date label paired with a percentage string such as "70.00%".
 */
using System.Runtime.Serialization;

namespace PatrolInterface.Model
{
    [DataContract]
    public class TimelyRate
    {
        //日期
        [DataMember]
        public string date { get; set; }

        //及时率
        [DataMember]
        public string timelyRate { get; set; }
    }
}
