/*
 * Reads departments, patroller states and positions, and pending or finished case data from
 * workflow tables by building SQL text and running it through
 * Robot.DatabaseHelper.Instance.ExecuteDataTable. Each query has a short overload that takes
 * defaults from Utility.GetConfigValue and forwards them to a full overload with explicit
 * arguments. Methods report through statusCode and errMsg instead of throwing: 200 on success,
 * -1004 with a coded message when the query returns null or an error, and -1 when an exception is
 * caught. The result object is created first, so the returned value is never null. Comma-separated
 * ID arguments pass through ToIdList.
 */
using MapgisCity_WorkFlowForm.Code.Entity.Users;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MapgisCity_WorkFlowForm.Code.Module
{
    public class UserCaseManager
    {
        /// <summary>
        /// 根据用户ID获取机构信息，从配置文件获取有关权限信息
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="statusCode">服务返回code</param>
        /// <param name="errMsg">服务返回消息</param>
        /// <returns></returns>
        public List<DeptInfo> GetDept(int userID,out int statusCode,out string errMsg)
        {
            // Defaults when a config key is missing or blank: limit departments to the user's own,
            // allow the special code to unlock all departments, and use "1-1" as that code.
            bool isAll = false;
            bool enableSA = true;
            string saCode = "1-1";
            try
            {
                // GetConfigValue rereads the config file on every call, so each key here is read
                // twice; for each flag, any non-blank value other than "1" means false, e.g.
                // EnableSA set to "0" or "yes" turns it off.
                if (!string.IsNullOrWhiteSpace(Utility.GetConfigValue("EnableDeptSecurity")))
                {
                    isAll = Utility.GetConfigValue("EnableDeptSecurity") == "1";
                }
                if (!string.IsNullOrWhiteSpace(Utility.GetConfigValue("EnableSA")))
                {
                    enableSA = Utility.GetConfigValue("EnableSA") == "1";
                }
                if (!string.IsNullOrWhiteSpace(Utility.GetConfigValue("SACode")))
                {
                    saCode = Utility.GetConfigValue("SACode");
                }
            }
            catch (Exception)
            {
            }
            // The short overload adds no errors of its own, so statusCode and errMsg come only
            // from the full overload.
            return GetDept(userID, isAll, enableSA, saCode, out statusCode, out errMsg);
        }
        /// <summary>
        /// 根据用户ID获取机构信息
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="isAll">是否返回所有单位(1_返回所有,其他_根据用户ID进行判断返回单位)</param>
        /// <param name="enableSA">是否启用分局虚拟单位</param>
        /// <param name="saCode">分局虚拟单位编码</param>
        /// <param name="statusCode">服务返回code</param>
        /// <param name="errMsg">服务返回消息</param>
        /// <returns></returns>
        public List<DeptInfo> GetDept(int userID, bool isAll, bool enableSA, string saCode, out int statusCode, out string errMsg)
        {
            // Created before the try so every path returns a list; an exception partway through a
            // loop returns the rows added so far.
            List<DeptInfo> deptInfos = new List<DeptInfo>();
            try
            {
                string sql = "";
                // With isAll the user lookup is skipped, every FLOW_GROUPS row with 类型 = 1 is
                // returned, and userID, enableSA and saCode play no part.
                if (isAll)
                {
                    sql = "select 机构ID,名称,编码 from FLOW_GROUPS where 类型 = 1";
                    DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                    // A null table or any non-empty errMsg from the helper counts as failure;
                    // errMsg is then replaced by a fixed coded message, so the helper's own text
                    // is not passed on.
                    if (dt == null || errMsg != "")
                    {
                        statusCode = -1004;
                        errMsg = "EX11004:获取机构失败";
                        return deptInfos;
                    }
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DeptInfo deptInfo = new DeptInfo();
                        // A blank 机构ID (DBNull prints as "") keeps the constructor's DeptID of 0
                        // instead of letting Convert.ToInt32 throw.
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["机构ID"].ToString()))
                        {
                            deptInfo.DeptID = Convert.ToInt32(dt.Rows[i]["机构ID"]);
                        }
                        deptInfo.DeptName = dt.Rows[i]["名称"].ToString();
                        deptInfo.DeptCode = dt.Rows[i]["编码"].ToString();
                        deptInfos.Add(deptInfo);
                    }
                    statusCode = 200;
                    errMsg = "";
                    return deptInfos;
                }
                
                // A blank saCode passed in directly falls back to "1-1", the same default the
                // short overload uses.
                if (string.IsNullOrWhiteSpace(saCode))
                {
                    saCode = "1-1";
                }

                // Gets the codes of the type-1 groups the user is linked to through
                // FLOW_USER_ROLE; membership in several groups gives several rows.
                sql = "select t2.编码 from FLOW_USER_ROLE t1,FLOW_GROUPS t2 where t1.机构ID = t2.机构ID and t2.类型 = 1 and t1.用户ID = " + userID;
                DataTable userDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (userDt == null || errMsg != "")
                {
                    statusCode = -1004;
                    errMsg = "EX21004:获取机构失败";
                    return deptInfos;
                }
                // Cleared so the loop below can signal a match on the special code by setting it.
                sql = "";
                // Starts from an always-false condition so each code can be appended with "or"; a
                // user with no group rows ends with a query that matches nothing, giving an empty
                // list with status 200.
                string strWhere = " 1 = 0 ";
                for (int j = 0; j < userDt.Rows.Count; j++)
                {
                    // When enableSA is on and one of the user's codes equals saCode exactly, the
                    // all-groups query is chosen and the loop stops; conditions appended for
                    // earlier rows are then unused.
                    if (enableSA && userDt.Rows[j]["编码"].ToString() == saCode)
                    {
                        sql = "select 机构ID,名称,编码 from FLOW_GROUPS where 类型 = 1";
                        break;
                    }
                    // Each code becomes a prefix match, so the user gets their group and every
                    // group whose code starts with it: codes 1-2 and 1-3 give 1 = 0 or 编码 like
                    // '1-2%' or 编码 like '1-3%'.
                    strWhere = strWhere + " or 编码 like '" + userDt.Rows[j]["编码"].ToString() + "%' ";
                }
                // sql is still empty only when no special-code match happened, so the prefix
                // filter is used; this query has no 类型 condition.
                if (string.IsNullOrWhiteSpace(sql))
                {
                    sql = "select 机构ID,名称,编码 from FLOW_GROUPS where " + strWhere;
                }
                // userDt is reused for the department rows, because the membership rows are not
                // needed once the query is built.
                userDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (userDt == null || errMsg != "")
                {
                    statusCode = -1004;
                    errMsg = "EX31004:获取机构失败";
                    return deptInfos;
                }
                // Same row mapping as the isAll branch, with the same blank-ID guard.
                for (int k = 0; k < userDt.Rows.Count; k++)
                {
                    DeptInfo deptInfo = new DeptInfo();
                    if (!string.IsNullOrWhiteSpace(userDt.Rows[k]["机构ID"].ToString()))
                    {
                        deptInfo.DeptID = Convert.ToInt32(userDt.Rows[k]["机构ID"]);
                    }
                    deptInfo.DeptName = userDt.Rows[k]["名称"].ToString();
                    deptInfo.DeptCode = userDt.Rows[k]["编码"].ToString();
                    deptInfos.Add(deptInfo);
                }
                statusCode = 200;
                errMsg = "";
                return deptInfos;
            }
            catch (Exception)
            {
                // Any exception, including a failed ID conversion, gives -1 and a generic message,
                // and the list built so far is returned below.
                statusCode = -1;
                errMsg = "获取机构失败";
            }
            return deptInfos;
        }
        /// <summary>
        /// 根据用户ID与用户类型获取用户位置信息，从配置文件中获取
        /// </summary>
        /// <param name="userIDs">用户IDs, 用','隔开</param>
        /// <param name="userTypes">类型(1_在编巡防员，2_临时工，4_协管员)可以组合，用','隔开</param>
        /// <param name="statusCode">服务返回code</param>
        /// <param name="errMsg">服务返回消息</param>
        /// <returns></returns>
        public List<UserInfo> GetUserPosition( string userIDs,  string userTypes, out int statusCode, out string errMsg)
        {
            // Defaults: judge online state by GPS and use user type "2" when no config entry
            // applies.
            bool onlineByGPS = true;
            string usersType = "2";
            try
            {
                if (!string.IsNullOrWhiteSpace(Utility.GetConfigValue("OnlineByGPS")))
                {
                    onlineByGPS = Utility.GetConfigValue("OnlineByGPS") == "1";
                }
                // The caller's userTypes only builds the config key, e.g. "1,4" looks up
                // UserType_1,4; the value passed on is that entry or "2", never userTypes itself.
                if (!string.IsNullOrWhiteSpace(Utility.GetConfigValue("UserType_" + userTypes)))
                {
                    usersType = Utility.GetConfigValue("UserType_" + userTypes);
                }
            }
            catch (Exception)
            {
            }
            return GetUserPosition(userIDs, usersType, onlineByGPS, out statusCode, out errMsg);
        }
        /// <summary>
        /// 根据用户ID与用户类型获取用户位置信息
        /// </summary>
        /// <param name="userIDs">用户ID, 用','隔开</param>
        /// <param name="userTypes">类型(1_在编巡防员，2_临时工，4_协管员)可以组合，用','隔开</param>
        /// <param name="onlineByGPS">是否依据GPS状态判定用户状态(1_是,使用GPS判定，其他_依据数据库判定)</param>
        /// <param name="statusCode">服务返回code</param>
        /// <param name="errMsg">服务返回消息</param>
        /// <returns></returns>
        public List<UserInfo> GetUserPosition(string userIDs, string userTypes, bool onlineByGPS, out int statusCode, out string errMsg)
        {
            List<UserInfo> userInfos = new List<UserInfo>();
            try
            {
                // Joins users to a type-1 group, to their PATROLMAN row filtered on EXIST, and,
                // through left joins, to login line and position, so users lacking those rows
                // still appear with blanks. A user with several matching group or position rows
                // appears once per combination. The type list is reduced to its integer items
                // first, e.g. "1, 2,x" becomes 1,2.
                string sql = @"select t1.用户ID,t1.名称,t1.userimge,t3.机构ID,t4.STATE,t5.PATROLPOSITION,t6.LINE 
                from FLOW_USERS t1 left join USERLOGINFO t6 on t1.用户ID = t6.USERID
                ,FLOW_USER_ROLE t2,FLOW_GROUPS t3
                ,PATROLMAN t4 left join PATROLPOSITON t5 on t4.USERID = t5.PATROLERID 
                where t1.用户ID = t2.用户ID and t2.机构ID = t3.机构ID and t3.类型 = 1 
                and t1.用户ID = t4.USERID and t4.EXIST in (" + ToIdList(userTypes) + ")";
                // A blank userIDs adds no user filter, so every user of the listed types is
                // returned.
                if (!string.IsNullOrWhiteSpace(userIDs))
                {
                    sql = sql + " and t1.用户ID in (" + ToIdList(userIDs) + ")";
                }
                // Rows are always sorted by PATROLMAN.STATE descending, even when onlineByGPS is
                // false and the state later comes from LINE.
                sql = sql + " order by t4.STATE desc ";
                DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dt == null || errMsg != "")
                {
                    statusCode = -1004;
                    errMsg = "EX11004:获取用户信息失败";
                    return userInfos;
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Per-row try: a row whose ID or state cannot be converted is dropped silently
                    // and the others are still returned.
                    try
                    {
                        UserInfo info = new UserInfo();
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["用户ID"].ToString()))
                        {
                            info.UserID = Convert.ToInt32(dt.Rows[i]["用户ID"]);
                        }
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["机构ID"].ToString()))
                        {
                            info.UserDeptID = Convert.ToInt32(dt.Rows[i]["机构ID"]);
                        }
                        info.UserName = dt.Rows[i]["名称"].ToString();
                        // onlineByGPS reads PATROLMAN.STATE, otherwise USERLOGINFO.LINE; a blank
                        // value in either source leaves the state at 0.
                        if (onlineByGPS)
                        {
                            info.UserState = 0;
                            if (!string.IsNullOrWhiteSpace(dt.Rows[i]["STATE"].ToString()))
                            {
                                info.UserState = Convert.ToInt32(dt.Rows[i]["STATE"]);
                            }
                        }
                        else
                        {
                            info.UserState = 0;
                            if (!string.IsNullOrWhiteSpace(dt.Rows[i]["LINE"].ToString()))
                            {
                                info.UserState = Convert.ToInt32(dt.Rows[i]["LINE"]);
                            }
                        }
                        // Only state 1 is labelled 在线; 0, a blank source or any other number gives
                        // 离线.
                        if (info.UserState == 1)
                        {
                            info.StateName = "在线";
                        }
                        else
                        {
                            info.StateName = "离线";
                        }
                        // Image path and position are copied as raw text and are blank when the
                        // left joins found nothing.
                        info.UserImg = dt.Rows[i]["userimge"].ToString();
                        info.UserPosition = dt.Rows[i]["PATROLPOSITION"].ToString();
                        userInfos.Add(info);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Also reached when some rows were skipped, so 200 does not mean every row
                // converted.
                statusCode = 200;
                errMsg = "";
                return userInfos;
            }
            catch (Exception ex)
            {
                // Unlike GetDept, the exception's own message is returned here.
                statusCode = -1;
                errMsg = ex.Message;
            }
            return userInfos;
        }
        /// <summary>
        /// 获取用户的在办件数量
        /// </summary>
        /// <param name="userID">用户ID, 用','隔开</param>
        /// <param name="statusCode">服务返回code</param>
        /// <param name="errMsg">服务返回消息</param>
        /// <returns></returns>
        public List<UserCaseInfo> GetUserDoingCaseCount(string userID, out int statusCode, out string errMsg)
        {
            // Defaults are flow code "1003" and no activity filter; the config keys WeiXiu_Code
            // and MobileNode replace them when non-blank.
            string flowCode = "1003";
            string activeName = "";
            try
            {
                if (!string.IsNullOrWhiteSpace(Utility.GetConfigValue("WeiXiu_Code")))
                {
                    flowCode = Utility.GetConfigValue("WeiXiu_Code");
                }
                if (!string.IsNullOrWhiteSpace(Utility.GetConfigValue("MobileNode")))
                {
                    activeName = Utility.GetConfigValue("MobileNode");
                }
            }
            catch (Exception)
            {
            }
            // isFilter is false, so the flow codes act as an include list: only cases of those
            // flows are counted.
            return GetUserDoingCaseCount(userID, activeName, flowCode, false, out statusCode, out errMsg);
        }
        /// <summary>
        /// 获取用户的在办件数量
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="activeName">环节名称</param>
        /// <param name="isFilter">是否过滤掉后面参数指定的任务类型</param>
        /// <param name="flowCode">任务类型, 用','隔开</param>
        /// <param name="statusCode">服务返回code</param>
        /// <param name="errMsg">服务返回消息</param>
        /// <returns></returns>
        public List<UserCaseInfo> GetUserDoingCaseCount(string userID, string activeName, string flowCode,bool isFilter, out int statusCode, out string errMsg)
        {
            List<UserCaseInfo> caseInfos = new List<UserCaseInfo>();
            try
            {
                // Counts cases in FLOWDOINGCASE per handler for flows whose 流程状态 is 1; the
                // optional filters below are appended before the group by.
                string sql = @"select COUNT(t1.承办人ID) num,t1.承办人ID from FLOWDOINGCASE t1,FLOWCTRLTBL t2 
                    where t1.流程ID = t2.流程ID and t2.流程状态 = 1 ";
                if (!string.IsNullOrWhiteSpace(userID))
                {
                    // Handler IDs go through ToIdList, so items that are not integers are dropped.
                    sql = sql + " and t1.承办人ID in (" + ToIdList(userID) + ") ";
                }
                if (!string.IsNullOrWhiteSpace(activeName))
                {
                    // Quotes are doubled before commas are turned into ',' so the quotes this adds
                    // stay delimiters: A,B'C gives in ('A','B''C'); in the other order the new
                    // quotes would be doubled too.
                    sql = sql + " and t1.活动名称 in ('" + activeName.Replace("'", "''").Replace(",", "','") + "') ";
                }
                if (!string.IsNullOrWhiteSpace(flowCode))
                {
                    // isFilter turns the list into an exclusion, so not in counts every other flow
                    // code.
                    if (isFilter)
                    {
                        sql = sql + " and t2.流程编码 not in ('" + flowCode.Replace("'", "''").Replace(",", "','") + "')";
                    }
                    else
                    {
                        sql = sql + " and t2.流程编码 in ('" + flowCode.Replace("'", "''").Replace(",", "','") + "')";
                    }
                }
                // Grouping means a handler with no matching cases yields no row and so no entry in
                // the result.
                sql = sql + " group by t1.承办人ID";
                DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dt == null || errMsg != "")
                {
                    statusCode = -1004;
                    errMsg = "EX11004:获取用户在办案件数量失败";
                    return caseInfos;
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                        // Each entry holds the handler ID and one count in CaseCount; a row that
                        // fails conversion is skipped.
                        UserCaseInfo info = new UserCaseInfo();
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["承办人ID"].ToString()))
                        {
                            info.UserID = Convert.ToInt32(dt.Rows[i]["承办人ID"]);
                        }
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["num"].ToString()))
                        {
                            info.CaseCount.Add(Convert.ToInt32(dt.Rows[i]["num"]));
                        }
                        caseInfos.Add(info);
                    }
                    catch (Exception)
                    {
                    }
                }
                statusCode = 200;
                errMsg = "";
                return caseInfos;
            }
            catch (Exception ex)
            {
                statusCode = -1;
                errMsg = ex.Message;
            }
            return caseInfos;
        }
        /// <summary>
        /// 获取用户的在办件列表
        /// </summary>
        /// <param name="userID">用户ID, 用','隔开</param>
        /// <param name="flowCode">任务类型, 用','隔开</param>
        /// <param name="isFilter">是否过滤掉后面参数指定的任务类型</param>
        /// <param name="statusCode">服务返回code</param>
        /// <param name="errMsg">服务返回消息</param>
        /// <returns></returns>
        public UserCaseInfo GetUserDoingCaseList(string userID, string flowCode, bool isFilter, out int statusCode, out string errMsg)
        {
            UserCaseInfo caseInfo = new UserCaseInfo();
            // A blank user is rejected before any query, with -3001.
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = -3001;
                errMsg = "EX13001:不明确的用户";
                return caseInfo;
            }
            int id = 0;
            // Only one integer is accepted; a comma-separated list fails TryParse and returns
            // -5001.
            if (!int.TryParse(userID,out id))
            {
                statusCode = -5001;
                errMsg = "EX35001:不合法的用户";
                return caseInfo;
            }
            try
            {
                // userID has passed int.TryParse, so the text spliced in is an integer with at
                // most a sign and surrounding spaces; every FLOWDOINGCASE column is returned for
                // active flows.
                string sql = @"select t1.* 
                    from FLOWDOINGCASE t1,FLOWCTRLTBL t2 
                    where t1.流程ID = t2.流程ID and t2.流程状态 = 1 and t1.承办人ID = " + userID;
                // Same include or exclude flow-code filter as GetUserDoingCaseCount, with the same
                // quote handling.
                if (!string.IsNullOrWhiteSpace(flowCode))
                {
                    if (isFilter)
                    {
                        sql = sql + " and t2.流程编码 not in ('" + flowCode.Replace("'", "''").Replace(",", "','") + "')";
                    }
                    else
                    {
                        sql = sql + " and t2.流程编码 in ('" + flowCode.Replace("'", "''").Replace(",", "','") + "')";
                    }
                }
                DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dt == null || errMsg != "")
                {
                    statusCode = -1004;
                    errMsg = "EX21004:获取用户案件列表失败";
                    return caseInfo;
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Dictionary<string, string> caseDic = new Dictionary<string, string>();
                    // Every column is copied by name, so each dictionary mirrors the table layout;
                    // DBNull becomes "" through ToString.
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        caseDic.Add(dt.Columns[j].ColumnName, dt.Rows[i][j].ToString());
                    }
                    caseInfo.CaseList.Add(caseDic);
                }
                // UserID is set only on success, so every error return leaves it at 0.
                caseInfo.UserID = id;
                statusCode = 200;
                errMsg = "";
                return caseInfo;
            }
            catch (Exception ex)
            {
                statusCode = -1;
                errMsg = ex.Message;
            }
            return caseInfo;
        }
        /// <summary>
        /// 获取用户的当日办件列表
        /// </summary>
        /// <param name="userID">用户ID, 用','隔开</param>
        /// <param name="flowCode">任务类型, 用','隔开</param>
        /// <param name="isFilter">是否过滤掉后面参数指定的任务类型</param>
        /// <param name="statusCode">服务返回code</param>
        /// <param name="errMsg">服务返回消息</param>
        /// <returns></returns>
        public UserCaseInfo GetUserDoneCaseList(string userID, string flowCode, bool isFilter, out int statusCode, out string errMsg)
        {
            UserCaseInfo caseInfo = new UserCaseInfo();
            // Same user checks and codes as GetUserDoingCaseList.
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = -3001;
                errMsg = "EX13001:不明确的用户";
                return caseInfo;
            }
            int id = 0;
            if (!int.TryParse(userID, out id))
            {
                statusCode = -5001;
                errMsg = "EX35001:不合法的用户";
                return caseInfo;
            }
            try
            {
                // Reads the handler's records from LANDFLOWGLOB with flow and node names, for
                // active flows where 历史标志 is 1 or 现状标志 is 0.
                string sql = @"select t1.*,t2.流程名称,t3.节点名称 
                    from LANDFLOWGLOB t1,FLOWCTRLTBL t2,FLOWNODE t3 
                    where t1.流程ID = t2.流程ID and t2.流程状态 = 1 and t1.活动ID = t3.活动ID 
                    and (t1.历史标志 = 1 or t1.现状标志 = 0) and t1.承办人ID = " + userID;
                if (!string.IsNullOrWhiteSpace(flowCode))
                {
                    if (isFilter)
                    {
                        sql = sql + " and t2.流程编码 not in ('" + flowCode.Replace("'", "''").Replace(",", "','") + "')";
                    }
                    else
                    {
                        sql = sql + " and t2.流程编码 in ('" + flowCode.Replace("'", "''").Replace(",", "','") + "')";
                    }
                }
                // Formatting to yyyy-MM-dd and parsing back drops the time of day, so at 15:30 the
                // window runs from today 00:00 up to tomorrow 00:00.
                DateTime nowDate = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd"));
                DateTime tomorrowDate = Convert.ToDateTime(DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"));
                // Each bound is the text Oper.ConvertDate returns for that date; the range
                // includes its start and excludes its end, so a record finished exactly at
                // midnight counts for the day that begins then.
                sql = sql + " and t1.办结时间 >= " + Robot.DatabaseHelper.Instance.Oper.ConvertDate(nowDate);
                sql = sql + " and t1.办结时间 < " + Robot.DatabaseHelper.Instance.Oper.ConvertDate(tomorrowDate);
                DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dt == null || errMsg != "")
                {
                    statusCode = -1004;
                    errMsg = "EX21004:获取用户案件列表失败";
                    return caseInfo;
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Dictionary<string, string> caseDic = new Dictionary<string, string>();
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        // Same row-to-dictionary copy as GetUserDoingCaseList; the joined 流程名称 and
                        // 节点名称 arrive as extra keys.
                        caseDic.Add(dt.Columns[j].ColumnName, dt.Rows[i][j].ToString());
                    }
                    caseInfo.CaseList.Add(caseDic);
                }
                caseInfo.UserID = id;
                statusCode = 200;
                errMsg = "";
                return caseInfo;
            }
            catch (Exception ex)
            {
                statusCode = -1;
                errMsg = ex.Message;
            }
            return caseInfo;
        }
        /// <summary>
        /// 只保留以','隔开的整数项
        /// </summary>
        private static string ToIdList(string ids)
        {
            // Blank input is returned unchanged rather than as an empty string, so null stays
            // null.
            if (string.IsNullOrWhiteSpace(ids))
            {
                return ids;
            }
            List<string> parts = new List<string>();
            foreach (string part in ids.Split(','))
            {
                int value;
                // Items are trimmed and parsed, and the parsed value is written back: " 07, x,3"
                // becomes "7,3"; if no item parses, the result is an empty string.
                if (int.TryParse(part.Trim(), out value))
                {
                    parts.Add(value.ToString());
                }
            }
            return string.Join(",", parts);
        }
    }
}
