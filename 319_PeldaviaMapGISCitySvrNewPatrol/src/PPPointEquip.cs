/*
 * Serializable group of patrol equipment: one PPAreaBase for the area and a list of PPPoint
 * entries. Both are created in the constructor, so a fresh group has a zero-ID area with empty
 * strings and no points.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 巡查点位设备描述类
    /// </summary>
    [DataContract]
    public class PPPointEquip
    {
        /// <summary>
        /// 巡查点位设备描述类
        /// </summary>
        public PPPointEquip() 
        {
            EquipArea = new PPAreaBase();
            Points = new List<PPPoint>(); 
        }        


        /// <summary>
        /// 设备所属区域
        /// </summary>
        [DataMember(Order = 1)]
        public PPAreaBase EquipArea { get; set; }

        /// <summary>
        /// 设备点位信息
        /// </summary>
        [DataMember(Order = 2)]
        public List<PPPoint> Points { get; set; }
    }
}
