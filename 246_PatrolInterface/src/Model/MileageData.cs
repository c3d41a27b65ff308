/*
 * A date label paired with a mileage total, serialized as a string.
 */
using System.Runtime.Serialization;

namespace PatrolInterface.Model
{
    [DataContract]
    public class MileageData
    {
        //日期
        [DataMember]
        public string date { get; set; }

        //里程
        [DataMember]
        public string mileage { get; set; }
    }
}
