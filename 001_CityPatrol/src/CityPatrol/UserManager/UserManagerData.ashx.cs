/*
 * Answers HTTP requests by reading a "method" value and routing to handlers for holidays, user
 * states, leave records and password change. Each handler validates request fields, calls
 * HolidayManagerDB or UserManagerDB with statusCode and strResult passed by ref, and writes one
 * JSON object whose "Say" member carries StatusCode and Message. Write operations add "GetMe" with
 * the data layer's integer result, and list queries add "rows", plus "total" for holidays and
 * leave records. Codes set here are "0001" initially, "3001" for missing input, "4001" or "5001"
 * for an unconvertible id and "3002" for an absent leave record, while queries treat "0000" as
 * success.
 */
using System;
using System.Web;
using System.Web.SessionState;
using MapgisCity.WorkFlow;
using System.Data;
using NetServ.Net.Json;
using MapgisCity.LogManager;
using MapgisCity.Environment;
using RalveNia.DatabaseDAL;
using MapgisCity.UserManager;
using System.Text.RegularExpressions;
namespace CityPatrol.UserManager
{
    /// <summary>
    /// IRequiresSessionState gives the handler read-write access to Session, which UpdatePwd needs
    /// to find the current account. Because IsReusable returns false, ASP.NET builds a fresh
    /// instance per request, so the fields below always start at their initial values.
    /// </summary>
    public class UserManagerData : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Row count reported as "total" by GetHoliday and GetUserLeaveRecord; it stays 0 when the
        /// query fails or returns no DataTable.
        /// </summary>
        private int totalnum = 0; //总数量--for Datagrid
        /// <summary>
        /// Defaults to page 1 and is replaced only by a non-empty "page" form value, so an empty
        /// string keeps the default.
        /// </summary>
        private int pageNumber = 1; //当前页数--for Datagrid
        /// <summary>
        /// Defaults to 10 rows and is replaced in ProcessRequest by a non-empty "rows" form value.
        /// </summary>
        private int pageSize = 10; //每一页记录数--for Datagrid
        /// <summary>
        /// Form keys matching the page and rows parameters a paging datagrid posts; renaming them
        /// changes which form fields ProcessRequest reads.
        /// </summary>
        private string pageKeyName = "page"; //关键字--for Datagrid
        private string pageSizeKeyName = "rows"; //关键字--for Datagrid

        public void ProcessRequest(HttpContext context)
        {
            // Every branch writes JSON text, but the content type stays text/plain.
            context.Response.ContentType = "text/plain";
            //分页
            if (context.Request.Form[pageKeyName] != null) //当前页数
            {
                // Paging values come only from the posted form, not the query string, and are read
                // before dispatch so every branch sees them; Int32.Parse turns "3" into 3 and
                // throws on non-numeric text.
                if (!String.IsNullOrEmpty(context.Request.Form[pageKeyName].ToString()))
                    pageNumber = Int32.Parse(context.Request.Form[pageKeyName]);
            }
            if (context.Request.Form[pageSizeKeyName] != null) //每一页记录数
            {
                if (!String.IsNullOrEmpty(context.Request.Form[pageSizeKeyName].ToString()))
                    pageSize = Int32.Parse(context.Request.Form[pageSizeKeyName]);
            }
            // 请求方式
            string envmethod = context.Request["method"];
            // A missing or blank method ends the request with an empty body and no JSON.
            if (String.IsNullOrWhiteSpace(envmethod))
                return;

            // Names are matched case-sensitively, so an unrecognised or differently cased name
            // such as "getholiday" matches no case and also returns an empty body.
            switch (envmethod)
            {
                case "AddHoliday":  //添加假日
                    AddHoliday(context);
                    break;
                case "AddUserLeaveRecord":  //添加请假记录
                    AddUserLeaveRecord(context);
                    break;
                case "AddUserLeaveRecordMul":  //人员批量请假
                    AddUserLeaveRecordMul(context);
                    break;
                case "AddUserState":  //添加用户状态
                    AddUserState(context);
                    break;
                case "DeleteHoliday":  //删除假日
                    DeleteHoliday(context);
                    break;
                case "DeleteUserState":  //删除用户状态
                    DeleteUserState(context);
                    break;
                case "DeleteUserLeaveRecord":  //删除用户请假记录
                    DeleteUserLeaveRecord(context);
                    break;
                case "GetHoliday":  //节假日管理
                    GetHoliday(context);
                    break;
                case "GetUserLeaveRecord":  //查询用户请假情况
                    GetUserLeaveRecord(context);
                    break;
                case "GetUserState":  //查询用户状态
                    GetUserState(context);
                    break;
                case "UpdateHoliday":  //修改假日
                    UpdateHoliday(context);
                    break;
                case "UpdatePwd":  //修改登录密码
                    UpdatePwd(context);
                    break;
            }  //switch
        }

