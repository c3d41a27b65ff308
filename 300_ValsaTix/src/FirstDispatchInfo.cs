/*
 * Carries the values of a first dispatch for one case: project, case and step identifiers, the
 * dispatching person, and a set of assignment slots, all stored as strings, plus an integer Flag.
 * The constructor gives every string property except createUser an empty default and sets Flag to
 * 0.
 */
namespace ValsaTix
{
    /// <summary>
    /// 派单信息类
    /// </summary>
    public class FirstDispatchInfo
    {
        /// <summary>
        /// 初始化方法
        /// </summary>
        public FirstDispatchInfo()
        {
            ProjectID = "";
            CaseNO = "";
            StepID = "";
            EasCode = "";
            ChargeMan = "";
            ChargeManText = "";
            CheckMan = "";
            CheckManText = "";
            JianLi = "";
            GuanDao = "";
            XiSheng = "";
            WuSun = "";
            CeHui = "";
            QuanFang = "";
            DispatchMan = "";
            DispatchManID = "";
            FeiKai = "";
            Flag = 0;
        }
        public string ProjectID { get; set; }
        public string CaseNO { get; set; }
        public string StepID { get; set; }
        /// <summary>
        /// DispatchMan and DispatchManID are set independently, and nothing here keeps the name and
        /// the ID in step.
        /// </summary>
        public string DispatchMan { get; set; }
        public string DispatchManID { get; set; }
        public string EasCode { get; set; }
        public string ChargeMan { get; set; }
        public string ChargeManText { get; set; }
        public string CheckMan { get; set; }
        public string CheckManText { get; set; }
        public string JianLi { get; set; }
        public string GuanDao { get; set; }
        public string XiSheng { get; set; }
        public string WuSun { get; set; }
        public string CeHui { get; set; }
        public string QuanFang { get; set; }
        public string FeiKai { get; set; }
        public int Flag { get; set; }
        /// <summary>
        /// createUser has no default, so it is null on a new instance while the other strings are
        /// empty.
        /// </summary>
        public string createUser { get; set; }
    }
}
