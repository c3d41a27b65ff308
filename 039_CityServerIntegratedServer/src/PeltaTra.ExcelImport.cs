/*
 * Loads a posted batch of JSON rows into one of six fixed SQL Server tables, using DataBaseHelper
 * calls on the SCADA connection in a fixed order. The steps are: check the name, create the target
 * table if it is missing, create or empty a staging table named after it with a trailing "1", then
 * fill a DataTable shaped by that staging table and bulk-write it there. The two user-detail
 * tables are then merged from the in-memory DataTable through a table-valued parameter of the
 * shared type BulkUdt. The other four have the uploaded periods deleted from the target,
 * re-inserted from staging, and then a cache-rebuilding stored procedure is run. Each failure,
 * whether reported through the msg out-string or thrown, becomes a ProductResults<string> with its
 * own status code, and no step already run is undone by this method.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using CityWorkFlow;
using Newtonsoft.Json.Linq;
using CityServer.Lawer;
using Newtonsoft.Json;

namespace CityServer.IntegratedServer
{
    /// <summary>
    /// 平顶山模块
    /// </summary>
    public static partial class PeltaTra
    {
        /// <summary>
        /// 允许导入的表名
        /// </summary>
        private static readonly string[] ImportTableNames = { "chanzhi_gsyhmx", "chanzhi_gsyhmx_ri", "chanzhi", "chanzhi_mx", "jihua_n", "jihua_y" };

        #region 用户导入Excel
        /// <summary>
        /// 导入数据到指定表
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static object ImportByExcel(Stream stream,string tableName )
        {
            // Runs the whole import for one table: make sure the target and staging tables exist,
            // load the posted rows into staging, then merge or replace them into the target. Every
            // failure returns a result with success false and a status code instead of throwing.
            ProductResults<string> result = new ProductResults<string>();
            // Both merge paths further down have their own try and return -1008 from it, so this
            // outer catch only sees failures raised outside those blocks.
            try
            {
                //创建表结构
                string sql = "";
                // Holds first the statement that empties the staging table and later the period
                // delete for the four replace-style tables; the two uses never overlap.
                string deleteSql = "";
                // Every DataBaseHelper call writes its error into this one variable, so each check
                // reads only the error of the call made just before it.
                string msg = "";
                // Every later statement builds its SQL by pasting tableName into the text, so only
                // these six names may go on. The match is exact and case-sensitive.
                if (Array.IndexOf(ImportTableNames, tableName) < 0)
                {
                    // Returning here means no database call has been made, so an unknown name
                    // leaves every table untouched.
                    result.success = false;
                    // -1001 is also used for later database and parse failures, so only errMsg
                    // tells this case apart from them.
                    result.statusCode = "-1001";
                    result.errMsg = "不支持的表名";
                    return result;
                }
                //判断是否存在表，不存在则创建。
                bool isexist_table = DataBaseHelper.ExistTable(tableName,ConnectionStringManager.SCADAConnectionString,out msg);
                // ExistTable reports a database error through msg, so msg is checked before the
                // boolean is trusted.
                if (!string.IsNullOrEmpty(msg))
                {
                    // Nothing has been created yet, so a failed existence check stops the import
                    // before any CREATE runs.
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = msg;
                    return result;
                }
                // The target table is created only once. An existing table keeps its own layout
                // even if the CREATE text below changes later.
                if (isexist_table == false)
                {
                    // The name is already one of the six allowed ones, so exactly one of these
                    // branches sets sql; == and Equals compare these strings the same way.
                    if (tableName == "chanzhi_gsyhmx")
                    {
                        //各公司用户明细
                        sql = @"CREATE TABLE [dbo].[" + tableName + @"](
                                    [ID] [int] IDENTITY(1,1) NOT NULL,
                                    [NIAN] [varchar](50) NULL,
                                    [YUE] [varchar](50) NULL,
                                    [FGS_ID] [varchar](50) NULL,
                                    [DEPT_NAME] [varchar](50) NULL,
                                    [KHLXDL_ID] [varchar](50) NULL,
                                    [KHLXDL_DES] [varchar](50) NULL,
                                    [KHLX_ID] [varchar](50) NULL,
                                    [CUST_SUB_NAME] [varchar](50) NULL,
                                    [RQBLX_ID] [varchar](50) NULL,
                                    [RQBLX_DES] [varchar](50) NULL,
                                    [yhh] [varchar](50) NULL,
                                    [yhm] [varchar](max) NULL,
                                    [yhdz] [varchar](max) NULL,
                                    [AREA_NO] [varchar](50) NULL,
                                    [AREA_DES] [varchar](max) NULL,
                                    [QL] [float] NULL,
                                    [CZ] [float] NULL
                                    CONSTRAINT [PK_" + tableName + @"] PRIMARY KEY CLUSTERED 
                                    (
                                        [ID] ASC
                                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                ) ON [PRIMARY]";
                    }
                    else if (tableName.Equals("chanzhi_gsyhmx_ri"))
                    {
                        // The daily layout differs from the monthly one in more than RI: the
                        // customer sub-name column is CUS_SUB_NAME rather than CUST_SUB_NAME, and
                        // yhh is varchar(max) instead of varchar(50).
                        sql = @"CREATE TABLE [dbo].[" + tableName + @"](
                                    [ID] [int] IDENTITY(1,1) NOT NULL,
                                    [NIAN] [varchar](50) NULL,
                                    [YUE] [varchar](50) NULL,
                                    [RI] [varchar](50) NULL,
                                    [FGS_ID] [varchar](50) NULL,
                                    [DEPT_NAME] [varchar](50) NULL,
                                    [KHLXDL_ID] [varchar](50) NULL,
                                    [KHLXDL_DES] [varchar](50) NULL,
                                    [KHLX_ID] [varchar](50) NULL,
                                    [CUS_SUB_NAME] [varchar](50) NULL,
                                    [RQBLX_ID] [varchar](50) NULL,
                                    [RQBLX_DES] [varchar](50) NULL,
                                    [yhh] [varchar](max) NULL,
                                    [yhm] [varchar](max) NULL,
                                    [yhdz] [varchar](max) NULL,
                                    [AREA_NO] [varchar](50) NULL,
                                    [AREA_DES] [varchar](max) NULL,
                                    [QL] float NULL,
                                    [CZ] float NULL
                                    CONSTRAINT [PK_" + tableName + @"] PRIMARY KEY CLUSTERED 
                                    (
	                                    [ID] ASC
                                    )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
                                ) ON [PRIMARY]";
                    }
                    else if (tableName.Equals("chanzhi"))
                    {
                        //各分公司按年、月汇总
                        sql = @"CREATE TABLE [dbo].[" + tableName + @"](
                                    [czid] [int] IDENTITY(1,1) NOT NULL,
                                    [czfl_id] [varchar](50) NULL,
                                    [fgs_id] [varchar](50) NULL,
                                    [qy_id] [varchar](50) NULL,
                                    [khlx_id] [varchar](50) NULL,
                                    [khlxdl_id] [varchar](50) NULL,
                                    [cz_nian] [varchar](50) NULL,
                                    [cz_yue] [varchar](50) NULL,
                                    [ql] float NULL,
                                    [ljql] float NULL,
                                    [cz] float NULL,
                                    [ljcz] float NULL,
                                    [dj1] float NULL,
                                    [dj2] float NULL,
                                    CONSTRAINT [PK_" + tableName + @"] PRIMARY KEY CLUSTERED 
                                    (
	                                    [czid] ASC
                                    )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
                                ) ON [PRIMARY]";
                    }
                    else if (tableName.Equals("chanzhi_mx"))
                    {
                        //各分公司、客户类型、月明细
                        sql = @"CREATE TABLE [dbo].[" + tableName + @"](
                                    [czid] [int] IDENTITY(1,1) NOT NULL,
                                    [czfl_id] [varchar](50) NULL,
                                    [fgs_id] [varchar](50) NULL,
                                    [qy_id] [varchar](50) NULL,
                                    [khlx_id] [varchar](50) NULL,
                                    [khlxdl_id] [varchar](50) NULL,
                                    [nian] [varchar](50) NULL,
                                    [yue] [varchar](50) NULL,
                                    [ql] float NULL,
                                    [ljql] float NULL,
                                    [cz] float NULL,
                                    [ljcz] float NULL,
                                    [dj1] float NULL,
                                    [dj2] float NULL,
                                    CONSTRAINT [PK_" + tableName + @"] PRIMARY KEY CLUSTERED 
                                    (
	                                    [czid] ASC
                                    )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
                                ) ON [PRIMARY]";
                    }
                    else if (tableName.Equals("jihua_n"))
                    {
                        //计划年
                        sql = @"CREATE TABLE [dbo].[" + tableName + @"](
                                    [jhid] [int] IDENTITY(1,1) NOT NULL,
                                    [czfl_id] [varchar](50) NULL,
                                    [fgs_id] [varchar](50) NULL,
                                    [qy_id] [varchar](50) NULL,
                                    [khlx_id] [varchar](50) NULL,
                                    [khlxdl_id] [varchar](50) NULL,
                                    [jh_nian] [varchar](50) NULL,
                                    [jhqnql] float NULL,
                                    [jhqncz] float NULL,
                                    [qnsjql] float NULL,
                                    [qnsjcz] float NULL
                                    CONSTRAINT [PK_" + tableName + @"] PRIMARY KEY CLUSTERED 
                                (
                                    [jhid] ASC
                                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                    }
                    else if (tableName.Equals("jihua_y"))
                    {
                        //计划月
                        sql = @"CREATE TABLE [dbo].[" + tableName + @"](
                                    [jhid] [int] IDENTITY(1,1) NOT NULL,
                                    [czfl_id] [varchar](50) NULL,
                                    [fgs_id] [varchar](50) NULL,
                                    [qy_id] [varchar](50) NULL,
                                    [khlx_id] [varchar](50) NULL,
                                    [khlxdl_id] [varchar](50) NULL,
                                    [jh_nian] [varchar](50) NULL,
                                    [jh_yue] [varchar](50) NULL,
                                    [jhdyql] float NULL,
                                    [jhdycz] float NULL,
                                    [qntqql] float NULL,
                                    [qntqljql] float NULL,
                                    [qntqcz] float NULL,
                                    [qntqljcz] float NULL
                                    CONSTRAINT [PK_" + tableName + @"] PRIMARY KEY CLUSTERED 
                                    (
                                        [jhid] ASC
                                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                ) ON [PRIMARY]";
                    }
                    // The CREATE statement returns nothing. Errors come back only through msg,
                    // which is checked next.
                    DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out msg);
                    // A failed CREATE leaves no target table, so the staging table is not made
                    // either, and the next call starts again from the existence check.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        result.success = false;
                        result.errMsg = msg;
                        result.statusCode = "-1002";
                        return result;
                    }
                }

                //创建临时表，用于把导入的数据写入数据库中
                string tableName1 = tableName + "1";
                //判断是否存在表，不存在则创建。
                bool isexist_table1 = DataBaseHelper.ExistTable(tableName1, ConnectionStringManager.SCADAConnectionString, out msg);
                // The staging table is reused between imports. Emptying it keeps the layout it was
                // created with, and leaves only this upload's rows for the period deletes and
                // inserts that read from it later.
                if (isexist_table1 == true)
                {
                    //删除表数据
                    deleteSql = "delete from " + tableName1;
                    // If this delete fails, the import stops before any upload row is written.
                    DataBaseHelper.ExecuteNonQuery(deleteSql, ConnectionStringManager.SCADAConnectionString, out msg);
                    if (!string.IsNullOrEmpty(msg))
                    {
                        result.success = false;
                        result.errMsg = msg;
                        result.statusCode = "-1001";
                        return result;
                    }
                }
                else
                {
                    // Staging tables match the target layouts minus the identity key. Their column
                    // order is also the order the rows are bound in when the table is passed as a
                    // table-valued parameter.
                    if (tableName.Equals("chanzhi_gsyhmx"))
                    {
                        //表1
                        sql = @"CREATE TABLE [dbo].[" + tableName1 + @"](
                                    [NIAN] [varchar](50) NULL,
                                    [YUE] [varchar](50) NULL,
                                    [FGS_ID] [varchar](50) NULL,
                                    [DEPT_NAME] [varchar](50) NULL,
                                    [KHLXDL_ID] [varchar](50) NULL,
                                    [KHLXDL_DES] [varchar](50) NULL,
                                    [KHLX_ID] [varchar](50) NULL,
                                    [CUST_SUB_NAME] [varchar](50) NULL,
                                    [RQBLX_ID] [varchar](50) NULL,
                                    [RQBLX_DES] [varchar](50) NULL,
                                    [yhh] [varchar](50) NULL,
                                    [yhm] [varchar](max) NULL,
                                    [yhdz] [varchar](max) NULL,
                                    [AREA_NO] [varchar](50) NULL,
                                    [AREA_DES] [varchar](max) NULL,
                                    [QL] [float] NULL,
                                    [CZ] [float] NULL
                                )";
                    }
                    else if (tableName.Equals("chanzhi_gsyhmx_ri"))
                    {
                        //表2
                        sql = @"CREATE TABLE [dbo].[" + tableName1 + @"](
                                [NIAN] [varchar](50) NULL,
                                [YUE] [varchar](50) NULL,
                                [RI] [varchar](50) NULL,
                                [FGS_ID] [varchar](50) NULL,
                                [DEPT_NAME] [varchar](50) NULL,
                                [KHLXDL_ID] [varchar](50) NULL,
                                [KHLXDL_DES] [varchar](50) NULL,
                                [KHLX_ID] [varchar](50) NULL,
                                [CUS_SUB_NAME] [varchar](50) NULL,
                                [RQBLX_ID] [varchar](50) NULL,
                                [RQBLX_DES] [varchar](50) NULL,
                                [yhh] [varchar](max) NULL,
                                [yhm] [varchar](max) NULL,
                                [yhdz] [varchar](max) NULL,
                                [AREA_NO] [varchar](50) NULL,
                                [AREA_DES] [varchar](max) NULL,
                                [QL] float NULL,
                                [CZ] float NULL
                            )";
                    }
                    else if (tableName.Equals("chanzhi"))
                    {
                        //表3
                        sql = @"CREATE TABLE [dbo].[" + tableName1 + @"](
                                    [czfl_id] [varchar](50) NULL,
                                    [fgs_id] [varchar](50) NULL,
                                    [qy_id] [varchar](50) NULL,
                                    [khlx_id] [varchar](50) NULL,
                                    [khlxdl_id] [varchar](50) NULL,
                                    [cz_nian] [varchar](50) NULL,
                                    [cz_yue] [varchar](50) NULL,
                                    [ql] float NULL,
                                    [ljql] float NULL,
                                    [cz] float NULL,
                                    [ljcz] float NULL,
                                    [dj1] float NULL,
                                    [dj2] float NULL)";
                    }
                    else if (tableName.Equals("chanzhi_mx"))
                    {
                        //表4
                        sql = @"CREATE TABLE [dbo].[" + tableName1 + @"](
                                    [czfl_id] [varchar](50) NULL,
                                    [fgs_id] [varchar](50) NULL,
                                    [qy_id] [varchar](50) NULL,
                                    [khlx_id] [varchar](50) NULL,
                                    [khlxdl_id] [varchar](50) NULL,
                                    [nian] [varchar](50) NULL,
                                    [yue] [varchar](50) NULL,
                                    [ql] float NULL,
                                    [ljql] float NULL,
                                    [cz] float NULL,
                                    [ljcz] float NULL,
                                    [dj1] float NULL,
                                    [dj2] float NULL)";
                    }
                    else if (tableName.Equals("jihua_n"))
                    {
                        //计划表年
                        sql = @"CREATE TABLE [dbo].[" + tableName1 + @"](
                                    [czfl_id] [varchar](50) NULL,
                                    [fgs_id] [varchar](50) NULL,
                                    [qy_id] [varchar](50) NULL,
                                    [khlx_id] [varchar](50) NULL,
                                    [khlxdl_id] [varchar](50) NULL,
                                    [jh_nian] [varchar](50) NULL,
                                    [jhqnql] float NULL,
                                    [jhqncz] float NULL,
                                    [qnsjql] float NULL,
                                    [qnsjcz] float NULL
                                )";
                    }
                    else if (tableName.Equals("jihua_y"))
                    {
                        //计划表月
                        sql = @"CREATE TABLE [dbo].[" + tableName1 + @"](
                                    [czfl_id] [varchar](50) NULL,
                                    [fgs_id] [varchar](50) NULL,
                                    [qy_id] [varchar](50) NULL,
                                    [khlx_id] [varchar](50) NULL,
                                    [khlxdl_id] [varchar](50) NULL,
                                    [jh_nian] [varchar](50) NULL,
                                    [jh_yue] [varchar](50) NULL,
                                    [jhdyql] float NULL,
                                    [jhdycz] float NULL,
                                    [qntqql] float NULL,
                                    [qntqljql] float NULL,
                                    [qntqcz] float NULL,
                                    [qntqljcz] float NULL
                                )";
                    }
                    // Same handling as the target CREATE above; -1002 marks a failure to create a
                    // table.
                    DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out msg);
                    // If this CREATE fails after the target was created earlier in the same call,
                    // the target table stays; the next import finds it and goes straight on to the
                    // staging step.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        result.success = false;
                        result.errMsg = msg;
                        result.statusCode = "-1002";
                        return result;
                    }
                }
                //读取请求参数中的数据。                    
                using (var streamReader = new StreamReader(stream, System.Text.Encoding.Default))
                {
                    // The body is read with the system default code page and parsed as form data.
                    // The rows must be a JSON array in the "params" field. A missing field or JSON
                    // that does not parse throws, and the outer catch returns -1001.
                    NameValueCollection nvc = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                    // Selecting from the staging table gives a DataTable with the right column
                    // types. It is empty here because the table was just emptied or created, so
                    // only the uploaded rows are added to it.
                    sql = "select * from " + tableName1;
                    // The DataTable is filled and written for every branch below. For the two
                    // user-detail tables it is also the table-valued parameter of the merge.
                    DataTable dataTable1 = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out msg);
                    // Set only by the bulk write that follows the six row-mapping branches.
                    bool bo;
                    // The six branches share one row mapping and differ only in whether an empty
                    // qy_id is filled in and in which spelling of the khlx_id key they read for
                    // it.
                    if (tableName.Equals("chanzhi_gsyhmx"))
                    {
                        //将数据写入临时表对应的数据表中
                        JArray parmList = JsonConvert.DeserializeObject<JArray>(nvc["params"]);
                        // Each array element must be a JSON object, or the cast throws and the
                        // outer catch returns -1001. An empty array adds no rows, and the later
                        // steps then work on an empty staging table.
                        foreach (JObject jj in parmList)
                        {
                            // NewRow starts every column at its default, which is DBNull for these
                            // staging columns because none sets a default, so a column whose key
                            // is absent from the JSON object is stored as null.
                            DataRow row = dataTable1.NewRow();
                            // Properties are visited in the object's order, and keys that name no
                            // staging column are skipped without an error, so a misspelled key
                            // leaves its column null without any warning.
                            foreach (KeyValuePair<string, JToken> vv in jj)
                            {
                                //数组是否存在此列
                                if (!dataTable1.Columns.Contains(vv.Key)) { continue; }
                                //判断如果字段值为空则默认为DBNull
                                if (string.IsNullOrEmpty(vv.Value.ToString()))
                                {
                                    // An empty JSON string and a JSON null both print as an empty
                                    // string, so both become DBNull, while a 0 prints as "0" and
                                    // is kept.
                                    row[vv.Key] = DBNull.Value;
                                    continue;
                                }
                                // The token is converted to the column's type when assigned. A
                                // value that cannot be converted, such as text in a float column,
                                // throws and ends the import with -1001.
                                row[vv.Key] = vv.Value;
                            }
                            // Rows are only added to the in-memory table here; nothing reaches the
                            // database until the bulk write after all branches.
                            dataTable1.Rows.Add(row);
                        }
                    }
                    else if (tableName.Equals("chanzhi_gsyhmx_ri"))
                    {
                        //将数据写入临时表对应的数据表中
                        JArray parmList = JsonConvert.DeserializeObject<JArray>(nvc["params"]);
                        // Same row mapping as the monthly detail table, with the extra day column
                        // RI.
                        foreach (JObject jj in parmList)
                        {
                            DataRow row = dataTable1.NewRow();
                            foreach (KeyValuePair<string, JToken> vv in jj)
                            {
                                //数组是否存在此列
                                if (!dataTable1.Columns.Contains(vv.Key)) { continue; }
                                //判断如果字段值为空则默认为DBNull
                                if (string.IsNullOrEmpty(vv.Value.ToString()))
                                {
                                    row[vv.Key] = DBNull.Value;
                                    continue;
                                }
                                row[vv.Key] = vv.Value;
                            }
                            dataTable1.Rows.Add(row);
                        }
                    }
                    else if (tableName.Equals("chanzhi"))
                    {
                        //将数据写入临时表对应的数据表中
                        JArray parmList = JsonConvert.DeserializeObject<JArray>(nvc["params"]);
                        // Production summary rows: the JSON keys must include cz_nian and cz_yue,
                        // because the later period delete matches staging rows on those two
                        // columns.
                        foreach (JObject jj in parmList)
                        {
                            // Each object gets its own row, so a qy_id fill-in affects only the
                            // row built from that object.
                            DataRow row = dataTable1.NewRow();
                            foreach (KeyValuePair<string, JToken> vv in jj)
                            {
                                //数组是否存在此列
                                string ss = vv.Key;
                                // ToString of a string token gives its bare text and of a number
                                // gives its digits; that text is what the empty test below checks.
                                var dd = vv.Value;
                                if (!dataTable1.Columns.Contains(ss)) { continue; }
                                //判断如果字段值为空则默认为DBNull
                                if (string.IsNullOrEmpty(dd.ToString()))
                                {
                                    // A qy_id is filled in only when the key is present with an
                                    // empty value; when the key is absent the column stays null.
                                    // Khlx_id "5101" gives "12", "9101" gives "13", and anything
                                    // else stays null.
                                    if (ss.ToLower() == "qy_id")
                                    {
                                        // The JObject lookup is case-sensitive. A row that sends
                                        // qy_id empty but has no "khlx_id" key gets a null token
                                        // here, throws, and ends the import with -1001.
                                        if (jj["khlx_id"].ToString() == "5101")
                                        {
                                            // jj is the whole object, so khlx_id is found even
                                            // when it comes after qy_id in the JSON, and it may be
                                            // sent as the number 5101 or the string "5101".
                                            row["qy_id"] = "12";
                                        }
                                        else if (jj["khlx_id"].ToString() == "9101")
                                        {
                                            row["qy_id"] = "13";
                                        }
                                        else
                                        { 
                                            // Setting DBNull here is the same as leaving the
                                            // column at its NewRow default.
                                            row["qy_id"] = DBNull.Value; 
                                        }
                                    }
                                    else
                                    {
                                        // Empty values of every other column are stored as null
                                        // rather than as an empty string, so varchar columns never
                                        // receive '' from this path.
                                        row[ss] = DBNull.Value;
                                    }
                                    // Skipping the assignment below matters for float columns such
                                    // as ql, which cannot take an empty string.
                                    continue;
                                }
                                row[ss] = dd;
                            }
                            dataTable1.Rows.Add(row);
                        }
                    }
                    else if (tableName.Equals("chanzhi_mx"))
                    {
                        //将数据写入临时表对应的数据表中
                        JArray parmList = JsonConvert.DeserializeObject<JArray>(nvc["params"]);
                        // Monthly detail rows use nian and yue as their period columns, not
                        // cz_nian and cz_yue.
                        foreach (JObject jj in parmList)
                        {
                            DataRow row = dataTable1.NewRow();
                            foreach (KeyValuePair<string, JToken> vv in jj)
                            {
                                //数组是否存在此列
                                string ss = vv.Key;
                                var dd = vv.Value;
                                if (!dataTable1.Columns.Contains(ss)) { continue; }
                                //判断如果字段值为空则默认为DBNull
                                if (string.IsNullOrEmpty(dd.ToString()))
                                {
                                    if (ss.ToLower() == "qy_id")
                                    {
                                        // This table looks up "KHLX_ID" in upper case. A row that
                                        // spells it "khlx_id" fails here the same way.
                                        if (jj["KHLX_ID"].ToString() == "5101")
                                        {
                                            row["qy_id"] = "12";
                                        }
                                        else if (jj["KHLX_ID"].ToString() == "9101")
                                        {
                                            row["qy_id"] = "13";
                                        }
                                        else { row["qy_id"] = DBNull.Value; }
                                    }
                                    else { row[ss] = DBNull.Value; }
                                    continue;
                                }
                                row[ss] = dd;
                            }
                            // Several uploaded rows with the same company, area, type and period
                            // are allowed here, because the later insert groups and sums them.
                            dataTable1.Rows.Add(row);
                        }
                    }
                    else if (tableName.Equals("jihua_n"))
                    {
                        //将数据写入临时表对应的数据表中
                        JArray parmList = JsonConvert.DeserializeObject<JArray>(nvc["params"]);
                        // Yearly plan rows carry only jh_nian; the years present in the upload
                        // decide which whole years are replaced in the target.
                        foreach (JObject jj in parmList)
                        {
                            DataRow row = dataTable1.NewRow();
                            foreach (KeyValuePair<string, JToken> vv in jj)
                            {
                                //数组是否存在此列
                                if (!dataTable1.Columns.Contains(vv.Key)) { continue; }
                                //判断如果字段值为空则默认为DBNull
                                if (string.IsNullOrEmpty(vv.Value.ToString()))
                                {
                                    // Same qy_id fill-in rule as the production tables, keyed on
                                    // the lower-case "khlx_id".
                                    if (vv.Key.ToLower() == "qy_id")
                                    {
                                        // Reads the lower-case key like the chanzhi branch, not
                                        // the upper-case one used for chanzhi_mx.
                                        if (jj["khlx_id"].ToString() == "5101")
                                        {
                                            row["qy_id"] = "12";
                                        }
                                        else if (jj["khlx_id"].ToString() == "9101")
                                        {
                                            row["qy_id"] = "13";
                                        }
                                        else { row["qy_id"] = DBNull.Value; }
                                    }
                                    else { row[vv.Key] = DBNull.Value; }
                                    continue;
                                }
                                row[vv.Key] = vv.Value;
                            }
                            dataTable1.Rows.Add(row);
                        }
                    }
                    else if (tableName.Equals("jihua_y"))
                    {
                        //将数据写入临时表对应的数据表中
                        JArray parmList = JsonConvert.DeserializeObject<JArray>(nvc["params"]);
                        // Monthly plan rows need both jh_nian and jh_yue, since the target delete
                        // matches on that pair.
                        foreach (JObject jj in parmList)
                        {
                            DataRow row = dataTable1.NewRow();
                            foreach (KeyValuePair<string, JToken> vv in jj)
                            {
                                //数组是否存在此列
                                if (!dataTable1.Columns.Contains(vv.Key)) { continue; }
                                //判断如果字段值为空则默认为DBNull
                                if (string.IsNullOrEmpty(vv.Value.ToString()))
                                {
                                    // The key is lowered before the comparison, so an empty key
                                    // spelled QY_ID or qy_id triggers the same fill-in.
                                    if (vv.Key.ToLower() == "qy_id")
                                    {
                                        if (jj["khlx_id"].ToString() == "5101")
                                        {
                                            row["qy_id"] = "12";
                                        }
                                        else if (jj["khlx_id"].ToString() == "9101")
                                        {
                                            row["qy_id"] = "13";
                                        }
                                        else { row["qy_id"] = DBNull.Value; }
                                    }
                                    else { row[vv.Key] = DBNull.Value; }
                                    continue;
                                }
                                row[vv.Key] = vv.Value;
                            }
                            dataTable1.Rows.Add(row);
                        }
                    }
                    //批量写入
                    bo = DataBaseHelper.ExcuteByDataTable(dataTable1, ConnectionStringManager.SCADAConnectionString, tableName1);
                    // ExcuteByDataTable writes dataTable1 into the staging table and reports only
                    // a boolean, so no database message reaches errMsg on this failure.
                    if (!bo)
                    {
                        result.success = false;
                        // This code is 1004 without a minus sign, unlike the -1004 of the replace
                        // step, so callers must compare the exact string.
                        result.statusCode = "1004";
                        result.errMsg = "Excel导入失败";
                        return result;
                    }

                    // The two user-detail tables merge straight from the in-memory rows through a
                    // table-valued parameter. The staging table only receives a copy of them.
                    if (tableName.Equals("chanzhi_gsyhmx"))
                    {
                        // This inner try keeps merge failures at -1008 and stops them from
                        // reaching the outer -1001 catch.
                        try
                        {
                            SqlParameter parameter=null;
                            // A fresh connection is opened here instead of going through
                            // DataBaseHelper, so the type creation, the merge and the drop all run
                            // in order on this one connection.
                            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                            {
                                conn.Open();
                                // One command object is reused: only CommandText changes between
                                // the create, the merge and the drop, and the parameter is added
                                // only before the merge.
                                using (SqlCommand command = conn.CreateCommand())
                                {
                                    // The table type is dropped and recreated on each import
                                    // because both user-detail paths use the name BulkUdt with
                                    // different columns: fgs_id, khlxdl_id and khlx_id are float
                                    // here and varchar in the daily version. Uploaded values for
                                    // those three must therefore convert to float.
                                    command.CommandText = @"if exists(select * from sys.types where name = 'BulkUdt') drop Type BulkUdt
                                                CREATE TYPE BulkUdt AS TABLE (                                                    	                                               
                                                                            [nian] [varchar](50) NULL,
                                                                            [yue] [varchar](50) NULL,
                                                                            [fgs_id] float NULL,
                                                                            [dept_name] [varchar](50) NULL,
                                                                            [khlxdl_id] float NULL,
                                                                            [khlxdl_des] [varchar](50) NULL,
                                                                            [khlx_id] float NULL,
                                                                            [cust_sub_name] [varchar](50) NULL,
                                                                            [rqblx_id] [varchar](50) NULL,
                                                                            [rqblx_des] [varchar](50) NULL,
                                                                            [yhh] [varchar](50) NULL,
                                                                            [yhm] [varchar](max) NULL,
                                                                            [yhdz] [varchar](max) NULL,
                                                                            [area_no] [varchar](50) NULL,
                                                                            [area_des] [varchar](max) NULL,
                                                                            [ql] [float] NULL,
                                                                            [cz] [float] NULL
                                                                            )";
                                    // The type must exist before the command that names it as the
                                    // parameter type runs.
                                    command.ExecuteNonQuery();
                                    // The source is grouped on every match column with ql and cz
                                    // summed, so each target row meets at most one source row, as
                                    // MERGE requires. For example, two uploaded rows with the same
                                    // key and ql 3 and 4 become one row with ql 7, and that 7
                                    // replaces the stored ql instead of being added to it.
                                    command.CommandText = @"
                                        merge into " + tableName + @" local
                                        using (
                                            select nian,yue,fgs_id,dept_name,khlxdl_id,khlxdl_des,khlx_id,cust_sub_name,rqblx_id,rqblx_des,yhh,yhm,yhdz,area_no,area_des,sum(ql) ql ,sum(cz) cz 
                                            from (
                                                select 
                                                    a.nian, a.yue,case c.fgs_idx when c.fgs_idx then c.fgs_idx else a.fgs_id end fgs_id,a.dept_name,a.khlxdl_id,a.khlxdl_des,
	                                                case b.khlx_idx when b.khlx_idx then b.khlx_idx else a.khlx_id end khlx_id, a.cust_sub_name,a.rqblx_id,a.rqblx_des, a.yhh, a.yhm,
	                                                a.yhdz,a.area_no,a.area_des, a.ql,a.cz
                                                from @NewBulkTestTvp a
                                                left join(select * from kehulx where khlxdl_id = 1) b on a.khlx_id = b.khlx_id
                                                left join fgs c on a.fgs_id = c.fgs_id
                                            )t
                                            group by yhh,nian,yue,fgs_id,khlx_id,yhm,yhdz,dept_name,khlxdl_id,khlxdl_des,cust_sub_name,rqblx_id,rqblx_des,area_no,area_des
                                        )remote
                                        on (local.nian = remote.nian or (local.nian is null and remote.nian is null))
                                        and (local.yue = remote.yue or (local.yue is null and remote.yue is null))
                                        and (local.fgs_id = remote.fgs_id or (local.fgs_id is null and remote.fgs_id is null))
                                        and (local.dept_name = remote.dept_name or (local.dept_name is null and remote.dept_name is null))
                                        and (local.khlxdl_id = remote.khlxdl_id or (local.khlxdl_id is null and remote.khlxdl_id is null))
                                        and (local.khlxdl_des = remote.khlxdl_des or (local.khlxdl_des is null and remote.khlxdl_des is null))
                                        and (local.khlx_id = remote.khlx_id or (local.khlx_id is null and remote.khlx_id is null))
                                        and (local.cust_sub_name = remote.cust_sub_name or (local.cust_sub_name is null and remote.cust_sub_name is null))
                                        and (local.rqblx_id = remote.rqblx_id or (local.rqblx_id is null and remote.rqblx_id is null))
                                        and (local.rqblx_des = remote.rqblx_des or (local.rqblx_des is null and remote.rqblx_des is null))
                                        and (local.yhh = remote.yhh or (local.yhh is null and remote.yhh is null))
                                        and (local.yhm = remote.yhm or (local.yhm is null and remote.yhm is null))
                                        and (local.yhdz = remote.yhdz or (local.yhdz is null and remote.yhdz is null))
                                        and (local.area_no = remote.area_no or (local.area_no is null and remote.area_no is null))
                                        and (local.area_des = remote.area_des or (local.area_des is null and remote.area_des is null))
                                        when matched then
                                        update set ql = remote.ql, cz = remote.cz
                                        when not matched then 
                                        insert(nian,yue,fgs_id,dept_name,khlxdl_id,khlxdl_des,khlx_id,cust_sub_name,rqblx_id,rqblx_des,yhh,yhm,yhdz,area_no,area_des,ql,cz)
                                        values(remote.nian,remote.yue,remote.fgs_id,remote.dept_name,remote.khlxdl_id,remote.khlxdl_des,remote.khlx_id,remote.cust_sub_name,remote.rqblx_id,remote.rqblx_des,remote.yhh,remote.yhm,remote.yhdz,remote.area_no,remote.area_des,remote.ql,remote.cz);";
                                    // The DataTable is sent with its columns bound by position to
                                    // dbo.BulkUdt. Its column order and types must line up with
                                    // the type created above.
                                    parameter= command.Parameters.AddWithValue("@NewBulkTestTvp", dataTable1);
                                    // Structured together with TypeName dbo.BulkUdt makes the
                                    // server read the DataTable as rows of the table type just
                                    // created, so this name must match the CREATE TYPE.
                                    parameter.SqlDbType = SqlDbType.Structured;
                                    parameter.TypeName = "dbo.BulkUdt";
                                    // In the merge source, "case X when X then X else id end"
                                    // returns X when X is not null and the uploaded id otherwise,
                                    // because null never equals itself. An fgs or kehulx row that
                                    // is missing, or whose mapped id is null, therefore keeps the
                                    // uploaded fgs_id or khlx_id. Only kehulx rows with khlxdl_id
                                    // 1 take part here. The on clause treats two nulls as equal,
                                    // so re-sending a row with a null area_no matches the stored
                                    // row instead of adding a second one.
                                    command.ExecuteNonQuery();
                                    // The type is dropped once the merge finishes. If the merge
                                    // throws, the type stays behind, and the next import drops it
                                    // before creating it again.
                                    command.CommandText = "drop Type BulkUdt";
                                    command.ExecuteNonQuery();
                                }
                            }
                            // Runs only after the monthly merge succeeds. The daily table does not
                            // call it, and any exception it throws is reported as -1008.
                            GsyhmxSaveToUser();
                        }
                        catch (Exception ex)
                        {
                            // Earlier steps are kept: the target and staging tables exist and
                            // staging holds this upload's rows.
                            result.success = false;
                            result.statusCode = "-1008";
                            result.errMsg = ex.Message;
                            return result;
                        }
                    }
                    else if (tableName.Equals("chanzhi_gsyhmx_ri"))
                    {
                        try
                        {
                            SqlParameter parameter = null;
                            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                            {
                                conn.Open();
                                using (SqlCommand command = conn.CreateCommand())
                                {
                                    // Same type name as the monthly path but with RI added and the
                                    // id columns as varchar. The DataTable columns must follow
                                    // this order.
                                    command.CommandText = @"if exists(select * from sys.types where name = 'BulkUdt') drop Type BulkUdt
                                                CREATE TYPE BulkUdt AS TABLE (                                                    	                                               
                                                                            [nian] [varchar](50) NULL,
                                                                            [yue] [varchar](50) NULL,
                                                                            [ri] [varchar](50) NULL,
                                                                            [fgs_id] [varchar](50) NULL,
                                                                            [dept_name] [varchar](50) NULL,
                                                                            [khlxdl_id] [varchar](50) NULL,
                                                                            [khlxdl_des] [varchar](50) NULL,
                                                                            [khlx_id] [varchar](50) NULL,
                                                                            [cus_sub_name] [varchar](50) NULL,
                                                                            [rqblx_id] [varchar](50) NULL,
                                                                            [rqblx_des] [varchar](50) NULL,
                                                                            [yhh] [varchar](50) NULL,
                                                                            [yhm] [varchar](max) NULL,
                                                                            [yhdz] [varchar](max) NULL,
                                                                            [area_no] [varchar](50) NULL,
                                                                            [area_des] [varchar](max) NULL,
                                                                            [ql] [float] NULL,
                                                                            [cz] [float] NULL
                                                                            )";
                                    command.ExecuteNonQuery();
                                    // Same grouping and remapping as the monthly merge, with RI
                                    // added to both the grouping and the match keys.
                                    command.CommandText = @"merge into " + tableName + @" local
                                        using (
                                            select nian,yue,ri,fgs_id,dept_name,khlxdl_id,khlxdl_des,khlx_id,cus_sub_name,rqblx_id,rqblx_des,yhh,yhm,yhdz,area_no,area_des,sum(ql) ql ,sum(cz) cz 
                                            from (
                                                select a.nian, a.yue, a.ri, case c.fgs_idx when c.fgs_idx then c.fgs_idx else a.fgs_id end fgs_id,a.dept_name,a.khlxdl_id,a.khlxdl_des,
	                                            case b.khlx_idx when b.khlx_idx then b.khlx_idx else a.khlx_id end khlx_id, a.cus_sub_name,a.rqblx_id,a.rqblx_des, a.yhh, a.yhm,
	                                            a.yhdz,a.area_no,a.area_des, a.ql,a.cz
                                                    from @NewBulkTestTvp a
                                                    left
                                                    join(select * from kehulx where khlxdl_id = 1) b on a.khlx_id = b.khlx_id
                                                    left join fgs c on a.fgs_id = c.fgs_id
                                            )t
                                            group by yhh,nian,yue,ri,fgs_id,khlx_id,yhm,yhdz,dept_name,khlxdl_id,khlxdl_des,cus_sub_name,rqblx_id,rqblx_des,area_no,area_des
                                        )remote
                                        on (local.nian = remote.nian or (local.nian is null and remote.nian is null))
                                        and (local.yue = remote.yue or (local.yue is null and remote.yue is null))
                                        and (local.ri = remote.ri or (local.ri is null and remote.ri is null))
                                        and (local.fgs_id = remote.fgs_id or (local.fgs_id is null and remote.fgs_id is null))
                                        and (local.dept_name = remote.dept_name or (local.dept_name is null and remote.dept_name is null))
                                        and (local.khlxdl_id = remote.khlxdl_id or (local.khlxdl_id is null and remote.khlxdl_id is null))
                                        and (local.khlxdl_des = remote.khlxdl_des or (local.khlxdl_des is null and remote.khlxdl_des is null))
                                        and (local.khlx_id = remote.khlx_id or (local.khlx_id is null and remote.khlx_id is null))
                                        and (local.cus_sub_name = remote.cus_sub_name or (local.cus_sub_name is null and remote.cus_sub_name is null))
                                        and (local.rqblx_id = remote.rqblx_id or (local.rqblx_id is null and remote.rqblx_id is null))
                                        and (local.rqblx_des = remote.rqblx_des or (local.rqblx_des is null and remote.rqblx_des is null))
                                        and (local.yhh = remote.yhh or (local.yhh is null and remote.yhh is null))
                                        and (local.yhm = remote.yhm or (local.yhm is null and remote.yhm is null))
                                        and (local.yhdz = remote.yhdz or (local.yhdz is null and remote.yhdz is null))
                                        and (local.area_no = remote.area_no or (local.area_no is null and remote.area_no is null))
                                        and (local.area_des = remote.area_des or (local.area_des is null and remote.area_des is null))
                                        when matched then
                                        update set ql = remote.ql, cz = remote.cz
                                        when not matched then 
                                        insert(nian,yue,ri,fgs_id,dept_name,khlxdl_id,khlxdl_des,khlx_id,cus_sub_name,rqblx_id,rqblx_des,yhh,yhm,yhdz,area_no,area_des,ql,cz)
                                        values(remote.nian,remote.yue,remote.ri,remote.fgs_id,remote.dept_name,remote.khlxdl_id,remote.khlxdl_des,remote.khlx_id,remote.cus_sub_name,remote.rqblx_id,remote.rqblx_des,remote.yhh,remote.yhm,remote.yhdz,remote.area_no,remote.area_des,remote.ql,remote.cz);";
                                    // Bound by position to the daily layout of dbo.BulkUdt.
                                    parameter = command.Parameters.AddWithValue("@NewBulkTestTvp", dataTable1);
                                    // The parameter name @NewBulkTestTvp must match the name the
                                    // merge text reads from.
                                    parameter.SqlDbType = SqlDbType.Structured;
                                    parameter.TypeName = "dbo.BulkUdt";
                                    // Rows that differ only in ri stay separate, so the same user
                                    // on two days gives two target rows, while two uploaded rows
                                    // for one day are summed into one.
                                    command.ExecuteNonQuery();
                                    command.CommandText = "drop Type BulkUdt";
                                    command.ExecuteNonQuery();
                                }
                            }                            
                        }
                        catch (Exception ex)
                        {
                            result.success = false;
                            result.statusCode = "-1008";
                            result.errMsg = ex.Message;
                            return result;
                        }
                    }
                    else
                    {
                        //将临时表中的数据导入到真实数据表中
                        //删除临时表中涉及年月的数据，再批量添加
                        if (tableName.Equals("chanzhi"))
                        {
                            // Years and months are matched as pairs, so only the uploaded periods
                            // are deleted. An empty staging table deletes nothing.
                            deleteSql = "delete from " + tableName + " where exists (select 1 from " + tableName1 + " s where s.cz_nian = " + tableName + ".cz_nian and s.cz_yue = " + tableName + ".cz_yue)";
                        }
                        else if (tableName.Equals("chanzhi_mx"))
                        {
                            // Only periods present in staging are cleared; target rows whose nian
                            // or yue is null are never deleted here, because = never matches a
                            // null.
                            deleteSql = "delete from " + tableName + " where exists (select 1 from " + tableName1 + " s where s.nian = " + tableName + ".nian and s.yue = " + tableName + ".yue)";
                        }
                        else if (tableName.Equals("jihua_n"))
                        {
                            // The yearly plan is replaced by whole years only.
                            deleteSql = "delete from " + tableName + " where jh_nian IN (select distinct jh_nian from " + tableName1 + ")";
                        }
                        else if (tableName.Equals("jihua_y"))
                        {
                            // For example, staging rows for (jh_nian A, jh_yue 1) and (A, 2)
                            // delete those two months of year A from jihua_y and leave month 3 of
                            // A in place.
                            deleteSql = "delete from " + tableName + " where exists (select 1 from " + tableName1 + " s where s.jh_nian = " + tableName + ".jh_nian and s.jh_yue = " + tableName + ".jh_yue)";
                        }
                        // The delete and the insert below are separate calls. If the insert fails,
                        // the deleted periods stay empty and the result is -1004.
                        DataBaseHelper.ExecuteNonQuery(deleteSql, ConnectionStringManager.SCADAConnectionString, out msg);
                        // No insert is attempted after a failed delete.
                        if (!string.IsNullOrEmpty(msg))
                        {
                            result.success = false;
                            result.statusCode = "-1004";
                            result.errMsg = msg;
                            return result;
                        }
                        // Because the remap updates run after the insert, a row whose fgs_id finds
                        // no fgs match keeps the uploaded value.
                        if (tableName.Equals("chanzhi"))
                        {
                            // The uploaded ids are inserted first and then remapped. Both updates
                            // run over every row of chanzhi, not just the new ones. Khlx_id is
                            // remapped only where khlx_id and khlxdl_id both match a kehulx row.
                            sql = "insert into " + tableName + @" (czfl_id,fgs_id,qy_id,khlx_id,khlxdl_id,cz_nian,cz_yue,ql,ljql,cz,ljcz,dj1,dj2)
                                    select czfl_id,fgs_id,qy_id,khlx_id,khlxdl_id,cz_nian,cz_yue,ql,ljql,cz,ljcz,dj1,dj2
                                    from " + tableName1 + @";
                                    update t set fgs_id = t1.fgs_idx 
		                            from chanzhi t,fgs t1
		                            where t.fgs_id = t1.fgs_id;

		                            update t set khlx_id = t1.khlx_idx 
		                            from chanzhi t,kehulx t1
		                            where t.khlx_id = t1.khlx_id
		                            and t.khlxdl_id = t1.khlxdl_id;";
                        }
                        else if (tableName.Equals("chanzhi_mx"))
                        {
                            // Rows are summed per company, area, customer type, year and month,
                            // with null ql or cz counted as 0. czfl_id, ljql, ljcz, dj1 and dj2
                            // are not carried into the target.
                            sql = "insert into " + tableName + @" (fgs_id,qy_id,khlx_id,khlxdl_id,nian,yue,ql,cz)
                                     select a.fgs_id,a.qy_id,a.khlx_id,a.khlxdl_id,a.nian,a.yue,sum(isnull(a.ql,0)),sum(isnull(a.cz,0))
                                     from " + tableName1 + @" a
                                     group by a.fgs_id,a.qy_id,a.khlx_id,a.khlxdl_id,a.nian,a.yue;

                                     update t set fgs_id = t1.fgs_idx 
		                             from chanzhi_mx t,fgs t1
		                             where t.fgs_id = t1.fgs_id;

		                             update t set khlx_id = t1.khlx_idx 
		                             from chanzhi_mx t,kehulx t1
		                             where t.khlx_id = t1.khlx_id
		                             and t.khlxdl_id = t1.khlxdl_id;";
                        }
                        else if (tableName.Equals("jihua_n"))
                        {
                            // The plan tables are remapped in the select itself. A missing fgs or
                            // kehulx row leaves the uploaded id as it was. Kehulx is matched on
                            // both khlx_id and khlxdl_id.
                            sql = "insert into " + tableName + @" (czfl_id,fgs_id,qy_id,khlx_id,khlxdl_id,jh_nian,jhqnql,jhqncz,qnsjql,qnsjcz)
                                    select a.czfl_id,case c.fgs_idx when c.fgs_idx then c.fgs_idx else a.fgs_id end fgs_id,a.qy_id,case b.khlx_idx when b.khlx_idx then b.khlx_idx else a.khlx_id end khlx_id,a.khlxdl_id,a.jh_nian,a.jhqnql,a.jhqncz,a.qnsjql,a.qnsjcz
                                    from " + tableName1 + @" a
                                    left join kehulx b on a.khlx_id = b.khlx_id and a.khlxdl_id = b.khlxdl_id
                                    left join fgs c on a.fgs_id = c.fgs_id";
                        }
                        else if (tableName.Equals("jihua_y"))
                        {
                            // Same remapping as the yearly plan, with the month column added.
                            sql = "insert into " + tableName + @" (czfl_id,fgs_id,qy_id,khlx_id,khlxdl_id,jh_nian,jh_yue,jhdyql,jhdycz,qntqql,qntqljql,qntqcz,qntqljcz)
                                    select a.czfl_id,case c.fgs_idx when c.fgs_idx then c.fgs_idx else a.fgs_id end fgs_id,a.qy_id,case b.khlx_idx when b.khlx_idx then b.khlx_idx else a.khlx_id end khlx_id,a.khlxdl_id,a.jh_nian,a.jh_yue,a.jhdyql,a.jhdycz,a.qntqql,a.qntqljql,a.qntqcz,a.qntqljcz
                                    from " + tableName1 + @" a
                                    left join kehulx b on a.khlx_id = b.khlx_id and a.khlxdl_id = b.khlxdl_id
                                    left join fgs c on a.fgs_id = c.fgs_id";
                        }
                        // The target is only changed by the statements already run. Failure here
                        // returns -1004.
                        DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out msg);
                        // One ExecuteNonQuery sends the whole batch text, so for chanzhi and
                        // chanzhi_mx the insert and both remap updates go in the same call.
                        if (!string.IsNullOrEmpty(msg))
                        {
                            result.success = false;
                            result.statusCode = "-1004";
                            result.errMsg = msg;
                            return result;
                        }
                        // The cache is rebuilt only for these four tables and only after their
                        // insert. A failure returns -1005 even though the new rows are already
                        // stored.
                        DataBaseHelper.ExecuteStoredProcedure("GetHourCacheDataBB", ConnectionStringManager.SCADAConnectionString, null, out msg);
                        // The procedure is called with no parameters, and only msg is read from
                        // it.
                        if (!string.IsNullOrEmpty(msg))
                        {
                            // The target already holds this upload when -1005 is returned; a retry
                            // of the same file deletes and re-inserts the same periods, so the
                            // rows are not doubled.
                            result.success = false;
                            result.statusCode = "-1005";
                            result.errMsg = msg;
                            return result;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers parse, conversion and type errors from every step that is not wrapped in
                // its own try, with -1001. Earlier database steps stay done.
                result.success = false;
                result.statusCode = "-1001";
                result.errMsg = ex.Message;
                return result;
            }
            //返回
            result.success = true;
            // errMsg is left unset on success, so callers rely on success and the 0000 code.
            result.statusCode = "0000";
            return result;
        }
        #endregion
    }
}
