/*
 * Plain data holders with public fields and no behavior: trail points, a key list, a result flag
 * with an error code, water-use and billing records, and task and plan rows. Nothing here computes
 * or validates a value. The list and nested item members are created inline, so a new instance
 * never starts with them null, while string fields start as null.
 */
using System.Collections.Generic;
namespace CityServer.IntegratedServer
{
    #region lf部分类
    public class TrailClassValtaToItem
    {
        public string gpst;
        /// <summary>
        /// Coordinates here are doubles, unlike TrailItem, which keeps X and Y as strings.
        /// </summary>
        public double lat;
        public double lng;
    }
    public class VKeyList
    {
        /// <summary>
        /// Created inline so callers can Add to a new instance without a null check.
        /// </summary>
        public List<string> vKeys = new List<string>();
    }
    public class BaseResult
    {
        public bool success;
        public int errorType { get; set; }
    }
    public class TrailItem
    {
        public string X;
        public string Y;
        public string time;
    }

    #endregion

    #region   用水信息
    public class WaterUseInfo
    {
        /// <summary>
        /// Starts as an empty UserInfoItem, so its fields can be reached on a new instance but are
        /// all null.
        /// </summary>
        public UserInfoItem select = new UserInfoItem();
    }
    public class UserInfoItem
    {
        public string 用户号;
        public string 用水性质;
        public string 表册号;
        public string 站点;
        public string 用户地址;
        public string 用户名;
        public string 表身号;
        public string 口径;
        public string 装表日期;
        public string 换表日期;
        public string 下次强检日期;
        public string 水费价格;
        public string 污水费价格;
        public string 二次加压费价格;
        public string 旧表抄码;
        public string 新表抄码;
    }
    public class WaterHistoryAndCharge
    {
        public WaterHistoryAndChargeItem select = new WaterHistoryAndChargeItem();
    }
    public class WaterHistoryAndChargeItem
    {
        public string 用户号;
        /// <summary>
        /// The only numeric field here; readings and money amounts stay strings.
        /// </summary>
        public float 用水量;
        public string 用水年月;
        public string 上次抄码;
        public string 本次抄码;
        public string 实销金额;
        public string 滞纳金;
        public string 缴费金额;
        public string 应收金额;
        public string 收费类别;
    }
    public class WeekTaskItem
    {
        public string station;
        public string checkMeter;
        public string planMeter;
        /// <summary>
        /// Stored as given; nothing here derives it from checkMeter and planMeter.
        /// </summary>
        public double finishRate;
    }
    public class CirclePlanItem
    {
        public string station;
        public string planMeter;
        public string year;
    }
    #endregion
}
