/*
 * Produces repair-case statistics from the business database and turns them into exports and JSON
 * tables. GetSearchStatisticCaseList runs the detailed case query. It marks each row 到场及时 and 维修及时
 * by comparing its times with standards that StatisticHelper reads from SYSDATADICTIONARY, and it
 * stores the table in the middleTable field. ExportStatisticCase and both InTimePercent methods
 * call it first and then read middleTable, so the instance carries state from one call to the
 * next. ComputeInTimePercent turns those flags into percentages, the other statistic methods build
 * their own grouped or per-cell SQL, and ExportStatistic fills an Excel template through interop.
 */
using Microsoft.Office.Interop.Excel;
using Robot;
using System;
using System.Collections. Generic;
using System.Collections;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Runtime.Serialization.Json;
using System.Data.Common;
using DatabaseDAL;
using RalveNia.DAL.IxroVex;
using DataTable = System.Data.DataTable;
namespace MapgisCity_AltaBex.Code.Common
{
    /// <summary>
    /// 报表统计辅助类
    /// </summary>
    public class ExcelStatistic
    {
        /// <summary>
        /// 路径
        /// </summary>
        public string exportPath = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.BufFilePath + @"OutFiles\DownLoadFiles\CityServer_EventManage\";
        /// <summary>
        /// Folder that ExportStatistic opens templates from; the template name gets ".xls"
        /// appended, so a name X is read from templatePath + "X.xls". Both saved outputs go to
        /// exportPath, the field above, and ExportStatistic returns only a file name, so a caller
        /// has to resolve that name against exportPath itself.
        /// </summary>
        public string templatePath = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.ConfCenterCityInterface + @"Conf\CityServer_EventManage\ExcelTemplates\";

        /// <summary>
        /// Doubles every single quote so a value can sit inside a '...' literal in the SQL strings
        /// this class builds with string.Format; for example a'b becomes a''b. A null input returns
        /// null, which string.Format then renders as empty text, so the literal becomes ''.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma-separated list of name_value pairs into one DbParameter per pair, in input
        /// order; "a_1,b_2" gives two parameters built from the names a and b. A null input throws
        /// at Split, before any parameter is created.
        /// </summary>
        public DbParameter[] GenerateParams(string MyParameter)
        {
            string[] key_value = MyParameter.Split(',');
            if (key_value.Length > 0)
            {
                DbParameter[] parms = new DbParameter[key_value.Length];
                for (int i = 0; i < key_value.Length; i++)
                {
                    try
                    {
                        // Split('_') cuts at every underscore, so temp[0] is the text before the
                        // first one and temp[1] the text between the first and second: "a_b_c"
                        // gives name a and value b. A pair with no underscore throws at temp[1];
                        // the empty catch swallows that and leaves parms[i] null.
                        string[] temp = key_value[i].ToString().Split('_');
                        // The parameter object comes from GetIntDbParameter, but its DbType is
                        // overwritten to String on the next line, so the value below is always
                        // sent as text.
                        DbParameter param = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter(temp[0].ToString());
                        param.DbType = DbType.String;
                        // The value is wrapped in single quotes before it is bound, so an input
                        // pair x_5 binds the three-character string '5' rather than 5.
                        param.Value = "'" + temp[1].ToString() + "'";
                        parms[i] = param;
                    }
                    catch 
                    {
                       
                    }
                }
                return parms;
            }
            else
            {
                return new DbParameter[0];
            }
        }
        /// <summary>
        /// Runs the stored procedure named in statisticParameter with the parameters from
        /// GenerateParams and takes its first result table. It writes that table into a copy of the
        /// named Excel template and saves it. The return value is the file name of the HTML copy,
        /// relative to exportPath, or an empty string when the result has no rows or no columns.
        /// </summary>
        public string ExportStatistic(StatisticParameter statisticParameter)
        {
            string procName = statisticParameter.procName;
            string templateName = statisticParameter.templateName;
            DbParameter[] parms = GenerateParams(statisticParameter.MyParameter);
            // A procedure that returns no result set throws at Tables[0]. That happens before
            // Excel is started, so nothing needs closing at this point.
            DataTable stable = Robot.DatabaseHelper.Instance.ParameterExecuteDataSet(procName, parms, CommandType.StoredProcedure).Tables[0];
            int rowNumber = stable.Rows.Count;
            // Type.Missing is passed for every optional interop argument below so Excel applies
            // its own default for each one.
            object m = Type.Missing;
            string filename = templatePath + templateName + ".xls";
            // Every call starts its own Excel instance. The outer finally closes the workbook and
            // quits Excel on the empty-result path and when an exception escapes the try. On the
            // success path the code releases Excel itself.
            Microsoft.Office.Interop.Excel.Application xlApp = new Microsoft.Office.Interop.Excel.Application();
            Workbook xlBook = xlApp.Application.Workbooks.Open(filename, m, m, m, m, m, m, m, m, m, m, m, m, m, m);
            // Only the first worksheet of the opened template is filled.
            Worksheet xlSheet = (Worksheet)xlApp.Application.ActiveWorkbook.Worksheets[1];
            try
            {
            int colNumber = stable.Columns.Count;
            // With no rows or no columns the whole fill-and-save block is skipped, and the method
            // falls through to return an empty string.
            if ((rowNumber > 0) && (colNumber > 0))
            {
                try
                {
                    // First pass reads a block of rowNumber+2 rows by colNumber+2 columns starting
                    // at A1, row by row. It collects the text of every cell that contains '%',
                    // with every '%' removed. A template row reading %CaseNo then %Name yields the
                    // list [CaseNo, Name]. These become the column names looked up in stable, and
                    // markers lying outside that block are never found.
                    ArrayList list = new ArrayList();
                    for (int j = 0; j < rowNumber + 2; j++)
                    {
                        for (int k = 0; k < colNumber + 2; k++)
                        {
                            string str = ((Range)xlSheet.Cells[j + 1, k + 1]).Text.ToString();
                            if (str.IndexOf("%") >= 0)
                            {
                                list.Add(str.Replace("%", ""));
                            }
                        }
                    }
                    // Second pass finds the cell whose text is exactly '%' plus the first marker.
                    // If that text occurs more than once, the last match wins because startRange
                    // is overwritten each time. With no markers, list[0] throws; with no match and
                    // a null field, startRange.Row throws. Either way the inner catch ends the
                    // fill, and the template is saved unfilled.
                    for (int j = 0; j < rowNumber + 2; j++)
                    {
                        for (int k = 0; k < colNumber + 2; k++)
                        {
                            Range cellrg = ((Range)xlSheet.Cells[j + 1, k + 1]);
                            if (cellrg.Text.ToString() == "%" + list[0])
                            {
                                startRange = cellrg;
                            }
                        }
                    }
                    // Data is written from the first marker's cell onwards, overwriting the
                    // markers. Result row i lands on sheet row sr+i, and sheet column sc+n takes
                    // the value of the column named by the n-th marker. With the first marker in
                    // B3, sr=3 and sc=2, and two rows fill sheet rows 3 and 4 from column B. The
                    // template needs at least as many markers as stable has columns, each one
                    // naming a column of stable.
                    int sr = startRange.Row;
                    int sc = startRange.Column;
                    for (int j = sr; j < sr + rowNumber; j++)
                    {
                        for (int k = sc; k < sc + colNumber; k++)
                        {
                            string key1 = (string)list[k - sc];
                            int i = j - sr;
                            // A marker that names no column of stable, or too few markers, throws
                            // here. The inner catch then stops the fill at that cell, and
                            // everything written so far is kept and saved.
                            string value1 = stable.Rows[i][key1].ToString();
                            xlSheet.Cells[j, k] = value1;
                            // Formatting is applied to each written cell on its own, as a one-cell
                            // range: the named font at size 10, a border, and centring both ways.
                            Range rag = (Range)xlSheet.Range[xlSheet.Cells[j, k], xlSheet.Cells[j, k]];
                            rag.Font.Name = "微软雅黑";
                            rag.Font.Size = "10";
                            rag.Borders.LineStyle = 1;
                            rag.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                            rag.VerticalAlignment = Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
                        }
                    }
                }
                catch
                {
                }
                // The timestamp is precise to the second and is shared by the .xls and .html
                // names. Template A gives A_ followed by 14 digits, then .xls and .html. Two
                // exports of the same template within the same second produce identical names.
                string timenow = DateTime.Now.ToString("yyyyMMddHHmmss");
                string savepath = exportPath + templateName + "_" + timenow + ".xls";
                string exporthtml = templateName + "_" + timenow + ".html";
                string saveastempwebhtmlpath = exportPath + exporthtml;
                object saveastype = XlFileFormat.xlHtml;
                // The workbook is saved twice, first in the default format under the .xls name,
                // then again as HTML. Only the HTML file name is returned to the caller.
                xlBook.SaveAs(savepath, m, m, m, m, m, XlSaveAsAccessMode.xlExclusive, m, m, m, m, m);
                xlBook.SaveAs(saveastempwebhtmlpath, saveastype, m, m, m, m, XlSaveAsAccessMode.xlExclusive, m, m, m, m, m);
                // Close(false) discards changes without a prompt, since both copies are already
                // saved. Setting xlApp to null inside the block makes the outer finally skip its
                // own close. GC.Collect and WaitForPendingFinalizers run last so the interop
                // wrappers are finalized, which lets the Excel process end.
                xlBook.Close(false, Type.Missing, Type.Missing);
                try
                {
                    xlBook = null;
                    xlSheet = null;
                    // startRange is a public field, so it is reset here; otherwise the next call
                    // on this instance would start from a stale cell.
                    startRange = null;
                    if (xlApp != null)
                    {
                        xlApp.Workbooks.Close();
                        xlApp.Quit();
                        xlApp = null;
                    }
                }
                finally
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                return exporthtml;
            }
            // Reached only when the result had no rows or no columns. Nothing was saved, and the
            // finally below closes the untouched template and quits Excel.
            return "";
            }
            finally
            {
                // Runs on every exit from the try. After a successful save xlApp is already null,
                // so nothing happens here. On the empty path, or after an exception that escaped
                // the try, the template is closed without saving and Excel is quit.
                if (xlApp != null)
                {
                    xlBook.Close(false, Type.Missing, Type.Missing);
                    xlApp.Quit();
                }
            }
        }

