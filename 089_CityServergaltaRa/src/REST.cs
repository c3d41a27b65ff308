/*
 * Exposes the patrol statistics and position queries through a service class that implements
 * IREST, plus a test method that reads a single value from the database. Each query method creates
 * a fresh ProjectManageOper, calls the matching method and wraps the outcome in a Res. statusCode
 * and errMsg go into res.say, and the returned list goes into res.getMe. Because the operation
 * methods return null on a rejected request, res.getMe is then null instead of the empty list Res
 * starts with.
 */
using CityServer.Lawer;
using CityServer.galtaRa.DAL;
using CityServer.galtara.Model;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace CityServer.galtaRa
{
    public class REST : IREST
    {
        /// <summary>
        /// Checks database access: returns the first name from FLOW_USERS, or the error text
        /// instead whenever ExecuteScalar sets errMsg.
        /// </summary>
        public string test()
        {
            string errMsg = "";
            string sql = @"select top 1 名称 from FLOW_USERS";
            string name = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, out errMsg));
            if (errMsg != "")
                return errMsg;
            return name;
        }

        /// <summary>
        /// 获取巡线里程
        /// </summary>
        /// <param name="timeStart"></param>
        /// <param name="timeEnd"></param>
        /// <returns></returns>
        public Res<values> getMileageData(string timeStart, string timeEnd)
        {
            Res<values> res = new Res<values>();
            // These starting values are placeholders; the called method must assign both out
            // parameters, so they are always overwritten.
            string statusCode = "";
            string errMsg = "";
            ProjectManageOper oper = new ProjectManageOper();
            List<values> getMe = oper.getMileageDatas(timeStart, timeEnd, out statusCode, out errMsg);
            res.say.statusCode = statusCode;
            res.say.errMsg = errMsg;
            // Replaces the list made by the Res constructor; on a rejected range this is null.
            res.getMe = getMe;
            return res;
        }

        /// <summary>
        /// 巡线上报数量
        /// </summary>
        /// <param name="timeStart"></param>
        /// <param name="timeEnd"></param>
        /// <returns></returns>
        public Res<values> getCaseNum(string timeStart, string timeEnd)
        {
            Res<values> res = new Res<values>();
            string statusCode = "";
            string errMsg = "";
            ProjectManageOper oper = new ProjectManageOper();
            // Same wrapping as getMileageData, returning one record count per month.
            List<values> getMe = oper.getCaseNums(timeStart, timeEnd, out statusCode, out errMsg);
            res.say.statusCode = statusCode;
            res.say.errMsg = errMsg;
            res.getMe = getMe;
            return res;
        }

        /// <summary>
        /// 在线巡线率
        /// </summary>
        /// <param name="timeStart"></param>
        /// <param name="timeEnd"></param>
        /// <returns></returns>
        public Res<values> getAvailabilityRate(string timeStart, string timeEnd)
        {
            Res<values> res = new Res<values>();
            string statusCode = "";
            string errMsg = "";
            ProjectManageOper oper = new ProjectManageOper();
            // Same wrapping; with no range given, the list holds a single current-month entry.
            List<values> getMe = oper.getAvailabilityRates(timeStart, timeEnd, out statusCode, out errMsg);
            res.say.statusCode = statusCode;
            res.say.errMsg = errMsg;
            res.getMe = getMe;
            return res;
        }

        /// <summary>
        /// 事件及时处置率
        /// </summary>
        /// <param name="timeStart"></param>
        /// <param name="timeEnd"></param>
        /// <returns></returns>
        public Res<values> getTimelyRate(string timeStart, string timeEnd)
        {
            Res<values> res = new Res<values>();
            string statusCode = "";
            string errMsg = "";
            ProjectManageOper oper = new ProjectManageOper();
            // Same wrapping; each value is a percentage string, or "0%" for a month with no event
            // data.
            List<values> getMe = oper.getTimelyRates(timeStart, timeEnd, out statusCode, out errMsg);
            res.say.statusCode = statusCode;
            res.say.errMsg = errMsg;
            res.getMe = getMe;
            return res;
        }

        /// <summary>
        /// 巡线员轨迹
        /// </summary>
        /// <param name="patrolId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public Res<PatrolLocation> getPatrolerLocation(string patrolId, string date)
        {
            Res<PatrolLocation> res = new Res<PatrolLocation>();
            string statusCode = "";
            string errMsg = "";
            ProjectManageOper oper = new ProjectManageOper();
            // patrolId and date reach getPatrolerLocations unchanged; an empty patrolId comes back
            // as statusCode "0" with a null list.
            List<PatrolLocation> getMe = oper.getPatrolerLocations(patrolId, date, out statusCode, out errMsg);
            res.say.statusCode = statusCode;
            res.say.errMsg = errMsg;
            res.getMe = getMe;
            return res;
        }

        /// <summary>
        /// 巡线员实时位置
        /// </summary>
        /// <returns></returns>
        public Res<RealtimeLocation> getPatrolerRealtimeLocation()
        {
            Res<RealtimeLocation> res = new Res<RealtimeLocation>();
            string statusCode = "";
            string errMsg = "";
            ProjectManageOper oper = new ProjectManageOper();
            // Takes no arguments; the list holds every entry GetPatrolerPosition returns, or is
            // null when that call reports a message.
            List<RealtimeLocation> getMe = oper.getPatrolerRealtimeLocations(out statusCode, out errMsg);
            res.say.statusCode = statusCode;
            res.say.errMsg = errMsg;
            res.getMe = getMe;
            return res;
        }
    }
}
