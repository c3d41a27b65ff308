/*
 * Pulls DingTalk attendance punches into the 人员考勤记录表 table, reads and exports that table, and
 * sends DingTalk work notices and to-do tasks. A sync runs GetToken, then GetDepartMent_One and
 * the recursive GetDeptIdByParentId to collect department ids. GetManList then gathers distinct
 * users, and InsertKQ takes batches of 50 users, fetches their records and merges each into one
 * row per user and day. SyncLocalizedAttendanceInfo merges uploaded punches into the same rows by
 * keeping the earliest sign-in and latest sign-out, and both write paths tag new rows with
 * contract and insurance codes taken from 合同信息表. AttendanceData, ExportAttendanceData and
 * ExportMonthAttendanceData query those rows; the exports filter by search fields read through
 * GetAccountConfigInfo.
 */
using TelnoDex;
using CityServer.IxreDex.Model;
using CityServer.LogManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using CityServer.Lawer;
using System.Net;
using System.IO;
using Newtonsoft.Json;

namespace CityServer.IxreDex.DAL
{
    /// <summary>
    /// 钉钉考勤相关接口
    /// </summary>
    public class DingDingOper
    {       
        /// <summary>
        /// Credentials appended to the gettoken query string by GetToken; being static, they are
        /// shared by every instance.
        /// </summary>
        public static string appKey = "YOUR_APP_KEY";
        public static string AppSecret = "YOUR_APP_SECRET";

        /// <summary>
        /// 获取钉钉token
        /// </summary>
        /// <returns>token</returns>
        public string GetToken()
        {
            // Requests an access token with a GET whose query carries appKey and AppSecret. The
            // result is either the token or a string starting with "errMsg:" followed by the
            // reason, for both a nonzero errcode and any exception, so this method does not throw;
            // callers in this class put the returned string straight into their access_token
            // parameter.
            string url = "https://oapi.dingtalk.com/gettoken";
            string token = "";
            try
            {
                url += "?appkey=" + appKey + "&appsecret=" + AppSecret;
                HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                httpWebRequest.Method = "GET";
                httpWebRequest.ContentType = "application/json";
                WebResponse response = httpWebRequest.GetResponse();
                StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                string result = streamReader.ReadToEnd();
                streamReader.Close();
                // A body that fails to parse, or that parses to null, reaches the catch below
                // through the exception thrown here or on the errcode read.
                var reslut = JsonConvert.DeserializeObject(result, typeof(TokenModal)) as TokenModal;
                if (reslut.errcode == 0)
                {
                    token = reslut.access_token;
                }
                else
                {
                    token = "errMsg:" + reslut.errmsg;
                    //记录日志
                    Logger.Append(DateTime.Now, "钉钉考勤信息", "GetToken", 1, "失败", "错误：" + reslut.errmsg, DBTool.GetClientIP());
                }
            }
            catch (Exception ex)
            {
                token = "errMsg:" + "程序异常，" + ex.Message;

                //记录日志
                Logger.Append(DateTime.Now, "钉钉考勤信息", "GetToken", 1, "异常", "消息：" + ex.Message, DBTool.GetClientIP());
            }

            return token;
        }

