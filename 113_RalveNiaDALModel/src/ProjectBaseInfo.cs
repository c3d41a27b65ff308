/*
 * Data contract for a project's full record. It holds identity and case number, the type, area,
 * plan and geo ids, and the detail, address, employer and fund type. It also carries sponsor and
 * register people and times, state, work and audit dates, contract cost, settlement and money.
 * Status flags and flow fields for undertakers and active nodes complete it. Unlike
 * ProjectBaseAllQuery, it uses ints and floats for ids, state and amounts.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    [DataContractAttribute]
    public class ProjectBaseInfo
    {
        /// <summary>
        /// Order values fix the element sequence in serialized form, and the data contract
        /// serializer reads members in that sequence, so changing an Order alters what peers must
        /// send.
        /// </summary>
        [DataMemberAttribute(Order = 1)]
        public int id{ get; set; }
        [DataMemberAttribute(Order = 2)]
        public string projectNum{ get; set; }
        [DataMemberAttribute(Order = 3)]
        public string projectName{ get; set; }
        [DataMemberAttribute(Order = 4)]
        public string caseNum{ get; set; }
        [DataMemberAttribute(Order = 5)]
        public int typeId { get; set; }
        [DataMemberAttribute(Order = 6)]
        public int areaId { get; set; }
        [DataMemberAttribute(Order = 7)]
        public int planId{ get; set; }
        [DataMemberAttribute(Order = 8)]
        public string projectDetail{ get; set; }
        [DataMemberAttribute(Order = 9)]
        public string projectAddress{ get; set; }
        [DataMemberAttribute(Order = 10)]
        public string employer{ get; set; }
        [DataMemberAttribute(Order = 11)]
        public string fundType { get; set; }
        [DataMemberAttribute(Order = 12)]
        public int geoId { get; set; }
        [DataMemberAttribute(Order = 13)]
        public int sponsorId { get; set; }
        [DataMemberAttribute(Order = 14)]
        public string sponsorName { get; set; }
        [DataMemberAttribute(Order = 15)]
        public string sponsorDept { get; set; }
        [DataMemberAttribute(Order = 16)]
        public string sponsorTime { get; set; }
        /// <summary>
        /// Shares Order 16 with sponsorTime. Members with equal Order are written alphabetically,
        /// so registerId comes before sponsorTime.
        /// </summary>
        [DataMemberAttribute(Order = 16)]
        public int registerId { get; set; }
        [DataMemberAttribute(Order = 17)]
        public string registerName { get; set; }
        [DataMemberAttribute(Order = 18)]
        public string registerTime { get; set; }
        /// <summary>
        /// projectState is an int code; the string state at Order 41 is a separate member.
        /// </summary>
        [DataMemberAttribute(Order = 19)]
        public int projectState { get; set; }
        [DataMemberAttribute(Order = 20)]
        public string workStartDate { get; set; }

        [DataMemberAttribute(Order = 21)]
        public string workEndDate { get; set; }
        [DataMemberAttribute(Order = 22)]
        public string auditPassDate { get; set; }
        [DataMemberAttribute(Order = 23)]
        public string settlementDate { get; set; }
        /// <summary>
        /// Amounts are floats with about seven significant digits: for example, 12345678.9 is
        /// stored as 12345679.
        /// </summary>
        [DataMemberAttribute(Order = 24)]
        public float contractCost { get; set; }
        [DataMemberAttribute(Order = 25)]
        public float finalSettlement { get; set; }
        [DataMemberAttribute(Order = 26)]
        public float money { get; set; }
        [DataMemberAttribute(Order = 27)]
        public string financialSource { get; set; }
        /// <summary>
        /// These four flags are strings, not bools, so compare them as text.
        /// </summary>
        [DataMemberAttribute(Order = 28)]
        public string isInBag { get; set; }
        [DataMemberAttribute(Order = 29)]
        public string isInMark { get; set; }
        [DataMemberAttribute(Order = 30)]
        public string isHasDesignChart { get; set; }
        [DataMemberAttribute(Order = 31)]
        public string isAuditConfirmed { get; set; }
        [DataMemberAttribute(Order = 32)]
        public string operaMsg { get; set; }
        [DataMemberAttribute(Order = 33)]
        public string underTakeMans { get; set; }
        [DataMemberAttribute(Order = 34)]
        public string preTakeMan { get; set; }
        [DataMemberAttribute(Order = 35)]
        public string undertakeTime { get; set; }
        [DataMemberAttribute(Order = 36)]
        public string activeName { get; set; }
        [DataMemberAttribute(Order = 37)]
        public string nextTakeMan { get; set; }
        [DataMemberAttribute(Order = 38)]
        public string preActiveName { get; set; }
        [DataMemberAttribute(Order = 39)]
        public string nextActiveName { set; get; }
        /// <summary>
        /// Shares Order 39 with nextActiveName; alphabetical tie-breaking writes doneNode first.
        /// </summary>
        [DataMemberAttribute(Order = 39)]
        public string doneNode { get; set; }
        [DataMemberAttribute(Order = 40)]
        public string underTakeNodes { get; set; }
        /// <summary>
        /// Has no Order, so it takes the default and is serialized ahead of all ordered members.
        /// </summary>
        [DataMemberAttribute]
        public string consUnit { get; set; }
        [DataMemberAttribute(Order = 41)]
        public string state { get; set; }

        /// <summary>
        /// Order 42 is the highest, so oldProjectNum is written last.
        /// </summary>
        [DataMemberAttribute(Order = 42)]
        public string oldProjectNum { get; set; }
    }
}
