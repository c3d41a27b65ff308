/*
 * Holds one alarm record as a serialization contract: each property carries DataMember, so a
 * DataContractSerializer writes and reads it under its property name, and every value except
 * alertProID travels as text.
 */
using System.Runtime.Serialization;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// Under DataContract only members marked DataMember are serialized, and since no Name is set,
    /// renaming a property changes its wire name.
    /// </summary>
    [DataContract]
    public class SCADAAlertInfo
    {
        [DataMember]
        public string divisionID { get; set; }

        [DataMember]
        public string divisionName { get; set; }//所在区县名称
        /// <summary>
        /// 站点信息
        /// </summary>
        [DataMember]
        public string stationID { get; set; }

        [DataMember]
        public string stationName { get; set; }//站点名称

        [DataMember]
        public string stationTypeID { get; set; }

        [DataMember]
        public string stationType { get; set; }//站点类型

        [DataMember]
        public string sensorID { get; set; }

        [DataMember]
        public string sensorName { get; set; }//传感器名称

        [DataMember]
        public string alertStatus { get; set; }//报警状态：已确认、未确认
        /// <summary>
        /// 警情信息
        /// </summary>
        [DataMember]
        public int alertProID { get; set; }

        [DataMember]
        public string alertProName { get; set; }

        [DataMember]
        public string alertDataKind { get; set; }

        [DataMember]
        public string alertType { get; set; }

        [DataMember]
        public string alertState { get; set; }

        [DataMember]
        public string alertReferValue { get; set; }

        [DataMember]
        public string alertValue { get; set; }

        [DataMember]
        public string unit { get; set; }

        /// <summary>
        /// The time is kept as a string, so no format is enforced on it.
        /// </summary>
        [DataMember]
        public string startTime { get; set; }//报警开始时间

        [DataMember]
        public string endTime { get; set; }

        [DataMember]
        public string alertOptStatus { get; set; }

        [DataMember]
        public string alertFeedBack { get; set; }

        [DataMember]
        public string alertPerson { get; set; }

        [DataMember]
        public string alertNotify { get; set; }

        [DataMember]
        public string position { get; set; }

        /// <summary>
        /// The flag is text, so it compares as the strings "0" and "1", not as numbers.
        /// </summary>
        [DataMember]
        public string isReport { get; set; }//是否上报：0未上报，1已上报

    }
}
