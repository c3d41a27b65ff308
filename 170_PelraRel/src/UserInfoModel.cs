using Newtonsoft.Json;

namespace PelraRel
{
    /// <summary>
    /// User record that links the GIS table ID, the revenue-system CID and the service-hall case
    /// number.
    /// </summary>
    public class UserInfoModel
    {
        /// <summary>
        /// ArcGIS 中间表属性ID
        /// </summary>
        public string ID;

        /// <summary>
        /// 营收系统CID
        /// </summary>
        public string CID;

        /// <summary>
        /// 服务大厅案卷号
        /// </summary>
        public string CaseNO;

        /// <summary>
        /// 档案编号
        /// </summary>
        public string FileCode;

        /// <summary>
        /// 户名
        /// </summary>
        public string UserName;

        /// <summary>
        /// 安装码
        /// </summary>
        public string InstallCode;

        /// <summary>
        /// 身份证
        /// </summary>
        public string IdentityCode;

        /// <summary>
        /// 固定电话
        /// </summary>
        public string Tel;

        /// <summary>
        /// 手机号
        /// </summary>
        public string Phone;

        /// <summary>
        /// 备用电话
        /// </summary>
        public string Phone2;

        /// <summary>
        /// 用水户地址
        /// </summary>
        public string Addr;

        /// <summary>
        /// 用水户性质
        /// </summary>
        public string UseWaterType;

        /// <summary>
        /// 口径
        /// </summary>
        public string MeterDN;

        /// <summary>
        /// 表具抄表方式
        /// </summary>
        public string MeterReadType;

        /// <summary>
        /// 表具类型
        /// </summary>
        public string MeterType;

        /// <summary>
        /// 申请用水量
        /// </summary>
        public string ApplyUseWater;

        /// <summary>
        /// 银行代码
        /// </summary>
        public string BankCode;

        /// <summary>
        /// 银行账户
        /// </summary>
        public string BankAccount;

        /// <summary>
        /// 装表班组
        /// </summary>
        public string InstallTeam;

        /// <summary>
        /// 登表日期/装表日期
        /// </summary>
        public string InstallDate;

        /// <summary>
        /// 账户名
        /// </summary>
        public string AccountName;
        /// <summary>
        /// 信用审核状态
        /// </summary>
        public string checkState;
        /// <summary>
        /// 水表表号
        /// </summary>
        public string watermeterNo;
        /// <summary>
        /// 水表类型
        /// </summary>
        public string waterType;
        /// <summary>
        /// x坐标值
        /// </summary>
        public string x;
        /// <summary>
        /// y坐标值
        /// </summary>
        public string y;
        /// <summary>
        /// 供水编号
        /// </summary>
        public string WatersupplyNo;
        /// <summary>
        /// 供水时间
        /// </summary>
        public string WatersupplyDate;
    }
}
