/*
CityPatrol -- 单位考勤管理子系统

功能描述：为“单位考勤信息统计”功能提供业务支持
*/
#region "引用部分"
using System;
using System.Web;
using System.Linq;
using System.Web.SessionState;
using System.Data;

using MapgisCity.LogManager;
using RalveNia.Utility;
using RalveNia.PatrolPlan;
using MapgisCity.PatrolStatistic;
using NetServ.Net.Json;
#endregion

namespace CityPatrol.PatrolStatistic
{
    /// <summary>
    /// 处理程序，对“单位维度上的统计信息”请求进行个性化响应
    /// </summary>
    public class PatrolStatisticData2 : IHttpHandler
    {
        #region "变量或常量列表"
        /// <summary>
        /// totalnum, pageNumber and pageSize are instance fields; because IsReusable returns false,
        /// each request starts again from these defaults.
        /// </summary>
        private int totalnum = 0;
        /// <summary>
        /// pageNumber and pageSize stay at 1 and 10 unless ProcessRequest finds non-empty page and
        /// rows form values.
        /// </summary>
        private int pageNumber = 1;
        private int pageSize = 10;
        /// <summary>
        /// Names of the form fields that carry the page number and the page size.
        /// </summary>
        private string pageKeyName = "page";
        private string pageSizeKeyName = "rows";
        #endregion

        #region "函数和过程"
        /// <summary>
        /// 对客户端过来的数据进行业务处理，并返回处理结果。
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // Only the form collection is read for paging. A value that is present must be integer
            // text, because int.Parse throws otherwise, and that happens before any method is
            // dispatched.
            if (context.Request.Form[pageKeyName] != null)
                if (!string.IsNullOrEmpty(context.Request.Form[pageKeyName].ToString()))
                    pageNumber = int.Parse(context.Request.Form[pageKeyName]);
            if (context.Request.Form[pageSizeKeyName] != null)
                if (!string.IsNullOrEmpty(context.Request.Form[pageSizeKeyName].ToString()))
                    pageSize = int.Parse(context.Request.Form[pageSizeKeyName]);

            // Request["method"] looks through the query string, the form and the other request
            // collections, so GET and POST callers both work.
            string strMethod = context.Request["method"];
            // Without a method nothing is written, and the client receives an empty plain-text
            // response.
            if (string.IsNullOrWhiteSpace(strMethod))
                return;

            // Method names are matched case-sensitively; any other value falls to the default case
            // and writes nothing.
            switch (strMethod)
            {
                case "ExportStatisticResult":   //导出统计结果
                    this.ExportStatisticResult(context);
                    break;
                case "GetPatrolmanTree":        //构造人员树            
                    this.GetPatrolmanTree(context);
                    break;
                case "GetStatisticResult":      //获取统计结果           
                    this.GetStatisticResult(context);
                    break;
                case "GetStatisticTable":       //构造统计结果相关表           
                    this.GetStatisticTable(context);
                    break;
                case "PaintChart":              //绘制统计图
                    this.PaintChart(context);
                    break;
                default: break;
            }
        }
        #endregion

        #region "特性"
        /// <summary>
        /// 获取一个值，该值指示其他请求是否可以使用 IHttpHandler 实例。
        /// </summary>
        public bool IsReusable
        {
            get
            {
                // false makes ASP.NET create a new handler for every request, so the paging fields
                // set in ProcessRequest are never shared between requests.
                return false;
            }
        }
        #endregion

        #region "私有函数或过程"
        /// <summary>
        /// 构造统计结果相关表
        /// 入口参数：
        ///     context     上下文对象
        /// </summary>
        private void GetStatisticTable(HttpContext context)
        {
            // The request carries ids and name as two parallel comma-separated lists, plus height
            // and code; stime and etime are not checked here, only copied into the grid's data
            // URL, and a missing one becomes an empty value there.
            string strUserIDs = context.Request["ids"];     //用户IDs
            string strUserNames = context.Request["name"]; //用户姓名
            string strSTime = context.Request["stime"];     //统计起始时间
            string strETime = context.Request["etime"];     //统计截止时间
            string strGridHeight = context.Request["height"];  //表格高度
            string strCheckItemCode = context.Request["code"];
            string strScript = "";      //生成的表格脚本
            // Status codes used throughout: 0001 is the starting value for an unexpected failure,
            // 3001 marks an empty required parameter, 5001 an invalid one, and 0000 success. Each
            // check sets code and message before it throws, so the catch block has nothing left to
            // fill in.
            string strResultCode = "0001";      //结果代码
            string strMessage = "构造表格失败";            //消息

            int iCheckItemCode = 0;

            // The reply is built as a JSON object with a Say part holding StatusCode and Message,
            // and a GetMe part holding the generated script, which stays empty when validation
            // fails.
            JsonWriter jw = new JsonWriter();
            JsonObject jo = new JsonObject();
            JsonObject joSay = new JsonObject();

            try
            {
                if (string.IsNullOrWhiteSpace(strUserIDs))
                {
                    strResultCode = "3001";
                    strMessage = "传入了为空的参数ids";
                    throw new Exception(strMessage);
                }
                if (string.IsNullOrWhiteSpace(strUserNames))
                {
                    strResultCode = "3001";
                    strMessage = "传入了为空的参数name";
                    throw new Exception(strMessage);
                }
                // Column i of the grid pairs ids[i] with name[i], so both lists must split into
                // the same number of parts. For example ids "6,7" with name "a" gives 2 against 1
                // and is rejected with 5001.
                if (strUserIDs.Split(',').Length != strUserNames.Split(',').Length)
                {
                    strResultCode = "5001";
                    strMessage = "传入了无效的参数ids&name";
                    throw new Exception(strMessage);
                }
                // With no height the grid defaults to 350; the value is later emitted as a number
                // or a quoted string.
                if (string.IsNullOrWhiteSpace(strGridHeight))
                {
                    strGridHeight = "350";
                }
                double dGridHeight;
                string strHeightScript;
                // Numeric text is written as a bare invariant-culture number, so "350" becomes
                // 350. Anything else becomes a quoted script string, so "100%" becomes '100%',
                // because % passes through EncodeScriptText unchanged.
                if (double.TryParse(strGridHeight, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dGridHeight))
                    strHeightScript = dGridHeight.ToString(System.Globalization.CultureInfo.InvariantCulture);
                else
                    strHeightScript = "'" + EncodeScriptText(strGridHeight) + "'";

                //验证code只能为非负整数，是唯一累加和
                try { iCheckItemCode = Convert.ToInt32(strCheckItemCode); }
                catch (Exception ex)
                {
                    // Convert.ToInt32 yields 0 for a missing code. Non-numeric or out-of-range
                    // text throws and is reported here as 5001; no sign check is made.
                    strResultCode = "5001";
                    strMessage = "传入了无效的参数code";
                    throw new Exception(strMessage);
                }

                // Builds the client script that turns #tblSta into a datagrid. Its url calls this
                // handler again with method=GetStatisticResult and the same code, ids, stime and
                // etime, each data-escaped. The script appends new Date() on the client so each
                // load requests a distinct URL. The export button calls a client function
                // exportStatisticResult. theight is computed in the script and not referenced by
                // the rest of it.
                strScript += "var theight = $(document.body).height();" +
                    "$('#tblSta').datagrid({" +
                    "title: '统计', " +
                    "width: '100%', " +
                    "height: " + strHeightScript + ", " +
                    "striped: true, " +
                    "collapsible: false, " +
                    "fitColumns: false, " +
                    "singleSelect: true,fit:true," +
                    "url: 'PatrolStatisticData2.ashx?method=GetStatisticResult&" +
                    "code=" + iCheckItemCode + "&" +
                    "ids=" + Uri.EscapeDataString(strUserIDs) + "&" +
                    "stime=" + Uri.EscapeDataString(strSTime ?? "") + "&" +
                    "etime=" + Uri.EscapeDataString(strETime ?? "") + "&" +
                    "date=' + new Date()," +
                    "toolbar: [" +
                    "{id: 'btnexport',text: '导出',iconCls: 'icon-save',handler: function(){ exportStatisticResult();}}" +
                    "]," +
                    "columns: [[";
                //表头
                strScript += "{field:'name',title:'统计项',width:80,align:'center'},";
                // One column per user. The field is "u" plus the id, the same key that
                // GetStatisticResult puts in each row, so the cells line up only while ids are
                // plain characters that EncodeScriptText leaves as they are. Titles are
                // HTML-encoded first and then script-encoded; & # ; are allowed through so
                // entities such as &amp; stay intact.
                string[] strIDs = strUserIDs.Split(',');
                string[] strNames = strUserNames.Split(',');
                for (int i = 0; i < strIDs.Length; i++)
                {
                    strScript += "{field:'u" + EncodeScriptText(strIDs[i]) + "',title:'" + EncodeScriptText(HttpUtility.HtmlEncode(strNames[i])) + "',width:80,align:'center'},";
                }
                // Drops the comma after the last column object; the fixed 'name' column guarantees
                // the list is never empty.
                strScript = strScript.TrimEnd(',');
                strScript += "]]," +
                    "rownumbers: true," +
                    "loadMsg: '正在加载，请等待'," +
                    "pagination: false,";
                // When a different row is selected, the client's paintChart receives that row's
                // code and name, which come from the rows GetStatisticResult returns. lastRow is a
                // client-side variable that is not declared in this script.
                strScript += "onSelect: function (rowIndex, rowData) {" +
                    "if (rowIndex != lastRow) {" +
                    "paintChart(rowData.code,rowData.name);" +
                    "}" +
                    "lastRow = rowIndex;" +
                    "}});";

                // Reached only when every check passed, so the grid script goes out with 0000.
                strResultCode = "0000";
                strMessage = "";
            }
            catch (Exception ex)
            {
                // Exceptions end here, leaving whatever code and message were set before the
                // throw; the response below is always written.
                if (strResultCode == "0001")
                { }
            }

            // Say is written before GetMe, giving {"Say":{...},"GetMe":"..."}.
            joSay.Add("StatusCode", strResultCode);
            joSay.Add("Message", strMessage);
            jo.Add("Say", joSay);
            jo.Add("GetMe", strScript);

            //输出结果
            jo.Write(jw);
            context.Response.Write(System.Text.RegularExpressions.Regex.Unescape(jw.ToString()));
        }

