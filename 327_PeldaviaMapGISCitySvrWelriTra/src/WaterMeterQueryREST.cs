using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Text;

using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.WelriTra
{
#if WELRITRA_CONTRACT_COPY // a copy of IWaterMeterQueryREST.cs's contract (without its URLs): that file's is built
    /// <summary>
    /// Contract for the meter-book, connection-point and meter-tree lookups. Every query method
    /// answers with JSON and reports failure through the success flag and msg of its result, not
    /// through a fault.
    /// </summary>
    [ServiceContract]
    public interface IWaterMeterQueryREST
    {
        /// <summary>
        /// 根据输入的表册号查询【当前】表册中的用户信息。
        /// </summary>
        /// <param name="waterMeterGroupName">输入的表册号。</param>
        QueryAllResult QueryAll(string waterMeterGroupName);

        /// <summary>
        /// 导出指定接水表册【当前】的查询结果为Excel文档并生成下载链接返回。
        /// </summary>
        /// <param name="waterMeterGroupName">输入的表册号。</param>
        ExportResult ExportAll(string waterMeterGroupName);

        /// <summary>
        /// 根据输入的接水点编号，查询下挂的用户。
        /// </summary>
        /// <param name="groupName">输入的接水点编号。</param>
        QueryAuxUserResult QueryAux(string groupName);

        /// <summary>
        /// 导出指定接水点下挂用户的查询结果，生成Excel文档并返回下载链接。
        /// </summary>
        /// <param name="groupName">输入的接水点编号。</param>
        ExportResult ExportAux(string groupName);

        /// <summary>
        /// 根据输入的用户号，查询用户、上级用户（根据用户号或接水点匹配）。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        QueryMeterResult QueryMeter(string meterId);

        /// <summary>
        /// 根据输入的用户号，查询用户、上级用户（只根据用户号匹配）。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        QueryMeterResult QueryMeter2(string meterId);

        /// <summary>
        /// 按用户号查询当前选中用户的信息并输出为Excel返回到客户端。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        ExportResult ExportMeter(string meterId);

        /// <summary>
        /// 根据输入的用户号，查询它下面的考核表点（概写于2018-6-14）。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        QueryMeterResult QuerySubMeter(string meterId);

        /// <summary>
        /// 根据输入的用户号，查询它下面的考核表点（概写于2018-7-4）。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        /// <param name="pageIndex">click.js调用此服务时总是会传此参数，默认值为0，使用不支持page参数模式的客户端时不传。</param>
        /// <param name="pageSize">click.js调用此服务时总是会传此参数，默认值为0，使用不支持page参数模式的客户端时不传。</param>
        QueryMeterResult QuerySubMeter1(string meterId, int pageIndex, int pageSize);

        /// <summary>
        /// 根据输入的用户号，查询它下面的考核表点坐标。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        MeterCoordinateResult QuerySubMeter2(string meterId);

        /// <summary>
        /// 根据输入的用户号，查询它下面的考核表点，附带它是否为末级（没有下一级的都是末级）。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        QueryMeterResult QuerySubMeter3(string meterId);

        /// <summary>
        /// 导出指定考核表的查询结果，生成Excel文档并返回下载链接。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        ExportResult ExportSubMeter(string meterId);

        ExportResult ExportSubMeter2(string meterId);
        AuxDataResult ExportAuxDataSX(Stream stream);
    }
#endif

    /// <summary>
    /// Calls can run at the same time because ConcurrencyMode is Multiple. This is possible because
    /// each method reads its configuration and opens its own SqlConnection on every call. The only
    /// shared state is the static readonly default strings.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WaterMeterQueryREST : IWaterMeterQueryREST
    {
        #region ========== 方法和变量 ==========
        /// <summary>
        /// 传入用户表的用户字段默认值
        /// </summary>
        private static readonly string defaultUserKey = "抄表号";
        /// <summary>
        /// 传入用户表的关联用户字段默认值
        /// </summary>
        private static readonly string defaultUserForeignKey = "接水点编号";
        /// <summary>
        /// 传入附属表的关联用户字段默认值
        /// </summary>
        private static readonly string defaultUserAuxForeignKey = "接水点编号";
        /// <summary>
        /// 传入用户表需要查询的字段默认值
        /// </summary>
        private static readonly string defaultUserFields = "用户号,户名,抄表号,装表位置";
        /// <summary>
        /// 传入表册表需要查询的字段默认值
        /// </summary>
        private static readonly string defaultGroupFields = "接水点编号,户名,抄表号,装表位置";
        /// <summary>
        /// 传入附属表要查询的字段默认值
        /// </summary>
        private static readonly string defaultAuxUserFields = "用户号,户名,抄表号,装表位置";

        /// <summary>
        /// 获取正在运行的 DLL 的完整目录。
        /// </summary>
        /// <returns>正在运行的组件的完整目录。</returns>
        protected static string GetDllFullName()
        {
            // CodeBase is a URI. Removing the scheme prefix leaves a local path. Callers only take
            // the file name from it, so the leftover forward slashes do no harm.
            return Assembly.GetExecutingAssembly().CodeBase.Replace(@"file:///", "");
        }

        /// <summary>
        /// 扩展配置全路径。
        /// </summary>
        /// <param name="key">键名。</param>
        /// <param name="value">键的值。</param>
        protected static bool GetConfigString(string key, out string value)
        {
            // Each service DLL keeps its own Config.xml, in a folder named after the assembly
            // under the configuration centre. Renaming the assembly moves where the settings are
            // looked up.
            string confPath = EnvironmentTool.ConfCenterCityInterface + @"\Conf\" +
                              Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\Config.xml";
            try
            {
                // A missing file, unreadable XML or a missing element all land in the catch. The
                // caller cannot tell these apart: it only sees false and a null value.
                value = System.Xml.Linq.XDocument.Load(confPath).Root.Element(key).Value;
            }
            catch
            {
                value = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 将给定的DataSet导出到Excel文件中并生成下载链接返回。
        /// </summary>
        /// <param name="ds">给定的DataSet。</param>
        /// <param name="fileName">生成的Excel文件名。</param>
        /// <param name="StatusCode"></param>
        /// <param name="ErrMsg"></param>
        /// <returns>导出文件的URL路径。</returns>
        protected static string Export2Excel(DataSet ds, string fileName, out string StatusCode, out string ErrMsg)
        {
            // Status codes used here: "0001" is a generic failure, "2004" means the download
            // folder could not be created, and "0000" is success. The catch relies on the code
            // still being "0001" to decide whether to fill in the generic message.
            StatusCode = "0001";
            ErrMsg = "";
            try
            {
                string outDir = "";        //生成Excel文档的目录
                // Each export gets a fresh GUID folder. Two requests that build the same file name
                // in the same second therefore never write to the same path.
                string genName = Guid.NewGuid().ToString();
                string urlPath = @"\BufFile" + @"\OutFiles\DownLoadFiles\ExportExcel\" + genName;
                try
                {
                    // The download root is two levels above the application base directory.
                    // urlPath is appended both to the disk path and to the returned URL, so the
                    // two stay the same relative path.
                    outDir = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + urlPath;
                    if (!Directory.Exists(outDir))
                    {
                        Directory.CreateDirectory(outDir);
                    }
                }
                catch (Exception ex)
                {
                    StatusCode = "2004";
                    ErrMsg = "获取或创建下载目录失败：" + ex.Message;
                    // The exception carries ErrMsg to the outer catch. That catch keeps the "2004"
                    // message because StatusCode is no longer "0001".
                    throw new Exception(ErrMsg);
                }

                string outFileName = outDir + @"\" + fileName + ".xls";      //生成的Excel文档名
                // The trailing separator makes the prefix test match the folder itself. Without
                // it, a sibling folder whose name merely starts with the GUID would also pass.
                string fullOutDir = Path.GetFullPath(outDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // fileName is built from request input. If it contains separators or "..", the
                // full path can leave the GUID folder. Such names are rejected before anything is
                // written.
                if (!Path.GetFullPath(outFileName).StartsWith(fullOutDir, StringComparison.OrdinalIgnoreCase))
                {
                    throw new Exception("生成的Excel文档名无效");
                }

                //创建一个工作簿
                var book = new NPOI.HSSF.UserModel.HSSFWorkbook();

                //创建文档信息（必要）
                var dsi = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                //创建摘要信息（必要）
                var si = NPOI.HPSF.PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";
                si.LastAuthor = "ExampleSoft";
                si.CreateDateTime = DateTime.Now;
                //将信息写入excel文件中
                book.DocumentSummaryInformation = dsi;
                book.SummaryInformation = si;

                // One sheet per DataTable, named after the table. The export methods append the
                // row count to the table names, so the count appears in the sheet tab.
                foreach (DataTable table in ds.Tables)
                {
                    var sheet = book.CreateSheet(table.TableName) as NPOI.HSSF.UserModel.HSSFSheet;
                    //添加表头
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        // Row 0 is created once, on the first column. Later columns add cells to
                        // that same row.
                        if (sheet.GetRow(0) == null)
                        {
                            sheet.CreateRow(0);
                        }
                        sheet.GetRow(0).CreateCell(i).SetCellValue(table.Columns[i].ColumnName);
                        // Each header cell gets its own new style and bold font, so the number of
                        // styles in the workbook grows with the column count.
                        var fontStyle = book.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                        var font = book.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                        font.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                        fontStyle.SetFont(font);
                        sheet.GetRow(0).GetCell(i).CellStyle = fontStyle;
                        // Column width is in 1/256ths of a character. 6400 gives about 25
                        // characters per column.
                        sheet.SetColumnWidth(i, 6400);
                    }
                    //添加表内容
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        // Data starts on sheet row 1 because row 0 holds the header. Table row i
                        // goes to sheet row i + 1.
                        int index = i + 1;
                        for (int j = 0; j < table.Columns.Count; j++)
                        {
                            if (sheet.GetRow(index) == null)
                            {
                                sheet.CreateRow(index);
                            }
                            // Every value is written as text through ToString(). Numbers and dates
                            // arrive in Excel as strings, and DBNull becomes an empty cell text.
                            sheet.GetRow(index).CreateCell(j).SetCellValue(table.Rows[i][j].ToString());
                        }
                    }
                }

                // The file is only opened after the whole workbook is built in memory. A failure
                // while filling sheets therefore leaves no partial file, only the empty GUID
                // folder.
                var stream = new FileStream(outFileName, FileMode.Create);
                book.Write(stream);
                stream.Close();

                //返回下载用URL
                StatusCode = "0000";
                ErrMsg = "";
                // The returned link is the path relative to the download root with forward
                // slashes, for example
                // "/BufFile/OutFiles/DownLoadFiles/ExportExcel/<guid>/<name>.xls".
                return (urlPath + @"\" + fileName + ".xls").Replace(@"\", "/");
            }
            catch (Exception)
            {
                if (StatusCode.Equals("0001"))
                {
                    ErrMsg = "导出失败";
                }

                // On any failure the URL is empty. Callers detect failure through ErrMsg, which is
                // never empty on this path.
                return "";
            }
        }

        #endregion

        #region 实现
        /// <summary>
        /// 根据输入的表册号查询【当前】表册中的用户信息。
        /// </summary>
        /// <param name="waterMeterGroupName">输入的表册号。</param>
        public QueryAllResult QueryAll(string waterMeterGroupName)
        {
            // The result starts as a failure. Every early return below leaves success false with a
            // message, and only the end of the method sets it true.
            var result = new QueryAllResult();
            result.data = new UserAndGroupResult();
            result.success = false;
            WebOperationContext.Current.OutgoingResponse.SetFormat(WebMessageFormat.Json);

            //传入参数检查
            if (string.IsNullOrWhiteSpace(waterMeterGroupName))
            {
                result.msg = "传入的表册号无效。";
                return result;
            }

            string gisConnectString;
            // Connection and the three class names are required, and a missing one ends the
            // request. The key and field settings further down are optional and fall back to the
            // static defaults.
            if (!GetConfigString("Connection", out gisConnectString) || string.IsNullOrEmpty(gisConnectString))
            {
                result.msg = "没有获取到服务配置项：Connection。";
                return result;
            }

            string gisUserSFCls;
            if (!GetConfigString("UserSFCls", out gisUserSFCls) || string.IsNullOrEmpty(gisUserSFCls))
            {
                result.msg = "没有获取到服务配置项：UserSFCls。";
                return result;
            }

            string gisGroupSFCls;
            if (!GetConfigString("GroupSFCls", out gisGroupSFCls) || string.IsNullOrEmpty(gisGroupSFCls))
            {
                result.msg = "没有获取到服务配置项：GroupSFCls。";
                return result;
            }

            string gisUserOCls;
            if (!GetConfigString("UserOCls", out gisUserOCls) || string.IsNullOrEmpty(gisUserOCls))
            {
                result.msg = "没有获取到服务配置项：UserOCls。";
                return result;
            }

            string userKey;
            if (!GetConfigString("UserKey", out userKey) || string.IsNullOrEmpty(userKey))
            {
                userKey = defaultUserKey;
            }

            string userForeignKey;
            if (!GetConfigString("UserForeignKey", out userForeignKey) || string.IsNullOrEmpty(userForeignKey))
            {
                userForeignKey = defaultUserForeignKey;
            }

            string userAuxForeighKey;
            if (!GetConfigString("UserAuxForeignKey", out userAuxForeighKey) || string.IsNullOrEmpty(userAuxForeighKey))
            {
                userAuxForeighKey = defaultUserAuxForeignKey;
            }

            string userFields;
            if (!GetConfigString("UserFields", out userFields) || string.IsNullOrEmpty(userFields))
            {
                userFields = defaultUserFields;
            }

            string groupFields;
            if (!GetConfigString("GroupFields", out groupFields) || string.IsNullOrEmpty(groupFields))
            {
                groupFields = defaultGroupFields;
            }

            string auxUserFields;
            if (!GetConfigString("AuxUserFields", out auxUserFields) || string.IsNullOrEmpty(auxUserFields))
            {
                auxUserFields = defaultAuxUserFields;
            }

            //查询并返回
            using (SqlConnection conn = new SqlConnection(gisConnectString))
            {
                var dt1 = new DataTable();
                var dt2 = new DataTable();
                try
                {
                    conn.Open();
                }
                catch
                {
                    result.msg = "连接 GIS 数据库失败。";
                    return result;
                }

                string gisSchemaName;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    // The GIS catalogue tables can live under any schema. The schema that owns
                    // MPDB_FCLS is looked up and used to qualify the catalogue queries below.
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                    gisSchemaName = cmd.ExecuteScalar().ToString();
                }

                string gisUserTableID;
                string gisGroupTableID;
                string gisUserTateTableID;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters.AddWithValue("@name", gisUserSFCls);
                        // ExecuteScalar returns null when no class has this name. ToString() then
                        // throws, and the catch reports it as a missing configured table.
                        gisUserTableID = cmd.ExecuteScalar().ToString();

                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        // The same parameter is reused with a new value, so the command keeps a
                        // single @name.
                        cmd.Parameters["@name"].Value = gisGroupSFCls;
                        gisGroupTableID = cmd.ExecuteScalar().ToString();

                        // The third name is looked up in MPDB_OCLS rather than MPDB_FCLS, so its
                        // id comes from a different catalogue than the two feature ids.
                        cmd.CommandText = $"select OCLSID from [{gisSchemaName}].[MPDB_OCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisUserOCls;
                        gisUserTateTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：UserSFCls/GroupSFCls/UserOCls。";
                        return result;
                    }
                }

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    var userFieldArray = userFields.Split(',');
                    var userFieldQueryStr = "";
                    foreach (var f in userFieldArray)
                    {
                        // Each configured field is trimmed and prefixed with the attribute-table
                        // alias. For example, "户名, 抄表号" becomes ", ma.户名, ma.抄表号". The fields are
                        // spliced into the SQL as they are, so they must be valid column names.
                        userFieldQueryStr += ", ma." + f.Trim();
                    }
                    // Rows count as users of the book when their key starts with the book number
                    // and their connection-point column is blank or null. LIKE matches by prefix,
                    // so book "A1" also picks up keys starting "A12". Any % or _ in the input acts
                    // as a wildcard.
                    cmd.CommandText = $"select mf.XMIN x, mf.YMIN y, ma.OID {userFieldQueryStr} from MF{gisUserTableID} mf, " +
                        $"MA{gisUserTableID} ma where mf.FID = ma.OID and ma.{userKey} like @groupName + '%' and " +
                        $"(rtrim(ltrim(ma.{userForeignKey})) = '' or ma.{userForeignKey} is null)";
                    cmd.Parameters.AddWithValue("@groupName", waterMeterGroupName);

                    using (var adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(dt1);
                    }
                }

                result.data.userFields = new List<string>();
                // Columns 0–2 are x, y and OID. Only the configured fields from index 3 onwards
                // are reported as attribute names.
                for (int i = 3; i < dt1.Columns.Count; i++)
                {
                    result.data.userFields.Add(dt1.Columns[i].ColumnName);
                }

                result.data.users = new List<UserRow>();
                foreach (DataRow dr in dt1.Rows)
                {
                    var r = new UserRow();
                    // These are unboxing casts. They need XMIN/YMIN to be float and OID to be
                    // bigint exactly; a different column type throws InvalidCastException.
                    r.x = (double)dr[0];
                    r.y = (double)dr[1];
                    r.oid = (long)dr[2];
                    r.attributes = new List<string>();
                    for (int i = 3; i < dr.ItemArray.Length; i++)
                    {
                        r.attributes.Add(dr[i].ToString());
                    }
                    result.data.users.Add(r);
                }

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    var groupFieldArray = groupFields.Split(',');
                    var groupFieldQueryStr = "";
                    foreach (var f in groupFieldArray)
                    {
                        groupFieldQueryStr += ", ma." + f.Trim();
                    }
                    // Connection points of the book are rows whose connection-point column is
                    // filled. They are inner-joined to the users hanging off each point and
                    // counted per point, so a point with no hanging users does not appear at all.
                    // groupFields is used without the alias in the outer select and the group by,
                    // because the subquery exposes them by bare name.
                    cmd.CommandText = $"select x, y, OID, COUNT(auxOID) 下挂用户数, {groupFields} from " +
                        $"(select mf.XMIN x, mf.YMIN y, ma.OID {groupFieldQueryStr}, aux.OID auxOID from " +
                        $"MF{gisGroupTableID} mf, MA{gisGroupTableID} ma, MA{gisUserTateTableID} aux where " +
                        $"mf.FID = ma.OID and ma.{userKey} like @groupName + '%' and " +
                        $"rtrim(ltrim(ma.{userForeignKey})) <> '' and ma.{userForeignKey} is not null and " +
                        $"ma.{userForeignKey} = aux.{userAuxForeighKey}) v group by x, y, OID, {groupFields}";
                    cmd.Parameters.AddWithValue("@groupName", waterMeterGroupName);

                    using (var adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(dt2);
                    }
                }

                result.data.groupFields = new List<string>();
                // Columns 0–3 are x, y, OID and the hanging-user count, so attribute names start
                // at index 4.
                for (int i = 4; i < dt2.Columns.Count; i++)
                {
                    result.data.groupFields.Add(dt2.Columns[i].ColumnName);
                }

                result.data.groups = new List<GroupRow>();
                foreach (DataRow dr in dt2.Rows)
                {
                    var r = new GroupRow();
                    r.x = (double)dr[0];
                    r.y = (double)dr[1];
                    r.oid = (long)dr[2];
                    // COUNT returns int, so the unboxing cast matches.
                    r.userCount = (int)dr[3];
                    // The connection-point value is read by column name. The configured
                    // GroupFields must include the UserForeignKey column, or this indexer throws.
                    // The default includes it.
                    r.foreignValue = Convert.ToString(dr[userForeignKey]);
                    r.attributes = new List<string>();
                    for (int i = 4; i < dr.ItemArray.Length; i++)
                    {
                        r.attributes.Add(dr[i].ToString());
                    }
                    result.data.groups.Add(r);
                }
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 导出指定接水表册【当前】的查询结果为Excel文档并生成下载链接返回。
        /// </summary>
        /// <param name="waterMeterGroupName">输入的表册号。</param>
        public ExportResult ExportAll(string waterMeterGroupName)
        {
            var result = new ExportResult();
            result.success = false;
            WebOperationContext.Current.OutgoingResponse.SetFormat(WebMessageFormat.Json);

            //传入参数检查
            if (string.IsNullOrWhiteSpace(waterMeterGroupName))
            {
                result.msg = "传入的表册号无效。";
                return result;
            }

            string gisConnectString;
            if (!GetConfigString("Connection", out gisConnectString) || string.IsNullOrEmpty(gisConnectString))
            {
                result.msg = "没有获取到服务配置项：Connection。";
                return result;
            }

            string gisUserSFCls;
            if (!GetConfigString("UserSFCls", out gisUserSFCls) || string.IsNullOrEmpty(gisUserSFCls))
            {
                result.msg = "没有获取到服务配置项：UserSFCls。";
                return result;
            }

            string gisGroupSFCls;
            if (!GetConfigString("GroupSFCls", out gisGroupSFCls) || string.IsNullOrEmpty(gisGroupSFCls))
            {
                result.msg = "没有获取到服务配置项：GroupSFCls。";
                return result;
            }

            string gisUserOCls;
            if (!GetConfigString("UserOCls", out gisUserOCls) || string.IsNullOrEmpty(gisUserOCls))
            {
                result.msg = "没有获取到服务配置项：UserOCls。";
                return result;
            }

            string userKey;
            if (!GetConfigString("UserKey", out userKey) || string.IsNullOrEmpty(userKey))
            {
                userKey = defaultUserKey;
            }

            string userForeignKey;
            if (!GetConfigString("UserForeignKey", out userForeignKey) || string.IsNullOrEmpty(userForeignKey))
            {
                userForeignKey = defaultUserForeignKey;
            }

            string userAuxForeighKey;
            if (!GetConfigString("UserAuxForeignKey", out userAuxForeighKey) || string.IsNullOrEmpty(userAuxForeighKey))
            {
                userAuxForeighKey = defaultUserAuxForeignKey;
            }

            string userFields;
            if (!GetConfigString("UserFields", out userFields) || string.IsNullOrEmpty(userFields))
            {
                userFields = defaultUserFields;
            }

            string groupFields;
            if (!GetConfigString("GroupFields", out groupFields) || string.IsNullOrEmpty(groupFields))
            {
                groupFields = defaultGroupFields;
            }

            string auxUserFields;
            if (!GetConfigString("AuxUserFields", out auxUserFields) || string.IsNullOrEmpty(auxUserFields))
            {
                auxUserFields = defaultAuxUserFields;
            }

            //导出用户附属数据为 Excel 文档
            using (SqlConnection conn = new SqlConnection(gisConnectString))
            {
                // The table names become the sheet names, and the row count is appended after each
                // fill.
                var dt1 = new DataTable("GIS 用户");
                var dt2 = new DataTable("GIS 接水点");
                var dt3 = new DataTable("附属数据 用户");
                try
                {
                    conn.Open();
                }
                catch
                {
                    result.msg = "连接 GIS 数据库失败。";
                    return result;
                }

                string gisSchemaName;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                    gisSchemaName = cmd.ExecuteScalar().ToString();
                }

                string gisUserTableID;
                string gisGroupTableID;
                string gisUserTateTableID;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters.AddWithValue("@name", gisUserSFCls);
                        gisUserTableID = cmd.ExecuteScalar().ToString();

                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisGroupSFCls;
                        gisGroupTableID = cmd.ExecuteScalar().ToString();

                        cmd.CommandText = $"select OCLSID from [{gisSchemaName}].[MPDB_OCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisUserOCls;
                        gisUserTateTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：UserSFCls/GroupSFCls/UserOCls。";
                        return result;
                    }
                }

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    var userFieldArray = userFields.Split(',');
                    var userFieldQueryStr = "";
                    foreach (var f in userFieldArray)
                    {
                        userFieldQueryStr += ", ma." + f.Trim();
                    }
                    // Same user selection as QueryAll, but without the geometry join, so users are
                    // exported even if they have no feature record.
                    cmd.CommandText = $@"
                        select ma.OID {userFieldQueryStr} from MA{gisUserTableID} ma
                        where ma.{userKey} like @groupName + '%' and (rtrim(ltrim(ma.{userForeignKey})) = '' or ma.{userForeignKey} is null)";
                    cmd.Parameters.AddWithValue("@groupName", waterMeterGroupName);

                    using (var adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(dt1);
                        // Appending the count after Fill makes the sheet name show how many rows
                        // were exported, for example "GIS 用户 (12)".
                        dt1.TableName += $" ({dt1.Rows.Count})"; //表名添加记录总数供导出为 Excel 文件时使用
                    }
                }

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    var groupFieldArray = groupFields.Split(',');
                    var groupFieldQueryStr = "";
                    foreach (var f in groupFieldArray)
                    {
                        groupFieldQueryStr += ", ma." + f.Trim();
                    }
                    // Same connection-point grouping as QueryAll without coordinates. Points with
                    // no hanging users are left out by the inner join.
                    cmd.CommandText = $@"
                        select OID, COUNT(auxOID) 下挂用户数, {groupFields}
                        from (select ma.OID {groupFieldQueryStr}, aux.OID auxOID
                            from MA{gisGroupTableID} ma, MA{gisUserTateTableID} aux
                            where ma.{userKey} like @groupName + '%' and rtrim(ltrim(ma.{userForeignKey})) <> ''
                            and ma.{userForeignKey} is not null and ma.{userForeignKey} = aux.{userAuxForeighKey}) v
                        group by OID, {groupFields}";
                    cmd.Parameters.AddWithValue("@groupName", waterMeterGroupName);

                    using (var adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(dt2);
                        dt2.TableName += $" ({dt2.Rows.Count})"; //表名添加记录总数供导出为 Excel 文件时使用
                    }
                }

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    var auxUserFieldArray = auxUserFields.Split(',');
                    var auxUserFieldQueryStr = "";
                    foreach (var f in auxUserFieldArray)
                    {
                        auxUserFieldQueryStr += ", ma." + f.Trim();
                    }
                    // Lists the hanging users of every connection point in the book. It still
                    // joins the geometry table, so points without a feature record contribute no
                    // users here, unlike the second sheet.
                    cmd.CommandText = $@"
                        select aux.OID {auxUserFieldQueryStr}
                            from MF{gisGroupTableID} mf, MA{gisGroupTableID} ma, MA{gisUserTateTableID} aux
                            where mf.FID = ma.OID and ma.{userKey} like @groupName + '%' and rtrim(ltrim(ma.{userForeignKey})) <> ''
                            and ma.{userForeignKey} is not null and ma.{userForeignKey} = aux.{userAuxForeighKey}";
                    cmd.Parameters.AddWithValue("@groupName", waterMeterGroupName);

                    using (var adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(dt3);
                        dt3.TableName += $" ({dt3.Rows.Count})"; //表名添加记录总数供导出为 Excel 文件时使用
                    }
                }

                var ds = new DataSet();
                ds.Tables.Add(dt1);
                ds.Tables.Add(dt2);
                ds.Tables.Add(dt3);

                // DateTime.Now.ToString() follows the server culture. Slashes and colons are
                // replaced because they are not allowed in file names. Spaces and other characters
                // pass through unchanged.
                var fileName = $"表册-{waterMeterGroupName}-查询结果-{DateTime.Now.ToString().Replace('/', '-').Replace(':', '-')}";
                string StatusCode;
                string ErrMsg;
                result.file = WaterMeterQueryREST.Export2Excel(ds, fileName, out StatusCode, out ErrMsg);
                // success is set first and then cleared when the exporter reported a message. This
                // relies on ErrMsg being empty exactly when the export worked.
                result.success = true;
                if (!ErrMsg.Equals(""))
                {
                    result.success = false;
                    result.msg = ErrMsg;
                    return result;
                }
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 根据输入的接水点编号，查询下挂的用户。
        /// </summary>
        /// <param name="groupName">输入的接水点编号。</param>
        public QueryAuxUserResult QueryAux(string groupName)
        {
            var result = new QueryAuxUserResult();
            result.data = new AuxUserResult();
            result.success = false;
            WebOperationContext.Current.OutgoingResponse.SetFormat(WebMessageFormat.Json);

            string gisConnectString;
            if (!GetConfigString("Connection", out gisConnectString) || string.IsNullOrEmpty(gisConnectString))
            {
                result.msg = "没有获取到服务配置项：Connection。";
                return result;
            }

            string gisUserSFCls;
            if (!GetConfigString("UserSFCls", out gisUserSFCls) || string.IsNullOrEmpty(gisUserSFCls))
            {
                result.msg = "没有获取到服务配置项：UserSFCls。";
                return result;
            }

            string gisGroupSFCls;
            if (!GetConfigString("GroupSFCls", out gisGroupSFCls) || string.IsNullOrEmpty(gisGroupSFCls))
            {
                result.msg = "没有获取到服务配置项：GroupSFCls。";
                return result;
            }

            string gisUserOCls;
            if (!GetConfigString("UserOCls", out gisUserOCls) || string.IsNullOrEmpty(gisUserOCls))
            {
                result.msg = "没有获取到服务配置项：UserOCls。";
                return result;
            }

            string userKey;
            if (!GetConfigString("UserKey", out userKey) || string.IsNullOrEmpty(userKey))
            {
                userKey = defaultUserKey;
            }

            string userForeignKey;
            if (!GetConfigString("UserForeignKey", out userForeignKey) || string.IsNullOrEmpty(userForeignKey))
            {
                userForeignKey = defaultUserForeignKey;
            }

            string userAuxForeighKey;
            if (!GetConfigString("UserAuxForeignKey", out userAuxForeighKey) || string.IsNullOrEmpty(userAuxForeighKey))
            {
                userAuxForeighKey = defaultUserAuxForeignKey;
            }

            string userFields;
            if (!GetConfigString("UserFields", out userFields) || string.IsNullOrEmpty(userFields))
            {
                userFields = defaultUserFields;
            }

            string groupFields;
            if (!GetConfigString("GroupFields", out groupFields) || string.IsNullOrEmpty(groupFields))
            {
                groupFields = defaultGroupFields;
            }

            string auxUserFields;
            if (!GetConfigString("AuxUserFields", out auxUserFields) || string.IsNullOrEmpty(auxUserFields))
            {
                auxUserFields = defaultAuxUserFields;
            }

            //查询并返回
            using (SqlConnection conn = new SqlConnection(gisConnectString))
            {
                var dt = new DataTable();
                try
                {
                    conn.Open();
                }
                catch
                {
                    result.msg = "连接 GIS 数据库失败。";
                    return result;
                }

                string gisSchemaName;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                    gisSchemaName = cmd.ExecuteScalar().ToString();
                }

                string gisUserTableID;
                string gisGroupTableID;
                string gisUserTateTableID;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters.AddWithValue("@name", gisUserSFCls);
                        gisUserTableID = cmd.ExecuteScalar().ToString();

                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisGroupSFCls;
                        gisGroupTableID = cmd.ExecuteScalar().ToString();

                        cmd.CommandText = $"select OCLSID from [{gisSchemaName}].[MPDB_OCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisUserOCls;
                        gisUserTateTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：UserSFCls/GroupSFCls/UserOCls。";
                        return result;
                    }
                }

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    // Selects the hanging users of one connection point by exact match. The
                    // configured AuxUserFields are spliced unprefixed after OID.
                    cmd.CommandText = $"select OID, {auxUserFields} from MA{gisUserTateTableID} aux where aux.{userAuxForeighKey}=@groupName";
                    // A null point number is sent as an empty string, so it only matches rows
                    // whose connection-point column is empty.
                    cmd.Parameters.AddWithValue("@groupName", groupName ?? "");

                    using (var adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(dt);
                    }
                }

                result.data.auxUserFields = new List<string>();
                // Column 0 is OID, and attribute names start at index 1.
                for (int i = 1; i < dt.Columns.Count; i++)
                {
                    result.data.auxUserFields.Add(dt.Columns[i].ColumnName);
                }

                result.data.auxUsers = new List<AuxUserRow>();
                foreach (DataRow dr in dt.Rows)
                {
                    var r = new AuxUserRow();
                    // Unboxing cast: OID must be bigint.
                    r.oid = (long)dr[0];
                    r.attributes = new List<string>();
                    for (int i = 1; i < dr.ItemArray.Length; i++)
                    {
                        r.attributes.Add(dr[i].ToString());
                    }
                    result.data.auxUsers.Add(r);
                }
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 导出指定接水点下挂用户的查询结果，生成Excel文档并返回下载链接。
        /// </summary>
        /// <param name="groupName">输入的接水点编号。</param>
        public ExportResult ExportAux(string groupName)
        {
            var result = new ExportResult();
            result.success = false;
            WebOperationContext.Current.OutgoingResponse.SetFormat(WebMessageFormat.Json);

            string gisConnectString;
            if (!GetConfigString("Connection", out gisConnectString) || string.IsNullOrEmpty(gisConnectString))
            {
                result.msg = "没有获取到服务配置项：Connection。";
                return result;
            }

            string gisUserSFCls;
            if (!GetConfigString("UserSFCls", out gisUserSFCls) || string.IsNullOrEmpty(gisUserSFCls))
            {
                result.msg = "没有获取到服务配置项：UserSFCls。";
                return result;
            }

            string gisGroupSFCls;
            if (!GetConfigString("GroupSFCls", out gisGroupSFCls) || string.IsNullOrEmpty(gisGroupSFCls))
            {
                result.msg = "没有获取到服务配置项：GroupSFCls。";
                return result;
            }

            string gisUserOCls;
            if (!GetConfigString("UserOCls", out gisUserOCls) || string.IsNullOrEmpty(gisUserOCls))
            {
                result.msg = "没有获取到服务配置项：UserOCls。";
                return result;
            }

            string userKey;
            if (!GetConfigString("UserKey", out userKey) || string.IsNullOrEmpty(userKey))
            {
                userKey = defaultUserKey;
            }

            string userForeignKey;
            if (!GetConfigString("UserForeignKey", out userForeignKey) || string.IsNullOrEmpty(userForeignKey))
            {
                userForeignKey = defaultUserForeignKey;
            }

            string userAuxForeighKey;
            if (!GetConfigString("UserAuxForeignKey", out userAuxForeighKey) || string.IsNullOrEmpty(userAuxForeighKey))
            {
                userAuxForeighKey = defaultUserAuxForeignKey;
            }

            string userFields;
            if (!GetConfigString("UserFields", out userFields) || string.IsNullOrEmpty(userFields))
            {
                userFields = defaultUserFields;
            }

            string groupFields;
            if (!GetConfigString("GroupFields", out groupFields) || string.IsNullOrEmpty(groupFields))
            {
                groupFields = defaultGroupFields;
            }

            string auxUserFields;
            if (!GetConfigString("AuxUserFields", out auxUserFields) || string.IsNullOrEmpty(auxUserFields))
            {
                auxUserFields = defaultAuxUserFields;
            }

            //查询并返回
            using (SqlConnection conn = new SqlConnection(gisConnectString))
            {
                var dt = new DataTable();
                try
                {
                    conn.Open();
                }
                catch
                {
                    result.msg = "连接 GIS 数据库失败。";
                    return result;
                }

                string gisSchemaName;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                    gisSchemaName = cmd.ExecuteScalar().ToString();
                }

                string gisUserTableID;
                string gisGroupTableID;
                string gisUserTateTableID;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters.AddWithValue("@name", gisUserSFCls);
                        gisUserTableID = cmd.ExecuteScalar().ToString();

                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisGroupSFCls;
                        gisGroupTableID = cmd.ExecuteScalar().ToString();

                        cmd.CommandText = $"select OCLSID from [{gisSchemaName}].[MPDB_OCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisUserOCls;
                        gisUserTateTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：UserSFCls/GroupSFCls/UserOCls。";
                        return result;
                    }
                }

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = $"select OID, {auxUserFields} from MA{gisUserTateTableID} aux where " +
                                      $"aux.{userAuxForeighKey}=@groupName";
                    cmd.Parameters.AddWithValue("@groupName", groupName ?? "");

                    using (var adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(dt);
                    }
                }

                var fileName = $"接水点-{groupName}-下挂用户 {DateTime.Now.ToString().Replace('/', '-').Replace(':', '-')}";
                string StatusCode;
                string ErrMsg;
                // This export goes through CitySupport.ExportOper rather than the local
                // Export2Excel. Success is judged the same way, by an empty ErrMsg.
                result.file = CitySupport.ExportOper.Export2Excel(dt, fileName, out StatusCode, out ErrMsg);
                result.success = true;
                if (!ErrMsg.Equals(""))
                {
                    result.success = false;
                    result.msg = ErrMsg;
                    return result;
                }
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 根据输入的用户号，查询用户、上小用户（根据用户号或接水点匹配）。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        public QueryMeterResult QueryMeter(string meterId)
        {
            var result = new QueryMeterResult();
            result.data = new MeterResult();
            result.success = false;
            WebOperationContext.Current.OutgoingResponse.SetFormat(WebMessageFormat.Json);

            string gisConnectString;
            if (!GetConfigString("Connection", out gisConnectString) || string.IsNullOrEmpty(gisConnectString))
            {
                result.msg = "没有获取到服务配置项：Connection。";
                return result;
            }

            string gisGroupSFCls;
            if (!GetConfigString("GroupSFCls", out gisGroupSFCls) || string.IsNullOrEmpty(gisGroupSFCls))
            {
                result.msg = "没有获取到服务配置项：GroupSFCls。";
                return result;
            }

            string meterKey;
            if (!GetConfigString("MeterKey", out meterKey) || string.IsNullOrEmpty(meterKey))
            {
                meterKey = "用户号";
            }

            string meterParentKey;
            if (!GetConfigString("MeterParentKey", out meterParentKey) || string.IsNullOrEmpty(meterParentKey))
            {
                meterParentKey = "上一级用户号";
            }

            string meterFields;
            if (!GetConfigString("MeterFields", out meterFields) || string.IsNullOrEmpty(meterFields))
            {
                meterFields = "户名,用户号,装表位置";
            }

            //查询并返回
            using (SqlConnection conn = new SqlConnection(gisConnectString))
            {
                var dt = new DataTable();
                try
                {
                    conn.Open();
                }
                catch
                {
                    result.msg = "连接 GIS 数据库失败。";
                    return result;
                }

                string gisSchemaName;
                string gisMeterTableID;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                    gisSchemaName = cmd.ExecuteScalar().ToString();
                }
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters.AddWithValue("@name", gisGroupSFCls);
                        gisMeterTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：GroupSFCls。";
                        return result;
                    }
                }
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    // The first six columns are fixed aliases (id, x, y, OID, parent id, name),
                    // followed by the configured MeterFields. The reading loop below depends on
                    // this order. The table and key names used here are fixed in the SQL.
                    cmd.CommandText = $"select 用户号 _MeterID_, f.XMIN, f.YMIN, a.OID, 上一级用户号 _ParentID_, 户名 _MeterName_, {meterFields} " +
                                      $"from mf{gisMeterTableID} f, ma{gisMeterTableID} a where f.FID = a.OID and a.用户号 = @meterId";
                    // A null meter id becomes an empty string, which matches only meters with an
                    // empty user number.
                    cmd.Parameters.AddWithValue("@meterId", meterId ?? "");

                    using (var adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(dt);
                    }
                }

                result.data.fields = new List<string>();
                // Attribute names start after the six fixed columns.
                for (int i = 6; i < dt.Columns.Count; i++)
                {
                    result.data.fields.Add(dt.Columns[i].ColumnName);
                }

                result.data.meters = new List<MeterRow>();
                foreach (DataRow dr in dt.Rows)
                {
                    var r = new MeterRow();
                    // Convert is used here instead of casts, so numeric columns of any width are
                    // accepted. A DBNull in a numeric column still throws.
                    r.id = Convert.ToString(dr[0]);
                    r.x = Convert.ToDouble(dr[1]);
                    r.y = Convert.ToDouble(dr[2]);
                    r.oid = Convert.ToInt64(dr[3]);
                    r.parentId = Convert.ToString(dr[4]);
                    r.name = Convert.ToString(dr[5]);
                    r.attributes = new List<string>();
                    for (int i = 6; i < dr.ItemArray.Length; i++)
                    {
                        r.attributes.Add(dr[i].ToString());
                    }
                    result.data.meters.Add(r);
                }
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 根据输入的用户号，查询用户、上小用户（只根据用户号匹配）。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        public QueryMeterResult QueryMeter2(string meterId)
        {
            var result = new QueryMeterResult();
            result.data = new MeterResult();
            result.success = false;
            WebOperationContext.Current.OutgoingResponse.SetFormat(WebMessageFormat.Json);

            string gisConnectString;
            if (!GetConfigString("Connection", out gisConnectString) || string.IsNullOrEmpty(gisConnectString))
            {
                result.msg = "没有获取到服务配置项：Connection。";
                return result;
            }

            string gisGroupSFCls;
            if (!GetConfigString("GroupSFCls", out gisGroupSFCls) || string.IsNullOrEmpty(gisGroupSFCls))
            {
                result.msg = "没有获取到服务配置项：GroupSFCls。";
                return result;
            }

            string gisHighLevelSFCls;
            if (!GetConfigString("HighLevelSFCls", out gisHighLevelSFCls) || string.IsNullOrEmpty(gisHighLevelSFCls))
            {
                result.msg = "没有获取到服务配置项：HighLevelSFCls。";
                return result;
            }

            string gisUserOCls;
            if (!GetConfigString("UserOCls", out gisUserOCls) || string.IsNullOrEmpty(gisUserOCls))
            {
                result.msg = "没有获取到服务配置项：UserOCls。";
                return result;
            }

            string meterKey;
            if (!GetConfigString("MeterKey", out meterKey) || string.IsNullOrEmpty(meterKey))
            {
                meterKey = "用户号";
            }

            string meterParentKey;
            if (!GetConfigString("MeterParentKey", out meterParentKey) || string.IsNullOrEmpty(meterParentKey))
            {
                meterParentKey = "上一级用户号";
            }

            string meterFields;
            if (!GetConfigString("MeterFields", out meterFields) || string.IsNullOrEmpty(meterFields))
            {
                meterFields = "用户号,上一级用户号,接水点编号";
            }

            //查询并返回
            using (SqlConnection conn = new SqlConnection(gisConnectString))
            {
                var dt = new DataTable();
                try
                {
                    conn.Open();
                }
                catch
                {
                    result.msg = "连接 GIS 数据库失败。";
                    return result;
                }

                string gisSchemaName;
                string gisOCLS;
                string gisUserTableID;
                string gisHighLevelTableID;
                string gisUserOCLSID;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                    gisSchemaName = cmd.ExecuteScalar().ToString();
                    // MPDB_OCLS can sit under a different schema from MPDB_FCLS, so its owner is
                    // looked up separately.
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_OCLS' and o.schema_id = s.schema_id";
                    gisOCLS = cmd.ExecuteScalar().ToString();
                }
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters.AddWithValue("@name", gisGroupSFCls);
                        gisUserTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：GroupSFCls。";
                        return result;
                    }
                    // Each class lookup has its own try, so the message names exactly which
                    // configured class is missing.
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisHighLevelSFCls;
                        gisHighLevelTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：HighLevelSFCls。";
                        return result;
                    }
                    try
                    {
                        cmd.CommandText = $"select OCLSID from [{gisOCLS}].[MPDB_OCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisUserOCls;
                        gisUserOCLSID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：UserOCls。";
                        return result;
                    }
                }

                try
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        cmd.Connection = conn;
                        // The meter is looked up in three places. The first two are the two
                        // feature classes, which have their own coordinates. The third is the
                        // object class, which has no geometry. For the third, coordinates are
                        // taken from whichever feature in either feature class shares its
                        // connection-point number; the left join keeps the row even when no such
                        // feature exists. union removes rows that come out identical. The three
                        // branches must produce the same number of columns, so MeterFields has to
                        // resolve in all three tables. nolock reads without waiting on writers and
                        // may see uncommitted rows.
                        cmd.CommandText = $@"
                        select 用户号 _MeterID_, XMIN, YMIN, OID, 上一级用户号 _ParentID_, 户名 _MeterName_, {meterFields} 
                            from mf{gisUserTableID} f with (nolock), ma{gisUserTableID} a with (nolock) where f.FID = a.OID and a.用户号 = @meterId
                        union
                        select 用户号 _MeterID_, XMIN, YMIN, OID, 上一级用户号 _ParentID_, 户名 _MeterName_, {meterFields} 
                            from mf{gisHighLevelTableID} f with (nolock), ma{gisHighLevelTableID} a with (nolock) where f.FID = a.OID and a.用户号 = @meterId
                        union
                        select 用户号 _MeterID_,XMIN,YMIN,OID,上一级用户号 _ParentID_,户名 _MeterName_,{meterFields} 
                            from ma{gisUserOCLSID} x with (nolock) left join (select XMIN,YMIN,接水点编号 BH from MA{gisUserTableID} with (nolock),MF{gisUserTableID} with (nolock) where OID=FID
                        union
                        select XMIN,YMIN,接水点编号 BH from MA{gisHighLevelTableID} with (nolock),MF{gisHighLevelTableID} with (nolock) where OID=FID) y on x.接水点编号=y.BH where 用户号=@meterId";
                        cmd.Parameters.AddWithValue("@meterId", meterId ?? "");

                        using (var adapter = new SqlDataAdapter(cmd))
                        {
                            adapter.Fill(dt);
                        }
                    }
                }
                catch (Exception ex)
                {
                    result.success = false;
                    // Errors from the union query are returned as the raw database message instead
                    // of a fixed text.
                    result.msg = ex.Message;
                    return result;
                }

                result.data.fields = new List<string>();
                for (int i = 6; i < dt.Columns.Count; i++)
                {
                    result.data.fields.Add(dt.Columns[i].ColumnName);
                }

                result.data.meters = new List<MeterRow>();
                foreach (DataRow dr in dt.Rows)
                {
                    var r = new MeterRow();
                    r.id = Convert.ToString(dr[0]);
                    r.x = Convert.ToDouble(dr[1]);
                    r.y = Convert.ToDouble(dr[2]);
                    r.oid = Convert.ToInt64(dr[3]);
                    r.parentId = Convert.ToString(dr[4]);
                    r.name = Convert.ToString(dr[5]);
                    r.attributes = new List<string>();
                    for (int i = 6; i < dr.ItemArray.Length; i++)
                    {
                        r.attributes.Add(dr[i].ToString());
                    }
                    result.data.meters.Add(r);
                }
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 按用户号查询当前选中用户的信息并输出为Excel返回到客户端。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        public ExportResult ExportMeter(string meterId)
        {
            var result = new ExportResult();
            result.success = false;
            WebOperationContext.Current.OutgoingResponse.SetFormat(WebMessageFormat.Json);

            string gisConnectString;
            if (!GetConfigString("Connection", out gisConnectString) || string.IsNullOrEmpty(gisConnectString))
            {
                result.msg = "没有获取到服务配置项：Connection。";
                return result;
            }

            string gisGroupSFCls;
            if (!GetConfigString("GroupSFCls", out gisGroupSFCls) || string.IsNullOrEmpty(gisGroupSFCls))
            {
                result.msg = "没有获取到服务配置项：GroupSFCls。";
                return result;
            }

            string meterKey;
            if (!GetConfigString("MeterKey", out meterKey) || string.IsNullOrEmpty(meterKey))
            {
                meterKey = "用户号";
            }

            string meterParentKey;
            if (!GetConfigString("MeterParentKey", out meterParentKey) || string.IsNullOrEmpty(meterParentKey))
            {
                meterParentKey = "上一级用户号";
            }

            string meterFields;
            if (!GetConfigString("MeterFields", out meterFields) || string.IsNullOrEmpty(meterFields))
            {
                meterFields = "户名,用户号,装表位置";
            }

            //导出用户附属数据为 Excel 文档
            using (SqlConnection conn = new SqlConnection(gisConnectString))
            {
                var dt = new DataTable();
                try
                {
                    conn.Open();
                }
                catch
                {
                    result.msg = "连接 GIS 数据库失败。";
                    return result;
                }

                string gisSchemaName;
                string gisMeterTableID;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                    gisSchemaName = cmd.ExecuteScalar().ToString();
                }
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters.AddWithValue("@name", gisGroupSFCls);
                        gisMeterTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：GroupSFCls。";
                        return result;
                    }
                }
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = $@"
                        select OID, {meterFields} from ma{gisMeterTableID} where 用户号 = @meterId";
                    cmd.Parameters.AddWithValue("@meterId", meterId ?? "");

                    using (var adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(dt);
                    }
                }

                var fileName = $"考核表-{meterId}-查询结果-{DateTime.Now.ToString().Replace('/', '-').Replace(':', '-')}";
                string StatusCode;
                string ErrMsg;
                result.file = CitySupport.ExportOper.Export2Excel(dt, fileName, out StatusCode, out ErrMsg);
                result.success = true;
                if (!ErrMsg.Equals(""))
                {
                    result.success = false;
                    result.msg = ErrMsg;
                    return result;
                }
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 根据输入的用户号，查询它下面的考核表点。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        public QueryMeterResult QuerySubMeter(string meterId)
        {
            var result = new QueryMeterResult();
            result.data = new MeterResult();
            result.success = false;
            WebOperationContext.Current.OutgoingResponse.SetFormat(WebMessageFormat.Json);

            string gisConnectString;
            if (!GetConfigString("Connection", out gisConnectString) || string.IsNullOrEmpty(gisConnectString))
            {
                result.msg = "没有获取到服务配置项：Connection。";
                return result;
            }

            string gisGroupSFCls;
            if (!GetConfigString("GroupSFCls", out gisGroupSFCls) || string.IsNullOrEmpty(gisGroupSFCls))
            {
                result.msg = "没有获取到服务配置项：GroupSFCls。";
                return result;
            }

            string meterKey;
            if (!GetConfigString("MeterKey", out meterKey) || string.IsNullOrEmpty(meterKey))
            {
                meterKey = "用户号";
            }

            string meterParentKey;
            if (!GetConfigString("MeterParentKey", out meterParentKey) || string.IsNullOrEmpty(meterParentKey))
            {
                meterParentKey = "上一级用户号";
            }

            string meterFields;
            if (!GetConfigString("MeterFields", out meterFields) || string.IsNullOrEmpty(meterFields))
            {
                meterFields = "户名,用户号,装表位置";
            }

            //查询并返回
            using (SqlConnection conn = new SqlConnection(gisConnectString))
            {
                var dt = new DataTable();
                try
                {
                    conn.Open();
                }
                catch
                {
                    result.msg = "连接 GIS 数据库失败。";
                    return result;
                }

                string gisSchemaName;
                string gisMeterTableID;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                    gisSchemaName = cmd.ExecuteScalar().ToString();
                }
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters.AddWithValue("@name", gisGroupSFCls);
                        gisMeterTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：GroupSFCls。";
                        return result;
                    }
                }
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    // Children are the rows whose parent number equals the given id. Column order
                    // is id, x, y, FID, then MeterFields.
                    cmd.CommandText = $"select 用户号 _MeterID_, f.XMIN, f.YMIN, f.FID, {meterFields} from mf{gisMeterTableID} f, ma{gisMeterTableID} a where f.FID = a.OID and 上一级用户号 = @meterId";
                    cmd.Parameters.AddWithValue("@meterId", meterId ?? "");

                    using (var adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(dt);
                    }
                }

                result.data.fields = new List<string>();
                // Attribute names start after the four fixed columns.
                for (int i = 4; i < dt.Columns.Count; i++)
                {
                    result.data.fields.Add(dt.Columns[i].ColumnName);
                }

                result.data.meters = new List<MeterRow>();
                foreach (DataRow dr in dt.Rows)
                {
                    var r = new MeterRow();
                    r.id = Convert.ToString(dr[0]);
                    r.x = Convert.ToDouble(dr[1]);
                    r.y = Convert.ToDouble(dr[2]);
                    r.oid = Convert.ToInt64(dr[3]);
                    r.attributes = new List<string>();
                    for (int i = 4; i < dr.ItemArray.Length; i++)
                    {
                        r.attributes.Add(dr[i].ToString());
                    }
                    result.data.meters.Add(r);
                }
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 根据输入的用户号，查询它下面的考核表点（概写于2018-7-4）。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        /// <param name="pageIndex">click.js调用此服务时总是会传此参数，默认值为0，使用不支持page参数模式的客户端时不传。</param>
        /// <param name="pageSize">click.js调用此服务时总是会传此参数，默认值为0，使用不支持page参数模式的客户端时不传。</param>
        public QueryMeterResult QuerySubMeter1(string meterId, int pageIndex, int pageSize)
        {
            var result = new QueryMeterResult();
            result.data = new MeterResult();
            result.success = false;
            WebOperationContext.Current.OutgoingResponse.SetFormat(WebMessageFormat.Json);

            string gisConnectString;
            if (!GetConfigString("Connection", out gisConnectString) || string.IsNullOrEmpty(gisConnectString))
            {
                result.msg = "没有获取到服务配置项：Connection。";
                return result;
            }

            string gisGroupSFCls;
            if (!GetConfigString("GroupSFCls", out gisGroupSFCls) || string.IsNullOrEmpty(gisGroupSFCls))
            {
                result.msg = "没有获取到服务配置项：GroupSFCls。";
                return result;
            }

            string gisHighLevelSFCls;
            if (!GetConfigString("HighLevelSFCls", out gisHighLevelSFCls) || string.IsNullOrEmpty(gisHighLevelSFCls))
            {
                result.msg = "没有获取到服务配置项：HighLevelSFCls。";
                return result;
            }

            string gisUserOCls;
            if (!GetConfigString("UserOCls", out gisUserOCls) || string.IsNullOrEmpty(gisUserOCls))
            {
                result.msg = "没有获取到服务配置项：UserOCls。";
                return result;
            }

            string meterKey;
            if (!GetConfigString("MeterKey", out meterKey) || string.IsNullOrEmpty(meterKey))
            {
                meterKey = "用户号";
            }

            string meterParentKey;
            if (!GetConfigString("MeterParentKey", out meterParentKey) || string.IsNullOrEmpty(meterParentKey))
            {
                meterParentKey = "上一级用户号";
            }

            string meterFields;
            if (!GetConfigString("MeterFields", out meterFields) || string.IsNullOrEmpty(meterFields))
            {
                meterFields = "用户号,上一级用户号,接水点编号";
            }

            //查询并返回
            using (SqlConnection conn = new SqlConnection(gisConnectString))
            {
                var dt = new DataTable();
                try
                {
                    conn.Open();
                }
                catch
                {
                    result.msg = "连接 GIS 数据库失败。";
                    return result;
                }

                string gisSchemaName;
                string gisOCLS;
                string gisUserTableID;
                string gisHighLevelTableID;
                string gisUserOCLSID;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                    gisSchemaName = cmd.ExecuteScalar().ToString();
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_OCLS' and o.schema_id = s.schema_id";
                    gisOCLS = cmd.ExecuteScalar().ToString();
                }
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters.AddWithValue("@name", gisGroupSFCls);
                        gisUserTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：GroupSFCls。";
                        return result;
                    }
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisHighLevelSFCls;
                        gisHighLevelTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：HighLevelSFCls。";
                        return result;
                    }
                    try
                    {
                        cmd.CommandText = $"select OCLSID from [{gisOCLS}].[MPDB_OCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisUserOCls;
                        gisUserOCLSID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：UserOCls。";
                        return result;
                    }
                }

                try
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        cmd.Connection = conn;
                        cmd.CommandText = $@"
                        select top {pageSize} * from(select row_number()over(order by FID)as RowNumber,* from(
                            select 用户号 _MeterID_, f.XMIN, f.YMIN, f.FID, {meterFields} 
                                from mf{gisUserTableID} f, ma{gisUserTableID} a where f.FID = a.OID and 上一级用户号 = @meterId
                            union all
                            select 用户号 _MeterID_, f.XMIN, f.YMIN, f.FID, {meterFields} 
                                from mf{gisHighLevelTableID} f, ma{gisHighLevelTableID} a where f.FID = a.OID and 上一级用户号 = @meterId
                            union all
                            select 用户号 _MeterID_,f1.XMIN,f1.YMIN,f1.FID, 用户号,上一级用户号,m3.接水点编号 from
                            (select f1.XMIN, f1.YMIN,f1.FID,a.接水点编号 from MA{gisUserTableID} a,MF{gisUserTableID} f1 
                                where f1.FID=a.OID and 上一级用户号=@meterId)f1 ,ma{gisUserOCLSID} m3 where f1.接水点编号=m3.接水点编号
                            union all
                            select 用户号 _MeterID_,f1.XMIN,f1.YMIN,f1.FID,用户号,上一级用户号,m3.接水点编号 from
                            (select f1.XMIN, f1.YMIN,f1.FID,a.接水点编号 from MA{gisHighLevelTableID} a,MF{gisHighLevelTableID} f1 
                                where f1.FID=a.OID and 上一级用户号=@meterId)f1,ma{gisUserOCLSID} m3 where f1.接水点编号=m3.接水点编号
                        )t)t1 where RowNumber> {pageSize * (pageIndex - 1)}";
                        cmd.Parameters.AddWithValue("@meterId", meterId ?? "");

                        using (var adapter = new SqlDataAdapter(cmd))
                        {
                            adapter.Fill(dt);
                        }
                    }
                }
                catch (Exception ex)
                {
                    result.success = false;
                    result.msg = ex.Message;
                    return result;
                }

                result.data.fields = new List<string>();
                // The outer select * adds RowNumber in front of the four fixed columns, so
                // attribute names start at index 5.
                for (int i = 5; i < dt.Columns.Count; i++)
                {
                    result.data.fields.Add(dt.Columns[i].ColumnName);
                }

                result.data.meters = new List<MeterRow>();
                foreach (DataRow dr in dt.Rows)
                {
                    var r = new MeterRow();
                    // RowNumber comes first: the four fixed columns are 1 to 4.
                    r.id = Convert.ToString(dr[1]);
                    r.x = Convert.ToDouble(dr[2]);
                    r.y = Convert.ToDouble(dr[3]);
                    r.oid = Convert.ToInt64(dr[4]);
                    r.attributes = new List<string>();
                    for (int i = 5; i < dr.ItemArray.Length; i++)
                    {
                        r.attributes.Add(dr[i].ToString());
                    }
                    result.data.meters.Add(r);
                }
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 根据输入的用户号，查询它下面的考核表点坐标。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        public MeterCoordinateResult QuerySubMeter2(string meterId)
        {
            var result = new MeterCoordinateResult();
            WebOperationContext.Current.OutgoingResponse.SetFormat(WebMessageFormat.Json);

            string gisConnectString;
            if (!GetConfigString("Connection", out gisConnectString) || string.IsNullOrEmpty(gisConnectString))
            {
                result.msg = "没有获取到服务配置项：Connection。";
                return result;
            }
            string gisGroupSFCls;
            if (!GetConfigString("GroupSFCls", out gisGroupSFCls) || string.IsNullOrEmpty(gisGroupSFCls))
            {
                result.msg = "没有获取到服务配置项：GroupSFCls。";
                return result;
            }
            string gisHighLevelSFCls;
            if (!GetConfigString("HighLevelSFCls", out gisHighLevelSFCls) || string.IsNullOrEmpty(gisHighLevelSFCls))
            {
                result.msg = "没有获取到服务配置项：HighLevelSFCls。";
                return result;
            }
            string gisUserOCls;
            if (!GetConfigString("UserOCls", out gisUserOCls) || string.IsNullOrEmpty(gisUserOCls))
            {
                result.msg = "没有获取到服务配置项：UserOCls。";
                return result;
            }

            string meterKey;
            if (!GetConfigString("MeterKey", out meterKey) || string.IsNullOrEmpty(meterKey))
            {
                meterKey = "用户号";
            }
            string meterParentKey;
            if (!GetConfigString("MeterParentKey", out meterParentKey) || string.IsNullOrEmpty(meterParentKey))
            {
                meterParentKey = "上一级用户号";
            }
            string meterFields;
            if (!GetConfigString("MeterFields", out meterFields) || string.IsNullOrEmpty(meterFields))
            {
                meterFields = "用户号,上一级用户号,接水点编号";
            }

            //查询并返回
            using (SqlConnection conn = new SqlConnection(gisConnectString))
            {
                try
                {
                    conn.Open();
                }
                catch
                {
                    result.msg = "连接 GIS 数据库失败。";
                    return result;
                }

                string gisSchemaName;
                string gisOCLS;
                string gisMeterTableID;
                string gisHighLevelTableID;
                string gisUserOCLSID;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                    gisSchemaName = cmd.ExecuteScalar().ToString();
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_OCLS' and o.schema_id = s.schema_id";
                    gisOCLS = cmd.ExecuteScalar().ToString();
                }
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters.AddWithValue("@name", gisGroupSFCls);
                        gisMeterTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：GroupSFCls。";
                        return result;
                    }
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisHighLevelSFCls;
                        gisHighLevelTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：HighLevelSFCls。";
                        return result;
                    }
                    try
                    {
                        cmd.CommandText = $"select OCLSID from [{gisOCLS}].[MPDB_OCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisUserOCls;
                        gisUserOCLSID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：UserOCls。";
                        return result;
                    }
                }
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    // Same four child branches as QuerySubMeter1, reduced to distinct coordinate
                    // pairs. Several meters on one point yield a single coordinate. The
                    // object-class branches again require MeterFields to have three columns.
                    cmd.CommandText = $@"select distinct XMIN,YMIN from(
                            select 用户号 _MeterID_, f.XMIN, f.YMIN, f.FID, {meterFields} 
                                from mf{gisMeterTableID} f, ma{gisMeterTableID} a where f.FID = a.OID and 上一级用户号 = @meterId
                            union all
                            select 用户号 _MeterID_, f.XMIN, f.YMIN, f.FID, {meterFields} 
                                from mf{gisHighLevelTableID} f, ma{gisHighLevelTableID} a where f.FID = a.OID and 上一级用户号 = @meterId
                            union all
                            select 用户号 _MeterID_,f1.XMIN,f1.YMIN,f1.FID, 用户号,上一级用户号,m3.接水点编号 from
                            (select f1.XMIN, f1.YMIN,f1.FID,a.接水点编号 from MA{gisMeterTableID} a,MF{gisMeterTableID} f1 
                                where f1.FID=a.OID and 上一级用户号=@meterId)f1 ,ma{gisUserOCLSID} m3 where f1.接水点编号=m3.接水点编号
                            union all
                            select 用户号 _MeterID_,f1.XMIN,f1.YMIN,f1.FID,用户号,上一级用户号,m3.接水点编号 from
                            (select f1.XMIN, f1.YMIN,f1.FID,a.接水点编号 from MA{gisHighLevelTableID} a,MF{gisHighLevelTableID} f1 
                                where f1.FID=a.OID and 上一级用户号=@meterId)f1,ma{gisUserOCLSID} m3 where f1.接水点编号=m3.接水点编号
                        )t";
                    cmd.Parameters.AddWithValue("@meterId", meterId ?? "");
                    try
                    {
                        // A reader is used because only the two coordinate columns are needed, so
                        // no DataTable is filled.
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var r = new CoordinateItem();
                                r.x = Convert.ToDouble(reader["XMIN"]);
                                r.y = Convert.ToDouble(reader["YMIN"]);
                                result.data.Add(r);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        result.success = false;
                        result.msg = ex.Message;
                        return result;
                    }
                }
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 根据输入的用户号，查询它下面的考核表点，附带它是否为末级（没有下一级的都是末级）。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        public QueryMeterResult QuerySubMeter3(string meterId)
        {
            var result = new QueryMeterResult();
            result.data = new MeterResult();
            result.success = false;
            WebOperationContext.Current.OutgoingResponse.SetFormat(WebMessageFormat.Json);

            string gisConnectString;
            if (!GetConfigString("Connection", out gisConnectString) || string.IsNullOrEmpty(gisConnectString))
            {
                result.msg = "没有获取到服务配置项：Connection。";
                return result;
            }
            string gisGroupSFCls;
            if (!GetConfigString("GroupSFCls", out gisGroupSFCls) || string.IsNullOrEmpty(gisGroupSFCls))
            {
                result.msg = "没有获取到服务配置项：GroupSFCls。";
                return result;
            }
            string gisHighLevelSFCls;
            if (!GetConfigString("HighLevelSFCls", out gisHighLevelSFCls) || string.IsNullOrEmpty(gisHighLevelSFCls))
            {
                result.msg = "没有获取到服务配置项：HighLevelSFCls。";
                return result;
            }
            string gisUserOCls;
            if (!GetConfigString("UserOCls", out gisUserOCls) || string.IsNullOrEmpty(gisUserOCls))
            {
                result.msg = "没有获取到服务配置项：UserOCls。";
                return result;
            }

            string meterKey;
            if (!GetConfigString("MeterKey", out meterKey) || string.IsNullOrEmpty(meterKey))
            {
                meterKey = "用户号";
            }
            string meterParentKey;
            if (!GetConfigString("MeterParentKey", out meterParentKey) || string.IsNullOrEmpty(meterParentKey))
            {
                meterParentKey = "上一级用户号";
            }
            string meterFields;
            if (!GetConfigString("MeterFields", out meterFields) || string.IsNullOrEmpty(meterFields))
            {
                meterFields = "用户号,上一级用户号,接水点编号";
            }

            //查询并返回
            using (SqlConnection conn = new SqlConnection(gisConnectString))
            {
                var dt = new DataTable();
                try
                {
                    conn.Open();
                }
                catch
                {
                    result.msg = "连接 GIS 数据库失败。";
                    return result;
                }

                string gisSchemaName;
                string gisOCLS;
                string gisMeterTableID;
                string gisHighLevelTableID;
                string gisUserOCLSID;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                    gisSchemaName = cmd.ExecuteScalar().ToString();
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_OCLS' and o.schema_id = s.schema_id";
                    gisOCLS = cmd.ExecuteScalar().ToString();
                }
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters.AddWithValue("@name", gisGroupSFCls);
                        gisMeterTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：GroupSFCls。";
                        return result;
                    }
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisHighLevelSFCls;
                        gisHighLevelTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：HighLevelSFCls。";
                        return result;
                    }
                    try
                    {
                        cmd.CommandText = $"select OCLSID from [{gisOCLS}].[MPDB_OCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisUserOCls;
                        gisUserOCLSID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：UserOCls。";
                        return result;
                    }
                }
                try
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        cmd.Connection = conn;
                        // Each child gets NUM, the number of rows in any of the three tables whose
                        // parent number equals the child's user number. The left join and the case
                        // expression turn "no grandchildren" into 0. Object-class children always
                        // get NUM = 0, and their coordinates come from the feature at their
                        // connection point. Column order is OID, id, x, y, NUM, then MeterFields.
                        cmd.CommandText = $@"
                            select OID,用户号 _MeterID_,XMIN,YMIN,(case when z.NUM is null then 0 else z.NUM end) as NUM,{meterFields} 
                            from MA{gisMeterTableID} a with (nolock)
                                left join (select x.OID OID_1,COUNT(*) NUM from (select OID,用户号 from MA{gisMeterTableID} with (nolock) where 上一级用户号=@meterId)x, (select OID,上一级用户号 from 
                                        MA{gisMeterTableID} with (nolock)
                                        union select OID,上一级用户号 from MA{gisHighLevelTableID} with (nolock)
                                        union select OID,上一级用户号 from MA{gisUserOCLSID} with (nolock)
                                        )y where x.用户号=y.上一级用户号 group by x.OID) z on a.OID=z.OID_1,MF{gisMeterTableID} f with (nolock)
                            where f.FID=a.OID
                            and a.上一级用户号=@meterId
                        union select OID,用户号 _MeterID_,XMIN,YMIN,(case when z.NUM is null then 0 else z.NUM end) as NUM,{meterFields} 
                            from MA{gisHighLevelTableID} a with (nolock)
                                left join (select x.OID OID_1,COUNT(*) NUM from (select OID,用户号 from MA{gisHighLevelTableID} with (nolock) where 上一级用户号=@meterId)x, 
                                (select OID,上一级用户号 from MA{gisMeterTableID} with (nolock) union select OID,上一级用户号 from MA{gisHighLevelTableID} with (nolock) union select OID,上一级用户号 from MA{gisUserOCLSID} with (nolock)
                                )y where x.用户号=y.上一级用户号 group by x.OID) z on a.OID=z.OID_1,MF{gisHighLevelTableID} f with (nolock)
                            where f.FID=a.OID
                            and a.上一级用户号=@meterId
                        union select OID,用户号 _MeterID_,XMIN,YMIN,NUM=0,{meterFields} from ma{gisUserOCLSID} x with (nolock) left join (select XMIN,YMIN,接水点编号 BH from MA{gisMeterTableID} with (nolock),MF{gisMeterTableID}  with (nolock) where OID=FID
                        union select XMIN,YMIN,接水点编号 BH from MA{gisHighLevelTableID} with (nolock),MF{gisHighLevelTableID} with (nolock) where OID=FID) y on x.接水点编号=y.BH where 上一级用户号=@meterId";
                        cmd.Parameters.AddWithValue("@meterId", meterId ?? "");

                        using (var adapter = new SqlDataAdapter(cmd))
                        {
                            adapter.Fill(dt);
                        }
                    }
                }
                catch (Exception ex)
                {
                    result.success = false;
                    result.msg = ex.Message;
                    return result;
                }

                result.data.fields = new List<string>();
                // Attribute names start after the five fixed columns. The child count is then
                // added as an extra last attribute column.
                for (int i = 5; i < dt.Columns.Count; i++)
                {
                    result.data.fields.Add(dt.Columns[i].ColumnName);
                }

                result.data.fields.Add("下级分表数");

                result.data.meters = new List<MeterRow>();
                foreach (DataRow dr in dt.Rows)
                {
                    var r = new MeterRow();
                    r.oid = Convert.ToInt64(dr[0]);
                    r.id = Convert.ToString(dr[1]);
                    r.x = Convert.ToDouble(dr[2]);
                    r.y = Convert.ToDouble(dr[3]);
                    // NUM is never null after the case expression, so Convert.ToInt32 always gets
                    // a number.
                    r.childCount = Convert.ToInt32(dr[4]);
                    r.attributes = new List<string>();
                    for (int i = 5; i < dr.ItemArray.Length; i++)
                    {
                        r.attributes.Add(dr[i].ToString());
                    }
                    // A count of 0 is shown as an empty cell, so only meters that have children
                    // show a number.
                    r.attributes.Add(r.childCount == 0 ? "" : r.childCount.ToString());
                    result.data.meters.Add(r);
                }
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 导出指定考核表的查询结果，生成Excel文档并返回下载链接。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        public ExportResult ExportSubMeter(string meterId)
        {
            var result = new ExportResult();
            result.success = false;
            WebOperationContext.Current.OutgoingResponse.SetFormat(WebMessageFormat.Json);

            string gisConnectString;
            if (!GetConfigString("Connection", out gisConnectString) || string.IsNullOrEmpty(gisConnectString))
            {
                result.msg = "没有获取到服务配置项：Connection。";
                return result;
            }

            string gisGroupSFCls;
            if (!GetConfigString("GroupSFCls", out gisGroupSFCls) || string.IsNullOrEmpty(gisGroupSFCls))
            {
                result.msg = "没有获取到服务配置项：GroupSFCls。";
                return result;
            }

            string meterKey;
            if (!GetConfigString("MeterKey", out meterKey) || string.IsNullOrEmpty(meterKey))
            {
                meterKey = "用户号";
            }

            string meterParentKey;
            if (!GetConfigString("MeterParentKey", out meterParentKey) || string.IsNullOrEmpty(meterParentKey))
            {
                meterParentKey = "上一级用户号";
            }

            string meterFields;
            if (!GetConfigString("MeterFields", out meterFields) || string.IsNullOrEmpty(meterFields))
            {
                meterFields = "户名,用户号,装表位置";
            }

            //导出用户附属数据为 Excel 文档
            using (SqlConnection conn = new SqlConnection(gisConnectString))
            {
                var dt = new DataTable();
                try
                {
                    conn.Open();
                }
                catch
                {
                    result.msg = "连接 GIS 数据库失败。";
                    return result;
                }

                string gisSchemaName;
                string gisMeterTableID;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                    gisSchemaName = cmd.ExecuteScalar().ToString();
                }
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters.AddWithValue("@name", gisGroupSFCls);
                        gisMeterTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：GroupSFCls。";
                        return result;
                    }
                }
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = $@"
                        select OID, {meterFields} from ma{gisMeterTableID} where 上一级用户号 = @meterId";
                    cmd.Parameters.AddWithValue("@meterId", meterId ?? "");

                    using (var adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(dt);
                    }
                }

                var fileName = $"考核表-{meterId}-下级考核表-{DateTime.Now.ToString().Replace('/', '-').Replace(':', '-')}";
                string StatusCode;
                string ErrMsg;
                result.file = CitySupport.ExportOper.Export2Excel(dt, fileName, out StatusCode, out ErrMsg);
                result.success = true;
                if (!ErrMsg.Equals(""))
                {
                    result.success = false;
                    result.msg = ErrMsg;
                    return result;
                }
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 导出指定考核表的查询结果，生成Excel文档并返回下载链接。
        /// </summary>
        /// <param name="meterId">输入的要素ID。</param>
        public ExportResult ExportSubMeter2(string meterId)
        {
            var result = new ExportResult();
            result.success = false;
            WebOperationContext.Current.OutgoingResponse.SetFormat(WebMessageFormat.Json);

            string gisConnectString;
            if (!GetConfigString("Connection", out gisConnectString) || string.IsNullOrEmpty(gisConnectString))
            {
                result.msg = "没有获取到服务配置项：Connection。";
                return result;
            }
            string gisGroupSFCls;
            if (!GetConfigString("GroupSFCls", out gisGroupSFCls) || string.IsNullOrEmpty(gisGroupSFCls))
            {
                result.msg = "没有获取到服务配置项：GroupSFCls。";
                return result;
            }
            string gisHighLevelSFCls;
            if (!GetConfigString("HighLevelSFCls", out gisHighLevelSFCls) || string.IsNullOrEmpty(gisHighLevelSFCls))
            {
                result.msg = "没有获取到服务配置项：HighLevelSFCls。";
                return result;
            }
            string gisUserOCls;
            if (!GetConfigString("UserOCls", out gisUserOCls) || string.IsNullOrEmpty(gisUserOCls))
            {
                result.msg = "没有获取到服务配置项：UserOCls。";
                return result;
            }

            string meterKey;
            if (!GetConfigString("MeterKey", out meterKey) || string.IsNullOrEmpty(meterKey))
            {
                meterKey = "用户号";
            }
            string meterParentKey;
            if (!GetConfigString("MeterParentKey", out meterParentKey) || string.IsNullOrEmpty(meterParentKey))
            {
                meterParentKey = "上一级用户号";
            }
            string meterFields;
            if (!GetConfigString("MeterFields", out meterFields) || string.IsNullOrEmpty(meterFields))
            {
                meterFields = "用户号,上一级用户号,接水点编号";
            }

            //导出用户附属数据为 Excel 文档
            using (SqlConnection conn = new SqlConnection(gisConnectString))
            {
                var dt1 = new DataTable();
                try
                {
                    conn.Open();
                }
                catch
                {
                    result.msg = "连接 GIS 数据库失败。";
                    return result;
                }

                string gisSchemaName;
                string gisOCLS;
                string gisUserTableID;
                string gisHighLevelTableID;
                string gisUserOCLSID;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                    gisSchemaName = cmd.ExecuteScalar().ToString();
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_OCLS' and o.schema_id = s.schema_id";
                    gisOCLS = cmd.ExecuteScalar().ToString();
                }
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters.AddWithValue("@name", gisGroupSFCls);
                        gisUserTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：GroupSFCls。";
                        return result;
                    }
                    try
                    {
                        cmd.CommandText = $"select FCLSID from [{gisSchemaName}].[MPDB_FCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisHighLevelSFCls;
                        gisHighLevelTableID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：HighLevelSFCls。";
                        return result;
                    }
                    try
                    {
                        cmd.CommandText = $"select OCLSID from [{gisOCLS}].[MPDB_OCLS] where Name = @name";
                        cmd.Parameters["@name"].Value = gisUserOCls;
                        gisUserOCLSID = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        result.msg = "配置的表名不存在，请检查：UserOCls。";
                        return result;
                    }
                }

                try
                    {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        cmd.Connection = conn;
                        // union removes duplicate rows across the three tables. MeterFields must
                        // exist in all three, and the union needs equal column counts.
                        cmd.CommandText = $@"
                            select OID, {meterFields} 
                                from ma{gisUserTableID} with (nolock) where 上一级用户号 = @meterId
                            union 
                            select OID, {meterFields} 
                                from ma{gisHighLevelTableID} with (nolock) where 上一级用户号 = @meterId
                            union
                            select OID, {meterFields} 
                                from ma{gisUserOCLSID} with (nolock) where 上一级用户号 = @meterId 
                                ";
                        cmd.Parameters.AddWithValue("@meterId", meterId ?? "");

                        using (var adapter = new SqlDataAdapter(cmd))
                        {
                            adapter.Fill(dt1);
                        }
                    }
                }
                catch(Exception ex)
                {
                    result.success = false;
                    result.msg = ex.Message;
                    return result;
                }

                var fileName = $"考核表-{meterId}-下级考核表-{DateTime.Now.ToString().Replace('/', '-').Replace(':', '-')}";
                string StatusCode;
                string ErrMsg;
                result.file = CitySupport.ExportOper.Export2Excel(dt1, fileName, out StatusCode, out ErrMsg);
                result.success = true;
                if (!ErrMsg.Equals(""))
                {
                    result.success = false;
                    result.msg = ErrMsg;
                    return result;
                }
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 按请求描述的条件，导出用户附属数据为Excel文档并生成下载链接返回,临时使用方法。
        /// (GARRIMEX)
        /// </summary>
        public AuxDataResult ExportAuxDataSX(System.IO.Stream stream)
        {
            // The body is read as form-encoded text in the server's default code page. Each
            // parameter is then unescaped again. A missing parameter makes the indexer return
            // null, and ToString() then throws, so every listed parameter is required.
            NameValueCollection namect = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, Encoding.Default).ReadToEnd());
            string mapServerName = Uri.UnescapeDataString(namect["mapServerName"].ToString());
            int layerID = int.Parse(Uri.UnescapeDataString(namect["layerID"].ToString()));
            string geometry = Uri.UnescapeDataString(namect["geometry"].ToString());
            string geometryType = Uri.UnescapeDataString(namect["geometryType"].ToString());
            // paging is "begin,end" and is only parsed when exportFlag is not 1. An export request
            // may therefore send any value there.
            string paging = Uri.UnescapeDataString(namect["paging"].ToString());
            int exportFlag = int.Parse(Uri.UnescapeDataString(namect["exportFlag"].ToString()));
            string queryCondition = Uri.UnescapeDataString(namect["queryCondition"].ToString()); //抄表条件等
            AuxDataResult result = new AuxDataResult();
            //得到与mapName名空间下mapName的MapInfo信息
            MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);
            if (mapInfo == null)
                throw new FaultException("服务不存在");
            GisSeverClient client = new GisSeverClient();
            // Aux1 of the data source is parsed as an int, and a non-numeric value throws here.
            client.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwExportUserInfoOper pwSpecSchemeOper = new PwExportUserInfoOper();
            pwSpecSchemeOper.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            // The operation is addressed by name on the remote server, and bExport decides whether
            // it returns a file or a page of rows.
            pwSpecSchemeOper.opName = "GVP_TorveZaOper.ExportUserInfo";
            pwSpecSchemeOper.nLayerID = layerID;
            pwSpecSchemeOper.bExport = exportFlag;
            pwSpecSchemeOper.strCon = queryCondition;
            if (exportFlag != 1)
            {
                pwSpecSchemeOper.nBeginDataIndex = int.Parse(paging.Split(',')[0]);
                pwSpecSchemeOper.nEndDataIndex = int.Parse(paging.Split(',')[1]);
            }


            switch (geometryType)
            {
                case "Polygon":
                    // Polygon geometry is a flat list "x1,y1,x2,y2,…" read in pairs. An odd count
                    // makes the last pair read past the end and throw.
                    pwSpecSchemeOper.nGeomType = 4;
                    List<D_Dot> pts = new List<D_Dot>();
                    string[] polyXy = geometry.Split(',');
                    for (int i = 0; i < polyXy.Length; i += 2)
                    {
                        D_Dot pt = new D_Dot();
                        pt.x = double.Parse(polyXy[i]);
                        pt.y = double.Parse(polyXy[i + 1]);
                        pts.Add(pt);
                    }
                    pwSpecSchemeOper.pPolyXY = pts.ToArray();
                    pwSpecSchemeOper.nPolyLen = pts.Count;
                    break;
                case "Envelope":
                    // Envelope geometry is "xmin,ymin,xmax,ymax" in that order.
                    pwSpecSchemeOper.nGeomType = 1;
                    D_Rect rect = new D_Rect();
                    string[] rectBounds = geometry.Split(',');
                    rect.xmin = double.Parse(rectBounds[0]);
                    rect.ymin = double.Parse(rectBounds[1]);
                    rect.xmax = double.Parse(rectBounds[2]);
                    rect.ymax = double.Parse(rectBounds[3]);
                    pwSpecSchemeOper.rect = rect;
                    break;
                default:
                    // Any other geometry type sends type 0 with no shape.
                    pwSpecSchemeOper.nGeomType = 0;
                    break;
            }

            //执行调用并获取信息
            BaseResultInfo res;
            DataSet ds20 = new DataSet();
            try
            {
                res = client.SendRequest(pwSpecSchemeOper);
            }
            catch
            {
                // A transport failure and an ErrFlag other than 1 both return null. Callers cannot
                // tell them apart.
                return null;
            }
            if (res.ErrFlag == 1)
            {
                // The reply starts with a decimal length followed by '#'. For an export, that
                // length is the size of the file. For a query, it is the total row count.
                res.ResultStr = Encoding.Default.GetString(res.rtnData, 0, res.rtnData.Length);
                if (exportFlag == 1)//导出附属数据为excel
                {
                    int fileLen = int.Parse(res.ResultStr.Substring(0, res.ResultStr.IndexOf("#")));
                    byte[] buff = new byte[fileLen];
                    // The file bytes are the last fileLen bytes of rtnData. For example, "2048#…"
                    // in a 3000-byte reply copies bytes 952–2999.
                    int targetIndex = res.rtnData.Length - fileLen;
                    Array.Copy(res.rtnData, targetIndex, buff, 0, fileLen);

                    string downUrl = EnvironmentTool.OutFilesDownloadPath;
                    // Date parts are concatenated without padding or separators. Exports made in
                    // the same second therefore map to the same path, and the later one overwrites
                    // the earlier.
                    string localPath = downUrl + "用户附属数据" + DateTime.Now.Year + DateTime.Now.Month + DateTime.Now.Day + DateTime.Now.Hour + DateTime.Now.Minute + DateTime.Now.Second + ".xls";

                    FileStream objFileStream = new FileStream(localPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    BinaryWriter objBinaryWriter = new BinaryWriter(objFileStream);
                    objBinaryWriter.Write(buff, 0, buff.Length);
                    objBinaryWriter.Close();
                    objFileStream.Close();
                    // The returned path is the part from "\BufFile" on. This requires the download
                    // path to contain that folder, or Substring throws.
                    result.filePath = localPath.Substring(localPath.IndexOf(@"\BufFile"));
                }
                else
                {
                    result.totalNum = int.Parse(res.ResultStr.Substring(0, res.ResultStr.IndexOf("#")));
                    // The text after the first '#' is the XML of the result DataSet. Only its
                    // first table is returned, one dictionary per row keyed by column name.
                    res.ResultStr = res.ResultStr.Substring(res.ResultStr.IndexOf("#") + 1);
                    Peldavia.MapGISCitySvr.Lawer.Base.Tools.GetDSFromXML(res.ResultStr, out ds20);
                    for (int j = 0; j < ds20.Tables[0].Rows.Count; j++)
                    {
                        Dictionary<string, string> attrib = new Dictionary<string, string>();
                        DataRow row = ds20.Tables[0].Rows[j];
                        foreach (DataColumn col in ds20.Tables[0].Columns)
                        {
                            attrib.Add(col.ColumnName, row[col].ToString());
                        }
                        result.attributes.Add(attrib);
                    }
                }
                result.isSuccess = true;
                return result;
            }
            else
            {
                return null;
            }
        }
        #endregion
    }

}
