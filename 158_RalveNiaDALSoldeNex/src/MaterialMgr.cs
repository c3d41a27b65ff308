/*
 * Manages a material library table and per-project material detail records, building SQL as
 * strings and running it through DatabaseHelper.PatrolDBInstance. ImportMaterialLib reads an Excel
 * file from an upload folder chosen by material type. It stamps each row with that type in EXIST
 * and writes the rows to CIV_GCGL_MATERIALLIB_GL through a column-mapping table. Neither delete
 * method removes rows: each negates EXIST, so queries filtered on a positive EXIST no longer
 * return them. Every public method reports through statusCode ("0000" on success) and errMsg, and
 * returns -1 or null on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using RalveNia.DAL.PRINOTO_IDAL;
using DatabaseDAL;
using System.Data;
using System.IO;



namespace RalveNia.DAL.SoldeNex
{
    // DatabaseDAL.DatabaseHelper is 104's (RalveNia.DAL.DatabaseDAL, a namespace of this program, would hide it).
    using DatabaseDAL = global::DatabaseDAL;
    /// <summary>
    /// 材料管理类
    /// </summary>
    public class MaterialMgr :IMaterialMgr
    {
        /// <summary>
        /// 导入材料库
        /// </summary>
        /// <param name="fileName">不包含路径的文件名</param>
        /// <param name="type">材料类型 1:主材,3:水表</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int ImportMaterialLib(string fileName, int type, out string statusCode, out string errMsg)
        {
            // A blank or whitespace name is rejected before any path is built, so no folder lookup
            // happens.
            if (string.IsNullOrWhiteSpace(fileName))
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的导入源";
                return -1;
            }
            // Only types 1 and 3 have an upload subfolder; any other value falls through to status
            // 5001 at the end.
            if (type == 1 || type == 3)
            {
                //检测文件是否存在
                string filepath = "材料库";
                if (type == 1)
                    filepath += "\\主材";
                else if (type == 3)
                    filepath += "\\水表";

                // The upload root is found by taking two GetParent steps up from the application
                // base directory and appending a fixed BufFile subpath.
                string currentpath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UpLoadFiles\\";

                string baseDir = currentpath + SyraTix.Util.PathManager.GetPathByFlag("GLGCT_HB") + "\\" + filepath;
                // fileName is overwritten with the full path, so the short name from the caller is
                // no longer available after this point.
                fileName = baseDir + "\\" + fileName;
                // The containment check runs before the existence check, so a name such as
                // "..\x.xls" that resolves outside baseDir fails with 2001 even if the file
                // exists.
                if (!IsInsideFolder(baseDir, fileName) || !File.Exists(fileName))
                {
                    statusCode = "2001";
                    errMsg = "EX22001:待导入的源文件不存在";
                    return -1;
                }
                try
                {
                    //读取文件
                    DataTable dt = new DataTable();

                    // These six column captions are the headers expected in the spreadsheet, and
                    // the model DataSet passes them to Excel2DataSet.
                    dt.Columns.Add("材料名称");
                    dt.Columns.Add("单位");
                    dt.Columns.Add("规格型号");
                    dt.Columns.Add("价格");
                    dt.Columns.Add("厂家");
                    dt.Columns.Add("定价时间");
                    
                    DataSet dsModel = new DataSet();
                    dsModel.Tables.Add(dt);
                    // Excel2DataSet also writes errMsg, but only a null or table-less result is
                    // treated as failure here.
                    DataSet ds = CitySupport.ImportOper.Excel2DataSet(fileName, dsModel, out errMsg);

                    if (ds == null || ds.Tables.Count == 0)
                    {
                        statusCode = "2007";
                        errMsg = "EX32007:读取水表信息时失败";
                        return -1;
                    }
                    DataTable dataInfo = ds.Tables[0];
                    // EXIST holds the material type, so an imported row starts as 1 or 3, and a
                    // later DeleteMaterialLib turns it into -1 or -3.
                    dataInfo.Columns.Add("EXIST");
                    for (int i = 0; i < dataInfo.Rows.Count; i++)
                    {
                        dataInfo.Rows[i]["EXIST"] = type;
                    }

                    // Clone copies only the schema, EXIST included, so the table has no rows and
                    // each column's DataType can still be changed to string.
                    DataTable tabFormat = dataInfo.Clone();
                    for (int i = 0; i < tabFormat.Columns.Count; i++)
                    {
                        tabFormat.Columns[i].DataType = Type.GetType("System.String");
                    }
                    // The mapping table gets a blank row first and then a row that pairs each
                    // spreadsheet caption with its database column, such as 价格 to PRICE.
                    DataRow dr2 = tabFormat.NewRow();
                    DataRow dr = tabFormat.NewRow();
                    dr["材料名称"] = "MATERIALNAME";
                    dr["单位"] = "UNIT";
                    dr["规格型号"] = "SPEC";
                    dr["价格"] = "PRICE";
                    dr["厂家"] = "PRODUCTOR";
                    dr["定价时间"] = "PRICETIME";

                
                    tabFormat.Rows.Add(dr2);
                    tabFormat.Rows.Add(dr);
                
                    // The table name tells DataTable2DBTable which database table receives the
                    // rows.
                    tabFormat.TableName = "CIV_GCGL_MATERIALLIB_GL";
                    //写入数据库
                    CitySupport.ImportOper.DataTable2DBTable(dataInfo, tabFormat, out errMsg);
                    // A failure message set by DataTable2DBTable in errMsg is reported as a failed save.
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        // A save failure keeps the errMsg from DataTable2DBTable and adds no code
                        // of its own.
                        statusCode = "1003";
                        return -1;
                    }
                    statusCode = "0000";

                    return 1;
                }
                catch (Exception ex)
                {
                    // Any exception from reading or saving ends here, and its message goes back as
                    // errMsg.
                    statusCode = "0001";
                    errMsg = ex.Message;
                    return -1;
                }
            }
            else
            {
                statusCode = "5001";
                errMsg = "EX25001:不合法的材料类型";
                return -1;
            }
        }

        /// <summary>
        /// 删除材料库
        /// </summary>
        /// <param name="materialID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int DeleteMaterialLib(int materialID, out string statusCode, out string errMsg)
        {
            // IDs are expected to be positive, so zero or a negative value is rejected before any
            // SQL runs.
            if (materialID <= 0)
            {
                statusCode = "5001";
                errMsg = "EX15001:不合法的材料索引";
                return -1;
            }
            // Negating EXIST is a soft delete, and the EXIST > 0 guard makes a repeat call update
            // nothing: for example, 3 becomes -3, and a second call returns 0.
            string sql = "update CIV_GCGL_MATERIALLIB_GL set EXIST = EXIST * (-1) where EXIST > 0 and ID = " + materialID;
            int n = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out errMsg);
            // Both a negative row count and a non-empty errMsg from the helper count as failure.
            if (n < 0 || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX21003:删除材料失败";
                return -1;
            }

            statusCode = "0000";
            // On success the number of updated rows is returned, which is 0 when the ID is absent
            // or already deleted.
            return n;
        }
        /// <summary>
        /// 查看材料库
        /// </summary>
        /// <param name="name"></param>
        /// <param name="spec"></param>
        /// <param name="priceTime"></param>
        /// <param name="type"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortField"></param>
        /// <param name="isDesc"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<MaterialDetail> GetMaterialLib(string name, string spec, string priceTime, string type, int pageSize, int pageNum,
            string sortField, string isDesc, out int totalNum, out string statusCode, out string errMsg)
        {
            // "1 = 1" lets each optional filter below be added with a leading "and", whether or
            // not an earlier filter was added.
            string sql = "select * from CIV_GCGL_MATERIALLIB_GL where 1 = 1 ";
            if (!string.IsNullOrWhiteSpace(name))
            {
                // Each text filter is a substring match, with single quotes doubled by SqlText.
                sql += " and MATERIALNAME like '%" + SqlText(name) + "%'";
            }
            if (!string.IsNullOrWhiteSpace(spec))
            {
                sql += " and SPEC like '%" + SqlText(spec) + "%'";
            }
            if (!string.IsNullOrWhiteSpace(priceTime))
            {
                sql += " and PRICETIME like '%" + SqlText(priceTime) + "%'";
            }
            if (!string.IsNullOrWhiteSpace(type))
            {
                int nType;
                // A type that is not an integer stops the query with the same failure code as a
                // database error.
                if (!int.TryParse(type, out nType))
                {
                    totalNum = 0;
                    statusCode = "1004";
                    errMsg = "EX31004:获取材料库失败";
                    return null;
                }
                // A positive type returns only rows that have not been soft-deleted, because
                // deletion makes EXIST negative.
                sql += " and EXIST = " + nType;
            }
            // The count is taken before paging wraps the query, so totalNum covers every filtered
            // row, not just one page.
            totalNum = DatabaseDAL.DatabaseHelper.PatrolDBInstance.GetRecordCount(sql, out errMsg);
            // Paging applies only when both sizes are positive and the sort field passes
            // IsSafeFieldName; otherwise every matching row is returned unsorted.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortField) && IsSafeFieldName(sortField))
            {
                // The bounds are computed from the page number: pageSize 10 and pageNum 3 give
                // startno 21 and endno 31.
                int startno = pageSize * (pageNum - 1) + 1;
                int endno = pageSize * pageNum + 1;
                // Only the exact string "desc" selects descending order, so any other value sorts
                // ascending.
                sql = DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(sql, sortField, startno, endno, isDesc == "desc");

            }
            DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out errMsg);
            // errMsg is compared with "", so the helper is relied on to return an empty string,
            // not null, on success.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取材料库失败";
                return null;
            }
            List<MaterialDetail> list = new List<MaterialDetail>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // A row whose ID, PRICE or EXIST cannot be converted is dropped without notice, so
                // the list can be shorter than the rows read.
                try
                {
                    MaterialDetail model = new MaterialDetail();
                    model.ID = Convert.ToInt32(dt.Rows[i]["ID"]);
                    model.Name = dt.Rows[i]["MATERIALNAME"].ToString();
                    model.Unit = dt.Rows[i]["UNIT"].ToString();
                    model.Spec = dt.Rows[i]["SPEC"].ToString();
                    model.Price = Convert.ToDouble(dt.Rows[i]["PRICE"]);
                    model.Productor = dt.Rows[i]["PRODUCTOR"].ToString();
                    model.PriceTime = dt.Rows[i]["PRICETIME"].ToString();
                    model.Exist = Convert.ToInt32(dt.Rows[i]["EXIST"]);
                    list.Add(model);
                }
                catch
                { }
            }
            statusCode = "0000";
            return list;
        }

        /// <summary>
        /// 更新工程用料
        /// </summary>
        /// <param name="details"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateMeterMaterialDetail(List<MaterialDetail> details, out string statusCode, out string errMsg)
        {
            // A null or empty list is rejected before any SQL is built.
            if (details == null || details.Count == 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:用料明细为空";
                return -1;
            }
            // errMsg collects a note for each skipped detail. A detail is skipped if it has no
            // project or its EXIST is 0.
            errMsg = "";

            string mutilsql = "";
            string itemsql = "";

            //将信息全部存入数据库
            for (int i = 0; i < details.Count; i++)
            {
                MaterialDetail detail = details[i];
                if (detail.ProjectID <= 0)
                {
                    errMsg += " 不明确的工程";
                    continue;
                }
                if (detail.Exist == 0)
                {
                    errMsg += " 不明确的材料类型";
                    continue;
                }
                // An ID of zero or less means a new record, so a row is inserted with ISCONFIRM
                // set to 0 and with the detail's Exist.
                if (detail.ID <= 0)
                {
                    itemsql = "insert into CIV_GCGL_METERPROJECT_MATERIAL_GL(PROJECTID,NAME,SPEC,UNIT,NUM,INOUT\r\n" +
                        "                        ,PRICE,PRODUCTOR,PRICETIME,ISCONFIRM,EXIST) values({0},'{1}','{2}','{3}',{4},{5},{6},'{7}','{8}',0,{9});";
                    itemsql = string.Format(itemsql, detail.ProjectID, SqlText(detail.Name), SqlText(detail.Spec), SqlText(detail.Unit), detail.Num, detail.InOut, detail.Price,
                       SqlText(detail.Productor), SqlText(detail.PriceTime), detail.Exist);
                }
                else
                {
                    // An update changes only the descriptive fields and looks the row up by ID,
                    // with {0} bound to detail.ID. PROJECTID, ISCONFIRM and EXIST are left as
                    // stored.
                    itemsql = "update CIV_GCGL_METERPROJECT_MATERIAL_GL set NAME = '{1}',SPEC = '{2}',UNIT = '{3}'\r\n" +
                        "                        ,NUM = {4},INOUT = {5},PRICE = {6},PRODUCTOR = '{7}',PRICETIME = '{8}' where ID = {0};";
                    itemsql = string.Format(itemsql, detail.ID, SqlText(detail.Name), SqlText(detail.Spec), SqlText(detail.Unit), detail.Num, detail.InOut, detail.Price,
                        SqlText(detail.Productor), SqlText(detail.PriceTime));
                }
                // Each statement ends with a semicolon, so the concatenated text runs as one
                // batch.
                mutilsql += itemsql;
            }
            // If every detail was skipped, nothing runs, and 0 is returned with status 0000 while
            // errMsg keeps the skip notes.
            if (string.IsNullOrWhiteSpace(mutilsql))
            {
                statusCode = "0000";
                return 0;
            }
          
            //导入到数据库  
            int n= DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQueryMul(mutilsql, out errMsg);
            if (n < 0 || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX21003:保存工程用料明细失败";
                // On failure the helper's count is returned as it is, so the result may be
                // negative or not.
                return n;
            }

            statusCode = "0000";
            return n;
        }
        /// <summary>
        /// 删除用料明细
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int DeleteMeterMaterialDetail(string ID, out string statusCode, out string errMsg)
        {
            // The record ID arrives as text, so it is checked for blankness and then parsed as a
            // long.
            if (string.IsNullOrWhiteSpace(ID))
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的用料记录";
                return -1;
            }
            long nID;
            // A non-numeric ID gets the same code and message as a failed delete.
            if (!long.TryParse(ID, out nID))
            {
                statusCode = "1003";
                errMsg = "EX21003:删除工程用料失败";
                return -1;
            }
            // This is a soft delete like DeleteMaterialLib's: a positive EXIST is negated, and
            // rows already deleted are left alone.
            string sql = "update CIV_GCGL_METERPROJECT_MATERIAL_GL set EXIST = EXIST * (-1) where EXIST > 0 and ID = " + nID;
            int i = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out errMsg);
            if (errMsg != "" || i < 0)
            {
                statusCode = "1003";
                errMsg = "EX21003:删除工程用料失败";
                return -1;
            }
            statusCode = "0000";
            return i;
        }
        /// <summary>
        /// 获取工程用料明细
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="type">1:主材 3:水表</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<MaterialDetail> GetMeterMaterialDetail(int projectID, int type, out string statusCode, out string errMsg)
        {
            if (projectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }
            // Only positive types are accepted, so soft-deleted rows, which have a negative EXIST,
            // are never returned.
            if (type <= 0)
            {
                statusCode = "3001";
                errMsg = "EX23001:不明确的材料类型";
                return null;
            }
            string sql = "select * from CIV_GCGL_METERPROJECT_MATERIAL_GL where PROJECTID = {0} and EXIST = {1}";
            // Both values are integers that were checked above, so they are formatted straight
            // into the SQL.
            sql = string.Format(sql, projectID, type);
            DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取工程用料信息失败";
                return null;
            }
            List<MaterialDetail> list = new List<MaterialDetail>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Conversion failures, such as a null NUM or ISCONFIRM, silently drop that row
                // from the result.
                try
                {
                    MaterialDetail m = new MaterialDetail();
                    m.ID = Convert.ToInt32(dt.Rows[i]["ID"]);
                    m.ProjectID = Convert.ToInt32(dt.Rows[i]["PROJECTID"]);
                    m.Name = dt.Rows[i]["NAME"].ToString();
                    m.Spec = dt.Rows[i]["SPEC"].ToString();
                    m.Unit = dt.Rows[i]["UNIT"].ToString();
                    m.Num = Convert.ToInt32(dt.Rows[i]["NUM"]);
                    m.InOut = Convert.ToInt32(dt.Rows[i]["INOUT"]);
                    m.Price = Convert.ToDouble(dt.Rows[i]["PRICE"]);
                    m.IsConfirm = Convert.ToInt32(dt.Rows[i]["ISCONFIRM"]);
                    m.Exist = Convert.ToInt32(dt.Rows[i]["EXIST"]);
                    m.Remark = dt.Rows[i]["REMARK"].ToString();
                    m.PriceTime = dt.Rows[i]["PRICETIME"].ToString();
                    m.Productor = dt.Rows[i]["PRODUCTOR"].ToString();
                    list.Add(m);
                }
                catch
                { }
            }
            statusCode = "0000";
            return list;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Single quotes are doubled so that a value can sit inside a quoted SQL literal: a'b
            // becomes a''b. Null stays null, and string.Format writes it as empty.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 检查排序字段是否为合法的字段名
        /// </summary>
        private static bool IsSafeFieldName(string field)
        {
            // The field must start with a letter or underscore and then contain only letters,
            // digits, underscores or dots, so "t.PRICE" passes and "PRICE desc" fails.
            return field != null && Regex.IsMatch(field.Trim(), @"^[A-Za-z_][A-Za-z0-9_\.]*$");
        }

        /// <summary>
        /// 检查文件路径是否位于指定目录之内
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            try
            {
                // A trailing separator is added so that a sibling such as "主材2" does not count as
                // being inside "主材".
                string fullBase = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // GetFullPath resolves ".." segments, so the comparison is made on the real
                // target.
                string fullPath = Path.GetFullPath(path);
                // The comparison ignores case, which matches Windows path rules.
                return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // A path that GetFullPath cannot resolve, for example one with illegal characters,
                // counts as outside.
                return false;
            }
        }

    }
}
