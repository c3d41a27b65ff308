/*
 * Serves an HTTP endpoint for patrol feedback reports. Each request names an operation in the
 * method parameter, and ProcessRequest sends it to one private handler that reads its filters,
 * calls PatrolManagerDb and writes JSON or a script string back. Paging values from the posted
 * form are stored in instance fields before dispatch, and only GetFeedBackList uses them. The
 * filter text in the sql parameter is turned by TranslaterSQL into condition strings that every
 * report query and export receives. The two export methods build an .xls workbook with NPOI, save
 * it under a fresh folder and return its download URL.
 */
using System;
using System.Web;
using NetServ.Net.Json;
using System.Data;
using MapgisCity.PatrolManager;
using System.Linq;
using System.IO;
namespace CityPatrol.PatrolManager
{
	/// <summary>
	/// 上报统计类
	/// </summary>
	public class CivPatrolTaskReportOper : IHttpHandler
	{
		#region 变量
		private int nTotalNum = 0;
		/// <summary>
		/// Page number and page size start at 1 and 10 and are replaced in ProcessRequest when the
		/// form posts values; because IsReusable returns false, every request starts again from
		/// these defaults.
		/// </summary>
		private int nPageNum = 1;
		private int nPageSize = 10; 
		/// <summary>
		/// Form keys read for the page number and the page size.
		/// </summary>
		private string strPageKeyName = "page";
		private string strPageSizeKeyName = "rows"; 
		#endregion

		#region 函数接口
        /// <summary>
        /// http handle函数
        /// </summary>
        /// <param name="context"></param>
		public void ProcessRequest(HttpContext context)
		{
			
            // Every reply goes out with a text/plain content type, the JSON ones included.
            context.Response.ContentType = "text/plain";

            // Paging is read only from the posted form, not the query string; an empty value keeps
            // the default, while a non-numeric one makes int.Parse throw before any operation
            // runs.
            if (context.Request.Form[strPageKeyName] != null)
            {
                if (!string.IsNullOrEmpty(context.Request.Form[strPageKeyName].ToString()))
                {
                    nPageNum = int.Parse(context.Request.Form[strPageKeyName]);

                }
            }
            if (context.Request.Form[strPageSizeKeyName] != null)
            {
                if (!string.IsNullOrEmpty(context.Request.Form[strPageSizeKeyName].ToString()))
                {
                    nPageSize = int.Parse(context.Request.Form[strPageSizeKeyName]);
                }
            }

            // Request[] looks in both the query string and the form; a missing or blank name, or
            // one not listed below, ends the request with an empty body.
            string dowhat = context.Request["method"];

            if (string.IsNullOrWhiteSpace(dowhat)) return;

            switch (dowhat)
            {
                case "GetDept":
                    GetDept(context);
                    break;

                case "GetPersonByPartment":
                    GetPersonByPartment(context);
                    break;

                case "GetPatrolPlanType":
                    GetPatrolPlanType(context);
                    break;

                case "GetFiledByPlanType":
                    GetFiledByPlanType(context);
                    break;

                case "GetFeedBackStruct":
                    GetFeedBackStruct(context);
                    break;

                case "GetFeedBackList":
                    GetFeedBackList(context);
                    break;

                case "GetStaticsList":
                    GetStaticsList(context);
                    break;

                case "ExportDetailToExcel":
                    ExportDetailToExcel(context);
                    break;

                case "ExportStaticsToExcel":
                    ExportStaticsToExcel(context);
                    break;

                default:
                    break;
            } 
             
		}
		#endregion

