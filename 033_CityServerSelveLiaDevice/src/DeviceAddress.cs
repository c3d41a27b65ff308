/*
 * Holds the plain data records for equipment handling: issue, reallocation, maintenance with its
 * material lines, PDA applications, system changes, task summaries and a status result. The
 * classes have no methods and share no state; each is a set of public fields, almost all strings,
 * that callers fill in and read directly.
 */
using CityServer.FileDownload;
using CitySupport;
using MapGISCitySvr_Patrol_Standard;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ServiceModel;

namespace CityServer.SelveLia.Device
{
    /// <summary>
    /// Optional descriptive fields start as empty strings, while name, number, operator and URL
    /// fields start as null until assigned, so readers must allow for both.
    /// </summary>
    public class EquipInfo
    {
        /// <summary>
        /// 设备厂家
        /// </summary>
        public string equipFactory = "";
        /// <summary>
        /// 设备名称
        /// </summary>
        public string equipName;
        /// <summary>
        /// 规格型号
        /// </summary>
        public string specificationModal = "";
        /// <summary>
        /// 设备编号
        /// </summary>
        public string equipNo;
        /// <summary>
        /// 领用日期
        /// </summary>
        public string receiveDate = "";
        /// <summary>
        /// 领用部门
        /// </summary>
        public string receiveDepartment = "";
        /// <summary>
        /// 备注信息
        /// </summary>
        public string remark = "";
        /// <summary>
        /// Unlike the neighbouring remark field, operName has no initialiser and stays null if
        /// never set.
        /// </summary>
        public string operName;
        /// <summary>
        /// pc地址
        /// </summary>
        public string pcUrl;
        /// <summary>
        /// app地址
        /// </summary>
        public string appUrl;
        public string operId;
        public string operTime;
    }
    /// <summary>
    /// The old department, old user and remark default to empty strings, but the new department and
    /// new user start null. An allocation with no previous holder therefore carries "" on the old
    /// side rather than null.
    /// </summary>
    public class AllocateInfo
    {
        /// <summary>
        /// 设备名称
        /// </summary>
        public string equipName;
        /// <summary>
        /// 设备编号
        /// </summary>
        public string equipNo;
        /// <summary>
        /// 旧部门
        /// </summary>
        public string oldDepartment = "";
        /// <summary>
        /// 新部门
        /// </summary>
        public string newDepartment;
        /// <summary>
        /// 旧用户
        /// </summary>
        public string oldUser = "";
        /// <summary>
        /// 新用户
        /// </summary>
        public string newUser;
        /// <summary>
        /// 备注信息
        /// </summary>
        public string remark = "";
        public string operName;
        /// <summary>
        /// pc地址
        /// </summary>
        public string pcUrl;
        /// <summary>
        /// app地址
        /// </summary>
        public string appUrl;
        public string operTime;
        /// <summary>
        /// These user ids, unlike oldUser, have no default and stay null unless assigned.
        /// </summary>
        public string oldUserId;
        public string newUserId;
        public string operId;
    }
    /// <summary>
    /// Price, count and money are all kept as text. Nothing here checks that money matches
    /// unitPrice times count, so any arithmetic needs parsing by the caller first.
    /// </summary>
    public class MaterialConsumption
    {
        public string materialName;
        public string unit;
        public string unitPrice;
        public string count;
        public string money;
    }
    public class MaintenanceInfo
    {
        public string reportDepartment;
        public string reportMan;
        public string equipType;
        public string specificationModal;
        public string equipNo;
        public string repairDate;
        public string repairMan;
        public string faultCondition;
        public string handleProcess;
        public string handleResult;
        /// <summary>
        /// The list is not created here and stays null until assigned, so callers must check it
        /// before iterating or adding lines.
        /// </summary>
        public List<MaterialConsumption> materialConsumption;
        public string pcUrl;
        public string appUrl;
        public string repairId;
        public string reportId;
        public string operName;
        public string operId;
        public string operTime;
    }
    /// <summary>
    /// Every field has no initialiser, so an unfilled application has all of its values null rather
    /// than empty strings.
    /// </summary>
    public class ApllyPDAInfo
    {
        public string applyDepartment;
        public string applyMan;
        public string applyId;
        public string applyTime;
        public string postName;
        public string workLicenseNo;
        public string copies;
        public string relatedAttachments;
        public string applyType;
        public string lastApplyTime;
        public string useTimes;
        public string explain;
        public string equipNo;
        public string pcUrl;
        public string appUrl;
        public string operName;
        public string operId;
        public string operTime;
    }
    /// <summary>
    /// As with the PDA application record, no field has a default, so unset values stay null.
    /// </summary>
    public class SystemChangeInfo
    {
        public string applyDepartment;
        public string applyMan;
        public string applyId;
        public string applyTime;
        public string systemName;
        public string changeType;

        public string remark;
        public string equipNo;
        public string pcUrl;
        public string appUrl;
        public string operName;
        public string operId;
        public string operTime;
    }

    public class EquipTaskInfo
    {
        public string taskNo;
        public string taskName;
        public string taskState;
    }

    /// <summary>
    /// The constructor fills both properties, so a new instance never has a null statusCode or
    /// errMsg unless they are set to null later.
    /// </summary>
    public class Status
    {
        /// <summary>
        /// A fresh Status therefore reads as code "0000" with an empty message until a caller
        /// overwrites either value.
        /// </summary>
        public Status()
        {
            this.statusCode = "0000";
            this.errMsg = "";
        }
        /// <summary>
        /// 状态码
        /// </summary>
        public string statusCode { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string errMsg { get; set; }
    }
}
