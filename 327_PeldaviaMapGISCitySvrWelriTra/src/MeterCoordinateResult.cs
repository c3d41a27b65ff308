/*
 * Serializable result of a success flag, a message and a list of CoordinateItem x/y pairs.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.WelriTra
{
    /// <summary>
    /// MeterCoordinate查询结果
    /// </summary>
    [DataContract]
    public class MeterCoordinateResult
    {
        /// <summary>
        /// Only data is pre-created; success starts false and msg null.
        /// </summary>
        public MeterCoordinateResult()
        {
            // DataContractSerializer skips constructors, so a deserialized object may still have
            // null data.
            this.data = new List<CoordinateItem>();
        }

        [DataMember]
        public bool success { get; set; }

        [DataMember]
        public string msg { get; set; }

        [DataMember]
        public List<CoordinateItem> data { get; set; }
    }

    /// <summary>
    /// 单条坐标
    /// </summary>
    [DataContract]
    public class CoordinateItem
    {
        [DataMember]
        public double x { get; set; }

        [DataMember]
        public double y { get; set; }
    }
}
