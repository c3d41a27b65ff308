namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    /// <summary>
    /// Project summary used with a map geometry. The constructor sets every field to an empty
    /// string or 0 except ContractType, which stays null.
    /// </summary>
    public class MeterProjectGeoInfo
    {
        public MeterProjectGeoInfo()
        {
            ProjectID = 0;
            CaseNO = "";
            // The casing here is ApplyNo and AcceptNo, while the other types use ApplyNO and
            // AcceptNO. Mapping by name between them needs the exact spelling.
            ApplyNo = "";
            AcceptNo = "";
            ProjectName = "";
            ProjectAddress = "";
            // ProjectGeometry holds WKT text and starts empty. Consumers that parse it must cope
            // with an empty string for a project that has no shape.
            ProjectGeometry = "";
            CustomerName = "";
            StateName = "";
            StateID = "";
            ContractNO = "";
        }
        /// <summary>
        /// 创建项目时自动生成的项目ID
        /// </summary>
        public int ProjectID { get; set; }

        /// <summary>
        /// 案卷编号
        /// </summary>
        public string CaseNO { get; set; }

        /// <summary>
        /// 申请编号
        /// </summary>
        public string ApplyNo { get; set; }

        /// <summary>
        /// 受理编号
        /// </summary>
        public string AcceptNo { get; set;}

        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// 项目地址
        /// </summary>
        public string ProjectAddress { get; set; }

        /// <summary>
        /// 项目空间范围几何Wkt
        /// </summary>
        public string ProjectGeometry { get; set; }

        /// <summary>
        /// 委托客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 所处节点名称
        /// </summary>
        public string StateName { get; set; }

        /// <summary>
        /// 所处节点编号
        /// </summary>
        public string StateID { get; set; }

        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNO { get; set; }

        /// <summary>
        /// 合同类型
        /// </summary>
        public string ContractType { get; set; }
    }
}
