/*
 * Data contract for a material entry: type and subtype, spec, float length and price, supplier,
 * delivery date, remark and a material file reference. The Order values 1 to 10 fix the serialized
 * sequence.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    [DataContractAttribute]
    public class MaterialItem 
    {
        [DataMemberAttribute(Order = 1)]
        public int ID { get; set; }
        [DataMemberAttribute(Order = 2)]
        public string MaterialType { get; set; }
        [DataMemberAttribute(Order = 3)]
        public string MaterialSubType { get; set; }
        [DataMemberAttribute(Order = 4)]
        public string Spec { get; set; }
        /// <summary>
        /// Length and Price are floats, whereas ProjectBagLibMaterial carries PRICE as a string.
        /// </summary>
        [DataMemberAttribute(Order = 5)]
        public float Length { get; set; }
        [DataMemberAttribute(Order = 6)]
        public float Price { get; set; }
        [DataMemberAttribute(Order = 7)]
        public string Supplier { get; set; }
        [DataMemberAttribute(Order = 8)]
        public string Deliverydate { get; set; }
        [DataMemberAttribute(Order = 9)]
        public string Remark { get; set; }
        [DataMemberAttribute(Order = 10)]
        public string MaterialFile { get; set; }
    }
}
