/*
 * Holds one project approval confirmation record as a data contract, so DataContractSerializer
 * includes each DataMember property. It pairs the fund amounts also found in FundsConfirmInfo with
 * trial and approve amounts, a reduction reason, who recorded the record and when, and further
 * handling fields. The class has no logic or validation.
 */
using System.Runtime.Serialization;
namespace RalveNia.DAL.CALDEMEX.Model
{
    #region 项目立项决策确认
    [DataContract]
    public class projectAuditConfirm 
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string PROJECTNUM { get; set; }
        [DataMember]
        public string CASENO { get; set; }
        /// <summary>
        /// Amounts are float, while FundsConfirmInfo uses double, so moving a value from there
        /// needs an explicit cast and can lose precision.
        /// </summary>
        [DataMember]
        public float PAID { get; set; }
        [DataMember]
        public float UNPAID { get; set; }
        [DataMember]
        public float TOTALFOR { get; set; }
        [DataMember]
        public float OTHERCOST1 { get; set; }
        [DataMember]
        public float DESIGNCOST { get; set; }
        [DataMember]
        public float SUPCOST { get; set; }
        [DataMember]
        public float CONNECTCOST { get; set; }
        [DataMember]
        public float OTHERCOST2 { get; set; }
        [DataMember]
        public float FLOWCOST { get; set; }
        [DataMember]
        public float COMPCOST { get; set; }
        [DataMember]
        public float TRIAL { get; set; }
        [DataMember]
        public float APPROVE { get; set; }
        [DataMember]
        public string REDUCTIONREASON { get; set; }

        [DataMember]
        public int RECORDID { get; set; }
        [DataMember]
        public string RECORDNAME { get; set; }
        /// <summary>
        /// The time is kept as a string, so no date format is checked or parsed here.
        /// </summary>
        [DataMember]
        public string RECORDTIME { get; set; }
        [DataMember]
        public string RECORDDEPT { get; set; }
        [DataMember]
        public string PROJECTNAME { get; set; }

        /// <summary>
        /// DataMember without a Name keeps each property name, so these members stay camel case in
        /// serialized output.
        /// </summary>
        [DataMember]
        public string operaMsg { get; set; }
        [DataMember]
        public string underTakeMans { get; set; }
        [DataMember]
        public string preTakeMan { get; set; }
        [DataMember]
        public string undertakeTime { get; set; }
        [DataMember]
        public string activeName { get; set; }
    }
    #endregion
}
