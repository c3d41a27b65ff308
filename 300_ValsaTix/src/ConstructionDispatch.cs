namespace ValsaTix
{
    /// <summary>
    /// 施工派发类
    /// </summary>
    public class ConstructionDispatch
    {
        /// <summary>
        /// 初始化方法
        /// </summary>
        public ConstructionDispatch()
        {
            // Every property starts empty, so an unset staff member or user ID serializes as an
            // empty string, not null.
            ProjectID = "";
            CaseNO = "";
            StepID = "";
            Manager = "";
            ManagerUserID = "";
            Constructor = "";
            ConstructorUserID = "";
            Monitor = "";
            MonitorUserID = "";
            // The type fields also start empty, which differs from the documented 0 for the gas
            // company's own unit.
            ManagerType = "";
            ConstructorType = "";
            MonitorType = "";
            Welder = "";
            WelderType = "";
            WelderUserID = "";
        }

        /// <summary>
        /// 项目ID
        /// </summary>
        /// <returns></returns>
        public string ProjectID { get; set; }

        /// <summary>
        /// 案卷号
        /// </summary>
        /// <returns></returns>
        public string CaseNO { get; set; }

        /// <summary>
        /// 案件办理时间工作项ID（制空非5，否则为5(正在编辑中的新案卷)）
        /// </summary>
        /// <returns></returns>
        public string StepID { get; set; }

        /// <summary>
        /// 项目经理
        /// </summary>
        /// <returns></returns>
        public string Manager { get; set; }


        /// <summary>
        /// 项目经理UserID
        /// </summary>
        /// <returns></returns>
        public string ManagerUserID { get; set; }

        /// <summary>
        /// 施工员
        /// </summary>
        /// <returns></returns>
        public string Constructor { get; set; }

        /// <summary>
        /// 施工员UserID
        /// </summary>
        /// <returns></returns>
        public string ConstructorUserID { get; set; }

        /// <summary>
        /// 监理员
        /// </summary>
        /// <returns></returns>
        public string Monitor { get; set; }

        /// <summary>
        /// 监理员UserID
        /// </summary>
        /// <returns></returns>
        public string MonitorUserID { get; set; }

        /// <summary>
        /// 项目经理类型 0为燃气公司单位，其他为外单位
        /// </summary>
        /// <returns></returns>
        public string ManagerType { get; set; }

        /// <summary>
        /// 施工员类型 0为燃气公司单位，其他为外单位
        /// </summary>
        /// <returns></returns>
        public string ConstructorType { get; set; }

        /// <summary>
        /// 监理员类型 0为燃气公司单位，其他为外单位
        /// </summary>
        /// <returns></returns>
        public string MonitorType { get; set; }

        /// <summary>
        /// 焊工类型 0为燃气公司单位，其他为外单位
        /// </summary>
        /// <returns></returns>
        public string WelderType { get; set; }


        /// <summary>
        /// 焊工UserID
        /// </summary>
        /// <returns></returns>
        public string WelderUserID { get; set; }

        /// <summary>
        /// 焊工
        /// </summary>
        /// <returns></returns>
        public string Welder { get; set; }
    }
}
