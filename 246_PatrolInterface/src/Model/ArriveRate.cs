/*
 * A date label paired with the arrival rate, kept as a preformatted string.
 */
using System.Runtime.Serialization;

namespace PatrolInterface.Model
{
    [DataContract]
    public class ArriveRate
    {
        //日期
        [DataMember]
        public string date { get; set; }

        //到达率
        [DataMember]
        public string arriveRate { get; set; }
    }
}
