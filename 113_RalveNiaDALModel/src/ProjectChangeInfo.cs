/*
 * Describes one change to a project as a data contract. Its ten members serialize in their Order
 * values, from Id first to EditMan last.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    [DataContract]
    public class ProjectChangeInfo
    {
        [DataMember(Order = 1)]
        public int Id { get; set; }
        [DataMember(Order = 2)]
        public string ProjectNum { get; set; }
        [DataMember(Order = 3)]
        public string ChangeContent { get; set; }
        [DataMember(Order = 4)]
        public string ChangeTime { get; set; }
        /// <summary>
        /// ChangeAmount and ChangeRate are floats, but ChangeTime stays a string that callers must
        /// parse.
        /// </summary>
        [DataMember(Order = 5)]
        public float ChangeAmount { get; set; }
        [DataMember(Order = 6)]
        public string AttachmentUpload { get; set; }
        [DataMember(Order = 7)]
        public string ChangeReason { get; set; }
        [DataMember(Order = 8)]
        public float ChangeRate { get; set; }
        [DataMember(Order = 9)]
        public string ChangeCode { get; set; }
        [DataMember(Order = 10)]
        public string EditMan { get; set; }
    }
}
