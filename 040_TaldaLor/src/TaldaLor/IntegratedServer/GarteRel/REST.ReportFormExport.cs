/*
 * Handles two kinds of report work: saving a monthly pipe-water lab form into the
 * CIV_REPORTFORM_DATA table, and exporting stored report forms as Office files for download.
 * SaveWaterInPipeMonthForm opens one SQL connection and reuses one SqlCommand. It first deletes
 * the target month's rows, then inserts a 备注 row and one row per station for each item in List,
 * with every parameter passed as a string through AddReportFormParameter. ExportReportForm parses
 * the form type and hands off to one of four exporters. Each exporter wraps its data as
 * {"properties":{...},"tables":{"T":[...]}}, passes it with a template name to
 * ExportSupport.OfficeFileDownload, and sets the response headers on the current
 * WebOperationContext before returning the stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CityServer.Lawer;
using System.IO;
using CityServer.IntegratedServer.GarteRel.supportClasses;
using System.ServiceModel.Web;
using System.Web;
using System.Dynamic;
using Newtonsoft.Json;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Collections;
using System.ServiceModel;
using System.ServiceModel.Activation;
namespace CityServer.IntegratedServer.GarteRel
{
    public partial class REST : IREST
    {
        //插入月度报表数据（末梢水，厂出水（管网水），原水，污水）
        /// <summary>
        /// year月 time月份日期
        /// </summary>
        /// <param name="reportDataObject"></param>
        /// <returns></returns>
        public string SaveWaterInPipeMonthForm(WaterInPipeMonthFormResult reportDataObject)
        {
            // 取样日期 must hold at least four strings. Index 0 is the year and index 1 the month;
            // index 2 is the day for the 备注 row's Time, and index 3 is the day for the station
            // rows' Time. For example, ["Y","3","5","20"] gives year "Y-3-5" and time "Y-3-20".
            string year = reportDataObject.取样日期[0] + "-" + reportDataObject.取样日期[1] + "-" + reportDataObject.取样日期[2];
            string time = reportDataObject.取样日期[0] + "-" + reportDataObject.取样日期[1] + "-" + reportDataObject.取样日期[3];//采样月份
            // SYDateTime and SYDateTime2 mark a half-open month range [first of month, first of
            // next month) for the delete. Both are built as strings, and SQL Server converts them
            // when they are compared with Time.
            string SYDateTime = reportDataObject.取样日期[0] + "-" + reportDataObject.取样日期[1] + "-" + 1 + " 00:00:00";//采样月份
            // December rolls over to January 1 of the next year, so month "12" of year Y gives
            // "(Y+1)-1-1 00:00:00". Any other month m gives "Y-(m+1)-1 00:00:00", for example
            // "Y-4-1 00:00:00" for month 3. A non-numeric year or month makes int.Parse throw a
            // FormatException before the connection is opened.
            string SYDateTime2 = int.Parse(reportDataObject.取样日期[1]) == 12 ? int.Parse(reportDataObject.取样日期[0]) + 1 + "-" + 1 + "-" + 1 + " 00:00:00" : reportDataObject.取样日期[0] + "-" + (int.Parse(reportDataObject.取样日期[1]) + 1) + "-" + 1 + " 00:00:00";
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                // The delete and all the inserts run on this one connection without a transaction.
                // If a statement throws partway through, the month's old rows are already gone and
                // only the inserts made so far remain.
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // Clears every row of this FormType and Type whose Time falls in the sampled
                    // month, including any earlier 备注 row. Saving the same month again therefore
                    // replaces its data instead of duplicating it.
                    cmd.CommandText = "delete from CIV_REPORTFORM_DATA where Time>=@TimeFrom and Time<@TimeTo and FormType=@FormType and Type=@Type";
                    AddReportFormParameter(cmd, "@TimeFrom", SYDateTime);
                    AddReportFormParameter(cmd, "@TimeTo", SYDateTime2);
                    AddReportFormParameter(cmd, "@FormType", reportDataObject.FormType);
                    AddReportFormParameter(cmd, "@Type", reportDataObject.Type);
                    cmd.ExecuteNonQuery();
                    // The command object is reused, so the delete's parameters must be removed
                    // first. Adding @Type or @FormType a second time would give a duplicate
                    // parameter name and the insert would fail.
                    cmd.Parameters.Clear();
                    // The 备注 row has no StationName, and its ParamName is the literal '备注'. Its
                    // Time is the 'year' string built from index 2 of 取样日期, not index 3.
                    cmd.CommandText = "insert into CIV_REPORTFORM_DATA(Type,ParamName,Value,Time,FormType) values(@Type,'备注',@Value,@Time,@FormType)";
                    AddReportFormParameter(cmd, "@Type", reportDataObject.Type);
                    AddReportFormParameter(cmd, "@Value", reportDataObject.备注);
                    AddReportFormParameter(cmd, "@Time", year);
                    AddReportFormParameter(cmd, "@FormType", reportDataObject.FormType);
                    cmd.ExecuteNonQuery();
                    // Each List item is one test item (WF.项目) with its unit and limit, and it
                    // becomes one row per station. With 15 stations and 10 items, that is 150
                    // station rows plus the 备注 row.
                    for (int i = 0; i < reportDataObject.List.Count; i++)
                    {
                        WaterInPipeMonthForm WF = reportDataObject.List[i];
                        // The station name comes from position k of reportDataObject.取样地点, and the
                        // value comes from field 取样地点(k+1) of WF. The two lists must stay in the
                        // same order. 取样地点 needs at least 15 entries here; a shorter list throws
                        // ArgumentOutOfRangeException after the delete has already run.
                        InsertStationValue(cmd, reportDataObject.取样地点[0], reportDataObject, WF, WF.取样地点1, time);
                        InsertStationValue(cmd, reportDataObject.取样地点[1], reportDataObject, WF, WF.取样地点2, time);
                        InsertStationValue(cmd, reportDataObject.取样地点[2], reportDataObject, WF, WF.取样地点3, time);
                        InsertStationValue(cmd, reportDataObject.取样地点[3], reportDataObject, WF, WF.取样地点4, time);
                        InsertStationValue(cmd, reportDataObject.取样地点[4], reportDataObject, WF, WF.取样地点5, time);
                        InsertStationValue(cmd, reportDataObject.取样地点[5], reportDataObject, WF, WF.取样地点6, time);
                        InsertStationValue(cmd, reportDataObject.取样地点[6], reportDataObject, WF, WF.取样地点7, time);
                        InsertStationValue(cmd, reportDataObject.取样地点[7], reportDataObject, WF, WF.取样地点8, time);
                        InsertStationValue(cmd, reportDataObject.取样地点[8], reportDataObject, WF, WF.取样地点9, time);
                        InsertStationValue(cmd, reportDataObject.取样地点[9], reportDataObject, WF, WF.取样地点10, time);
                        InsertStationValue(cmd, reportDataObject.取样地点[10], reportDataObject, WF, WF.取样地点11, time);
                        InsertStationValue(cmd, reportDataObject.取样地点[11], reportDataObject, WF, WF.取样地点12, time);
                        InsertStationValue(cmd, reportDataObject.取样地点[12], reportDataObject, WF, WF.取样地点13, time);
                        InsertStationValue(cmd, reportDataObject.取样地点[13], reportDataObject, WF, WF.取样地点14, time);
                        InsertStationValue(cmd, reportDataObject.取样地点[14], reportDataObject, WF, WF.取样地点15, time);
                        // Only 末梢水月检表 uses stations 16 to 20, so for that form type 取样地点 must have
                        // at least 20 entries. Any other FormType stores exactly 15 stations per
                        // item.
                        if (reportDataObject.FormType == "末梢水月检表")
                        {
                            InsertStationValue(cmd, reportDataObject.取样地点[15], reportDataObject, WF, WF.取样地点16, time);
                            InsertStationValue(cmd, reportDataObject.取样地点[16], reportDataObject, WF, WF.取样地点17, time);
                            InsertStationValue(cmd, reportDataObject.取样地点[17], reportDataObject, WF, WF.取样地点18, time);
                            InsertStationValue(cmd, reportDataObject.取样地点[18], reportDataObject, WF, WF.取样地点19, time);
                            InsertStationValue(cmd, reportDataObject.取样地点[19], reportDataObject, WF, WF.取样地点20, time);
                        }
                    }
                }
                conn.Close();
            }
            return "保存成功";
        }
        /// <summary>
        /// Writes one cell of the form as one row: a station, the item name, its unit, threshold
        /// value and measured value. The row is stamped with the month's 'time' string and tagged
        /// with the form's Type and FormType. It rewrites CommandText and the parameters of the
        /// shared cmd on every call, so it relies on nothing left over from earlier statements.
        /// </summary>
        private static void InsertStationValue(SqlCommand cmd, object stationName, WaterInPipeMonthFormResult reportDataObject, WaterInPipeMonthForm WF, object value, string time)
        {
            // Removes the parameters left by the 备注 insert or by the previous station insert
            // before the same names are added again.
            cmd.Parameters.Clear();
            cmd.CommandText = "insert into CIV_REPORTFORM_DATA(StationName,Type,ParamName,Value,Time,FormType,Unit,ThresholdValue) values(@StationName,@Type,@ParamName,@Value,@Time,@FormType,@Unit,@ThresholdValue)";
            AddReportFormParameter(cmd, "@StationName", stationName);
            AddReportFormParameter(cmd, "@Type", reportDataObject.Type);
            AddReportFormParameter(cmd, "@ParamName", WF.项目);
            AddReportFormParameter(cmd, "@Value", value);
            AddReportFormParameter(cmd, "@Time", time);
            AddReportFormParameter(cmd, "@FormType", reportDataObject.FormType);
            AddReportFormParameter(cmd, "@Unit", WF.单位);
            AddReportFormParameter(cmd, "@ThresholdValue", WF.标准限值);
            cmd.ExecuteNonQuery();
        }
        /// <summary>
        /// Every value is sent as a string, including dates and numbers. Convert.ToString turns a
        /// null object into an empty string, so a missing value is stored as "" rather than as
        /// DBNull.
        /// </summary>
        private static void AddReportFormParameter(SqlCommand cmd, string name, object value)
        {
            cmd.Parameters.AddWithValue(name, Convert.ToString(value));
        }
        /// <summary>
        /// 导出报表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="stationName"></param>
        /// <param name="formType"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public Stream ExportReportForm(string dateFrom, string dateTo, string stationName, string formType, int type)
        {
            // Enum.Parse matches the member name exactly, case-sensitively, and also accepts a
            // numeric string. An unknown name throws ArgumentException. Any FormTypeEnum member
            // without a case below returns null.
            switch ((FormTypeEnum)Enum.Parse(typeof(FormTypeEnum), formType))
            {
                // The daily form chooses its template by stationName. The other monthly forms pass
                // only what their exporter uses: 出厂水月检表 ignores stationName, and the two pipe
                // forms take formType and type instead.
                case FormTypeEnum.水厂日检表:
                    return ExportDailyForm(dateFrom, dateTo, stationName);
                case FormTypeEnum.原水月检表:
                    return ExportWaterBeforeHandlerMonthForm(dateFrom, dateTo, stationName);
                case FormTypeEnum.出厂水月检表:
                    return ExportOutFromFactoryWaterMonthForm(dateFrom, dateTo);
                case FormTypeEnum.末梢水月检表:
                case FormTypeEnum.管网水月检表:
                    // 末梢水月检表 and 管网水月检表 share one exporter, which picks the template from the
                    // formType string.
                    return ExportWaterInPipeMonthForm(dateFrom, dateTo, formType, type);
                default:
                    return null;
            }
        }
        /// <summary>
        /// （日报表）导出水厂日检报表
        /// CName="二水厂"日报表
        /// CName="三水厂"日报表
        /// CName="污水厂"化验日报表
        /// </summary>
        /// <returns></returns>
        public Stream ExportDailyForm(string dateFrom, string dateTo, string stationName)
        {
            //二水厂日检表
            if (stationName == "二水厂")
            {
                // In this branch the whole result object is serialized as the table T. The 污水厂
                // branch instead serializes only .List and moves 备注 into the properties.
                string obj = JsonConvert.SerializeObject(GetSecondWaterworksReportForm(dateFrom, dateTo));
                // Year and Month for the template come from dateFrom, parsed with the current
                // culture. A string that cannot be parsed throws FormatException after the report
                // data has already been fetched.
                DateTime date = Convert.ToDateTime(dateFrom);
                string year = date.Year.ToString();
                string month = date.Month.ToString();
                // Year and Month are written as bare JSON numbers without quotes. For dateFrom in
                // month 3, the text is ..."Year":<year>,"Month":3}...
                obj = "{\"properties\":{\"Year\":" + year + ",\"Month\":" + month + "},\"tables\": { \"T\": " + obj + "}}";

                // OfficeFileDownload receives the output file name, the template name and the JSON
                // as a UTF-8 stream, and it returns the finished file as a Stream.
                MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(obj));
                ExportSupport Es = new ExportSupport();
                string fileName = year + "第二水厂" + month + "月份水质检测日报表";
                string templateName = "第二水厂日检项目报表";
                Stream stream = Es.OfficeFileDownload(fileName, templateName, ms);
                // GetExtentionByStream returns an array in which index 0 is used as the
                // Content-Type and index 1 as the extension added to the download name. The file
                // name has no dot, so GetFileNameWithoutExtension leaves it unchanged, and the
                // name is URL-encoded so its Chinese text can go in the header.
                string[] extention = Es.GetExtentionByStream(templateName);
                //通知客户端下载  
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(Path.GetFileNameWithoutExtension(fileName) + extention[1]));
                // Content-Length is set both as a raw header and through ContentLength, using the
                // length of the stream returned by OfficeFileDownload.
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Length", stream.Length.ToString());
                WebOperationContext.Current.OutgoingResponse.ContentType = extention[0];
                WebOperationContext.Current.OutgoingResponse.ContentLength = stream.Length;
                return stream;
            }
            else if (stationName == "污水厂")//污水厂日检表
            {
                WasteWaterworksDailyFormResult wast = GetWasteWaterworksReportForm(dateFrom, dateTo);
                string obj = JsonConvert.SerializeObject(wast.List);
                DateTime date = Convert.ToDateTime(dateFrom);
                string year = date.Year.ToString();
                string month = date.Month.ToString();
                // 备注 is spliced in between quotes as it stands, so the template receives it as a
                // string property alongside Year and Month.
                obj = "{\"properties\":{\"Year\":" + year + ",\"Month\":" + month + ",\"备注\":\"" + wast.备注 + "\"},\"tables\": { \"T\": " + obj + "}}";

                MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(obj));
                ExportSupport Es = new ExportSupport();
                string fileName = year + "年" + month + "月示例市(第一)污水厂化验日报表";
                string templateName = "禹城市(第一)污水厂化验日报表";
                Stream stream = Es.OfficeFileDownload(fileName, templateName, ms);
                string[] extention = Es.GetExtentionByStream(templateName);
                //通知客户端下载
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(Path.GetFileNameWithoutExtension(fileName) + extention[1]));
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Length", stream.Length.ToString());
                WebOperationContext.Current.OutgoingResponse.ContentType = extention[0];
                WebOperationContext.Current.OutgoingResponse.ContentLength = stream.Length;
                return stream;
            }
            else//三水厂日检表
            {
                // Any stationName other than 二水厂 or 污水厂 ends up here, including null. This branch
                // fetches its rows using only dateTo, while Year and Month still come from
                // dateFrom.
                List<IDictionary<string, string>> list = GetSC3DataTable(dateTo);
                // Builds the JSON array by hand, with every value written as a JSON string. The
                // counters i and j put a comma before each entry except the first. For example,
                // rows {a=1,b=2} and {a=3} become [{"a":"1","b":"2"},{"a":"3"}], and an empty list
                // gives [].
                StringBuilder buf = new StringBuilder();
                buf.Append("[");
                int i = 0;
                foreach (IDictionary<string, string> dic in list)
                {
                    StringBuilder Item = new StringBuilder();
                    Item.Append("{");
                    int j = 0;
                    foreach (string key in dic.Keys)
                    {
                        string str = "";
                        if (j != 0)
                        {
                            str += ",";
                        }
                        str += "\"" + key + "\":\"" + dic[key] + "\"";
                        Item.Append(str);
                        j = j + 1;
                    }
                    Item.Append("}");
                    if (i != 0)
                    {
                        buf.Append(",");
                    }
                    buf.Append(Item.ToString());
                    i = i + 1;
                }
                buf.Append("]");
                DateTime date = Convert.ToDateTime(dateFrom);
                string year = date.Year.ToString();
                string month = date.Month.ToString();
                // The same properties/tables shape as the other daily branches, with T set to the
                // array built above.
                string obj = "{\"properties\":{\"Year\":" + year + ",\"Month\":" + month + "},\"tables\": { \"T\": " + buf.ToString() + "}}";
                MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(obj));
                ExportSupport Es = new ExportSupport();
                string fileName = year + "第三水厂" + month + "月份水质检测日报表";
                string templateName = "第三水厂日检项目报表";
                Stream stream = Es.OfficeFileDownload(fileName, templateName, ms);
                string[] extention = Es.GetExtentionByStream(templateName);
                //通知客户端下载  
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(Path.GetFileNameWithoutExtension(fileName) + extention[1]));
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Length", stream.Length.ToString());
                WebOperationContext.Current.OutgoingResponse.ContentType = extention[0];
                WebOperationContext.Current.OutgoingResponse.ContentLength = stream.Length;
                return stream;
            }
        }
        /// <summary>
        /// 导出厂出水 FormType="出厂水月检表"
        /// </summary>
        /// <returns></returns>
        public Stream ExportOutFromFactoryWaterMonthForm(string dateFrom, string dateTo)
        {
            // The properties here use lower-case year, month and day keys, taken from 采样日期 indexes
            // 0 to 2 of the result rather than from dateFrom. So 采样日期 needs at least three
            // entries, and 表头1 and 表头2 are passed through for the template's headings.
            OutFactoryWaterMonthFormResult OFresult = GetOutFromFactoryWaterMonthForm(dateFrom, dateTo);
            string obj = JsonConvert.SerializeObject(OFresult.List);
            DateTime date = Convert.ToDateTime(dateFrom);
            string year = OFresult.采样日期[0];
            string month = OFresult.采样日期[1];
            string day = OFresult.采样日期[2];
            obj = "{\"properties\":{\"year\":" + year + ",\"month\":" + month + ",\"day\":" + day + ",\"备注\":\"" + OFresult.备注 + "\",\"表头1\":\"" + OFresult.表头1 + "\",\"表头2\":\"" + OFresult.表头2 + "\"},\"tables\": { \"T\": " + obj + "}}";
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(obj));
            ExportSupport Es = new ExportSupport();
            string fileName = "示例市自来水公司（出厂水）月检项目汇总表";
            string templateName = "出厂水检测月报表";
            Stream stream = Es.OfficeFileDownload(fileName, templateName, ms);
            string[] extention = Es.GetExtentionByStream(templateName);
            //通知客户端下载  
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(Path.GetFileNameWithoutExtension(fileName) + extention[1]));
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Length", stream.Length.ToString());
            WebOperationContext.Current.OutgoingResponse.ContentType = extention[0];
            WebOperationContext.Current.OutgoingResponse.ContentLength = stream.Length;
            return stream;
        }
        /// <summary>
        /// 导出原水月检表-二水厂地下水原水月检39项月报表===>>FormType="原水月检表" ，CName=""、 三水厂地下水原水月检29项月报表   FormType="原水月检表" ， CName="三水厂"
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="stationName"></param>
        /// <returns></returns>
        public Stream ExportWaterBeforeHandlerMonthForm(string dateFrom, string dateTo, string stationName)
        {
            // stationName is passed through to the data query and also chooses the template. 二水厂
            // gets the 39-item template, and any other value, including null, gets the 29-item
            // third-plant template.
            WaterBeforeHandlerMonthFormResult WBHresult = GetWaterBeforeHandlerMonthForm(dateFrom, dateTo, stationName);
            string obj = JsonConvert.SerializeObject(WBHresult.List);
            DateTime date = Convert.ToDateTime(dateFrom);
            // Like the factory-water export, the date fields come from the result's 取样日期, whose
            // first three entries are needed here.
            string year = WBHresult.取样日期[0];
            string month = WBHresult.取样日期[1];
            string day = WBHresult.取样日期[2];
            obj = "{\"properties\":{\"year\":" + year + ",\"month\":" + month + ",\"day\":" + day + ",\"备注\":\"" + WBHresult.备注 + "\"},\"tables\": { \"T\": " + obj + "}}";
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(obj));
            ExportSupport Es = new ExportSupport();
            string fileName;
            string templateName;
            if (stationName == "二水厂")
            {
                fileName = "第二水厂地下水原水月检项目报表";
                templateName = "第二水厂地下水原水月检39项月报表";
            }
            else
            {
                fileName = "第三水厂地下水原水月检项目报表";
                templateName = "第三水厂地下水原水月检29项月报表";
            }
            Stream stream = Es.OfficeFileDownload(fileName, templateName, ms);
            string[] extention = Es.GetExtentionByStream(templateName);
            //通知客户端下载  
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(Path.GetFileNameWithoutExtension(fileName) + extention[1]));
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Length", stream.Length.ToString());
            WebOperationContext.Current.OutgoingResponse.ContentType = extention[0];
            WebOperationContext.Current.OutgoingResponse.ContentLength = stream.Length;
            return stream;
        }
        /// <summary>
        /// 导出 末梢水月检表 =====FormType="末梢水月检表"  =======  管网水月检表  FormType="管网水月检表"
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Stream ExportWaterInPipeMonthForm(string dateFrom, string dateTo, string formType, int type)
        {
            WaterInPipeMonthFormResult WPresult = GetWaterInPipeMonthForm(dateFrom, dateTo, formType, type);
            string obj = JsonConvert.SerializeObject(WPresult.List);
            DateTime date = Convert.ToDateTime(dateFrom);
            string Data = "";
            string param1, param2, param3, param4;
            // The four 采样日期 values are copied only when 取样日期 has exactly four entries; otherwise
            // all four are set to "". They are written into the JSON without quotes, in the same
            // order SaveWaterInPipeMonthForm reads them.
            if (WPresult.取样日期.Count == 4)
            {
                param1 = WPresult.取样日期[0];
                param2 = WPresult.取样日期[1];
                param3 = WPresult.取样日期[2];
                param4 = WPresult.取样日期[3];
            }
            else
            {
                param1 = ""; param2 = ""; param3 = ""; param4 = "";
            }
            Data = "{\"备注\":\"" + WPresult.备注 + "\"";
            Data = Data + ",\"采样日期1\":" + param1 + "";
            Data = Data + ",\"采样日期2\":" + param2 + "";
            Data = Data + ",\"采样日期3\":" + param3 + "";
            Data = Data + ",\"采样日期4\":" + param4 + "";
            // Always emits 取样地点1 to 取样地点20 and fills positions past the end of the list with "".
            // For example, a 15-station 管网水 list yields empty 取样地点16 to 取样地点20, so one property
            // shape serves both templates.
            Data = Data + ",\"取样地点1\":\"" + (WPresult.取样地点.Count > 0 ? WPresult.取样地点[0] : "") + "\"";
            Data = Data + ",\"取样地点2\":\"" + (WPresult.取样地点.Count > 1 ? WPresult.取样地点[1] : "") + "\"";
            Data = Data + ",\"取样地点3\":\"" + (WPresult.取样地点.Count > 2 ? WPresult.取样地点[2] : "") + "\"";
            Data = Data + ",\"取样地点4\":\"" + (WPresult.取样地点.Count > 3 ? WPresult.取样地点[3] : "") + "\"";
            Data = Data + ",\"取样地点5\":\"" + (WPresult.取样地点.Count > 4 ? WPresult.取样地点[4] : "") + "\"";
            Data = Data + ",\"取样地点6\":\"" + (WPresult.取样地点.Count > 5 ? WPresult.取样地点[5] : "") + "\"";
            Data = Data + ",\"取样地点7\":\"" + (WPresult.取样地点.Count > 6 ? WPresult.取样地点[6] : "") + "\"";
            Data = Data + ",\"取样地点8\":\"" + (WPresult.取样地点.Count > 7 ? WPresult.取样地点[7] : "") + "\"";
            Data = Data + ",\"取样地点9\":\"" + (WPresult.取样地点.Count > 8 ? WPresult.取样地点[8] : "") + "\"";
            Data = Data + ",\"取样地点10\":\"" + (WPresult.取样地点.Count > 9 ? WPresult.取样地点[9] : "") + "\"";
            Data = Data + ",\"取样地点11\":\"" + (WPresult.取样地点.Count > 10 ? WPresult.取样地点[10] : "") + "\"";
            Data = Data + ",\"取样地点12\":\"" + (WPresult.取样地点.Count > 11 ? WPresult.取样地点[11] : "") + "\"";
            Data = Data + ",\"取样地点13\":\"" + (WPresult.取样地点.Count > 12 ? WPresult.取样地点[12] : "") + "\"";
            Data = Data + ",\"取样地点14\":\"" + (WPresult.取样地点.Count > 13 ? WPresult.取样地点[13] : "") + "\"";
            Data = Data + ",\"取样地点15\":\"" + (WPresult.取样地点.Count > 14 ? WPresult.取样地点[14] : "") + "\"";
            Data = Data + ",\"取样地点16\":\"" + (WPresult.取样地点.Count > 15 ? WPresult.取样地点[15] : "") + "\"";
            Data = Data + ",\"取样地点17\":\"" + (WPresult.取样地点.Count > 16 ? WPresult.取样地点[16] : "") + "\"";
            Data = Data + ",\"取样地点18\":\"" + (WPresult.取样地点.Count > 17 ? WPresult.取样地点[17] : "") + "\"";
            Data = Data + ",\"取样地点19\":\"" + (WPresult.取样地点.Count > 18 ? WPresult.取样地点[18] : "") + "\"";
            Data = Data + ",\"取样地点20\":\"" + (WPresult.取样地点.Count > 19 ? WPresult.取样地点[19] : "") + "\"";
            Data = Data + "}";
            obj = "{\"properties\":" + Data + ",\"tables\": { \"T\": " + obj + "}}";
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(obj));
            ExportSupport Es = new ExportSupport();
            string fileName;
            string templateName;
            // Only the exact string 管网水月检表 selects the pipe-network template. Any other formType
            // gets the 末梢水 template and file name.
            if (formType == "管网水月检表")
            {
                fileName = "示例市自来水公司（管网水）月检项目汇总表";
                templateName = "管网水检测月报表";
            }
            else
            {
                fileName = "示例市自来水公司（末梢水）月检项目汇总表";
                templateName = "末梢水检测月报表";
            }
            // From here on the steps match the other exporters: render the template, then set the
            // disposition, length and content type on the outgoing response before returning the
            // stream.
            Stream stream = Es.OfficeFileDownload(fileName, templateName, ms);
            string[] extention = Es.GetExtentionByStream(templateName);
            //通知客户端下载  
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(Path.GetFileNameWithoutExtension(fileName) + extention[1]));
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Length", stream.Length.ToString());
            WebOperationContext.Current.OutgoingResponse.ContentType = extention[0];
            WebOperationContext.Current.OutgoingResponse.ContentLength = stream.Length;
            return stream;
        }
    }
}