        // 增加假日
        private void AddHoliday(HttpContext context)
        {
            string stime = context.Request["stime"];
            string etime = context.Request["etime"];
            string remark = context.Request["remark"];
            string type = context.Request["type"];
            // Initial code, kept when the data layer is never reached or does not overwrite it;
            // validation replaces it with "3001".
            string statusCode = "0001";
            string strResult = "";

            // Stays -1 in the response's GetMe whenever validation fails or the data layer throws
            // before returning.
            int iret = -1;

            JsonWriter jw = new JsonWriter();
            JsonObject result = new JsonObject();
            JsonObject msg = new JsonObject();

            try
            {
                if (String.IsNullOrWhiteSpace(stime) || String.IsNullOrWhiteSpace(etime))
                {
                    statusCode = "3001";
                    throw new Exception("节假日起止时间不能为空");
                }
                // Optional fields are normalised to empty strings, so AddHoliday never receives
                // null for remark or type.
                if (String.IsNullOrWhiteSpace(remark))
                {
                    remark = "";
                }
                if (String.IsNullOrWhiteSpace(type))
                {
                    type = "";
                }
                HolidayManagerDB holidaymanagerDB = new HolidayManagerDB();
                // The data layer reports its own status and message through the ref arguments, and
                // on success they go to the client unchanged.
                iret = holidaymanagerDB.AddHoliday(stime, etime, remark, type, ref statusCode, ref strResult);

                msg.Add("StatusCode", statusCode);
                msg.Add("Message", strResult);

            }
            catch (Exception ex)
            {
                // The exception's own text is sent. A validation failure therefore returns its
                // message with "3001", while an exception from AddHoliday carries whatever
                // statusCode had been set by then.
                msg.Add("StatusCode", statusCode);
                msg.Add("Message", ex.Message);
            }

            // Response shape, for example {"Say":{"StatusCode":"3001","Message":"..."},"GetMe":-1}
            // when a time is missing.
            result.Add("Say", msg);
            result.Add("GetMe", iret);
            //使用JSON方式输出
            result.Write(jw);
            context.Response.Write(jw.ToString());
        }

        //删除假日
        private void DeleteHoliday(HttpContext context)
        {
            string strid = context.Request["id"];

            JsonWriter jw = new JsonWriter();
            JsonObject result = new JsonObject();
            JsonObject msg = new JsonObject();
            string statusCode = "0001";
            string strResult = "";
            int iret = -1;

            try
            {
                // A blank id stops before any conversion, with "3001".
                if (String.IsNullOrWhiteSpace(strid))
                {
                    statusCode = "3001";
                    throw new Exception("请先选择要删除的节假日");
                }

                // The inner try covers both the conversion and the data-layer call. A
                // FormatException or InvalidCastException raised inside DeleteHoliday is therefore
                // also reported as "4001" with the invalid-holiday message.
                try
                {
                    // Convert.ToInt32 turns "12" into 12, throws FormatException for "12a" and
                    // throws OverflowException for "99999999999". Overflow is not one of the
                    // specific catches, so it reaches the general handler below.
                    int id = Convert.ToInt32(strid);
                    HolidayManagerDB holidayManagerDB = new HolidayManagerDB();
                    iret = holidayManagerDB.DeleteHoliday(id, ref statusCode, ref strResult);
                    msg.Add("StatusCode", statusCode);
                    msg.Add("Message", strResult);
                }
                catch (FormatException)
                {
                    statusCode = "4001";
                    throw new Exception("选择了无效的节假日");
                }
                catch (InvalidCastException)
                {
                    statusCode = "4001";
                    throw new Exception("选择了无效的节假日");
                }
                catch (StackOverflowException)
                {
                    statusCode = "4001";
                    throw new Exception("选择了无效的节假日");
                }
                catch (Exception ex)
                {
                    // Any other exception resets the code to "0001", replacing whatever status the
                    // data layer had written, and rethrows so the outer catch reports its message.
                    statusCode = "0001";
                    throw ex;
                }

            }
            catch (Exception ex)
            {
                // Every failure path ends here with the code chosen above and the exception text
                // as Message, and GetMe stays -1 on these paths.
                msg.Add("StatusCode", statusCode);
                msg.Add("Message", ex.Message);
            }

            result.Add("Say", msg);
            result.Add("GetMe", iret);
            //使用JSON方式输出
            result.Write(jw);
            context.Response.Write(jw.ToString());
        }

