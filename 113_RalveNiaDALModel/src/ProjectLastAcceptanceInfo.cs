/*
 * Records a project's final acceptance as a data contract. Dates and files are strings,
 * contractCost and constructBudget are floats, and the four shared workflow fields close the list.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
	[DataContract]
	public class ProjectLastAcceptanceInfo
    {
        /// <summary>
        /// id and projectNum carry no Order, so DataContractSerializer writes them first,
        /// alphabetically, ahead of acceptRangeNum at Order 1.
        /// </summary>
        [DataMember]
        public int id { get; set; }
        [DataMember]
        public string projectNum {get;set;}
        [DataMember(Order = 1)]
        public string acceptRangeNum {get;set;}
        [DataMember(Order = 2)]
        public string problem {get;set;}
        [DataMember(Order = 3)]
        public string projectEvaluate {get;set;}
        [DataMember(Order = 4)]
        public string acceptDate {get;set;}
        [DataMember(Order = 5)]
        public string workStartDate {get;set;}
        [DataMember(Order = 6)]
        public string workFinishDate {get;set;}
        /// <summary>
        /// Both costs are floats with about seven significant digits, so 12345678.9 reads back as
        /// 12345679.
        /// </summary>
        [DataMember(Order = 7)]
        public float contractCost {get;set;}
        [DataMember(Order = 8)]
        public float constructBudget {get;set;}
        [DataMember(Order = 9)]
        public string acceptFile{get;set;}
        [DataMember(Order = 10)]
        public string underTakeMans { get; set; }
        [DataMember(Order = 11)]
        public string operaMsg { get; set; }
        [DataMember(Order = 12)]
        public string currentTache { get; set; }
        [DataMember(Order = 13)]
        public string caseNum { get; set; }
	}
}
