/*
 * Builds an audit log entry whose three values can only be set through the constructor. Outside
 * this class they are reached only through data contract serialization.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    [DataContract]
    public class ProjectComptrollerLog
    {
        public ProjectComptrollerLog(string updateTime, string outRemark, string innerMark)
        {
            this.UPDATETIME = updateTime;
            this.OUTREMARK = outRemark;
            this.INNERREMARK = innerMark;
        }
        /// <summary>
        /// DataContractSerializer also writes private members that are marked DataMember.
        /// </summary>
        [DataMember(Order = 1)]
        private string UPDATETIME { get; set; }
        [DataMember(Order = 2)]
        private string OUTREMARK { get; set; }
        [DataMember(Order = 3)]
        private string INNERREMARK { get; set; }
    }
}