        /// <summary>
        /// Parses a minute count and returns hours to one decimal place: "150" gives 2.5, which
        /// prints as "2.5". Null or unparseable text leaves t1 at 0 because TryParse sets it to 0,
        /// so the result is "0.0".
        /// </summary>
        public string ConvertToHour(string t)
        {
            float t1 = 0;
            try
            {
                float.TryParse(t, out t1);
                t1 = t1 / 60;
            }
            catch (Exception e)
            {
            }
            return t1.ToString("#0.0");
        }

        /// <summary>
        /// Reads NODEVALUE from SYSDATADICTIONARY. With a sub name it finds the row named
        /// subNodeName whose PARENTID is the NODEID of the row named parentNodeName; with an empty
        /// sub name it finds the row named parentNodeName directly. Only the first matching row is
        /// used. No match, or several parent rows making the scalar subquery fail, ends in the
        /// catch and returns "". Callers pass the result straight to Convert.ToSingle.
        /// </summary>
        public string StatisticHelper(string parentNodeName, string subNodeName)
        {
            string standard = "";
            try
            {
                string sql = string.Format("select * from SYSDATADICTIONARY" +
                    "	where PARENTID = " +
                    "(select NODEID from SYSDATADICTIONARY where NODENAME = '{0}')" +
                    " and NODENAME = '{1}'",
                    EscapeSqlValue(parentNodeName), EscapeSqlValue(subNodeName));
                // The two-level query built above is replaced by a single-name lookup when no sub
                // name is given. Both names are escaped before being placed in the literals.
                if (string.IsNullOrEmpty(subNodeName))
                {
                    sql = string.Format("select * from SYSDATADICTIONARY where NODENAME = '{0}'",
                                   EscapeSqlValue(parentNodeName));
                }
                standard = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql).Rows[0]["NODEVALUE"].ToString();
            }
            catch (Exception e)
            {
            }
            // Trimmed so padded dictionary values still convert as numbers in the callers.
            standard = standard.Trim();
            return standard;
        }

        public ExcelStatistic()
        {

        }

        /// <summary>
        /// Set by ExportStatistic to the cell holding the first template marker, and reset to null
        /// after a successful save.
        /// </summary>
        public Microsoft.Office.Interop.Excel.Range startRange;
        /// <summary>
        /// Holds the table from the latest GetSearchStatisticCaseList call on this instance,
        /// including the added 到场及时 and 维修及时 columns. ExportStatisticCase and the two InTimePercent
        /// methods read it right after calling that method.
        /// </summary>
        public System.Data.DataTable middleTable;