        #region 函数实现
        /// <summary>
        /// 获取部门
        /// </summary>
        /// <param name="context"></param>
        private void GetDept(HttpContext context)
        {
            PatrolManagerDb pPatrolManagerDb = new PatrolManagerDb();

            // The department query takes no filter, and a null table is handled the same as an
            // empty one.
            DataTable pDataTable = pPatrolManagerDb.GetALLPartment();

            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();

            // A leading 全部 entry with id "0" always comes first, so with no departments the reply
            // holds only that entry.
            JsonObject jsondefault = new JsonObject();
            jsondefault.Add("id", "0");
            jsondefault.Add("deptname", "全部");
            array.Add(jsondefault);

            if (pDataTable != null && pDataTable.Rows.Count > 0)
            {
                for (int i = 0; i < pDataTable.Rows.Count; i++)
                {
                    JsonObject jsonobj = new JsonObject();
                    jsonobj.Add("id", pDataTable.Rows[i]["机构ID"].ToString());
                    jsonobj.Add("deptname", pDataTable.Rows[i]["名称"].ToString());

                    array.Add(jsonobj);
                }
            }
            // array.Write serialises the whole list into the writer, and its text becomes the
            // entire response body.
            array.Write(writer);
            context.Response.Write(writer.ToString());
        }

        /// <summary>
        /// 根据部门获取人员
        /// </summary>
        /// <param name="context"></param>
        private void GetPersonByPartment(HttpContext context)
        {
            string strdeptid = context.Request["deptid"];
            PatrolManagerDb pPatrolManagerDb = new PatrolManagerDb();

            DataTable pDataTable = pPatrolManagerDb.GetPersonByPartment(strdeptid);

            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();

            // The leading 全部 entry carries every user ID joined by commas: rows with IDs 5 and 8
            // give id "5,8". Choosing that entry therefore selects the whole department, and the
            // second loop then adds each person on their own.
            if (pDataTable != null && pDataTable.Rows.Count > 0)
            {
                string temp = "";
                for (int i = 0; i < pDataTable.Rows.Count; i++)
                {
                    temp += pDataTable.Rows[i]["用户ID"].ToString() + ",";
                }
                temp = temp.TrimEnd(',');
                JsonObject jsonobj = new JsonObject();
                jsonobj.Add("id", temp);
                jsonobj.Add("username", "全部");
                array.Add(jsonobj);
                for (int i = 0; i < pDataTable.Rows.Count; i++)
                {
                    jsonobj = new JsonObject();
                    jsonobj.Add("id", pDataTable.Rows[i]["用户ID"].ToString());
                    jsonobj.Add("username", pDataTable.Rows[i]["名称"].ToString());

                    array.Add(jsonobj);
                }
            }
            else
            {
                // With no people the 全部 entry still appears, but with an empty id.
                JsonObject jsonobj = new JsonObject();
                jsonobj.Add("id", "");
                jsonobj.Add("username", "全部");

                array.Add(jsonobj);
            }
            array.Write(writer);
            context.Response.Write(writer.ToString());
        }

        /// <summary>
        /// 获取巡检类型
        /// </summary>
        /// <param name="context"></param>
        private void GetPatrolPlanType(HttpContext context)
        {

            PatrolManagerDb pPatrolManagerDb = new PatrolManagerDb();

            DataTable pDataTable = pPatrolManagerDb.GetDevicePlanType();

            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();

            JsonObject jsondefault = new JsonObject();

            // Unlike the department and person lists, there is no 全部 entry here; with no rows the
            // reply is an empty array.
            if (pDataTable != null && pDataTable.Rows.Count > 0)
            {
                for (int i = 0; i < pDataTable.Rows.Count; i++)
                {
                    JsonObject jsonobj = new JsonObject();

                    jsonobj.Add("id", pDataTable.Rows[i]["ID"].ToString());
                    jsonobj.Add("type", pDataTable.Rows[i]["PLANTYPE"].ToString());
                    array.Add(jsonobj);

                }
            }
            array.Write(writer);
            context.Response.Write(writer.ToString());


        }

