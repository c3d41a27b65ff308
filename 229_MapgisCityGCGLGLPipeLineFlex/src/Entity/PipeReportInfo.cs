namespace MapgisCity_GCGL_GL_PipeLine_Flex.Entity
{
    /// <summary>
    /// 工程施工过程中的记录实体对象
    /// </summary>
    public class PipeReportInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public string ID;

        /// <summary>
        /// 工程编号，建设工程数据库中CIV_PRO_PROJECT表对应的字段PROJECTID
        /// </summary>
        public string projectID;

        /// <summary>
        /// 标段ID，建设工程数据库中CIV_PRO_PROJBID表对应的字段ID
        /// </summary>
        public string bidsectionID;

        /// <summary>
        /// 行政案件编号
        /// </summary>
        public string caseNo;

        /// <summary>
        /// 施工事件类型，如安全、文明、其他等
        /// </summary>
        public string type;

        /// <summary>
        /// 事件类型的ID，如安全为0、文明为1、其他为9
        /// </summary>
        public string typeID;

        /// <summary>
        /// 具体的事件描述，如安全的描述为人员带安全帽、文明现场卫生等
        /// </summary>
        public string subtype;


        /// <summary>
        /// 罚款金额
        /// </summary>
        public string money;

        /// <summary>
        /// 检查人员ID 
        /// </summary>
        public string reporterID;

        /// <summary>
        /// 上报人
        /// </summary>
        public string reporter;

        /// <summary>
        /// 事件发生地点
        /// </summary>
        public string position;

        /// <summary>
        /// 事件发生时间，格式为yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string reporttime;

        /// <summary>
        /// 事件具体描述信息，如发生事件的具体地点，人员等
        /// </summary>
        public string detail;

        /// <summary>
        /// 照片，暂时存储照片的路径
        /// </summary>
        public string photo;

        /// <summary>
        /// 备注信息
        /// </summary>
        public string remark;
        /// <summary>
        /// 该描述是否存在，
        /// 0：下线
        /// 1：在线
        /// </summary>
        public string exist;
    }
}
