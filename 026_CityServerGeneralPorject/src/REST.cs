/*
 * Exchanges tokens from a unified login platform for GIS tokens, copies organisations and users
 * into the GIS tables, and passes inspection events to and from a work-order platform. Both token
 * methods read the platform address from SYSDATADICTIONARY and post the caller's token to it. They
 * then match the returned user to a flow_users row by 工号 and create a GUID token there on first
 * use. The submit methods turn rows of 巡检维修事件表 into flat JSON, send it to the work-order service
 * and store the returned 单据编号. The status-sync and post-back methods then find rows by that 单据编号
 * and move them through 待处理, 处理中 and 已处理.
 */
using CityServer.GeneralPorject.Model;
using CityServer.LogManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using TelnoDex;
using Robot;
using Status = CityServer.Lawer.Status;
using DBTool = CityServer.Lawer.DBTool;

using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using CityServer.GeneralPorject.ServiceReferenceOfEldeTor;
using CityServer.GeneralPorject.DAL;

namespace CityServer.GeneralPorject
{
    public partial class REST: IREST
    {
        #region 3.0综合项目2018-05-22新增服务
        /// <summary>
        /// 通过统一登陆平台的token获取GIS系统的token
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public Message GetTokenByThreeToken(string token)
        {
            // Every exit path builds its reply from this context, so callers always get a JSON
            // body rather than a fault.
            WebOperationContext context = WebOperationContext.Current;
            // Both keys start as empty strings so that every reply, success or error, carries a
            // message field and a token field.
            JObject tokenObject = new JObject();
            tokenObject["message"] = "";
            tokenObject["token"] = "";
            // A blank token is rejected before any database or network work is done.
            if (string.IsNullOrWhiteSpace(token))
            {
                tokenObject["message"] = "token不能为空！";
                Message reply = context.CreateTextResponse(JsonConvert.SerializeObject(tokenObject), "application/json; charset=utf-8");
                return reply;
            }

            // Database, HTTP and JSON failures all land in the catch below and become a message
            // reply, so this method never throws to the caller.
            try
            {
                //获取统一平台的IP，从系统数据字典里面获取
                string url = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(@"SELECT NODEVALUE FROM SYSDATADICTIONARY 
                              WHERE NODENAME = '统一平台IP' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '通用配置')"));

                // A blank dictionary value stops here instead of building a request URL with no
                // host.
                if (string.IsNullOrWhiteSpace(url))
                {
                    tokenObject["message"] = "请配置统一登陆平台的IP地址";
                    Message reply = context.CreateTextResponse(JsonConvert.SerializeObject(tokenObject), "application/json; charset=utf-8");
                    return reply;
                }

                //访问统一登陆平台的api接口，获取登陆人工号
                url = url + "/auth-api/oauth2/accessCheck";
                // The token goes into the query string as given, without URL encoding, and is also
                // sent as a bearer header below; clientId is always sent empty.
                url = url + "?token=" + token + "&type=user&clientId=";

                // HttpWebRequest.GetResponse throws a WebException for non-success HTTP statuses,
                // so an error status from the platform ends in the catch block rather than in the
                // username check.
                HttpWebRequest request = System.Net.WebRequest.Create(url) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Headers["Authorization"] = "Bearer " + token;
                // No body: its length 0 said, as .NET Framework sends it (Mono sends none, which an HTTP server refuses with 411).
                request.ContentLength = 0;

                // The whole body is read as UTF-8 text before it is parsed, so that the raw text
                // can be echoed in the not-found message further down.
                WebResponse response = request.GetResponse();
                StreamReader numReader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                string accessInfuration = numReader.ReadToEnd();
                // Closing the reader also closes the underlying response stream.
                numReader.Close();

                // Of the deserialized reply, only username is used; it is the 工号 looked up in
                // flow_users.
                ResponseModal accessObj = JsonConvert.DeserializeObject(accessInfuration, typeof(ResponseModal)) as ResponseModal;

                // An empty username means the platform did not resolve the token to a user, so no
                // GIS lookup is attempted.
                if (accessObj.username == "")
                {
                    tokenObject["message"] = "获取统一平台对应的工号失败！";
                    Message reply = context.CreateTextResponse(JsonConvert.SerializeObject(tokenObject), "application/json; charset=utf-8");
                    return reply;
                }

                //从gis系统的用户表flow_users中获取gis的token,如果为空则自动生成唯一值；
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from flow_users where 工号 = '" + DBTool.ToString(accessObj.username).Replace("'", "''") + "'");
                // Single quotes in the 工号 are doubled to keep the literal intact; if several rows
                // match, only the first row is used.
                if(dt != null && dt.Rows.Count > 0)
                {
                    // The stored token is reused when present, so repeated logins by the same user
                    // return the same GIS token.
                    string gisToken = DBTool.ToString(dt.Rows[0]["token"]);
                    if(gisToken == "")
                    {
                        string gh = DBTool.ToString(dt.Rows[0]["工号"]);
                        // The "N" format gives 32 hex digits without hyphens, and this value is
                        // written back so that later calls take the reuse branch.
                        gisToken = Guid.NewGuid().ToString("N");
                        // The update is keyed on the 工号 read from the row itself, with quotes
                        // doubled, so it targets the row just found.
                        DatabaseHelper.Instance.ExecuteNonQuery("update flow_users set token = '" + gisToken + "' where 工号 = '" + gh.Replace("'", "''") + "'");  
                    }

                    // The message stays empty on success, which is how a caller can tell the two
                    // outcomes apart.
                    tokenObject["token"] = gisToken;
                }
                else
                {
                    // The platform's raw reply is appended so the unmatched user id can be seen in
                    // the message.
                    tokenObject["message"] = "未在gis系统中查询到相应的用户！" + accessInfuration;
                }

                return context.CreateTextResponse(JsonConvert.SerializeObject(tokenObject), "application/json; charset=utf-8");
            }
            catch (Exception ex)
            {
                // Only the exception message is returned; the token field stays empty.
                tokenObject["message"] = "程序异常！消息：" + ex.Message;

                return context.CreateTextResponse(JsonConvert.SerializeObject(tokenObject), "application/json; charset=utf-8");
            }
        }