        /// <summary>
        /// 根据巡检类型ID获取字段
        /// </summary>
        /// <param name="context"></param>
        private void GetFiledByPlanType(HttpContext context)
        {
            string strplanid = context.Request["plantype"];
            PatrolManagerDb pPatrolManagerDb = new PatrolManagerDb();

            DataTable pDataTable = pPatrolManagerDb.GetFiledByPlanType(strplanid);

            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();
            JsonObject jsondefault = new JsonObject();
            if (pDataTable != null && pDataTable.Rows.Count > 0)
            {
                for (int i = 0; i < pDataTable.Rows.Count; i++)
                {
                    JsonObject jsonobj = new JsonObject();

                    // The id comes from PLANTYPEID rather than a per-field key, and desc comes
                    // from FB_DESC.
                    jsonobj.Add("id", pDataTable.Rows[i]["PLANTYPEID"].ToString());
                    jsonobj.Add("desc", pDataTable.Rows[i]["FB_DESC"].ToString());
                    array.Add(jsonobj);

                }
            }
            array.Write(writer);
            context.Response.Write(writer.ToString());
        }

        /// <summary>
        /// 定制查询语句转换为简单的语句格式
        /// </summary>
        /// <returns></returns>
        private string[] TranslaterSQL(string strSQL)
        {
            // Blank input gives null rather than an empty array, and callers pass that null
            // straight on to the query methods.
            if(string.IsNullOrWhiteSpace(strSQL)) return null;

            var arrreturn = new System.Collections.Generic.List<string>();
            // The input is read in groups of four comma-separated items: description, operator,
            // value, and a joiner that prefixes the next condition with a | separator. For
            // example, "a,=,b,and,c,like,d" gives ["FB_DESC = 'a' and FB_VALUE = 'b'",
            // "and|FB_DESC = 'c' and FB_VALUE like 'd'"]. Items cannot contain commas, because
            // every comma splits.
            string[] arrsplit = strSQL.Split(',');

            string strsql = "";
            string strData = "";
            for (int i = 0; i < arrsplit.Count(); i++)
            {
                switch (i % 4)
                {
                    case 0:
                        // Single quotes in descriptions and values are doubled so that they stay
                        // inside the quoted literal.
                        strsql += "FB_DESC = '" + arrsplit[i].Replace("'", "''") + "'";
                        break;
                    case 1:
                        // The operator is checked against a fixed list, and the checked form is
                        // kept for use when the value item arrives.
                        strData = ToComparisonOperator(arrsplit[i]);
                        break;
                    case 2:
                        strsql += " and FB_VALUE " + strData + " '" + arrsplit[i].Replace("'", "''") + "'";
                        break;
                    case 3:
                        // The finished condition is stored and the joiner starts the next one. An
                        // unfinished last group is still added after the loop, so "a,=" yields
                        // just "FB_DESC = 'a'" and "a,=,b,and" ends with a bare "and|".
                        arrreturn.Add(strsql);
                        strsql = arrsplit[i]+"|";
                        break;
                    default:
                        break;
                }
            }
            arrreturn.Add(strsql);
            return arrreturn.ToArray();
        }

        /// <summary>
        /// 校验比较运算符
        /// </summary>
        /// <returns></returns>
        private static string ToComparisonOperator(string strOperator)
        {
            string[] arrOperators = { "=", "<>", "!=", ">", "<", ">=", "<=", "like", "not like" };
            // Null is treated as empty. The input is trimmed, inner whitespace is collapsed to one
            // space, and it is matched case-insensitively, returning the listed spelling: " NOT
            // LIKE " becomes "not like". Anything unlisted throws ArgumentException.
            string strValue = System.Text.RegularExpressions.Regex.Replace((strOperator ?? "").Trim(), "\\s+", " ");
            foreach (var op in arrOperators)
            {
                if (string.Equals(op, strValue, StringComparison.OrdinalIgnoreCase)) return op;
            }
            throw new ArgumentException("查询条件运算符无效");
        }

