/*
 * Carries the fund figures for one project, keyed by project number and case number, as a data
 * contract so DataContractSerializer includes every DataMember property. All amounts are double,
 * and nothing here checks that paid and unpaid relate to the total.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.CALDEMEX.Model
{
    [DataContract]
    public class FundsConfirmInfo
    {
        [DataMember]
        public string projectNum { get; set; }
        [DataMember]
        public string caseNo { get; set; }
        [DataMember]
        public double paid { get; set; }
        [DataMember]
        public double unpaid { get; set; }
        [DataMember]
        public double totalfor { get; set; }
        [DataMember]
        public double othercost1 { get; set; }
        [DataMember]
        public double designcost { get; set; }
        [DataMember]
        public double supcost { get; set; }
        [DataMember]
        public double connectcost { get; set; }
        [DataMember]
        public double othercost2 { get; set; }
        [DataMember]
        public double flowcost { get; set; }
        [DataMember]
        public double compcost { get; set; }
    }
}