        //修改假日
        private void UpdateHoliday(HttpContext context)
        {
            string strid = context.Request["id"];
            string stime = context.Request["stime"];
            string etime = context.Request["etime"];
            string remark = context.Request["remark"];
            string type = context.Request["type"];

            JsonWriter jw = new JsonWriter();
            JsonObject result = new JsonObject();
            JsonObject msg = new JsonObject();
            string statusCode = "0001";
            string strResult = "";
            int iret = -1;

            try
            {
                // Validation runs id first, then both times, so a request missing everything
                // reports only the id message with "3001".
                if (String.IsNullOrWhiteSpace(strid))
                {
                    statusCode = "3001";
                    throw new Exception("请先选择要修改的节假日");
                }

                if (String.IsNullOrWhiteSpace(stime) || String.IsNullOrWhiteSpace(etime))
                {
                    statusCode = "3001";
                    throw new Exception("节假日起止时间不能为空");
                }
                if (String.IsNullOrWhiteSpace(remark))
                {
                    remark = "";
                }
                if (String.IsNullOrWhiteSpace(type))
                {
                    type = "";
                }

                // Same conversion-and-call block as DeleteHoliday. Conversion failures, and those
                // same exception types thrown by UpdateHoliday, become "4001"; anything else
                // becomes "0001" and is rethrown.
                try
                {
                    int id = Convert.ToInt32(strid);
                    HolidayManagerDB holidaymanagerDB = new HolidayManagerDB();
                    iret = holidaymanagerDB.UpdateHoliday(id, stime, etime, remark, type, ref statusCode, ref strResult);
                    msg.Add("StatusCode", statusCode);
                    msg.Add("Message", strResult);
                }
                catch (FormatException)
                {
                    statusCode = "4001";
                    throw new Exception("选择了无效的节假日");
                }
                catch (InvalidCastException)
                {
                    statusCode = "4001";
                    throw new Exception("选择了无效的节假日");
                }
                catch (StackOverflowException)
                {
                    statusCode = "4001";
                    throw new Exception("选择了无效的节假日");
                }
                catch (Exception ex)
                {
                    statusCode = "0001";
                    throw ex;
                }

            }
            catch (Exception ex)
            {
                msg.Add("StatusCode", statusCode);
                msg.Add("Message", ex.Message);
            }

            result.Add("Say", msg);
            result.Add("GetMe", iret);
            //使用JSON方式输出
            result.Write(jw);
            context.Response.Write(jw.ToString());
        }