        /// <summary>
        /// 获取报表结构
        /// </summary>
        /// <param name="context"></param>
        private void GetFeedBackStruct(HttpContext context)
        {
            // All six parameters must be present, because ToString is called on each value before
            // the try block starts.
            string strplantypeid = context.Request["plantypeid"].ToString();
            string strTable = context.Request["tablename"].ToString();
            string strStartTime = context.Request["starttime"].ToString();
            string strEndTime = context.Request["endtime"].ToString();
            string strUserId = context.Request["userid"].ToString();
            string strSQL = context.Request["sql"].ToString();
            
            PatrolManagerDb pPatrolManagerDb = new PatrolManagerDb();

            JsonObject jsonStruct = new JsonObject();
            JsonWriter writer = new JsonWriter();
            try
            {
                // This check replies in plain text, not in the JSON shape used below; userid and
                // sql may be empty.
                if (string.IsNullOrEmpty(strplantypeid) || string.IsNullOrEmpty(strTable) || string.IsNullOrEmpty(strStartTime) || string.IsNullOrEmpty(strEndTime))
                {
                    context.Response.Write("参数错误");
                    return;
                }
                // An invalid operator in sql throws here, and the catch reports it as a JSON
                // failure.
                var arrplan = TranslaterSQL(strSQL);
                DataTable pDataTable = pPatrolManagerDb.GetFeedBackReportDetailStruct(strStartTime, strEndTime, strplantypeid, strUserId,arrplan);
                if (pDataTable == null)
                {
                    context.Response.Write("查询错误");
                    return;
                }

                string strjson = "";
                // The msg is a script for the client to run. It sizes a datagrid to the page body
                // and points its url at method GetFeedBackList with the same filters, so the
                // fields declared here must match the column names that list returns. Request
                // values are JavaScript-string-encoded before they go inside the quoted literals.
                strjson = "var theight = $(document.body).height();$('#" + HttpUtility.JavaScriptStringEncode(strTable) + "').datagrid({title: '反馈明细', width: '100%', height: theight, striped: true, collapsible: false, fitColumns: false, rownumbers: true, singleSelect: true,url: 'CivPatrolTaskReport.ashx?method=GetFeedBackList&plantypeid=" + HttpUtility.JavaScriptStringEncode(strplantypeid) + "&starttime=" + HttpUtility.JavaScriptStringEncode(strStartTime) + "&endtime=" + HttpUtility.JavaScriptStringEncode(strEndTime) + "&userid=" + HttpUtility.JavaScriptStringEncode(strUserId) + "&sql='+escape('" + HttpUtility.JavaScriptStringEncode(strSQL) + "')+'&date=' + new Date(),toolbar: '#tb',frozenColumns: [[]],columns: [[";


                // The struct table's column names become grid fields: row 0 holds each width and
                // row 1 each kind. Columns of kind image are skipped and a width of "0" hides a
                // column. A multi column keeps its full name as field but shows only the text
                // before '*' as title, so "Depth*2" with width 80 gives field 'Depth*2', title
                // 'Depth', width 80. At least two rows are needed, or Rows[1] throws and the catch
                // reports failure.
                for (int i = 0; i < pDataTable.Columns.Count; i++)
                {
                    if (pDataTable.Rows[1][i].ToString() == "image") continue;
                    if (pDataTable.Rows[0][i].ToString() != "0")
                    {
                        if (pDataTable.Rows[1][i].ToString() == "multi")
                        {
                            string tempstr = pDataTable.Columns[i].ToString();
                            var arrsplit = tempstr.Split('*');
                            if (arrsplit.Length > 0) tempstr = arrsplit[0];

                            strjson += "{ field: '" + pDataTable.Columns[i].ToString() + "', title: '" + tempstr + "', width:" + pDataTable.Rows[0][i] + ", align:'center'},";
                        }
                        else
                        {
                            strjson += "{ field: '" + pDataTable.Columns[i].ToString() + "', title: '" + pDataTable.Columns[i].ToString() + "', width:" + pDataTable.Rows[0][i] + ", align:'center'},";
                        }

                    }
                }
                // The trailing comma is removed before the column array is closed; if every column
                // is skipped, the array stays empty.
                strjson = strjson.TrimEnd(',');
                // The grid pages 50 rows at a time, and 50 is the only page size it offers.
                strjson += "]],rownumbers: true,loadMsg: '正在加载，请等待',pageSize: 50,pageList: [50],pagination: true});";

                jsonStruct.Add("success", true);
                jsonStruct.Add("msg", strjson);

                jsonStruct.Write(writer);

                context.Response.Write(writer.ToString());
            }
            catch (Exception e)
            {
                // A failure is returned as success false, with the exception message appended to
                // the reason in msg.
                jsonStruct.Add("success", false);
                string strMessage = "查询失败,失败原因 : " + e.Message;
                jsonStruct.Add("msg", strMessage);
                jsonStruct.Write(writer);

                context.Response.Write(writer.ToString());
                return;
            }

            

        }

