/*
 * Holds one patrol person's identity, phone, department, status and online flag as plain mutable
 * fields behind get/set properties, with no validation.
 */
namespace Peldavia.MapGISCitySvr.WatermeterCopyoutService
{
    /// <summary>
    /// 巡检人员信息类
    /// </summary>
    public class PatrolMenMod
    {
        private int nPTMen_ID; //巡检人员ID
        private string strPTMen_Code; //巡检人员编码
        /// <summary>
        /// Holds the phone number: the constructor fills it from strPhoneNum and PTMen_PhoneNum
        /// exposes it.
        /// </summary>
        private string strPTMen_PhoneNum; //巡检人员文本编码
        /// <summary>
        /// Exposed through the property PTMen_PhoneNumID rather than a name matching this field.
        /// </summary>
        private int nPTMen_PhoneID; //手机号的字典表ID
        private string strPTMen_Name; //巡检人员姓名
        private string strPTMen_Detail;//描述
        /// <summary>
        /// Stored as given; no range of values is checked in this class.
        /// </summary>
        private int nPTMen_Exist;//状态
        private string strPTMen_Dept;//所属单位
        private bool bIsOnline;//是否在线

        /// <summary>
        /// 构造函数
        /// </summary>
        public PatrolMenMod(){ }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="nId">巡检ID</param>
        /// <param name="strPhoneNum">巡检人手机号码</param>
        /// <param name="nPTMen_PhoneID">手机号码在字典表的ID</param>
        /// <param name="strName">巡检人姓名</param>
        /// <param name="strDetail">描述</param>
        /// <param name="nExist">状态</param>
        /// <param name="strDept">所属单位</param>
        /// <param name="bIsOnline">是否在线</param>
        /// <param name="strPTMen_Code">巡检人员编码</param>
        public PatrolMenMod(int nId, string strPhoneNum, int nPTMen_PhoneID, string strName, string strDetail,
                  int nExist, string strDept,bool bIsOnline,string strPTMen_Code)
        {
            // The parameter order differs from the field order: phone number second, its
            // dictionary ID third, and the code last. Positional callers must follow this
            // signature exactly.
            this.nPTMen_ID = nId;
            this.strPTMen_PhoneNum = strPhoneNum;
            this.strPTMen_Name = strName;
            this.strPTMen_Detail = strDetail;
            this.nPTMen_Exist = nExist;
            this.strPTMen_Dept = strDept;
            this.nPTMen_PhoneID = nPTMen_PhoneID;
            this.bIsOnline = bIsOnline;
            this.strPTMen_Code = strPTMen_Code;
        }
        /// <summary>
        /// The person's ID. The parameterless constructor leaves it 0 until it is set.
        /// </summary>
        public int PTMen_ID
        {
            set { this.nPTMen_ID = value; }
            get { return this.nPTMen_ID; }
        }
        
        /// <summary>
        /// 巡检人手机号码
        /// </summary>
        public string PTMen_PhoneNum
        {
            set { this.strPTMen_PhoneNum = value; }
            get { return this.strPTMen_PhoneNum; }
        }

        /// <summary>
        /// 手机号码在字典表的ID
        /// </summary>
        public int PTMen_PhoneNumID
        {
            set { this.nPTMen_PhoneID = value; }
            get { return this.nPTMen_PhoneID; }
        }

        /// <summary>
        /// 字典表手机号对应的巡检员姓名
        /// </summary>
        public string PTMen_Name
        {
            set { this.strPTMen_Name = value; }
            get { return this.strPTMen_Name; }
        }

        public string PTMen_Detail
        {
            set { this.strPTMen_Detail = value; }
            get { return this.strPTMen_Detail; }
        }

        /// <summary>
        /// The integer passed as nExist to the constructor, returned unchanged.
        /// </summary>
        public int PTMen_Exist
        {
            set { this.nPTMen_Exist = value; }
            get { return this.nPTMen_Exist; }
        }

        public string PTMen_Dept
        {
            set { this.strPTMen_Dept = value; }
            get { return this.strPTMen_Dept; }
        }
        
        /// <summary>
        /// 巡检员是否在线
        /// </summary>
        public bool IsOnline
        {
            // Only stores the flag; nothing in this class updates it.
            set { this.bIsOnline = value; }
            get { return this.bIsOnline; }
        }

        /// <summary>
        /// 巡检人员编码
        /// </summary>
        public string PTMen_Code
        {
            // Set by the last constructor parameter or this setter. It is null when the
            // parameterless constructor was used.
            set { this.strPTMen_Code = value; }
            get { return this.strPTMen_Code; }
        }
    }
}
