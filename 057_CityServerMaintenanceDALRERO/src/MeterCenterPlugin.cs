/*
 * Declares plain data shapes that REST fills from CaseManageOper and returns inside its Results
 * envelopes: quality supervision records, event log records, meter hook-ups, user meters and
 * payment account details. They hold no behaviour and no shared state, only public fields. Each
 * constructor presets fields so that a new instance starts from a known value. String fields
 * become empty strings and int ID fields become 0, except for the few fields noted below. Every
 * field is public and mutable, so whoever fills an instance can overwrite any default.
 */
using CityServer.Lawer;

//using MelveTec.WorkFlowDotNet.BLL;
//using MelveTec.WorkFlowDotNet.DAL;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet.Utility;

using TelnoDex;
using System.ServiceModel;
using System.ServiceModel.Web;
namespace CityServer.Maintenance.DALRERO
{
    /// <summary>
    /// 质量监督
    /// </summary>
    public class GualityControlModel
    {
        /// <summary>
        /// Kept as a string here, unlike the int ID of the meter models, so any identifier text
        /// passes through unchanged.
        /// </summary>
        public string ID;
        public string caseNo;
        public string unqualify;
        public string timeLimit;
        public string photo;
        public string description;
        public string reportName;
        public string reportTime;
        public string result;
        public string zgPhoto;
        public string remark;
        public string zgName;
        public string zgTime;
        public string projectNo;//工程编号

        /// <summary>
        /// Presets thirteen of the fourteen fields to empty strings; projectNo is not set and
        /// starts as null.
        /// </summary>
        public GualityControlModel()
        {
            this.ID = "";
            this.caseNo = "";
            this.unqualify = "";
            this.timeLimit = "";
            this.photo = "";
            this.description = "";
            this.reportName = "";
            this.reportTime = "";
            this.result = "";
            this.zgPhoto = "";
            this.remark = "";
            this.zgName = "";
            this.zgTime = "";
        }
    }

    /// <summary>
    /// 事件记录
    /// </summary>
    public class LogSuperModel
    {
        /// <summary>
        /// ID and the other fields are text; the query that fills them decides their format.
        /// </summary>
        public string ID;
        public string caseNo;
        public string photo;
        public string workCondition;
        public string qualityInfo;
        public string safstyInfo;
        public string civiliedWork;
        public string condition;
        public string reportMan;
        public string reportTime;
        public string tableName;
        public string scheduling;
        public string complatePro;

        /// <summary>
        /// Presets nine fields to empty strings; photo, workCondition, scheduling and complatePro
        /// are not set and start as null.
        /// </summary>
        public LogSuperModel()
        {
            this.ID = "";
            this.caseNo = "";
            this.qualityInfo = "";
            this.safstyInfo = "";
            this.civiliedWork = "";
            this.condition = "";
            this.reportMan = "";
            this.reportTime = "";
            this.tableName = "";
        }
     

    }

    /// <summary>
    /// 设施查询-用户搭表
    /// </summary>
    public class MeterHookModel
    {
        /// <summary>
        /// Numeric ID, starting at 0 until a query fills it.
        /// </summary>
        public int ID;
        public string projectName;
        public string projectCode;
        public string projecttype;
        public string address;
        public string certificate;
        public string installUser;
        public string installTime;
        public string connectUser;
        public string meterSize;
        public string meterCode;
        public string applyMan;
        public string applyPhone;
        public string applySFZH;
        public string useTo;
        public string meterDD;
        /// <summary>
        /// Presets all sixteen fields: ID to 0 and every string to empty.
        /// </summary>
        public MeterHookModel()
        {
            this.ID = 0;
            this.projectName = "";
            this.projectCode = "";
            this.projecttype = "";
            this.address = "";
            this.certificate = "";
            this.installUser = "";
            this.installTime = "";
            this.connectUser = "";
            this.meterSize = "";
            this.meterCode = "";
            this.applyMan = "";
            this.applyPhone = "";
            this.applySFZH = "";
            this.useTo = "";
            this.meterDD = "";
        }
    }
    /// <summary>
    /// 设施查询-用户设施
    /// </summary>
    public class MeterUserModel
    {
        /// <summary>
        /// Shared by the user meter, hook-up user and returned-meter queries in REST.
        /// </summary>
        public int ID;
        public string meterSize;
        public string projectCode;
        public string meterCaliber;
        public string materials;
        public string meterType;
        public string meterCode;
        public string meterState;
        public string applyMan;
        public string applyPhone;
        public string applySFZH;
        public string applyAddress;
        /// <summary>
        /// Kept as text rather than a bool, so whatever value the query returns is passed on as is.
        /// </summary>
        public string isHook;
        /// <summary>
        /// Presets all thirteen fields: ID to 0 and every string to empty.
        /// </summary>
        public MeterUserModel()
        {
            this.ID = 0;
            this.meterSize = "";
            this.projectCode = "";
            this.meterCaliber = "";
            this.materials = "";
            this.meterType = "";
            this.meterCode = "";
            this.meterState = "";
            this.applyMan = "";
            this.applyPhone = "";
            this.applySFZH = "";
            this.applyAddress = "";
            this.isHook = "";
        }
    }

    /// <summary>
    /// 交费缴费-获取缴费信息
    /// </summary>
    public class UserInfo
    {
        public string 客户号;
        public string 客户名称;
        public string 通讯地址;
        public string 联系电话;
        public string 手机号码;
        public string E_mail;
        public string 收费类型;
        public string 托收号;
        public string 银行编号;
        public string 银行分理处;
        public string 开户名;
        public string 账号;
        /// <summary>
        /// Balance is held as text, and the constructor gives it "0.00" rather than an empty
        /// string.
        /// </summary>
        public string 账户余额;
        public string 身份证号;
        /// <summary>
        /// Every field starts as an empty string except the balance, which starts as "0.00".
        /// </summary>
        public UserInfo()
        {
            this.客户号 = "";
            this.客户名称 = "";
            this.通讯地址 = "";
            this.联系电话 = "";
            this.手机号码 = "";
            this.E_mail = "";
            this.收费类型 = "";
            this.托收号 = "";
            this.银行编号 = "";
            this.银行分理处 = "";
            this.开户名 = "";
            this.账号 = "";
            this.账户余额 = "0.00";
            this.身份证号 = "";
        }
    }
}