        /// <summary>
        /// 获取反馈明细列表
        /// </summary>
        /// <param name="context"></param>
        private void GetFeedBackList(HttpContext context)
        {
            string strplantypeid = context.Request["plantypeid"].ToString();
            string strStartTime = context.Request["starttime"].ToString();
            string strEndTime = context.Request["endtime"].ToString();
            string strUserId = context.Request["userid"].ToString();
            string strSQL = context.Request["sql"].ToString();
            var arrplan = TranslaterSQL(strSQL);
            // This local total, which the query fills through ref, is what the reply reports; it
            // is separate from the instance field of the same name.
            int nTotalNum = 0;

            PatrolManagerDb pPatrolManagerDb = new PatrolManagerDb();

            // Paging uses the page and rows values parsed in ProcessRequest.
            DataTable pDataTable = pPatrolManagerDb.GetFeedBackReportDetailList(strStartTime, strEndTime, strplantypeid, strUserId,arrplan,nPageNum,nPageSize,ref nTotalNum);

            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();



            if (pDataTable != null && pDataTable.Rows.Count > 0)
            {
                for (int i = 0; i < pDataTable.Rows.Count; i++)
                {
                    JsonObject jsonobj = new JsonObject();

                    // Each column of each row becomes a property named after the column, with its
                    // text passed through JavaScript.FormatString. A cell that fails to convert is
                    // written as an empty string instead of failing the whole request.
                    for (int k = 0; k < pDataTable.Columns.Count; k++)
                    {
                        try
                        {
                            jsonobj.Add(pDataTable.Columns[k].ToString(), MelveTec.UI.Utility.JavaScript.FormatString(pDataTable.Rows[i][pDataTable.Columns[k].ToString()].ToString()));
                        }
                        catch (Exception)
                        {
                            jsonobj.Add(pDataTable.Columns[k].ToString(), "");
                        }
                        
                    }


                    array.Add(jsonobj);

                }
            }
            // The reply has a {total, rows} shape: total is the count set by the query, and rows
            // holds only the rows of this page.
            JsonObject jsonToatlobj = new JsonObject();

            jsonToatlobj.Add("total", nTotalNum);
            jsonToatlobj.Add("rows", array);
            jsonToatlobj.Write(writer);

            context.Response.Write(writer.ToString());


        }

        /// <summary>
        /// 获取反馈信息统计列表
        /// </summary>
        /// <param name="context"></param>
        private void GetStaticsList(HttpContext context)
        {
            string strplantypeid = context.Request["plantypeid"].ToString();
            string strStartTime = context.Request["starttime"].ToString();
            string strEndTime = context.Request["endtime"].ToString();
            string strUserId = context.Request["userid"].ToString();
            string strSQL = context.Request["sql"].ToString();
            // nTotalNum is never passed to the query here, so the reply's total stays 0 whatever
            // the number of rows.
            int nTotalNum = 0;
            var arrplan = TranslaterSQL(strSQL);

            PatrolManagerDb pPatrolManagerDb = new PatrolManagerDb();

            // No paging values are passed, so every result row is returned in one reply.
            DataTable pDataTable = pPatrolManagerDb.GetFeedBackReportStaticsResult(strStartTime, strEndTime, strplantypeid, strUserId,arrplan);

            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();

            if (pDataTable != null && pDataTable.Rows.Count > 0)
            {
                for (int i = 0; i < pDataTable.Rows.Count; i++)
                {
                    JsonObject jsonobj = new JsonObject();
                    // Rows are converted the same way as in GetFeedBackList, with failing cells
                    // written as empty strings.
                    for (int k = 0; k < pDataTable.Columns.Count; k++)
                    {
                        try
                        {
                            jsonobj.Add(pDataTable.Columns[k].ToString(), MelveTec.UI.Utility.JavaScript.FormatString(pDataTable.Rows[i][pDataTable.Columns[k].ToString()].ToString()));
                        }
                        catch (Exception)
                        {
                            jsonobj.Add(pDataTable.Columns[k].ToString(), "");
                        }
                    }

                    array.Add(jsonobj);
                }
            }
            JsonObject jsonToatlobj = new JsonObject();

            jsonToatlobj.Add("total", nTotalNum);
            jsonToatlobj.Add("rows", array);
            jsonToatlobj.Write(writer);

            context.Response.Write(writer.ToString());
        }

