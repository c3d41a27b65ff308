using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 巡查区域基础类
    /// </summary>
    [DataContract]
    public class Areabase
    {
        /// <summary>
        /// 巡查区域基础类
        /// </summary>
        public Areabase() 
        {
            // Zero is the starting ID for an area built in code; whether zero means "no area" is
            // decided outside this class.
            ID = 0;
            // Name and range start empty so a fresh instance sends empty text; a deserialized one
            // may still hold null.
            AreaName = "";
            AreaRange = "";
        }


        /// <summary>
        /// 巡查区域ID号
        /// </summary>
        [DataMember(Order = 1)]
        public int ID { get; set; }

        /// <summary>
        /// 巡查区域名称
        /// </summary>
        [DataMember(Order = 2)]
        public string AreaName { get; set; }

        /// <summary>
        /// 巡查区域范围
        /// </summary>
        [DataMember(Order = 3)]
        public string AreaRange { get; set; }
    }
}
