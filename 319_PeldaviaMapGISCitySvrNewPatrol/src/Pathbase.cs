using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 巡查线路基础类
    /// </summary>
    [DataContract]
    public class Pathbase
    {
        /// <summary>
        /// 巡查线路基础类
        /// </summary>
        public Pathbase()
        {
            // Zero is the starting ID for a route built in code; whether zero is treated as "no
            // route" is decided outside this class.
            ID = 0;
            // Name and range start empty so a fresh instance never sends nil strings; a
            // deserialized one may still hold null.
            PathName = "";
            PathRange = "";
        }


        /// <summary>
        /// 巡查线路ID号
        /// </summary>
        [DataMember(Order = 1)]
        public int ID { get; set; }

        /// <summary>
        /// 巡查线路名称
        /// </summary>
        [DataMember(Order = 2)]
        public string PathName { get; set; }

        /// <summary>
        /// 巡查线路范围
        /// </summary>
        [DataMember(Order = 3)]
        public string PathRange { get; set; }
    }
}
