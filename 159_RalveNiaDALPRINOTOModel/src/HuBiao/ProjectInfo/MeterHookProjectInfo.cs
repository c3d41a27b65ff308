namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    /// <summary>
    /// 挂表工程项目信息
    /// </summary>
    public class MeterHookProjectInfo
    {
        /// <summary>
        /// Every string starts empty except ContructReceiveMan, which stays null, because the
        /// constructor sets ContructReceiveTime twice and never sets ContructReceiveMan.
        /// </summary>
        public MeterHookProjectInfo()
        {
            // ProjectID 0 means no project has been assigned yet.
            ProjectID = 0;
            ApplyNO = "";
            AcceptNO = "";
            // ST and ST2 carry the same comment, so which one is read depends on the caller.
            ST = "";
            ST2 = "";
            ProjectName = "";
            ProjectAddr = "";
            ProjectType = "";
            // Geometry is WKT text and starts empty. Parsers must accept an empty string.
            Geometry = "";
            StepID = "";
            MeterHookPerson = "";
            // FinishFlag is an int that starts at 0. The values it can hold are set by the code
            // that writes it.
            FinishFlag = 0;
            // PlanWorkDay and ContractMoney are strings here, while SettlementProtocol.planWorkDay
            // is an int and the fee fields are doubles. They must be parsed when moving data
            // between these types.
            PlanWorkDay = "";
            ContractMoney = "";
            CustomerName = "";
            ContactMen = "";
            Phone = "";
            ContructReceiveTime = "";
            ContructReceiveTime = "";
            Builder = "";
            startTime = "";
            planEndTime = "";

        }
        /// <summary>
        /// 创建项目时自动生成的项目ID
        /// </summary>
        public int ProjectID { get; set; }

        /// <summary>
        /// 申请编号
        /// </summary>
        public string ApplyNO { get; set; }

        /// <summary>
        /// 受理编号
        /// </summary>
        public string AcceptNO { get; set; }

        /// <summary>
        /// 案卷编号
        /// </summary>
        public string ST { get; set; }

        /// <summary>
        /// 案卷编号
        /// </summary>
        public string ST2 { get; set; }

        /// <summary>
        /// 工程名称
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// 工程地址
        /// </summary>
        public string ProjectAddr { get; set; }

        /// <summary>
        /// 工程类型
        /// </summary>
        public string ProjectType { get; set; }

        /// <summary>
        /// 项目空间范围几何Wkt
        /// </summary>
        public string Geometry { get; set; }
        /// <summary>
        /// 当前步骤(ID)
        /// </summary>
        public string StepID { get; set; }
        /// <summary>
        /// 挂表人
        /// </summary>
        public string MeterHookPerson { get; set; }

        /// <summary>
        /// 完成标志
        /// </summary>
        public int FinishFlag { get; set; }

        /// <summary>
        /// 计划工期
        /// </summary>
        public string PlanWorkDay { get; set; }

        /// <summary>
        /// 合同金额
        /// </summary>
        public string ContractMoney { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string ContactMen { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// 竣工资料接收时间
        /// </summary>
        public string ContructReceiveTime { get; set; }

        /// <summary>
        /// 竣工资料接收人
        /// </summary>
        public string ContructReceiveMan { get; set; }

        /// <summary>
        /// 承建商
        /// </summary>
        public string Builder { get; set; }

        /// <summary>
        /// 开工时间
        /// </summary>
        public string startTime { get; set; }

        /// <summary>
        /// 计划结束时间
        /// </summary>
        public string planEndTime { get; set; }
    }
}
