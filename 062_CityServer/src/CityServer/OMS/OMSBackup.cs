/*
 * Keeps backups for the OMS under the solution's temporary folder, in two stores. Each store is a
 * folder with an index.json list that is read whole, changed and written back whole. SaveFile
 * copies a configuration file under a fresh GUID name before it is changed. SaveDatabase reads the
 * OMS tables into a DataSet and writes it as XML with its schema; AddDatabase then adds an .xls
 * workbook and an index entry. ApplyDatabase later replaces the tables' rows from such a file. One
 * lock guards every read-change-write of either index, so IDs stay unique within each.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using CityServer.Lawer;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace CityServer.OMS
{
    /// <summary>
    /// The OMS's backups, in the solution's temporary folder: copies of the configuration files
    /// that the OMS changes or deletes (FileBackup, one copy a change, named by a GUID) and copies
    /// of the OMS tables of the main database (DatabaseBackup: the tables as a DataSet's XML with
    /// its schema, and as an .xls workbook to read), each folder with its index (index.json).
    /// </summary>
    public static class OMSBackup
    {
        /// <summary>
        /// Shared by both stores. Every index read, change and write happens inside it, so two
        /// backups made at once cannot take the same next ID or drop each other's entries.
        /// </summary>
        private static readonly object locker = new object();

        public static string FileBackupPath
        {
            // Backslashes become '/' and the result ends with '/', so callers append a GUID or
            // file name directly.
            get { return OMSPath.pathCityTempSolution.Replace('\\', '/') + "FileBackup/"; }
        }

        public static string DatabaseBackupPath
        {
            get { return OMSPath.pathCityTempSolution.Replace('\\', '/') + "DatabaseBackup/"; }
        }

        /// <summary>
        /// Gives an empty list when index.json is missing or deserializes to null, so a new store
        /// starts with no entries.
        /// </summary>
        private static List<T> Index<T>(string folder)
        {
            string file = folder + "index.json";
            return File.Exists(file) ? JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(file, Encoding.UTF8)) ?? new List<T>() : new List<T>();
        }

        private static void SaveIndex<T>(string folder, List<T> items)
        {
            // Creates the folder first, so saving the index of a store that does not exist yet
            // still works.
            Directory.CreateDirectory(folder);
            File.WriteAllText(folder + "index.json", JsonConvert.SerializeObject(items, Formatting.Indented), Encoding.UTF8);
        }

        #region 文件备份

        public static List<SaveFileIndexItem> Files()
        {
            // Each call reads the file afresh; changing the returned list does not change the
            // index.
            lock (locker) return Index<SaveFileIndexItem>(FileBackupPath);
        }

        /// <summary>
        /// Keeps a copy of the file as it is now, recorded with the name of the method that is
        /// about to change it; a file that does not exist yet is left alone.
        /// </summary>
        public static void SaveFile(string path, string functionName)
        {
            // Nothing is recorded for a missing file, so the first write of a new file leaves no
            // backup.
            if (!File.Exists(path))
            {
                return;
            }
            lock (locker)
            {
                // Read inside the lock, so the new ID is computed from the latest index.
                var items = Index<SaveFileIndexItem>(FileBackupPath);
                // The ID is one above the highest present, starting at 1. Deleting the highest
                // entry lets its ID be used again: with 1, 2, 3 and 3 deleted, the next is 3.
                var item = new SaveFileIndexItem
                {
                    ID = items.Count == 0 ? 1 : items.Max(i => i.ID) + 1,
                    saveTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    functionName = functionName,
                    filePath = Path.GetFullPath(path.Replace('\\', '/')),
                    fileName = Path.GetFileName(path.Replace('\\', '/')),
                    guid = Guid.NewGuid().ToString("N")
                };
                Directory.CreateDirectory(FileBackupPath);
                // The copy is named only by the GUID ("N" gives 32 hex digits without hyphens).
                // The index entry is its only link back to the original name and path.
                File.Copy(path, FileBackupPath + item.guid, true);
                // The entry is added only after the copy succeeded, so a failed copy leaves the
                // index unchanged.
                items.Add(item);
                SaveIndex(FileBackupPath, items);
            }
        }

        /// <summary>
        /// The name of the method that called the method calling this one.
        /// </summary>
        public static string Caller()
        {
            try
            {
                // Frame 0 is Caller itself and frame 1 the method calling it, so frame 2 is that
                // method's caller. A shallower stack gives a null frame, and the exception is
                // caught so "?" comes back.
                return new StackTrace().GetFrame(2).GetMethod().Name;
            }
            catch
            {
                return "?";
            }
        }

        public static SaveFileIndexItem FileItem(int id)
        {
            // Reads through Files, so the lock is held for the read only; null when no entry has
            // the ID.
            return Files().FirstOrDefault(i => i.ID == id);
        }

        public static string FileCopy(SaveFileIndexItem item)
        {
            // Only builds the path; it does not check that the copy exists.
            return FileBackupPath + item.guid;
        }

        public static void DeleteFile(int id)
        {
            lock (locker)
            {
                var items = Index<SaveFileIndexItem>(FileBackupPath);
                // ToList lets entries be removed while looping. Every entry with the ID goes with
                // its copy, and the index is written back even when none matched.
                foreach (var item in items.Where(i => i.ID == id).ToList())
                {
                    System.IO.File.Delete(FileBackupPath + item.guid);
                    items.Remove(item);
                }
                SaveIndex(FileBackupPath, items);
            }
        }

        #endregion

        #region 数据库备份

        public static List<SaveDatabaseIndexItem> Databases()
        {
            lock (locker) return Index<SaveDatabaseIndexItem>(DatabaseBackupPath);
        }

        public static SaveDatabaseIndexItem DatabaseItem(int id)
        {
            // Null when no entry has the ID.
            return Databases().FirstOrDefault(i => i.ID == id);
        }

        private static string Size(long bytes)
        {
            // Kilobytes with at most two decimals: 1536 bytes gives "1.5KB" and 2048 gives "2KB".
            return (bytes / 1024.0).ToString("0.##") + "KB";
        }

        /// <summary>
        /// The OMS tables (EnumCollection.OMSTableList) that the main database holds, read whole.
        /// </summary>
        public static DataSet ReadTables(out int success, out int failure)
        {
            var ds = new DataSet("OMS");
            // success counts tables read. failure counts tables missing from the database or whose
            // read threw, so their sum is the number of names in OMSTableList.
            success = failure = 0;
            foreach (string name in EnumCollection.OMSTableList.Keys)
            {
                try
                {
                    if (!DbOper.ExistTable(name))
                    {
                        failure++;
                        continue;
                    }
                    DataTable dt = DbOper.DataGetTableData(name);
                    // Renamed to the OMS name so the XML, the workbook sheet and ApplyDatabase's
                    // OMSTableList check all see it.
                    dt.TableName = name;
                    ds.Tables.Add(dt);
                    success++;
                }
                catch (Exception ex)
                {
                    // The failure is logged and the loop goes on, so one bad table does not stop
                    // the rest.
                    ErrorLoger.WriteLog("OMS|DatabaseBackup", name + "：" + ex.Message);
                    failure++;
                }
            }
            return ds;
        }

        /// <summary>
        /// Records a backup file (a DataSet's XML) of the main database: its workbook is written
        /// beside it and it joins the index.
        /// </summary>
        public static SaveDatabaseIndexItem AddDatabase(string file, int success, int failure)
        {
            // The tables are read back from the file rather than passed in, so any XML backup with
            // its schema can be recorded this way.
            var ds = new DataSet();
            ds.ReadXml(file, XmlReadMode.ReadSchema);
            string xls = Path.ChangeExtension(file, ".xls");
            // Written before the lock is taken, beside the XML with the same name and .xls.
            WriteWorkbook(ds, xls);
            // The server, database and login of the main connection string are recorded as the
            // backup's source.
            var conn = new SqlConnectionStringBuilder(ConnectionStringManager.WorkflowConnectionString);
            lock (locker)
            {
                var items = Index<SaveDatabaseIndexItem>(DatabaseBackupPath);
                // Sizes are measured after both files exist. The counts are kept as text, and
                // successFailureTotal joins them: 5 read and 2 failed give "5/2/7".
                var item = new SaveDatabaseIndexItem
                {
                    ID = items.Count == 0 ? 1 : items.Max(i => i.ID) + 1,
                    saveTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    fileName = Path.GetFileName(file),
                    IP = conn.DataSource,
                    dbName = conn.InitialCatalog,
                    userName = conn.UserID,
                    password = conn.Password,
                    size = Size(new FileInfo(file).Length),
                    xlsSize = Size(new FileInfo(xls).Length),
                    successTableNum = success.ToString(),
                    failureTableNum = failure.ToString(),
                    totalTableNum = (success + failure).ToString(),
                    successFailureTotal = success + "/" + failure + "/" + (success + failure)
                };
                items.Add(item);
                SaveIndex(DatabaseBackupPath, items);
                return item;
            }
        }

        /// <summary>
        /// Backs the OMS tables of the main database up.
        /// </summary>
        public static SaveDatabaseIndexItem SaveDatabase()
        {
            int success, failure;
            DataSet ds = ReadTables(out success, out failure);
            Directory.CreateDirectory(DatabaseBackupPath);
            // Named by the time to the millisecond (17 digits), so backups sort by time.
            string file = DatabaseBackupPath + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".xml";
            // WriteSchema keeps the column types, which ReadSchema needs to rebuild the tables in
            // AddDatabase and ApplyDatabase.
            ds.WriteXml(file, XmlWriteMode.WriteSchema);
            return AddDatabase(file, success, failure);
        }

        private static void WriteWorkbook(DataSet ds, string file)
        {
            var workbook = new HSSFWorkbook();
            foreach (DataTable dt in ds.Tables)
            {
                ISheet sheet = workbook.CreateSheet(dt.TableName);
                // Row 0 holds the column names, so data starts at row 1.
                IRow header = sheet.CreateRow(0);
                for (int c = 0; c < dt.Columns.Count; c++)
                {
                    header.CreateCell(c).SetCellValue(dt.Columns[c].ColumnName);
                }
                // An .xls sheet holds at most 65536 rows, so with the header there is room for
                // 65535 data rows. Rows past that stay in the XML only.
                for (int r = 0; r < dt.Rows.Count && r < 65535; r++)
                {
                    IRow row = sheet.CreateRow(r + 1);
                    for (int c = 0; c < dt.Columns.Count; c++)
                    {
                        // Every value is written as text; DBNull becomes an empty string.
                        row.CreateCell(c).SetCellValue(Convert.ToString(dt.Rows[r][c]));
                    }
                }
            }
            using (var stream = System.IO.File.Create(file))
            {
                workbook.Write(stream);
            }
        }

        /// <summary>
        /// Puts the tables of a backup back: each table's rows are replaced by the backup's.
        /// </summary>
        public static int ApplyDatabase(SaveDatabaseIndexItem item)
        {
            var ds = new DataSet();
            // The file is looked up by its fileName in the database backup folder.
            ds.ReadXml(DatabaseBackupPath + item.fileName, XmlReadMode.ReadSchema);
            int rows = 0;
            foreach (DataTable dt in ds.Tables)
            {
                // Only tables that are OMS tables and exist in the database now are restored;
                // other tables in the file are skipped.
                if (!EnumCollection.OMSTableList.ContainsKey(dt.TableName) || !DbOper.ExistTable(dt.TableName))
                {
                    continue;
                }
                // Brackets quote the name and any ']' in it is doubled, as SQL Server needs for
                // identifiers.
                string table = "[" + dt.TableName.Replace("]", "]]") + "]";
                // Backup columns that the current table no longer has are left out of the insert.
                var columns = dt.Columns.Cast<DataColumn>().Where(c => DbOper.ExistField(dt.TableName, c.ColumnName)).ToList();
                // All current rows go first; then each backup row is inserted on its own, with
                // @p0, @p1… matching the column positions.
                DbOper.ExecuteNonQuery("delete from " + table);
                string insert = "insert into " + table + " (" + string.Join(",", columns.Select(c => "[" + c.ColumnName.Replace("]", "]]") + "]")) + ") values ("
                    + string.Join(",", columns.Select((c, i) => "@p" + i)) + ")";
                foreach (DataRow row in dt.Rows)
                {
                    DbOper.ExecuteNonQuery(insert, columns.Select((c, i) => new SqlParameter("@p" + i, row[c] ?? DBNull.Value)).ToArray());
                    rows++;
                }
            }
            // The count is of rows inserted across all tables.
            return rows;
        }

        public static void DeleteDatabase(int id)
        {
            lock (locker)
            {
                var items = Index<SaveDatabaseIndexItem>(DatabaseBackupPath);
                foreach (var item in items.Where(i => i.ID == id).ToList())
                {
                    // The XML and the workbook beside it are deleted together with the entry.
                    System.IO.File.Delete(DatabaseBackupPath + item.fileName);
                    System.IO.File.Delete(Path.ChangeExtension(DatabaseBackupPath + item.fileName, ".xls"));
                    items.Remove(item);
                }
                SaveIndex(DatabaseBackupPath, items);
            }
        }

        #endregion
    }
}
