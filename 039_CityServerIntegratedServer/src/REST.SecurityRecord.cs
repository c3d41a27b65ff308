/*
 * Serves record-keeping endpoints of the REST service: paged queries, inserts, edits and deletes
 * of inspection rows, plus uploads whose bytes go to folders under AppHome.CityTemp and whose
 * metadata rows go to SQL Server. Every database method opens its own connection from
 * ConnectionStringManager, binds the client values as parameters, and reports through a result
 * object whose success flag is set only when the expected outcome happened, with any caught
 * exception message copied into msg. File paths are built by ResolveUnder, which throws for any
 * name that normalizes outside its base folder, and createRoot makes the folders before a file is
 * written. Paged readers run a count query and then a row_number window query on one command, so
 * total and the returned page share the same filters. Uploads write the file first and insert the
 * row second, deleting the file again if the insert does not add exactly one row or throws.
 */
using CityServer.IntegratedServer.GarteRel.supportClasses;
namespace CityServer.IntegratedServer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using System.Text;
    using System.Web;
    using System.Collections.Specialized;
    using System.Data.SqlClient;
    using System.Data;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    using CityServer.Lawer;
    using System.ServiceModel.Description;
    using Newtonsoft.Json.Linq;
    using System.Net.Sockets;

    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 1024 * 64 * 1000)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public partial class REST : IREST
    {
		/// <summary>
		/// Creates 供水量表 on first use and then upserts rows into it with one MERGE. Each string in
		/// values must be a SELECT yielding columns 区域, 流量计位置, 水量 and 日期; they are joined with
		/// union all into the MERGE source, so values must hold at least one entry or the statement
		/// is malformed. SQL Server rejects the MERGE when two source rows share a key that matches
		/// the same existing row. Nothing is caught here, so failures reach the caller.
		/// </summary>
		private void SaveSupplyData(List<string> values)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    //建表
                    command.CommandText = @"select count(*) from sys.objects where object_id = OBJECT_ID('供水量表') and type in (N'U')";
                    // A count of 0 from sys.objects restricted to type U means no user table of
                    // that name exists in the current database, so it is created before the MERGE
                    // needs it.
                    if (QuickConvert.ToInt32(command.ExecuteScalar(), 0) == 0)
                    {
                        // All four columns are nullable and the table gets no key or index, so the
                        // MERGE match below is what keeps one row per key.
                        command.CommandText = @"CREATE TABLE [dbo].[供水量表](
	                                            [区域] [varchar](50) NULL,
	                                            [流量计位置] [varchar](200) NULL,
	                                            [水量] [float] NULL,
	                                            [日期] [varchar](20) NULL
                                            ) ON [PRIMARY]";
                        command.ExecuteNonQuery();
                    }
                    //更新或插入
                    command.CommandText = @"merge into 供水量表 local
                                         using (" + string.Join(" union all ", values.ToArray()) + @") remote
                                         on local.流量计位置 = remote.流量计位置
                                         and remote.区域 = local.区域
                                         and remote.日期 = local.日期
                                         when matched then update set
                                            水量 = remote.水量
                                         when not matched then
                                         insert (区域,流量计位置,水量,日期) values(remote.区域,remote.流量计位置,remote.水量,remote.日期);";
                    command.ExecuteNonQuery();
                }
            }
        }   

        /// <summary>
        /// Runs the given SQL text as it stands on the SCADA database and returns each result set
        /// it produces as a table of a new DataSet, in order; a statement that returns no result
        /// set gives a DataSet with no tables. Exceptions from opening or executing are not caught.
        /// </summary>
        public DataSet GetData(string sql)
        {
            DataSet ds = new DataSet();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                conn.Open();

                using (SqlCommand command = conn.CreateCommand())
                {
                    command.CommandText = sql;
                    using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                    {
                        // Fill finds the connection already open and leaves it open; the
                        // surrounding using blocks close it afterwards.
                        adapter.Fill(ds);
                    }
                    command.Dispose();
                }
                conn.Close();
                conn.Dispose();
            }
            return ds;
        }

        /// <summary>
        /// Wraps a name in square brackets and doubles every ']' inside it, so SQL Server reads the
        /// whole string as one delimited identifier; e.g. a]b becomes [a]]b].
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Builds a full path under baseDir from the given parts and throws
        /// UnauthorizedAccessException when the normalized result is not strictly inside baseDir.
        /// </summary>
        private static string ResolveUnder(string baseDir, params string[] parts)
        {
            // root is the absolute baseDir with exactly one trailing separator; the separator
            // makes the prefix test reject a sibling folder such as 安全管理2 that merely begins with
            // the same letters.
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string[] all = new string[parts.Length + 1];
            all[0] = baseDir;
            Array.Copy(parts, 0, all, 1, parts.Length);
            // GetFullPath resolves '.' and '..' segments, so a part like ..\..\x collapses to a
            // folder above baseDir; Path.Combine also drops earlier parts when a later one is
            // rooted, which then fails the prefix test. A null part makes Path.Combine throw
            // ArgumentNullException.
            string full = Path.GetFullPath(Path.Combine(all));
            // The comparison ignores case, as Windows paths do. A result equal to baseDir itself
            // (no parts, or a part of ".") lacks the trailing separator and is rejected too.
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("路径超出目录范围");
            }
            return full;
        }

        //创建一级目录
        private void createRoot(string root)
        {
            try
            {
                // CreateDirectory builds every missing level, so a root like 安全台账总览\a\b creates
                // all three folders in one call; the bare rethrow below hands the original
                // exception and stack to the caller.
                string p = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, root);
                if (!Directory.Exists(p))
                {
                    Directory.CreateDirectory(p);
                }
            }
            catch
            {
                throw;
            }

        }

        #region 查询机构id
        /// <summary>
        /// 查询机构id跟名称
        /// </summary>
        /// <returns></returns>
        public List<GetDepartmentsWithId> GetDepartmentsWithId(string level)
        {
            // A null or empty level defaults to "2", so the query always filters on one 级别.
            string strlevel = string.IsNullOrEmpty(level) ? "2" : level;
            List<GetDepartmentsWithId> ls = null;
            SqlConnection sqlconn = null;
            try
            {
                // Reads from the workflow database, not the SCADA one used by the other methods.
                using (sqlconn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    sqlconn.Open();
                    string sql = @"select 机构id,名称 from FLOW_GROUPS where 级别 = @level";
                    using (SqlCommand command = sqlconn.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("@level", strlevel);
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            ls = new List<GetDepartmentsWithId>();
                            while (reader.Read())
                            {
                                GetDepartmentsWithId d = new GetDepartmentsWithId()
                                {
                                    id = QuickConvert.ToInt32(reader["机构id"], 0),
                                    departments = reader["名称"].ToString()
                                };
                                ls.Add(d);
                            }
                        }
                    }
                    sqlconn.Close();
                }
                return ls;
            }
            catch
            {
                // On any failure the list is returned as it stood: null if the error came before
                // the reader ran, otherwise the rows read so far, so callers must handle both null
                // and a partial list.
                if (sqlconn != null) sqlconn.Close();
                return ls;
            }
        }
        #endregion;



        #region 报警平台查询一级机构
        /// <summary>
        /// 获取本行业机构
        /// </summary>
        /// <returns></returns>
        public List<string> GetDepartments(string level)
        {
            // Picks one of two fixed WHERE fragments: with no level every group of 类型 1 is
            // returned, otherwise only those whose 级别 equals @level; the level value itself only
            // travels as a parameter.
            string strlevel = string.IsNullOrEmpty(level) ? "1=1" : "级别=@level";
            List<string> departments = null;
            SqlConnection sqlconn = null;
            try
            {
                using (sqlconn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    sqlconn.Open();
                    // Rows come back ordered by 级别 and then by 编码 within each level.
                    string sql = string.Format(@"select 名称 from FLOW_GROUPS where 类型=1 and {0} order by 级别,编码", strlevel);
                    using (SqlCommand command = sqlconn.CreateCommand())
                    {
                        command.CommandText = sql;
                        // @level is bound even when the 1=1 fragment does not use it; the null
                        // guard matters because a parameter with a null value is reported as not
                        // supplied when the command runs.
                        command.Parameters.AddWithValue("@level", level ?? "");
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            departments = new List<string>();
                            while (reader.Read())
                            {
                                departments.Add(reader["名称"].ToString());
                            }
                        }
                    }
                    sqlconn.Close();
                }
                return departments;
            }
            catch
            {
                // As in GetDepartmentsWithId, errors yield null or a partial list instead of an
                // exception.
                if (sqlconn != null) sqlconn.Close();
                return departments;
            }
        }
        #endregion

        #region 安全管理
        /// <summary>
        /// 获取简易文件记录
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fileName">文件名</param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public SimpleRecordResult GetSimpleRecords(string tableName, string fileName, string start, string end, string from, string to)
        {
            SimpleRecordResult result = null;
            SqlConnection conn = null;
            string strfileName = "";
            // The literal text "null" is treated the same as no file name; otherwise
            // QuickSql.FullLike supplies an extra condition on 资料名称 that is appended to both
            // queries below.
            if (!string.IsNullOrEmpty(fileName) && fileName != "null")
            {
                strfileName = QuickSql.FullLike(fileName, "资料名称");
            }
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    // The table name is bracket-quoted by QuoteIdentifier; count and page queries
                    // share the same WHERE clause, so total counts every matching row and not just
                    // the returned page.
                    string countSql = string.Format(@"select count(*) from {0} where 上报时间 BETWEEN @start and @end {1}", QuoteIdentifier(tableName), strfileName);
                    // Rows are numbered from 1, newest 上报时间 first, and the page is the inclusive
                    // pageIndex range @from to @to; e.g. from=11 and to=20 returns the second page
                    // of ten, and total lets the client work out the page count.
                    string querySql = string.Format(@"select * from (select row_number() over(ORDER BY t1.上报时间 desc) AS pageIndex,* from (select * from {0} where 上报时间 BETWEEN @start and @end {1}) t1) t2 where t2.pageIndex BETWEEN @from and @to", QuoteIdentifier(tableName), strfileName);
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        result = new SimpleRecordResult();
                        // The four parameters stay on the command for both executions, so the
                        // count and the page see identical values; null arguments are sent as
                        // empty strings.
                        command.Parameters.AddWithValue("@start", start ?? "");
                        command.Parameters.AddWithValue("@end", end ?? "");
                        command.Parameters.AddWithValue("@from", from ?? "");
                        command.Parameters.AddWithValue("@to", to ?? "");

                        command.CommandText = countSql;
                        result.total = QuickConvert.ToInt32(command.ExecuteScalar(), 0);

                        command.CommandText = querySql;
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            result.records = new List<SimpleRecord>();
                            while (reader.Read())
                            {
                                // Columns are read by name, so the table must have 编号, 资料名称, 上报人,
                                // 上报时间 and 上报部门; a missing column throws IndexOutOfRangeException,
                                // which the catch turns into msg.
                                SimpleRecord r = new SimpleRecord()
                                {
                                    id = QuickConvert.ToInt64(reader["编号"], 0),
                                    fileName = reader["资料名称"].ToString(),
                                    reporter = reader["上报人"].ToString(),
                                    reportTime = reader["上报时间"].ToString(),
                                    department = reader["上报部门"].ToString()
                                };
                                result.records.Add(r);
                            }
                        }
                    }
                    conn.Close();
                }
                // success is set only after both queries finish, so an exception in either leaves
                // it false.
                result.success = true;
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// 上传简易记录文件
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="fileName">文件名</param>
        /// <param name="reporter">上报人</param>
        /// <param name="department">上报部门</param>
        /// <param name="stream">文件流</param>
        /// <returns></returns>
        public OperResult UploadSimpleRecord(string tableName, string fileName, string reporter, string department, Stream stream)
        {
            OperResult result = new OperResult();
            SqlConnection conn = null;

            // Files of this section live in CityTemp\SolutionName\安全管理\tableName\fileName, the
            // same folders createRoot makes below.
            string baseDir = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "安全管理");
            // Checks the table folder on its own, so a tableName that resolves outside 安全管理 throws
            // here. Both checks run before the try, so their exceptions reach the caller instead
            // of becoming msg.
            ResolveUnder(baseDir, tableName);
            string path = ResolveUnder(baseDir, tableName, fileName);

            // The table name is bracket-quoted; the row values are bound as parameters.
            string sql = string.Format(@"insert into {0}(资料名称,上报人,上报时间,上报部门) values(@fileName,@reporter,@reportTime,@department)", QuoteIdentifier(tableName));
            // Upload time comes from the server's local clock in fixed-width yyyy-MM-dd HH:mm:ss
            // form, whose text order equals time order.
            string reportTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            try
            {
                // Both folder levels must exist before File.WriteAllBytes, which does not create
                // directories.
                createRoot("安全管理");
                createRoot("安全管理\\" + tableName);
                // An existing file of the same name stops the upload before anything is written or
                // inserted; the old file and its row are left untouched and success stays false.
                if (File.Exists(path))
                {
                    result.msg = "已存在同名文件";
                    return result;
                }
                // HttpMultipartParser reads the multipart body and exposes the part named filedata
                // as FileContents, a byte array that is written to disk in one call.
                HttpMultipartParser parser = new HttpMultipartParser(stream, "filedata");
                File.WriteAllBytes(path, parser.FileContents);
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("@fileName", fileName ?? "");
                        command.Parameters.AddWithValue("@reporter", reporter ?? "");
                        command.Parameters.AddWithValue("@reportTime", reportTime);
                        command.Parameters.AddWithValue("@department", department ?? "");
                        // The file is kept only when the insert reports exactly one row; otherwise
                        // it is deleted so no file stays without its record.
                        if (command.ExecuteNonQuery() == 1)
                        {
                            result.success = true;
                        }
                        else
                        {
                            File.Delete(path);
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                // On any exception the file at path is deleted, undoing the write if it had
                // happened, and the message goes back in msg.
                File.Delete(path);
                result.msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// 删除简易记录
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="fileName">文件名</param>
        /// <returns></returns>
        public OperResult DeleteSimpleRecord(string tableName, string fileName)
        {
            OperResult result = new OperResult();
            SqlConnection conn = null;

            // The path is resolved before the try, so a tableName or fileName leading outside 安全管理
            // throws to the caller rather than filling msg.
            string path = ResolveUnder(Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "安全管理"), tableName, fileName);

            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    // Every row whose 资料名称 equals fileName is targeted, with the table name
                    // bracket-quoted.
                    string sql = string.Format(@"delete from {0} where 资料名称 = @fileName", QuoteIdentifier(tableName));
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("@fileName", fileName ?? "");
                        // The file is removed and success set only when exactly one row was
                        // deleted; zero or several deleted rows leave the file on disk and success
                        // false.
                        if (command.ExecuteNonQuery() == 1)
                        {
                            File.Delete(path);
                            result.success = true;
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="folder">文件夹名</param>
        /// <param name="id">id</param>
        /// <param name="stream">文件流</param>
        /// <returns></returns>
        public OperResult UploadRecordFile(string folder, string id, string fileName, Stream stream)
        {
            OperResult result = new OperResult();
            // Files here go to 安全管理\folder\id\fileName and no database row is written; folder, id
            // and fileName alone decide where the bytes land.
            string baseDir = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "安全管理");
            // Each ResolveUnder call checks a longer prefix, so a folder, id or fileName that
            // leads out of 安全管理 throws before the try and reaches the caller.
            ResolveUnder(baseDir, folder);
            string path = ResolveUnder(baseDir, folder, id);
            string fullfileName = ResolveUnder(baseDir, folder, id, fileName);

            try
            {
                // The id folder must exist before WriteAllBytes, which does not create
                // directories.
                createRoot("安全管理");
                createRoot("安全管理\\" + folder);
                createRoot("安全管理\\" + folder + "\\" + id);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // A file of the same name is never overwritten; the method returns a message with
                // success false.
                if (File.Exists(fullfileName))
                {
                    result.msg = "已存在同名文件";
                    return result;
                }
                HttpMultipartParser parser = new HttpMultipartParser(stream, "filedata");
                File.WriteAllBytes(fullfileName, parser.FileContents);
                result.success = true;
                return result;
            }
            catch (Exception ex)
            {
                // A failure removes whatever was written at fullfileName, and success stays false.
                File.Delete(fullfileName);
                result.msg = ex.Message;
                return result;
            }
        }
        #endregion

        #region 安全台账总览
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="childName">二级菜单名称</param>
        /// <param name="parentName">一级菜单名称</param>
        /// <param name="tableName">表名</param>
        /// <param name="fileName">文件名</param>
        /// <param name="reporter">上报人</param>
        /// <param name="department">上报部门</param>
        /// <param name="stream">文件流</param>
        /// <returns></returns>
        public OperResult UploadCommonFiles(string childName, string parentName, string tableName, string fileName, string reporter, string department, Stream stream)
        {
            OperResult result = new OperResult();
            SqlConnection conn = null;



            // Files are laid out as 安全台账总览\parentName\childName\fileName; the two-level folder is
            // checked first on its own, then the full file path, both before the try.
            string baseDir = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "安全台账总览");
            ResolveUnder(baseDir, parentName, childName);
            string path = ResolveUnder(baseDir, parentName, childName, fileName);

            // The row also stores parentName and childName as 一级菜单 and 二级菜单, which GetCommonFiles
            // and DeleteCommonFiles use to select rows again.
            string sql = string.Format(@"insert into {0}(资料名称,上报人,上报时间,上报部门,一级菜单,二级菜单) values(@fileName,@reporter,@reportTime,@department,@parentName,@childName)", QuoteIdentifier(tableName));
            string reportTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            try
            {
                createRoot("安全台账总览");
                // One createRoot call covers both menu levels, since CreateDirectory makes every
                // missing intermediate folder.
                createRoot("安全台账总览\\" + parentName + "\\" + childName);
                if (File.Exists(path))
                {
                    result.msg = "已存在同名文件";
                    return result;
                }
                HttpMultipartParser parser = new HttpMultipartParser(stream, "filedata");
                File.WriteAllBytes(path, parser.FileContents);
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("@fileName", fileName ?? "");
                        command.Parameters.AddWithValue("@reporter", reporter ?? "");
                        command.Parameters.AddWithValue("@reportTime", reportTime);
                        command.Parameters.AddWithValue("@department", department ?? "");
                        command.Parameters.AddWithValue("@parentName", parentName ?? "");
                        command.Parameters.AddWithValue("@childName", childName ?? "");
                        // As in UploadSimpleRecord, the written file survives only if the insert
                        // adds exactly one row; otherwise, or on an exception, it is deleted.
                        if (command.ExecuteNonQuery() == 1)
                        {
                            result.success = true;
                        }
                        else
                        {
                            File.Delete(path);
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                File.Delete(path);
                result.msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="childName">二级菜单名称</param>
        /// <param name="parentName">一级菜单名称</param>
        /// <param name="tableName">表名</param>
        /// <param name="fileName">文件名</param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public commonFilesResult GetCommonFiles(string childName, string parentName, string tableName, string fileName, string start, string end, string from, string to, string depart)
        {
            commonFilesResult result = null;
            SqlConnection conn = null;

            string strfileName = "";
            // The literal text "null" means no file-name filter; any other non-empty name adds the
            // QuickSql.FullLike condition on 资料名称.
            if (!string.IsNullOrEmpty(fileName) && fileName != "null")
            {
                strfileName = QuickSql.FullLike(fileName, "资料名称");
            }
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    string rootcountSql = "";
                    string rootquerySql = "";
                    // A non-empty depart adds 上报部门=@depart to both queries; otherwise rows from
                    // every department under the two menus are returned.
                    if (!string.IsNullOrEmpty(depart))
                    {
                        rootcountSql = string.Format(@"select count(*) from {0} where 上报时间 BETWEEN @start and @end and 二级菜单=@childName and 一级菜单=@parentName and 上报部门=@depart {1}", QuoteIdentifier(tableName), strfileName);
                        rootquerySql = string.Format(@"select * from (select row_number() over(ORDER BY t1.上报时间 desc) AS pageIndex,* from (select * from {0} where 上报时间 BETWEEN @start and @end and 二级菜单=@childName and 一级菜单=@parentName and 上报部门=@depart {1}) t1) t2 where t2.pageIndex BETWEEN @from and @to", QuoteIdentifier(tableName), strfileName);
                    }
                    else
                    {
                        rootcountSql = string.Format(@"select count(*) from {0} where 上报时间 BETWEEN @start and @end and 二级菜单=@childName and 一级菜单=@parentName {1}", QuoteIdentifier(tableName), strfileName);
                        rootquerySql = string.Format(@"select * from (select row_number() over(ORDER BY t1.上报时间 desc) AS pageIndex,* from (select * from {0} where 上报时间 BETWEEN @start and @end and 二级菜单=@childName and 一级菜单=@parentName {1}) t1) t2 where t2.pageIndex BETWEEN @from and @to", QuoteIdentifier(tableName), strfileName);

                    }
                    // The connection opens only after the SQL text is chosen; the count and page
                    // queries again share one WHERE clause, so total matches the filter of the
                    // page.
                    conn.Open();
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        result = new commonFilesResult();
                        command.Parameters.AddWithValue("@start", start ?? "");
                        command.Parameters.AddWithValue("@end", end ?? "");
                        command.Parameters.AddWithValue("@childName", childName ?? "");
                        command.Parameters.AddWithValue("@parentName", parentName ?? "");
                        // @depart is always bound, even when the chosen queries do not mention it,
                        // with null sent as an empty string.
                        command.Parameters.AddWithValue("@depart", depart ?? "");
                        command.Parameters.AddWithValue("@from", from ?? "");
                        command.Parameters.AddWithValue("@to", to ?? "");

                        command.CommandText = rootcountSql;
                        result.total = QuickConvert.ToInt32(command.ExecuteScalar(), 0);

                        command.CommandText = rootquerySql;
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            result.records = new List<commonFiles>();
                            while (reader.Read())
                            {
                                // Besides the fields of a simple record, each row carries back its
                                // two menu names; a missing column throws and is reported through
                                // msg.
                                commonFiles r = new commonFiles()
                                {
                                    id = QuickConvert.ToInt64(reader["编号"], 0),
                                    fileName = reader["资料名称"].ToString(),
                                    reporter = reader["上报人"].ToString(),
                                    reportTime = reader["上报时间"].ToString(),
                                    department = reader["上报部门"].ToString(),
                                    childName = reader["二级菜单"].ToString(),
                                    parentName = reader["一级菜单"].ToString()
                                };
                                result.records.Add(r);
                            }
                        }
                    }
                    conn.Close();
                }
                // An empty page still counts as success, with records empty and total possibly 0.
                result.success = true;
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="childName">二级菜单名称</param>
        /// <param name="parentName">一级菜单名称</param>
        /// <param name="tableName">表名</param>
        /// <param name="fileName">文件名</param>
        /// <returns></returns>
        public OperResult DeleteCommonFiles(string childName, string parentName, string tableName, string fileName)
        {
            OperResult result = new OperResult();
            SqlConnection conn = null;
            // The file path is rebuilt from the same three names used at upload, so a delete needs
            // the exact parentName, childName and fileName given then; a name leading outside the
            // section throws before the try.
            string path = ResolveUnder(Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "安全台账总览"), parentName, childName, fileName);

            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    // Rows match on file name and both menus, so the same file name under another
                    // menu pair is left alone.
                    string sql = string.Format(@"delete from {0} where 资料名称 = @fileName and 一级菜单 =@parentName and 二级菜单 =@childName", QuoteIdentifier(tableName));
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("@fileName", fileName ?? "");
                        command.Parameters.AddWithValue("@parentName", parentName ?? "");
                        command.Parameters.AddWithValue("@childName", childName ?? "");
                        // The disk file and success change only when exactly one row was removed.
                        if (command.ExecuteNonQuery() == 1)
                        {
                            File.Delete(path);
                            result.success = true;
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }
        #endregion

        #region 安全生产检查
        /// <summary>
        /// Inserts one 安全生产检查 row from a form-urlencoded request body. Fields are read by key, and
        /// a missing key gives null, which is stored as an empty string. 上报时间 is stamped from the
        /// server clock instead of being read from the body, and success is true only when the
        /// insert adds one row.
        /// </summary>
        public OperResult AddExamineRecord(Stream stream)
        {
            OperResult result = new OperResult();
            SqlConnection conn = null;

            try
            {
                string target, checkTime, checkInfo, fixInfo, recheckInfo, reporter, department;
                // The stream is read as text with the system default encoding, then
                // ParseQueryString splits on & and = and decodes percent-escapes as UTF-8; e.g.
                // target=A&reporter=B yields those two values and null for every other field.
                using (StreamReader sr = new StreamReader(stream, Encoding.Default))
                {
                    NameValueCollection nv = HttpUtility.ParseQueryString(sr.ReadToEnd());
                    target = nv["target"];
                    checkTime = nv["checkTime"];
                    checkInfo = nv["checkInfo"];
                    fixInfo = nv["fixInfo"];
                    recheckInfo = nv["recheckInfo"];
                    reporter = nv["reporter"];
                    department = nv["department"];
                }
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    // 编号 is not in the column list, so the database assigns it; the later edit and
                    // delete methods select rows by that value.
                    string sql = @"insert into 安全生产检查(被检查单位,检查时间,检查内容,整改内容,复查结果,上报人,上报时间,上报部门) values(@target,@checkTime,@checkInfo,@fixInfo,@recheckInfo,@reporter,@reportTime,@department)";
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("@target", target ?? "");
                        command.Parameters.AddWithValue("@checkTime", checkTime ?? "");
                        command.Parameters.AddWithValue("@checkInfo", checkInfo ?? "");
                        command.Parameters.AddWithValue("@fixInfo", fixInfo ?? "");
                        command.Parameters.AddWithValue("@recheckInfo", recheckInfo ?? "");
                        command.Parameters.AddWithValue("@reporter", reporter ?? "");
                        command.Parameters.AddWithValue("@reportTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        command.Parameters.AddWithValue("@department", department ?? "");
                        if (command.ExecuteNonQuery() == 1)
                        {
                            result.success = true;
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Updates the three editable text fields of one 安全生产检查 row chosen by the id in the form
        /// body; 被检查单位, 检查时间 and the reporter fields are never changed here.
        /// </summary>
        public OperResult ModifyExamineRecord(Stream stream)
        {
            OperResult result = new OperResult();
            string id, checkInfo, fixInfo, recheckInfo;
            SqlConnection conn = null;
            try
            {

                using (StreamReader sr = new StreamReader(stream, Encoding.Default))
                {
                    NameValueCollection nv = HttpUtility.ParseQueryString(sr.ReadToEnd());
                    id = nv["id"];
                    checkInfo = nv["checkInfo"];
                    fixInfo = nv["fixInfo"];
                    recheckInfo = nv["recheckInfo"];
                }

                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    string sql = @"update 安全生产检查 set 检查内容 = @checkInfo,整改内容 = @fixInfo,复查结果 = @recheckInfo where 编号 = @id";
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("@checkInfo", checkInfo ?? "");
                        command.Parameters.AddWithValue("@fixInfo", fixInfo ?? "");
                        command.Parameters.AddWithValue("@recheckInfo", recheckInfo ?? "");
                        // id arrives as text and SQL Server converts it for the comparison with
                        // 编号; success is true only when exactly one row was updated, so an id that
                        // matches nothing returns false without an error.
                        command.Parameters.AddWithValue("@id", id ?? "");
                        if (command.ExecuteNonQuery() == 1)
                        {
                            result.success = true;
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Deletes the 安全生产检查 row whose 编号 equals id; success needs exactly one removed row, so
        /// repeating the call for the same id reports false.
        /// </summary>
        public OperResult DeleteExamineRecord(string id)
        {
            OperResult result = new OperResult();
            SqlConnection conn = null;
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    string sql = @"delete from 安全生产检查 where 编号 = @id";
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("@id", id ?? "");
                        if (command.ExecuteNonQuery() == 1)
                        {
                            result.success = true;
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Pages 安全生产检查 rows whose 检查时间 lies between start and end, newest check first, optionally
        /// narrowed by target through QuickSql.AndInQuot; total counts all matching rows and
        /// records holds pageIndex from through to inclusive.
        /// </summary>
        public SecurityRecordResult GetExamineRecords(string target, string start, string end, string from, string to)
        {
            SecurityRecordResult result = null;
            SqlConnection conn = null;
            string konghuan = "";
            // The literal text "null" for target means no unit filter; otherwise the
            // QuickSql.AndInQuot fragment on 被检查单位 is appended to both queries.
            if (!string.IsNullOrEmpty(target) && target != "null")
            {
                konghuan = QuickSql.AndInQuot(target, "被检查单位");
            }
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    string countSql = string.Format(@"select count(*) from 安全生产检查 where 检查时间 BETWEEN @start and @end {0}", konghuan);
                    // Ordering and the date range use 检查时间, the time supplied by the client, not
                    // the server-stamped 上报时间.
                    string querySql = string.Format(@"select * from (select row_number() over(ORDER BY t1.检查时间 desc) AS pageIndex,* from (select * from 安全生产检查 where 检查时间 BETWEEN @start and @end {0}) t1) t2 where t2.pageIndex BETWEEN @from and @to", konghuan);
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        result = new SecurityRecordResult();
                        command.Parameters.AddWithValue("@start", start ?? "");
                        command.Parameters.AddWithValue("@end", end ?? "");
                        command.Parameters.AddWithValue("@from", from ?? "");
                        command.Parameters.AddWithValue("@to", to ?? "");

                        command.CommandText = countSql;
                        result.total = QuickConvert.ToInt32(command.ExecuteScalar(), 0);

                        command.CommandText = querySql;
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            result.records = new List<SecurityRecord>();
                            while (reader.Read())
                            {
                                // All nine fields come back as strings, including both times; a
                                // missing column throws and ends up in msg.
                                SecurityRecord r = new SecurityRecord()
                                {
                                    id = QuickConvert.ToInt64(reader["编号"], 0),
                                    target = reader["被检查单位"].ToString(),
                                    checkInfo = reader["检查内容"].ToString(),
                                    fixInfo = reader["整改内容"].ToString(),
                                    recheckInfo = reader["复查结果"].ToString(),
                                    checkTime = reader["检查时间"].ToString(),
                                    reporter = reader["上报人"].ToString(),
                                    department = reader["上报部门"].ToString(),
                                    reportTime = reader["上报时间"].ToString()
                                };
                                result.records.Add(r);
                            }
                        }
                    }
                    conn.Close();
                }
                // success is set only once the count and the page have both been read.
                result.success = true;
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }
        #endregion

        #region 安全反恐管理
        /// <summary>
        /// Same flow as AddExamineRecord against 安全反恐管理: seven form fields parsed from the body, a
        /// server-stamped 上报时间, and success only for a one-row insert.
        /// </summary>
        public OperResult AddCTRecord(Stream stream)
        {
            OperResult result = new OperResult();
            SqlConnection conn = null;

            try
            {
                string target, checkTime, checkInfo, fixInfo, recheckInfo, reporter, department;
                using (StreamReader sr = new StreamReader(stream, Encoding.Default))
                {
                    // Missing keys give null values, stored below as empty strings.
                    NameValueCollection nv = HttpUtility.ParseQueryString(sr.ReadToEnd());
                    target = nv["target"];
                    checkTime = nv["checkTime"];
                    checkInfo = nv["checkInfo"];
                    fixInfo = nv["fixInfo"];
                    recheckInfo = nv["recheckInfo"];
                    reporter = nv["reporter"];
                    department = nv["department"];
                }
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    string sql = @"insert into 安全反恐管理(被检查单位,检查时间,检查内容,整改内容,复查结果,上报人,上报时间,上报部门) values(@target,@checkTime,@checkInfo,@fixInfo,@recheckInfo,@reporter,@reportTime,@department)";
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("@target", target ?? "");
                        command.Parameters.AddWithValue("@checkTime", checkTime ?? "");
                        command.Parameters.AddWithValue("@checkInfo", checkInfo ?? "");
                        command.Parameters.AddWithValue("@fixInfo", fixInfo ?? "");
                        command.Parameters.AddWithValue("@recheckInfo", recheckInfo ?? "");
                        command.Parameters.AddWithValue("@reporter", reporter ?? "");
                        command.Parameters.AddWithValue("@reportTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        command.Parameters.AddWithValue("@department", department ?? "");
                        if (command.ExecuteNonQuery() == 1)
                        {
                            result.success = true;
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Mirrors ModifyExamineRecord on 安全反恐管理: only 检查内容, 整改内容 and 复查结果 change, on the row whose
        /// 编号 equals the id in the body.
        /// </summary>
        public OperResult ModifyCTRecord(Stream stream)
        {
            OperResult result = new OperResult();
            string id, checkInfo, fixInfo, recheckInfo;
            SqlConnection conn = null;
            try
            {

                using (StreamReader sr = new StreamReader(stream, Encoding.Default))
                {
                    NameValueCollection nv = HttpUtility.ParseQueryString(sr.ReadToEnd());
                    id = nv["id"];
                    checkInfo = nv["checkInfo"];
                    fixInfo = nv["fixInfo"];
                    recheckInfo = nv["recheckInfo"];
                }

                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    string sql = @"update 安全反恐管理 set 检查内容 = @checkInfo,整改内容 = @fixInfo,复查结果 = @recheckInfo where 编号 = @id";
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("@checkInfo", checkInfo ?? "");
                        command.Parameters.AddWithValue("@fixInfo", fixInfo ?? "");
                        command.Parameters.AddWithValue("@recheckInfo", recheckInfo ?? "");
                        command.Parameters.AddWithValue("@id", id ?? "");
                        // success needs exactly one updated row; an id that matches nothing gives
                        // false without an exception.
                        if (command.ExecuteNonQuery() == 1)
                        {
                            result.success = true;
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Deletes one 安全反恐管理 row by 编号; success needs exactly one affected row.
        /// </summary>
        public OperResult DeleteCTRecord(string id)
        {
            OperResult result = new OperResult();
            SqlConnection conn = null;
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    string sql = @"delete from 安全反恐管理 where 编号 = @id";
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("@id", id ?? "");
                        if (command.ExecuteNonQuery() == 1)
                        {
                            result.success = true;
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Same paged query as GetExamineRecords over 安全反恐管理: filtered by 检查时间 between start and
        /// end and optionally by target, numbered newest check first, returning pageIndex from
        /// through to.
        /// </summary>
        public SecurityRecordResult GetCTRecords(string target, string start, string end, string from, string to)
        {
            SecurityRecordResult result = null;
            SqlConnection conn = null;
            string konghuan = "";
            if (!string.IsNullOrEmpty(target) && target != "null")
            {
                // The literal text "null" for target disables the unit filter, as in
                // GetExamineRecords.
                konghuan = QuickSql.AndInQuot(target, "被检查单位");
            }
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    string countSql = string.Format(@"select count(*) from 安全反恐管理 where 检查时间 BETWEEN @start and @end {0}", konghuan);
                    string querySql = string.Format(@"select * from (select row_number() over(ORDER BY t1.检查时间 desc) AS pageIndex,* from (select * from 安全反恐管理 where 检查时间 BETWEEN @start and @end {0}) t1) t2 where t2.pageIndex BETWEEN @from and @to", konghuan);
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        result = new SecurityRecordResult();
                        command.Parameters.AddWithValue("@start", start ?? "");
                        command.Parameters.AddWithValue("@end", end ?? "");
                        command.Parameters.AddWithValue("@from", from ?? "");
                        command.Parameters.AddWithValue("@to", to ?? "");

                        command.CommandText = countSql;
                        // total is read before the page so it counts every matching row, not only
                        // those returned.
                        result.total = QuickConvert.ToInt32(command.ExecuteScalar(), 0);

                        command.CommandText = querySql;
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            result.records = new List<SecurityRecord>();
                            while (reader.Read())
                            {
                                SecurityRecord r = new SecurityRecord()
                                {
                                    id = QuickConvert.ToInt64(reader["编号"], 0),
                                    target = reader["被检查单位"].ToString(),
                                    checkInfo = reader["检查内容"].ToString(),
                                    fixInfo = reader["整改内容"].ToString(),
                                    recheckInfo = reader["复查结果"].ToString(),
                                    checkTime = reader["检查时间"].ToString(),
                                    reporter = reader["上报人"].ToString(),
                                    department = reader["上报部门"].ToString(),
                                    reportTime = reader["上报时间"].ToString()
                                };
                                result.records.Add(r);
                            }
                        }
                    }
                    conn.Close();
                }
                result.success = true;
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }
        #endregion

        #region 安全专项管理
        /// <summary>
        /// Like AddExamineRecord for 安全专项管理, with one more form field, checkType, stored in 检查类型.
        /// </summary>
        public OperResult AddSpecialRecord(Stream stream)
        {
            OperResult result = new OperResult();
            SqlConnection conn = null;

            try
            {
                string target, checkTime, checkInfo, fixInfo, recheckInfo, reporter, department, checkType;
                using (StreamReader sr = new StreamReader(stream, Encoding.Default))
                {
                    NameValueCollection nv = HttpUtility.ParseQueryString(sr.ReadToEnd());
                    target = nv["target"];
                    checkTime = nv["checkTime"];
                    checkInfo = nv["checkInfo"];
                    fixInfo = nv["fixInfo"];
                    recheckInfo = nv["recheckInfo"];
                    reporter = nv["reporter"];
                    department = nv["department"];
                    checkType = nv["checkType"];
                }
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    // 检查类型 is written only here; the modify method below never changes it.
                    string sql = @"insert into 安全专项管理(被检查单位,检查类型,检查时间,检查内容,整改内容,复查结果,上报人,上报时间,上报部门) values(@target,@checkType,@checkTime,@checkInfo,@fixInfo,@recheckInfo,@reporter,@reportTime,@department)";
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("@target", target ?? "");
                        command.Parameters.AddWithValue("@checkType", checkType ?? "");
                        command.Parameters.AddWithValue("@checkTime", checkTime ?? "");
                        command.Parameters.AddWithValue("@checkInfo", checkInfo ?? "");
                        command.Parameters.AddWithValue("@fixInfo", fixInfo ?? "");
                        command.Parameters.AddWithValue("@recheckInfo", recheckInfo ?? "");
                        command.Parameters.AddWithValue("@reporter", reporter ?? "");
                        command.Parameters.AddWithValue("@reportTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        command.Parameters.AddWithValue("@department", department ?? "");
                        if (command.ExecuteNonQuery() == 1)
                        {
                            result.success = true;
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Edits only the three text fields of a 安全专项管理 row chosen by id; 检查类型, 检查时间 and the
        /// reporter fields keep their inserted values.
        /// </summary>
        public OperResult ModifySpecialRecord(Stream stream)
        {
            OperResult result = new OperResult();
            string id, checkInfo, fixInfo, recheckInfo;
            SqlConnection conn = null;
            try
            {

                using (StreamReader sr = new StreamReader(stream, Encoding.Default))
                {
                    NameValueCollection nv = HttpUtility.ParseQueryString(sr.ReadToEnd());
                    id = nv["id"];
                    checkInfo = nv["checkInfo"];
                    fixInfo = nv["fixInfo"];
                    recheckInfo = nv["recheckInfo"];
                }

                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    string sql = @"update 安全专项管理 set 检查内容 = @checkInfo,整改内容 = @fixInfo,复查结果 = @recheckInfo where 编号 = @id";
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("@checkInfo", checkInfo ?? "");
                        command.Parameters.AddWithValue("@fixInfo", fixInfo ?? "");
                        command.Parameters.AddWithValue("@recheckInfo", recheckInfo ?? "");
                        command.Parameters.AddWithValue("@id", id ?? "");
                        // success needs exactly one updated row, so an unknown id returns false
                        // and an empty msg.
                        if (command.ExecuteNonQuery() == 1)
                        {
                            result.success = true;
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                result.msg = ex.Message;
                return result;
            }
        }
        #endregion
    }
}