        /// <summary>
        /// 导出反馈明细
        /// </summary>
        /// <param name="context"></param>
        private void ExportDetailToExcel(HttpContext context)
        {
            string strplantypeid = context.Request["plantypeid"].ToString();
            string strStartTime = context.Request["starttime"].ToString();
            string strEndTime = context.Request["endtime"].ToString();
            string strUserId = context.Request["userid"].ToString();
            string strSQL = context.Request["sql"].ToString();

            // TranslaterSQL runs before the try block, so an invalid operator leaves this method
            // as an exception instead of becoming a JSON failure.
            var arrplan = TranslaterSQL(strSQL);

            JsonObject jsonToatlobj = new JsonObject();

            JsonWriter writer = new JsonWriter();

            try
            {

                if(string.IsNullOrWhiteSpace(strplantypeid)) throw  new Exception("参数未初始化");

                int nTotalNum = 0;
                PatrolManagerDb pPatrolManagerDb = new PatrolManagerDb();
                // The row count is fetched first so that the detail query can be asked for page 1
                // with a page size equal to that count, returning every match in one table. Zero
                // matches end the export with an error message.
                var nCount =  pPatrolManagerDb.GetFeedBackReportDetailListNum(strStartTime, strEndTime, strplantypeid, strUserId, arrplan);
                if(nCount<1)
                {
                    throw new Exception("结果数量为空");
                }
                
                DataTable pDataTable = pPatrolManagerDb.GetFeedBackReportDetailList(strStartTime, strEndTime, strplantypeid, strUserId, arrplan, 1, nCount, ref nTotalNum);

                if (pDataTable.Columns.Count < 1) throw new Exception("输出结果字段为空");

                NPOI.HSSF.UserModel.HSSFWorkbook workbook = new NPOI.HSSF.UserModel.HSSFWorkbook();
                NPOI.SS.UserModel.ISheet sheet = workbook.CreateSheet("Sheet1");
                NPOI.SS.UserModel.IRow row = sheet.CreateRow(0);
                NPOI.SS.UserModel.ICell cell = row.CreateCell(0);
                cell.SetCellValue("序号");


                // Cell 0 holds a running number, and the data starts at table column 2, so the
                // first two columns are left out and column i lands in cell i-1. For columns [X,
                // Y, Name, Value], the header reads 序号, Name, Value.
                for (int i = 2; i < pDataTable.Columns.Count; i++)
                {
                    var colcell = row.CreateCell(i - 1);
                    // A header cell that fails to set is left blank instead of aborting the
                    // export.
                    try
                    {
                        colcell.SetCellValue(pDataTable.Columns[i].ToString());
                    }
                    catch (Exception)
                    {
                    	
                    }
                }

                for (int i = 0; i < pDataTable.Rows.Count; i++)
                {
                    // Data row i goes to sheet row i+1 below the header, numbered i+1, so the
                    // first record is row 1 with number 1.
                    row = sheet.CreateRow(i + 1);
                    var firstcell = row.CreateCell(0);
                    firstcell.SetCellValue((i+1).ToString());
                    for (int k = 2; k < pDataTable.Columns.Count; k++)
                    {
                        var colCell = row.CreateCell(k - 1);
                        try
                        {
                        	colCell.SetCellValue(pDataTable.Rows[i][k].ToString());
                        }
                        catch (Exception)
                        {
                        	
                        }
                    }
                }

                // A new GUID folder under the output upload path keeps each export's file apart,
                // so two exports with the same file name do not overwrite each other.
                var tempfile = "PATROLTASKPREPORT\\" + Guid.NewGuid().ToString() + "\\";

                if (!Directory.Exists(Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesUploadPath + tempfile))
                    Directory.CreateDirectory(Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesUploadPath + tempfile);
                tempfile += "反馈明细.xls";
                string filesname = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesUploadPath + tempfile;
                // FileMode.Create replaces any file already at that path.
                FileStream file = new FileStream(filesname, FileMode.Create);
                workbook.Write(file);
                file.Close();
                if (File.Exists(filesname))
                {
                    // The download URL takes the host and port of the referring page, so the
                    // request must carry a Referer header. Its path is the file's relative path
                    // under /BufFile/OutFiles/UpLoadFiles/, with backslashes turned into forward
                    // slashes.
                    tempfile = "http://" + context.Request.UrlReferrer.Host + ":" + context.Request.UrlReferrer.Port + "/BufFile/OutFiles/UpLoadFiles/" + tempfile;
                    tempfile = tempfile.Replace('\\', '/');

                    jsonToatlobj.Add("success", true);
                    jsonToatlobj.Add("msg",tempfile);
                    jsonToatlobj.Write(writer);

                    context.Response.Write(writer.ToString());
                }
                else
                {
                    throw new Exception("导出文件生成失败");
                }
            }
            catch (Exception e)
            {
                // Any failure, including an empty result, is returned as success false with the
                // reason in msg.
                jsonToatlobj.Add("success", false);
                string strMessage = "报表导出失败,失败原因 : " + e.Message;
                jsonToatlobj.Add("msg", strMessage);
                jsonToatlobj.Write(writer);

                context.Response.Write(writer.ToString());

                return;
            }
        }