        /// <summary>
        /// 将文本转为脚本字符串常量内容（单引号内）
        /// 输出经 Regex.Unescape 与 JSON 解析两次还原，故转义符使用双反斜杠
        /// </summary>
        private static string EncodeScriptText(string value)
        {
            // Produces text that can sit inside a single-quoted script literal: letters, digits
            // and a small set of punctuation pass through, and every other character becomes an
            // escaped code unit.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // A null value is treated as empty and gives an empty result.
            foreach (char c in value ?? "")
            {
                // char.IsLetterOrDigit is true for Chinese characters, so names keep them. An
                // apostrophe (0x27) becomes two backslashes followed by u0027, and a space stays a
                // space. Each UTF-16 unit is handled separately, so a surrogate pair becomes two
                // escapes.
                if (char.IsLetterOrDigit(c) || " _-.,:&#;%".IndexOf(c) >= 0)
                    sb.Append(c);
                else
                    sb.Append("\\\\u").Append(((int)c).ToString("x4"));
            }
            // The caller places the result between single quotes.
            return sb.ToString();
        }

        /// <summary>
        /// 获取统计结果
        /// 输入参数：
        /// DataGrid控件：
        ///     ids          人员ID，多个以逗号分隔
        ///     stime        开始时间
        ///     etime        结束时间
        ///     code         统计项编码，0为全部
        /// 输出参数：
        ///     {"Say":{"StatusCode":"0000","Message":""},"total":1,"rows":[{"name":"有效里程","code":1,"u6":null}]}
        ///        统计结果（Js格式）
        /// </summary>
        private void GetStatisticResult(HttpContext context)
        {
            // Called by the datagrid URL built in GetStatisticTable. No name parameter is needed
            // because rows are keyed by "u" plus the user id.
            string strUserIDs = context.Request["ids"];     //用户IDs
            string strSTime = context.Request["stime"];     //统计起始时间
            string strETime = context.Request["etime"];     //统计截止时间
            string strCheckItemCode = context.Request["code"];  //统计项编码，0为全部

            // Same status scheme as GetStatisticTable: 0001 is the default failure, 3001 an empty
            // parameter, 5001 a bad parameter, and 0000 success.
            string strResultCode = "0001";      //结果代码
            string strMessage = "获取统计结果失败";            //消息
            int iCheckItemCode = 0;             //统计项编码

            DataSet dsStatistic = null;         //统计结果集

            JsonWriter jw = new JsonWriter();
            JsonObject jo = new JsonObject();
            JsonObject joSay = new JsonObject();
            // ja collects one JSON row per selected statistic; its count becomes total.
            JsonArray ja = new JsonArray();

            try
            {
                // ids, stime and etime are all required, and each empty one is reported with 3001
                // and its own message.
                if (string.IsNullOrWhiteSpace(strUserIDs))
                {
                    strResultCode = "3001";
                    strMessage = "传入了为空的参数ids";
                    throw new Exception(strMessage);
                }
                if (string.IsNullOrWhiteSpace(strSTime))
                {
                    strResultCode = "3001";
                    strMessage = "传入了为空的参数stime";
                    throw new Exception(strMessage);
                }
                if (string.IsNullOrWhiteSpace(strETime))
                {
                    strResultCode = "3001";
                    strMessage = "传入了为空的参数etime";
                    throw new Exception(strMessage);
                }
                //验证code只能为非负整数，是唯一累加和
                try { iCheckItemCode = Convert.ToInt32(strCheckItemCode); }
                catch (Exception ex)
                {
                    // A missing code converts to 0; text that is not a valid Int32 is rejected
                    // here with 5001.
                    strResultCode = "5001";
                    strMessage = "传入了无效的参数code";
                    throw new Exception(strMessage);
                }

                // sUserIDs is used only by the arrival and feedback rows built inline below; the
                // other rows split the ids again inside GetOneRowData.
                string[] sUserIDs = strUserIDs.Split(',');
                // Every query below receives the whole comma-separated id string and the raw time
                // texts, and reports its own status through the two ref variables.
                PatrolStatisticDb psd = new PatrolStatisticDb();
                // code is a bit sum and each set bit adds one row. For example 5 = 1 + 4 gives the
                // 有效里程 row and the 有效在线时长 row, while 0 matches no bit and returns an empty rows
                // array with total 0.
                if ((iCheckItemCode & 1) > 0)   //有效里程
                {
                    // A query counts as successful only when it returns a DataSet and leaves the
                    // status at 0000 with an empty message. Otherwise the throw below carries the
                    // query's own message, and the status code the query set stays in the reply.
                    dsStatistic = psd.GetRealMilData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                    if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                    {
                        // Builds the row {name, code, u<id>...}. The row is added only when
                        // GetOneRowData returns an object and reports no message.
                        JsonObject jsonObj = GetOneRowData("有效里程", 1, strUserIDs, dsStatistic, out strMessage);
                        if (jsonObj != null && strMessage == "")
                        {
                            ja.Add(jsonObj);
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        throw new Exception(strMessage);
                    }
                }
                // Bit 2, 总里程, is handled exactly like bit 1 but uses GetMilData.
                if ((iCheckItemCode & 2) > 0)   //总里程
                {
                    dsStatistic = psd.GetMilData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                    if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                    {
                        JsonObject jsonObj = GetOneRowData("总里程", 2, strUserIDs, dsStatistic, out strMessage);
                        if (jsonObj != null && strMessage == "")
                        {
                            ja.Add(jsonObj);
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        throw new Exception(strMessage);
                    }
                }
                // Bit 4; its item name contains 时长, so GetOneRowData converts the values to hours.
                if ((iCheckItemCode & 4) > 0)   //有效在线时长
                {
                    dsStatistic = psd.GetRealTimeLenData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                    if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                    {
                        JsonObject jsonObj = GetOneRowData("有效在线时长", 4, strUserIDs, dsStatistic, out strMessage);
                        if (jsonObj != null && strMessage == "")
                        {
                            ja.Add(jsonObj);
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        throw new Exception(strMessage);
                    }
                }
                // Bit 8, labelled 总时长, which also contains 时长 and is converted to hours like bit
                // 4.
                if ((iCheckItemCode & 8) > 0)   //总在线时长
                {
                    dsStatistic = psd.GetTimeLenData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                    if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                    {
                        JsonObject jsonObj = GetOneRowData("总时长", 8, strUserIDs, dsStatistic, out strMessage);
                        if (jsonObj != null && strMessage == "")
                        {
                            ja.Add(jsonObj);
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        throw new Exception(strMessage);
                    }
                }
                // Bit 128 is tested before bit 64, and bits 16 and 32 come last, so rows always
                // appear in the order 1, 2, 4, 8, 128, 64, 16, 32 whatever order the bits are in.
                if ((iCheckItemCode & 128) > 0) //出圈次数
                {
                    dsStatistic = psd.GetRangeOutTimes(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                    if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                    {
                        JsonObject jsonObj = GetOneRowData("出圈次数", 128, strUserIDs, dsStatistic, out strMessage);
                        if (jsonObj != null && strMessage == "")
                        {
                            ja.Add(jsonObj);
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        throw new Exception(strMessage);
                    }
                }
                // Bit 64 uses the generic row builder, so its counts are passed through as text.
                if ((iCheckItemCode & 64) > 0)  //事件上报数
                {
                    dsStatistic = psd.GetEventNumData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                    if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                    {
                        JsonObject jsonObj = GetOneRowData("上报事件数", 64, strUserIDs, dsStatistic, out strMessage);
                        if (jsonObj != null && strMessage == "")
                        {
                            ja.Add(jsonObj);
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        throw new Exception(strMessage);
                    }
                }
                // Arrival values are pairs, so this row is built here instead of in GetOneRowData.
                // Each cell is ARRIVE/ARRIVESUM, for example "3/5".
                if ((iCheckItemCode & 16) > 0)  //到位情况
                {
                    dsStatistic = psd.GetArriveData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                    if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                    {
                        JsonObject jsonObj = new JsonObject();
                        jsonObj.Add("name", "到位情况");
                        jsonObj.Add("code", 16);
                        // Without a first table every user gets "-"; a missing arrival pair shows
                        // as "-", not as the "0" used by numeric rows.
                        if(dsStatistic.Tables.Count > 0 && dsStatistic.Tables[0] != null)
                        {
                            for (int i = 0; i < sUserIDs.Length; i++)
                            {
                                // Only the first row matching the user id is used, and any further
                                // rows for the same id are ignored.
                                DataRow[] dr = dsStatistic.Tables[0].Select("USERID='" + sUserIDs[i] + "'");
                                if (dr != null && dr.Length > 0)
                                {
                                    jsonObj.Add("u" + sUserIDs[i], dr[0]["ARRIVE"].ToString() + "/" + dr[0]["ARRIVESUM"].ToString());
                                }
                                else
                                {
                                    jsonObj.Add("u" + sUserIDs[i], "-");
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < sUserIDs.Length; i++)
                            {
                                jsonObj.Add("u" + sUserIDs[i], "-");
                            }
                        }
                        ja.Add(jsonObj);
                   }
                    else
                    {
                        throw new Exception(strMessage);
                    }
                }
                // Bit 32 mirrors bit 16 but reads FEEDBACK and FEEDBACKSUM, for example "2/4".
                if ((iCheckItemCode & 32) > 0)  //反馈情况
                {
                    dsStatistic = psd.GetFeedbackData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                    if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                    {
                        JsonObject jsonObj = new JsonObject();
                        jsonObj.Add("name", "反馈情况");
                        jsonObj.Add("code", 32);
                        if (dsStatistic.Tables.Count > 0 && dsStatistic.Tables[0] != null)
                        {
                            for (int i = 0; i < sUserIDs.Length; i++)
                            {
                                DataRow[] dr = dsStatistic.Tables[0].Select("USERID='" + sUserIDs[i] + "'");
                                if (dr != null && dr.Length > 0)
                                {
                                    jsonObj.Add("u" + sUserIDs[i], dr[0]["FEEDBACK"].ToString() + "/" + dr[0]["FEEDBACKSUM"].ToString());
                                }
                                else
                                {
                                    jsonObj.Add("u" + sUserIDs[i], "-");
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < sUserIDs.Length; i++)
                            {
                                jsonObj.Add("u" + sUserIDs[i], "-");
                            }
                        }
                        ja.Add(jsonObj);
                    }
                    else
                    {
                        throw new Exception(strMessage);
                    }
                }

                // Reached only when every selected query succeeded; this resets the status the
                // last query left.
                strResultCode = "0000";
                strMessage = "";
            }
            catch (Exception ex)
            {
                // A throw above leaves the code and message that were set before it, and the rows
                // gathered so far are still written below.
                if (strResultCode == "0001")
                { }
            }

            // The reply carries Say, total (the row count) and rows, which is the shape the
            // datagrid loads.
            joSay.Add("StatusCode", strResultCode);
            joSay.Add("Message", strMessage);
            jo.Add("Say", joSay);
            jo.Add("total", ja.Count);
            jo.Add("rows", ja);

            //输出结果
            jo.Write(jw);
            // As in the other methods, Regex.Unescape restores escaped characters before the text
            // is written.
            context.Response.Write(System.Text.RegularExpressions.Regex.Unescape(jw.ToString()));
        }

        /// <summary>
        /// 获取一条记录的统计结果
        /// 输入参数：
        ///     Name           统计项名称
        ///     Code           统计项编码
        ///     UserID         用户ID
        ///     DataSource     数据源
        ///     ErrMsg         返回的消息
        /// 输出参数：
        ///     {name:"有效里程",code:1,u6:...}
        /// </summary>
        private JsonObject GetOneRowData(string Name, int Code, string UserID, DataSet DataSource, out string ErrMsg)
        {
            // Any failure is caught here and reported as a null row with the exception message in
            // ErrMsg, so callers test both the return value and ErrMsg.
            try
            {
                if (DataSource == null)
                {
                    throw new Exception("数据源不能为空");
                }
                if (string.IsNullOrWhiteSpace(UserID))
                {
                    throw new Exception("用户ID不能为空");
                }
                // The row holds one key per requested id, in request order, so every grid column
                // gets a value even when the query returned nothing for that user.
                string[] sUserIDs = UserID.Split(',');
                JsonObject jsonObj = new JsonObject();
                jsonObj.Add("name", Name);
                jsonObj.Add("code", Code);
                // With no first table every user gets "0".
                if (DataSource != null && DataSource.Tables.Count > 0 && DataSource.Tables[0] != null)
                {
                    for (int i = 0; i < sUserIDs.Length; i++)
                    {
                        // The first row whose USERID equals the id supplies DATA.
                        DataRow[] dr = DataSource.Tables[0].Select("USERID='" + sUserIDs[i] + "'");
                        if (dr != null && dr.Length > 0)
                        {
                            // Only item names containing 时长 are converted: DATA is divided by 3600
                            // and kept to two decimals. For example 5400 → 150 → 1.5 and 3601 →
                            // 100.03 → 100 → 1. Math.Round rounds a midpoint to the even
                            // neighbour, so 54 gives 1.5 → 2 → 0.02.
                            if (Name.IndexOf("时长") >= 0)
                            {
                                double d = Convert.ToDouble(dr[0]["DATA"]);
                                d = Math.Round(d / 36.00) / 100.00;
                                jsonObj.Add("u" + sUserIDs[i], d);
                            }
                            else
                                jsonObj.Add("u" + sUserIDs[i], dr[0]["DATA"].ToString());
                        }
                        else
                        {
                            // Users the query did not return show "0". It is text, while converted
                            // times are numbers.
                            jsonObj.Add("u" + sUserIDs[i], "0");
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < sUserIDs.Length; i++)
                    {
                        jsonObj.Add("u" + sUserIDs[i], "0");
                    }
                }
                // An empty ErrMsg is how callers recognise success.
                ErrMsg = "";
                //返回一行统计数据
                return jsonObj;
            }
            catch (Exception ex)
            {
                // The message of the exception, such as 数据源不能为空, is passed back to the caller.
                ErrMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 导出统计结果
        /// 输入参数：
        /// DataGrid控件：
        ///     ids          人员ID，多个以逗号分隔
        ///     name         人员姓名，多个以逗号分隔
        ///     stime        开始时间
        ///     etime        结束时间
        ///     code         统计项编码，0为全部
        /// 输出参数：
        ///     {"Say":{"StatusCode":"0000","Message":""},"GetMe":"导出文件的地址"}
        /// </summary>
        private void ExportStatisticResult(HttpContext context)
        {
            // Takes the same inputs as GetStatisticResult plus name, because the spreadsheet's
            // columns are headed by user names.
            string strUserIDs = context.Request["ids"];     //用户IDs
            string strSTime = context.Request["stime"];     //统计起始时间
            string strETime = context.Request["etime"];     //统计截止时间
            string strCheckItemCode = context.Request["code"];  //统计项编码，0为全部
            string strUserNames = context.Request["name"]; //用户姓名

            string strResultCode = "0001";      //结果代码
            // Status 0001 with this message remains if something fails before any query has run,
            // for example while the columns are being added.
            string strMessage = "导出统计结果失败";            //消息
            int iCheckItemCode = 0;             //统计项编码
            string strExportXls = "";           //导出的统计文件路径

            DataSet dsStatistic = null;         //统计结果集
            DataTable dtExport = null;

            JsonWriter jw = new JsonWriter();
            JsonObject jo = new JsonObject();
            JsonObject joSay = new JsonObject();
            JsonArray ja = new JsonArray();

            try
            {
                // ids, name, stime and etime must all be present; each missing one gives 3001.
                if (string.IsNullOrWhiteSpace(strUserIDs))
                {
                    strResultCode = "3001";
                    strMessage = "传入了为空的参数ids";
                    throw new Exception(strMessage);
                }
                if (string.IsNullOrWhiteSpace(strUserNames))
                {
                    strResultCode = "3001";
                    strMessage = "传入了为空的参数name";
                    throw new Exception(strMessage);
                }
                if (string.IsNullOrWhiteSpace(strSTime))
                {
                    strResultCode = "3001";
                    strMessage = "传入了为空的参数stime";
                    throw new Exception(strMessage);
                }
                if (string.IsNullOrWhiteSpace(strETime))
                {
                    strResultCode = "3001";
                    strMessage = "传入了为空的参数etime";
                    throw new Exception(strMessage);
                }
                //验证code只能为非负整数，是唯一累加和
                try { iCheckItemCode = Convert.ToInt32(strCheckItemCode); }
                catch (Exception ex)
                {
                    strResultCode = "5001";
                    strMessage = "传入了无效的参数code";
                    throw new Exception(strMessage);
                }

                // IDs and names are matched by position, so the two lists must have equal length,
                // or the request is rejected with 5001.
                string[] sUserIDs = strUserIDs.Split(',');
                string[] sUserNames = strUserNames.Split(',');
                if (sUserIDs.Length != sUserNames.Length)
                {
                    strResultCode = "5001";
                    strMessage = "传入了无效的参数ids&name";
                    throw new Exception(strMessage);
                }

                // The first column is 统计项, followed by one column per user name. Because columns
                // are keyed by name, two users with the same name make Columns.Add throw, and the
                // request ends with status 0001.
                dtExport = new DataTable();
                dtExport.Columns.Add("统计项");
                for (int i = 0; i < sUserNames.Length; i++)
                {
                    dtExport.Columns.Add(sUserNames[i]);
                }

                // The bit checks and their order match GetStatisticResult, so the spreadsheet's
                // rows come out in the same order: 1, 2, 4, 8, 128, 64, 16, 32.
                PatrolStatisticDb psd = new PatrolStatisticDb();
                if ((iCheckItemCode & 1) > 0)   //有效里程
                {
                    dsStatistic = psd.GetRealMilData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                    if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                    {
                        // GetOneRowDataForExport appends one row to dtExport and returns the same
                        // table. When it fails it returns null, which replaces dtExport.
                        dtExport = GetOneRowDataForExport("有效里程", 1, strUserIDs, strUserNames, dsStatistic, dtExport, out strMessage);
                        if (dtExport != null && strMessage == "")
                        {
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        throw new Exception(strMessage);
                    }
                }
                // Bit 2 adds the 总里程 row with unconverted values.
                if ((iCheckItemCode & 2) > 0)   //总里程
                {
                    dsStatistic = psd.GetMilData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                    if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                    {
                        dtExport = GetOneRowDataForExport("总里程", 2, strUserIDs, strUserNames, dsStatistic, dtExport, out strMessage);
                        if (dtExport != null && strMessage == "")
                        {
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        throw new Exception(strMessage);
                    }
                }
                // Bit 4's item name contains 时长, so its values are converted to hours during
                // export as well.
                if ((iCheckItemCode & 4) > 0)   //有效在线时长
                {
                    dsStatistic = psd.GetRealTimeLenData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                    if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                    {
                        dtExport = GetOneRowDataForExport("有效在线时长", 4, strUserIDs, strUserNames, dsStatistic, dtExport, out strMessage);
                        if (dtExport != null && strMessage == "")
                        {
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        throw new Exception(strMessage);
                    }
                }
                // Bit 8 is exported with the label 总时长 and converted to hours.
                if ((iCheckItemCode & 8) > 0)   //总在线时长
                {
                    dsStatistic = psd.GetTimeLenData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                    if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                    {
                        dtExport = GetOneRowDataForExport("总时长", 8, strUserIDs, strUserNames, dsStatistic, dtExport, out strMessage);
                        if (dtExport != null && strMessage == "")
                        {
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        throw new Exception(strMessage);
                    }
                }
                // Bit 128 adds its row before bit 64, matching the on-screen order.
                if ((iCheckItemCode & 128) > 0) //出圈次数
                {
                    dsStatistic = psd.GetRangeOutTimes(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                    if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                    {
                        dtExport = GetOneRowDataForExport("出圈次数", 128, strUserIDs, strUserNames, dsStatistic, dtExport, out strMessage);
                        if (dtExport != null && strMessage == "")
                        {
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        throw new Exception(strMessage);
                    }
                }
                if ((iCheckItemCode & 64) > 0)  //事件上报数
                {
                    dsStatistic = psd.GetEventNumData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                    if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                    {
                        dtExport = GetOneRowDataForExport("上报事件数", 64, strUserIDs, strUserNames, dsStatistic, dtExport, out strMessage);
                        if (dtExport != null && strMessage == "")
                        {
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        throw new Exception(strMessage);
                    }
                }
                // The arrival row is filled in here, each user's cell addressed by that user's
                // name column, with ARRIVE/ARRIVESUM text or "-".
                if ((iCheckItemCode & 16) > 0)  //到位情况
                {
                    dsStatistic = psd.GetArriveData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                    if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                    {
                        DataRow dr = null;
                        if (dtExport != null)
                        {
                            dr = dtExport.NewRow();
                            dr["统计项"] = "到位情况";
                            for (int i = 0; i < sUserIDs.Length; i++)
                            {
                                // The first row whose USERID equals the id supplies the pair.
                                var dataRow = dsStatistic.Tables[0].Select("USERID='" + sUserIDs[i] + "'");
                                if (dataRow != null && dataRow.Length > 0)
                                {
                                    dr[sUserNames[i]] = dataRow[0]["ARRIVE"].ToString() + "/" + dataRow[0]["ARRIVESUM"].ToString();
                                }
                                else
                                {
                                    dr[sUserNames[i]] = "-";
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < sUserIDs.Length; i++)
                            {
                                dr[sUserNames[i]] = "-";
                            }
                        }
                        // The row joins the table only after every user's cell has been set.
                        dtExport.Rows.Add(dr);
                    }
                    else
                    {
                        throw new Exception(strMessage);
                    }
                }
                if ((iCheckItemCode & 32) > 0)  //反馈情况
                {
                    // The feedback row follows the same pattern, using FEEDBACK/FEEDBACKSUM.
                    dsStatistic = psd.GetFeedbackData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                    if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                    {
                        DataRow dr = null;
                        if (dtExport != null)
                        {
                            dr = dtExport.NewRow();
                            dr["统计项"] = "反馈情况";
                            for (int i = 0; i < sUserIDs.Length; i++)
                            {
                                var dataRow = dsStatistic.Tables[0].Select("USERID='" + sUserIDs[i] + "'");
                                if (dataRow != null && dataRow.Length > 0)
                                {
                                    dr[sUserNames[i]] = dataRow[0]["FEEDBACK"].ToString() + "/" + dataRow[0]["FEEDBACKSUM"].ToString();
                                }
                                else
                                {
                                    dr[sUserNames[i]] = "-";
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < sUserIDs.Length; i++)
                            {
                                dr[sUserNames[i]] = "-";
                            }
                        }
                        dtExport.Rows.Add(dr);
                    }
                    else
                    {
                        throw new Exception(strMessage);
                    }
                }

                // Export2Excel writes dtExport with the title 统计结果 and returns a path, which is
                // made absolute on the next line.
                strExportXls =psd.Export2Excel(dtExport, "统计结果");
                // The host and port are taken from the Referer header. Without that header this
                // line throws, and GetMe keeps the path exactly as Export2Excel returned it.
                strExportXls = "http://" + context.Request.UrlReferrer.Host + ":" + context.Request.UrlReferrer.Port + strExportXls;

                strResultCode = "0000";
                strMessage = "";
            }
            catch (Exception ex)
            {
                if (strResultCode == "0001")
                { }
            }

            // The reply is {"Say":{...},"GetMe":link}; GetMe is empty when the failure came before
            // the export.
            joSay.Add("StatusCode", strResultCode);
            joSay.Add("Message", strMessage);
            jo.Add("Say", joSay);
            jo.Add("GetMe", strExportXls);

            //输出结果
            jo.Write(jw);
            context.Response.Write(System.Text.RegularExpressions.Regex.Unescape(jw.ToString()));
        }

        /// <summary>
        /// 获取一条记录的统计结果
        /// 输入参数：
        ///     Name           统计项名称
        ///     Code           统计项编码
        ///     UserID         用户ID
        ///     UserName       用户姓名
        ///     DataSource     数据源
        ///     DestTable      导出到的数据表
        ///     ErrMsg         返回的消息
        /// 输出参数：
        ///     追加了一行统计数据的目标表
        /// </summary>
        private DataTable GetOneRowDataForExport(string Name, int Code, string UserID, string UserName, DataSet DataSource, DataTable DestTable, out string ErrMsg)
        {
            // Works like GetOneRowData but writes into DestTable: on failure it returns null and
            // ErrMsg carries the exception message.
            try
            {
                if (DataSource == null)
                {
                    throw new Exception("数据源不能为空");
                }
                if (string.IsNullOrWhiteSpace(UserID))
                {
                    throw new Exception("用户ID不能为空");
                }
                if (string.IsNullOrWhiteSpace(UserName))
                {
                    throw new Exception("用户姓名不能为空");
                }
                // DestTable must already hold the 统计项 column and one column per user name, which
                // ExportStatisticResult creates beforehand.
                if (DestTable == null)
                {
                    throw new Exception("目标表不能为空");
                }
                string[] sUserIDs = UserID.Split(',');
                string[] sUserNames = UserName.Split(',');
                // The ids and names are split again here and paired by index, so unequal lengths
                // are refused before any cell is written.
                if (sUserIDs.Length != sUserNames.Length)
                {
                    throw new Exception("参数格式不正确");
                }

                // NewRow takes DestTable's columns but is not in the table until Rows.Add below,
                // so a failure partway through leaves the table unchanged.
                DataRow drTemp=DestTable.NewRow();
                drTemp["统计项"] = Name;

                if (DataSource != null && DataSource.Tables.Count > 0 && DataSource.Tables[0] != null)
                {
                    for (int i = 0; i < sUserIDs.Length; i++)
                    {
                        DataRow[] dr = DataSource.Tables[0].Select("USERID='" + sUserIDs[i] + "'");
                        if (dr != null && dr.Length > 0)
                        {
                            // Time items are converted to hours with two decimals exactly as in
                            // GetOneRowData, for example 7200 → 2.
                            if (Name.IndexOf("时长") >= 0)
                            {
                                double d = Convert.ToDouble(dr[0]["DATA"]);
                                d = Math.Round(d / 36.00) / 100.00;
                                drTemp[sUserNames[i]] = d;
                            }
                            else
                                drTemp[sUserNames[i]] =dr[0]["DATA"];
                        }
                        else
                        {
                            // Users missing from the query result get "0" in their column.
                            drTemp[sUserNames[i]] = "0";
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < sUserIDs.Length; i++)
                    {
                        drTemp[sUserNames[i]] = "0";
                    }
                }
                // The table is changed in place and also returned, so the caller's reassignment
                // keeps the same object.
                DestTable.Rows.Add(drTemp);
                ErrMsg = "";
                //返回一行统计数据
                return DestTable;
            }
            catch (Exception ex)
            {
                // The exception message is passed back and the row is not added.
                ErrMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 绘制统计图
        /// 输入参数：
        /// DataGrid控件：
        ///     ids          人员ID，多个以逗号分隔
        ///     stime        开始时间
        ///     etime        结束时间
        ///     code         统计项编码
        ///     title        标题
        /// 输出参数：
        ///     统计图（XML格式）
        /// </summary>
        private void PaintChart(HttpContext context)
        {
            // Takes a single statistic code, the one the client passes from a selected grid row,
            // and returns chart XML in GetMe. title becomes the chart caption.
            string strUserIDs = context.Request["ids"];     //用户IDs
            string strSTime = context.Request["stime"];     //统计起始时间
            string strETime = context.Request["etime"];     //统计截止时间
            string strCheckItemCode = context.Request["code"];    //统计项编码
            string strTitle=context.Request["title"];       //标题
            string strUserNames = context.Request["name"]; //用户姓名

            string strResultCode = "0001";      //结果代码
            // The same status scheme as the other methods applies.
            string strMessage = "获取统计结果失败";            //消息
            int iCheckItemCode = 0;             //统计项编码
            string strChartData = "";           //统计图XML数据

            DataSet dsStatistic = null;         //统计结果集

            JsonWriter jw = new JsonWriter();
            JsonObject jo = new JsonObject();
            JsonObject joSay = new JsonObject();
            JsonArray ja = new JsonArray();

            try
            {
                // ids, name, stime and etime are all required; each missing one gives 3001.
                if (string.IsNullOrWhiteSpace(strUserIDs))
                {
                    strResultCode = "3001";
                    strMessage = "传入了为空的参数ids";
                    throw new Exception(strMessage);
                }
                if (string.IsNullOrWhiteSpace(strUserNames))
                {
                    strResultCode = "3001";
                    strMessage = "传入了为空的参数name";
                    throw new Exception(strMessage);
                }
                if (string.IsNullOrWhiteSpace(strSTime))
                {
                    strResultCode = "3001";
                    strMessage = "传入了为空的参数stime";
                    throw new Exception(strMessage);
                }
                if (string.IsNullOrWhiteSpace(strETime))
                {
                    strResultCode = "3001";
                    strMessage = "传入了为空的参数etime";
                    throw new Exception(strMessage);
                }
                //验证code只能为非负整数，是唯一累加和
                try { iCheckItemCode = Convert.ToInt32(strCheckItemCode); }
                catch (Exception ex)
                {
                    // A code that is not a valid Int32 ends here with 5001; a missing code becomes
                    // 0.
                    strResultCode = "5001";
                    strMessage = "传入了无效的参数code";
                    throw new Exception(strMessage);
                }

                // Names are used only as labels for users the query did not return; the lists are
                // not checked for equal length here.
                string[] sUserIDs = strUserIDs.Split(',');
                string[] sUserNames = strUserNames.Split(',');

                //获取统计结果
                PatrolStatisticDb psd = new PatrolStatisticDb();
                // Only single bit values have a case. A combined value such as 3, or 0, matches
                // none, and the reply then has an empty GetMe with status 0000.
                switch (iCheckItemCode)
                {
                    // Case 1, effective mileage: one set element per requested id, in request
                    // order.
                    case 1:
                        dsStatistic = psd.GetRealMilData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                        // The same chart header is written in every case; only the caption varies,
                        // through title.
                        strChartData = "<chart palette='3' useRoundEdges='1' caption='" + strTitle + "' xAxisName='' yAxisName=''   showLabels='1'  animation='1'  showAlternateHGridColor='1'  showValues='1' valuePosition='auto'  showBorder='0' divLineIsDashed='1'>";
                        // If the query fails, no set element is added and the chart is just its
                        // opening and closing tags.
                        if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                        {
                            for (int i = 0; i < sUserIDs.Length; i++)
                            {
                                if (dsStatistic.Tables.Count > 0 && dsStatistic.Tables[0] != null)
                                {
                                    double dData = 0.00;
                                    int it = 0;
                                    // A linear scan for the row whose USERID matches the id. break
                                    // stops at the first match, leaving it below Rows.Count.
                                    for (it = 0;it < dsStatistic.Tables[0].Rows.Count;it++)
                                    {
                                        if(dsStatistic.Tables[0].Rows[it]["USERID"].ToString()==sUserIDs[i])
                                        {
                                            dData = Convert.ToDouble(dsStatistic.Tables[0].Rows[it]["DATA"]);
                                            // The raw value is divided by 1000, for example 12500
                                            // → 12.5.
                                            dData = dData / 1000.00;
                                            // Matched users are labelled with the NAME column from
                                            // the query, not with the name sent in the request.
                                            strChartData = strChartData + "<set label='" + dsStatistic.Tables[0].Rows[it]["NAME"].ToString() + "' value='" + dData + "'/>";
                                            break;
                                        }
                                    }
                                    // it reaches Rows.Count only when no row matched, and then the
                                    // user is charted with value 0 under the request's name.
                                    if (it == dsStatistic.Tables[0].Rows.Count)
                                    {
                                        strChartData = strChartData + "<set label='" + sUserNames[i] + "' value='0'/>";
                                    }
                                }
                                else
                                {
                                    strChartData = strChartData + "<set label='" + sUserNames[i] + "' value='0'/>";
                                }
                            }
                        }
                        strChartData = strChartData + "</chart>";
                        break;
                    // Case 2, total mileage, repeats case 1 with GetMilData, including the
                    // division by 1000.
                    case 2:
                        dsStatistic = psd.GetMilData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                        strChartData = "<chart palette='3' useRoundEdges='1' caption='" + strTitle + "' xAxisName='' yAxisName=''   showLabels='1'  animation='1'  showAlternateHGridColor='1'  showValues='1' valuePosition='auto'  showBorder='0' divLineIsDashed='1'>";
                        if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                        {
                            for (int i = 0; i < sUserIDs.Length; i++)
                            {
                                if (dsStatistic.Tables.Count > 0 && dsStatistic.Tables[0] != null)
                                {
                                    double dData = 0.00;
                                    int it = 0;
                                    for (it = 0; it < dsStatistic.Tables[0].Rows.Count; it++)
                                    {
                                        if (dsStatistic.Tables[0].Rows[it]["USERID"].ToString() == sUserIDs[i])
                                        {
                                            dData = Convert.ToDouble(dsStatistic.Tables[0].Rows[it]["DATA"]);
                                            dData = dData / 1000.00;
                                            strChartData = strChartData + "<set label='" + dsStatistic.Tables[0].Rows[it]["NAME"].ToString() + "' value='" + dData + "'/>";
                                            break;
                                        }
                                    }
                                    if (it == dsStatistic.Tables[0].Rows.Count)
                                    {
                                        strChartData = strChartData + "<set label='" + sUserNames[i] + "' value='0'/>";
                                    }
                                }
                                else
                                {
                                    strChartData = strChartData + "<set label='" + sUserNames[i] + "' value='0'/>";
                                }
                            }
                        }
                        strChartData = strChartData + "</chart>";
                        break;
                    // Case 4, effective online time; the value is converted to hours.
                    case 4:
                        dsStatistic = psd.GetRealTimeLenData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                        strChartData = "<chart palette='3' useRoundEdges='1' caption='" + strTitle + "' xAxisName='' yAxisName=''   showLabels='1'  animation='1'  showAlternateHGridColor='1'  showValues='1' valuePosition='auto'  showBorder='0' divLineIsDashed='1'>";
                        if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                        {
                            if (dsStatistic.Tables.Count > 0 && dsStatistic.Tables[0] != null)
                            {
                                for (int i = 0; i < sUserIDs.Length; i++)
                                {
                                    if (dsStatistic.Tables.Count > 0 && dsStatistic.Tables[0] != null)
                                    {
                                        double dData = 0.00;
                                        int it = 0;
                                        for (it = 0; it < dsStatistic.Tables[0].Rows.Count; it++)
                                        {
                                            if (dsStatistic.Tables[0].Rows[it]["USERID"].ToString() == sUserIDs[i])
                                            {
                                                dData = Convert.ToDouble(dsStatistic.Tables[0].Rows[it]["DATA"]);
                                                // DATA / 36 is rounded and then divided by 100,
                                                // giving hours with two decimals. For example 9000 →
                                                // 250 → 2.5.
                                                dData = Math.Round(dData / 36.00) / 100.00;
                                                strChartData = strChartData + "<set label='" + dsStatistic.Tables[0].Rows[it]["NAME"].ToString() + "' value='" + dData + "'/>";
                                                break;
                                            }
                                        }
                                        if (it == dsStatistic.Tables[0].Rows.Count)
                                        {
                                            strChartData = strChartData + "<set label='" + sUserNames[i] + "' value='0'/>";
                                        }
                                    }
                                    else
                                    {
                                        strChartData = strChartData + "<set label='" + sUserNames[i] + "' value='0'/>";
                                    }
                                }
                            }
                        }
                        strChartData = strChartData + "</chart>";
                        break;
                    // Case 8, total online time, uses the same hour conversion, for example 3600 →
                    // 1.
                    case 8:
                        dsStatistic = psd.GetTimeLenData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                        strChartData = "<chart palette='3' useRoundEdges='1' caption='" + strTitle + "' xAxisName='' yAxisName=''   showLabels='1'  animation='1'  showAlternateHGridColor='1'  showValues='1' valuePosition='auto'  showBorder='0' divLineIsDashed='1'>";
                        if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                        {
                            for (int i = 0; i < sUserIDs.Length; i++)
                            {
                                if (dsStatistic.Tables.Count > 0 && dsStatistic.Tables[0] != null)
                                {
                                    double dData = 0.00;
                                    int it = 0;
                                    for (it = 0; it < dsStatistic.Tables[0].Rows.Count; it++)
                                    {
                                        if (dsStatistic.Tables[0].Rows[it]["USERID"].ToString() == sUserIDs[i])
                                        {
                                            dData = Convert.ToDouble(dsStatistic.Tables[0].Rows[it]["DATA"]);
                                            dData = Math.Round(dData / 36.00) / 100.00;
                                            strChartData = strChartData + "<set label='" + dsStatistic.Tables[0].Rows[it]["NAME"].ToString() + "' value='" + dData + "'/>";
                                            break;
                                        }
                                    }
                                    if (it == dsStatistic.Tables[0].Rows.Count)
                                    {
                                        strChartData = strChartData + "<set label='" + sUserNames[i] + "' value='0'/>";
                                    }
                                }
                                else
                                {
                                    strChartData = strChartData + "<set label='" + sUserNames[i] + "' value='0'/>";
                                }
                            }
                        }
                        strChartData = strChartData + "</chart>";
                        break;
                    // Case 16, arrivals: the value is the text ARRIVE/ARRIVESUM, for example
                    // '3/5', not a number.
                    case 16:
                        dsStatistic = psd.GetArriveData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                        strChartData = "<chart palette='3' useRoundEdges='1' caption='" + strTitle + "' xAxisName='' yAxisName=''   showLabels='1'  animation='1'  showAlternateHGridColor='1'  showValues='1' valuePosition='auto'  showBorder='0' divLineIsDashed='1'>";
                        if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                        {
                            for (int i = 0; i < sUserIDs.Length; i++)
                            {
                                if (dsStatistic.Tables.Count > 0 && dsStatistic.Tables[0] != null)
                                {
                                    string strData = "";
                                    int it = 0;
                                    for (it = 0; it < dsStatistic.Tables[0].Rows.Count; it++)
                                    {
                                        if (dsStatistic.Tables[0].Rows[it]["USERID"].ToString() == sUserIDs[i])
                                        {
                                            strData = dsStatistic.Tables[0].Rows[it]["ARRIVE"].ToString() + "/" + dsStatistic.Tables[0].Rows[it]["ARRIVESUM"].ToString();
                                            strChartData = strChartData + "<set label='" + dsStatistic.Tables[0].Rows[it]["NAME"].ToString() + "' value='" + strData + "'/>";
                                            break;
                                        }
                                    }
                                    if (it == dsStatistic.Tables[0].Rows.Count)
                                    {
                                        // An unmatched user gets '-' rather than 0, as in the grid
                                        // and the spreadsheet.
                                        strChartData = strChartData + "<set label='" + sUserNames[i] + "' value='-'/>";
                                    }
                                }
                                else
                                {
                                    strChartData = strChartData + "<set label='" + sUserNames[i] + "' value='-'/>";
                                }
                            }
                        }

                        strChartData = strChartData + "</chart>";
                        break;
                    // Case 32, feedback, follows case 16 with FEEDBACK/FEEDBACKSUM text.
                    case 32:
                        dsStatistic = psd.GetFeedbackData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                        strChartData = "<chart palette='3' useRoundEdges='1' caption='" + strTitle + "' xAxisName='' yAxisName=''   showLabels='1'  animation='1'  showAlternateHGridColor='1'  showValues='1' valuePosition='auto'  showBorder='0' divLineIsDashed='1'>";
                        if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                        {
                            for (int i = 0; i < sUserIDs.Length; i++)
                            {
                                if (dsStatistic.Tables.Count > 0 && dsStatistic.Tables[0] != null)
                                {
                                    string strData = "";
                                    int it = 0;
                                    for (it = 0; it < dsStatistic.Tables[0].Rows.Count; it++)
                                    {
                                        if (dsStatistic.Tables[0].Rows[it]["USERID"].ToString() == sUserIDs[i])
                                        {
                                            strData = dsStatistic.Tables[0].Rows[it]["FEEDBACK"].ToString() + "/" + dsStatistic.Tables[0].Rows[it]["FEEDBACKSUM"].ToString();
                                            strChartData = strChartData + "<set label='" + dsStatistic.Tables[0].Rows[it]["NAME"].ToString() + "' value='" + strData + "'/>";
                                            break;
                                        }
                                    }
                                    if (it == dsStatistic.Tables[0].Rows.Count)
                                    {
                                        strChartData = strChartData + "<set label='" + sUserNames[i] + "' value='-'/>";
                                    }
                                }
                                else
                                {
                                    strChartData = strChartData + "<set label='" + sUserNames[i] + "' value='-'/>";
                                }
                            }
                        }
                        strChartData = strChartData + "</chart>";
                        break;
                    // Case 64, reported events: Convert.ToInt32 turns DATA into an integer,
                    // rounding a fractional value to the nearest whole number with midpoints to
                    // even.
                    case 64:
                        dsStatistic = psd.GetEventNumData(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                        strChartData = "<chart palette='3' useRoundEdges='1' caption='" + strTitle + "' xAxisName='' yAxisName=''   showLabels='1'  animation='1'  showAlternateHGridColor='1'  showValues='1' valuePosition='auto'  showBorder='0' divLineIsDashed='1'>";
                        if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                        {
                            for (int i = 0; i < sUserIDs.Length; i++)
                            {
                                if (dsStatistic.Tables.Count > 0 && dsStatistic.Tables[0] != null)
                                {
                                    int iData = 0;
                                    int it = 0;
                                    for (it = 0; it < dsStatistic.Tables[0].Rows.Count; it++)
                                    {
                                        if (dsStatistic.Tables[0].Rows[it]["USERID"].ToString() == sUserIDs[i])
                                        {
                                            iData = Convert.ToInt32(dsStatistic.Tables[0].Rows[it]["DATA"]);
                                            strChartData = strChartData + "<set label='" + dsStatistic.Tables[0].Rows[it]["NAME"].ToString() + "' value='" + iData + "'/>";
                                            break;
                                        }
                                    }
                                    if (it == dsStatistic.Tables[0].Rows.Count)
                                    {
                                        strChartData = strChartData + "<set label='" + sUserNames[i] + "' value='0'/>";
                                    }
                                }
                                else
                                {
                                    strChartData = strChartData + "<set label='" + sUserNames[i] + "' value='0'/>";
                                }
                            }
                        }
                        strChartData = strChartData + "</chart>";
                        break;
                    // Case 128, range exits, is handled like case 64.
                    case 128:
                        dsStatistic = psd.GetRangeOutTimes(strUserIDs, strSTime, strETime, ref strResultCode, ref strMessage);
                        strChartData = "<chart palette='3' useRoundEdges='1' caption='" + strTitle + "' xAxisName='' yAxisName=''   showLabels='1'  animation='1'  showAlternateHGridColor='1'  showValues='1' valuePosition='auto'  showBorder='0' divLineIsDashed='1'>";
                        if (dsStatistic != null && strResultCode == "0000" && strMessage == "")
                        {
                            for (int i = 0; i < sUserIDs.Length; i++)
                            {
                                if (dsStatistic.Tables.Count > 0 && dsStatistic.Tables[0] != null)
                                {
                                    int iData = 0;
                                    int it = 0;
                                    for (it = 0; it < dsStatistic.Tables[0].Rows.Count; it++)
                                    {
                                        if (dsStatistic.Tables[0].Rows[it]["USERID"].ToString() == sUserIDs[i])
                                        {
                                            iData = Convert.ToInt32(dsStatistic.Tables[0].Rows[it]["DATA"]);
                                            strChartData = strChartData + "<set label='" + dsStatistic.Tables[0].Rows[it]["NAME"].ToString() + "' value='" + iData + "'/>";
                                            break;
                                        }
                                    }
                                    if (it == dsStatistic.Tables[0].Rows.Count)
                                    {
                                        strChartData = strChartData + "<set label='" + sUserNames[i] + "' value='0'/>";
                                    }
                                }
                                else
                                {
                                    strChartData = strChartData + "<set label='" + sUserNames[i] + "' value='0'/>";
                                }
                            }
                        }
                        strChartData = strChartData + "</chart>";
                        break;
                }

                // Set after the switch for every case that did not throw, including a code with no
                // case.
                strResultCode = "0000";
                strMessage = "";
            }
            catch (Exception ex)
            {
                // A throw leaves the code and message that were set before it, and strChartData
                // keeps whatever was built by then.
                if (strResultCode == "0001")
                { }
            }

            // The reply is {"Say":{...},"GetMe":chart XML}.
            joSay.Add("StatusCode", strResultCode);
            joSay.Add("Message", strMessage);
            jo.Add("Say", joSay);
            jo.Add("GetMe", strChartData);

            //输出结果
            jo.Write(jw);
            context.Response.Write(System.Text.RegularExpressions.Regex.Unescape(jw.ToString()));
        }

        /// <summary>
        /// 构造人员树，挂在FLOW_GROUPS用户组，非考核用户不能出现
        ///     部门节点：id为"d"+机构ID，code为机构编码（如1-2-1）
        ///     人员节点：id为"u"+用户ID，挂在其所属机构编码的部门下
        /// </summary>
        private void GetPatrolmanTree(HttpContext context)
        {
            // Builds the department and patrolman tree as plain JSON. Departments are linked by
            // their dash-separated codes, and each user is hung under the department whose code
            // equals theirs.
            DataTable dtDepts = null;
            DataTable dtUsers = null;
            string sqlCheckin = "";//考勤用户查询SQL语句
            // Departments are the group with code '1', together with the type-1 groups that the
            // helper's IndexOf expression (start 1) relates to t5. t5 holds the codes of type-1
            // groups that have a user with PATROLMAN.EXIST = 1. union removes duplicate rows.
            sqlCheckin = "select 机构ID,名称,编码,类型 from FLOW_GROUPS where 编码 = '1' union "+
                "select distinct t1.机构ID,t1.名称,t1.编码,t1.类型 " +
                "from FLOW_GROUPS t1," +
                "("+
                "select distinct t2.编码 " +
                "from FLOW_GROUPS t2,FLOW_USER_ROLE t3,PATROLMAN t4 " +
                "where t2.机构ID=t3.机构ID and t3.用户ID = t4.USERID and t4.EXIST=1 and t2.类型 = 1"+
                ") t5 " +
                "where t1.类型 = 1 and "+ RalveNia.DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.IndexOf("t1.编码", "t5.编码", 1) + " > 0";    
            // Both queries run through WorkFlowDb.ExecuteDataTable; no parameters are involved.
            MapgisCity.WorkFlow.WorkFlowDb wfdDB = new MapgisCity.WorkFlow.WorkFlowDb();
            dtDepts = wfdDB.ExecuteDataTable(sqlCheckin); //获取考勤部门

            // Each role row of an existing patrolman gives one user row, carrying the code of that
            // role's group.
            sqlCheckin = "select t1.用户ID,t1.名称 as username,t3.机构ID,t3.名称,t3.编码 from FLOW_USERS t1,FLOW_USER_ROLE t2,FLOW_GROUPS t3,PATROLMAN t4 where t1.用户ID=t2.用户ID and t2.机构ID=t3.机构ID and t4.USERID=t1.用户ID and t4.EXIST=1";
            dtUsers = wfdDB.ExecuteDataTable(sqlCheckin); //获取考勤人员


            //构造人员树－考勤部门与人员,dtDepts中已剔除与巡管不相关的机构

            JsonObject joNote = new JsonObject();//初始部门根节点
            // The root has code "*". A department code with a single segment attaches straight to
            // it, while user codes are compared for equality and so can only match a department.
            joNote.Add("id", "d0");
            joNote.Add("code", "*");
            joNote.Add("text", "所有机构");
            joNote.Add("checked", false);
            joNote.Add("children", new JsonArray());

            // Departments are inserted in query order. A child can attach only after its parent is
            // already in the tree; otherwise it finds no place and is dropped.
            for (int i = 0; i < dtDepts.Rows.Count; i++)
            {
                // The groups with IDs 2 and 3 are always left out of the tree, and so are their
                // descendants, which then find no parent.
                if (dtDepts.Rows[i]["机构ID"].ToString() == "2" || dtDepts.Rows[i]["机构ID"].ToString() == "3")
                {
                    continue;
                }
                JsonObject node = new JsonObject();//初始化部门
                // The d and u prefixes keep department and user ids from clashing within the same
                // tree.
                node.Add("id", "d" + dtDepts.Rows[i]["机构ID"].ToString());
                node.Add("code", dtDepts.Rows[i]["编码"].ToString());
                node.Add("text", dtDepts.Rows[i]["名称"].ToString());
                node.Add("checked", false);
                node.Add("children", new JsonArray());

                //添加部门到考勤树
                AddChildDept(joNote, node);
            }

            // Users are added only after every department, so their department nodes already
            // exist. A user row whose code matches no department is dropped, and a user with
            // several role rows appears once under each matching department.
            for (int i = 0; i < dtUsers.Rows.Count; i++)
            {
                JsonObject node = new JsonObject();//初始化人员
                node.Add("id", "u" + dtUsers.Rows[i]["用户ID"].ToString());
                node.Add("code", dtUsers.Rows[i]["编码"].ToString());
                node.Add("text", dtUsers.Rows[i]["username"].ToString());
                node.Add("checked", false);

                //添加人员到考勤树
                AddChildUser(joNote, node);
            }
            // Unlike the other methods the tree is written bare, with no Say wrapper.
            JsonWriter jw = new JsonWriter();
            joNote.Write(jw);

            // Regex.Unescape restores escaped characters, such as Chinese names, before writing.
            context.Response.Write(System.Text.RegularExpressions.Regex.Unescape(jw.ToString()));
        }

        /// <summary>
        /// 循环增加孩子部门
        /// </summary>
        /// <param name="parent">父节点</param>
        /// <param name="node">子节点</param>
        private void AddChildDept(JsonObject parent, JsonObject node)
        {
            // Walks the tree from parent and attaches node at the first level where its code fits.
            string parentCode = parent["code"].ToString();
            string nodeCode = node["code"].ToString();
            // A node fits when its code has one more segment than the parent's and starts with the
            // parent's code plus "-", or when it has a single segment. For example, with root "*"
            // and child "1", the node "1-2" fails at the root because it does not start with "*-",
            // then fits under "1" because 2 = 1 + 1 and it starts with "1-".
            if ((nodeCode.Split('-').Length == parentCode.Split('-').Length + 1 && nodeCode.StartsWith(parentCode + "-", StringComparison.Ordinal)) || nodeCode.Split('-').Length == 1)//如果是子节点
            {
                (parent["children"] as JsonArray).Add(node);
            }
            else
            {
                // Otherwise every child is searched; each code has one parent prefix, so normally
                // only one branch accepts the node.
                for (int i = 0; i < (parent["children"] as JsonArray).Count; i++)
                {
                    AddChildDept((parent["children"] as JsonArray)[i] as JsonObject, node);
                }
            }
        }

        /// <summary>
        /// 循环增加孩子用户
        /// </summary>
        /// <param name="parent">父节点</param>
        /// <param name="node">子节点</param>
        private void AddChildUser(JsonObject parent, JsonObject node)
        {
            // Walks from parent down to the department whose code equals the user's and adds the
            // user there.
            string parentCode = parent["code"].ToString();
            string nodeCode = node["code"].ToString();
            // User nodes have no children key, so the recursion stops when it reaches them.
            if (parent.ContainsKey("children"))
            {
                // Only an exact code match attaches the user; a prefix match is not enough.
                if (nodeCode == parentCode)//如果是子节点
                {
                    (parent["children"] as JsonArray).Add(node);
                }
                else
                {
                    // Every branch is searched, so a department code that appears twice in the
                    // tree receives the same user node under both.
                    for (int i = 0; i < (parent["children"] as JsonArray).Count; i++)
                    {
                        AddChildUser((parent["children"] as JsonArray)[i] as JsonObject, node);
                    }
                }
            }
        }
        #endregion
    }
}