        /// <summary>
        /// 同步统一平台的用户及机构
        /// </summary>
        /// <returns></returns>
        public string SyncUserAddData()
        {
            // The whole sync runs inside one try. A failure returns the message text instead of
            // throwing, and success returns an empty string. Rows written before a failure are not
            // undone here.
            try
            {
                //先同步机构，查询gis系统中不存在的机构
                string sql = @"select * from(SELECT * FROM OPENQUERY (SQL, 'select * from tb_sys_org'))  A where  not exists 
                                (select 名称 from flow_groups where 名称 = A.name ) and  A.name not like '%测试%' order by A.parent_id";

                // The query takes organisations from the linked server SQL whose name is not yet
                // in flow_groups and drops names containing 测试. It orders them by parent_id so
                // that rows sharing a parent are processed together.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // One EldeTorOper instance serves both the organisation loop and the user loop.
                DAL.EldeTorOper operObj = new DAL.EldeTorOper();

                foreach (DataRow dr in dt.Rows)
                {
                    string name = DBTool.ToString(dr["name"]);
                    string parentid = DBTool.ToString(dr["parent_id"]);
                    // The parent is resolved in two hops, because GIS ids differ from source ids.
                    // For example, parent_id 5 gives the source name of org 5, and that name gives
                    // the 机构ID of the flow_groups row with the same name. An unmatched name yields
                    // whatever DBTool.ToString makes of a missing scalar.
                    string parentName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(@"SELECT name FROM OPENQUERY (SQL, 'select name from tb_sys_org where id = " + parentid + "')"));
                   
                    string parentGisId = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 机构ID from flow_groups where 名称 = '" + parentName.Replace("'", "''") + "'"));

                    // The source remark column is passed to AddOU as its fourth argument, named
                    // allowSubmit here.
                    string allowSubmit = DBTool.ToString(dr["remark"]);

                    // The third argument of AddOU is always an empty string.
                    operObj.AddOU(parentGisId, name, "", allowSubmit);
                }

                //同步用户

                string userSql = @"select * from (select * from openquery(SQL, 'select * from tb_sys_user')) A where not exists 
                                (select 名称 from flow_users  where 工号 = A.username)";

                // The query selects only source users whose username is not yet a 工号 in
                // flow_users, so a user who already exists is never recreated or updated.
                DataTable userListTable = DatabaseHelper.Instance.ExecuteDataTable(userSql);

                /*****查询特殊角色对应的机构ID******/
                string specialRoleId = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 机构ID from Flow_Groups where 名称 = '业务系统管理员'"));
                // The three group ids are looked up once before the loop, and every newly created
                // user is given all three.
                string shouchiRoleId = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 机构ID from Flow_Groups where 名称 = '手持管理员'"));
                string webgisRoleId = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 机构ID from Flow_Groups where 名称 = 'webgis管理员'"));

                //遍历用户列表
                foreach (DataRow dr in userListTable.Rows)
                {
                    string name = DBTool.ToString(dr["real_name"]);
                    string gh = DBTool.ToString(dr["username"]);
                    string userRemark = DBTool.ToString(dr["id"]);
                    string tel = DBTool.ToString(dr["mobile"]);
                    string email = DBTool.ToString(dr["email"]);
                    string remark = DBTool.ToString(dr["remark"]);

                    // Every created user gets this same fixed value as a password, since passwords
                    // are not copied from the source.
                    string gisPwd = "09C1117C67F03EA4F530BC36E0B9A87081E2233E";//系统暂时不存储密码，统一设置成默认密码

                    // The source username becomes the 工号. Only a positive returned id counts as a
                    // created user, so role rows are written only for users that AddUser reports
                    // as created.
                    int userId = operObj.AddUser("", gh, gisPwd, name, tel, email, remark, "", "", "", "");

                    // A user whose AddUser result is zero or negative gets no role rows at all,
                    // not even the three fixed ones.
                    if (userId > 0)
                    {
                        //先往用户机构关系表插入相应数据
                        //将业务系统管理员、手持管理员、webgis管理员角色添加到相应的用户下
                        string sqlRole = string.Format(@"insert into flow_user_role(用户ID, 机构ID) values({0}, '{1}');
                                                  insert into flow_user_role(用户ID, 机构ID) values({2}, '{3}');
                                                  insert into flow_user_role(用户ID, 机构ID) values({4}, '{5}');", userId, specialRoleId, userId, shouchiRoleId, userId, webgisRoleId);

                        // The three fixed role rows go in as one batched command; the group ids
                        // are quoted as strings in the values list.
                        DatabaseHelper.Instance.ExecuteNonQuery(sqlRole);

                        // The source user id, held in userRemark, finds the user's memberships in
                        // tb_sys_org_user, and those org ids give org names.
                        string userRoleSql = @"select name from OPENQUERY (SQL, 'select * from tb_sys_org') where id in 
                                        (select org_id from openquery(SQL, 'select * from tb_sys_org_user') where  user_id = " + userRemark + ")";

                        DataTable urTable = DatabaseHelper.Instance.ExecuteDataTable(userRoleSql);

                        foreach (DataRow urDr in urTable.Rows)
                        {
                            string strRoleName = DBTool.ToString(urDr["name"]);

                            // Each source org name is mapped to a GIS group by name; names with no
                            // matching flow_groups row are skipped by the check below.
                            string gisRoleId = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 机构ID from flow_groups where 名称 = '" + strRoleName.Replace("'", "''") + "'"));

                            if (!string.IsNullOrWhiteSpace(gisRoleId))
                            {
                                //将userId，roleId插入到flow_user_role表
                                string insertSql = string.Format("insert into flow_user_role(用户ID, 机构ID) values({0}, '{1}')", userId, gisRoleId);
                                DatabaseHelper.Instance.ExecuteNonQuery(insertSql);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Returning a non-empty string is the only failure signal, because success returns
                // "".
                return "程序异常，消息为：" + ex.Message;
            }
            return "";
        }


        /// <summary>
        /// 失败再次发起工单流程
        /// </summary>
        /// <returns></returns>
        public Status AgainSubmitFlowInfoOfEldeTor()
        {
            // On success the result is returned as constructed; failure fields are set only on the
            // first failed row.
            Status result = new Status();
            string errMsg = "";
            try
            {
                // The query selects reported events that never received a 单据编号 and are not
                // deleted, which are exactly the rows a failed or missed submit leaves behind.
                string sql = "select * from 巡检维修事件表 where (单据编号 is NULL or 单据编号='') and 事件名称='事件上报' and (是否删除 is NULL or 是否删除=0)";

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                foreach (DataRow dr in dt.Rows)
                {
                    // These eight fields are the payload keys SubmitFlowInfoOfEldeTor copies into
                    // its JSON, each value as text from the row.
                    List<TableValue> data = new List<TableValue>();
                    TableValue tb = new TableValue();
                    tb.FieldName = "eventNum";
                    tb.FieldValue = DBTool.ToString(dr["事件编号"]);

                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "eventType";
                    tb.FieldValue = DBTool.ToString(dr["事件类型"]);
                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "eventContent";
                    tb.FieldValue = DBTool.ToString(dr["事件内容"]);
                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "eventAddress";
                    tb.FieldValue = DBTool.ToString(dr["坐标位置"]);
                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "eventIncidAddr";
                    tb.FieldValue = DBTool.ToString(dr["事发地址"]);
                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "eventDescription";
                    tb.FieldValue = DBTool.ToString(dr["事件描述"]);
                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "eventReportTime";
                    tb.FieldValue = DBTool.ToString(dr["上报时间"]);
                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "eventReportName";
                    tb.FieldValue = DBTool.ToString(dr["上报人名称"]);
                    data.Add(tb);

                    // A successful submit writes a 单据编号, so that row drops out of this query next
                    // time; the loop stops at the first failure, and a rerun resumes from that
                    // row.
                    Status res = SubmitFlowInfoOfEldeTor(DBTool.ToString(dr["事件编号"]), data);

                    if(res.statusCode != "0000")
                    {
                        result.errMsg = "重新发送事件信息出错";
                        result.statusCode = "-0001";
                        return result;
                    }
                }

                return result;
            }
            catch(Exception ex)
            {
                // The exception is rethrown with only its message, so the original type and stack
                // are not kept.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 3.0 向4.0发起工单
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Status SubmitFlowInfoOfEldeTor(string eventNo, List<TableValue> data)
        {
            Status result = new Status();

            // These fixed keys open every request, with flowcode eventreportwork and workarea 100;
            // a caller's fields are appended after them.
            string json = "\"clientid\":\"YOUR_CLIENT_ID\",\"key\":\"YOUR_CLIENT_KEY\",\"appuserno\":\"YOUR_APP_USER_NO\",\"flowcode\":\"eventreportwork\",\"bustype\":\"1\",\"workarea\":\"100\",";

            try
            {
                foreach (TableValue temp in data)
                {
                    // Names and values are inserted between quotes exactly as given, so every
                    // field reaches the service as a JSON string.
                    json = json + "\"" + temp.FieldName + "\":\"" + temp.FieldValue + "\",";
                }

                // The trailing comma is trimmed before braces are added. For example, the fixed
                // keys plus eventNum E1 give {…,"workarea":"100","eventNum":"E1"}.
                json = "{" + json.TrimEnd(',') + "}";

                // The full JSON is logged before the call, so a failed submit can be traced
                // through its parameters.
                Logger.Append(System.DateTime.Now, "工单平台流程发起接口调用", "AfterEventReport", 1, "开始","参数："+json, DBTool.GetClientIP());
                //调用业务链接接口
                WorkFlowWsServicePortTypeClient client = new CityServer.GeneralPorject.ServiceReferenceOfEldeTor.WorkFlowWsServicePortTypeClient();
                // The JSON travels as one string argument to the generated service client's submit
                // operation.
                string ruturnString = client.submit(json);

                Logger.Append(System.DateTime.Now, "工单平台流程发起接口调用", "AfterEventReport", 1, "成功","接口返回信息：" + ruturnString, DBTool.GetClientIP());
                JObject returnObj = JObject.Parse(ruturnString);

                // Only the exact text "true" counts as success; any other value goes to the else
                // branch with the service's msg.
                if (DBTool.ToString(returnObj["success"]) == "true")
                {
                    //获取返回字符串中的单据编号：保存工单的时候其实没有生成单据编号，在待办中才生成，所以保存工单的时候点击确定返回的数据是：8888888888
                    string returnMsg = DBTool.ToString(returnObj["msg"]).Split(',')[0];
                    // The 单据编号 is the part of msg before the first comma; for example, a msg of
                    // "700019,ok" stores 700019 against this event.
                    string updateSql = "update 巡检维修事件表 set 单据编号='" + returnMsg.Replace("'", "''") + "' where 事件编号='"+ DBTool.ToString(eventNo).Replace("'", "''") + "'";

                    int res = DatabaseHelper.Instance.ExecuteNonQuery(updateSql);

                    // Zero rows updated means no event has this 事件编号, which is reported as -0002
                    // even though the remote submit succeeded.
                    if (res <= 0)
                    {
                        result.errMsg = "插入单据编号出错";
                        result.statusCode = "-0002";
                        return result;
                    }
                }
                else
                {
                    // -0001 marks a rejection by the work-order service, unlike -0002 for a local
                    // update failure.
                    result.statusCode = "-0001";
                    result.errMsg = DBTool.ToString(returnObj["msg"]);
                    return result;
                }
            }
            catch (Exception ex)
            {
                // The failure is logged before the rethrow, which keeps only the message.
                Logger.Append(System.DateTime.Now, "工单平台流程发起接口调用", "AfterEventReport", 1,"失败","错误信息："+ex.Message, DBTool.GetClientIP());
                throw new Exception(ex.Message);
            }

            return result;
        }


        /// <summary>
        /// 同步任务工单状态
        /// </summary>
        /// <returns></returns>
        public Status SyncPatrolTaskInfoOfEldeTor()
        {
            Status result = new Status();
            string errMsg = "";

            // Only events that already have a 单据编号 and are still 待处理 are checked, so finished
            // events are never queried again.
            string sql = "select * from 巡检维修事件表 where (单据编号 <>'' and 单据编号 is not null) and 事件状态='待处理'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // A database error stops the method before any remote call and is reported as -0002.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.statusCode = "-0002";
                result.errMsg = errMsg;
                return result;
            }

            List<string> billnoString = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                billnoString.Add(DBTool.ToString(dr["单据编号"]));
            }

            // All bill numbers go in one comma-joined value; for example, 700019 and 700020 give
            // {"billno":"700019,700020","isFinish":"2"}. With no rows, billno is empty and the
            // call is still made.
            string json = "\"billno\":\"" + string.Join(",", billnoString) + "\",\"isFinish\":\"2\"";
            json = "{" + json + "}";
            try
            {
                Logger.Append(System.DateTime.Now, "工单平台工单状态接口调用", "AfterEventReport", 1, "开始","参数："+json, DBTool.GetClientIP());
                //调用业务链接接口
                WorkFlowWsServicePortTypeClient client = new CityServer.GeneralPorject.ServiceReferenceOfEldeTor.WorkFlowWsServicePortTypeClient();

                // One getBillStatus call covers every pending bill, and the reply is logged in
                // full before parsing.
                string ruturnString = client.getBillStatus(json);
                Logger.Append(System.DateTime.Now, "工单平台工单状态接口调用", "AfterEventReport", 1,"成功", "接口返回信息：" + ruturnString, DBTool.GetClientIP());
                
                // Unlike the submit methods, this check lowercases the success text first, so both
                // "True" and "true" count as success.
                JObject returnObj = JObject.Parse(ruturnString);

                //{"success":True,"msg":"消息","data":[{"billno":"700019","billstatus":"1","endtime":"2018-07-04 18:48:40"},{}]}
                if (DBTool.ToString(returnObj["success"]).ToLower() == "true")
                {
                    // Each element of data is treated as a JSON object carrying billno, billstatus
                    // and endtime.
                    JToken arrayTokens = returnObj["data"];

                    foreach (JObject obj in arrayTokens)
                    {
                        string billno = DBTool.ToString(obj["billno"]);
                        string billstatus = DBTool.ToString(obj["billstatus"]);
                        string endtime = DBTool.ToString(obj["endtime"]);

                        //事件状态billstatus不为0即已处理
                        string clzt = "待处理";
                        // Any billstatus other than "0" marks the event 已处理; "0" writes 待处理 back
                        // unchanged.
                        if (billstatus != "0")
                        {
                            clzt = "已处理";
                        }

                        string updateTimeSql = "";
                        //事件处理时间
                        if (!string.IsNullOrWhiteSpace(endtime))
                        {
                            // 更新时间 is set only when endtime is present, with quotes doubled;
                            // otherwise the column keeps its value.
                            updateTimeSql = ",更新时间='" + endtime.Replace("'", "''") + "'";
                        }

                        // The update is keyed on 单据编号, so every event row sharing that bill number
                        // is changed.
                        string updateSql = "update 巡检维修事件表 set 事件状态='" + clzt + "'" + updateTimeSql + " where 单据编号='" + billno.Replace("'", "''") + "'";

                        int res = DatabaseHelper.Instance.ExecuteNonQuery(updateSql, out errMsg);

                        // An error text or a negative count stops the loop with -0002, but zero
                        // rows updated is accepted and the loop goes on.
                        if (!string.IsNullOrWhiteSpace(errMsg) || res < 0)
                        {
                            result.statusCode = "-0002";
                            result.errMsg = errMsg;
                            return result;
                        }
                    }
                }
                else
                {
                    // A rejected status query changes no rows and returns the service's msg with
                    // -0001.
                    result.statusCode = "-0001";
                    result.errMsg = DBTool.ToString(returnObj["msg"]);
                    return result;
                }
            }
            catch (Exception ex)
            {
                Logger.Append(System.DateTime.Now, "工单平台工单状态接口调用", "AfterEventReport", 1,"失败", "错误信息：" + ex.Message, DBTool.GetClientIP());
                throw new Exception(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// 工单处理结果回传，请确保参数都有
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Status PostBackCaseInfo(List<TableValue> data) 
        {
            Status result = new Status();
            string caseNo = "";
            string errMsg = "";
            string statusCode = "0000";
            string sql = "";

            try
            {
                // The values travel as SqlParameters; only the column names are spliced into the
                // text, bracket-quoted with any ] doubled.
                List<SqlParameter> Parameter = new List<SqlParameter>();
                int paramIndex = 0;
                // The identifying and reporting fields are never overwritten. caseNo is taken as
                // the key of the WHERE clause, and every other field becomes a SET clause.
                foreach (TableValue temp in data)
                {
                    bool needUpdate = true;
                    switch (temp.FieldName)
                    {
                        case "ID":
                            needUpdate = false;
                            break;
                        case "事件编号":
                            needUpdate = false;
                            break;
                        case "上报人名称":
                            needUpdate = false;
                            break;
                        case "上报人部门":
                            needUpdate = false;
                            break;
                        case "上报时间":
                            needUpdate = false;
                            break;
                        case "caseNo":
                            needUpdate = false;
                            caseNo = temp.FieldValue;
                            Parameter.Add(new SqlParameter("@caseNo", caseNo));
                            break;
                        default:
                            needUpdate = true;
                            break;
                    }

                    if (needUpdate)
                    {
                        // Parameter names are numbered in order of appearance, as @p0, @p1 and so
                        // on, so each one is unique within the statement.
                        string paramName = "@p" + paramIndex++;
                        // Backslashes are removed from 事发地址 and 坐标位置 values only; every other
                        // field is stored as sent.
                        Parameter.Add(new SqlParameter(paramName, (temp.FieldName == "事发地址" || temp.FieldName == "坐标位置")? temp.FieldValue.Replace(@"\","") : temp.FieldValue));
                        // For example, caseNo 700019, 处理结果 已修复 and 坐标位置 1\2 give SET
                        // …,[处理结果]=@p0,[坐标位置]=@p1 WHERE 单据编号=@caseNo, with @p1 holding 12.
                        sql = sql + "[" + temp.FieldName.Replace("]", "]]") + "]=" + paramName + ",";
                    }
                }

                // The data must contain caseNo and at least one updatable field. Without caseNo,
                // @caseNo is never declared; without an updatable field, a comma is left before
                // where. Either way the update cannot run.
                sql = "update 巡检维修事件表 set 事件状态='处理中',更新时间=GETDATE()," + sql.TrimEnd(',') + " where 单据编号=@caseNo and (是否删除 is NULL or 是否删除=0) ";
                int res = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg, Parameter.ToArray());
                // Fewer than one row means no non-deleted event has this 单据编号; either that or an
                // error text is reported as -0001.
                if (res < 1 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    result.errMsg = "数据回传失败";
                    result.statusCode = "-0001";
                    return result;
                }
                else
                {
                    result.errMsg = errMsg;
                    result.statusCode = statusCode;
                    return result;
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown with only its message, so the original type and stack
                // are not kept.
                throw new Exception(ex.Message);
            }
        }

        #endregion

        #region 3.0综合项目2020-05-10新增服务

        /// <summary>
        /// 失败再次向工单平台发起工单流程
        /// </summary>
        /// <returns></returns>
        public Status AgainSubmitFlowInfoToTelbeVo()
        {
            Status result = new Status();
            string errMsg = "";
            try
            {
                // This is the same selection as AgainSubmitFlowInfoOfEldeTor, so whichever
                // resubmit runs first assigns the 单据编号 and removes the row from the other's query.
                string sql = "select * from 巡检维修事件表 where (单据编号 is NULL or 单据编号='') and 事件名称='事件上报' and (是否删除 is NULL or 是否删除=0)";

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

                foreach (DataRow dr in dt.Rows)
                {
                    List<TableValue> data = new List<TableValue>();
                    TableValue tb = new TableValue();
                    // These eleven keys are the payload names this work-order flow uses for the
                    // same event columns. They include the reporter's department and the customer
                    // number, name and phone.
                    tb.FieldName = "sjleixing";
                    tb.FieldValue = DBTool.ToString(dr["事件类型"]);
                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "sjneirong";
                    tb.FieldValue = DBTool.ToString(dr["事件内容"]);
                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "sfdingzhi";
                    tb.FieldValue = DBTool.ToString(dr["事发地址"]);
                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "sfmiaoshu";
                    tb.FieldValue = DBTool.ToString(dr["事件描述"]);
                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "sbrbumen";
                    tb.FieldValue = DBTool.ToString(dr["上报人部门"]);
                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "sbrmingcheng";
                    tb.FieldValue = DBTool.ToString(dr["上报人名称"]);
                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "sbsj";
                    tb.FieldValue = DBTool.ToString(dr["上报时间"]);
                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "cardno";
                    tb.FieldValue = DBTool.ToString(dr["用户编号"]);
                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "cardname";
                    tb.FieldValue = DBTool.ToString(dr["用户名称"]);
                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "phone";
                    tb.FieldValue = DBTool.ToString(dr["用户电话"]);
                    data.Add(tb);

                    tb = new TableValue();
                    tb.FieldName = "zuobiaoweizhi";
                    tb.FieldValue = DBTool.ToString(dr["坐标位置"]);
                    data.Add(tb);

                    // As in the other resubmit, the loop stops at the first failed row, and
                    // earlier rows keep their new 单据编号.
                    Status res = SubmitFlowInfoToTelbeVo(DBTool.ToString(dr["事件编号"]), data);
                    if (res.statusCode != "0000")
                    {
                        result.errMsg = "重新发送事件信息出错";
                        result.statusCode = "-0001";
                        return result;
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 向工单平台发起工单
        /// </summary>
        /// <param name="eventNo"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public Status SubmitFlowInfoToTelbeVo(string eventNo, List<TableValue> data)
        {
            Status result = new Status();

            // These fixed keys differ from SubmitFlowInfoOfEldeTor: flowcode is gisgongdan and
            // there is no workarea.
            string json = "\"clientid\":\"YOUR_CLIENT_ID\",\"key\":\"YOUR_CLIENT_KEY\",\"appuserno\":\"YOUR_APP_USER_NO\",\"flowcode\":\"gisgongdan\",\"bustype\":\"1\",";

            try
            {
                // Unlike the other submit, the start entry carries no parameters, so the JSON sent
                // is not logged.
                Logger.Append(System.DateTime.Now, "工单平台流程发起接口调用", "AfterCreate", 1, "开始", "", DBTool.GetClientIP());
                foreach (TableValue temp in data)
                {
                    json = json + "\"" + temp.FieldName + "\":\"" + temp.FieldValue + "\",";
                }

                json = "{" + json.TrimEnd(',') + "}";
                //调用业务链接接口
                WorkFlowWsService client = new WorkFlowWsService();

                // Parsing happens before the success log, so a reply that is not JSON is logged
                // only by the catch block, as a failure.
                string ruturnString = client.submit(json);
                JObject returnObj = JObject.Parse(ruturnString);
                Logger.Append(System.DateTime.Now, "工单平台流程发起接口调用", "AfterCreate", 1, "成功", "接口返回信息：" + ruturnString, DBTool.GetClientIP());

                // Only the exact text "true" counts as success, as in SubmitFlowInfoOfEldeTor.
                if (DBTool.ToString(returnObj["success"]) == "true")
                {
                    //获取返回字符串中的单据编号
                    string returnMsg = DBTool.ToString(returnObj["msg"]).Split(',')[0];
                    // The 单据编号 is the part of msg before the first comma, stored with quotes
                    // doubled against this event's 事件编号.
                    string updateSql = "update 巡检维修事件表 set 单据编号='" + returnMsg.Replace("'", "''") + "' where 事件编号='" + DBTool.ToString(eventNo).Replace("'", "''") + "'";

                    int res = DatabaseHelper.Instance.ExecuteNonQuery(updateSql);

                    // Zero rows updated means the event number matched nothing locally, reported
                    // as -0002 after a successful remote submit.
                    if (res <= 0)
                    {
                        result.errMsg = "插入单据编号出错";
                        result.statusCode = "-0002";
                        return result;
                    }
                }
                else
                {
                    // A rejection by the service returns its msg with -0001, and the event keeps
                    // an empty 单据编号 for the next resubmit.
                    result.statusCode = "-0001";
                    result.errMsg = DBTool.ToString(returnObj["msg"]);
                    return result;
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and the exception rethrown with only its message.
                Logger.Append(System.DateTime.Now, "工单平台流程发起接口调用", "AfterCreate", 1, "失败", "错误信息：" + ex.Message, DBTool.GetClientIP());
                throw new Exception(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// 智慧平台专用对接程序。其他项目无法使用此方法
        /// </summary>
        /// <returns></returns>
        public Message GetTokenByThreeTokenForQuaviRo(string token)
        {
            // The reply has the same shape and the same early exits as GetTokenByThreeToken; only
            // the platform endpoint and the reply model differ.
            WebOperationContext context = WebOperationContext.Current;
            JObject tokenObject = new JObject();
            tokenObject["message"] = "";
            tokenObject["token"] = "";
            if (string.IsNullOrWhiteSpace(token))
            {
                tokenObject["message"] = "token不能为空！";
                Message reply = context.CreateTextResponse(JsonConvert.SerializeObject(tokenObject), "application/json; charset=utf-8");
                return reply;
            }

            try
            {
                //获取统一平台的IP，从系统数据字典里面获取
                string url = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(@"SELECT NODEVALUE FROM SYSDATADICTIONARY 
                              WHERE NODENAME = '统一平台IP' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '通用配置')"));

                if (string.IsNullOrWhiteSpace(url))
                {
                    tokenObject["message"] = "请配置统一登陆平台的IP地址";
                    Message reply = context.CreateTextResponse(JsonConvert.SerializeObject(tokenObject), "application/json; charset=utf-8");
                    return reply;
                }

                //访问统一登陆平台的api接口，获取登陆人工号
                url = url + "/platform/api/login/authToken";
                // Unlike GetTokenByThreeToken, no Authorization header and no ContentLength are
                // set; the token travels only in the query string.
                url = url + "?token=" + token;

                // Only the part before "?" is logged, so the token itself is kept out of the log.
                Logger.Append(System.DateTime.Now, "统一平台登陆", "GetTokenByThreeTokenForQuaviRo", 1, "开始", "请求URL："+url.Split('?')[0], DBTool.GetClientIP());

                HttpWebRequest request = System.Net.WebRequest.Create(url) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/json";

                WebResponse response = request.GetResponse();
                StreamReader numReader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                string accessInfuration = numReader.ReadToEnd();
                numReader.Close();
                // The reply is read into ResModal, whose success, code, msg and data.userId are
                // used below.
                ResModal accessObj = JsonConvert.DeserializeObject(accessInfuration, typeof(ResModal)) as ResModal;

                // The full platform reply is logged before it is checked, so failed logins can be
                // diagnosed from the log.
                Logger.Append(System.DateTime.Now, "统一平台登陆", "GetTokenByThreeTokenForQuaviRo", 1, "完成", "返回数据："+accessInfuration, DBTool.GetClientIP());

                // Both success must be true and code must be 200; the platform's msg is appended
                // to the failure message.
                if (accessObj.success == false || accessObj.code != 200)
                {
                    tokenObject["message"] = "获取统一平台对应的工号失败！"+accessObj.msg;
                    Message reply = context.CreateTextResponse(JsonConvert.SerializeObject(tokenObject), "application/json; charset=utf-8");
                    return reply;
                }

                //从gis系统的用户表flow_users中获取gis的token,如果为空则自动生成唯一值；
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from flow_users where 工号 = '" + DBTool.ToString(accessObj.data.userId).Replace("'", "''") + "'");
                // data.userId is matched against 工号 with quotes doubled. A missing data object
                // throws, and the catch turns that into a message reply.
                if (dt != null && dt.Rows.Count > 0)
                {
                    string gisToken = DBTool.ToString(dt.Rows[0]["token"]);
                    // As in the other token method, a GUID token is created only once and then
                    // reused on later logins.
                    if (gisToken == "")
                    {
                        string gh = DBTool.ToString(dt.Rows[0]["工号"]);
                        gisToken = Guid.NewGuid().ToString("N");
                        DatabaseHelper.Instance.ExecuteNonQuery("update flow_users set token = '" + gisToken + "' where 工号 = '" + gh.Replace("'", "''") + "'");
                    }

                    tokenObject["token"] = gisToken;
                }
                else
                {
                    // The raw platform reply is appended so the unmatched userId can be seen in
                    // the message.
                    tokenObject["message"] = "未在gis系统中查询到相应的用户！" + accessInfuration;
                }

                return context.CreateTextResponse(JsonConvert.SerializeObject(tokenObject), "application/json; charset=utf-8");
            }
            catch (Exception ex)
            {
                // Any exception, including one from a missing data object, becomes a message reply
                // with an empty token.
                tokenObject["message"] = "程序异常！消息：" + ex.Message;

                return context.CreateTextResponse(JsonConvert.SerializeObject(tokenObject), "application/json; charset=utf-8");
            }
        }
        #endregion

    }
}
