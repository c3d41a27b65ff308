/*
 * Implements the IREST web service contract, mostly by creating a fresh GisManageOper, DMAOper or
 * MonitorAlarm for each call and shaping what it returns. The user-data sync turns SyncUserData's
 * out parameters into a Status. The three alarm statistics wrap a list and a count in
 * Model.Result, and clear success whenever the error message is non-blank. The DMAOper calls hand
 * back that class's own result objects unchanged. The attribute lets the service run whether or
 * not ASP.NET compatibility mode is on.
 */
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CityServer.BRAVIRO.DAL;
using CityServer.BRAVIRO.Model;
namespace CityServer.BRAVIRO
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class REST : IREST
    {
        #region 原有接口
        /// <summary>
        /// Returns the first 名称 value from FLOW_USERS, or, when an error is reported, the error
        /// text itself in the same string, so callers cannot tell the two apart by type.
        /// </summary>
        public string test()
        {
            string strErrMsg = "";
            string result = DBTool.ToString(DataBaseHelper.ExecuteScalar("SELECT top 1 名称 FROM FLOW_USERS", out strErrMsg));
            if (strErrMsg != "")
            {
                return strErrMsg;
            }
            return result;
        }
        #endregion
        #region 新接口
        #region 同步营收数据
        /// <summary>
        /// 同步营收数据
        /// </summary>
        public Status SyncUserData(string date)
        {
            var statusCode = "0000";
            var errMsg = "";
            var rtn = new Status();
            GisManageOper bll = new GisManageOper();
            // The initial values above are only placeholders, since the callee must assign both
            // out parameters.
            bll.SyncUserData(date, out statusCode, out errMsg);
            rtn.statusCode = statusCode;
            rtn.errMsg = errMsg;
            return rtn;
        }
        #endregion
        #region 获取用户树
        /// <summary>
        /// 获取用户树
        /// </summary>
        public Results<DMAOper.UserData> GetUsersTree(string areaID, string pageIndex, string pageSize, string info)
        {
            // Area, page index, page size and filter text are passed to DMAOper as unparsed
            // strings.
            DMAOper dmod = new DMAOper();
            return dmod.GetUsersTree(areaID, pageIndex, pageSize, info);
        }
        #endregion
        #region 获取用户挂接
        /// <summary>
        /// 获取用户挂接
        /// </summary>
        public Results<DMAOper.UserData> GetUsersMount(string areaID, string pageIndex, string pageSize, string info)
        {
            DMAOper dmod = new DMAOper();
            return dmod.GetUsersMount(areaID, pageIndex, pageSize, info);
        }
        #endregion
        #region 获取产销差指标值超出限值统计
        /// <summary>
        /// 获取产销差指标值超出限值统计
        /// </summary>
        public Model.Result<Stockleakage> GetStockleakage(int type, string areaId, string startTime, string endTime)
        {
            MonitorAlarm dac = new MonitorAlarm();
            Model.Result<Stockleakage> result = new Model.Result<Stockleakage>();
            result.success = true;
            string errMsg = "";
            int totalNum = 0;
            // success starts true and is cleared only by a non-blank errMsg. A failed query
            // therefore still returns whatever list and totalNum the data layer produced.
            result.list = dac.GetStockleakage(type, areaId, startTime, endTime, out errMsg, out totalNum);
            result.errMsg = errMsg;
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.success = false;
            }
            result.totalNum = totalNum;
            return result;
        }
        #endregion
        #region 获取分区最小流量超出限值统计
        /// <summary>
        /// 获取分区最小流量超出限值统计
        /// </summary>
        public Model.Result<MinFlow> GetMinFlow(string areaId, string startTime, string endTime)
        {
            MonitorAlarm dac = new MonitorAlarm();
            Model.Result<MinFlow> result = new Model.Result<MinFlow>();
            result.success = true;
            string errMsg = "";
            int totalNum = 0;
            // Same envelope rules as GetStockleakage, but without the type argument.
            result.list = dac.GetMinFlow(areaId, startTime, endTime, out errMsg, out totalNum);
            result.errMsg = errMsg;
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.success = false;
            }
            result.totalNum = totalNum;
            return result;
        }
        #endregion
        #region 获取设备预警统计
        /// <summary>
        /// 获取设备预警统计
        /// </summary>
        public Model.Result<EquipmentInfo> GetEquipment(string areaId, string startTime, string endTime)
        {
            MonitorAlarm dac = new MonitorAlarm();
            Model.Result<EquipmentInfo> result = new Model.Result<EquipmentInfo>();
            string errMsg = "";
            result.success = true;
            int totalNum = 0;
            // Same envelope rules again, this time filled with EquipmentInfo rows.
            result.list = dac.GetEquipment(areaId, startTime, endTime, out errMsg, out totalNum);
            result.errMsg = errMsg;
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.success = false;
            }
            result.totalNum = totalNum;
            return result;
        }
        #endregion
        #region 同步缺失的历史数据
        /// <summary>
        /// 同步缺失的历史数据
        /// </summary>
        public Status SyncMissingHisData(string startTime, string endTime)
        {
            DMAOper dmod = new DMAOper();
            // Passes the time range through unchanged; DMAOper builds the Status itself.
            return dmod.SyncMissingHisData(startTime, endTime);
        }
        #endregion
        #region 同步Cache数据
        /// <summary>
        /// 同步Cache数据
        /// </summary>
        public Status SyncCacheData(string startTime, string endTime)
        {
            DMAOper dmod = new DMAOper();
            // Same pass-through as SyncMissingHisData, calling DMAOper's cache synchronisation
            // instead.
            return dmod.SyncCacheData(startTime, endTime);
        }
        #endregion
        #endregion
    }
}