        // 查询节假日
        private void GetHoliday(HttpContext context)
        {
            string stime = context.Request["stime"];
            string etime = context.Request["etime"];
            string remark = context.Request["remark"];
            string type = context.Request["type"];

            JsonWriter jw = new JsonWriter();
            JsonObject result = new JsonObject();
            JsonObject msg = new JsonObject();
            string statusCode = "0001";
            string strResult = "";

            DataTable dt = null;
            JsonArray ja = new JsonArray();

            try
            {
                // Both range bounds are required even for a query, while remark and type are
                // passed as empty strings when blank.
                if (String.IsNullOrWhiteSpace(stime) || String.IsNullOrWhiteSpace(etime))
                {
                    statusCode = "3001";
                    throw new Exception("节假日起止时间不能为空");
                }
                if (String.IsNullOrWhiteSpace(remark))
                {
                    remark = "";
                }
                if (String.IsNullOrWhiteSpace(type))
                {
                    type = "";
                }

                // Reset before the query so a failed lookup reports total 0.
                totalnum = 0;
                HolidayManagerDB holidaymanagerDB = new HolidayManagerDB();
                dt = holidaymanagerDB.GetHoliday(stime, etime, remark, type, ref statusCode, ref strResult);
                // Rows are mapped only when the data layer reports "0000". Any other code yields
                // an empty rows array, while Say still carries the data layer's code and message.
                if (dt != null && statusCode == "0000")
                {
                    totalnum = dt.Rows.Count;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        JsonObject objItem = new JsonObject();
                        // Database columns are renamed to the client keys id, stime, etime, remark
                        // and type. Each is converted with ToString, so a DBNull value becomes an
                        // empty string.
                        objItem.Add("id", dt.Rows[i]["ID"].ToString());
                        objItem.Add("stime", dt.Rows[i]["DATESTART"].ToString());
                        objItem.Add("etime", dt.Rows[i]["DATEEND"].ToString());
                        objItem.Add("remark", dt.Rows[i]["REMARK"].ToString());
                        objItem.Add("type", dt.Rows[i]["HOLIDAYTYPE"].ToString());
                        ja.Add(objItem);
                    }
                }
                msg.Add("StatusCode", statusCode);
                msg.Add("Message", strResult);

            }
            catch (Exception ex)
            {
                msg.Add("StatusCode", statusCode);
                msg.Add("Message", ex.Message);
            }
            // Datagrid-style response where total equals the number of mapped rows; for example, 3
            // rows give total 3.
            result.Add("total", totalnum);
            result.Add("rows", ja);
            result.Add("Say", msg);
            //使用JSON方式输出
            result.Write(jw);
            context.Response.Write(jw.ToString());
        }


        // 添加用户状态
        private void AddUserState(HttpContext context)
        {
            string sname = context.Request["sname"];

            JsonWriter jw = new JsonWriter();
            JsonObject result = new JsonObject();
            JsonObject msg = new JsonObject();
            string statusCode0 = "0001";
            string strResult = "";
            int iret = -1;

            try
            {
                // A blank name sets "3001", but the catch below reports strResult, which is still
                // empty at that point. The client therefore receives code "3001" with an empty
                // Message rather than the thrown text.
                if (String.IsNullOrWhiteSpace(sname))
                {
                    statusCode0 = "3001";
                    throw new Exception("状态名称不能为空");
                }
                UserManagerDB userManagerDB = new UserManagerDB();
                // The second argument is passed as -1, and the data layer's code and message come
                // back through the ref parameters.
                iret = userManagerDB.AddUserState(sname, -1, ref statusCode0, ref strResult);
                msg.Add("StatusCode", statusCode0);
                msg.Add("Message", strResult);

            }
            catch (Exception)
            {
                // Only strResult is reported here, unlike the holiday methods, so an exception's
                // own text never reaches the client.
                msg.Add("StatusCode", statusCode0);
                msg.Add("Message", strResult);
            }

            result.Add("Say", msg);
            result.Add("GetMe", iret);
            //使用JSON方式输出
            result.Write(jw);
            context.Response.Write(jw.ToString());
        }

        // 删除用户状态
        private void DeleteUserState(HttpContext context)
        {
            string sid = context.Request["sid"];

            JsonWriter jw = new JsonWriter();
            JsonObject result = new JsonObject();
            JsonObject msg = new JsonObject();
            string statusCode0 = "0001";
            string strResult = "";
            int iret = -1;

            try
            {
                // The state id arrives as sid. A blank value yields "3001", and as in AddUserState
                // the catch reports strResult, so the Message is empty.
                if (String.IsNullOrWhiteSpace(sid))
                {
                    statusCode0 = "3001";
                    throw new Exception("状态名称不能为空");
                }

                // Conversion failures map to "5001". Since the data-layer call shares this try,
                // the same exception types thrown by DeleteUserState are mapped the same way.
                try
                {
                    int stateid = Convert.ToInt32(sid);
                    UserManagerDB userManagerDB = new UserManagerDB();
                    iret = userManagerDB.DeleteUserState(stateid, ref statusCode0, ref strResult);
                    msg.Add("StatusCode", statusCode0);
                    msg.Add("Message", strResult);
                }
                catch (FormatException)
                {
                    statusCode0 = "5001";
                    throw new Exception("输入了无效的状态ID");
                }
                catch (InvalidCastException)
                {
                    statusCode0 = "5001";
                    throw new Exception("输入了无效的状态ID");
                }
                catch (StackOverflowException)
                {
                    statusCode0 = "5001";
                    throw new Exception("输入了无效的状态ID");
                }
                catch (Exception ex)
                {
                    statusCode0 = "0001";
                    throw ex;
                }

            }
            catch (Exception)
            {
                msg.Add("StatusCode", statusCode0);
                msg.Add("Message", strResult);
            }

            result.Add("Say", msg);
            result.Add("GetMe", iret);
            //使用JSON方式输出
            result.Write(jw);
            context.Response.Write(jw.ToString());
        }

        // 查询用户状态
        private void GetUserState(HttpContext context)
        {
            JsonWriter jw = new JsonWriter();
            JsonObject result = new JsonObject();
            JsonObject msg = new JsonObject();
            string statusCode0 = "0001";
            string strResult = "";

            DataTable dt = null;
            JsonArray ja = new JsonArray();

            // No try block surrounds this call, so an exception from GetUserState propagates out
            // of the handler instead of producing a JSON error.
            UserManagerDB userManagerDB = new UserManagerDB();
            dt = userManagerDB.GetUserState(ref statusCode0, ref strResult);
            // Success requires a DataTable, code "0000" and an empty message; otherwise rows is
            // empty and only Say describes the outcome.
            if (dt != null && statusCode0 == "0000" && strResult == "")
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    JsonObject objItem = new JsonObject();
                    // TYPEID, TYPENAME and TYPEORDER become id, tname and torder, and no total is
                    // written for this list.
                    objItem.Add("id", dt.Rows[i]["TYPEID"].ToString());
                    objItem.Add("tname", dt.Rows[i]["TYPENAME"].ToString());
                    objItem.Add("torder", dt.Rows[i]["TYPEORDER"].ToString());
                    ja.Add(objItem);
                }
            }

            msg.Add("StatusCode", statusCode0);
            msg.Add("Message", strResult);
            result.Add("rows", ja);
            result.Add("Say", msg);
            //使用JSON方式输出
            result.Write(jw);
            context.Response.Write(jw.ToString());
        }

        // 人员批量请假
        private void AddUserLeaveRecordMul(HttpContext context)
        {
            // uid is forwarded as the raw string, unlike AddUserLeaveRecord, which converts it to
            // an integer; here it is only checked for blankness.
            string uid = context.Request["uid"];
            string stime = context.Request["stime"];
            string etime = context.Request["etime"];
            string remark = context.Request["remark"];
            string sid = context.Request["sid"];

            string statusCode = "0001";
            string strResult = "";
            int iret = -1;
            int stateid = -1;

            JsonWriter jw = new JsonWriter();
            JsonObject result = new JsonObject();
            JsonObject msg = new JsonObject();

            try
            {
                // Checks run in order (times, then user, then leave type), so the first missing
                // field decides the outcome, and each sets "3001".
                if (String.IsNullOrWhiteSpace(stime) || String.IsNullOrWhiteSpace(etime))
                {
                    statusCode = "3001";
                    throw new Exception("请假起止时间不能为空");
                }
                if (String.IsNullOrWhiteSpace(remark))
                {
                    remark = "";
                }
                if (String.IsNullOrWhiteSpace(uid))
                {
                    statusCode = "3001";
                    throw new Exception("请假人不能为空");
                }
                if (String.IsNullOrWhiteSpace(sid))
                {
                    statusCode = "3001";
                    throw new Exception("请假类型不能为空");
                }

                try
                {
                    // sid must convert to an integer. Failures become "5001", and any other
                    // exception resets the code to "0001" before being rethrown.
                    stateid = Convert.ToInt32(sid);
                }
                catch (FormatException)
                {
                    statusCode = "5001";
                    throw new Exception("输入了无效的状态ID");
                }
                catch (InvalidCastException)
                {
                    statusCode = "5001";
                    throw new Exception("输入了无效的状态ID");
                }
                catch (StackOverflowException)
                {
                    statusCode = "5001";
                    throw new Exception("输入了无效的状态ID");
                }
                catch (Exception ex)
                {
                    statusCode = "0001";
                    throw ex;
                }

                // Dates are widened to whole days: a value D becomes "D 00:00:00" through "D
                // 23:59:59", so a one-day leave covers that entire day. This works only when the
                // client sends date-only strings.
                stime += " 00:00:00";
                etime += " 23:59:59";
                //请假人，起止日期，请假类型{事假于病假}
                UserManagerDB userManagerDB = new UserManagerDB();
                // The insert counts as successful only if it returns a positive number, the code
                // is "0000" and the message is empty; for example, a return of 0 with "0000" still
                // throws.
                iret = userManagerDB.AddUserLeaveRecordMul(uid, stime, etime, stateid, remark, ref statusCode, ref strResult);
                if (iret <= 0 || statusCode != "0000" || strResult != "")
                {
                    throw new Exception(strResult);
                }
                //添加请假记录后对相关任务进行判断更新
                bool upTaskSt = userManagerDB.UpdateTaskState(uid, stime, etime, ref statusCode, ref strResult);
                if (!upTaskSt)
                {
                    throw new Exception(strResult);
                }
                msg.Add("StatusCode", statusCode);
                msg.Add("Message", strResult);

            }
            catch (Exception)
            {
                // Errors are reported through statusCode and strResult, not the exception.
                // Validation failures therefore arrive with "3001" or "5001" and an empty Message,
                // while data-layer failures carry the data layer's own text.
                msg.Add("StatusCode", statusCode);
                msg.Add("Message", strResult);
            }

            result.Add("Say", msg);
            result.Add("GetMe", iret);
            //使用JSON方式输出
            result.Write(jw);
            context.Response.Write(jw.ToString());
        }

        // 添加请假记录
        private void AddUserLeaveRecord(HttpContext context)
        {
            string uid = context.Request["uid"];
            string stime = context.Request["stime"];
            string etime = context.Request["etime"];
            string remark = context.Request["remark"];
            string sid = context.Request["sid"];

            string statusCode = "0001";
            string strResult = "";
            int iret = -1;
            int userid = -1;
            int stateid = -1;

            JsonWriter jw = new JsonWriter();
            JsonObject result = new JsonObject();
            JsonObject msg = new JsonObject();

            try
            {
                if (String.IsNullOrWhiteSpace(stime) || String.IsNullOrWhiteSpace(etime))
                {
                    statusCode = "3001";
                    throw new Exception("请假起止时间不能为空");
                }
                if (String.IsNullOrWhiteSpace(remark))
                {
                    remark = "";
                }
                // uid must convert to an integer for the insert, but UpdateTaskState below
                // receives the original string; for example, "007" is inserted as 7 yet passed on
                // as "007".
                if (String.IsNullOrWhiteSpace(uid))
                {
                    statusCode = "3001";
                    throw new Exception("请假人不能为空");
                }
                else
                {
                    // Conversion failures here become "5001" with the invalid-user message, which
                    // the catch below does not send, since it reports strResult.
                    try
                    {
                        userid = Convert.ToInt32(uid);
                    }
                    catch (FormatException)
                    {
                        statusCode = "5001";
                        throw new Exception("输入了无效的用户ID");
                    }
                    catch (InvalidCastException)
                    {
                        statusCode = "5001";
                        throw new Exception("输入了无效的用户ID");
                    }
                    catch (StackOverflowException)
                    {
                        statusCode = "5001";
                        throw new Exception("输入了无效的用户ID");
                    }
                    catch (Exception ex)
                    {
                        statusCode = "0001";
                        throw ex;
                    }
                }
                // The leave type is checked only after the user id has converted, so a bad uid
                // hides a missing sid.
                if (String.IsNullOrWhiteSpace(sid))
                {
                    statusCode = "3001";
                    throw new Exception("请假类型不能为空");
                }
                else
                {
                    try
                    {
                        stateid = Convert.ToInt32(sid);
                    }
                    catch (FormatException)
                    {
                        statusCode = "5001";
                        throw new Exception("输入了无效的状态ID");
                    }
                    catch (InvalidCastException)
                    {
                        statusCode = "5001";
                        throw new Exception("输入了无效的状态ID");
                    }
                    catch (StackOverflowException)
                    {
                        statusCode = "5001";
                        throw new Exception("输入了无效的状态ID");
                    }
                    catch (Exception ex)
                    {
                        statusCode = "0001";
                        throw ex;
                    }
                }

                // Same whole-day widening as the batch method, applied only after both ids have
                // converted.
                stime += " 00:00:00";
                etime += " 23:59:59";
                //请假人，起止日期，请假类型{事假于病假}
                UserManagerDB userManagerDB = new UserManagerDB();
                // Same success test as the batch insert: a positive return, "0000" and an empty
                // message.
                iret = userManagerDB.AddUserLeaveRecord(userid, stime, etime, stateid, remark, ref statusCode, ref strResult);
                if (iret <= 0 || statusCode != "0000" || strResult != "")
                {
                    throw new Exception(strResult);
                }
                //添加请假记录后对相关任务进行判断更新
                bool upTaskSt = userManagerDB.UpdateTaskState(uid, stime, etime, ref statusCode, ref strResult);
                if (!upTaskSt)
                {
                    throw new Exception(strResult);
                }
                msg.Add("StatusCode", statusCode);
                msg.Add("Message", strResult);

            }
            catch (Exception)
            {
                // As in the batch method, only statusCode and strResult are reported, so thrown
                // validation texts do not reach the client.
                msg.Add("StatusCode", statusCode);
                msg.Add("Message", strResult);
            }

            result.Add("Say", msg);
            result.Add("GetMe", iret);
            //使用JSON方式输出
            result.Write(jw);
            context.Response.Write(jw.ToString());
        }

        // 删除用户请假记录
        private void DeleteUserLeaveRecord(HttpContext context)
        {
            string id = context.Request["id"];

            JsonWriter jw = new JsonWriter();
            JsonObject result = new JsonObject();
            JsonObject msg = new JsonObject();
            string statusCode = "0001";
            string strResult = "";
            int iret = -1;
            // uid holds the converted leave-record id taken from the "id" parameter.
            int uid = -1;

            try
            {
                if (String.IsNullOrWhiteSpace(id))
                {
                    statusCode = "3001";
                    throw new Exception("请先选择要删除的请假记录");
                }

                try
                {
                    // Conversion failures become "4001" with the invalid-record message, and other
                    // exceptions reset to "0001" and are rethrown.
                    uid = Convert.ToInt32(id);
                }
                catch (FormatException)
                {
                    statusCode = "4001";
                    throw new Exception("输入了无效的请假记录ID");
                }
                catch (InvalidCastException)
                {
                    statusCode = "4001";
                    throw new Exception("输入了无效的请假记录ID");
                }
                catch (StackOverflowException)
                {
                    statusCode = "4001";
                    throw new Exception("输入了无效的请假记录ID");
                }
                catch (Exception ex)
                {
                    statusCode = "0001";
                    throw ex;
                }
                UserManagerDB userManagerDB = new UserManagerDB();
                // The record is read before deletion because its USERID, DATESTART and DATEEND are
                // needed afterwards to re-evaluate tasks over that range.
                DataTable dtLeaveRecByID = userManagerDB.GetUserLeaveRecByID(uid, ref statusCode, ref strResult);
                // && binds tighter than ||, so this throws when no table is returned, or when the
                // code is not "0000" and a message is present. A non-"0000" code with an empty
                // message continues to the row check.
                if (dtLeaveRecByID == null || statusCode != "0000" && strResult != "")
                {
                    throw new Exception(strResult);
                }
                // An id that converts but matches no record gives "3002" and the not-found
                // message.
                if (dtLeaveRecByID.Rows.Count == 0)
                {
                    statusCode = "3002";
                    throw new Exception("该请假记录不存在");
                }
                // The delete's return value becomes GetMe. Its status and message are then
                // overwritten by UpdateTaskState, so Say reflects the task update.
                iret = userManagerDB.DeleteUserLeaveRecord(uid, ref statusCode, ref strResult);
                // Only the first row is read, and its values are converted with ToString before
                // being handed to UpdateTaskState as stored.
                string userid = dtLeaveRecByID.Rows[0]["USERID"].ToString();
                string start = dtLeaveRecByID.Rows[0]["DATESTART"].ToString();
                string end = dtLeaveRecByID.Rows[0]["DATEEND"].ToString();
                //删除请假记录后对相关任务状态进行判断
                bool upTaskSt = userManagerDB.UpdateTaskState(userid, start, end, ref statusCode, ref strResult);
                if (!upTaskSt)
                {
                    throw new Exception(strResult);
                }
                msg.Add("StatusCode", statusCode);
                msg.Add("Message", strResult);

            }
            catch (Exception ex)
            {
                // This method reports ex.Message, so validation texts do reach the client, unlike
                // the leave-record add methods.
                msg.Add("StatusCode", statusCode);
                msg.Add("Message", ex.Message);
            }

            result.Add("Say", msg);
            result.Add("GetMe", iret);
            //使用JSON方式输出
            result.Write(jw);
            context.Response.Write(jw.ToString());
        }
        // 查询用户请假记录
        private void GetUserLeaveRecord(HttpContext context)
        {
            string uid = context.Request["uid"];
            string stime = context.Request["stime"];
            string etime = context.Request["etime"];
            string remark = context.Request["remark"];
            string sid = context.Request["sid"];

            DataTable dt = null;

            JsonWriter jw = new JsonWriter();
            JsonObject result = new JsonObject();
            JsonObject msg = new JsonObject();
            string statusCode0 = "0001";
            string strResult = "";
            JsonArray ja = new JsonArray();

            try
            {
                // Every filter is optional and blank values are sent as empty strings. The time
                // values are passed without the whole-day widening the add methods apply.
                if (String.IsNullOrWhiteSpace(stime))
                {
                    stime = "";
                }
                if (String.IsNullOrWhiteSpace(etime))
                {
                    etime = "";
                }
                if (String.IsNullOrWhiteSpace(remark))
                {
                    remark = "";
                }
                if (String.IsNullOrWhiteSpace(uid))
                {
                    uid = "";
                }
                if (String.IsNullOrWhiteSpace(sid))
                {
                    sid = "";
                }

                UserManagerDB userManagerDB = new UserManagerDB();
                dt = userManagerDB.GetUserLeaveRecord(uid, stime, etime, sid, remark, ref statusCode0, ref strResult);
                // Same success test as the other queries: a DataTable, "0000" and an empty
                // message.
                if (dt != null && statusCode0 == "0000" && strResult == "")
                {
                    // totalnum is not reset here, but it starts at 0 on each request, so a failed
                    // query reports total 0.
                    totalnum = dt.Rows.Count;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        JsonObject objItem = new JsonObject();
                        objItem.Add("id", dt.Rows[i]["ID"].ToString());
                        objItem.Add("uid", dt.Rows[i]["USERID"].ToString());
                        // The user's display name comes from the column named 名称 and is returned
                        // as uname, alongside the leave type id and name.
                        objItem.Add("uname", dt.Rows[i]["名称"].ToString());
                        objItem.Add("stime", dt.Rows[i]["DATESTART"].ToString());
                        objItem.Add("etime", dt.Rows[i]["DATEEND"].ToString());
                        objItem.Add("ltypeid", dt.Rows[i]["LEAVETYPEID"].ToString());
                        objItem.Add("ltypename", dt.Rows[i]["TYPENAME"].ToString());
                        objItem.Add("remark", dt.Rows[i]["REMARK"].ToString());
                        ja.Add(objItem);
                    }
                }
                msg.Add("StatusCode", statusCode0);
                msg.Add("Message", strResult);

            }
            catch (Exception ex)
            {
                msg.Add("StatusCode", statusCode0);
                msg.Add("Message", ex.Message);
            }
            result.Add("Say", msg);
            result.Add("total", totalnum);
            result.Add("rows", ja);
            //使用JSON方式输出
            result.Write(jw);
            context.Response.Write(jw.ToString());
        }

        // 修改登录密码
        private void UpdatePwd(HttpContext context)
        {
            string oldPwd = context.Request["OldPwd"];
            string strNewPwd = context.Request["NewPwd"];

            // Both the account and the display name come from Session, and a missing key becomes
            // an empty string.
            string account = (context.Session["UserID"] != null) ? context.Session["UserID"].ToString() : "";
            string name = (context.Session["UserName"] != null) ? context.Session["UserName"].ToString() : "";

            string statusCode = "0001";
            // Default message reported if UpdatePassword throws before setting its own.
            string strResult = "修改密码失败";
            int retCode = -1;

            JsonWriter jw = new JsonWriter();
            JsonObject result = new JsonObject();
            JsonObject msg = new JsonObject();
            try
            {
                // Checks run as login, then old password, then new password. Each sets both
                // statusCode and strResult before throwing, because the empty catch below relies
                // on those variables rather than on the exception.
                if (String.IsNullOrWhiteSpace(account) || String.IsNullOrWhiteSpace(name))
                {
                    statusCode = "3001";
                    strResult = "用户未登录或已自动退出";
                    throw new Exception(strResult);
                }

                // A blank old password is reported as incorrect without calling the data layer.
                if (String.IsNullOrWhiteSpace(oldPwd))
                {
                    statusCode = "3001";
                    strResult = "原密码不正确";
                    throw new Exception(strResult);
                }
                if (String.IsNullOrWhiteSpace(strNewPwd))
                {
                    statusCode = "3001";
                    strResult = "新密码不能为空";
                    throw new Exception(strResult);
                }

                UserManagerDB userManagerDB = new UserManagerDB();
                // Account, name, old password and new password all go to UpdatePassword, which
                // decides the outcome through the ref arguments; retCode is not part of the
                // response.
                retCode = userManagerDB.UpdatePassword(account, name, oldPwd, strNewPwd, ref statusCode, ref strResult);

            }
            catch (Exception)
            {
            }
            // Only Say is written, with no GetMe; for example,
            // {"Say":{"StatusCode":"3001","Message":"新密码不能为空"}} when the new password is blank.
            msg.Add("StatusCode", statusCode);
            msg.Add("Message", strResult);
            result.Add("Say", msg);
            result.Write(jw);
            context.Response.Write(jw.ToString());

        }

        /// <summary>
        /// False tells ASP.NET not to reuse this instance across requests, which keeps totalnum and
        /// the paging fields from carrying over between requests.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
