/*
 * Pairs a project's number and name with its sign-arrive and sign-leave times and its geometry and
 * extent.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    /// <summary>
    /// 提供给移动端底图查看项目属性信息
    /// </summary>
    [DataContract]
    public class ProjectAndEAInfo
    {
        [DataMember(Order = 1)]
        public string projectNum { get; set; }
        [DataMember(Order = 2)]
        public string projectName { get; set; }
        /// <summary>
        /// Both sign times are plain strings, so no date format or arrive-before-leave order is
        /// checked here.
        /// </summary>
        [DataMember(Order = 3)]
        public string signArriveTime { get; set; }
        [DataMember(Order = 4)]
        public string signLeaveTime { get; set; }
        [DataMember(Order = 5)]
        public string geometry { get; set; }
        [DataMember(Order = 6)]
        public string extent { get; set; }
    }
}
