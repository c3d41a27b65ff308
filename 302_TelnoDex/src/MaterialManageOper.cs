/*
 * Reads and writes the material library table 工单材料库表 and the usage table 工单材料使用表. It builds SQL
 * text with single quotes doubled through EscapeSql and reports results through statusCode and
 * errMsg out parameters, with "0000" meaning success. Several reads first check for the columns
 * 材质, 总价 and 是否删除 and add any missing ones in one transaction before querying, so they change the
 * schema as a side effect. Paged reads count the filtered query with GetRecordCount and then wrap
 * it with GetPagedQuerySql2. The Excel import checks headers against the table's columns, turns
 * each row into a MERGE through GetMergrSqlByFieldsFP, and runs them all as one batch in one
 * transaction.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System.IO;

namespace TelnoDex
{
    /// <summary>
    /// 材料管理操作类
    /// </summary>
    public partial class MaterialManageOper
    {

        /// <summary>
        /// Returns one page, or all rows, of the library table. It filters by exact 材料名称 and/or by
        /// a substring of 材料名称 or 规格, and totalNum is the filtered count before paging. It throws
        /// if the schema update fails, and returns an empty list with "1006" when the sort list is
        /// rejected or the query fails.
        /// </summary>
        public List<MaterialDetail> FetchMaterialKuFP(int pageSize, int pageIndex, string sortFields, string direction, string name, string info, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";


            // Each check writes errMsg, so only the second call's text survives; the two flags
            // decide which ALTER statements are queued below.
            bool exitTexture = DatabaseHelper.Instance.ExistColumn("工单材料库表", "材质", out errMsg);
            bool exitTexture2 = DatabaseHelper.Instance.ExistColumn("工单材料使用表", "材质", out errMsg);
 
            System.Collections.ArrayList sqlArray = new System.Collections.ArrayList();
            if (!exitTexture)
                sqlArray.Add("alter table 工单材料库表 add 材质 varchar(50) NULL");
            if (!exitTexture2)
                sqlArray.Add("alter table 工单材料使用表 add 材质 varchar(50) NULL");
            // The list may be empty when both columns exist; a false result aborts with an
            // exception rather than with a status code.
            bool b = DatabaseHelper.Instance.ExecuteTransation(sqlArray);
            if (!b)
                throw new Exception("更新工单材料库表失败");

            List<MaterialDetail> result = new List<MaterialDetail>();
            // The "where 1=1" lets every optional filter start with " and".
            string sql = "SELECT * FROM 工单材料库表 where 1=1";

          
            if (!string.IsNullOrEmpty(name))
                sql += string.Format(" and 材料名称 = '{0}'", EscapeSql(name));
            if (!string.IsNullOrEmpty(info))
                sql += string.Format(" and (材料名称 like '%{0}%' or 规格 like '%{0}%')", EscapeSql(info.Trim()));

            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            // Paging happens only when both numbers are positive and sortFields is not blank;
            // otherwise the whole filtered set is returned with no ORDER BY.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // sortFields goes into the SQL text without escaping, so IsSortFieldList must
                // accept it first.
                if (!IsSortFieldList(sortFields))
                {
                    statusCode = "1006";
                    errMsg = errMsg + "排序字段格式不正确";
                    return result;
                }
                // Example: pageSize 10 and pageIndex 3 give beginRecord 21 and endRecord 31. The
                // descending flag is set only when direction is exactly lowercase "desc".
                int beginRecord = pageSize * (pageIndex - 1) + 1;
                int endRecord = pageSize * (pageIndex) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, beginRecord, endRecord, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return result;
            }

            foreach (DataRow row in dt.Rows)
            {
                MaterialDetail mDetail = new MaterialDetail();
                mDetail.ID = DBTool.ToInt(row["ID"]);
                mDetail.Name = Convert.ToString(row["材料名称"]);


                mDetail.Texture = Convert.ToString(row["材质"]);
                mDetail.Specifications = Convert.ToString(row["规格"]);
                mDetail.Unit = Convert.ToString(row["单位"]);
                // A DBNull price or stock maps to 0, while the text columns go through
                // Convert.ToString, which turns DBNull into an empty string.
                mDetail.Price = row["价格"] == DBNull.Value ? 0 : Convert.ToDouble(row["价格"]);
                mDetail.Firm = Convert.ToString(row["厂商"]);
                mDetail.Stock = row["库存量"] == DBNull.Value ? 0 : Convert.ToDouble(row["库存量"]);

                result.Add(mDetail);
            }
            return result;
        }

        /// <summary>
        /// 导出材料库数据
        /// </summary>
        /// <param name="info"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportMaterialKuFP(string sortFields, string direction, string name, string info, string ids, out string statusCode, out string errMsg)
        {
            // Uses the same name and info filters as FetchMaterialKuFP plus an optional ID list,
            // sorts if asked, and writes the rows to a spreadsheet. The one returned element is
            // the file name from Export2Excel, whose statusCode and errMsg replace the ones set
            // here.
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();
            string sql = "SELECT ID,材料名称,材质,规格,厂商,单位,价格 FROM 工单材料库表 where 1=1";
            if (!string.IsNullOrEmpty(name))
            {
                sql += string.Format(" and 材料名称 = '{0}'", EscapeSql(name));
            }
            if (!string.IsNullOrEmpty(info))
            {
                sql += string.Format(" and (材料名称 like '%{0}%' or 规格 like '%{0}%')", EscapeSql(info.Trim()));
            }
            if (!string.IsNullOrEmpty(ids))
            {
                // Each comma-separated id is escaped and quoted, e.g. "3,5" becomes " and ID in
                // ('3','5')".
                sql += string.Format(" and ID in ({0})", string.Join(",", ids.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrEmpty(sortFields))
            {
                if (!IsSortFieldList(sortFields))
                {
                    statusCode = "1006";
                    errMsg = errMsg + "排序字段格式不正确";
                    return result;
                }
                // Sorting here appends ORDER BY directly instead of paging. direction must not be
                // null when sortFields is set, because ToLower is called on it; any value other
                // than asc or desc (in any case) leaves the database's default direction.
                sql += " order by " + sortFields;
                if (direction.ToLower() == "desc" || direction.ToLower() == "asc")
                {
                    sql += " " + direction;
                }
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return result;
            }
            // These columns are dropped if the table arrived with them, so only the material
            // fields reach the spreadsheet. DataColumnCollection.Remove throws if 材料编号 is absent
            // while 材料类型 is present.
            if (dt.Columns.Contains("材料类型"))
            {
                dt.Columns.Remove("材料类型");
                dt.Columns.Remove("材料编号");
            }
            if (dt.Columns.Contains("库存量"))
                dt.Columns.Remove("库存量");



            string filName = CitySupport.ExportOper.Export2Excel(dt, "工单材料库表信息", out statusCode, out errMsg);
            result.Add(filName);
            return result;
        }

        /// <summary>
        /// 编辑材料库表信息
        /// </summary>
        /// <param name="info"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int EditMaterialInfoFP(MaterialDetail info, out string statusCode, out string errMsg)
        {
            // Updates one library row by ID and returns the number of affected rows; when no row
            // changes it sets "2001".
            int result = 0;
            statusCode = "0000";
            errMsg = "";
            string sql = "update 工单材料库表 set" +
                          " 材料名称= '{0}',材质= '{1}' ,规格 = '{2}',单位 = '{3}' ,价格 = {4} ,厂商='{6}' where ID = {5}";
            sql = string.Format(sql, EscapeSql(info.Name), EscapeSql(info.Texture), EscapeSql(info.Specifications), EscapeSql(info.Unit), 
                info.Price, info.ID, EscapeSql(info.Firm));
            result = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            if (result > 0)
            {
                return result;
            }
            // Zero affected rows covers both an ID that does not exist and a statement that
            // failed.
            statusCode = "2001";
            errMsg = errMsg + errMsg;
            return result;

        }

        /// <summary>
        /// 添加材料库表信息
        /// </summary>
        /// <param name="info"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int AddMaterialInfoFP(MaterialDetail info, out string statusCode, out string errMsg)
        {
            // Inserts a library row without supplying an ID. The price is passed inside quotes
            // ('{4}'), which leaves the conversion to the database. Returns the affected row
            // count, or sets "2001" when nothing was inserted.
            int result = 0;
            statusCode = "0000";
            errMsg = "";
            string sql = @"insert into  工单材料库表(材料名称,材质,规格,单位 ,价格,厂商)
                      values('{0}','{1}','{2}','{3}','{4}','{5}') ";
            sql = string.Format(sql, EscapeSql(info.Name), EscapeSql(info.Texture), EscapeSql(info.Specifications), EscapeSql(info.Unit), info.Price, EscapeSql(info.Firm));
            result = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            if (result > 0)
            {
                return result;
            }
            statusCode = "2001";
            errMsg = errMsg + errMsg;
            return result;


        }

        public List<string> ImportMaterialInfoListFP(string filePath, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Imports an uploaded Excel sheet into 工单材料库表 and returns a one-element list: an empty
            // string on full success, or a message about invalid rows or a count mismatch. Read
            // failures and header failures return an empty list with a status code instead.
            List<string> result = new List<string>();
            //获取上传文件的文件夹路径
            string baseDir = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UpLoadFiles\\";


            // The caller passes a name relative to the BufFile\OutFiles\UpLoadFiles folder, which
            // is found by climbing from the application base directory with two GetParent calls.
            filePath = baseDir + filePath;
            DataTable dt = CitySupport.ImportOper.ExcelToDataTableNPOI(filePath, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1007";
                errMsg = errMsg + errMsg + ",获取excel数据失败";
                return result;
            }
            List<string> fieldsName = new List<string>();

            // Non-blank headers become the candidate fields. ID is removed because it serves only
            // as the MERGE key and is never updated or inserted.
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                string fileName = dt.Columns[i].ColumnName;
                if (!string.IsNullOrEmpty(fileName))
                {

                    fieldsName.Add(fileName);
                }
            }
            fieldsName.Remove("ID");
            bool isImportTrue = true;
            string sql = "";
            string tableName = "工单材料库表";
            List<string> lstID = new List<string>();
            List<string> tableFiledsName = new List<string>();
            // syscolumns and OBJECT_ID are SQL Server catalog lookups that list the table's column
            // names; an empty result is treated as a failure.
            string colSql = string.Format("Select name from syscolumns Where ID=OBJECT_ID('{0}')", tableName);
            DataTable dtCol = DatabaseHelper.Instance.ExecuteDataTable(colSql, out errMsg);
            if (dtCol == null || errMsg != "" || dtCol.Rows.Count == 0)
            {
                statusCode = "1005";
                errMsg = errMsg + ",查询表字段信息失败，请联系管理员";
                return result;
            }
            for (int j = 0; j < dtCol.Rows.Count; j++)
            {
                string filedName = dtCol.Rows[j][0].ToString();
                if (!string.IsNullOrEmpty(filedName))
                {
                    tableFiledsName.Add(filedName);
                }
            }
            tableFiledsName.Remove("ID");
            // Every Excel header other than ID must be an existing table column, otherwise the
            // whole import stops with "1005". Table columns that the sheet lacks are simply left
            // out of the MERGE.
            for (int k = 0; k < fieldsName.Count; k++)
            {
                if (!tableFiledsName.Contains(fieldsName[k]))
                {
                    statusCode = "1005";
                    errMsg = errMsg + "请核对excle表头字段与数据库表中字段是否一致！";
                    return result;
                }
            }
            string canInsertID = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                int ID = -1;
                // The sheet must have an ID column. A blank or non-numeric ID parses to 0, and
                // that 0 is passed to the MERGE as the key.
                int.TryParse(row["ID"].ToString(), out ID);
                if (!lstID.Contains(ID.ToString()))
                {
                    lstID.Add(ID.ToString());

                }

                string upString = "";
                // One MERGE per row is appended to a single batch; an empty string marks a row
                // that failed validation.
                upString = GetMergrSqlByFieldsFP(row, fieldsName, ID.ToString(), "工单材料库表");

                sql += upString;
                if (string.IsNullOrEmpty(upString))
                {
                    isImportTrue = false;
                    // Failed rows are recorded with 1-based numbers, so failures on the first and
                    // fourth data rows give "1,4".
                    canInsertID = canInsertID + (i + 1).ToString() + ",";
                }
            }
            // Any invalid row stops the import before the database is touched. The message is
            // returned as the only element while statusCode is still "0000".
            if (!string.IsNullOrEmpty(canInsertID))
            {
                canInsertID = canInsertID.TrimEnd(',');
                canInsertID = "导入失败,请核对第" + canInsertID + " 条材料名称，单位，价格的格式！";
                result.Add(canInsertID);
                return result;
            }
            // The batch runs on the helper's default connection inside one transaction, so an
            // exception rolls back every MERGE. The finally block always closes the connection.
            System.Data.Common.DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            System.Data.Common.DbCommand dbComm = conn.CreateCommand();
            System.Data.Common.DbTransaction trans = conn.BeginTransaction();
            dbComm.Transaction = trans;
            try
            {
                int count = 0;
                if (!string.IsNullOrEmpty(sql))
                {
                    dbComm.CommandText = sql;
                    // ExecuteNonQuery returns the total rows affected across the batch. Each
                    // single-row MERGE affects one row, so the total normally equals the sheet's
                    // row count; e.g. 20 rows with 18 affected reports 2 unreasonable rows. Commit
                    // runs only when there was SQL to execute.
                    count = dbComm.ExecuteNonQuery();
                    trans.Commit();
                }
                if (dt.Rows.Count != count)
                {

                    int errorN = dt.Rows.Count - count;
                    string MsgStr = "需导入" + dt.Rows.Count + "条材料，成功导入" + count + "条，不合理材料数据" + errorN + "条。";
                    if (!isImportTrue)
                    {
                        MsgStr += "请核对材料名称，单位，价格的格式是否正确！";
                    }
                    result.Add(MsgStr);
                }
                else
                {
                    // An empty string is the success marker that the caller reads.
                    result.Add("");
                }
            }
            catch (Exception ex)
            {
                trans.Rollback();
                statusCode = "11001";
                errMsg = errMsg + ex.Message;
                result.Add("导入失败");
            }
            finally
            {
                conn.Close();
            }
            return result;

        }

        /// <summary>
        /// 根据行信息动态生成merge into的SQL语句
        /// </summary>
        /// <param name="row">DataTable的行信息</param>
        /// <param name="fields">需要拼接的字段</param>
        /// <param name="tableName">目标所在</param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string GetMergrSqlByFieldsFP(DataRow row, List<string> fields, string ID, string tableName)
        {
            // In the template, {0} is the target table, {1} is the key written as a literal in
            // "SELECT {1} ID", {2} is the update clause and {3} is the insert clause. The trailing
            // semicolon lets the rows be joined into one batch.
            string Sql_MERGE = @"MERGE INTO {0} t USING (SELECT {1} ID) s ON (t.ID = s.ID) WHEN matched THEN {2} WHEN NOT matched THEN {3};";

            #region 拼接字段、更新字段信息

            string sFields = "";
            string values = "";
            string updFields = "";
            for (int i = 0; i < fields.Count; i++)
            {
                string fileName = fields[i];
                string value = row[fileName].ToString();
                // 材料名称, 单位 and 价格 are required. An empty value, or a 价格 that float.TryParse
                // rejects, makes the whole row return "", which the import reports as a bad row;
                // other fields may be empty.
                if (fileName.Equals("材料名称") || fileName.Equals("单位") || fileName.Equals("价格"))
                {
                    if (fileName.Equals("价格"))
                    {
                        float price = 0;
                        bool m = float.TryParse(value, out price);
                        if (!m)
                        {
                            return "";
                        }
                    }
                    if (string.IsNullOrEmpty(value))
                    {
                        return "";
                    }
                }

                sFields += string.Format("{0},", fileName);
                // Every value, including 价格, is written as a quoted, escaped string in both the
                // insert list and the update list.
                values += string.Format("'{0}',", EscapeSql(value));
                updFields += string.Format("{0}='{1}',", fileName, EscapeSql(value));
            }
            // Trim removes the trailing comma that the loop leaves on each list.
            sFields = sFields.Trim(',');
            values = values.Trim(',');
            updFields = updFields.Trim(',');

            // Example: fields 材料名称 and 价格 with values "Pipe" and "12.5" and ID "7" yield MERGE
            // INTO 工单材料库表 t USING (SELECT 7 ID) s ON (t.ID = s.ID) WHEN matched THEN update set
            // 材料名称='Pipe',价格='12.5' WHEN NOT matched THEN insert (材料名称,价格) values ('Pipe','12.5');
            string insertStr = string.Format(@"insert ({0}) values ({1})", sFields, values);
            string updateStr = string.Format(@"update set {0}", updFields);
            #endregion

            string Sql_MERGE_F = "";
            Sql_MERGE_F = string.Format(Sql_MERGE, tableName, ID, updateStr, insertStr);
            return Sql_MERGE_F;

        }
        public List<MaterialDetail> FetchAllMaterialKu(out string statusCode, out string errMsg)
        {
            // Returns every library row, with no filter or paging, and adds the 材质 column first if
            // it is missing. ID, 厂商 and 库存量 are not mapped. A failed query gives an empty list
            // with "1006".
            statusCode = "0000";
            errMsg = "";
            List<MaterialDetail> result = new List<MaterialDetail>();


            bool exitTexture = DatabaseHelper.Instance.ExistColumn("工单材料库表", "材质", out errMsg);


            System.Collections.ArrayList sqlArray = new System.Collections.ArrayList();
            if (!exitTexture)
            {
                sqlArray.Add("alter table 工单材料库表 add 材质 varchar(50) NULL");
            }
            bool b = DatabaseHelper.Instance.ExecuteTransation(sqlArray);
            if (!b)
                throw new Exception("更新工单材料库表失败");
            string sql = "SELECT * FROM 工单材料库表 where 1=1";

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return result;
            }

            foreach (DataRow row in dt.Rows)
            {
                MaterialDetail mDetail = new MaterialDetail();

                mDetail.Name = Convert.ToString(row["材料名称"]);
                mDetail.Texture = Convert.ToString(row["材质"]);
                mDetail.Specifications = Convert.ToString(row["规格"]);
                mDetail.Unit = Convert.ToString(row["单位"]);
                mDetail.Price = row["价格"] == DBNull.Value ? 0 : Convert.ToDouble(row["价格"]);

                result.Add(mDetail);
            }
            return result;
        }

        /// <summary>
        /// 获取使用的材料（不分页）
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<MaterialDetail> FetchUsedMaterialsWithNoPage(string caseNo, out string statusCode, out string errMsg)
        {
            // Returns all usage rows that are not deleted, limited to one work order when caseNo
            // is given. A missing 材质 column on 工单材料库表 is reported as "1006" here instead of being
            // added.
            statusCode = "0000";
            errMsg = "";

            var result = new List<MaterialDetail>();

            bool exitTexture = DatabaseHelper.Instance.ExistColumn("工单材料库表", "材质", out errMsg);
            bool exitTexture2 = DatabaseHelper.Instance.ExistColumn("工单材料使用表", "材质", out errMsg);
            bool exitSumPrice = DatabaseHelper.Instance.ExistColumn("工单材料使用表", "总价", out errMsg);
            bool isDelete = DatabaseHelper.Instance.ExistColumn("工单材料使用表", "是否删除", out errMsg);
            // exitAddTime decides below whether the time comes from 添加时间 or from 录入时间.
            bool exitAddTime = DatabaseHelper.Instance.ExistColumn("工单材料使用表", "添加时间", out errMsg);

            if (!exitTexture)
            {
                statusCode = "1006";
                errMsg = errMsg + "材料库表缺少必须字段，请联系管理员！";
                return result;
            }

            System.Collections.ArrayList sqlArray = new System.Collections.ArrayList();
            if (!exitTexture2)
            {
                sqlArray.Add("alter table 工单材料使用表 add 材质 varchar(50) NULL");
            }
            if (!exitSumPrice)
            {
                sqlArray.Add("alter table 工单材料使用表 add 总价 float default NULL ");
            }
            if (!isDelete)
            {
                sqlArray.Add("alter table 工单材料使用表 add 是否删除 varchar(50) NULL");
            }
            bool b = DatabaseHelper.Instance.ExecuteTransation(sqlArray);
            if (!b)
                throw new Exception("更新工单材料使用表失败!");

            // Soft delete: rows are returned when 是否删除 is null or anything other than 1.
            string sql = "SELECT * FROM 工单材料使用表 where 1=1 and (是否删除 is null or 是否删除 <> 1)";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += string.Format(" and 工单编号='{0}'", EscapeSql(caseNo));
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                // A failed query returns null, while the earlier failure returns an empty list, so
                // callers must handle both.
                return null;
            }

            if (dt.Rows.Count != 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    MaterialDetail mDetail = new MaterialDetail();
                    mDetail.ID = DBTool.ToInt(row["ID"]);
                    mDetail.CaseNo = Convert.ToString(row["工单编号"]);
                    // 材料类型, 材料编号 and the other mapped columns are read without checks, so they
                    // must already exist; only 材质, 总价 and 是否删除 are added automatically.
                    mDetail.MType = Convert.ToString(row["材料类型"]);
                    mDetail.No = Convert.ToString(row["材料编号"]);
                    mDetail.Name = Convert.ToString(row["材料名称"]);
                    mDetail.Texture = Convert.ToString(row["材质"]);
                    mDetail.Specifications = Convert.ToString(row["规格"]);
                    mDetail.Unit = Convert.ToString(row["单位"]);
                    mDetail.Price = DBTool.ToDouble(row["价格"]);
                    mDetail.Firm = Convert.ToString(row["厂商"]);
                    mDetail.Num = DBTool.ToDouble(row["数量"]);
                    mDetail.AddMan = Convert.ToString(row["添加人员"]);
                    if (exitAddTime)
                    {
                        mDetail.AddTime = Convert.ToString(row["添加时间"]);
                    }
                    else
                        mDetail.AddTime = Convert.ToString(row["录入时间"]);
                    mDetail.TotalPrice = DBTool.ToDouble(row["总价"]);
                    result.Add(mDetail);
                }
            }
            return result;
        }

        /// <summary>
        /// 添加使用材料
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="m"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int AddMaterials(string caseNo, MaterialDetail m, out string statusCode, out string errMsg)
        {
            // Inserts one usage row and computes 总价 here as Price × Num, e.g. 2.5 × 4 = 10.
            // AddTime is stored as the given text. This ExecuteNonQuery overload gives no error
            // text, so on zero rows errMsg stays empty and only statusCode "1006" signals the
            // failure.
            int result = 0;
            statusCode = "0000";
            errMsg = "";

            CityServer.Lawer.Status s = new CityServer.Lawer.Status();

            string sql = @"INSERT INTO 工单材料使用表(工单编号,材料名称,材质,规格,单位,价格,数量,厂商,添加人员,添加时间,总价) VALUES('{0}','{1}','{2}','{3}','{4}',{5},{6},'{7}','{8}','{9}',{10})";
            sql = string.Format(sql, EscapeSql(caseNo), EscapeSql(m.Name), EscapeSql(m.Texture), EscapeSql(m.Specifications), EscapeSql(m.Unit), m.Price, m.Num, EscapeSql(m.Firm), EscapeSql(m.AddMan), EscapeSql(m.AddTime), m.Price * m.Num);
            result = DatabaseHelper.Instance.ExecuteNonQuery(sql);
            if (result == 0)
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return 0;
            }
            return result;
        }

        public List<MaterialDetail> FetchUsedMaterialsWithPage(int pageSize, int pageIndex, string sortFields, string direction, string caseNo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Paged form of FetchUsedMaterialsWithNoPage, with the same schema checks and filter.
            // totalNum is the count before paging, and pages are always ordered by ID, descending
            // only for an exact "desc". When pageSize or pageIndex is not positive, all matching
            // rows are returned.
            statusCode = "0000";
            errMsg = "";

            totalNum = 0;
            var result = new List<MaterialDetail>();

            bool exitTexture = DatabaseHelper.Instance.ExistColumn("工单材料库表", "材质", out errMsg);
            bool exitTexture2 = DatabaseHelper.Instance.ExistColumn("工单材料使用表", "材质", out errMsg);
            bool exitSumPrice = DatabaseHelper.Instance.ExistColumn("工单材料使用表", "总价", out errMsg);
            bool isDelete = DatabaseHelper.Instance.ExistColumn("工单材料使用表", "是否删除", out errMsg);
            bool exitAddTime = DatabaseHelper.Instance.ExistColumn("工单材料使用表", "添加时间", out errMsg);

            if (!exitTexture)
            {
                statusCode = "1006";
                errMsg = errMsg + "材料库表缺少必须字段，请联系管理员！";
                return result;
            }

            System.Collections.ArrayList sqlArray = new System.Collections.ArrayList();
            if (!exitTexture2)
            {
                sqlArray.Add("alter table 工单材料使用表 add 材质 varchar(50) NULL");
            }
            if (!exitSumPrice)
            {
                sqlArray.Add("alter table 工单材料使用表 add 总价 float default NULL ");
            }
            if (!isDelete)
            {
                sqlArray.Add("alter table 工单材料使用表 add 是否删除 varchar(50) NULL");
            }
            bool b = DatabaseHelper.Instance.ExecuteTransation(sqlArray);
            if (!b)
                throw new Exception("更新工单材料使用表失败!");

            string sql = "SELECT * FROM 工单材料使用表 where 1=1 and (是否删除 is null or 是否删除 <> 1)";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += string.Format(" and 工单编号='{0}'", EscapeSql(caseNo));
            }
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0)
            {
                // The page bounds are computed as in FetchMaterialKuFP, e.g. pageSize 20 and
                // pageIndex 1 give 1 and 21.
                int beginRecord = pageSize * (pageIndex - 1) + 1;
                int endRecord = pageSize * (pageIndex) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, "ID", beginRecord, endRecord, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return null;
            }

            if (dt.Rows.Count != 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    MaterialDetail mDetail = new MaterialDetail();
                    mDetail.ID = DBTool.ToInt(row["ID"]);
                    mDetail.MType = Convert.ToString(row["材料类型"]);
                    mDetail.No = Convert.ToString(row["材料编号"]);
                    mDetail.Name = Convert.ToString(row["材料名称"]);
                    mDetail.Texture = Convert.ToString(row["材质"]);
                    mDetail.Specifications = Convert.ToString(row["规格"]);
                    mDetail.Unit = Convert.ToString(row["单位"]);
                    mDetail.Price = DBTool.ToDouble(row["价格"]);
                    mDetail.Firm = Convert.ToString(row["厂商"]);
                    mDetail.Num = DBTool.ToDouble(row["数量"]);
                    mDetail.AddMan = Convert.ToString(row["添加人员"]);
                    mDetail.CaseNo = Convert.ToString(row["工单编号"]);
                    if (exitAddTime)
                    {
                        mDetail.AddTime = Convert.ToString(row["添加时间"]);
                    }
                    else
                        mDetail.AddTime = Convert.ToString(row["录入时间"]);
                    mDetail.TotalPrice = DBTool.ToDouble(row["总价"]);
                    result.Add(mDetail);
                }
            }
            return result;
        }
        public List<MaterialDetail> FetchUsedMaterialsWithPageForBinHai(int pageSize, int pageIndex, string sortFields, string direction, string caseNo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Same as FetchUsedMaterialsWithPage, except that each row fills ProNo from 工程编号
            // instead of filling CaseNo, so the usage table must have that column.
            statusCode = "0000";
            errMsg = "";

            totalNum = 0;
            var result = new List<MaterialDetail>();

            bool exitTexture = DatabaseHelper.Instance.ExistColumn("工单材料库表", "材质", out errMsg);
            bool exitTexture2 = DatabaseHelper.Instance.ExistColumn("工单材料使用表", "材质", out errMsg);
            bool exitSumPrice = DatabaseHelper.Instance.ExistColumn("工单材料使用表", "总价", out errMsg);
            bool isDelete = DatabaseHelper.Instance.ExistColumn("工单材料使用表", "是否删除", out errMsg);
            bool exitAddTime = DatabaseHelper.Instance.ExistColumn("工单材料使用表", "添加时间", out errMsg);

            if (!exitTexture)
            {
                statusCode = "1006";
                errMsg = errMsg + "材料库表缺少必须字段，请联系管理员！";
                return result;
            }

            System.Collections.ArrayList sqlArray = new System.Collections.ArrayList();
            if (!exitTexture2)
            {
                sqlArray.Add("alter table 工单材料使用表 add 材质 varchar(50) NULL");
            }
            if (!exitSumPrice)
            {
                sqlArray.Add("alter table 工单材料使用表 add 总价 float default NULL ");
            }
            if (!isDelete)
            {
                sqlArray.Add("alter table 工单材料使用表 add 是否删除 varchar(50) NULL");
            }
            bool b = DatabaseHelper.Instance.ExecuteTransation(sqlArray);
            if (!b)
                throw new Exception("更新工单材料使用表失败!");

            string sql = "SELECT * FROM 工单材料使用表 where 1=1 and (是否删除 is null or 是否删除 <> 1)";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += string.Format(" and 工单编号='{0}'", EscapeSql(caseNo));
            }
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0)
            {
                int beginRecord = pageSize * (pageIndex - 1) + 1;
                int endRecord = pageSize * (pageIndex) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, "ID", beginRecord, endRecord, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return null;
            }

            if (dt.Rows.Count != 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    MaterialDetail mDetail = new MaterialDetail();
                    mDetail.ID = DBTool.ToInt(row["ID"]);
                    mDetail.MType = Convert.ToString(row["材料类型"]);
                    mDetail.No = Convert.ToString(row["材料编号"]);
                    mDetail.Name = Convert.ToString(row["材料名称"]);
                    mDetail.Texture = Convert.ToString(row["材质"]);
                    mDetail.Specifications = Convert.ToString(row["规格"]);
                    mDetail.Unit = Convert.ToString(row["单位"]);
                    mDetail.Price = DBTool.ToDouble(row["价格"]);
                    mDetail.Firm = Convert.ToString(row["厂商"]);
                    mDetail.Num = DBTool.ToDouble(row["数量"]);
                    mDetail.AddMan = Convert.ToString(row["添加人员"]);
                    mDetail.ProNo = Convert.ToString(row["工程编号"]);
                    if (exitAddTime)
                    {
                        mDetail.AddTime = Convert.ToString(row["添加时间"]);
                    }
                    else
                        mDetail.AddTime = Convert.ToString(row["录入时间"]);
                    mDetail.TotalPrice = DBTool.ToDouble(row["总价"]);
                    result.Add(mDetail);
                }
            }
            return result;
        }

        /// <summary>
        /// 批量编辑材料库表信息
        /// </summary>
        /// <param name="info"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int BatchEditMaterialInfoFP(MaterialDetail info, string IDs, out string statusCode, out string errMsg)
        {
            // Applies one price and/or manufacturer to several library rows. Only a nonzero Price
            // and a non-blank Firm are written, so a zero price leaves prices unchanged. IDs "3,5"
            // become where ID in ('3','5'), and the price is written in quotes.
            int result = 0;
            statusCode = "0000";
            errMsg = "";
            string[] idList = IDs.Split(',').Select(a => EscapeSql(a)).ToArray();
            string updateStr = "";
            if (info.Price != 0)
            {
                updateStr += string.Format("价格 = '{0}',", info.Price);
            }
            if (!string.IsNullOrWhiteSpace(info.Firm))
            {
                updateStr += "厂商 = '" + EscapeSql(info.Firm) + "',";
            }
            string sql = "update 工单材料库表 set {0} where ID in ('{1}')";
            sql = string.Format(sql, updateStr.TrimEnd(','), string.Join("','", idList));
            result = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            if (result > 0)
            {
                return result;
            }
            statusCode = "2001";
            errMsg = errMsg + errMsg;
            return result;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles single quotes so that a value stays inside its quoted literal, e.g. O'Neil
            // becomes O''Neil. null stays null, which string.Format renders as empty text.
            if (value == null)
                return null;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// 校验排序字段：逗号分隔的字段名，可带 asc/desc
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static bool IsSortFieldList(string value)
        {
            // Each comma-separated part must be one name made of letters, digits or underscores,
            // optionally followed by asc or desc in any case. "名称 desc, ID" passes, because
            // Chinese characters count as letters; "ID;drop", "a b c" and the empty part in "a,,b"
            // all fail.
            foreach (string part in value.Split(','))
            {
                string[] tokens = part.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0 || tokens.Length > 2)
                    return false;
                if (!tokens[0].All(c => char.IsLetterOrDigit(c) || c == '_'))
                    return false;
                if (tokens.Length == 2 && !tokens[1].Equals("asc", StringComparison.OrdinalIgnoreCase) && !tokens[1].Equals("desc", StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }
    }
}
