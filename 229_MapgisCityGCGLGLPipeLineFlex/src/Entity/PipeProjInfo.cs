using System.Runtime.Serialization;

namespace MapgisCity_GCGL_GL_PipeLine_Flex.Entity
{
    /// <summary>
    /// Wire contract for one project row joined with one bid section; a project with several bid
    /// sections yields one instance per section. The Order values fix the serialized member order,
    /// so renumbering changes the payload the map client reads.
    /// </summary>
    [DataContract()]
    public class PipeProjInfo
    {
        /// <summary>
        /// 工程ID
        /// </summary>
        [DataMember(Order = 1)]
        public string projectID;

        /// <summary>
        /// 行政案件编号
        /// </summary>
        [DataMember(Order = 2)]
        public string caseNo;

        /// <summary>
        /// 工程名称
        /// </summary>
        [DataMember(Order = 3)]
        public string projectName;

        /// <summary>
        /// 工程类型
        /// </summary>
        [DataMember(Order = 4)]
        public string projectType;

        /// <summary>
        /// 工程编号
        /// </summary>
        [DataMember(Order = 5)]
        public string projectNo;

        /// <summary>
        /// 工程数量和内容
        /// </summary>
        [DataMember(Order = 6)]
        public string projectContent;

        /// <summary>
        /// 工程地点
        /// </summary>
        [DataMember(Order = 7)]
        public string projectAddress;

        /// <summary>
        /// 项目负责人
        /// </summary>
        [DataMember(Order = 8)]
        public string projectMan;

        /// <summary>
        /// 工程范围,CityIGS格式
        /// </summary>
        [DataMember(Order = 9)]
        public string projectGeom;

        /// <summary>
        /// 标段ID
        /// </summary>
        [DataMember(Order = 10)]
        public string bidID;

        /// <summary>
        /// 标段名称
        /// </summary>
        [DataMember(Order = 11)]
        public string bidName;


    }
}
