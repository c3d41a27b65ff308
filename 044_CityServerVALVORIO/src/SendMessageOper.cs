/*
 * Sends SMS text to an HTTP gateway with an MD5 signature, looks up department names for users or
 * flows, and lists work orders with paging. The listing path runs through GetCaseOverviewBoxSqlV2,
 * which reads event configuration, unions each event's main table into one column shape with
 * summary columns 摘要0..摘要n-1, and wraps that with joins to the latest flow step.
 * GetCaseOverviewBoxWithPaging then runs a count query and a paged query on two threads and maps
 * each row to a CaseItem. JM_ResertDepartment writes comma-terminated 处理部门 and 处理站点 lists, which
 * the department filter in the SQL builder matches with '%name,%'. Every public method reports
 * through statusCode and errMsg, with "0000" meaning success.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using TelnoDex;
using Robot;
using System.Web;
using CityWorkFlow.Module;
using CityServer.Lawer;
using CityWorkFlow.Entity;
using System.Data;
using System.Linq;

namespace CityServer.VALVORIO
{
    /// <summary>
    /// Holds no fields, so instances carry no state between calls. Each call builds its SQL and
    /// results from its arguments and from configuration tables.
    /// </summary>
    public class SendMessageOper
    {
        /// <summary>
        /// 短信发送
        /// </summary>
        /// <param name="phonelist"></param>
        /// <param name="msg"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void SendMessage(string phonelist, string msg, out string statusCode, out string errMsg)
        {
            // Starts as success; only a gateway reply whose respCode is not "0" changes it to
            // "EX1001". Network and parsing exceptions are not caught here and reach the caller.
            statusCode = "0000";
            errMsg = "";
            string Url = "http://203.0.113.10:8860/sendSms";
            string resultStr = "";
            string custCode = "";//客户号
            string custPwd = "";//密码
            // Account and password come from the data dictionary group "短信平台对接配置". If an entry is
            // missing, its value stays empty; if a name appears twice, the later entry wins.
            foreach(DataDict dict in WorkFlowSupport.getDataDict("短信平台对接配置"))
            {
                if(dict.NODENAME=="用户账号")
                {
                    custCode = dict.NODEVALUE;
                }
                if(dict.NODENAME=="用户密码")
                {
                    custPwd = dict.NODEVALUE;
                }
            }
            MessageModel messageModel = new MessageModel();
            messageModel.cust_code = custCode;
            // The bracketed prefix is added before signing, so the MD5 covers exactly the text the
            // gateway receives.
            messageModel.content = "【示例单位】"+msg;
            // sign is the uppercase hex MD5 of the content followed by the password. For example,
            // content "X" and password "p" hash the UTF-8 bytes of "Xp".
            messageModel.sign = getMd5HexString(messageModel.content + custPwd);
            // phonelist is passed through as given; no splitting or validation happens here.
            messageModel.destMobiles = phonelist;
            //将c#对象换成json字符串
            HttpWebRequest request = WebRequest.Create(Url) as HttpWebRequest;
            //发送端必须说明是发送的json，是上面那个content-type名字但对应的类型是application/json 
            //不过没说明写参数的格式和编码
            request.ContentType = "application/json	";
            request.Method = "POST";
            // ContentLength must be the UTF-8 byte count, not the string length, because each
            // Chinese character takes three bytes in UTF-8.
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageModel));
            request.ContentLength = bytes.Length;

            //把json对象以post方式发送到url
            using (Stream reqStream = request.GetRequestStream())
            {
                reqStream.Write(bytes, 0, bytes.Length);
                reqStream.Close();
            }
            // GetResponse throws WebException for error HTTP statuses, so only successful replies
            // reach the JSON parsing below.
            using (StreamReader sr = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream(), Encoding.UTF8))
            {
                resultStr = sr.ReadToEnd();
            }
            // The reply body is parsed as RequestModel, and only respCode and respMsg are read
            // from it.
            RequestModel res = JsonConvert.DeserializeObject<RequestModel>(resultStr);
            if (res.respCode!="0")
            {
                statusCode = "EX1001";
                errMsg = res.respMsg;
            }
        }

        /// <summary>
        /// 字节数组转换成十六进制数据
        /// </summary>
        /// <param name="bt"></param>
        /// <returns></returns>
        private static string ByteToHexString(byte bt)
        {
            // {0:X} gives uppercase hex without a leading zero, so PadLeft restores two digits.
            // For example, 10 becomes "A" and then "0A", while 255 stays "FF".
            return string.Format("{0:X}", bt).PadLeft(2, '0');
        }
        /// <summary>
        /// 数组转字符串
        /// </summary>
        /// <param name="bArray"></param>
        /// <returns></returns>
        private static string ByteArrayToHexString(byte[] bArray)
        {
            // Appends two hex digits per byte in array order, so {0x0A, 0xFF} gives "0AFF". A
            // 16-byte MD5 digest yields 32 characters.
            string result = "";
            for (int i = 0; i < bArray.Length; i++)
                result = result + ByteToHexString(bArray[i]);
            return result;
        }
        public static string getMd5HexString(string strInput)
        {
            // Any failure, including a null input rejected by GetBytes, is caught and returned as
            // null rather than thrown.
            try
            {
                System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] b = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(strInput));
                // Clear releases the hash object's resources after the digest in b has been
                // computed.
                md5.Clear();
                return ByteArrayToHexString(b);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal; for
            // example, a'b becomes a''b. A null value is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 根据用户姓名获取部门
        /// </summary>
        /// <param name="userList"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> JM_GetDepartment(string userList, out string statusCode, out string errMsg)
        {
            // Result codes are "0000" for success and "CX1001" when the database helper reports an
            // error. Any exception gives "EX1001", including a null userList failing at Split.
            statusCode = "0000";
            errMsg = "";
            List<string> list = new List<string>();
            try
            {
                //根据用户姓名获取部门
                string strSql = @" select distinct groups.名称 as 部门 from FLOW_USERS users
                      left join  FLOW_USER_ROLE roles on users.用户ID=roles.用户ID   
                      left join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                      where groups.类型='1'";
                // userList is comma separated, and each name is quoted and escaped, so "a,b"
                // becomes 'a','b' inside the in (...) list. Names are not trimmed, so a space
                // after a comma becomes part of the next name.
                string[] users = userList.Split(',');
                string strUserList = "";
                for (int i=0;i<users.Length;i++)
                {
                    strUserList = strUserList + "'"+EscapeSql(users[i]) + "',";
                }
                // TrimEnd removes the trailing comma left by the loop. An empty userList still
                // yields one '' entry, because Split returns one empty element.
                strUserList = strUserList.TrimEnd(',');
                strSql = strSql + " and users.名称 in ("+ strUserList + ")";
                // groups.类型='1' keeps only groups of that type, and distinct collapses users who
                // share a department into one name.
                DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "查询错误:" + errMsg;
                    statusCode = "CX1001";
                    return null;
                }
                foreach (DataRow row in dt.Rows)
                {
                    string dep = DBTool.ToString(row["部门"]);
                    list.Add(dep);
                }
                return list;
            }
            catch (Exception err)
            {
                errMsg = err.Message;
                statusCode = "EX1001";
                return null;
            }
        }

        /// <summary>
        /// 根据用户姓名获取部门post
        /// </summary>
        /// <param name="request"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> JM_GetDepartmentPost(Stream request, out string statusCode, out string errMsg)
        {
            // The body is read as form-urlencoded text using Encoding.Default. Disposing the
            // reader also closes the request stream.
            using (StreamReader reader = new StreamReader(request, Encoding.Default))
            {
                NameValueCollection postRequest = HttpUtility.ParseQueryString(reader.ReadToEnd());
                // A missing userList key yields null, which JM_GetDepartment reports as "EX1001".
                string userList = postRequest["userList"];
                return JM_GetDepartment(userList, out statusCode, out errMsg);
            }
        }
        /// <summary>
        /// 获取工单查询列表
        /// </summary>
        /// <param name="totalNum">符合条件的总的记录数</param>
        /// <param name="statusCode">服务操作状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>符合条件的工单列表</returns>
        public List<CaseItem> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string department, string reporDateFrom, string reporDateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // An empty SQL string from the builder means no event configuration matched. In that
            // case an empty list is returned with totalNum 0 and status "0000".
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            //声明数据集
            List<CaseItem> caseList = new List<CaseItem>();
            //构建查询工单列表的SQL语句
            string strSql = GetCaseOverviewBoxSqlV2(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, department, reporDateFrom, reporDateTo);
            if (string.IsNullOrEmpty(strSql))
            {
                return caseList;
            }
            //使用线程执行SQL
            Robot.CaseThreadMethod task = new Robot.CaseThreadMethod();
            // sqlCount receives the SQL before paging is applied below, so totalNum reflects every
            // matching row rather than one page.
            task.sqlCount = strSql;
            Thread thread = new Thread(task.GetRecordCount);
            thread.Start(task);
            // Paging applies only when pageSize and pageIndex are positive and sortFields is
            // given; otherwise every matching row is returned. For example, pageSize 20 and
            // pageIndex 3 give start 41 and end 61.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int start = pageSize * (pageIndex - 1) + 1, end = (pageSize * pageIndex) + 1;
                strSql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, start, end, direction == "desc");
            }
            task.sqlDt = strSql;
            Thread queryThread = new Thread(task.GetDataTable);
            queryThread.Start(task);
            // Both joins must complete before task.count and task.dt are read, because the two
            // queries run on those threads.
            thread.Join();
            queryThread.Join();
            totalNum = task.count;
            DataTable dt = task.dt;
            // A null table gives statusCode "1004" and a null list, not an empty one.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Delay records for every case number in the table are fetched in one call and then
            // filtered per row below.
            List<DelayInfo> delayInfo = EventMethod.ApplyDelayQuery(dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList());

            // Caches summary field labels per event name, so GetSummaryFieldName runs once per
            // distinct event in the result.
            Dictionary<string, List<string>> fields = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                CaseItem item = new CaseItem();
                
                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.IsOver = DBTool.ToString(row["是否结束"]);
                item.EventState = DBTool.ToString(row["事件状态"]);
                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.XY = DBTool.ToString(row["坐标位置"]);
                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);
                // The 关注 column exists only when the SQL was built with a userId, so it is read
                // only in that case.
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    item.IsFav = DBTool.ToInt(row["关注"]);
                }
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);
                item.caseState = DBTool.ToString(row["工单当前状态"]);
                List<string> fd = new List<string>();
                if (!fields.ContainsKey(item.EventName))
                {
                    fd = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    fields.Add(item.EventName, fd);
                }
                else
                {
                    fd = fields[item.EventName];
                }
                // fd[0] holds comma-separated summary labels, and label j pairs with column 摘要j
                // produced by the SQL builder.
                string[] ss = fd[0].Split(',');
                for (int j = 0; j < ss.Length; j++)
                {
                    // Blank summary values are skipped entirely, so neither text gets an empty
                    // segment.
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + j].ToString()))
                    {
                        // Summary joins the values with " — ". SummaryDetail pairs each label with
                        // its value and separates the pairs with the HTML entity &emsp;.
                        item.Summary = item.Summary + dt.Rows[i]["摘要" + j].ToString() + " — ";
                        item.SummaryDetail = item.SummaryDetail + ss[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                // Removes the trailing separator. "L：A&emsp;" ends in the six-character entity, so
                // the text is cut at the last '&' and becomes "L：A".
                int index = item.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0 && item.SummaryDetail.Trim().Substring(index).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(index).Trim();
                }
                // Likewise, "a — b — " trims to "a — b —". Its last '—' is the final character, so
                // the text is cut there and trimmed to "a — b".
                index = item.Summary.Trim().LastIndexOf('—');
                if (index >= 0 && item.Summary.Trim().Substring(index).Length == 1)
                {
                    item.Summary = item.Summary.Remove(index).Trim();
                }
                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);
                // Index 0 goes to IsOverTime and index 1 to OverTimeInfo, so the returned list
                // must hold at least two entries.
                List<string> overTimeInfo = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = overTimeInfo[0];
                item.OverTimeInfo = overTimeInfo[1];
                item.delayInfo = delayInfo.Where(d=>d.caseNo==item.CaseNo).ToList();
                // IsApplyDelay is "1" when at least one delay record matches this case number, and
                // "0" otherwise.
                item.IsApplyDelay = item.delayInfo.Count>0?"1":"0";
                // No user ID is passed, so the read time comes from a matching record for this
                // case and node regardless of operator.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, "");
                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);
                caseList.Add(item);
            }
            return caseList;
        }

        /// <summary>
        /// 获取工单阅读时间
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="userID">人ID</param>
        /// <returns>人阅读工单的时间（如果没有相关记录，返回NULL）</returns>
        public string GetReadCaseTime(string caseNo, string nodeName = "", string userID = "")
        {
            // A given userID is converted to a name, because the filter below compares against
            // 操作人名称 rather than an ID.
            string operName = "";
            if (!string.IsNullOrWhiteSpace(userID))
            {
                operName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            }
            // Keeps rows with 移交方向 0 for this case and node, and top 1 returns at most one 操作时间.
            string sql = string.Format("select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{0}' and 节点名称 = '{1}'", EscapeSql(caseNo), EscapeSql(nodeName));
            if (!string.IsNullOrWhiteSpace(operName))
            {
                sql += string.Format(" and 操作人名称 = '{0}'", EscapeSql(operName));
            }
            object obj = Robot.DatabaseHelper.Instance.ExecuteScalar(sql);
            // When there is no row, an empty string is returned, not null.
            if (obj == null)
            {
                return "";
            }
            return DBTool.ToDateString(obj);
        }

        /// <summary>
        /// Returns the SQL for the work-order list without running it. It does run configuration
        /// and schema queries while building, and it may add an int 是否删除 column to event main
        /// tables that lack one.
        /// </summary>
        public static string GetCaseOverviewBoxSqlV2(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string department = "", string reporDateFrom = "", string reporDateTo = "")
        {

            string errMsg = "";
            // Stage one selects the event configurations to include. where 1=1 lets each optional
            // filter be appended starting with " and".
            string sqlEvent = @"select distinct 工单事件配置表.* from 工单事件配置表 
                             join [工单事件流程配置表] on 工单事件配置表.[事件名称]=工单事件流程配置表.事件名称
                             where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Comma lists become quoted in-lists; for example, businessType "A,B" gives in
                // ('A','B').
                sqlEvent += string.Format(" and 工单事件配置表.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select((string a) => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sqlEvent += string.Format(" and 工单事件配置表.事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select((string a) => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sqlEvent += string.Format(" and 工单事件流程配置表.[流程名称] in ({0}) ", string.Join(",", flowName.Split(',').Select((string a) => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // "业务系统" excludes events whose 事件权限 contains ",工程管理". Any other value keeps only
                // events whose 事件权限 contains a comma followed by that value. A blank sysType
                // applies no permission filter.
                switch (sysType)
                {
                    case "业务系统":
                        sqlEvent += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sqlEvent += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sqlEvent += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        break;
                }
            }
            DataTable dtEvent = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlEvent);
            // Without any matching event no union can be built, and the empty string tells the
            // caller to return an empty list.
            if (dtEvent == null || dtEvent.Rows.Count == 0)
            {
                return "";
            }
            int fieldNum = 0;
            // fieldNum is the largest summary field count among the events, so every union branch
            // gets the same 摘要0..摘要(fieldNum-1) columns. For example, events with "a,b,c" and "d"
            // give fieldNum 3. An empty 摘要字段 still counts as one, because Split returns one empty
            // element.
            foreach (DataRow rowEvent in dtEvent.Rows)
            {
                fieldNum = Math.Max(rowEvent["摘要字段"].ToString().Split(',').Length, fieldNum);
            }
            // Every branch starts with the same thirteen columns in the same order, which union
            // all requires.
            sqlEvent = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,处理部门";
            List<string> table = new List<string>();
            for (int i = 0; i < dtEvent.Rows.Count; i++)
            {
                DataRow rowEvent = dtEvent.Rows[i];
                string[] fieldList = rowEvent["摘要字段"].ToString().Split(',');
                // Joins the field configuration with information_schema.columns to get each
                // summary field's DATA_TYPE. Only fields that are both configured and present in
                // the table are returned.
                string sqlField = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", rowEvent["事件主表"].ToString());
                if (fieldList.Length > 0)
                {
                    sqlField += string.Format(" and 字段名 in ({0})", string.Join(",", fieldList.Select((string a) => string.Format("'{0}'", EscapeSql(a)))));
                }
                DataTable dtField = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlField);
                // For the event with only "d" in the example above, j = 1 and j = 2 produce '' as
                // 摘要1 and '' as 摘要2, so its column count matches.
                for (int j = 0; j < fieldNum; j++)
                {
                    bool isExist = false;
                    if (fieldList.Length <= j || fieldList[j] == "")
                    {
                        sqlEvent += ",'' as 摘要" + j;
                        continue;
                    }
                    for (int k = 0; k < dtField.Rows.Count; k++)
                    {
                        if (dtField.Rows[k]["字段名"].ToString().Equals(fieldList[j]))
                        {
                            // date and datetime columns use convert style 20, giving text such as
                            // yyyy-mm-dd hh:mi:ss. Other types use the default style. All become
                            // varchar(500), so each union column has one type.
                            if (dtField.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || dtField.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                sqlEvent += ", convert(varchar(500)," + fieldList[j] + ",20) as 摘要" + j;
                            }
                            else
                            {
                                sqlEvent += ", convert(varchar(500)," + fieldList[j] + ") as 摘要" + j;
                            }
                            isExist = true;
                            break;
                        }
                    }
                    // A configured name missing from the table's schema becomes an empty column
                    // instead of a reference to a nonexistent column.
                    if (!isExist)
                    {
                        sqlEvent += ",'' as 摘要" + j;
                    }
                }
                // Main tables without a 是否删除 column are collected, because that column is selected
                // in every branch and filtered at the end.
                if (!Robot.DatabaseHelper.Instance.ExistColumn(rowEvent["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    table.Add(rowEvent["事件主表"].ToString());
                }
                // Each branch keeps only rows of its own event name, so a main table shared by
                // several events contributes only this event's rows.
                sqlEvent += " from " + rowEvent["事件主表"].ToString() + @" where 事件名称 = '" + rowEvent["事件名称"].ToString() + "'";
                // " union all" is appended between branches but not after the last one.
                if (i + 1 >= dtEvent.Rows.Count)
                {
                    break;
                }
                else
                {
                    sqlEvent += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,处理部门";
                }
            }
            // Missing 是否删除 columns are added as int to all collected tables in one call, before
            // the built SQL is returned.
            if (table.Count > 0)
            {
                Robot.DatabaseHelper.Instance.InsertColumn(table.ToArray(),
                    new string[] { "是否删除" },
                    new string[] { "int" }, ref errMsg);
            }
            // Stage two wraps the union as T and joins the case state, latest flow step, flow,
            // node, handler user, and the event, node and flow configurations. landNow numbers
            // each 案件编号's LANDFLOWGLOB rows by ID0 descending after the 历史标志/已办事件 filter and keeps
            // b=1, the highest ID0. A case without such a row drops out, because the join is
            // inner.
            string strSql = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            inner hash join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join  
            (SELECT
	        *
            FROM
            (SELECT
				*, Row_Number () OVER (
					partition BY landEx.案件编号
					ORDER BY
						landEx.ID0 DESC
				) AS b
			FROM  LANDFLOWGLOB landEx 
            where (已办事件 IS NOT NULL and 历史标志 = 1) 
                 or (已办事件 IS NULL and 历史标志 = 0 )
                 or (历史标志=16 and 已办事件 is NULL) 
                 or (历史标志=1 and 已办事件 is NULL)
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sqlEvent);
            // Without a user, the query is only wrapped so later filters can use plain column
            // names. With a user, a left join to 工单用户关注表 sets 关注 to 1 when that user follows the
            // case and 0 otherwise.
            if (string.IsNullOrWhiteSpace(userId))
            {
                strSql = string.Format("select mainTable.* from ({0}) mainTable ", strSql);
            }
            else
            {
                //将关注置0或1
                strSql = string.Format("select mainTable.* from" +
                "(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable " +
                    "LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable"
                    , strSql, EscapeSql(userId));
            }
            // Stage three appends optional filters against the wrapped columns.
            strSql += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Stations are matched by substring and combined with OR; for example, "A,B" gives
                // (处理站点 like '%A%' or 处理站点 like '%B%').
                string[] stations = station.Split(',');

                List<string> stationOR = new List<string>();
                for (int i = 0; i < stations.Length; i++)
                {
                    stationOR.Add(" 处理站点 like '%" + EscapeSql(stations[i]) + "%' ");
                }
                strSql += " and (" + string.Join("or", stationOR) + ")";
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                strSql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select((string a) => string.Format("'{0}'", EscapeSql(a)))));
            }
            // The keyword is trimmed and escaped once. It is then matched as a substring against
            // six fixed columns and every 摘要 column, with the closing parenthesis added after the
            // summary terms.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = EscapeSql(eventInfo.Trim());
                strSql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string con = "";
                for (int i = 0; i < fieldNum; i++)
                {
                    con += string.Format(" or 摘要"+ i+ " like '%{0}%'", eventInfo);
                }
                strSql = string.Concat(strSql, con, ")");
            }
            // Both ends must be present, or the range is ignored. A dateFrom that fails TryParse
            // leaves DateTime.MinValue as the lower bound.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime madeDateFrom = new DateTime();
                DateTime.TryParse(dateFrom, out madeDateFrom);
                // Setting zh-CN before formatting fixes the culture that ToString uses for both
                // bounds. The setting stays on the current thread after this method returns.
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime madeDateTo = ToolMethod.GetRightDateTo(dateTo);
                strSql = strSql + string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'",
                               madeDateFrom.ToString(), madeDateTo.ToString());
            }
            // Handled the same way as the 承办时间 range, applied to 上报时间.
            if (!string.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {
                DateTime madeDateFrom = new DateTime();
                DateTime.TryParse(reporDateFrom, out madeDateFrom);
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime madeDateTo = ToolMethod.GetRightDateTo(reporDateTo);
                strSql = strSql + string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'",
                               madeDateFrom.ToString(), madeDateTo.ToString());
            }
            if (!string.IsNullOrWhiteSpace(operType))
            {
                strSql += string.Format(" and 操作类型='{0}'", EscapeSql(operType));
            }
            // flowName narrows the event set in stage one and, here, the case rows by 流程名称.
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                strSql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select((string a) => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                strSql += string.Format(" and 节点名称 in ({0})", string.Join(",", flowNodeName.Split(',').Select((string a) => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                strSql += string.Format(" and 是否结束 in ({0})", string.Join(",", caseState.Split(',').Select((string a) => string.Format("'{0}'", EscapeSql(a)))));
            }
            // 处理部门 holds comma-terminated names, as written by JM_ResertDepartment, so the pattern
            // matches a name followed by its comma. For example, "A,B," matches department B.
            if (!string.IsNullOrWhiteSpace(department))
            {
                strSql += string.Format(" and 处理部门 like '%{0},%' ", EscapeSql(department));
            }
            // Rows with 是否删除 = 1 are excluded, and null counts as not deleted.
            strSql += " and (是否删除 is null or 是否删除 <> 1)";
            return strSql;
        }

        /// <summary>
        /// Lists the distinct department names found in 处理部门 of the main tables for one flow's
        /// events. Unlike the other methods, errMsg comes before statusCode in the parameter list.
        /// It returns "CX1001" on a query error, "XZ1001" for a blank flow name and "EX1001" on an
        /// exception.
        /// </summary>
        public List<string> JM_GDZLGetDepartment(string flowname, out string errMsg ,out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<string> list = new List<string>();
            string strSql = "";
            try
            {
                // flowname is used as a single value, not split on commas.
                if (!string.IsNullOrWhiteSpace(flowname))
                {
                    //查询流程所对应的事件
                    strSql = @"select distinct 工单事件配置表.* from 工单事件配置表 
                             join [工单事件流程配置表] on 工单事件配置表.[事件名称]=工单事件流程配置表.事件名称
                             where 1=1 and 工单事件流程配置表.[流程名称] in ('" + EscapeSql(flowname) + "') ";
                    DataTable dtevt = DataBaseHelper.ExecuteDataTable(strSql, out errMsg);
                    //查询主表事件
                    string strUnion = "";
                    // Builds one select per event main table and joins them with union, which also
                    // removes duplicate rows across tables. Rows whose 事件状态 is '无效' are left out.
                    for (int i = 0; i < dtevt.Rows.Count; i++)
                    {
                        strSql = string.Format("select 处理部门 from {0} where 事件状态!='无效'", DBTool.ToString(dtevt.Rows[i]["事件主表"]));
                        if (i != dtevt.Rows.Count - 1)
                        {
                            strUnion = strUnion + strSql + " union ";
                        }
                        else
                        {
                            strUnion = strUnion + strSql;
                        }
                    }
                    // !='NULL' drops the literal text NULL. Rows where 处理部门 is SQL NULL also drop
                    // out, because a comparison with NULL is never true.
                    strSql = string.Format("select distinct * from ({0}) T where 处理部门!='NULL'", strUnion);
                    DataTable dtDepa = DataBaseHelper.ExecuteDataTable(strSql, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        errMsg = "查询错误:" + errMsg;
                        statusCode = "CX1001";
                        return null;
                    }
                    //处理数据集
                    List<string> ll = new List<string>();
                    // Each 处理部门 is a comma list, and blank pieces such as the empty one after a
                    // trailing comma are skipped. For example, "A,B," adds A and B.
                    foreach (DataRow row in dtDepa.Rows)
                    {
                        string[] departs = DBTool.ToString(row["处理部门"]).Split(',');
                        for(int i=0;i<departs.Length;i++)
                        {                            
                            if(!string.IsNullOrWhiteSpace(departs[i]))
                            {
                                ll.Add(departs[i]);
                            }
                        }
                    }
                    // Distinct removes names repeated across rows or tables.
                    return ll.Distinct().ToList();
                }
                else
                {
                    errMsg = "请先配置流程或选择流程!";
                    statusCode = "XZ1001";
                    return null;
                }
            }
            catch (Exception err)
            {
                errMsg = "异常错误:" + err.Message;
                statusCode = "EX1001";
                return null;
            }
        }


        /// <summary>
        /// 工单调整后把处理部门和处理站点更新过来
        /// </summary>
        /// <param name="flowname"></param>
        /// <param name="nodename"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        public void JM_ResertDepartment(string flowname, string nodename, out string errMsg, out string statusCode)
        {
            // Recomputes 处理部门 and 处理站点 for each event of the flow at the given node from the
            // groups of its handling users. Both values are written into 管网运维部派单信息表 and 巡检维修事件表.
            errMsg = "";
            statusCode = "0000";
            try
            {
                //筛选当前流程信息部门详情
                DataTable dtdepa = DataBaseHelper.ExecuteDataTable(@"select distinct 工单流程状态表.事件编号,部门名称 from LANDFLOWGLOB
                      left join 工单流程状态表 on 工单流程状态表.工单编号=LANDFLOWGLOB.案件编号
                      left join FLOWNODE on FLOWNODE.活动ID=LANDFLOWGLOB.活动ID
                      left join ( select users.用户ID,groups.名称 as 部门名称 from FLOW_GROUPS groups
                      left join FLOW_USER_ROLE role on role.机构ID=groups.机构ID
                      left join FLOW_USERS users on users.用户ID=role.用户ID where 类型=1) M on M.用户ID=LANDFLOWGLOB.承办人ID
                      where FLOWNODE.节点名称='" + EscapeSql(nodename) + "' and 案件名称='" + EscapeSql(flowname) + "' order by 工单流程状态表.事件编号 ", out errMsg);

                // Rows are ordered by 事件编号, so each event's departments are adjacent. eventno and
                // dep hold the group currently being collected.
                string eventno = "";
                List<string> dep = new List<string>();
                for (int i = 0; i < dtdepa.Rows.Count; i++)
                {
                    string no = DBTool.ToString(dtdepa.Rows[i]["事件编号"]);
                    string dname = DBTool.ToString(dtdepa.Rows[i]["部门名称"]);
                    // Row 0, or a row with the same event number, extends the current group; a
                    // change of event number flushes the previous group first.
                    if (i == 0 || eventno == no)
                    {
                        eventno = no;
                        dep.Add(dname);
                    }
                    else
                    {
                        // Example: rows (E1,A), (E1,B), (E2,C) write "A,B," for E1 when E2
                        // appears, then start a new group with C. The trailing comma is what the
                        // '%name,%' filter in GetCaseOverviewBoxSqlV2 relies on.
                        string depname = EscapeSql(string.Join(",", dep));
                        // Both updates run in one batch separated by a line break. errMsg is
                        // overwritten by each call, so only the last call's message remains.
                        DataBaseHelper.ExecuteNonQuery("update 管网运维部派单信息表 set 处理部门='" + depname + ",' where 事件编号='" + EscapeSql(eventno) + "' \r\n" +
                                 "update 巡检维修事件表 set 处理部门='" + depname + ",' where 事件编号='" + EscapeSql(eventno) + "'", out errMsg);
                        dep.Clear();
                        eventno = no;
                        dep.Add(dname);
                    }
                }
                // The loop never flushes the final group, so it is written here. With no rows at
                // all, this still runs with an empty event number and writes ',' where 事件编号 is ''.
                string dep最后条记录 = EscapeSql(string.Join(",", dep));
                DataBaseHelper.ExecuteNonQuery("update 管网运维部派单信息表 set 处理部门='" + dep最后条记录 + ",' where 事件编号='" + EscapeSql(eventno) + "' \r\n" +
                                 "update 巡检维修事件表 set 处理部门='" + dep最后条记录 + ",' where 事件编号='" + EscapeSql(eventno) + "'", out errMsg);

                //筛选当前流程站点详情
                DataTable station = DataBaseHelper.ExecuteDataTable(@"select distinct 工单流程状态表.事件编号,站点名称 from LANDFLOWGLOB
                      left join 工单流程状态表 on 工单流程状态表.工单编号=LANDFLOWGLOB.案件编号
                      left join FLOWNODE on FLOWNODE.活动ID=LANDFLOWGLOB.活动ID
                      left join (  select users.用户ID,groups.名称 as 站点名称 from FLOW_GROUPS groups
                             left join FLOW_USER_ROLE role on role.机构ID=groups.机构ID
                             left join FLOW_USERS users on users.用户ID=role.用户ID where 类型=2 and groups.名称 like '站点_%') M on M.用户ID=LANDFLOWGLOB.承办人ID
                      where FLOWNODE.节点名称='" + EscapeSql(nodename) + "' and 案件名称='" + EscapeSql(flowname) + "' order by 工单流程状态表.事件编号", out errMsg);
                // Uses the same grouping for stations, taken from groups of 类型 2 whose name
                // matches '站点_%', where _ matches any single character in LIKE.
                string eno = "";
                List<string> st = new List<string>();
                for (int i = 0; i < station.Rows.Count; i++)
                {
                    string no = DBTool.ToString(station.Rows[i]["事件编号"]);
                    string sname = DBTool.ToString(station.Rows[i]["站点名称"]);
                    if(i == 0 || eno == no )
                    {
                        eno = no;
                        st.Add(sname);
                    }
                    else
                    {
                        string stname = EscapeSql(string.Join(",", st));
                        DataBaseHelper.ExecuteNonQuery("update 管网运维部派单信息表 set 处理站点='" + stname + ",' where 事件编号='" + EscapeSql(eno) + "' \r\n" +
                                 "update 巡检维修事件表 set 处理站点='" + stname + ",' where 事件编号='" + EscapeSql(eno) + "'", out errMsg);
                        st.Clear();
                        eno = no;
                        st.Add(sname);
                    }
                }
                // Flushes the last station group, as done for departments above.
                string stname最后条记录 = EscapeSql(string.Join(",", st));
                DataBaseHelper.ExecuteNonQuery("update 管网运维部派单信息表 set 处理站点='" + stname最后条记录 + ",' where 事件编号='" + EscapeSql(eno) + "' \r\n" +
                                 "update 巡检维修事件表 set 处理站点='" + stname最后条记录 + ",' where 事件编号='" + EscapeSql(eno) + "'", out errMsg);
            }
            catch (Exception err)
            {
                // An exception stops the remaining updates, and this method does not undo updates
                // that already ran.
                errMsg = "异常错误:" + err.Message;
                statusCode = "EX1001";
            }
        }
    }
}
