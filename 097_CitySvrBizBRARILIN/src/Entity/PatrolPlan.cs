/*
 * Data contract for a patrol plan that nests one area, one route and one point object. The
 * constructor sets every string to empty and creates all three nested objects, so code that builds
 * a plan can read them without null checks.
 */
using System.Runtime.Serialization;

namespace CitySvr_Biz_BRARILIN.Entity
{
    /// <summary>
    /// 巡检计划对象类
    /// </summary>
    [DataContract]
    public class PatrolPlan
    {
        public PatrolPlan()
        {
            this.PlanID = "";
            this.PlanName = "";
            this.PlanType = "";
            this.PType = "";
            this.IsFeedBack = "";
            this.PlanCycle = "";
            this.PlanTypeID = "";
            // All three nested objects are created for every plan built in code, whatever its
            // PlanType.
            this.PArea = new PatrolArea();
            this.PPath = new PatrolPath();
            this.PEquip = new PatrolEquip();
        }
        [DataMember(Order = 1)]
        public string PlanID { get; set;}
        [DataMember(Order=2)]
        public string PlanName { get; set;}
        [DataMember(Order = 3)]
        public string PlanType { get; set;}
        [DataMember(Order = 4)]
        public string PType { get; set;}
        [DataMember(Order = 5)]
        public string IsFeedBack { get; set;}
        [DataMember(Order = 6)]
        public string PlanCycle { get; set;}
        [DataMember(Order = 7)]
        public string PlanTypeID { get; set; }
        /// <summary>
        /// Orders 8 to 10 are nested data contracts, so they are written as child elements with
        /// their own member order.
        /// </summary>
        [DataMember(Order = 8)]
        public PatrolArea PArea { get; set; }
        [DataMember(Order = 9)]
        public PatrolPath PPath { get; set; }
        [DataMember(Order = 10)]
        public PatrolEquip PEquip { get; set; }
    }
}
