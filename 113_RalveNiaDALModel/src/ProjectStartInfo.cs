/*
 * Records a project start: ids and names, the planned work date, and the construction unit,
 * supervision unit and deputy, each with a person and number.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    [DataContract]
    public class ProjectStartInfo
    {
        [DataMember(Order = 1)]
        public int id { get; set; }
        /// <summary>
        /// It also holds the work-order person and time, the undertakers, an operation message, the
        /// current step and the case number.
        /// </summary>
        [DataMember(Order = 2)]
        public string projectNum { get; set; }
        [DataMember(Order = 3)]
        public string projectName { get; set; }
        [DataMember(Order = 4)]
        public string planWorkDate { get; set; }
        [DataMember(Order = 5)]
        public string consUnit { get; set; }
        [DataMember(Order = 6)]
        public string consUnitMan { get; set; }
        [DataMember(Order = 7)]
        public string consUnitNum { get; set; }
        [DataMember(Order = 8)]
        public string supUnit { get; set; }
        [DataMember(Order = 9)]
        public string supMan { get; set; }
        [DataMember(Order = 10)]
        public string supNum { get; set; }
        [DataMember(Order = 11)]
        public string deputy { get; set; }
        [DataMember(Order = 12)]
        public string deputyNum { get; set; }
        [DataMember(Order = 13)]
        public string workOrderMan { get; set; }
        [DataMember(Order = 14)]
        public string workOrderTime { get; set; }
        /// <summary>
        /// A float keeps fractional durations such as 2.5, but whole values beyond about seven
        /// significant digits lose precision.
        /// </summary>
        [DataMember(Order = 15)]
        public float planDuration { get; set; }
        [DataMember(Order = 16)]
        public string underTakeMans { get; set; }
        [DataMember(Order = 17)]
        public string operaMsg { get; set; }
        [DataMember(Order = 18)]
        public string currentTache { get; set; }
        [DataMember(Order = 19)]
        public string caseNum { get; set; }
        /// <summary>
        /// A bool, so an unset instance reads false; every member besides id, planDuration and this
        /// one is a string that stays null unless assigned.
        /// </summary>
        [DataMember(Order = 20)]
        public bool noHandover { get; set; }
    }
}
