/*
 * Defines two data contracts tied to a project number. MonthDesign holds pipe diameter, lengths,
 * budget and material for one design row. MonthDesignBudget holds three budget figures and a
 * firehydrantCount.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    [DataContract]
    public class MonthDesign
     {
        [DataMember(Order = 1)]
         public int id { get; set; }
        [DataMember(Order = 2)]
         public string PROJECTNUM { get; set; }
        [DataMember(Order = 3)]
         public string PIPEDIAMETER { get; set; }
        [DataMember(Order = 4)]
         public float PIPELENGTH { get; set; }
        [DataMember(Order = 5)]
         public float PIPECHANGELENGTH { get; set; }
        [DataMember(Order = 6)]
         public float BUDGET { get; set; }
        /// <summary>
        /// MATERIAL is an int here but a string in MonthConstruction.
        /// </summary>
        [DataMember(Order = 7)]
         public int MATERIAL { get; set; }
    }


    [DataContract]
    public class MonthDesignBudget
    {
        [DataMember(Order = 1)]
        public int id { get; set; }
        [DataMember(Order = 2)]
        public string projectNum { get; set; }
        [DataMember(Order = 3)]
        public float moreDN300Budget { get; set; }
        [DataMember(Order = 4)]
        public float lessDN300Budget { get; set; }
        /// <summary>
        /// Nothing here computes totalBudget from moreDN300Budget and lessDN300Budget, so whoever
        /// fills the object must keep them consistent.
        /// </summary>
        [DataMember(Order = 5)]
        public float totalBudget { get; set; }
        [DataMember(Order = 6)]
        public int firehydrantCount { get; set; }
    }
}
