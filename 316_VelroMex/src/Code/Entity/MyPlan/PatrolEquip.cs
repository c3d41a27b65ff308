/*
 * Data contract for one piece of patrolled equipment with five string members, each set to "" by
 * the constructor. Order fixes their serialized sequence, running from EquipID to EquipArea.
 */
using System.Runtime.Serialization;
namespace VelroMex.Code.Entity.MyPlan
{
	[DataContract]
    public class PatrolEquip
    {
        public PatrolEquip()
        {
            EquipID = "";
            EquipEntity = "";
            EquipType = "";
            EquipPos = "";
            EquipArea = "";
        }

        [DataMember(Order = 1)]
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
