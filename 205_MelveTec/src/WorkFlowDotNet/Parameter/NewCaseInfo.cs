/*
 * Carries the attributes of a case being created as string properties, each a plain get/set over a
 * private field that starts as null. These fields are separate from the hashtable inherited from
 * BaseInfoImpl, so a value set through a property is not returned by GetParameter, and a value in
 * the hashtable does not show up in a property.
 */
namespace MelveTec.WorkFlowDotNet.Parameter
{
    #region  class NewCaseInfo 新建案件属性标识Hashtable
    /// <summary>
    /// 新建案件属性标识Hashtable
    /// </summary>
    public class NewCaseInfo : BaseInfoImpl
    {
        #region Fields

        /// <summary>
        /// 案件标识如001 
        /// </summary>
        private string caseNo = null;

        /// <summary>
        /// 案件名称 
        /// </summary>
        private string caseName = null;

        /// <summary>
        /// 案件状态 
        /// </summary>
        private string caseStatus = null;

        /// <summary>
        /// 案件参数 
        /// </summary>
        private string caseOption = null;

        /// <summary>
        /// 案件承办人
        /// </summary>
        private string undertakemanID = null;

        /// <summary>
        /// 案件的流程标识
        /// </summary>
        private string flowID = null;

        /// <summary>
        /// 用户的IP地址
        /// </summary>
        private string usingIP = null;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// 案件编号是不允许重复的
        /// </summary>
        public string CaseNo
        {
            get { return this.caseNo; }
            // Nothing is checked here. The rule that case numbers must not repeat is not enforced
            // by this setter, so any value is stored as given, including null or a number already
            // in use.
            set { this.caseNo = value; }
        }
        /// <summary>
        /// 案件名称
        /// </summary>
        public string CaseName
        {
            get
            {
                return caseName;
            }
            set
            {
                caseName = value;
            }
        }
        /// <summary>
        /// 案件状态
        /// </summary>
        public string CaseStatus
        {
            get
            {
                return caseStatus;
            }
            set
            {
                caseStatus = value;
            }
        }
        /// <summary>
        /// 案件参数
        /// </summary>
        public string CaseOption
        {
            get
            {
                return caseOption;
            }
            set
            {
                caseOption = value;
            }
        }
        /// <summary>
        /// 案件承办人
        /// </summary>
        public string UndertakemanID
        {
            get
            {
                return undertakemanID;
            }
            set
            {
                // Kept as a string, while HandOverInfo keeps its undertaker as an int, so moving a
                // value between the two needs a conversion.
                undertakemanID = value;
            }
        }
        /// <summary>
        /// 案件FlowID
        /// </summary>
        public string FlowID
        {
            get
            {
                return flowID;
            }
            set
            {
                // Stored as text with no parsing. HandOverInfo's FlowID is an int.
                flowID = value;
            }
        }
        /// <summary>
        /// 用户的IP地址
        /// </summary>
        public string UsingIP
        {
            get
            {
                return usingIP;
            }
            set
            {
                // Any string is accepted, and its address format is not checked.
                usingIP = value;
            }
        }

        #endregion // Properties
    }
    #endregion
}
