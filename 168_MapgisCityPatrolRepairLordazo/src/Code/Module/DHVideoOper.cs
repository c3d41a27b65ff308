/*
 * Stores one video-app registration per user in CIV_MONITOR_DH and reads it back for the
 * monitoring side. LoginDHApp upserts the row with domain, channel, SIP number and an alarm state,
 * LogoutDHApp resets that state to 0, and startOpen sets state 0 with NEEDOPEN 1. The Fetch
 * methods treat a row as live only while its state is positive (exactly 1 in FetchAlermUsers) and
 * OperTime is under 15 minutes old by the database clock. For this reason every write refreshes
 * OperTime. Failures return ResultCode -200 with the exception message.
 */
using MapgisCity_PatrolRepair_Lordazo.Code.Model;
using Robot;
using CityServer.Lawer;
using DbPara = Robot.DbPara;
using System;
using System.Collections.Generic;
using System.Data;

namespace MapgisCity_PatrolRepair_Lordazo.Code.Module
{
    /// <summary>
    /// 大华视频实时接收操作类
    /// </summary>
    public class DHVideoOper
    {
        // SQL字符串常量转义
        private static string EscapeSql(string val)
        {
            // Doubles single quotes for use inside a SQL literal. Null is returned unchanged, and
            // concatenating it yields an empty literal, e.g. UserName=''.
            return val == null ? val : val.Replace("'", "''");
        }

        /// <summary>
        /// APP登录注册
        /// </summary>
        /// <param name="userName">用户名</param>
        public ResultWithoutData LoginDHApp(string userName, string domID, string chnCode, string sipTel,string state)
        {
            ResultWithoutData ret = new ResultWithoutData();
            try
            {
                // step1: 确认旧信息
                string sql = ""; string error = "";
                // Only whether a row exists matters here: it decides between update and insert,
                // and a null or empty table takes the insert path.
                sql = "SELECT TOP 1 * FROM CIV_MONITOR_DH WHERE UserName='" + EscapeSql(userName) + "' ORDER BY OperTime DESC";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref error);
                List<DbPara> paras = new List<DbPara>();
                paras.Add(DbPara.New("DhName", userName));
                // DhPwd and Jsession are overwritten with fixed values on every login, whatever
                // was stored before.
                paras.Add(DbPara.New("DhPwd", "a"));
                paras.Add(DbPara.New("DomID", domID));
                paras.Add(DbPara.New("ChnCode", chnCode));
                paras.Add(DbPara.New("SipTel", sipTel));
                paras.Add(DbPara.New("Jsession", ""));
                paras.Add(DbPara.New("OperTime", DateTime.Now));
                // An empty state means 1; otherwise the state must parse as an integer, or
                // Convert.ToInt32 throws and the call returns -200. For example, '0' stores 0 and
                // '2' stores 2.
                int alermState = string.IsNullOrEmpty(state) ? 1 : Convert.ToInt32(state);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // For an existing user, a negative state leaves AlermState unchanged while the
                    // other columns and OperTime are refreshed, e.g. '-1' keeps a previous 1.
                    // Every row with this UserName is updated.
                    if (alermState >= 0) paras.Add(DbPara.New("AlermState", alermState));
                    DatabaseHelper.Instance.Update("CIV_MONITOR_DH", "UserName='" + EscapeSql(userName) + "'", paras.ToArray());
                }
                else
                {
                    // A new row always receives the state, negative values included, plus the
                    // UserName column that the update path matches on.
                    paras.Add(DbPara.New("AlermState", alermState));
                    paras.Add(DbPara.New("UserName", userName));
                    DatabaseHelper.Instance.Insert("CIV_MONITOR_DH", paras.ToArray());
                }

