namespace CityServer.Maintenance.PeldaVex
{
    //派单信息基础模型
    public class AssignmentTicketModel
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        public string ID;

        //事件ID
        public string FeedbackID;

        /// <summary>
        /// 事件ID
        /// </summary>
        public string TaskId;

        /// <summary>
        /// 事件编码
        /// </summary>
        public string CaseNo;

        /// <summary>
        /// 派单事件
        /// </summary>
        public string AssignTask;

        /// <summary>
        /// 派单起始时间
        /// </summary>
        public string AssignDateFrom;
        /// <summary>
        /// 派单结束时间
        /// </summary>
        public string AssignDateTo;

        /// <summary>
        /// 派发人员 
        /// </summary>
        public string AssignManBody;

        //派发人员
        public string AssignMan;
        //设置人员
        public string AssignSetMan;

        /// <summary>
        /// 责任岗位
        /// </summary>
        public string AssignStation;

        /// <summary>
        /// 责任部门
        /// </summary>
        public string AssignDept;

        /// <summary>
        /// 对应主案事件的所涉及的最小单元的空间图层名称 
        /// GIS_mh_well（雨水井）
        /// GIS_mh_weir（堰）
        /// GIS_mh_pump（泵站）
        /// GIS_mh_outfall(排放口)
        /// </summary>
        public string LayerName;

        /// <summary>
        /// 同步日期 
        /// 例如：2021-06-02 09:53:12  
        /// </summary>
        public string SetDate;

        /// <summary>
        /// 积水积深（仅在事件为内涝事件且小程序上传相关事件信息时存在）
        /// </summary>
        public string WaterDepth;

        /// <summary>
        /// 管辖状态状态
        /// </summary>
        public string Guardian;

        /// <summary>
        /// 接纳状态
        /// </summary>
        public string SewageDischarge;

        /// <summary>
        /// 保护状态
        /// </summary>
        public string Protect;

        /// <summary>
        /// 潮位状态
        /// </summary>
        public string TideCondition;

        /// <summary>
        /// 派单信息
        /// </summary>
        public string AssignInfo;
    }
}
