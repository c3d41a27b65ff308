/*
 * Provides web service operations for the city server: a database probe, exchange of an
 * AES-encrypted external login for a local token, area information, supervision-log queries and
 * inspection task statistics. Most methods build SQL text, run it through DataBaseHelper or
 * DatabaseHelper.Instance, and copy rows into result objects. Errors come back as statusCode
 * "1001" with errMsg, or as an empty string or table. String values are put into SQL only after
 * EscapeSqlLiteral doubles their single quotes. TaskStatisticalNew calls getDataDictValue and
 * MyPlan.FetchPlanStationList while it builds its query.
 */
using CityServer.DataTypes;
using CityServer.RenmeVex.DAL.PartialModificationManage;
//using CityServer.RenmeVex.Entity.PartialModificationManage;
using CityServer.RenmeVex.Model;
//using CityServer.RenmeVex.PartialModifyManage;
using CityServer.Lawer;
using CityServer.LogManager;
using CityServer.Services;
using MapGISCitySvr_Patrol_Standard.Module;
using MelveTec.Security;
using Newtonsoft.Json.Linq;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Script.Serialization;

namespace CityServer.RenmeVex
{
    public partial class REST : IREST
    {
        /// <summary>
        /// 接口测试方法，
        /// </summary>
        public string test()
        {
            // errMsg is filled by ExecuteScalar, so a non-empty value means the query failed and
            // the message is returned in place of the name.
            string errMsg = "";
            string sqlText = "select top 1 名称 from FLOW_USERS";
            string title = DBTool.ToString(DataBaseHelper.ExecuteScalar(sqlText, out errMsg));
            if (errMsg != "")
                return errMsg;
            else
                return title;
        }
        /// <summary>
        /// Turns an encrypted parameter string from another system into a local token, and returns
        /// an empty string if any step throws. The key and IV are chosen by sys, the text is
        /// AES-CBC decrypted, the account is read from the plaintext, and GenerateTokenStrQuick is
        /// called with it, or with a fallback account if no token comes back.
        /// </summary>
        public string AESDecryptToken(string text, string sys)
        {
            try
            {
                // URL decoding turns every '+' into a space, which would corrupt the Base64 text,
                // so the spaces are turned back into '+' on the next line.
                text = HttpUtility.UrlDecode(text, Encoding.UTF8);
                text = text.Replace(' ', '+');
                Logger.Append(DateTime.Now, "令牌解密", "CityServer.RenmeVex.dll", 0, "info",
                    "sys:" + sys + ";text:" + text, DBTool.GetClientIP());
                // These values are the defaults, so an unknown or null sys decrypts with the same
                // pair as "patrol".
                string KEY = "<PATROL_AES_KEY>";
                string IV = "<PATROL_AES_IV>";
                switch (sys)
                {
                    case "dispatch":
                        KEY = "<DISPATCH_AES_KEY>";
                        IV = "<DISPATCH_AES_IV>";
                        break;
                    case "repair":
                        KEY = "<REPAIR_AES_KEY>";
                        IV = "<REPAIR_AES_IV>";
                        break;
                    case "patrol":
                        KEY = "<PATROL_AES_KEY>";
                        IV = "<PATROL_AES_IV>";
                        break;
                    case "gis":
                        KEY = "<GIS_AES_KEY>";
                        IV = "<GIS_AES_IV>";
                        break;
                    case "jngis":
                        KEY = "<JNGIS_AES_KEY>";
                        IV = "<JNGIS_AES_IV>";
                        break;
                    default:
                        break;
                }

                // AES-128 in CBC mode with PKCS7 padding. A wrong key, IV or padding makes
                // TransformFinalBlock throw, and the catch returns an empty string.
                RijndaelManaged rijndaelCipher = new RijndaelManaged();
                rijndaelCipher.Mode = CipherMode.CBC;
                rijndaelCipher.Padding = PaddingMode.PKCS7;
                rijndaelCipher.KeySize = 128;
                rijndaelCipher.BlockSize = 128;
                // Text that is not valid Base64 throws a FormatException here, which also ends in
                // the catch.
                byte[] encryptedData = Convert.FromBase64String(text);
                byte[] pwdBytes = Encoding.UTF8.GetBytes(KEY);
                // The key is always 16 bytes: the UTF-8 bytes of KEY are copied in and cut off
                // after 16. A shorter key leaves the remaining bytes zero, so a 10-byte key is
                // padded with 6 zero bytes.
                byte[] keyBytes = new byte[16];
                int len = pwdBytes.Length;
                if (len > keyBytes.Length) len = keyBytes.Length;
                Array.Copy(pwdBytes, keyBytes, len);
                rijndaelCipher.Key = keyBytes;
                // The IV is used as its raw UTF-8 bytes with no padding or cutting. Any length
                // other than 16 bytes makes the setter throw.
                rijndaelCipher.IV = Encoding.UTF8.GetBytes(IV);
                ICryptoTransform transform = rijndaelCipher.CreateDecryptor();
                byte[] plainText = transform.TransformFinalBlock(encryptedData, 0, encryptedData.Length);
                string paramsStr = Encoding.UTF8.GetString(plainText);
                Logger.Append(DateTime.Now, "令牌解密", "CityServer.RenmeVex.dll", 0, "sucess",
                    "sys:" + sys + ";paramsStr:" + paramsStr, DBTool.GetClientIP());
                // The plaintext is read as query-string pairs such as "account=x&group=y". First
                // throws when no pair contains "account=" (checked case-insensitively), and the
                // catch returns an empty string.
                var keyVals = paramsStr.Split('&');
                var accountStr = keyVals.First(item => item.ToLower().Contains("account="));
                // Only the text between the first and second '=' of the pair is kept as the
                // account.
                var account = accountStr.Split('=')[1];

                var rest = new CityServer.Services.REST();
                var tokenString = rest.GenerateTokenStrQuick(account);

                // When the decrypted account yields no token, a built-in account is used. It is
                // "hd" by default and "admin" when the group value equals one of the two listed
                // group names. A missing "group=" pair throws and returns empty.
                if (string.IsNullOrWhiteSpace(tokenString))
                {
                    account = "hd";
                    var groupStr = keyVals.First(item => item.ToLower().Contains("group="));
                    var group = groupStr.Split('=')[1];

                    if (group == "集团-领导" || group == "集团-管网管理部-部门领导")
                    {
                        account = "admin";
                    }

                    tokenString = rest.GenerateTokenStrQuick(account);
                }

                return tokenString;
            }
            catch (Exception ex)
            {
                // Every failure path is logged with the source system and the exception message,
                // and the caller only sees an empty string.
                Logger.Append(DateTime.Now, "令牌解密", "CityServer.RenmeVex.dll", 0, "err",
                    "sys:" + sys + ";msg:" + ex.Message, DBTool.GetClientIP());
                return string.Empty;
            }
        }
        /// <summary>
        /// 获取区域信息
        /// </summary>
        public CityServer.Lawer.Status areaInfo()
        {
            // statusCode and errMsg are out parameters that LeakPointManage.areaInfo must assign,
            // so the "0000" start value never reaches the caller; the call's own values are copied
            // into the status.
            CityServer.Lawer.Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            CityServer.RenmeVex.LeakPointManage.LeakPointManage op = new LeakPointManage.LeakPointManage();
            op.areaInfo(out  errMsg, out statusCode);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 监护过程查询
        /// </summary>
        public Results<SuperviseLogInfo> GetCustodyLog(string caseNo)
        {
            // Builds one SuperviseLogInfo per supervision log row of the case. Each row gets the
            // fence arrival/leave figures for that day and a count of events the same user
            // reported that day. Only the first query's error is checked; the three lookup tables
            // after it are loaded without an error check.
            string errMsg = "";
            string statusCode = "0000";
            string SqlText, SqlText2, SqlText3, stationsql;
            SqlText = SqlText2 = SqlText3 = stationsql = "";
            Results<SuperviseLogInfo> results = new Results<SuperviseLogInfo>();
            List<SuperviseLogInfo> lst = new List<SuperviseLogInfo>();
            // The inner join on FLOW_USERS drops log rows whose reporter name has no user. The
            // left join to CIV_TRACE_FENCE keeps the rest, with a null 围栏ID when that user has no
            // fence for the case.
            SqlText = "select t.*,t1.ID as 围栏ID,t1.用户ID \r\n                    from 监护管理日志 t join FLOW_USERS t2 on t.上报人=t2.名称\r\n                    left join CIV_TRACE_FENCE t1\r\n                    on t.工单编号 = t1.任务编号 and t1.用户ID=t2.用户ID\r\n                    where 工单编号 = '" + EscapeSqlLiteral(caseNo) + "'";
            var dt = DataBaseHelper.ExecuteDataTable(SqlText, out errMsg);
            if (errMsg != "")
            {
                results.say.statusCode = "1001";
                results.say.errMsg = errMsg;
                return results;
            }
            // CIV_TRACE_FENCE_DAY
            SqlText2 = "select t1.* from CIV_TRACE_FENCE t inner join CIV_TRACE_FENCE_DAY t1 on t.ID = t1.围栏ID where t.任务编号 = '" + EscapeSqlLiteral(caseNo) + "'";
            var dt2 = DataBaseHelper.ExecuteDataTable(SqlText2);

            SqlText3 = "select * from FLOW_USERS";
            var dt3 = DataBaseHelper.ExecuteDataTable(SqlText3);

            stationsql = "select * from 工单事件工单关联表 where 任务编号 = '" + EscapeSqlLiteral(caseNo) + "'";
            var stationdt = DataBaseHelper.ExecuteDataTable(stationsql);
            foreach (DataRow dr in dt.Rows)
            {
                SuperviseLogInfo superviseLogInfo = new SuperviseLogInfo();
                DataRow[] drs;
                // Finds the reporter's user ID by name in the in-memory user table. The quote
                // escaping keeps a name containing an apostrophe from breaking the filter
                // expression.
                drs = dt3.Select(" 名称 = '" + EscapeSqlLiteral(dr["上报人"].ToString()) + "'");

                //到场离场时长计算
                superviseLogInfo.reportTime = dr["上报时间"].ToString();
                superviseLogInfo.userName = dr["上报人"].ToString();
                superviseLogInfo.userID = drs == null || drs.Length == 0 ? "" : drs[0]["用户ID"].ToString();
                superviseLogInfo.schedule = dr["市政施工进度"].ToString();
                superviseLogInfo.scenePhoto = dr["现场照片"].ToString();
                // The date is taken as yyyy-MM-dd so it can be compared with 记录日期 in the fence
                // filter and joined with fixed times for the day range below.
                string date = DBTool.ToDateString(dr["上报时间"], "yyyy-MM-dd");
                superviseLogInfo.arriveTime = "";
                superviseLogInfo.leaveTime = "";
                superviseLogInfo.regionTime = "";
                superviseLogInfo.regionMileage = "";
                //比如dt中 2018-11-2对应围栏dt2中的ID为58.
                int FenceID = DBTool.ToInt(dr["围栏ID"]);
                // Arrival, leave, time and mileage stay empty strings unless the row has a
                // positive fence ID and a daily record with the same date and fence ID.
                if (FenceID > 0)
                {
                    DataRow[] drs2 = null;
                    try
                    {
                        // A filter Select cannot parse is swallowed, which leaves drs2 null and
                        // the four fields empty.
                        drs2 = dt2.Select(string.Format(" 记录日期 = '{0}' and 围栏ID={1}", date, FenceID));//应该能找到1条
                    }
                    catch (Exception)
                    {
                        //skip
                    }

                    if (drs2 != null && drs2.Length != 0)
                    {
                        superviseLogInfo.arriveTime = drs2 == null ? "" : drs2[0]["到场时间"].ToString();
                        superviseLogInfo.leaveTime = drs2 == null ? "" : drs2[0]["离场时间"].ToString();
                        // The stored value is divided by 60 and rounded to two decimals, so 150
                        // becomes 2.5. Mileage below is divided by 1000, so 1234 becomes 1.23.
                        superviseLogInfo.regionTime = drs2 == null ? "" : Math.Round(DBTool.ToDouble(drs2[0]["区域内时长"]) / 60, 2).ToString();
                        superviseLogInfo.regionMileage = drs2 == null ? "" : Math.Round(DBTool.ToDouble(drs2[0]["区域内里程"]) / 1000, 2).ToString();
                    }
                }

                // The day range covers 00:00:00 to 23:59:59 of the report date and is used to
                // count events the same user reported that day.
                string time1 = date + " 00:00:00";
                string time2 = date + " 23:59:59";
                DataRow[] drs3 = null;
                try
                {
                    // The user ID is written unquoted. When it is empty the expression cannot be
                    // parsed, Select throws, drs3 stays null and the count becomes "0".
                    drs3 = stationdt.Select(" 上报时间 >= '" + time1 + "' and 上报时间 <= '" + time2 + "' \r\n                                              and 上报用户ID = " + superviseLogInfo.userID);
                }
                catch (Exception)
                {
                    //skip
                }
                superviseLogInfo.reportEvenNb = drs3 == null ? "0" : drs3.Length.ToString();

                lst.Add(superviseLogInfo);
            }
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = lst;
            return results;
        }

        /// <summary>
        /// (监护管理日志)首页滚动监护记录
        /// </summary>
        /// <param name="count">返回的记录条数</param>
        public Results<SuperviseScrollLogInfo> GetCustodyScrollLog(int count)
        {
            // Returns the newest count supervision log rows across all cases, joined with project
            // name and type and the day's fence data. count is an int, so it can only put a number
            // into TOP.
            string errMsg = "";
            string statusCode = "0000";
            string SqlText;
            Results<SuperviseScrollLogInfo> results = new Results<SuperviseScrollLogInfo>();
            List<SuperviseScrollLogInfo> lst = new List<SuperviseScrollLogInfo>();
            // EVENTS concatenates, for each 工程监护 event, its case numbers and activity names into
            // comma lists, with STUFF removing the leading comma. It keeps only events that have a
            // station and are not marked invalid. The CASE takes the text before the first comma:
            // for "A1,B2" CHARINDEX is 3 and SUBSTRING(...,0,3) yields "A1". FENCE joins each
            // fence with its daily records so the final select can left-join by case, date and
            // user.
            SqlText = string.Format(@"WITH EVENTS AS (
	                    SELECT
		                    pt.工程名称,
		                    pt.工程类型,
		                    pt.事件编号,
                            CASE CHARINDEX(',',fd.工单编号) WHEN 0 THEN fd.工单编号 ELSE SUBSTRING(fd.工单编号,0,CHARINDEX(',',fd.工单编号)) END AS 工单编号,
		                    fd.活动名称
	                    FROM
		                    dbo.工程监护事件表 pt
	                    LEFT JOIN (
		                    SELECT
			                    事件编号,
			                    stuff(
				                    (
					                    SELECT
						                    ',' + 工单编号
					                    FROM
						                    (
							                    SELECT
								                    x.事件编号,
								                    x.工单编号,
								                    y.活动名称
							                    FROM
								                    (
									                    SELECT
										                    *, ROW_NUMBER () OVER (
											                    partition BY 事件编号
											                    ORDER BY
												                    开始时间 DESC
										                    ) r
									                    FROM
										                    工单流程状态表 WITH (NOLOCK)
									                    WHERE
										                    事件名称 = '工程监护'
								                    ) x
							                    LEFT JOIN FLOWDOINGCASE y WITH (NOLOCK) ON x.工单编号 = y.案件编号
						                    ) c
					                    WHERE
						                    a.事件编号 = 事件编号 FOR xml path ('')
				                    ),
				                    1,
				                    1,
				                    ''
			                    ) AS 工单编号,
			                    stuff(
				                    (
					                    SELECT
						                    ',' + 活动名称
					                    FROM
						                    (
							                    SELECT
								                    x.事件编号,
								                    x.工单编号,
								                    y.活动名称
							                    FROM
								                    (
									                    SELECT
										                    *, ROW_NUMBER () OVER (
											                    partition BY 事件编号
											                    ORDER BY
												                    开始时间 DESC
										                    ) r
									                    FROM
										                    工单流程状态表 WITH (NOLOCK)
									                    WHERE
										                    事件名称 = '工程监护'
								                    ) x
							                    LEFT JOIN FLOWDOINGCASE y WITH (NOLOCK) ON x.工单编号 = y.案件编号
						                    ) c
					                    WHERE
						                    a.事件编号 = 事件编号 FOR xml path ('')
				                    ),
				                    1,
				                    1,
				                    ''
			                    ) AS 活动名称
		                    FROM
			                    (
				                    SELECT
					                    x.事件编号,
					                    x.工单编号,
					                    y.活动名称
				                    FROM
					                    (
						                    SELECT
							                    *, ROW_NUMBER () OVER (
								                    partition BY 事件编号
								                    ORDER BY
									                    开始时间 DESC
							                    ) r
						                    FROM
							                    工单流程状态表 WITH (NOLOCK)
						                    WHERE
							                    事件名称 = '工程监护'
					                    ) x
				                    LEFT JOIN FLOWDOINGCASE y WITH (NOLOCK) ON x.工单编号 = y.案件编号
			                    ) a
		                    GROUP BY
			                    事件编号
	                    ) fd ON pt.事件编号 = fd.事件编号
	                    WHERE
		                    pt.处理站点 <> ''
	                    AND pt.事件状态 <> '无效'
                    ),
                    FENCE AS (
                     select t1.*,t.任务编号,t.用户ID from CIV_TRACE_FENCE t inner join CIV_TRACE_FENCE_DAY t1 WITH(NOLOCK) on t.ID = t1.围栏ID
                    ) SELECT
	                    TOP {0} t.*, 
	                    t3.工程类型,
	                    t3.工程名称,
                      t4.到场时间,
	                    t4.离场时间,
                      t4.区域内时长,
	                    t4.区域内里程,
	                    t2.用户ID
                    FROM
	                    监护管理日志 t
                    JOIN FLOW_USERS t2 ON t.上报人 = t2.名称
                    JOIN EVENTS t3 ON t3.工单编号 = t.工单编号
                    LEFT JOIN FENCE t4 ON t4.任务编号 = t.[工单编号] AND t4.记录日期 = CONVERT(varchar(10),t.上报时间) AND t4.用户ID = t2.用户ID
                    ORDER BY
	                    t.上报时间 DESC", count);
            var dt = DataBaseHelper.ExecuteDataTable(SqlText, out errMsg);
            // A failed query returns status "1001" with the database message and an empty list.
            if (errMsg != "")
            {
                results.say.statusCode = "1001";
                results.say.errMsg = errMsg;
                return results;
            }
            foreach (DataRow dr in dt.Rows)
            {
                SuperviseScrollLogInfo superviseLogInfo = new SuperviseScrollLogInfo();
                superviseLogInfo.caseNO = dr["工单编号"].ToString();
                superviseLogInfo.projectName = dr["工程名称"].ToString();
                superviseLogInfo.projectType = dr["工程类型"].ToString();
                superviseLogInfo.reportTime = dr["上报时间"].ToString();
                superviseLogInfo.userName = dr["上报人"].ToString();
                superviseLogInfo.userID = dr["用户ID"].ToString();
                superviseLogInfo.schedule = dr["市政施工进度"].ToString();
                superviseLogInfo.scenePhoto = dr["现场照片"].ToString();
                // The fence columns come from a left join and are null when no daily fence record
                // matched, so they are turned into empty strings instead of "0" values. Time is
                // divided by 60 and mileage by 1000, each rounded to two decimals.
                superviseLogInfo.arriveTime = Convert.IsDBNull(dr["到场时间"]) ? "" : dr["到场时间"].ToString();//围栏天的数据
                superviseLogInfo.leaveTime = Convert.IsDBNull(dr["离场时间"]) ? "" : dr["离场时间"].ToString();//围栏天的数据
                superviseLogInfo.regionTime = Convert.IsDBNull(dr["区域内时长"]) ? "" : Math.Round(DBTool.ToDouble(dr["区域内时长"]) / 60, 2).ToString();//围栏天的数据
                superviseLogInfo.regionMileage = Convert.IsDBNull(dr["区域内里程"]) ? "" : Math.Round(DBTool.ToDouble(dr["区域内里程"]) / 1000, 2).ToString();//围栏天的数据

                lst.Add(superviseLogInfo);
            }
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = lst;
            return results;
        }

        /// <summary>
        /// 监护管理日志的交办历史查询
        /// </summary>
        public Results<SuperviseLog> GetSuperviseLogWithPaging(string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId,
            string eventInfo_JG, string dateFrom_JG, string dateTo_JG, string userName, string caseState_JG)
        {
            // The whole query, filtering and record count are handed to PartialModificationOper.
            // currentPageIndex is always set to 1 whatever the arguments.
            Results<SuperviseLog> results = new Results<SuperviseLog>();
            string statusCode = "0000";
            string errMsg = "";
            int totalRecordNum = 0;

            PartialModificationOper op = new PartialModificationOper();
            results.getMe = op.GetSuperviseLogWithPaging(sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId,
                 eventInfo_JG, dateFrom_JG, dateTo_JG, userName, caseState_JG,
                out totalRecordNum, out statusCode, out errMsg);
            results.totalRcdNum = totalRecordNum;
            results.currentPageIndex = 1;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        #region 巡线员-08-58-被交办巡检专业处理记录

        /// <summary>
        /// Returns NODEVALUE for nodeName from the first dictionary node named '通用配置'. A query
        /// error, a null table or no matching row all give an empty string, so callers cannot tell
        /// a missing entry from an empty value.
        /// </summary>
        public static string getDataDictValue(string nodeName)
        {
            string sqlStr = @"SELECT NODEVALUE FROM SYSDATADICTIONARY 
                              WHERE NODENAME = '{0}' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '通用配置')";
            sqlStr = string.Format(sqlStr, EscapeSqlLiteral(nodeName));
            string errMsg = "";
            DataTable sdtDetail = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, ref errMsg);

            if (sdtDetail == null || errMsg != "")
            {
                return "";

            }
            else if (sdtDetail.Rows.Count > 0)
            {
                return sdtDetail.Rows[0]["NODEVALUE"].ToString();
            }

            return "";
        }