                ret.ResultCode = 200;
                ret.ResultMessage = "更新大华注册信息成功";
            }
            catch (Exception ex)
            {
                ret.ResultCode = -200;
                ret.ResultMessage = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// APP退出登录
        /// </summary>
        public ResultWithoutData LogoutDHApp(string userName)
        {
            ResultWithoutData ret = new ResultWithoutData();
            try
            {
                // 软退出
                if (DatabaseHelper.Instance.Update("CIV_MONITOR_DH", "UserName='" + EscapeSql(userName) + "'", new DbPara[] { DbPara.New("OperTime", DateTime.Now), DbPara.New("AlermState", 0) }) < 1) throw new Exception("APP退出大华系统失败");

                ret.ResultCode = 200;
                ret.ResultMessage = "APP退出大华系统成功";
            }
            catch (Exception ex)
            {
                ret.ResultCode = -200;
                ret.ResultMessage = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 监控中心发起连接
        /// </summary>
        private ResultData<DHVideoInfo> startOpen(string userName)
        {
            ResultData<DHVideoInfo> ret = new ResultData<DHVideoInfo>();
            string sql = ""; string error = "";
            // Upserts the user's row with AlermState 0 and NEEDOPEN 1 and returns code 100,
            // meaning the request is pending. Because the state becomes 0, the user is not listed
            // as live until a positive state is written again. There is no try/catch, so database
            // exceptions reach the caller.
            sql = "SELECT COUNT(*) FROM CIV_MONITOR_DH WHERE USERNAME='" + EscapeSql(userName) + "'";
            List<DbPara> paras = new List<DbPara>();
            paras.Add(DbPara.New("OperTime", DateTime.Now));
            paras.Add(DbPara.New("AlermState", 0));
            paras.Add(DbPara.New("NEEDOPEN", 1));
            if (Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql, ref error)) > 0)
            {
                DatabaseHelper.Instance.Update("CIV_MONITOR_DH", "UserName='" + EscapeSql(userName) + "'", paras.ToArray());
            }
            else
            {
                paras.Add(DbPara.New("UserName", userName));

                DatabaseHelper.Instance.Insert("CIV_MONITOR_DH", paras.ToArray());
            }

            ret.ResultCode = 100;
            ret.ResultMessage = "等待APP接收监控端指令...";

            return ret;
        }

        /// <summary>
        /// 请求视频及终端信息
        /// </summary>
        public ResultData<DHVideoInfo> FetchDHVideoInfo(string userName)
        {
            ResultData<DHVideoInfo> ret = new ResultData<DHVideoInfo>();
            try
            {
                // step1: 15分钟之内数据
                string sql = ""; string error = "";
                // DATEDIFF(MI, …) counts minute boundaries crossed on the database clock, e.g. an
                // OperTime of 10:00 is kept at 10:14 and dropped at 10:15. Ordering by OperTime
                // DESC makes Rows[0] the newest row.
                sql = "SELECT * FROM CIV_MONITOR_DH WHERE UserName='" + EscapeSql(userName) + "' AND ALERMSTATE>0 AND DATEDIFF(MI,OPERTIME,GETDATE())<15 ORDER BY OperTime DESC";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref error);
                // A query error message takes precedence; otherwise an empty result means the user
                // has no live row within the last 15 minutes.
                if (dt == null || dt.Rows.Count == 0) throw new Exception(string.IsNullOrEmpty(error) ? "对方未登录APP或者网络中断" : error);
                // step2: 读取信息
                DataRow dr = dt.Rows[0];
                DHVideoInfo info = new DHVideoInfo();
                info.ID = Convert.ToInt32(dr["ID"]);
                info.UserName = Convert.ToString(dr["UserName"]);
                info.DhName = Convert.ToString(dr["DhName"]);
                info.DhPwd = Convert.ToString(dr["DhPwd"]);
                info.DomID = Convert.ToString(dr["DomID"]);
                info.ChnCode = Convert.ToString(dr["ChnCode"]);
                info.SipTel = Convert.ToString(dr["SipTel"]);
                info.Jsession = Convert.ToString(dr["Jsession"]);
                // OperTime and AlermState are returned as text in the default string form of their
                // column values.
                info.OperTime = Convert.ToString(dr["OperTime"]);
                info.AlermState = Convert.ToString(dr["AlermState"]);
                ret.DataList.Add(info);
                ret.ResultCode = 200;
                ret.ResultMessage = "获取大华APP注册信息成功";
            }
            catch (Exception ex)
            {
                ret.ResultCode = -200;
                ret.ResultMessage = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 查询当前活动用户
        /// </summary>
        public ResultData<int> FetchAlermUsers()
        {
            ResultData<int> ret = new ResultData<int>();
            try
            {
                // step1: 15分钟之内数据
                string sql = ""; string error = "";
                // Unlike FetchDHOnlineUsers, this query keeps only AlermState exactly 1. The LEFT
                // JOIN keeps monitor rows whose UserName matches no 工号.
                sql = "SELECT U.用户ID FROM CIV_MONITOR_DH M LEFT JOIN FLOW_USERS U ON M.USERNAME=U.工号 WHERE ALERMSTATE=1 AND DATEDIFF(MI,OPERTIME,GETDATE())<15";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref error);
                if (dt == null || dt.Rows.Count == 0) throw new Exception(string.IsNullOrEmpty(error) ? "没有用户已登录" : error);
                // step2: 读取信息
                foreach (DataRow dr in dt.Rows)
                {
                    // A monitor row with no matching user has a NULL user ID and is added as 0, so
                    // 0 can appear once for each such row.
                    ret.DataList.Add(dr[0] == DBNull.Value ? 0 : Convert.ToInt32(dr[0]));
                }
                ret.ResultCode = 200;
                ret.ResultMessage = "获取已登录用户成功";
            }
            catch (Exception ex)
            {
                ret.ResultCode = -200;
                ret.ResultMessage = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 查询在线大华用户
        /// </summary>
        public ResultData<string> FetchDHOnlineUsers()
        {
            ResultData<string> ret = new ResultData<string>();
            try
            {
                string sql = ""; string error = "";
                sql = "SELECT U.用户ID,M.ALERMSTATE FROM CIV_MONITOR_DH M LEFT JOIN FLOW_USERS U ON M.USERNAME=U.工号 WHERE ALERMSTATE>0 AND DATEDIFF(MI,OPERTIME,GETDATE())<15";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref error);
                if (dt == null || dt.Rows.Count == 0) throw new Exception(string.IsNullOrEmpty(error) ? "没有用户已登录" : error);
                foreach (DataRow dr in dt.Rows)
                {
                    // Rows without a matched user ID are skipped; each kept row becomes
                    // userId/state, e.g. 12/1.
                    if (dr[0] == DBNull.Value) continue;
                    ret.DataList.Add(Convert.ToInt32(dr[0]) + "/" + Convert.ToString(dr[1]));
                }
                ret.ResultCode = 200;
                ret.ResultMessage = "获取已登录用户成功";
            }
            catch (Exception ex)
            {
                ret.ResultCode = -200;
                ret.ResultMessage = ex.Message;
            }
            return ret;
        }
    }
}
