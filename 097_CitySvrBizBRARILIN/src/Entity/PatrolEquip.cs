/*
 * Data contract for a fixed patrol point whose five string members are written in Order 1 to 5.
 */
using System.Runtime.Serialization;

namespace CitySvr_Biz_BRARILIN.Entity
{
    /// <summary>
    /// 定点巡检点对象类
    /// </summary>
    [DataContract]
    public class PatrolEquip
    {
        /// <summary>
        /// Each member starts as an empty string rather than null, but only when the object is
        /// built in code; a deserialized instance skips this constructor.
        /// </summary>
        public PatrolEquip()
        {
            this.EquipID = "";
            this.EquipEntity = "";
            this.EquipType = "";
            this.EquipPos = "";
            this.EquipArea = "";
        }
        [DataMember(Order=1)]
        public string EquipID { get; set; }
        [DataMember(Order = 2)]
        public string EquipEntity { get; set; }
        [DataMember(Order = 3)]
        public string EquipType { get; set; }
        [DataMember(Order = 4)]
        public string EquipPos { get; set; }
        [DataMember(Order = 5)]
        public string EquipArea { get; set; }
    }
}
