/*
 * Data contract for a patrol plan that nests the area, path and equipment contracts as members 8
 * to 10. The constructor fills every string with "" and creates each nested object, so a new plan
 * always serializes with all three sub-objects present.
 */
using System.Runtime.Serialization;

namespace VelroMex.Code.Entity.MyPlan
{
    /// <summary>
    /// 巡查计划对象：包含计划基本信息，巡查区域、路径、位置
    /// </summary>
    [DataContract]
    public class PatrolPlan
    {
        public PatrolPlan()
        {
            PlanID = "";
            PlanName = "";
            PlanType = "";
            PType = "";
            IsFeedBack = "";
            PlanCycle = "";
            PlanTypeID = "";
            // DataContractSerializer does not run this constructor when deserializing, so a
            // received plan that lacks PArea, PPath or PEquip has those members null.
            PArea = new PatrolArea();
            PPath = new PatrolPath();
            PEquip = new PatrolEquip();
        }

        [DataMember(Order = 1)]
        public string PlanID { get; set; }
        [DataMember(Order = 2)]
        public string PlanName { get; set; }
        [DataMember(Order = 3)]
        public string PlanType { get; set; }
        [DataMember(Order = 4)]
        public string PType { get; set; }
        [DataMember(Order = 5)]
        public string IsFeedBack { get; set; }
        [DataMember(Order = 6)]
        public string PlanCycle { get; set; }
        [DataMember(Order = 7)]
        public string PlanTypeID { get; set; }
        [DataMember(Order = 8)]
        public PatrolArea PArea { get; set; }
        [DataMember(Order = 9)]
        public PatrolPath PPath { get; set; }
        [DataMember(Order = 10)]
        public PatrolEquip PEquip { get; set; }

    }

}