        /// <summary>
        /// 导出反馈统计
        /// </summary>
        /// <param name="context"></param>
        private void ExportStaticsToExcel(HttpContext context)
        {
            string strplantypeid = context.Request["plantypeid"].ToString();
            string strStartTime = context.Request["starttime"].ToString();
            string strEndTime = context.Request["endtime"].ToString();
            string strUserId = context.Request["userid"].ToString();
            string strSQL = context.Request["sql"].ToString();
            // filter lists, comma-separated, the column names whose value 是 makes a row count; it
            // must be present and not blank.
            string strfilter = context.Request["filter"].ToString();
            var arrplan = TranslaterSQL(strSQL);
            JsonObject jsonToatlobj = new JsonObject();

            JsonWriter writer = new JsonWriter();
            try
            {
                if(string.IsNullOrWhiteSpace(strplantypeid)) throw  new Exception("参数未初始化");
                if(string.IsNullOrWhiteSpace(strfilter)) throw  new Exception("未选择输出项");

                string[] arrfilter = strfilter.Split(',');
                
                PatrolManagerDb pPatrolManagerDb = new PatrolManagerDb();

                 #region 一次性结果
                NPOI.HSSF.UserModel.HSSFWorkbook workbook = new NPOI.HSSF.UserModel.HSSFWorkbook();
                NPOI.SS.UserModel.ISheet sheet = workbook.CreateSheet("Sheet1");
                
                
                #endregion
                try
                {
                    // 报表结构
                    DataTable pTableStruct = pPatrolManagerDb.GetFeedBackReportStaticResultStruct(strStartTime, strEndTime, strplantypeid, strUserId,arrplan);

                    // The struct table supplies only the headers and their order; the values come
                    // from this data table, looked up by header name.
                    DataTable pDataTable = pPatrolManagerDb.GetFeedBackReportStatictList(strStartTime, strEndTime, strplantypeid, strUserId,arrplan);

                    if (pDataTable.Columns.Count < 1) throw new Exception("输出结果字段为空");

                    NPOI.SS.UserModel.IRow row = sheet.CreateRow(0);
                    NPOI.SS.UserModel.ICell cell = row.CreateCell(0);
                    cell.SetCellValue("序号");

                    // Headers start at cell 1, after the 序号 cell, in the struct table's column
                    // order.
                    for (int i = 0; i < pTableStruct.Columns.Count; i++)
                    {
                        var colcell = row.CreateCell(i + 1);
                        try
                        {
                            colcell.SetCellValue(pTableStruct.Columns[i].ToString());
                        }
                        catch (Exception)
                        {
                        	
                        }
                    }


                    // nRow counts only rows that are written, so sheet rows and their numbers stay
                    // consecutive even when data rows are skipped.
                    int nRow = 1;
                    for (int i = 0; i < pDataTable.Rows.Count; i++)
                    {
                        bool bHave = false;
                        string strFilter ="";
                        // A row is written only if at least one filter column holds 是, and the
                        // names of those columns are collected for the 整改内容 cell. With filter
                        // "A,B,C" and a row where A and C are 是, the row is kept and 整改内容 reads
                        // "A,C". A filter name missing from the data table is ignored.
                        foreach (var filter in arrfilter)
                        {
                            try
                            {
                                if (pDataTable.Rows[i][filter].ToString()=="是")
                                {
                                    bHave = true;
                                    strFilter += filter + ",";
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        strFilter = strFilter.TrimEnd(',');
                        if (!bHave)
                            continue;

                        row = sheet.CreateRow(nRow);
                        cell = row.CreateCell(0);
                        cell.SetCellValue(nRow.ToString());
                        for (int k = 0; k < pTableStruct.Columns.Count; k++)
                        {
                            var colCell = row.CreateCell(k + 1);
                            try
                            {
                                var tempstr = pTableStruct.Columns[k].ToString();

                                // The 整改内容 header gets the matched filter names; any other header
                                // is filled from the data column of the same name and stays blank
                                // when the data table has no such column.
                                if (tempstr == "整改内容")
                                    colCell.SetCellValue(strFilter);
                                else
                                {
                                    if (pDataTable.Columns.Contains(tempstr))
                                        colCell.SetCellValue(pDataTable.Rows[i][tempstr].ToString());
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        nRow++;
                    }
                }
                catch (Exception)
                {
                    // Errors from building the sheet are rethrown unchanged to the outer catch,
                    // which reports them as JSON.
                    throw;
                    
                	
                }
                // The file is saved and its URL built the same way as in ExportDetailToExcel,
                // inside a new GUID folder.
                var tempfile = "PATROLTASKPREPORT\\" + Guid.NewGuid().ToString() + "\\";

                if (!Directory.Exists(Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesUploadPath + tempfile))
                    Directory.CreateDirectory(Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesUploadPath + tempfile);
                tempfile += "整改报表.xls";
                string filesname = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesUploadPath + tempfile;
                FileStream file = new FileStream(filesname, FileMode.Create);
                workbook.Write(file);
                file.Close();
                if (File.Exists(filesname))
                {
                    tempfile = "http://" + context.Request.UrlReferrer.Host + ":" + context.Request.UrlReferrer.Port + "/BufFile/OutFiles/UpLoadFiles/" + tempfile;
                    tempfile = tempfile.Replace('\\', '/');

                    jsonToatlobj.Add("success", true);
                    jsonToatlobj.Add("msg", tempfile);
                    jsonToatlobj.Write(writer);

                    context.Response.Write(writer.ToString());
                }
                else
                {
                    throw new Exception("导出文件生成失败");
                }

                
            }
            catch (Exception e)
            {
                // A failure, such as a missing filter or an empty result table, is returned as
                // success false with the reason in msg.
                jsonToatlobj.Add("success", false);
                string strMessage = "报表导出失败,失败原因 : " + e.Message;
                jsonToatlobj.Add("msg", strMessage);
                jsonToatlobj.Write(writer);

                context.Response.Write(writer.ToString());
            	
            }
        }
		
        /// <summary>
        /// IHttpHandler接口
        /// </summary>
        public bool IsReusable
        {
            // Returning false makes ASP.NET create a new handler for every request, so paging
            // values parsed for one request never carry into the next.
            get
            {
                return false;
            }
        }

		#endregion

	}
}