        /// <summary>
        /// 同步钉钉考勤数据
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public string SysncDingDingKQData(string startTime, string endTime)
        {
            // Returns an empty string on success and a message otherwise. The window check runs
            // before the try, so text that Convert.ToDateTime can't parse throws to the caller
            // instead of being returned as a message.
            string result = "";
            // Rejects spans of seven days or more only when both ends are given: a start and end
            // six days apart pass, and seven days apart return the message. An end before the
            // start also passes.
            if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime) && Convert.ToDateTime(startTime).AddDays(7) <= Convert.ToDateTime(endTime))
            {
                return "最多只能同步近7天的数据！";
            }
            // If either end is blank, both are replaced by a window from midnight yesterday to
            // midnight tomorrow, which covers yesterday and today.
            if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
            {
                startTime = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + " 00:00:00";
                endTime = (DateTime.Now.AddDays(1)).ToString("yyyy-MM-dd") + " 00:00:00";
            }
            List<string> deptIds = new List<string>();
            try
            {
                // Top-level departments come only from the named ones picked in GetDepartMent_One;
                // an API error there throws and becomes the returned message.
                List<string> listIds = GetDepartMent_One();

                List<string> IdsAll = new List<string>();
                // Each top department id is added, then all its descendants are appended
                // depth-first. GetDeptIdByParentId hands back the same list it was given, so
                // deptIds keeps growing across iterations rather than being replaced.
                for (int i = 0; i < listIds.Count; i++)
                {
                    deptIds.Add(listIds[i]);
                    GetDeptIdByParentId(listIds[i], deptIds, out IdsAll);
                    deptIds = IdsAll;
                }
                List<ManInfo> list = new List<ManInfo>();
                // GetManList appends to and returns the same list and skips user ids already
                // present, so a person in several departments is queued once.
                for (int i = 0; i < deptIds.Count; i++)
                {
                    list = GetManList(deptIds[i], list);
                }
                // Batches users 50 at a time: 120 users give i = 0, 1, 2 with 50, 50 and 20 users,
                // and 100 users give three batches, the last with none. An exception in one batch
                // stops the later batches, while rows written by earlier batches stay.
                for (int i = 0; i < list.Count / 50 + 1; i++)
                {
                    List<ManInfo> infos = new List<ManInfo>();
                    infos = list.Skip(50 * i).Take(50).ToList();
                    InsertKQ(infos, startTime, endTime);
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept; the exception rethrown by InsertKQ already carries
                // only the inner message.
                result = "程序异常；" + ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 根据id查询下级部门id
        /// </summary>
        /// <param name="parentId">父级id</param>
        /// <returns></returns>
        public List<string> GetDeptSonIds(string parentId)
        {
            // Asks listsubid for the direct child department ids of parentId, which must be an
            // integer string or Convert.ToInt32 throws. A nonzero errcode yields an empty list
            // rather than an exception, while network or HTTP errors propagate from GetResponse.
            List<string> Ids = new List<string>();
            string token = GetToken();
            string url = "https://oapi.dingtalk.com/topapi/v2/department/listsubid?access_token=" + token;
            HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            RequestDeptId requestDept = new RequestDeptId();
            requestDept.dept_id = Convert.ToInt32(parentId);
            string paramsRequest = JsonConvert.SerializeObject(requestDept);
            byte[] requestBody = System.Text.Encoding.UTF8.GetBytes(paramsRequest);
            // The body must be fully written and the request stream closed before GetResponse
            // sends the request.
            Stream stream = httpWebRequest.GetRequestStream();
            stream.Write(requestBody, 0, requestBody.Length);
            stream.Close();
            WebResponse response = httpWebRequest.GetResponse();
            StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string result = streamReader.ReadToEnd();
            streamReader.Close();
            var reslut = JsonConvert.DeserializeObject(result, typeof(DepartIdModal)) as DepartIdModal;
            if (reslut.errcode == 0)
            {
                if (reslut.result.dept_id_list.Count > 0)
                {
                    for (int i = 0; i < reslut.result.dept_id_list.Count; i++)
                    {
                        Ids.Add(Convert.ToString(reslut.result.dept_id_list[i]));
                    }

                }
            }
            else
            {
                token = "errMsg:" + reslut.errmsg;
            }
            return Ids;
        }

        /// <summary>
        /// 递归 根据父级id查询子部门
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="oldDeptIds"></param>
        /// <param name="newDeptIds"></param>
        public void GetDeptIdByParentId(string parentId, List<string> oldDeptIds, out List<string> newDeptIds)
        {
            // newDeptIds is the same object as oldDeptIds, so every append below lands in the
            // caller's list and the out value of the inner calls is not needed. For a parent with
            // children B and C, where B has child D, the list gains B, D, C in that order.
            // Recursion depth equals the depth of the department tree, and each call issues its
            // own token and listsubid request.
            newDeptIds = oldDeptIds;
            List<string> Ids = new List<string>();
            List<string> deptIds = GetDeptSonIds(parentId);
            for (int i = 0; i < deptIds.Count; i++)
            {
                newDeptIds.Add(deptIds[i]);
                GetDeptIdByParentId(deptIds[i], newDeptIds, out Ids);
            }
        }

        /// <summary>
        /// 获取根部门下的必要部门
        /// </summary>
        /// <returns></returns>
        public List<string> GetDepartMent_One()
        {
            // Posts to listsub with no body and, from the returned departments, keeps the ids of
            // those named exactly 水务 or 燃气, in response order. Unlike the other lookups here, a
            // nonzero errcode throws with the API's message.
            List<string> deptIds = new List<string>();
            string token = GetToken();
            string url = "https://oapi.dingtalk.com/topapi/v2/department/listsub?access_token=" + token;
            HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            WebResponse response = httpWebRequest.GetResponse();
            StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string result = streamReader.ReadToEnd();
            streamReader.Close();
            var reslut = JsonConvert.DeserializeObject(result, typeof(DepartOneModal)) as DepartOneModal;
            if (reslut.errcode == 0)
            {
                if (reslut.result.Count > 0)
                {
                    for (int i = 0; i < reslut.result.Count; i++)
                    {
                        if (reslut.result[i].name == "水务" || reslut.result[i].name == "燃气")
                        {
                            deptIds.Add(Convert.ToString(reslut.result[i].dept_id));
                        }
                    }
                }
            }
            else
            {
                throw new Exception(reslut.errmsg);
            }
            return deptIds;
        }

        /// <summary>
        /// 根据部门ID获取员工信息
        /// </summary>
        /// <param name="deptId">部门Id</param>
        public List<ManInfo> GetManList(string deptId, List<ManInfo> oldList)
        {
            // list is oldList itself, so the caller's list is extended in place and returned.
            // Users come from listsimple for one department, and a user whose userid is already
            // present is skipped after a linear scan. A nonzero errcode leaves the list unchanged.
            List<ManInfo> list = oldList;
            string token = GetToken();
            string url = "https://oapi.dingtalk.com/topapi/user/listsimple?access_token=" + token;
            HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            RequestManInfo requestDept = new RequestManInfo();
            requestDept.dept_id = Convert.ToInt32(deptId);
            string paramsRequest = JsonConvert.SerializeObject(requestDept);
            byte[] requestBody = System.Text.Encoding.UTF8.GetBytes(paramsRequest);
            Stream stream = httpWebRequest.GetRequestStream();
            stream.Write(requestBody, 0, requestBody.Length);
            stream.Close();
            WebResponse response = httpWebRequest.GetResponse();
            StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string result = streamReader.ReadToEnd();
            streamReader.Close();
            var res = JsonConvert.DeserializeObject(result, typeof(ResponseManInfo)) as ResponseManInfo;
            if (res.errcode == 0)
            {
                if (res.result.list.Count > 0)
                {
                    for (int i = 0; i < res.result.list.Count; i++)
                    {
                        if (list.FindIndex(item => item.userid == res.result.list[i].userid) < 0)
                        {
                            list.Add(res.result.list[i]);
                        }
                    }
                }
            }
            else
            {
                token = "errMsg:" + res.errmsg;
            }
            return list;
        }

        /// <summary>
        /// 获取考勤数据，并保存数据库
        /// </summary>
        /// <param name="infos">员工信息</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        public void InsertKQ(List<ManInfo> infos, string dateFrom, string dateTo)
        {
            // Fetches the punch records of the given users for dateFrom to dateTo and merges each
            // record into 人员考勤记录表, one row per user id and day. The contract table is read once
            // per batch and reused for every record. Exceptions inside the record loop are
            // rethrown carrying only their message, while failures before the try, such as network
            // errors, propagate unchanged.
            string token = GetToken();
            string url = "https://oapi.dingtalk.com/attendance/listRecord?access_token=" + token;
            HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            string connString = ConnectionStringManager.GetConnString("DradanexProjectDB");
            // Keeps only the most recent upload per 用户名称 and 文件类型 (ROW_NUMBER ordered by 上传时间
            // desc, row = 1), excluding rows with 是否删除 = 1. So each person's status comes from
            // their latest contract and their latest insurance file.
            string sql = "select * from (select *,ROW_NUMBER() over( PARTITION BY 用户名称,文件类型 order by 上传时间 desc) as row from 合同信息表 where (是否删除 is null or 是否删除<>1))t1 where t1.row=1";
            // This overload takes no connection string, unlike the later calls that pass
            // connString. The rows it returns feed the D1 and D2 status codes below.
            DataTable dataTable = DataBaseHelper.ExecuteDataTable(sql, out string errMsg);

            //记录日志
            Logger.Append(DateTime.Now, "钉钉考勤信息", "InsertKQ", 1, "插入数据", "时间：" + dateFrom + "," + dateTo, DBTool.GetClientIP());

            // The request carries every user id in the batch; the batching in SysncDingDingKQData
            // keeps this list to 50 or fewer.
            List<string> userIds = new List<string>();
            for (int i = 0; i < infos.Count; i++)
            {
                userIds.Add(infos[i].userid);
            }
            RequestKQModal requestKQ = new RequestKQModal();
            requestKQ.userIds = userIds;
            requestKQ.checkDateFrom = dateFrom;
            requestKQ.checkDateTo = dateTo;
            string paramsRequest = JsonConvert.SerializeObject(requestKQ);
            byte[] requestBody = System.Text.Encoding.UTF8.GetBytes(paramsRequest);
            Stream stream = httpWebRequest.GetRequestStream();
            stream.Write(requestBody, 0, requestBody.Length);
            stream.Close();
            WebResponse response = httpWebRequest.GetResponse();
            StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string result = streamReader.ReadToEnd();
            streamReader.Close();
            // Deserialization happens outside the try, so a malformed reply throws its original
            // exception rather than the rewrapped one.
            var res = JsonConvert.DeserializeObject(result, typeof(ResponseKQModal)) as ResponseKQModal;
            try
            {
                if (res.errcode == 0)
                {
                    // An empty record list logs nothing further and writes nothing.
                    if (res.recordresult.Count > 0)
                    {
                        //记录日志
                        Logger.Append(DateTime.Now, "钉钉考勤信息", "InsertKQ", 1, "获取数据", "数据条数：" + res.recordresult.Count, DBTool.GetClientIP());

                        for (int i = 0; i < res.recordresult.Count; i++)
                        {
                            // The record's user must be in infos. If Find returns null, reading
                            // .name throws and the batch stops through the catch.
                            string name = infos.Find(item => item.userid == res.recordresult[i].userId).name;
                            // workDate arrives as a millisecond timestamp. Only the date part of
                            // the converted local time is kept, so lastDate has the form
                            // yyyy-MM-dd and serves as the day key for the row.
                            string lastDate = ConvertStringToDateTime(res.recordresult[i].workDate);
                            lastDate = lastDate.Split(' ')[0];
                            int D1 = 0, D2 = 0;

                            DataRow[] listht = dataTable.Select("用户名称='" + FilterEscape(name) + "' and 文件类型='劳动合同'");
                            // Contract rows match the user name exactly, while insurance rows hold
                            // a comma-wrapped list of names, so ',A,B,' matches both A and B
                            // through the '%,name,%' pattern. A list without leading and trailing
                            // commas doesn't match its first and last names.
                            DataRow[] listbx = dataTable.Select("用户名称 like '%," + FilterLikeEscape(name) + ",%' and 文件类型='保险'");

                            #region 合同状态
                            // Contract code D1 is 1 when there is no contract row and 4 when the
                            // row isn't marked invalid (是否失效 not '1'). For a row marked invalid it
                            // is 3 when the attendance day is before 失效时间 and 2 on or after it:
                            // with 失效时间 on day 10, a punch on day 9 gives 3 and a punch on day 10
                            // gives 2. Only the first matching row is read.
                            if (listht.Length == 0)
                            {
                                D1 = 1;
                            }
                            else
                            {
                                if (DBTool.ToString(listht[0]["是否失效"]) == "1")
                                {
                                    if (DateTime.Parse(DBTool.ToString(lastDate)) < DateTime.Parse(DBTool.ToString(listht[0]["失效时间"])))
                                    {
                                        D1 = 3;
                                    }
                                    if (DateTime.Parse(DBTool.ToString(lastDate)) >= DateTime.Parse(DBTool.ToString(listht[0]["失效时间"])))
                                    {
                                        D1 = 2;
                                    }
                                }
                                else
                                {
                                    D1 = 4;
                                }
                            }
                            #endregion

                            #region 保险状态
                            // Insurance code D2 follows the same 1 to 4 scheme as D1, using the
                            // first insurance row whose name list contains this user.
                            if (listbx.Length == 0)
                            {
                                D2 = 1;
                            }
                            else
                            {
                                if (DBTool.ToString(listbx[0]["是否失效"]) == "1")
                                {
                                    if (DateTime.Parse(DBTool.ToString(lastDate)) < DateTime.Parse(DBTool.ToString(listbx[0]["失效时间"])))
                                    {
                                        D2 = 3;
                                    }
                                    if (DateTime.Parse(DBTool.ToString(lastDate)) >= DateTime.Parse(DBTool.ToString(listbx[0]["失效时间"])))
                                    {
                                        D2 = 2;
                                    }

                                }
                                else
                                {
                                    D2 = 4;
                                }
                            }
                            #endregion

                            string gmtCreate = ConvertStringToDateTime(res.recordresult[i].gmtCreate);
                            // userCheckTime, converted to local yyyy-MM-dd HH:mm:ss text, is the
                            // punch time that feeds the sign-in and sign-out merge.
                            string checkTime = ConvertStringToDateTime(res.recordresult[i].userCheckTime);
                            string timeResult = DBTool.ToString(res.recordresult[i].timeResult);

                            // Known result codes are replaced by Chinese labels before storage;
                            // any other code is stored as received.
                            switch (timeResult)
                            {
                                case "Normal":
                                    timeResult = "正常";
                                    break;
                                case "Early":
                                    timeResult = "早退";
                                    break;
                                case "Late":
                                    timeResult = "迟到";
                                    break;
                                case "SeriousLate":
                                    timeResult = "严重迟到";
                                    break;
                                case "Absenteeism":
                                    timeResult = "旷工迟到";
                                    break;
                                case "NotSigned":
                                    timeResult = "未打卡";
                                    break;
                                default:
                                    break;
                            }

                            string userAddress = res.recordresult[i].userAddress;
                            string sourceType = res.recordresult[i].sourceType;
                            // Device source codes are mapped to labels in the same way, and
                            // unknown codes are stored unchanged.
                            switch (sourceType)
                            {
                                case "ATM":
                                    sourceType = "考勤机"; break;
                                case "BEACON":
                                    sourceType = "IBeacon"; break;
                                case "DING_ATM":
                                    sourceType = "钉钉考勤机"; break;
                                case "USER":
                                    sourceType = "用户打卡"; break;
                                case "BOSS":
                                    sourceType = "老板改签"; break;
                                case "APPROVE":
                                    sourceType = "审批系统"; break;
                                case "SYSTEM":
                                    sourceType = "考勤系统"; break;
                                case "AUTO_CHECK":
                                    sourceType = "自动打卡"; break;
                                default:
                                    break;
                            }

                            string userId = res.recordresult[i].userId;
                            int groupId = res.recordresult[i].groupId;
                            // A group id of zero or less skips the group query and stores an empty
                            // group name; otherwise each record costs one more token request and
                            // API call.
                            string groupName = groupId > 0 ? GetGroupName(groupId, userId) : "";
                            string sql1 = "";
                            // Existence is checked by user id and day, and the count decides
                            // between inserting a new row and merging into the existing one.
                            int count = DataBaseHelper.GetRecordCount("select ID from 人员考勤记录表 where 用户ID = '" + SqlEscape(userId) + "' and 考勤日期 = '" + lastDate + "'", connString, out sql1);
                            if (count < 1)
                            {
                                // The first punch seen for a day becomes 签到时间, with 签退时间 left
                                // unset; later punches go through the merge branch below. Contract
                                // and insurance codes are written only here, so an existing row
                                // keeps the codes from its first insert.
                                sql1 = string.Format(@"insert into 人员考勤记录表(用户ID,姓名,考勤组,考勤日期,考勤结果,考勤地址,打卡设备,签到时间,合同状态,保险状态) 
                                                values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}')", SqlEscape(userId), SqlEscape(name), SqlEscape(groupName), lastDate, SqlEscape(timeResult),
                                                SqlEscape(userAddress), SqlEscape(sourceType), checkTime, D1, D2);
                                DataBaseHelper.ExecuteNonQuery(sql1, connString, out errMsg);
                            }
                            else
                            {
                                // Only the first row for the user and day is read. The merge keeps
                                // the earliest time as sign-in and the latest as sign-out.
                                string sql2 = "select 签到时间,签退时间 from 人员考勤记录表 where 用户ID = '" + SqlEscape(userId) + "' and 考勤日期 = '" + lastDate + "'";
                                DataTable dataTable1 = DataBaseHelper.ExecuteDataTable(sql2, connString, out errMsg);
                                string signIn = DBTool.ToString(dataTable1.Rows[0]["签到时间"]);
                                string signOut = DBTool.ToString(dataTable1.Rows[0]["签退时间"]);
                                // An earlier punch replaces sign-in. When no sign-out exists yet,
                                // the old sign-in moves to sign-out so the pair stays ordered: a
                                // stored in of 08:30 and a punch at 08:05 give in 08:05 and out
                                // 08:30.
                                if (Convert.ToDateTime(signIn) > Convert.ToDateTime(checkTime))
                                {
                                    string sqltemp = "update 人员考勤记录表 set 签到时间 = '" + checkTime + "' where 用户ID = '" + SqlEscape(userId) + "' and 考勤日期 = '" + lastDate + "'";
                                    if (string.IsNullOrWhiteSpace(signOut))
                                    {
                                        sqltemp = "update 人员考勤记录表 set 签到时间 = '" + checkTime + "',签退时间 = '" + signIn +
                                            "' where 用户ID = '" + SqlEscape(userId) + "' and 考勤日期 = '" + lastDate + "'";
                                    }
                                    DataBaseHelper.ExecuteNonQuery(sqltemp, connString, out errMsg);
                                }
                                else if (Convert.ToDateTime(checkTime) != Convert.ToDateTime(signIn))
                                {
                                    if ((string.IsNullOrWhiteSpace(signOut) || Convert.ToDateTime(signOut) < Convert.ToDateTime(checkTime)))
                                    {
                                        string sqltemp = "update 人员考勤记录表 set 签退时间 = '" + checkTime + "' where 用户ID = '" + SqlEscape(userId) + "' and 考勤日期 = '" + lastDate + "'";
                                        DataBaseHelper.ExecuteNonQuery(sqltemp, connString, out errMsg);
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The rethrow keeps only the message and drops the original exception type and
                // stack trace.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// dingding时间格式转换
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        private string ConvertStringToDateTime(string timeStamp)
        {
            // Turns a millisecond Unix timestamp string into local time text. The epoch is first
            // shifted into the machine's time zone, so the output is local wall time.
            System.DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

            // Appending four zeros multiplies by 10,000, which turns milliseconds into
            // 100-nanosecond ticks: '1500' becomes 15,000,000 ticks, or 1.5 seconds after the
            // epoch. A null or non-numeric input makes long.Parse throw.
            long lTime = long.Parse(timeStamp + "0000");

            TimeSpan toNow = new TimeSpan(lTime);

            return dateTimeStart.Add(toNow).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal, and turns
            // null into an empty string: it's becomes it''s.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// DataTable筛选表达式字符串值转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string FilterEscape(string value)
        {
            // Does the same quote doubling for string literals inside DataTable.Select filter
            // expressions.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// DataTable筛选表达式like模式转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string FilterLikeEscape(string value)
        {
            // Prepares a value for a LIKE pattern in a DataTable filter, where * and % are
            // wildcards. Each of [, ], * and % is wrapped in brackets so it matches literally, and
            // quotes are doubled: a%b becomes a[%]b, and null becomes empty.
            if (value == null) return "";
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '[' || c == ']' || c == '*' || c == '%')
                {
                    sb.Append('[').Append(c).Append(']');
                }
                else if (c == '\'')
                {
                    sb.Append("''");
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取考勤组名称
        /// </summary>
        /// <param name="grpupId"></param>
        /// <returns></returns>
        public string GetGroupName(int grpupId, string userId)
        {
            // Queries one attendance group by id, passing the punching user's id as op_user_id.
            // Returns an empty string when errcode is nonzero or result is null; transport errors
            // throw from GetResponse.
            var name = "";
            string token = GetToken();
            string url = "https://oapi.dingtalk.com/topapi/attendance/group/query?access_token=" + token;
            HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            RequestGroupModal requestGroup = new RequestGroupModal();
            requestGroup.group_id = grpupId;
            requestGroup.op_user_id = userId;
            string paramsRequest = JsonConvert.SerializeObject(requestGroup);
            byte[] requestBody = System.Text.Encoding.UTF8.GetBytes(paramsRequest);
            Stream stream = httpWebRequest.GetRequestStream();
            stream.Write(requestBody, 0, requestBody.Length);
            stream.Close();
            WebResponse response = httpWebRequest.GetResponse();
            StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string result = streamReader.ReadToEnd();
            streamReader.Close();
            var reslut = JsonConvert.DeserializeObject(result, typeof(ResponseGroupModal)) as ResponseGroupModal;
            if (reslut.errcode == 0 && reslut.result != null)
            {
                name = reslut.result.name;
            }
            return name;
        }

        /// <summary>
        /// 考勤数据查询
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="state"></param>
        /// <param name="searchInfo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <param name="totalNum"></param>
        /// <returns></returns>
        public List<AttendanceModal> AttendanceData(int pageIndex, int pageSize, string dateFrom, string dateTo, string state, string searchInfo, out string statusCode, out string errMsg, out int totalNum)
        {
            // Returns one page of 人员考勤记录表 rows as AttendanceModal objects, with totalNum set to
            // the unpaged match count. statusCode stays '0000', and errMsg ends up holding
            // whatever the last database call reported.
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            List<AttendanceModal> data = new List<AttendanceModal>();
            string connString = ConnectionStringManager.GetConnString("DradanexProjectDB");

            string sqlRecod = "select * from 人员考勤记录表 where 1=1";

            // The date filter applies only when both ends are given; one end alone is ignored.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlRecod += " and 考勤日期 >= '" + SqlEscape(dateFrom) + "' and 考勤日期 <= '" + SqlEscape(dateTo) + "'";
            }

            if (!string.IsNullOrWhiteSpace(searchInfo))
            {
                // searchInfo matches anywhere in either the name or the group name.
                sqlRecod += " and (姓名 like '%" + SqlEscape(searchInfo) + "%' or 考勤组 like '%" + SqlEscape(searchInfo) + "%') ";
            }

            // The count runs before paging rewrites the query, so totalNum is the full filtered
            // total.
            totalNum = DataBaseHelper.GetRecordCount(sqlRecod, connString, out errMsg);
            if (pageIndex > 0 && pageSize > 0)
            {
                // Page 2 with size 20 gives pageFrom 21 and pageTo 41, both passed to
                // GetPagedQuerySql2 with 考勤日期 as the ordering column. A zero or negative index or
                // size skips paging and returns every match.
                int pageFrom = pageSize * (pageIndex - 1) + 1;
                int pageTo = pageSize * pageIndex + 1;
                sqlRecod = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlRecod, "考勤日期", pageFrom, pageTo, true);
            }
            DataTable dataTable = DataBaseHelper.ExecuteDataTable(sqlRecod, connString, out errMsg);
            // Every listed column must exist in the result or the indexer throws. 打卡时间 is written
            // by neither write path in this class.
            foreach (DataRow dr in dataTable.Rows)
            {
                AttendanceModal modal = new AttendanceModal();
                modal.ID = DBTool.ToString(dr["ID"]);
                modal.userId = DBTool.ToString(dr["用户ID"]);
                modal.userName = DBTool.ToString(dr["姓名"]);
                modal.groupName = DBTool.ToString(dr["考勤组"]);
                modal.kqdate = DBTool.ToDateString(dr["考勤日期"], "yyyy-MM-dd");
                modal.ClockTime = DBTool.ToString(dr["打卡时间"]);
                modal.kqResult = DBTool.ToString(dr["考勤结果"]);
                modal.kqAddress = DBTool.ToString(dr["考勤地址"]);
                modal.ClockEquipment = DBTool.ToString(dr["打卡设备"]);
                modal.ProjectName = DBTool.ToString(dr["项目名称"]);
                modal.jobTitle = DBTool.ToString(dr["职位"]);
                modal.checkInTime = DBTool.ToString(dr["签到时间"]);
                modal.checkOutTime = DBTool.ToString(dr["签退时间"]);
                data.Add(modal);
            }

            return data;
        }

        /// <summary>
        /// 考勤数据导出
        /// </summary>
        /// <param name="accountName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="state"></param>
        /// <param name="searchInfo"></param>
        /// <param name="choseId"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<AttendanceModal> ExportAttendanceData(string accountName, string dateFrom, string dateTo, string state, string searchInfo, string choseId, out string statusCode, out string errMsg)
        {
            // Returns the 人员考勤记录表 rows to export, filtered by date range, by searchInfo across the
            // account's configured search fields, and optionally by explicit ids. No paging is
            // applied.
            statusCode = "0000";
            errMsg = "";
            string connString = ConnectionStringManager.GetConnString("DradanexProjectDB");
            // The first config returned for accountName is used. If the account is not configured,
            // the empty list is returned with GetAccountConfigInfo's status.
            List<AttendanceModal> data = new List<AttendanceModal>();
            List<AccountConfig> configs = GetAccountConfigInfo(accountName, out statusCode, out errMsg);
            if (configs == null)
            {
                return data;
            }
            AccountConfig accountConfig = configs[0];

            string sqlRecod = "select * from 人员考勤记录表 where 1=1";

            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlRecod += " and 考勤日期 >= '" + SqlEscape(dateFrom) + "' and 考勤日期 <= '" + SqlEscape(dateTo) + "' ";
            }
            if (!string.IsNullOrWhiteSpace(accountConfig.SearchFieldGroup))
            {
                // With SearchFieldGroup ',姓名,考勤组,' and searchInfo 'x', this adds " and (姓名 like
                // '%x%' or 考勤组 like '%x%')". A blank searchInfo gives '%%', which matches any
                // non-null value. The field names are used as column names exactly as configured.
                string[] searchFieldGroup = accountConfig.SearchFieldGroup.Trim(',').Split(',');
                if (searchFieldGroup.Length > 0)
                {
                    sqlRecod += " and (";
                    for (int i = 0; i < searchFieldGroup.Length; i++)
                    {
                        sqlRecod += string.Format("{0} like '%{1}%'", searchFieldGroup[i], SqlEscape(searchInfo));
                        if (i == searchFieldGroup.Length - 1) sqlRecod += ")";
                        else sqlRecod += " or ";
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(choseId))
            {
                // choseId is a comma list. Each id is trimmed of spaces and surrounding quotes,
                // then quoted again, so the input 1, '2' becomes IN ('1','2').
                string[] choseIds = choseId.Split(',');
                for (int i = 0; i < choseIds.Length; i++)
                {
                    choseIds[i] = "'" + SqlEscape(choseIds[i].Trim().Trim('\'')) + "'";
                }
                sqlRecod += " and ID in (" + string.Join(",", choseIds) + ")";
            }
            DataTable dataTable = DataBaseHelper.ExecuteDataTable(sqlRecod, connString, out errMsg);
            foreach (DataRow dr in dataTable.Rows)
            {
                AttendanceModal modal = new AttendanceModal();
                modal.ID = DBTool.ToString(dr["ID"]);
                modal.userId = DBTool.ToString(dr["用户ID"]);
                modal.userName = DBTool.ToString(dr["姓名"]);
                modal.groupName = DBTool.ToString(dr["考勤组"]);
                modal.kqdate = DBTool.ToDateString(dr["考勤日期"], "yyyy-MM-dd");
                modal.ClockTime = DBTool.ToString(dr["打卡时间"]);
                modal.kqResult = DBTool.ToString(dr["考勤结果"]);
                modal.kqAddress = DBTool.ToString(dr["考勤地址"]);
                modal.ClockEquipment = DBTool.ToString(dr["打卡设备"]);
                modal.ProjectName = DBTool.ToString(dr["项目名称"]);
                modal.jobTitle = DBTool.ToString(dr["职位"]);
                modal.checkInTime = DBTool.ToString(dr["签到时间"]);
                modal.checkOutTime = DBTool.ToString(dr["签退时间"]);
                data.Add(modal);
            }

            return data;
        }

        /// <summary>
        /// 根据台账名称找到对应表格配置信息
        /// </summary>
        /// <param name="accountName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<AccountConfig> GetAccountConfigInfo(string accountName, out string statusCode, out string errMsg)
        {
            // Loads the first configuration row whose 台账名称 equals accountName and returns it as a
            // one-item list, or returns null with statusCode '4001' when nothing matches. It also
            // resolves the configured search field names into their aliases from 工单表字段配置表.
            statusCode = "0000";
            errMsg = "";
            List<AccountConfig> accountConfigs = new List<AccountConfig>();

            string sql = "select top 1 * from 工单台账模型配置表 where 台账名称 = '" + SqlEscape(accountName) + "'";
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || dt.Rows.Count < 1)
            {
                statusCode = "4001";
                errMsg = "EX4001：未查询到台账配置信息";
                return null;
            }
            AccountConfig accountConfig = new AccountConfig();
            DataRow dr = dt.Rows[0];
            accountConfig.ID = DBTool.ToInt(dr["ID"]);
            accountConfig.BizName = DBTool.ToString(dr["业务类型"]);
            accountConfig.AccountName = DBTool.ToString(dr["台账名称"]);
            accountConfig.TableName = DBTool.ToString(dr["台账表名"]);
            accountConfig.FieldGroup = DBTool.ToString(dr["台账字段集"]);
            accountConfig.AddFieldGroup = DBTool.ToString(dr["台账添加字段集"]);
            accountConfig.EditFieldGroup = DBTool.ToString(dr["台账编辑字段集"]);
            accountConfig.SearchFieldGroup = DBTool.ToString(dr["检索字段集"]);
            accountConfig.WebShowFieldGroup = DBTool.ToString(dr["前端显示字段集"]);
            accountConfig.MobileShowFieldGroup = DBTool.ToString(dr["手持显示字段集"]);
            accountConfig.InterfaceName = DBTool.ToString(dr["接口配置"]);
            accountConfig.Order = DBTool.ToInt(dr["顺序"]);
            // 数据源 is read only when the configuration table has that column; otherwise DataSource
            // is empty, so the method works against tables with or without it.
            if (Robot.DatabaseHelper.Instance.ExistColumn("工单台账模型配置表", "数据源", out errMsg))
            {
                accountConfig.DataSource = DBTool.ToString(dr["数据源"]);
            }
            else
            {
                accountConfig.DataSource = "";
            }

            sql = "select 别名 from 工单表字段配置表 where 表名 = '" + accountConfig.TableName + "' ";
            //检索字段集转别名
            string[] searchFiledGroup = accountConfig.SearchFieldGroup.Trim(',').Split(',');
            if (searchFiledGroup.Length > 0)
            {
                sql += " and 字段名 in (";
                for (int i = 0; i < searchFiledGroup.Length; i++)
                {
                    sql += "'" + searchFiledGroup[i] + "',";
                }
                sql = sql.Trim(',');
                sql += ")";
                DataTable dt1 = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dt1 != null)
                {
                    foreach (DataRow item in dt1.Rows)
                    {
                        // Aliases are joined with commas in the order the query returns them, and
                        // that order need not match the order in SearchFieldGroup.
                        accountConfig.SearchFieldGroupBM += DBTool.ToString(item["别名"]) + ",";
                    }
                    accountConfig.SearchFieldGroupBM = accountConfig.SearchFieldGroupBM.Trim(',');
                }
            }

            accountConfigs.Add(accountConfig);
            return accountConfigs;
        }

        /// <summary>
        /// 考勤月统计数据导出
        /// </summary>
        /// <param name="TimeFrom">起始时间</param>
        /// <param name="TimeTo">结束时间</param>
        /// <param name="accountName"></param>
        /// <param name="searchInfo"></param>
        /// <returns></returns>
        public List<MonthAttendance> ExportMonthAttendanceData(string TimeFrom, string TimeTo, string accountName, string searchInfo, out string statusCode, out string errMsg)
        {
            // Builds one MonthAttendance per user name for the month containing TimeFrom, holding
            // a day-by-day list of day labels, 'in,out' times and a work-day total. Rows are
            // limited to TimeFrom to TimeTo and the search filter, but the day grid spans the
            // whole month of TimeFrom. Any exception is caught into errMsg and the entries built
            // so far are returned, while statusCode keeps what GetAccountConfigInfo set.
            statusCode = "0000";
            errMsg = "";
            #region                   
            string connString = ConnectionStringManager.GetConnString("DradanexProjectDB");
            List<MonthAttendance> list = new List<MonthAttendance>();
            try
            {
                // GetAccountConfigInfo returns null for an unknown account, so indexing it throws
                // here and the catch returns an empty list with statusCode '4001'.
                AccountConfig accountConfig = GetAccountConfigInfo(accountName, out statusCode, out errMsg)[0];

                string sqlRecord = "select * from 人员考勤记录表 where 考勤日期 >= '" + SqlEscape(TimeFrom) + "' and 考勤日期 <= '" + SqlEscape(TimeTo) + "'";

                if (!string.IsNullOrWhiteSpace(accountConfig.SearchFieldGroup))
                {
                    string[] searchFieldGroup = accountConfig.SearchFieldGroup.Trim(',').Split(',');
                    if (searchFieldGroup.Length > 0)
                    {
                        sqlRecord += " and (";
                        for (int i = 0; i < searchFieldGroup.Length; i++)
                        {
                            sqlRecord += string.Format("{0} like '%{1}%'", searchFieldGroup[i], SqlEscape(searchInfo));
                            if (i == searchFieldGroup.Length - 1) sqlRecord += ")";
                            else sqlRecord += " or ";
                        }
                    }
                }

                DateTime theDate = DateTime.Parse(TimeFrom);
                // The grid always runs from 1 to days, whatever TimeTo is: a TimeFrom in February
                // of a leap year gives 29 days.
                int days = System.DateTime.DaysInMonth(theDate.Year, theDate.Month); //当前月有几天
                int m_year = theDate.Year;
                int m_month = theDate.Month;
                DataTable dataTable = DataBaseHelper.ExecuteDataTable(sqlRecord, connString, out errMsg);
                // Every record row is visited, so a user with many days is processed once per row.
                // The lookup below skips some repeats, and the grouping after the loop keeps only
                // the first entry per name.
                foreach (DataRow dr in dataTable.Rows)
                {
                    //人员信息
                    MonthAttendance attendance = new MonthAttendance();
                    double workDay = 0;  //初始化工作天数
                    attendance.ClockDay = new List<string>();
                    attendance.ClockTime = new List<string>();
                    string userId = DBTool.ToString(dr["用户ID"]);
                    attendance.userName = DBTool.ToString(dr["姓名"]);
                    attendance.kqAddress = DBTool.ToString(dr["考勤地址"]);
                    attendance.ProjectName = DBTool.ToString(dr["项目名称"]);
                    attendance.jobTitle = DBTool.ToString(dr["职位"]);
                    int index = list.FindIndex(it => it.userName == attendance.userName);
                    if (index > 0)
                    {
                        continue;
                    }
                    for (int i = 1; i <= days; i++)
                    {
                        // Day labels are unpadded year-month-day text, so the fifth of March reads
                        // year-3-5. The same unpadded text is compared against 考勤日期 in the filter
                        // below.
                        string ss = string.Format("{0}-{1}-{2}", m_year, m_month, i);
                        attendance.ClockDay.Add(ss);
                        // The whole-table Select runs once per user row per day, so a 31-day month
                        // over N rows makes 31·N scans of the table.
                        DataRow[] rowss = dataTable.Select(string.Format("用户ID = '{0}' and 考勤日期 = '{1}-{2}-{3}'", FilterEscape(userId), m_year, m_month, i));
                        string clockTime = "";
                        if (rowss.Length > 0)
                        {
                            // A day counts as a full day only when sign-in is at or before 12
                            // o'clock, both times are present, and sign-out is at or after 12
                            // o'clock. Otherwise it counts as half a day: 08:10–17:30 counts 1,
                            // 13:00–18:00 counts 0.5, and a record missing either time counts
                            // 0.5.
                            if (!(!string.IsNullOrWhiteSpace(DBTool.ToString(rowss[0]["签到时间"])) && !string.IsNullOrWhiteSpace(DBTool.ToString(rowss[0]["签退时间"])) && DateTime.Parse(DBTool.ToString(rowss[0]["签到时间"])).Hour <= 12) || DateTime.Parse(DBTool.ToString(rowss[0]["签退时间"])).Hour < 12)
                            {
                                workDay += 0.5;
                            }
                            else
                            {
                                workDay += 1;
                            }
                            // ClockTime holds 'in,out' for days with a record and an empty string
                            // otherwise, one entry per day, aligned with ClockDay.
                            clockTime = DBTool.ToString(rowss[0]["签到时间"]) + "," + DBTool.ToString(rowss[0]["签退时间"]);
                        }
                        attendance.ClockTime.Add(clockTime);
                        // workDay is reassigned after each day, so after the loop it holds the
                        // month's running total.
                        attendance.workDay = workDay;

                    }
                    list.Add(attendance);
                }

            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            //先分组再去重
            list = list.GroupBy(item => item.userName).Select(item => item.First()).ToList();

            // Grouping by userName folds different user ids that share a name into one entry, the
            // first one built.
            return list;
            #endregion          
        }



        /// <summary>
        /// 获取钉钉用户信息
        /// </summary>
        /// <param name="token">token</param>
        /// <param name="userId">员工Id</param>
        public DDUserInfo GetUserInfo(string token, string userId)
        {
            // Fetches a user's details with a token supplied by the caller. On a nonzero errcode
            // it returns an empty DDUserInfo rather than null, so callers can read fields such as
            // unionid without a null check; transport errors throw.
            DDUserInfo name = new DDUserInfo();
            string url = "https://oapi.dingtalk.com/topapi/v2/user/get?access_token=" + token;
            HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            UserIdModal user = new UserIdModal();
            user.userid = userId;
            string paramsRequest = JsonConvert.SerializeObject(user);
            byte[] requestBody = System.Text.Encoding.UTF8.GetBytes(paramsRequest);
            Stream stream = httpWebRequest.GetRequestStream();
            stream.Write(requestBody, 0, requestBody.Length);
            stream.Close();
            WebResponse response = httpWebRequest.GetResponse();
            StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string result = streamReader.ReadToEnd();
            streamReader.Close();
            var reslut = JsonConvert.DeserializeObject(result, typeof(DDUserInfoRes)) as DDUserInfoRes;
            if (reslut.errcode == 0)
            {
                return reslut.result;
            }
            else
                return name;
        }

        /// <summary>
        /// 隐患整改钉钉提醒
        /// </summary>
        public void CreateDDTaskNotice(string userId, string name)
        {
            // Sends a work notice with a link card to userid_list, asking the recipient to sign
            // off on the named project's rectification. The reply body is read but its errcode is
            // not reported; network and HTTP errors throw to the caller.
            DingDingOper oper = new DingDingOper();
            string token = oper.GetToken();
            string url = "https://oapi.dingtalk.com/topapi/message/corpconversation/asyncsend_v2?access_token=" + token;
            HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            NoticeModal notice = new NoticeModal();
            notice.userid_list = userId;
            notice.msg = new MsgModal();
            notice.msg.link = new LinkInfo();
            notice.msg.link.text = "工程名：" + name + ",已经完成现场整改，需要您签字确认！";
            notice.msg.link.title = "GIS隐患整改流程劳务责任人签字";
            string url1 = "dingtalk://dingtalkclient/action/openapp?corpid=YOUR_CORP_ID&container_type=work_platform&app_id=YOUR_APP_ID&redirect_type=jump&redirect_url=http://203.0.113.10:8000/gis/#/laowu/nochecklogin";
            notice.msg.link.messageUrl = url1;
            notice.msg.link.picUrl = "@lADOADmaWMzazQKA";
            string paramsRequest = JsonConvert.SerializeObject(notice);
            byte[] requestBody = System.Text.Encoding.UTF8.GetBytes(paramsRequest);
            Stream stream = httpWebRequest.GetRequestStream();
            stream.Write(requestBody, 0, requestBody.Length);
            stream.Close();
            WebResponse response = httpWebRequest.GetResponse();
            StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string result = streamReader.ReadToEnd();
            streamReader.Close();
        }

        /// <summary>
        /// 隐患整改 钉钉日程提醒
        /// </summary>
        public string CreateDDTaskTips(string userId, string projectName)
        {
            try
            {
                // Creates a DingTalk to-do for the user, addressed by the unionid from
                // GetUserInfo, with the token sent in the x-acs-dingtalk-access-token header
                // rather than in the query. Returns an empty string when the request completes and
                // the exception message otherwise, including HTTP error statuses, which
                // GetResponse raises as WebException.
                DingDingOper oper = new DingDingOper();
                string token = oper.GetToken();
                // If the user lookup fails, unionid is whatever the empty DDUserInfo holds, and
                // that value goes into both the path and the executor list.
                string unionid = GetUserInfo(token, userId).unionid;
                string url = "https://api.dingtalk.com//v1.0/todo/users/" + unionid + "/tasks?operatorId=";
                HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Headers.Add("x-acs-dingtalk-access-token", token);
                TaskInfo notice = new TaskInfo();
                notice.subject = "GIS隐患整改流程劳务责任人签字提醒，工程名称：" + projectName;
                notice.executorIds = new List<string>();
                notice.executorIds.Add(unionid);
                notice.detailUrl = new DetailUrl();
                string url1 = "http://203.0.113.10:8000/gis/#/laowu/nochecklogin";
                notice.detailUrl.appUrl = url1;
                string paramsRequest = JsonConvert.SerializeObject(notice);
                byte[] requestBody = System.Text.Encoding.UTF8.GetBytes(paramsRequest);
                Stream stream = httpWebRequest.GetRequestStream();
                stream.Write(requestBody, 0, requestBody.Length);
                stream.Close();
                WebResponse response = httpWebRequest.GetResponse();
                StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                string result = streamReader.ReadToEnd();
                streamReader.Close();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        /// <summary>
        /// 获取钉钉使用的项目信息列表
        /// </summary>
        public ProjectInfoForDD GetProjectLisForDD()
        {
            // Reads every row of the view v_project_info_yl through the 'project' connection and
            // returns each row as a list of column-name and text-value pairs. code 1001 marks a
            // null table or a reported error and 1000 an exception; success leaves code and errMsg
            // as constructed.
            ProjectInfoForDD data = new ProjectInfoForDD();
            string connString = ConnectionStringManager.GetConnString("project");
            string errMsg = "";
            try
            {
                string sql = "select * from v_project_info_yl";
                DataTable dataTable = DataBaseHelper.ExecuteDataTable(sql, connString, out errMsg);
                if (dataTable == null || !string.IsNullOrWhiteSpace(errMsg))
                {
                    data.code = 1001;
                    data.errMsg = "未获取到数据，" + errMsg;
                    return data;
                }
                // Column names are captured once so every row yields pairs in the same order: a
                // view with columns A and B turns each row into [A=…, B=…].
                List<string> columnName = new List<string>();
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    string a = dataTable.Columns[i].ColumnName;
                    columnName.Add(a);
                }
                data.data = new List<List<TableValue>>();
                foreach (DataRow row in dataTable.Rows)
                {
                    List<TableValue> listOne = new List<TableValue>();
                    for (int i = 0; i < columnName.Count; i++)
                    {
                        TableValue tableValue = new TableValue();
                        tableValue.FieldName = columnName[i];
                        tableValue.FieldValue = DBTool.ToString(row[columnName[i]]);
                        listOne.Add(tableValue);
                    }

                    data.data.Add(listOne);
                }
            }
            catch (Exception ex)
            {
                data.code = 1000;
                data.errMsg = ex.Message;
            }

            return data;
        }

        /// <summary>
        /// 本地考勤数据上传
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Status SyncLocalizedAttendanceInfo(List<LocalizedAttendanceModal> data)
        {
            // Merges uploaded sign-in and sign-out punches into 人员考勤记录表, keyed by user id and
            // date. An existing day keeps the earliest sign-in and the latest sign-out, and a
            // missing day is inserted with device 人脸打卡 and the contract and insurance codes.
            // Records are processed in order without a transaction, so the first failure stops the
            // rest, earlier writes stay, and the result carries statusCode '1005' and the message.
            Status status = new Status() { statusCode = "0000", errMsg = "" };
            try
            {
                string connString = ConnectionStringManager.GetConnString("DradanexProjectDB");
                // This is the same latest-per-name-and-type contract query used by InsertKQ, read
                // once and reused for every uploaded record.
                string sql = "select * from (select *,ROW_NUMBER() over( PARTITION BY 用户名称,文件类型 order by 上传时间 desc) as row from 合同信息表 where (是否删除 is null or 是否删除<>1))t1 where t1.row=1";
                DataTable dataTable = DataBaseHelper.ExecuteDataTable(sql, out string errMsg);
                for (int i = 0; i < data.Count; i++)
                {
                    LocalizedAttendanceModal model = data[i];
                    int D1 = 0, D2 = 0;

                    // D1 and D2 are computed as in InsertKQ but against the uploaded date, and
                    // they are used only when a new row is inserted.
                    DataRow[] listht = dataTable.Select("用户名称='" + FilterEscape(model.name) + "' and 文件类型='劳动合同'");
                    DataRow[] listbx = dataTable.Select("用户名称 like '%," + FilterLikeEscape(model.name) + ",%' and 文件类型='保险'");

                    #region 合同状态
                    if (listht.Length == 0)
                    {
                        D1 = 1;
                    }
                    else
                    {
                        if (DBTool.ToString(listht[0]["是否失效"]) == "1")
                        {
                            if (DateTime.Parse(DBTool.ToString(model.date)) < DateTime.Parse(DBTool.ToString(listht[0]["失效时间"])))
                            {
                                D1 = 3;
                            }
                            if (DateTime.Parse(DBTool.ToString(model.date)) >= DateTime.Parse(DBTool.ToString(listht[0]["失效时间"])))
                            {
                                D1 = 2;
                            }
                        }
                        else
                        {
                            D1 = 4;
                        }
                    }
                    #endregion

                    #region 保险状态
                    if (listbx.Length == 0)
                    {
                        D2 = 1;
                    }
                    else
                    {
                        if (DBTool.ToString(listbx[0]["是否失效"]) == "1")
                        {
                            if (DateTime.Parse(DBTool.ToString(model.date)) < DateTime.Parse(DBTool.ToString(listbx[0]["失效时间"])))
                            {
                                D2 = 3;
                            }
                            if (DateTime.Parse(DBTool.ToString(model.date)) >= DateTime.Parse(DBTool.ToString(listbx[0]["失效时间"])))
                            {
                                D2 = 2;
                            }

                        }
                        else
                        {
                            D2 = 4;
                        }
                    }
                    #endregion

                    string errInfo = "";
                    string sql1 = "";

                    // The count decides between insert and update for both punch types.
                    int count = DataBaseHelper.GetRecordCount("select ID from 人员考勤记录表 where 用户ID = '" + SqlEscape(model.userId) + "' and 考勤日期 = '" + SqlEscape(model.date) + "'", connString, out errInfo);
                    if (model.type == "签到")
                    {
                        if (count > 0)
                        {
                            string t = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 签到时间 from 人员考勤记录表 where 用户ID = '" + SqlEscape(model.userId) + "' and 考勤日期 = '" + SqlEscape(model.date) + "'", connString, out errInfo));
                            // Sign-in is overwritten only when it is empty or later than the
                            // upload: a stored 08:20 with an upload of 08:05 is updated, while an
                            // upload of 08:30 leaves sql1 empty, so nothing runs.
                            if (string.IsNullOrWhiteSpace(t) || Convert.ToDateTime(t) > Convert.ToDateTime(model.checkTime)) sql1 = "update 人员考勤记录表 set 签到时间 = '" + SqlEscape(model.checkTime) + "' where 用户ID = '" + SqlEscape(model.userId) + "' and 考勤日期 = '" + SqlEscape(model.date) + "'";
                        }
                        else
                        {
                            sql1 = string.Format(@"insert into 人员考勤记录表(用户ID,姓名,考勤组,考勤日期,考勤地址,打卡设备,项目名称,职位,签到时间,工程编码,合同状态,保险状态,打卡照片,打卡坐标,考勤坐标)
                                        values('{0}','{1}','{2}','{3}','{4}','人脸打卡','{5}',
                                        '{6}','{7}','{8}','{9}','{10}','{11}','{12}','{13}')", SqlEscape(model.userId), SqlEscape(model.name),
                                        SqlEscape(model.group), SqlEscape(model.date), SqlEscape(model.address), SqlEscape(model.projectName), SqlEscape(model.job), SqlEscape(model.checkTime), SqlEscape(model.projectCode), D1, D2, SqlEscape(model.img),
                                        SqlEscape(model.checkCoordinate), SqlEscape(model.attendanceCoordinate));
                        }
                    }
                    else if (model.type == "签退")
                    {
                        if (count > 0)
                        {
                            string t = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 签退时间 from 人员考勤记录表 where 用户ID = '" + SqlEscape(model.userId) + "' and 考勤日期 = '" + SqlEscape(model.date) + "'", connString, out errInfo));
                            // Sign-out is overwritten only when it is empty or earlier than the
                            // upload, which keeps the day's latest punch.
                            if (string.IsNullOrWhiteSpace(t) || Convert.ToDateTime(t) < Convert.ToDateTime(model.checkTime)) sql1 = "update 人员考勤记录表 set 签退时间 = '" + SqlEscape(model.checkTime) + "' where 用户ID = '" + SqlEscape(model.userId) + "' and 考勤日期 = '" + SqlEscape(model.date) + "'";
                        }
                        else
                        {
                            // A sign-out with no row for the day creates a row holding only 签退时间,
                            // with 签到时间 unset.
                            sql1 = string.Format(@"insert into 人员考勤记录表(用户ID,姓名,考勤组,考勤日期,考勤地址,打卡设备,项目名称,职位,签退时间,工程编码,合同状态,保险状态,打卡照片,打卡坐标,考勤坐标)
                                        values('{0}','{1}','{2}','{3}','{4}','人脸打卡','{5}',
                                        '{6}','{7}','{8}','{9}','{10}','{11}','{12}','{13}')", SqlEscape(model.userId), SqlEscape(model.name),
                                        SqlEscape(model.group), SqlEscape(model.date), SqlEscape(model.address), SqlEscape(model.projectName), SqlEscape(model.job), SqlEscape(model.checkTime), SqlEscape(model.projectCode), D1, D2, SqlEscape(model.img),
                                        SqlEscape(model.checkCoordinate), SqlEscape(model.attendanceCoordinate));
                        }
                    }
                    else
                    {
                        // Any type other than 签到 or 签退 aborts the remaining records here.
                        throw new Exception("未识别到的打卡类型！");
                    }

                    if (!string.IsNullOrWhiteSpace(sql1))
                    {
                        int res = DataBaseHelper.ExecuteNonQuery(sql1, connString, out errInfo);
                        // A write that affects no row or reports an error throws, which turns the
                        // whole result into status '1005'.
                        if (res < 1 || !string.IsNullOrWhiteSpace(errInfo)) throw new Exception("添加考勤数据失败！" + errInfo);
                    }

                }               
            }
            catch (Exception ex)
            {
                status.statusCode = "1005";
                status.errMsg = ex.Message;
            }

            return status;
        }
    }
}
