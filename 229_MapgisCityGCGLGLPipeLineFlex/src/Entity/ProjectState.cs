namespace MapgisCity_GCGL_GL_PipeLine_Flex.Entity
{
    /// <summary>
    /// 工程施工状态实体类
    /// </summary>
    public class ProjectState
    {
        /// <summary>
        /// 施工详情
        /// </summary>
        public string detail;

        /// <summary>
        /// 该描述是否存在，
        /// 0：下线
        /// 1：在线
        /// </summary>
        public int exist;

        /// <summary>
        /// 管道线工程施工状态，0：未开工、1：在施、2：收尾
        /// </summary>
        public int isFinish;

        /// <summary>
        /// 照片地图
        /// </summary>
        public string photo;

        /// <summary>
        /// 工程施工现场地址
        /// </summary>
        public string position;

        /// <summary>
        /// 项目ID
        /// </summary>
        public int projectId;

        /// <summary>
        /// 备注
        /// </summary>
        public string remark;

        /// <summary>
        /// 上报人
        /// </summary>
        public string reporter;

        /// <summary>
        /// 上报人ID
        /// </summary>
        public int reporterID;

        /// <summary>
        /// 上报时间，格式为yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string reporttime;


        /// <summary>
        /// 施工状态
        /// </summary>
        public string state;

        /// <summary>
        /// 施工状态ID，根据具体的工程实现，并没有统一的规范
        /// </summary>
        public int stateId;
    }
}