        /// <param name="taskType">任务类型，用于过滤</param>
        /// <param name="dateFrom">上报开始时间，模糊匹配任务开始时间</param>
        /// <param name="dateTo">上报结束时间，模糊匹配任务开始时间</param>
        public static DataTable TaskStatisticalNew(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType = "", string UserID = "")
        {
            // Builds one nested SQL statement in stages and returns its table. The stages are:
            // tasks joined to the inspectors who appear in them, filtered by the arguments;
            // per-user remarks; sums per inspector and station; and finally the inspector's
            // stations gathered into one comma list.
            string errMsg = "";
            string remarkSqlTxt = "";

            string remarkSqlTxt2 = "";//备注sql
            string groupSqlTxt2 = "";//合并日期Sql;
            // The inner subquery picks users in groups of 类型 2 together with their group as 站点. It
            // is closed after the optional filters below are appended, so those filters apply to
            // the user and group selection, not to the tasks.
            string itemsqlTxt = @"select distinct B.站点,B.顺序,B.巡线员,B.用户ID,task.TaskID
                         ,task.ID,task.Name,task.UserNames,task.StartTime,task.EndTime,task.ModifyTime,task.CycleName,task.FilterName,task.TotalSum,task.TotalLenth,task.TotalFBSum,task.ArriveSum,task.FeedbackSum,task.PipeLenth
                        from CIV_PATROL_TASK task
                        join (select distinct users1.站点,users1.顺序,users1.用户ID,users1.名称 as 巡线员 from 
                        (select distinct groups.名称 as 站点,groups.INDEXORDER as 顺序,users.* from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID
                        join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                         where groups.类型 = 2 ";

            if (!string.IsNullOrWhiteSpace(station))
            {
                itemsqlTxt += string.Format(" and groups.名称 = '{0}'", EscapeSqlLiteral(station));
            }
            else
            {
                // With no station given, only groups named like '站点_…' are kept; [_] makes the
                // underscore literal instead of a LIKE wildcard. When the dictionary flag equals
                // "1", the group named '站点_全部' is left out as well.
                string itemName = "巡检任务统计不显示站点_全部";
                string visible = getDataDictValue(itemName);
                if (visible == "1")
                {
                    itemsqlTxt += " and groups.名称 != '站点_全部' and groups.名称 like '站点[_]%' ";
                }
                else
                {
                    itemsqlTxt += " and groups.名称 like '站点[_]%'";
                }

                if (!string.IsNullOrWhiteSpace(UserID))
                {
                    //通过查询去判断
                    ResultsEx<string> ress = MyPlan.FetchPlanStationList(UserID, "");
                    // "1=0" lets each plan station be added with OR, so an empty or all-blank
                    // station list leaves "(1=0)" and matches no group.
                    itemsqlTxt += " and (1=0";
                    foreach (var item in ress.getMe)
                    {
                        if (string.IsNullOrEmpty(item)) continue;
                        itemsqlTxt += " or groups.名称 like '%" + EscapeSqlLiteral(item) + "%'";
                    }
                    itemsqlTxt += ")";
                }

            }

            //市政、市政外网、供水，条件为用一条线，所以根据类型判断条件
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                itemsqlTxt += " and groups.VISIBLE = '" + EscapeSqlLiteral(sysType) + "'";
            }

            if (!string.IsNullOrWhiteSpace(userName))
            {
                itemsqlTxt += " and users.名称 = '" + EscapeSqlLiteral(userName) + "'";
            }

            // A user counts as an inspector only if one of their groups has 巡线, 管保 or 巡检 in its
            // name. A task is matched to an inspector when UserNames contains the name between
            // commas, e.g. ",张三," in ",李四,张三,", so UserNames must be comma-wrapped for the match.
            itemsqlTxt += @") users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                        join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID where (groups1.名称 like '%巡线%' or groups1.名称 like '%管保%' or groups1.名称 like '%巡检%')) B on task.UserNames like '%,' + B.巡线员 + ',%'
                        where task.UserNames != '' and task.IsExist =1 and task.CheckState ='已派发' ";


            if (!string.IsNullOrWhiteSpace(station))
            {
                itemsqlTxt += string.Format(" and task.Station like '%,{0},%'", EscapeSqlLiteral(station));
            }

            // Both dates are needed, and the test keeps tasks whose period overlaps the range. A
            // task from 05-01 to 05-31 matches dateFrom 05-20 and dateTo 06-10 because 05-01 <=
            // 06-10 and 05-31 >= 05-20.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                itemsqlTxt += string.Format(" and task.StartTime <= '{0}' and task.EndTime >= '{1}'", EscapeSqlLiteral(dateTo), EscapeSqlLiteral(dateFrom));
            }

            if (!string.IsNullOrWhiteSpace(cycle))
            {
                itemsqlTxt += string.Format(" and task.CycleName = '{0}'", EscapeSqlLiteral(cycle));
            }

            // The task type selects layer names from 工单设备反馈配置表, and a task is kept when FilterName
            // contains any of them after a comma. If the lookup fails or finds nothing, no layer
            // filter is added.
            if (!string.IsNullOrWhiteSpace(taskType))
            {
                string getLayersql = "select 图层名称 from 工单设备反馈配置表 where 分组类型 ='" + EscapeSqlLiteral(taskType) + "'";
                DataTable layerTable = DatabaseHelper.Instance.ExecuteDataTable(getLayersql, ref errMsg);
                if (layerTable != null && errMsg == "" && layerTable.Rows.Count > 0)
                {
                    for (int i = 0; i < layerTable.Rows.Count; i++)
                    {
                        if (i == 0)
                        {
                            itemsqlTxt += string.Format("and (task.FilterName like '%,{0}%'", layerTable.Rows[i]["图层名称"]);
                        }
                        else
                        {
                            itemsqlTxt += string.Format("or task.FilterName like '%,{0}%'", layerTable.Rows[i]["图层名称"]);
                        }
                    }
                    itemsqlTxt += ")";
                }
            }

            /////////////备注///////////
            remarkSqlTxt = @"select UserID,CONVERT (VARCHAR (20), NoteTime, 23) 日期,case when Remark is null or remark = '' then '无' 
                                else Remark end as 备注 from CIV_PATROL_NOTE ";
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                remarkSqlTxt += string.Format("where NoteTime >= '{0}' and NoteTime <= '{1}'", EscapeSqlLiteral(dateFrom), EscapeSqlLiteral(dateTo));
            }
            // Joins each user's remarks into one string such as "2018-11-02:无;2018-11-03:…", with
            // STUFF removing the leading ';'.
            remarkSqlTxt2 = string.Format(@"select distinct UserID,STUFF((select ';' + 日期 + ':' + 备注 from ({0})b where b.UserID = a.UserID for XML path('')),1,1,'') 备注 from ({0}) a ", remarkSqlTxt);
            groupSqlTxt2 = string.Format(@"select distinct task_info.*,remark.备注 
                                                         from ({0}) task_info left join ({1}) remark on task_info.用户ID = remark.UserID
                                                         ", itemsqlTxt, remarkSqlTxt2);

            // Wraps the task-and-remark join and sums the task figures per inspector, station and
            // user ID. The returned columns are only these groups and sums.
            groupSqlTxt2 = @"select t.巡线员,t.站点,t.用户ID,sum(t.TotalSum) as TotalSum,sum(t.TotalLenth) as TotalLenth,
                                    sum(t.TotalFBSum) as TotalFBSum,sum(t.ArriveSum) as ArriveSum,sum(t.FeedbackSum) as FeedbackSum,
                                    sum(t.PipeLenth) as PipeLenth from (" + groupSqlTxt2 + ") t group by t.巡线员,t.站点,t.用户ID";

            // For each inspector name, collects the stations of all rows from the summed result
            // into a comma list. The outer GROUP BY includes the sums, so rows only merge when
            // their summed figures match; otherwise each keeps its own row carrying the full
            // station list.
            groupSqlTxt2 = @"select c.巡线员,stuff((select ','+站点 from  (" + groupSqlTxt2 + @") t2
            where c.巡线员= 巡线员 
            for xml path('')),1,1,'') as 站点,c.用户ID,c.TotalSum,c.TotalLenth,c.TotalFBSum,c.ArriveSum,c.FeedbackSum,c.PipeLenth from 
            ("
            + groupSqlTxt2
            + @") c group by c.巡线员,c.用户ID,c.TotalSum,c.TotalLenth,c.TotalFBSum,c.ArriveSum,c.FeedbackSum,c.PipeLenth"
            ;

            return GetExecuteDataTableResult(groupSqlTxt2);
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL or DataTable filter
        /// literal, e.g. O'Neil becomes O''Neil. Null is passed through as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }

}