        /// <summary>
        /// 显示案件列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        public QueryStatisticCaseResult GetSearchStatisticCaseList(string hasMaterial, string wxlx, string sspq,
            string date1, string date2, int pageSize, int pageIndex, string sortFields, string direction, string isAllExport)
        {

            // Builds the detailed case query, runs it either paged or whole, and classifies each
            // row's arrival and repair times against dictionary standards. It then stores the
            // table in middleTable and returns the cases together with a total count.
            EventManage eventManage = new EventManage();
            string strWhere_hasMaterial = "";
            // The material filter is appended only when hasMaterial is non-empty, and it compares
            // w.是否有材料 for exact equality.
            if (!string.IsNullOrEmpty(hasMaterial))
            {
                strWhere_hasMaterial = string.Format(" and w.是否有材料 = '{0}'", EscapeSqlValue(hasMaterial));
            }
            // The query joins the case list with flow state, treating a missing 活动名称 as '已归档', and
            // with the feedback rows of two tables merged by UNION; 主管规格 and 水表口径 both become 口径.
            // Only cases with both times are kept. 到场用时 is DATEDIFF in minutes. 维修用时 is minutes
            // divided by 60, rounded to one decimal, so 95 minutes gives 1.6. The end of the date
            // range is date2 plus one day, so the whole of date2 is included. wxlx and sspq are
            // substring matches, and an empty value matches any non-null field.
            string strWhere = string.Format(@"
                    select distinct t.CaseNo,ROW_NUMBER() over (order by t.CASENO) as ID,事件类型, 维修员,上报时间,客户编号,客户名称,客户地址,发送部门,信息类型,t.派单时间,w.到场时间,w.结束时间,w.维修方法,
		                    DATEDIFF(minute,t.派单时间,w.到场时间) as 到场用时,					
		                    convert( DECIMAL(18,1), convert(DECIMAL(18,1), DATEDIFF(minute,t.派单时间,w.结束时间))/60 ) as 维修用时,w.口径,  w.是否有材料
                     from ( select * from
                     (select ID,事件类型,派单时间,EventSource as 事件来源, CaseNo,上报时间,客户编号,联系电话,客户名称,客户地址,发送部门,事项内容,信息类型,isnull(活动名称,'已归档') as 活动名称 from CIV_GD_WX_CASELIST c left join FLOWDOINGCASE f on c.CaseNo = f.案件编号 
                               
                     ) s
                     left join
                     (select l1.案件编号,l2.名称 as 受理员 from LANDFLOWGLOB l1 ,FLOW_USERS l2 where l1.流程ID = 4 and l1.活动ID = 13 and l1.承办人ID = l2.用户ID) l
                     on s.CASENO = l.案件编号) t  

                    left join 
                     (
                    select g.caseno,维修员,g.到场时间,g.结束时间,g.主管规格 as 口径,g.维修方法,g.是否有材料 from CIV_GD_WX_CASELIST c,CIV_GD_WX_GW_FEEDBACK g where c.CASENO = g.CASENO
                    union
                    select s.caseno,维修员,s.到场时间,s.结束时间,s.水表口径 as 口径,s.维修方法,s.是否有材料 from CIV_GD_WX_CASELIST c,CIV_GD_WX_SB_FEEDBACK s where c.CASENO = s.CASENO
                    ) w
                    on t.CASENO = w.CASENO 

                    where len(t.CaseNo) > 0 

                    and t.活动名称 in ('结案','已归档')
                    and w.到场时间 is not null
                    and w.结束时间 is not null
                and 事件类型 like '%{0}%'
                and 发送部门 like '%{1}%'
                and 上报时间 between '{2}' and dateadd(dd,1,'{3}') {4} ", EscapeSqlValue(wxlx), EscapeSqlValue(sspq), EscapeSqlValue(date1), EscapeSqlValue(date2), strWhere_hasMaterial);

            DataTable dt = new DataTable();
            // An empty isAllExport gives one page through eventManage.paging. Any non-empty value,
            // such as the "全部导出" that the other methods pass, runs the full query, so middleTable
            // then holds every matching row.
            if (string.IsNullOrEmpty(isAllExport))
            {
                dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(eventManage.paging(strWhere, pageIndex, pageSize, sortFields, direction));
            }
            else
            {
                dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strWhere);
            }
            //分页查询

            //设置【是否及时】列格式

            List<StatisticCase> CaseList = new List<StatisticCase>();

            // Both flag columns are added with an empty default, so every row has them even when
            // its classification fails below. ComputeInTimePercent counts only rows whose flag is
            // non-empty.
            DataColumn arriveColumn = new DataColumn();
            arriveColumn.ColumnName = "到场及时";
            arriveColumn.DefaultValue = "";
            DataColumn fixColumn = new DataColumn();
            fixColumn.ColumnName = "维修及时";
            fixColumn.DefaultValue = "";
            dt.Columns.Add(arriveColumn);
            dt.Columns.Add(fixColumn);
            //判断

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                StatisticCase sc = new StatisticCase();
                sc.CaseNo = dr["CaseNo"].ToString();
                sc.EventCategory = dr["事件类型"].ToString();
                sc.ReportTime = dr["上报时间"].ToString();
                sc.CustomerNo = dr["客户编号"].ToString();
                sc.DispatchTime = dr["派单时间"].ToString();
                sc.CustomerName = dr["客户名称"].ToString();
                sc.CustomerAddr = dr["客户地址"].ToString();
                sc.InfoType = dr["信息类型"].ToString();
                sc.SendDpt = dr["发送部门"].ToString();
                sc.FixMan = dr["维修员"].ToString();
                sc.DispatchTime = dr["派单时间"].ToString();
                sc.ArriveTime = dr["到场时间"].ToString();
                sc.FixTime = dr["结束时间"].ToString();
                sc.ArriveMinute = dr["到场用时"].ToString();
                sc.FixHour = dr["维修用时"].ToString();
                sc.KJ = dr["口径"].ToString();
                sc.HasMaterial = dr["是否有材料"].ToString();
                sc.IsArrived = "";
                sc.IsFixed = "";
                try
                {
                    // The arrival standard is the child of '到场考核时间' named after the case's 信息类型. A
                    // 到场用时 greater than the standard gives "不及时", and a value equal or smaller
                    // gives "及时": with a standard of 30, 45 minutes is 不及时 and 30 is 及时. An empty
                    // or non-numeric standard throws, leaving both row flags empty.
                    float standardArrived = Convert.ToSingle(
                        StatisticHelper("到场考核时间", dr["信息类型"].ToString()));
                    string isArr = "";
                    if (Convert.ToSingle(sc.ArriveMinute) > standardArrived)
                    {
                        isArr = "不及时";//超过规定时间
                    }
                    else
                    {
                        isArr = "及时";
                    }
                    sc.IsArrived = isArr;
                    //维修员设置对应的口径                    
                    float standardFixed = 0;
                    if (sc.InfoType != "管道维修" && sc.InfoType != "表箱及表箱内供水设备维修")
                    {
                        standardFixed = Convert.ToSingle(
                            StatisticHelper("维修考核时间", dr["信息类型"].ToString()));
                    }
                    // Repair timeliness is judged only when 口径 is non-empty; otherwise IsFixed
                    // stays "". For 管道维修 the bands are up to 300, above 300 up to 600, above 600
                    // up to 800, and above 800, so a 口径 of 450 uses the "管道维修DN>300andDN<=600"
                    // entry. For the meter-box type the bands are 80 and above, or below 80. A
                    // non-numeric 口径 throws and leaves the row flags empty.
                    if (!string.IsNullOrEmpty(sc.KJ))
                    {
                        if (Convert.ToSingle(sc.KJ) <= 300 && sc.InfoType == "管道维修")
                        {
                            standardFixed = Convert.ToSingle(
                           StatisticHelper("维修考核时间", "管道维修DN<=300"));
                        }
                        if (Convert.ToSingle(sc.KJ) > 300 && Convert.ToSingle(sc.KJ) <= 600 && sc.InfoType == "管道维修")
                        {
                            standardFixed = Convert.ToSingle(
                           StatisticHelper("维修考核时间", "管道维修DN>300andDN<=600"));
                        }
                        if (Convert.ToSingle(sc.KJ) > 600 && Convert.ToSingle(sc.KJ) <= 800 && sc.InfoType == "管道维修")
                        {
                            standardFixed = Convert.ToSingle(
                           StatisticHelper("维修考核时间", "管道维修DN>600andDN<=800"));
                        }
                        if (Convert.ToSingle(sc.KJ) > 800 && sc.InfoType == "管道维修")
                        {
                            standardFixed = Convert.ToSingle(
                           StatisticHelper("维修考核时间", "管道维修DN>800"));
                        }

                        if (Convert.ToSingle(sc.KJ) >= 80 && sc.InfoType == "表箱及表箱内供水设备维修")
                        {
                            standardFixed = Convert.ToSingle(
                           StatisticHelper("维修考核时间", "表箱及表箱内供水设备维修DN>=80"));
                        }
                        if (Convert.ToSingle(sc.KJ) < 80 && sc.InfoType == "表箱及表箱内供水设备维修")
                        {
                            standardFixed = Convert.ToSingle(
                           StatisticHelper("维修考核时间", "表箱及表箱内供水设备维修DN<80"));
                        }
                        string isFix = "";
                        //维修耗时
                        if (Convert.ToSingle(sc.FixHour) > standardFixed)
                        {
                            isFix = "不及时";//超过规定时间
                        }
                        else
                        {
                            isFix = "及时";
                        }
                        sc.IsFixed = isFix;
                    }

                    // The flags are written back to the DataRow only here, at the end of the try.
                    // If any step above throws, the row keeps "" in both columns even when
                    // sc.IsArrived was already set, so CaseList and middleTable can disagree for
                    // that case.
                    dr["到场及时"] = sc.IsArrived;
                    dr["维修及时"] = sc.IsFixed;
                }
                catch (Exception e)
                {
                }
                // Every row is added to CaseList whether or not its classification succeeded.
                CaseList.Add(sc);
            }
            // The table is stored for the methods that call this one first. totalRcdNum comes from
            // QueryCount on the unpaged query text, so it does not depend on the page that was
            // returned.
            middleTable = dt;
            //获得所有记录数
            return new QueryStatisticCaseResult()
            {
                CaseList = CaseList,
                currentPageIndex = pageIndex,
                totalRcdNum = eventManage.QueryCount(strWhere),
                QueryStr = strWhere
            };

        }

        /// <summary>
        /// 导出
        /// </summary>
        public string ExportStatisticCase(string hasMaterial, string wxlx, string sspq, string date1, string date2,
            int pageSize, int pageIndex, string sortFields, string direction, string templateName)

        {
            // Always runs the search unpaged by passing "全部导出", so pageSize, pageIndex and the
            // sort arguments do not limit the exported rows. The table it leaves in middleTable is
            // handed to TransferDt2Xls. The out value tempReport is returned when it is non-empty,
            // and the method's return value p otherwise.
            GetSearchStatisticCaseList(hasMaterial, wxlx, sspq, date1, date2, pageSize, pageIndex, sortFields,
             direction, "全部导出");//调用查询方法

            DataTable workTable = this.middleTable;
            ExcelNPOI excel = new ExcelNPOI();
            string tempReport = "";
            string p = excel.TransferDt2Xls(workTable, templateName, out tempReport);
            if (string.IsNullOrEmpty(tempReport))
            {
                return p;
            }
            else
            {
                return tempReport;
            }
        }

        /// <summary>
        /// 按信息类型统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public QueryStatisticCaseResult GetInfoTypeStatisticCaseList(string wxlx, string sspq, string date1, string date2,
            int pageSize, int pageIndex, string sortFields, string direction)
        {
            // Counts the cases that are closed or archived and have both times, grouped by
            // non-empty 信息类型 within the date range. Only date1 and date2 reach this SQL.
            string sql = string.Format(@"
                select distinct 信息类型, COUNT(信息类型) as 数量 from 
                (
                select 信息类型 
                from ( select * from
                (select ID,事件类型,派单时间,EventSource as 事件来源, CaseNo,上报时间,客户编号,联系电话,客户名称,客户地址,发送部门,事项内容,信息类型,isnull(活动名称,'已归档') as 活动名称 from CIV_GD_WX_CASELIST c left join FLOWDOINGCASE f on c.CaseNo = f.案件编号                                
                ) s
                left join
                (select l1.案件编号,l2.名称 as 受理员 from LANDFLOWGLOB l1 ,FLOW_USERS l2 where l1.流程ID = 4 and l1.活动ID = 13 and l1.承办人ID = l2.用户ID) l
                on s.CASENO = l.案件编号) t  
                left join 
                (
                select g.caseno,维修员,g.到场时间,g.结束时间,g.主管规格 as 口径 from CIV_GD_WX_CASELIST c,CIV_GD_WX_GW_FEEDBACK g where c.CASENO = g.CASENO
                union
                select s.caseno,维修员,s.到场时间,s.结束时间,s.水表口径 as 口径 from CIV_GD_WX_CASELIST c,CIV_GD_WX_SB_FEEDBACK s where c.CASENO = s.CASENO
                ) w
                on t.CASENO = w.CASENO 
                where len(t.CaseNo) > 0 

                and t.活动名称 in ('结案','已归档')
                and w.到场时间 is not null
                and w.结束时间 is not null
                and t.上报时间 between '{0}' and DATEADD(dd,1,'{1}')
                ) c
                where len(c.信息类型) > 0
                group by 信息类型 ", EscapeSqlValue(date1), EscapeSqlValue(date2));
            DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            List<StatisticCase> CaseList = new List<StatisticCase>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                StatisticCase sc = new StatisticCase();
                sc.InfoType = dr["信息类型"].ToString();
                sc.StatisticNumber = dr["数量"].ToString();
                CaseList.Add(sc);
            }

            // The grouped table is returned whole, so the page index and record count are fixed at
            // 1. ExportJSON carries the same table serialized.
            return new QueryStatisticCaseResult()
            {
                CaseList = CaseList,
                currentPageIndex = 1,
                totalRcdNum = 1,
                QueryStr = sql,
                ExportJSON = Robot.ConvertToJson.ToJson(dt)
            };
        }

        /// <summary>
        /// 按供水部门统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public QueryStatisticCaseResult GetSendDptStatisticCaseList(string wxlx, string sspq, string date1, string date2,
           int pageSize, int pageIndex, string sortFields, string direction)
        {
            // Three subqueries that differ only in the 发送部门 filter ('%咸安%', '%温泉%', '%咸嘉%') and in
            // the name of the count column are joined on 信息类型. Result rows come from the values
            // present in the 咸安 subquery t; t1 and t2 add their count where a match exists and
            // null otherwise. The format arguments are date1 and date2, repeated once for each
            // subquery.
            string sql = string.Format(@"
                    select t.信息类型, t.咸安, t1.温泉, t2.咸嘉 from 
                     ( SELECT DISTINCT 信息类型, 发送部门, COUNT (*) AS 咸安 FROM ( SELECT 信息类型, 发送部门 FROM ( SELECT * FROM ( SELECT ID, 事件类型, 派单时间, EventSource AS 事件来源, CaseNo, 上报时间, 客户编号, 联系电话, 客户名称, 客户地址, 发送部门, 事项内容, 信息类型, isnull(活动名称, '已归档') AS 活动名称 FROM CIV_GD_WX_CASELIST c LEFT JOIN FLOWDOINGCASE f ON c.CaseNo = f.案件编号 ) s LEFT JOIN ( SELECT l1.案件编号, l2.名称 AS 受理员 FROM LANDFLOWGLOB l1, FLOW_USERS l2 WHERE l1.流程ID = 4 AND l1.活动ID = 13 AND l1.承办人ID = l2.用户ID ) l ON s.CASENO = l.案件编号 ) t LEFT JOIN ( SELECT g.caseno, 维修员, g.到场时间, g.结束时间, g.主管规格 AS 口径 FROM CIV_GD_WX_CASELIST c, CIV_GD_WX_GW_FEEDBACK g WHERE c.CASENO = g.CASENO UNION SELECT s.caseno, 维修员, s.到场时间, s.结束时间, s.水表口径 AS 口径 FROM CIV_GD_WX_CASELIST c, CIV_GD_WX_SB_FEEDBACK s WHERE c.CASENO = s.CASENO ) w ON t.CASENO = w.CASENO WHERE len(t.CaseNo) > 0 AND t.活动名称 IN ('结案', '已归档') AND w.到场时间 IS NOT NULL AND w.结束时间 IS NOT NULL AND t.发送部门 LIKE '%咸安%' AND t.上报时间 BETWEEN '{0}' AND DATEADD(dd, 1, '{1}')) c WHERE len(c.信息类型) > 0 GROUP BY 信息类型, 发送部门) t
                    left join ( SELECT DISTINCT 信息类型, 发送部门, COUNT (*) AS 温泉 FROM ( SELECT 信息类型, 发送部门 FROM ( SELECT * FROM ( SELECT ID, 事件类型, 派单时间, EventSource AS 事件来源, CaseNo, 上报时间, 客户编号, 联系电话, 客户名称, 客户地址, 发送部门, 事项内容, 信息类型, isnull(活动名称, '已归档') AS 活动名称 FROM CIV_GD_WX_CASELIST c LEFT JOIN FLOWDOINGCASE f ON c.CaseNo = f.案件编号 ) s LEFT JOIN ( SELECT l1.案件编号, l2.名称 AS 受理员 FROM LANDFLOWGLOB l1, FLOW_USERS l2 WHERE l1.流程ID = 4 AND l1.活动ID = 13 AND l1.承办人ID = l2.用户ID ) l ON s.CASENO = l.案件编号 ) t LEFT JOIN ( SELECT g.caseno, 维修员, g.到场时间, g.结束时间, g.主管规格 AS 口径 FROM CIV_GD_WX_CASELIST c, CIV_GD_WX_GW_FEEDBACK g WHERE c.CASENO = g.CASENO UNION SELECT s.caseno, 维修员, s.到场时间, s.结束时间, s.水表口径 AS 口径 FROM CIV_GD_WX_CASELIST c, CIV_GD_WX_SB_FEEDBACK s WHERE c.CASENO = s.CASENO ) w ON t.CASENO = w.CASENO WHERE len(t.CaseNo) > 0 AND t.活动名称 IN ('结案', '已归档') AND w.到场时间 IS NOT NULL AND w.结束时间 IS NOT NULL AND t.发送部门 LIKE '%温泉%' AND t.上报时间 BETWEEN '{2}' AND DATEADD(dd, 1, '{3}')) c WHERE len(c.信息类型) > 0 GROUP BY 信息类型, 发送部门) t1
                    on t1.信息类型 = t.信息类型
                    left join ( SELECT DISTINCT 信息类型, 发送部门, COUNT (*) AS 咸嘉 FROM ( SELECT 信息类型, 发送部门 FROM ( SELECT * FROM ( SELECT ID, 事件类型, 派单时间, EventSource AS 事件来源, CaseNo, 上报时间, 客户编号, 联系电话, 客户名称, 客户地址, 发送部门, 事项内容, 信息类型, isnull(活动名称, '已归档') AS 活动名称 FROM CIV_GD_WX_CASELIST c LEFT JOIN FLOWDOINGCASE f ON c.CaseNo = f.案件编号 ) s LEFT JOIN ( SELECT l1.案件编号, l2.名称 AS 受理员 FROM LANDFLOWGLOB l1, FLOW_USERS l2 WHERE l1.流程ID = 4 AND l1.活动ID = 13 AND l1.承办人ID = l2.用户ID ) l ON s.CASENO = l.案件编号 ) t LEFT JOIN ( SELECT g.caseno, 维修员, g.到场时间, g.结束时间, g.主管规格 AS 口径 FROM CIV_GD_WX_CASELIST c, CIV_GD_WX_GW_FEEDBACK g WHERE c.CASENO = g.CASENO UNION SELECT s.caseno, 维修员, s.到场时间, s.结束时间, s.水表口径 AS 口径 FROM CIV_GD_WX_CASELIST c, CIV_GD_WX_SB_FEEDBACK s WHERE c.CASENO = s.CASENO ) w ON t.CASENO = w.CASENO WHERE len(t.CaseNo) > 0 AND t.活动名称 IN ('结案', '已归档') AND w.到场时间 IS NOT NULL AND w.结束时间 IS NOT NULL AND t.发送部门 LIKE '%咸嘉%' AND t.上报时间 BETWEEN '{4}' AND DATEADD(dd, 1, '{5}')) c WHERE len(c.信息类型) > 0 GROUP BY 信息类型, 发送部门) t2
                    on  t2.信息类型 = t.信息类型
                    ", EscapeSqlValue(date1), EscapeSqlValue(date2), EscapeSqlValue(date1), EscapeSqlValue(date2), EscapeSqlValue(date1), EscapeSqlValue(date2));
            DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            List<StatisticCase> CaseList = new List<StatisticCase>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                StatisticCase sc = new StatisticCase();
                sc.InfoType = dr["信息类型"].ToString();
                // A count missing from a left join arrives as DBNull, whose ToString is empty, so
                // it is reported as "0".
                if (!string.IsNullOrEmpty(dr["咸安"].ToString()))
                {
                    sc.XAStatisticNumber = dr["咸安"].ToString();
                }
                else
                {
                    sc.XAStatisticNumber = "0";
                }
                if (!string.IsNullOrEmpty(dr["温泉"].ToString()))
                {
                    sc.WQStatisticNumber = dr["温泉"].ToString();
                }
                else
                {
                    sc.WQStatisticNumber = "0";
                }
                if (!string.IsNullOrEmpty(dr["咸嘉"].ToString()))
                {
                    sc.XJStatisticNumber = dr["咸嘉"].ToString();
                }
                else
                {
                    sc.XJStatisticNumber = "0";
                }
                CaseList.Add(sc);
            }

            return new QueryStatisticCaseResult()
            {
                CaseList = CaseList,
                currentPageIndex = 1,
                totalRcdNum = 1,
                QueryStr = sql,
                ExportJSON = Robot.ConvertToJson.ToJson(dt)
            };
        }

        /// <summary>
        /// Builds a repairer by type matrix. The columns are the dictionary children of '到场考核时间'
        /// and '非考核信息类型', and the rows come from fixManSql, one per repairer with a 总计. Each cell
        /// then runs its own query, so there are repairers times types round trips.
        /// </summary>
        public QueryStatisticCaseResult GetFixManStatisticCaseList(string wxlx, string sspq, string date1, string date2,
          int pageSize, int pageIndex, string sortFields, string direction)
        {

            //查询列名
            string sql = string.Format(@"select NODENAME as 信息类型 from SYSDATADICTIONARY
	where PARENTID in (select NODEID from SYSDATADICTIONARY where NODENAME in ('到场考核时间', '非考核信息类型'))");
            //查询数量以及明细

            string orSql = string.Format(@"
                    select 信息类型, COUNT(维修员) as 总计 from ( select * from
                    (select ID,事件类型,派单时间,EventSource as 事件来源, CaseNo,上报时间,客户编号,联系电话,客户名称,客户地址,发送部门,事项内容,信息类型,isnull(活动名称,'已归档') as 活动名称 from CIV_GD_WX_CASELIST c left join FLOWDOINGCASE f on c.CaseNo = f.案件编号                                
                    ) s
                    left join
                    (select l1.案件编号,l2.名称 as 受理员 from LANDFLOWGLOB l1 ,FLOW_USERS l2 where l1.流程ID = 4 and l1.活动ID = 13 and l1.承办人ID = l2.用户ID) l
                    on s.CASENO = l.案件编号) t  
                    left join 
                    (
                    select g.caseno,维修员,g.到场时间,g.结束时间,g.主管规格 as 口径 from CIV_GD_WX_CASELIST c,CIV_GD_WX_GW_FEEDBACK g where c.CASENO = g.CASENO
                    union
                    select s.caseno,维修员,s.到场时间,s.结束时间,s.水表口径 as 口径 from CIV_GD_WX_CASELIST c,CIV_GD_WX_SB_FEEDBACK s where c.CASENO = s.CASENO
                    ) w
                    on t.CASENO = w.CASENO 
                    where len(t.CaseNo) > 0 
                    and t.活动名称 in ('结案','已归档')
                    and w.到场时间 is not null
                    and w.结束时间 is not null
                    and LEN(w.维修员) > 0 ");
            // The tail holds the date filter and GROUP BY, so it must come last. orSql ends inside
            // its WHERE clause, and each cell's "and" conditions are placed between the two: orSql
            // + strWhere2 + strWhere1.
            string strWhere1 = string.Format(@"                                        
                    and t.上报时间 between '{0}' and DATEADD(dd,1,'{1}')
                    group by t.信息类型  ", EscapeSqlValue(date1), EscapeSqlValue(date2));

            //按维修员汇总
            string fixManSql = string.Format(@"
                    select 维修员 , COUNT(维修员) as 总计 from ( select * from
                    (select ID,事件类型,派单时间,EventSource as 事件来源, CaseNo,上报时间,客户编号,联系电话,客户名称,客户地址,发送部门,事项内容,信息类型,isnull(活动名称,'已归档') as 活动名称 from CIV_GD_WX_CASELIST c left join FLOWDOINGCASE f on c.CaseNo = f.案件编号                                
                    ) s
                    left join
                    (select l1.案件编号,l2.名称 as 受理员 from LANDFLOWGLOB l1 ,FLOW_USERS l2 where l1.流程ID = 4 and l1.活动ID = 13 and l1.承办人ID = l2.用户ID) l
                    on s.CASENO = l.案件编号) t  
                    left join 
                    (
                    select g.caseno,维修员,g.到场时间,g.结束时间,g.主管规格 as 口径 from CIV_GD_WX_CASELIST c,CIV_GD_WX_GW_FEEDBACK g where c.CASENO = g.CASENO
                    union
                    select s.caseno,维修员,s.到场时间,s.结束时间,s.水表口径 as 口径 from CIV_GD_WX_CASELIST c,CIV_GD_WX_SB_FEEDBACK s where c.CASENO = s.CASENO
                    ) w
                    on t.CASENO = w.CASENO 
                    where len(t.CaseNo) > 0 
                    and t.活动名称 in ('结案','已归档')
                    and w.到场时间 is not null
                    and w.结束时间 is not null                    
                    and LEN(w.维修员) > 0
                    and t.上报时间 between '{0}' and DATEADD(dd,1,'{1}')
                    group by w.维修员", EscapeSqlValue(date1), EscapeSqlValue(date2));

            DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            DataTable workOrderTable = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(fixManSql);
            // Each type name becomes a column defaulting to 0, so a cell whose query fails or
            // finds nothing stays 0. A type name equal to an existing column name, such as 维修员 or
            // 总计, makes Columns.Add throw.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                DataColumn workDT = new DataColumn();
                workDT.ColumnName = dr["信息类型"].ToString();
                workDT.DefaultValue = 0;
                workOrderTable.Columns.Add(workDT);
            }
            for (int i = 0; i < workOrderTable.Rows.Count; i++)
            {
                string fixman = workOrderTable.Rows[i]["维修员"].ToString();
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    string w = dt.Rows[j]["信息类型"].ToString();
                    // The repairer and type are escaped and matched exactly. Grouping by 信息类型
                    // under these filters yields at most one row.
                    string strWhere2 = " and w." + "维修员" + " = '" + EscapeSqlValue(fixman) + "'" + " and t." + "信息类型" + " = '" + EscapeSqlValue(w) + "'";
                    string sql1 = orSql + strWhere2 + strWhere1;
                    try
                    {
                        // When no case matches, Rows[0] throws and the empty catch keeps the
                        // default 0 for that cell.
                        DataTable temptable = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql1);
                        workOrderTable.Rows[i][w] = temptable.Rows[0]["总计"].ToString();
                    }
                    catch
                    {
                    }
                }

            }
            QueryStatisticCaseResult qRes = new QueryStatisticCaseResult()
            {
                currentPageIndex = 1,
                totalRcdNum = 1,
            };

            // The table name is set before serializing, and fixManJSON and ExportJSON receive
            // identical serializations of the same table.
            workOrderTable.TableName = "statDT";
            qRes.fixManJSON = Robot.ConvertToJson.ToJson(workOrderTable);
            qRes.ExportJSON = Robot.ConvertToJson.ToJson(workOrderTable);
            return qRes;
        }

        /// <summary>
        /// 按月份统计
        /// </summary>
        /// <param name="wxlx"></param>
        /// <param name="sspq"></param>
        /// <param name="date1"></param>
        /// <param name="date2"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public QueryStatisticCaseResult GetHistoryStatisticCaseList(string wxlx, string sspq, string date1, string date2,
            int pageSize, int pageIndex, string sortFields, string direction)
        {
            //查询列名
            string sql = string.Format(@"select NODENAME as 信息类型 from SYSDATADICTIONARY
	where PARENTID in (select NODEID from SYSDATADICTIONARY where NODENAME in ('到场考核时间', '非考核信息类型'))");
            //查询数量以及明细
            string frString = string.Format(@" ( select * from
                    (select ID,事件类型,派单时间,EventSource as 事件来源, CaseNo,上报时间,客户编号,联系电话,客户名称,客户地址,发送部门,事项内容,信息类型,isnull(活动名称,'已归档') as 活动名称 from CIV_GD_WX_CASELIST c left join FLOWDOINGCASE f on c.CaseNo = f.案件编号                                
                    ) s
                    left join
                    (select l1.案件编号,l2.名称 as 受理员 from LANDFLOWGLOB l1 ,FLOW_USERS l2 where l1.流程ID = 4 and l1.活动ID = 13 and l1.承办人ID = l2.用户ID) l
                    on s.CASENO = l.案件编号) t  
                    left join 
                    (
                    select g.caseno,维修员,g.到场时间,g.结束时间,g.主管规格 as 口径 from CIV_GD_WX_CASELIST c,CIV_GD_WX_GW_FEEDBACK g where c.CASENO = g.CASENO
                    union
                    select s.caseno,维修员,s.到场时间,s.结束时间,s.水表口径 as 口径 from CIV_GD_WX_CASELIST c,CIV_GD_WX_SB_FEEDBACK s where c.CASENO = s.CASENO
                    ) w
                    on t.CASENO = w.CASENO 
                    where len(t.CaseNo) > 0 
                    and t.活动名称 in ('结案','已归档')
                    and w.到场时间 is not null
                    and w.结束时间 is not null
                    and LEN(w.维修员) > 0 ");
            // frString is the shared FROM and WHERE body and ends inside its WHERE, so every query
            // below appends "and" conditions to it. This first query counts the cases in the month
            // of date1 for the 发送部门 filter sspq. Its one-row result only seeds the table schema
            // with a 总计 column, and that row is removed later.
            string strWhere1 = string.Format(@"
                    select COUNT(*) as 总计 from " + frString + " and datepart(year,t.上报时间) = DATEPART(year,'{0}')" +
                    "\r\n" + "and datepart(month,t.上报时间) = DATEPART(month,'{1}') and t.发送部门 like '%{2}%' ", EscapeSqlValue(date1), EscapeSqlValue(date1), EscapeSqlValue(sspq));

            // The table starts as the seed row with column 总计. 年月 and one column per dictionary
            // type are added, each type column defaulting to 0.
            DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            DataTable workOrderTable = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strWhere1);
            DataColumn columnInfo = new DataColumn();
            columnInfo.ColumnName = "年月";
            columnInfo.DefaultValue = "";
            workOrderTable.Columns.Add(columnInfo);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                DataColumn workDT = new DataColumn();
                workDT.ColumnName = dr["信息类型"].ToString();
                workDT.DefaultValue = 0;
                workOrderTable.Columns.Add(workDT);
            }

            // DATEDIFF(month) counts month boundaries crossed. If date1 falls in month m and date2
            // in month m+2, it returns 2 and the loop runs k = 0, 1, 2, giving three month rows.
            // If date2 is in an earlier month the value is negative, no row is added, and
            // RemoveAt(0) below leaves the table empty.
            string days = string.Format(@"select datediff(month,'{0}','{1}') as 差值 ", EscapeSqlValue(date1), EscapeSqlValue(date2));

            int daysI = Convert.ToInt16(DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(days).Rows[0]["差值"].ToString());
            for (int k = 0; k <= daysI; k++)
            {
                DataRow newDR = workOrderTable.NewRow();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string value = dt.Rows[i]["信息类型"].ToString();
                    // For month date1+k and one type, this counts the cases matching sspq. It also
                    // returns 年月 as DATENAME's year text, a dot, and DATENAME's month text for
                    // that month.
                    string strWhere2 = string.Format(@"select count(信息类型) as 数量 , DATENAME(year , dateadd(month,{0},'{1}')) + '.' + DATENAME(month , dateadd(month,{2},'{3}')) as 年月 from " + frString + @" 
                        and datepart(year,t.上报时间) = DATEPART(year,dateadd(month,{4},'{5}'))
                        and datepart(month,t.上报时间) = DATEPART(MONTH,dateadd(month,{6},'{7}'))
                        and t.发送部门 like '%{8}%'
                        and t.信息类型 = '{9}'", k, EscapeSqlValue(date1), k, EscapeSqlValue(date1), k, EscapeSqlValue(date1), k, EscapeSqlValue(date1), EscapeSqlValue(sspq), EscapeSqlValue(value));
                    try
                    {
                        DataRow drSt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strWhere2).Rows[0];
                        string number = drSt["数量"].ToString();
                        string date = drSt["年月"].ToString();
                        newDR[value] = number;
                        // This recounts all types for the same month k. It runs once per type, so
                        // 总计 receives the same value repeatedly and is the month total matching
                        // sspq.
                        string strWhere3 = string.Format(@"
                                    select COUNT(*) as 总计 from " + frString + "and datepart(year,t.上报时间) = DATEPART(year,dateadd(month,{0},'{1}'))" +
                             "\r\n" + "and datepart(month,t.上报时间) = DATEPART(month,dateadd(month,{2},'{3}')) and t.发送部门 like '%{4}%'  ", k, EscapeSqlValue(date1), k, EscapeSqlValue(date1), EscapeSqlValue(sspq));
                        // A failed query for a type keeps that column at 0. If every query fails
                        // for a month, 总计 and 年月 keep their defaults, DBNull and "".
                        newDR["总计"] = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strWhere3).Rows[0]["总计"].ToString();
                        newDR["年月"] = date;
                    }
                    catch
                    {
                    }
                }
                workOrderTable.Rows.Add(newDR);
            }
            // Removing row 0 drops the seed row from the first query, so only the loop's month
            // rows remain. The columns start as 总计, 年月 and then the types; SetOrdinal(1) moves 总计
            // to position 1, which gives 年月, 总计 and then the types.
            workOrderTable.Rows.RemoveAt(0);
            workOrderTable.Columns[0].SetOrdinal(1);
            QueryStatisticCaseResult qRes = new QueryStatisticCaseResult()
            {
                currentPageIndex = 1,
                totalRcdNum = 1,
            };

            workOrderTable.TableName = "statDT";
            qRes.ExportJSON = Robot.ConvertToJson.ToJson(workOrderTable);
            return qRes;


        }

        /// <summary>
        /// 按维修员及时统计
        /// </summary>
        /// <param name="wxlx"></param>
        /// <param name="sspq"></param>
        /// <param name="date1"></param>
        /// <param name="date2"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public QueryStatisticCaseResult GetFixManInTimePercentStatisticCaseList(string wxlx, string sspq,
            string date1, string date2, int pageSize, int pageIndex, string sortFields, string direction)
        {
            // Refreshes middleTable with an unpaged search with no material filter, passing a page
            // size of 1000000, so every matching case is classified. The rows here are the
            // distinct repairers closed within the date range, filtered by date only, while
            // middleTable is also filtered by wxlx and sspq. A repairer with no matching rows in
            // middleTable gets 0.00% everywhere.
            GetSearchStatisticCaseList("", wxlx, sspq, date1, date2, 1000000, 1, "ID",
              "DESC", "全部导出");//调用查询方法
            //查询列名
            string sql = string.Format(@"select NODENAME as 信息类型 from SYSDATADICTIONARY
	where PARENTID = (select NODEID from SYSDATADICTIONARY where NODENAME = '到场考核时间')");
            //查询工单概要

            string orSql = string.Format(@"
                    select distinct 维修员  from ( select * from
                    (select ID,事件类型,派单时间,EventSource as 事件来源, CaseNo,上报时间,客户编号,联系电话,客户名称,客户地址,发送部门,事项内容,信息类型,isnull(活动名称,'已归档') as 活动名称 from CIV_GD_WX_CASELIST c left join FLOWDOINGCASE f on c.CaseNo = f.案件编号                                
                    ) s
                    left join
                    (select l1.案件编号,l2.名称 as 受理员 from LANDFLOWGLOB l1 ,FLOW_USERS l2 where l1.流程ID = 4 and l1.活动ID = 13 and l1.承办人ID = l2.用户ID) l
                    on s.CASENO = l.案件编号) t  
                    left join 
                    (
                    select g.caseno,维修员,g.到场时间,g.结束时间,g.主管规格 as 口径 from CIV_GD_WX_CASELIST c,CIV_GD_WX_GW_FEEDBACK g where c.CASENO = g.CASENO
                    union
                    select s.caseno,维修员,s.到场时间,s.结束时间,s.水表口径 as 口径 from CIV_GD_WX_CASELIST c,CIV_GD_WX_SB_FEEDBACK s where c.CASENO = s.CASENO
                    ) w
                    on t.CASENO = w.CASENO 
                    where len(t.CaseNo) > 0 
                    and t.活动名称 in ('结案','已归档')
                    and w.到场时间 is not null
                    and w.结束时间 is not null                    
                    and LEN(w.维修员) > 0
                    and t.上报时间 between '{0}' and DATEADD(dd,1,'{1}')
                    ", EscapeSqlValue(date1), EscapeSqlValue(date2));


            DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            DataTable workOrderTable = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(orSql);
            // Only the children of '到场考核时间' become columns, two per type: an arrival rate and a
            // repair rate, each defaulting to "0".
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                DataColumn workDT = new DataColumn();
                workDT.ColumnName = dr["信息类型"].ToString() + "到场及时率";
                workDT.DefaultValue = "0";
                workOrderTable.Columns.Add(workDT);
                DataColumn workDT1 = new DataColumn();
                workDT1.ColumnName = dr["信息类型"].ToString() + "维修及时率";
                workDT1.DefaultValue = "0";
                workOrderTable.Columns.Add(workDT1);
            }
            DataColumn workDT3 = new DataColumn();
            workDT3.ColumnName = "到场整体";
            workDT3.DefaultValue = "0";
            workOrderTable.Columns.Add(workDT3);
            DataColumn workDT4 = new DataColumn();
            workDT4.ColumnName = "维修整体";
            workDT4.DefaultValue = "0";
            workOrderTable.Columns.Add(workDT4);
            // Each repairer's name is matched exactly against the 维修员 column of middleTable. The
            // 整体 values ignore the type, so every inner iteration writes the same overall rates
            // again.
            for (int i = 0; i < workOrderTable.Rows.Count; i++)
            {
                string fixman = workOrderTable.Rows[i]["维修员"].ToString();
                DataRow dr = workOrderTable.Rows[i];
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    string w = dt.Rows[j]["信息类型"].ToString();
                    dr[w + "到场及时率"] = ComputeInTimePercent("到场", "", fixman, w, middleTable);
                    dr[w + "维修及时率"] = ComputeInTimePercent("维修", "", fixman, w, middleTable);
                    dr["到场整体"] = ComputeInTimePercent("到场整体", "", fixman, w, middleTable);
                    dr["维修整体"] = ComputeInTimePercent("维修整体", "", fixman, w, middleTable);
                }

            }
            QueryStatisticCaseResult qRes = new QueryStatisticCaseResult()
            {
                currentPageIndex = 1,
                totalRcdNum = 1,
            };
            workOrderTable.TableName = "statDT";
            qRes.ExportJSON = Robot.ConvertToJson.ToJson(workOrderTable);
            return qRes;
        }

        /// <summary>
        /// 按供水部门及时统计
        /// </summary>
        /// <param name="wxlx"></param>
        /// <param name="sspq"></param>
        /// <param name="date1"></param>
        /// <param name="date2"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public QueryStatisticCaseResult GetSendDptInTimePercentStatisticCaseList(string wxlx, string sspq,
            string date1, string date2, int pageSize, int pageIndex, string sortFields, string direction)
        {
            // Same refresh of middleTable as in the repairer version. Here the rows are distinct
            // SUBSTRING(发送部门, 0, 3) values; with a start of 0, SQL Server returns the first two
            // characters, so ABCDE gives AB. That prefix is passed as sendDpt and matched as a
            // substring of each row's 发送部门.
            GetSearchStatisticCaseList("", wxlx, sspq, date1, date2, 1000000, 1, "ID",
                "DESC", "全部导出");
            //查询列名
            string sql = string.Format(@"select NODENAME as 信息类型 from SYSDATADICTIONARY
	where PARENTID = (select NODEID from SYSDATADICTIONARY where NODENAME = '到场考核时间')");
            //查询工单概要
            string orSql = string.Format(@"select distinct SUBSTRING(发送部门,0,3) as 所属片区 from CIV_GD_WX_CASELIST where LEN(发送部门)>0");

            DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            DataTable workOrderTable = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(orSql);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                DataColumn workDT = new DataColumn();
                workDT.ColumnName = dr["信息类型"].ToString() + "到场及时率";
                workDT.DefaultValue = "";
                workOrderTable.Columns.Add(workDT);
                DataColumn workDT1 = new DataColumn();
                workDT1.ColumnName = dr["信息类型"].ToString() + "维修及时率";
                workDT1.DefaultValue = "";
                workOrderTable.Columns.Add(workDT1);
            }
            // The overall columns default to "". They are filled only inside the type loop, so
            // with no dictionary types they stay empty.
            DataColumn workDT3 = new DataColumn();
            workDT3.ColumnName = "到场整体";
            workDT3.DefaultValue = "";
            workOrderTable.Columns.Add(workDT3);
            DataColumn workDT4 = new DataColumn();
            workDT4.ColumnName = "维修整体";
            workDT4.DefaultValue = "";
            workOrderTable.Columns.Add(workDT4);
            for (int i = 0; i < workOrderTable.Rows.Count; i++)
            {
                string fixman = workOrderTable.Rows[i]["所属片区"].ToString();
                DataRow dr = workOrderTable.Rows[i];
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    string w = dt.Rows[j]["信息类型"].ToString();
                    // The area prefix is passed as sendDpt and fixMan is "", so rates come from
                    // the department branches in ComputeInTimePercent.
                    dr[w + "到场及时率"] = ComputeInTimePercent("到场", fixman, "", w, middleTable);
                    dr[w + "维修及时率"] = ComputeInTimePercent("维修", fixman, "", w, middleTable);
                    dr["到场整体"] = ComputeInTimePercent("到场整体", fixman, "", w, middleTable);
                    dr["维修整体"] = ComputeInTimePercent("维修整体", fixman, "", w, middleTable);
                }

            }
            QueryStatisticCaseResult qRes = new QueryStatisticCaseResult()
            {
                currentPageIndex = 1,
                totalRcdNum = 1,
            };
            workOrderTable.TableName = "statDT";
            qRes.ExportJSON = Robot.ConvertToJson.ToJson(workOrderTable);
            return qRes;
        }

        /// <summary>
        /// Scans the given table (the parameter, not the field) and counts rows whose flag is
        /// non-empty as the total, and rows whose flag equals "及时" as in time. "到场" and "维修" also
        /// require 信息类型 to equal info, while the 整体 variants ignore the type. Rows are selected by
        /// an exact 维修员 match on fixMan, or by 发送部门 containing sendDpt. For example, 3 in time out
        /// of 4 gives "75.00%".
        /// </summary>
        public string ComputeInTimePercent(string identification, string sendDpt, string fixMan, string info, DataTable middleTable)
        {
            //计算到场及时率
            float inTime;
            int totalNumber = 0;
            int inTimeNumber = 0;
            try
            {
                for (int i = 0; i < middleTable.Rows.Count; i++)
                {
                    DataRow middleRow = middleTable.Rows[i];
                    //按维修员计算
                    if (identification.IndexOf("整体") < 0 && middleRow["维修员"].ToString() == fixMan && middleRow["信息类型"].ToString() == info)
                    {
                        switch (identification)
                        {
                            case "到场":
                                {
                                    string k = middleRow["到场及时"].ToString();
                                    if (!string.IsNullOrEmpty(k))
                                    {
                                        totalNumber = totalNumber + 1;
                                    }
                                    if (!string.IsNullOrEmpty(k) && k == "及时")
                                    {
                                        inTimeNumber = inTimeNumber + 1;
                                    }
                                }
                                break;
                            case "维修":
                                {
                                    string m = middleRow["维修及时"].ToString();
                                    if (!string.IsNullOrEmpty(m))
                                    {
                                        totalNumber = totalNumber + 1;
                                    }
                                    if (!string.IsNullOrEmpty(m) && m == "及时")
                                    {
                                        inTimeNumber = inTimeNumber + 1;
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    // Repairer branch for the overall rate, where every type counts.
                    if (identification.IndexOf("整体") >= 0 && middleRow["维修员"].ToString() == fixMan)
                    {
                        switch (identification)
                        {
                            case "到场整体":
                                {
                                    string k = middleRow["到场及时"].ToString();
                                    if (!string.IsNullOrEmpty(k))
                                    {
                                        totalNumber = totalNumber + 1;
                                    }
                                    if (!string.IsNullOrEmpty(k) && k == "及时")
                                    {
                                        inTimeNumber = inTimeNumber + 1;
                                    }
                                }
                                break;
                            case "维修整体":
                                {
                                    string m = middleRow["维修及时"].ToString();
                                    if (!string.IsNullOrEmpty(m))
                                    {
                                        totalNumber = totalNumber + 1;
                                    }
                                    if (!string.IsNullOrEmpty(m) && m == "及时")
                                    {
                                        inTimeNumber = inTimeNumber + 1;
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    //按部门计算
                    if ((!string.IsNullOrEmpty(sendDpt)) && identification.IndexOf("整体") < 0 && middleRow["发送部门"].ToString().IndexOf(sendDpt) >= 0 &&
                        middleRow["信息类型"].ToString() == info)
                    {
                        switch (identification)
                        {
                            case "到场":
                                {
                                    string k = middleRow["到场及时"].ToString();
                                    if (!string.IsNullOrEmpty(k))
                                    {
                                        totalNumber = totalNumber + 1;
                                    }
                                    if (!string.IsNullOrEmpty(k) && k == "及时")
                                    {
                                        inTimeNumber = inTimeNumber + 1;
                                    }
                                }
                                break;
                            case "维修":
                                {
                                    string m = middleRow["维修及时"].ToString();
                                    if (!string.IsNullOrEmpty(m))
                                    {
                                        totalNumber = totalNumber + 1;
                                    }
                                    if (!string.IsNullOrEmpty(m) && m == "及时")
                                    {
                                        inTimeNumber = inTimeNumber + 1;
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    // Department branch for the overall rate, where every type counts.
                    if ((!string.IsNullOrEmpty(sendDpt)) && middleRow["发送部门"].ToString().IndexOf(sendDpt) >= 0 &&
                        identification.IndexOf("整体") >= 0)
                    {
                        switch (identification)
                        {
                            case "到场整体":
                                {
                                    string k = middleRow["到场及时"].ToString();
                                    if (!string.IsNullOrEmpty(k))
                                    {
                                        totalNumber = totalNumber + 1;
                                    }
                                    if (!string.IsNullOrEmpty(k) && k == "及时")
                                    {
                                        inTimeNumber = inTimeNumber + 1;
                                    }
                                }
                                break;
                            case "维修整体":
                                {
                                    string m = middleRow["维修及时"].ToString();
                                    if (!string.IsNullOrEmpty(m))
                                    {
                                        totalNumber = totalNumber + 1;
                                    }
                                    if (!string.IsNullOrEmpty(m) && m == "及时")
                                    {
                                        inTimeNumber = inTimeNumber + 1;
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    } 
                }
            }
            catch
            {

            }
            // A zero total is replaced by 1, so a group with no classified rows reports "0.00%"
            // instead of dividing by zero.
            if (totalNumber == 0)
            {
                totalNumber = 1;
            }
            inTime = (float)inTimeNumber / (float)totalNumber;
            // The ratio is scaled to a percentage with two decimals by N2: 2 of 3 gives 66.67,
            // returned as "66.67%".
            return String.Format("{0}%", (inTime * 100).ToString("N2"));
        }
    }
}
