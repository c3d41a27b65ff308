/*
 * Administers SQL Server configuration tables and a few JSON files for a city operations backend,
 * building every statement as text and running it through DataBaseHelper. Public methods take form
 * values either as arguments or as a URL-encoded request body, and report their outcome only
 * through the errMsg and statusCode out parameters, where "0000" means success and each other code
 * names the step that failed. The device methods all share two tables: 设备关系配置表 holds a name tree
 * with parent name, parent ID and sibling order, and 设备养护配置表 holds ledger settings keyed by
 * business name, joined to it on device name. Further groups save flow-node extension settings and
 * role bindings, suggest and create missing indexes, store hidden map-layer fields, read and write
 * password-login flags, and count logins by day, week, month or a custom range.
 */
using CityServer.OMS;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using CityServer.OMSNew.Model;
using System.IO;
using CityServer.OMS.CaseManager;
using CityServer.OMSNew.Model.FeedBackInfo;
using CityServer.OMSNEW.WorkFlow;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EncryptHelper = CityServer.Lawer.EncryptHelper;

namespace CityServer.OMSNew
{
    public class CaseManageOper
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil. A null input stays null, and C# concatenation and string.Format
        /// both render null as empty text, so a missing form field ends up as '' in the statement.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region 运行配置----配置案卷业务类型
        #region 1、运行配置
        #region 1.1、设备台账配置
        /// <summary>
        /// Builds a two-level list: each relation row that has a nonblank parent name becomes a
        /// child entry, grouped under one entry per distinct parent name. Because the query sorts
        /// by parent name and then by order, the children of one parent arrive together and in
        /// their stored order, and groups appear in parent-name order.
        /// </summary>
        public List<EquipFeedBackInfo> EquipAllConfigInfo(out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<EquipFeedBackInfo> rList = new List<EquipFeedBackInfo>();
            // The left join keeps devices that have no maintenance row; for those, yhID and the
            // three ledger columns come back as DBNull and are passed through DBTool like any
            // other value.
            DataTable dtMain = DataBaseHelper.ExecuteDataTable(string.Format(@"select distinct main.设备名称,main.父设备名称,main.ID,pz.ID as yhID,pz.设备台账表,pz.台账字段集,pz.台账显示字段,main.顺序
                            from 设备关系配置表 main 
                            left join 设备养护配置表 pz on pz.业务名称=main.设备名称
                            where 父设备名称<>'' 
                            order by main.父设备名称,main.顺序"), out errMsg);
            // A failed query sets code 1008 and prefixes the database message.
            if (dtMain == null || errMsg != "")
            {
                errMsg = "查询错误:" + errMsg;
                statusCode = "1008";
            }

            foreach (DataRow dr in dtMain.Rows)
            {
                EquipFeedBackInfo EquipInfo = new EquipFeedBackInfo();
                string name = DBTool.ToString(dr["父设备名称"]);
                // Linear search through the groups built so far, matching on the parent name taken
                // from this row.
                EquipFeedBackInfo existsInfo = rList.Find(delegate(EquipFeedBackInfo vaule) { return vaule.name == name; });

                EquipFeedBackChildrenInfo EquipChildInfo = new EquipFeedBackChildrenInfo();
                EquipChildInfo.ID = DBTool.ToInt(dr["ID"]);
                EquipChildInfo.yhID = DBTool.ToInt(dr["yhID"]);
                EquipChildInfo.name = DBTool.ToString(dr["设备名称"]);
                EquipChildInfo.LedgerTable = DBTool.ToString(dr["设备台账表"]);
                EquipChildInfo.LedgerFieldsDetails = DBTool.ToString(dr["台账字段集"]);
                // The count is the number of comma-separated entries; an empty string splits into
                // one empty element, so a device with no field list reports 1.
                EquipChildInfo.LedgerFields = EquipChildInfo.LedgerFieldsDetails.Split(',').Count();
                EquipChildInfo.LedgerListFieldsDetails = DBTool.ToString(dr["台账显示字段"]);
                EquipChildInfo.LedgerListFields = EquipChildInfo.LedgerListFieldsDetails.Split(',').Count();
                EquipChildInfo.parentName = name;
                EquipChildInfo.order = DBTool.ToInt(dr["顺序"]);

                // The first row seen for a parent creates its group; later rows with the same
                // parent name only append children to it.
                if (existsInfo == null)
                {
                    EquipInfo.name = name;
                    EquipInfo.children.Add(EquipChildInfo);
                    rList.Add(EquipInfo);
                }
                else
                {
                    existsInfo.children.Add(EquipChildInfo);
                }

            }

            return rList;
        }

        /// <summary>
        /// Deletes one relation row by ID, then deletes any maintenance row whose business name
        /// equals the name argument. The name is supplied by the caller rather than read from the
        /// deleted row, so the two must match for both tables to be cleaned. Code 1007 marks a
        /// relation delete that removed nothing or errored, 1008 a failed lookup, 1006 a failed
        /// maintenance delete.
        /// </summary>
        public void DeleteEquipAllConfigInfo(int id, string name, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            int iCount = DataBaseHelper.ExecuteNonQuery(string.Format("delete 设备关系配置表 where ID={0}", id), out errMsg);
            if (iCount < 1 || errMsg != "")
            {
                errMsg = "设备关系配置表中数据删除失败：" + errMsg;
                statusCode = "1007";
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select * from  设备养护配置表 where 业务名称='" + SqlText(name) + "'", out errMsg);
            if (dt == null || errMsg != "")
            {
                errMsg = "查询错误：" + errMsg;
                statusCode = "1008";
            }
            // The maintenance delete runs only when a matching row exists, so a device that never
            // had ledger settings does not report 1006 for deleting zero rows.
            if (dt.Rows.Count > 0)
            {
                int iCount2 = DataBaseHelper.ExecuteNonQuery(@"delete 设备养护配置表 where 业务名称='" + SqlText(name) + "'", out errMsg);
                if (iCount2 < 1 || errMsg != "")
                {
                    errMsg = "设备养护配置表中数据删除失败：" + errMsg;
                    statusCode = "1006";
                }
            }
        }

        /// <summary>
        /// Creates or updates the maintenance row for one business name. The body is read as text,
        /// parsed as a URL query string, and each value is quote-escaped; a lookup by business name
        /// then decides between UPDATE (code 1002 on failure) and INSERT (code 1001 on failure).
        /// Any exception, including a stream read error, ends as code 1003 with its message.
        /// </summary>
        public void AddMaintainanceConfigure(Stream requestStream, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            try
            {
                // The body is read with Encoding.Default and then handed to ParseQueryString, so
                // fields arrive as name=value pairs joined by &, with percent escapes decoded by
                // HttpUtility.
                StreamReader str = new StreamReader(requestStream, Encoding.Default);
                NameValueCollection form = HttpUtility.ParseQueryString(str.ReadToEnd());

                string Name = SqlText(form["Name"]);
                string LedgerTable = SqlText(form["LedgerTable"]);
                string LedgerFields = SqlText(form["LedgerFields"]);
                string LedgerListFields = SqlText(form["LedgerListFields"]);

                // The business name alone identifies the row, so two devices sharing a name share
                // one maintenance row.
                DataTable dtMain = DataBaseHelper.ExecuteDataTable("select * from 设备养护配置表 where 业务名称='" + Name + "'", out errMsg);
                if (dtMain == null || errMsg != "")
                {
                    errMsg = "查询错误：" + errMsg;
                    statusCode = "1008";
                }
                else if (dtMain.Rows.Count > 0)
                {
                    int iCount = DataBaseHelper.ExecuteNonQuery("update 设备养护配置表 set 设备台账表='" + LedgerTable + "',台账字段集='" + LedgerFields + "'," +
                                             "台账显示字段='" + LedgerListFields + "' where 业务名称='" + Name + "';", out errMsg);
                    if (iCount < 1 || errMsg != "")
                    {
                        errMsg = "设备养护配置表修改数据失败：" + errMsg;
                        statusCode = "1002";
                    }
                }
                else
                {
                    int iCount = DataBaseHelper.ExecuteNonQuery("insert into 设备养护配置表(业务名称,设备台账表,台账字段集,台账显示字段) VALUES" +
                                                            "('" + Name + "','" + LedgerTable + "','" + LedgerFields + "','" + LedgerListFields + "')", out errMsg);
                    if (iCount < 1 || errMsg != "")
                    {
                        errMsg = "设备养护配置表添加数据失败：" + errMsg;
                        statusCode = "1001";
                    }
                }
            }
            catch (Exception er)
            {
                errMsg = er.Message;
                statusCode = "1003";
            }
        }

        /// <summary>
        /// Returns at most one item describing the relation row with the given ID together with its
        /// joined maintenance settings. The ID is compared as a quoted literal, so SQL Server
        /// converts it to the column type; text that cannot convert raises an error that lands in
        /// errMsg as code 1008 or in the catch as 1003.
        /// </summary>
        public List<MConfigureInfo> SearchMaintainanceConfigure(string id, string yhID, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<MConfigureInfo> rList = new List<MConfigureInfo>();
            try
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(@"select distinct main.设备名称,main.父设备名称,main.ID,pz.ID as yhID,pz.设备台账表,pz.台账字段集,pz.台账显示字段,main.顺序
                            from 设备关系配置表 main 
                            left join 设备养护配置表 pz on pz.业务名称=main.设备名称
                            where main.ID='{0}'
                            order by main.父设备名称,main.顺序", SqlText(id)), out errMsg);
                if (dt == null || errMsg != "")
                {
                    errMsg = "查询错误：" + errMsg;
                    statusCode = "1008";
                }
                else if (dt.Rows.Count > 0)
                {
                    // One object is reused across all rows, so if the join returns several rows
                    // for the ID only the last row's values survive; with no rows the list stays
                    // empty.
                    MConfigureInfo obj = new MConfigureInfo();
                    foreach (DataRow dr in dt.Rows)
                    {
                        obj.ID = DBTool.ToInt(dr["ID"]);
                        obj.parentName = DBTool.ToString(dr["父设备名称"]);
                        obj.Name = DBTool.ToString(dr["设备名称"]);
                        obj.LedgerTable = DBTool.ToString(dr["设备台账表"]);
                        obj.LedgerFields = DBTool.ToString(dr["台账字段集"]);
                        obj.LedgerListFields = DBTool.ToString(dr["台账显示字段"]);
                    }
                    rList.Add(obj);
                }
            }
            catch (Exception er)
            {
                errMsg = er.Message;
                statusCode = "1003";
            }
            return rList;
        }

        /// <summary>
        /// Renames a parent group by rewriting 父设备名称 on every relation row that carries the old
        /// name. Only child rows are touched, and a rename of a name that has no children updates
        /// zero rows and reports code 1001.
        /// </summary>
        public void EditBroadHeading(Stream requestStream, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            try
            {
                StreamReader str = new StreamReader(requestStream, Encoding.Default);
                NameValueCollection form = HttpUtility.ParseQueryString(str.ReadToEnd());

                string newParentName = SqlText(form["name"]);

                string oldParentName = SqlText(form["oldName"]);

                int iCount = DataBaseHelper.ExecuteNonQuery("update 设备关系配置表 set 父设备名称='" + newParentName + "' where 父设备名称='" + oldParentName + "'", out errMsg);
                if (iCount < 1 || errMsg != "")
                {
                    errMsg = "设备关系配置表修改失败：" + errMsg;
                    statusCode = "1001";
                }
            }
            catch (Exception er)
            {
                errMsg = er.Message;
                statusCode = "1003";
            }
        }

        /// <summary>
        /// Applies a drag-and-drop reorder. dropOrder lists the IDs of the target group in their
        /// new order and each gets 1-based order i+1, so "7,3,9" sets ID 7 to 1, ID 3 to 2 and ID 9
        /// to 3; when parentsName is given, those rows also move under that parent name. dragOrder
        /// lists the IDs left in the source group and is renumbered the same way. A missing
        /// dropOrder or dragOrder field is null, so Split throws and the catch reports code 1003.
        /// </summary>
        public void CM_EditChildrenType(Stream requestStream, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            try
            {
                StreamReader str = new StreamReader(requestStream, Encoding.Default);
                NameValueCollection form = HttpUtility.ParseQueryString(str.ReadToEnd());
                string parentName = SqlText(form["parentsName"]);
                string[] dropOrder = form["dropOrder"].Split(',');
                string[] dragOrder = form["dragOrder"].Split(',');

                string sql;
                for (int i = 0; i < dropOrder.Length; i++)
                {
                    int ID = DBTool.ToInt(dropOrder[i]);
                    // Without a parent name only the order changes, which covers reordering within
                    // one group.
                    if (string.IsNullOrWhiteSpace(parentName))
                    {
                        sql = string.Format(" update 设备关系配置表 set 顺序={0} + 1 where ID={1}", i, ID);
                    }
                    else
                    {
                        sql = string.Format(" update 设备关系配置表 set 顺序={0} + 1,父设备名称='{1}' where ID={2}", i, parentName, ID);
                    }
                    if (DataBaseHelper.ExecuteNonQuery(sql, out errMsg) < 1 || errMsg != "")
                    {
                        errMsg = "数据更新失败：" + errMsg;
                        statusCode = "1001";
                    }
                }
                // An empty dragOrder value splits into a single empty string, so this test skips
                // the source renumbering when nothing remains to reorder.
                if (dragOrder[0] != "")
                {
                    for (int j = 0; j < dragOrder.Length; j++)
                    {
                        int ID = DBTool.ToInt(dragOrder[j]);
                        sql = string.Format(" update 设备关系配置表 set 顺序={0} + 1 where ID={1}", j, ID);
                        if (DataBaseHelper.ExecuteNonQuery(sql, out errMsg) < 1 || errMsg != "")
                        {
                            errMsg = "数据更新失败：" + errMsg;
                            statusCode = "1002";
                        }
                    }
                }
            }
            catch (Exception er)
            {
                errMsg = er.Message;
                statusCode = "1003";
            }
        }

        /// <summary>
        /// Adds or edits a level-2 child device. stateMark "add" appends the child to its parent's
        /// group and also inserts a maintenance row under the same name; any other value, compared
        /// case-sensitively, edits the relation row by ID (only where 级别 is 2) and the maintenance
        /// row by yhID. Codes starting with Insert or UP identify which statement failed, and 1003
        /// an exception.
        /// </summary>
        public void CM_AddorEditChildrenType(Stream requestStream, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            try
            {
                StreamReader str = new StreamReader(requestStream, Encoding.Default);
                NameValueCollection form = HttpUtility.ParseQueryString(str.ReadToEnd());

                string Name = SqlText(form["Name"]);
                string parentName = SqlText(form["parentName"]);
                string LedgerTable = SqlText(form["LedgerTable"]);
                string LedgerFields = SqlText(form["LedgerFields"]);
                string LedgerListFields = SqlText(form["LedgerListFields"]);
                string stateMark = form["stateMark"];
                string ID = SqlText(form["ID"]);
                string yhID = SqlText(form["yhID"]);

                if (stateMark == "add")
                {
                    DataTable dt = DataBaseHelper.ExecuteDataTable("select * from 设备关系配置表 where 父设备名称='" + parentName + "'", out errMsg);
                    // When the parent already has children the new row goes after the current
                    // largest order; otherwise it starts at order 0.
                    if (dt.Rows.Count > 0)
                    {
                        // Sorting by order descending and taking the top row gives the current
                        // maximum, so orders 1, 2 and 5 give the new row order 6.
                        DataTable dtOne = DataBaseHelper.ExecuteDataTable(" select top 1 * from 设备关系配置表 where 父设备名称='" + parentName + "' order by 顺序 desc", out errMsg);
                        int orderID = DBTool.ToInt((dtOne.Rows[0])["顺序"]);
                        int iCount1 = DataBaseHelper.ExecuteNonQuery(string.Format(@"insert into 设备关系配置表 (设备名称,父设备名称,顺序,设备台账表,台账字段集,台账显示字段集,级别) 
                                    values ('{0}','{1}',{2},'{3}','{4}','{5}',2)", Name, parentName, orderID + 1, LedgerTable, LedgerFields, LedgerListFields), out errMsg);
                        if (iCount1 < 1 || errMsg != "")
                        {
                            errMsg = "设备关系配置表新增数据失败：" + errMsg;
                            statusCode = "1001";
                        }
                    }
                    else
                    {
                        int iCount1 = DataBaseHelper.ExecuteNonQuery(@"insert into 设备关系配置表 (设备名称,父设备名称,顺序,设备台账表,台账字段集,台账显示字段集,级别) 
                                    values ('" + Name + "','" + parentName + "',0,'" + LedgerTable + "','" + LedgerFields + "','" + LedgerListFields + "',2)", out errMsg);
                        if (iCount1 < 1 || errMsg != "")
                        {
                            errMsg = "设备关系配置表新增数据失败：" + errMsg;
                            statusCode = "Insert1001";
                        }
                    }
                    // The maintenance row is inserted in both add branches, keyed by the same name
                    // as the new relation row so the list queries can join them.
                    int iCount = DataBaseHelper.ExecuteNonQuery(@"insert into 设备养护配置表 (业务名称,设备台账表,台账字段集,台账显示字段) 
                             values  ('" + Name + "','" + LedgerTable + "','" + LedgerFields + "','" + LedgerListFields + "')", out errMsg);
                    if (iCount < 1 || errMsg != "")
                    {
                        errMsg = "设备养护配置表新增数据失败:" + errMsg;
                        statusCode = "Insert1002";
                    }
                }
                else
                {
                    int iCount = DataBaseHelper.ExecuteNonQuery("update 设备关系配置表  set 设备名称='" + Name + "',设备台账表='" + LedgerTable + "',台账字段集='" + LedgerFields + "',台账显示字段集='" + LedgerListFields +
                                           "',父设备名称='" + parentName + "' where ID='" + ID + "' and 级别=2", out errMsg);
                    if (iCount < 1 || errMsg != "")
                    {
                        errMsg = "设备关系配置表修改数据失败:" + errMsg;
                        statusCode = "UP1001";
                    }
                    int iCount2 = DataBaseHelper.ExecuteNonQuery("update 设备养护配置表  set 业务名称='" + Name + "',设备台账表='" + LedgerTable + "',台账字段集='" + LedgerFields +
                                         "',台账显示字段='" + LedgerListFields + "' where ID='" + yhID + "' ", out errMsg);
                    if (iCount < 1 || errMsg != "")
                    {
                        errMsg = "设备养护配置表修改数据失败:" + errMsg;
                        statusCode = "UP1002";
                    }
                }

            }
            catch (Exception er)
            {
                errMsg = er.Message;
                statusCode = "1003";
            }
        }

        /// <summary>
        /// Checks an administrator password and, on success, returns the database password. Both
        /// arguments are RSA-decrypted with the key named by keyID; adminPwd must decrypt to the
        /// configured basic password. On a mismatch the list is empty and errMsg holds the message
        /// while statusCode stays "0000", so callers tell failure apart by the empty list or a
        /// nonempty errMsg.
        /// </summary>
        internal List<string> GetDBPwd(string adminPwd, string dbPwd, string keyID, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<string> rlist = new List<string>();
            if (EncryptHelper.RSADecrypt(adminPwd, keyID) != OMS.OMSConfig.basicConfig.password)
            {
                errMsg = "管理员密码验证错误，请重新输入";
                statusCode = "0000";
                return rlist;
            }
            rlist.Add(EncryptHelper.RSADecrypt(dbPwd, keyID));
            return rlist;
        }
        #endregion
        #endregion

        #region 案件类型设置
        #region 案件类型设置--流程
        /// <summary>
        /// 获取SQL索引创建
        /// </summary>
        /// <param name="labelName"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public List<SqlIndexesConfigure> CM_SelectSQLIndexes(string labelName, out string errMsg, out string statusCode)
        {
            // The query reads SQL Server's missing-index views for the current database only
            // (DB_ID()), keeps the 100 best suggestions ranked by average cost × average impact ×
            // (scans + seeks), and assembles a ready CREATE INDEX statement for each. The index
            // name is IX_table_grouphandle_indexhandle, columns are equality columns then
            // inequality columns with a comma only when both exist, and with SQL Server's default
            // null concatenation the INCLUDE clause turns null and is dropped when there are no
            // included columns. For equality [A], inequality [B] and include [C] on table T the
            // text reads CREATE INDEX [IX_T_g_i] ON <statement> ([A],[B]) INCLUDE ([C]).
            errMsg = "";
            statusCode = "0000";
            List<SqlIndexesConfigure> rList = new List<SqlIndexesConfigure>();
            string exeSql = @"SELECT TOP 100
       statement AS 表 ,
       equality_columns AS 相等列 ,
       inequality_columns AS 不相等列 ,
       included_columns AS 包含列 ,
       user_scans + user_seeks AS 总查询次数,
       avg_user_impact AS 平均百分比收益,
       avg_total_user_cost AS 平均成本,
       avg_total_user_cost *avg_user_impact * (user_scans + user_seeks) AS 可能改进,
       --obj.name AS TableName,
       'CREATE INDEX [IX_' + obj.name + '_'
       + CONVERT(VARCHAR(32), GS.group_handle) + '_'
       + CONVERT(VARCHAR(32), D.index_handle) + ']' + ' ON ' + [statement]
       + ' (' + ISNULL(equality_columns, '')
       + CASE WHEN equality_columns IS NOT NULL
                   AND inequality_columns IS NOT NULL THEN ','
              ELSE ''
         END + ISNULL(inequality_columns, '') + ')' + ISNULL(' INCLUDE ('
                                                             + included_columns
                                                             + ')', '') AS Create_Index_Syntax
         FROM sys.dm_db_missing_index_details AS D
             INNER JOIN sys.dm_db_missing_index_groups G ON G.index_handle = D.index_handle
             INNER JOIN sys.dm_db_missing_index_group_stats GS ON G.index_group_handle = GS.group_handle
             INNER JOIN sys.objects AS obj ON obj.object_id = OBJECT_ID([statement])
                    AND obj.type = 'U'
                    WHERE   1 = 1
                    AND D.database_id = DB_ID()
             ORDER BY 可能改进 DESC; ";
            try
            {
                DataTable dt = new DataTable();
                // A nonblank labelName selects a named connection string, so suggestions can come
                // from another database; blank uses the default connection.
                if (!string.IsNullOrWhiteSpace(labelName))
                {
                    string connStr = ConnectionStringManager.GetConnString(labelName);
                    dt = DataBaseHelper.ExecuteDataTable(exeSql, connStr, out errMsg);
                }
                else
                {
                    dt = DataBaseHelper.ExecuteDataTable(exeSql, out errMsg);
                }
                // Errors return null rather than an empty list, which is how
                // CM_ImplementSqlIndexes tells a failed lookup from no suggestions.
                if (errMsg != "" || dt == null)
                {
                    errMsg = "数据查询错误" + errMsg;
                    statusCode = "CX1001";
                    return null;
                }
                // key is a 1-based rank that follows the ORDER BY, so key 1 is the suggestion with
                // the highest estimated improvement.
                int i = 1;
                foreach (DataRow dr in dt.Rows)
                {
                    SqlIndexesConfigure obj = new SqlIndexesConfigure();
                    obj.key = i++;
                    obj.dboTable = DBTool.ToString(dr["表"]);
                    obj.equalCol = DBTool.ToString(dr["相等列"]);
                    obj.unEqualCol = DBTool.ToString(dr["不相等列"]);
                    obj.includeCol = DBTool.ToString(dr["包含列"]);
                    obj.querisTotal = DBTool.ToString(dr["总查询次数"]);
                    obj.averageIncome = DBTool.ToString(dr["平均百分比收益"]);
                    obj.averageCost = DBTool.ToString(dr["平均成本"]);
                    obj.possibleImprovement = DBTool.ToString(dr["可能改进"]);
                    obj.creatSqlIndexes = DBTool.ToString(dr["Create_Index_Syntax"]);
                    rList.Add(obj);
                }

                return rList;
            }
            catch (Exception er)
            {
                errMsg = er.Message;
                statusCode = "EX1001";
                return null;
            }
        }

        /// <summary>
        /// 提交创建SQl索引
        /// </summary>
        /// <param name="sqlCreate"></param>
        /// <param name="labelName"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        public void CM_ImplementSqlIndexes(string sqlCreate, string labelName, out string errMsg, out string statusCode)
        {
            // Creates an index only when the supplied text, after trimming, equals one of the
            // statements CM_SelectSQLIndexes currently suggests on the same connection, and then
            // runs the stored suggestion text rather than the caller's. A suggestion that has left
            // the views since it was listed, for example because the index now exists, is refused
            // with CJ1001. Blank input returns at once with "0000" and no work done.
            errMsg = "";
            statusCode = "0000";
            try
            {
                if (string.IsNullOrWhiteSpace(sqlCreate))
                {
                    return;
                }
                // Re-querying here means a client can only trigger statements the server itself
                // produced from the missing-index views.
                List<SqlIndexesConfigure> suggested = CM_SelectSQLIndexes(labelName, out errMsg, out statusCode);
                if (suggested == null)
                {
                    errMsg = "创建索引失败" + errMsg;
                    statusCode = "CJ1001";
                    return;
                }
                string requested = sqlCreate.Trim();
                SqlIndexesConfigure matched = suggested.Find(delegate(SqlIndexesConfigure s) { return s.creatSqlIndexes == requested; });
                if (matched == null)
                {
                    errMsg = "创建索引失败:该语句不在索引建议列表中";
                    statusCode = "CJ1001";
                    return;
                }
                // Clears the outputs left by the lookup call so the final result reflects only the
                // CREATE INDEX.
                errMsg = "";
                statusCode = "0000";
                if (!string.IsNullOrWhiteSpace(labelName))
                {
                    string connStr = ConnectionStringManager.GetConnString(labelName);
                    DataBaseHelper.ExecuteNonQuery(matched.creatSqlIndexes, connStr, out errMsg);
                }
                else
                {
                    DataBaseHelper.ExecuteNonQuery(matched.creatSqlIndexes, out errMsg);
                }
                // Success is judged by errMsg alone, because ADO.NET returns -1 affected rows for
                // DDL such as CREATE INDEX, so a row count cannot signal success here.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "创建索引失败" + errMsg;
                    statusCode = "CJ1001";
                }
            }
            catch (Exception er)
            {
                errMsg = er.Message;
                statusCode = "EX1001";
            }
        }

        /// <summary>
        /// 修改流程节点信息
        /// </summary>
        /// <param name="flowNodeId"></param>
        /// <param name="nodeExtend"></param>
        public void CM_Event_EditFlowNodeExtend(int flowNodeId, int flowID, int nodeId, string nodeExtend, out string errMsg, out string statusCode)
        {
            // Saves a flow node's extension settings. The node is loaded by its activity ID; if it
            // has no extension yet, one is created and seeded with the flow and node names. When
            // JSON is supplied, the node name is written to FLOWNODE (by activity ID) and
            // FLOWTEMPRNA (by flow ID and node ID), and each setting is copied onto the extension,
            // which is then updated when it already has an ID or added otherwise. The union and
            // previous-doing flags are finally written to FLOWNODE by UpdateHandUpInfo.
            errMsg = "";
            statusCode = "0000";
            REST rest = new REST();
            rest.RecordInputString();

            try
            {
                CityServer.OMS.CaseManager.FlowNode flowNode = Access.GetFlowNode(flowNodeId);
                // Nodes configured for the first time have no extension, and the later ID test
                // then sends the new object to AddFlowNodeExtend.
                if (flowNode.Extend == null)
                {
                    flowNode.Extend = new FlowNodeExtend();
                    flowNode.Extend.FlowName = flowNode.FlowName;
                    flowNode.Extend.NodeName = flowNode.Name;
                }

                if (!string.IsNullOrEmpty(nodeExtend))
                {
                    FlowNodeExtend fne = JsonConvert.DeserializeObject<FlowNodeExtend>(nodeExtend);

                    if (!string.IsNullOrWhiteSpace(fne.NodeName))
                    {
                        DataBaseHelper.ExecuteNonQuery(string.Format(@"update FLOWNODE set 节点名称='{0}' where 活动ID={1}",
                                                                     SqlText(fne.NodeName), flowNodeId));
                    }
                    else
                    {
                        statusCode = "GX1001";
                        errMsg = "NodeName is not null";
                    }

                    DataBaseHelper.ExecuteNonQuery(string.Format(@"update FLOWTEMPRNA set 节点名称='{0}' where 流程ID={1} and 节点ID={2}",
                                                                      SqlText(fne.NodeName), flowID, nodeId));
                    flowNode.Extend.NodeType = fne.NodeType;
                    flowNode.Extend.NodeName = fne.NodeName;
                    flowNode.Extend.Handover = fne.Handover;
                    flowNode.Extend.EditableLater = fne.EditableLater;
                    flowNode.Extend.Rollbackable = fne.Rollbackable;
                    flowNode.Extend.RollbackNode = fne.RollbackNode;
                    flowNode.Extend.TableName = fne.TableName;
                    // Field lists are stored wrapped in commas, so "a,b" becomes ",a,b,"; each
                    // entry then has a comma on both sides.
                    flowNode.Extend.SeeFields = string.Format(",{0},", fne.SeeFields);
                    flowNode.Extend.Fields = string.Format(",{0},", fne.Fields);
                    flowNode.Extend.WebPage = fne.WebPage;
                    flowNode.Extend.MobilePage = fne.MobilePage;
                    flowNode.Extend.PageParam = fne.PageParam;
                    flowNode.Extend.FeedbackName = fne.FeedbackName;
                    flowNode.Extend.FeedbackToEvent = fne.FeedbackToEvent;
                    flowNode.Extend.NodeAliasName = fne.NodeAliasName;
                    flowNode.Extend.Transferable = fne.Transferable;
                    flowNode.Extend.EventsInformation = fne.EventsInformation;
                    // StoreFields wraps the related events the same way but leaves an empty value
                    // as "" instead of ",,".
                    flowNode.Extend.RelativeEvents = StoreFields(fne.RelativeEvents);
                    flowNode.Extend.RollbackMode = fne.RollbackMode;

                    flowNode.Extend.UnionMark = fne.UnionMark;
                    flowNode.Extend.IsCheckPreviousDoing = fne.IsCheckPreviousDoing;
                    flowNode.Extend.MarkOfThisNode = fne.MarkOfThisNode;
                }
                // An empty Fields value was wrapped to ",,", and this turns it back into an empty
                // string before saving.
                if (flowNode.Extend.Fields == ",,")
                {
                    flowNode.Extend.Fields = "";
                }

                // A positive ID means the extension row already exists in storage; zero means it
                // was just created above.
                if (flowNode.Extend.ID > 0)
                {
                    Access.UpdateFlowNodeExtend(flowNode.Extend);
                }
                else
                {
                    Access.AddFlowNodeExtend(flowNode.Extend);
                }
                UpdateHandUpInfo(flowNode.Extend, flowNodeId, out errMsg, out statusCode);
            }
            catch (Exception er)
            {
                errMsg = er.Message;
                statusCode = "EX1001";
            }

        }

        /// <summary>
        /// Writes the three cooperation flags from the extension into the FLOWNODE row for the
        /// activity ID, each formatted into a quoted literal. Success is judged by errMsg only, so
        /// an update that matches no row still returns "0000".
        /// </summary>
        public void UpdateHandUpInfo(FlowNodeExtend flowNodeExtend, int flowNodeId, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            try
            {
                DataBaseHelper.ExecuteNonQuery(string.Format(@" update FLOWNODE set 联合标志='{0}',是否检查前面在办='{1}',本节点协办标志='{2}' where 活动ID='{3}'",
                    flowNodeExtend.UnionMark, flowNodeExtend.IsCheckPreviousDoing, flowNodeExtend.MarkOfThisNode, flowNodeId), out errMsg);
                if (errMsg != "")
                {
                    errMsg = "更新失败:" + errMsg;
                    statusCode = "UPDATE1001";
                }
            }
            catch (Exception er)
            {
                errMsg = er.Message;
                statusCode = "EX1001";
            }
        }

        /// <summary>
        /// For example "x,y" is stored as ",x,y,"; null or empty returns "".
        /// </summary>
        public string StoreFields(string displayFields)
        {
            if (string.IsNullOrEmpty(displayFields)) return "";
            return string.Format(",{0},", displayFields);
        }
        #endregion
        #endregion

        #region 设备台账配置
        /// <summary>
        /// Builds the device tree from the parent-ID column: roots are rows whose 父设备ID is null or
        /// 0, ordered by 顺序, at level 0. FindChildren then fills each root recursively with one
        /// query per node, so the number of queries grows with the number of devices. The recursion
        /// follows parent IDs downward and relies on them forming a tree.
        /// </summary>
        public List<EquiptQueryItem> EquipAllConfigInfoNew(out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<EquiptQueryItem> rList = new List<EquiptQueryItem>();
            try
            {
                DataTable dtMain = DataBaseHelper.ExecuteDataTable(string.Format(@"select * from 设备关系配置表 where (父设备ID is null or 父设备ID=0) order by [顺序] asc"), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg) || dtMain == null)
                {
                    errMsg = "查询父类报错:" + errMsg;
                    statusCode = "CX1001";
                    return null;
                }

                foreach (DataRow dr in dtMain.Rows)
                {
                    EquiptQueryItem EquipInfo = new EquiptQueryItem();
                    EquipInfo.ID = DBTool.ToInt(dr["ID"]);
                    EquipInfo.name = DBTool.ToString(dr["设备名称"]);
                    EquipInfo.order = DBTool.ToInt(dr["顺序"]);
                    EquipInfo.level = 0;

                    // The root's own ID becomes the parent ID searched for, and index 0 makes its
                    // children level 1.
                    FindChildren(EquipInfo, DBTool.ToInt(dr["ID"]), 0, out errMsg, out statusCode);

                    rList.Add(EquipInfo);
                }
                return rList;
            }
            catch (Exception er)
            {
                errMsg = "异常报错:" + er.Message;
                statusCode = "EX1001";
                return null;
            }
        }

        /// <summary>
        /// Loads the direct children of the row with the given ID, joined to their maintenance
        /// settings, and recurses into each child with its level so grandchildren get level 2 and
        /// so on. item.children is replaced by the new list, so a leaf ends up with an empty list.
        /// A query error returns early with CX1001 and leaves that node's children as they were.
        /// </summary>
        private void FindChildren(EquiptQueryItem item, int ID, int index, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";

            try
            {
                List<EquiptQueryItem> rList = new List<EquiptQueryItem>();
                DataTable dtMain = DataBaseHelper.ExecuteDataTable(string.Format(@"select distinct main.设备名称,main.父设备名称,main.父设备ID,main.ID,pz.ID as yhID,pz.设备台账表,pz.台账字段集,pz.台账显示字段,main.顺序
                            from 设备关系配置表 main 
                            left join 设备养护配置表 pz on pz.业务名称=main.设备名称
                            where main.父设备ID='{0}' 
                            order by main.父设备名称,main.顺序", ID), out errMsg);
                if (errMsg != "")
                {
                    errMsg = "查询错误" + errMsg;
                    statusCode = "CX1001";
                    return;
                }
                if (dtMain.Rows != null)
                {
                    foreach (DataRow dr in dtMain.Rows)
                    {
                        EquiptQueryItem EquipInfo = new EquiptQueryItem();
                        EquipInfo.ID = DBTool.ToInt(dr["ID"]);
                        EquipInfo.yhID = DBTool.ToInt(dr["yhID"]);
                        EquipInfo.name = DBTool.ToString(dr["设备名称"]);
                        EquipInfo.LedgerTable = DBTool.ToString(dr["设备台账表"]);
                        EquipInfo.LedgerFieldsDetails = DBTool.ToString(dr["台账字段集"]);
                        EquipInfo.LedgerListFieldsDetails = DBTool.ToString(dr["台账显示字段"]);
                        EquipInfo.parentName = DBTool.ToString(dr["父设备名称"]);
                        EquipInfo.parentID = DBTool.ToInt(dr["父设备ID"]);
                        EquipInfo.level = index + 1;
                        EquipInfo.order = DBTool.ToInt(dr["顺序"]);
                        // Field counts are filled only for nonblank lists, as comma-separated
                        // entry counts turned into strings, so "a,b,c" gives "3".
                        if (!string.IsNullOrWhiteSpace(EquipInfo.LedgerFieldsDetails))
                        {
                            EquipInfo.LedgerFields = EquipInfo.LedgerFieldsDetails.Split(',').Count().ToString();
                        }
                        if (!string.IsNullOrWhiteSpace(EquipInfo.LedgerListFieldsDetails))
                        {
                            EquipInfo.LedgerListFields = EquipInfo.LedgerListFieldsDetails.Split(',').Count().ToString();
                        }

                        FindChildren(EquipInfo, DBTool.ToInt(dr["ID"]), EquipInfo.level, out errMsg, out statusCode);

                        rList.Add(EquipInfo);
                    }
                    item.children = rList;
                }
            }
            catch (Exception er)
            {
                errMsg = "异常报错:" + er.Message;
                statusCode = "EX1002";
            }
        }

        /// <summary>
        /// Adds or renames a tree node. For "add", a blank parentName inserts a root holding only
        /// its name, otherwise a child whose parent name is parentName and parent ID is id. For
        /// "edit", parentName is the new name: it is written to 设备名称 of the row with ID id and then
        /// to 父设备名称 of each direct child, so the children keep pointing at the renamed parent by
        /// name. Other type values do nothing and return "0000".
        /// </summary>
        public void AddOrEditEquipContent(string id, string Name, string parentName, string type, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";

            string sql = "";

            try
            {
                if (type == "add")
                {
                    if (string.IsNullOrWhiteSpace(parentName))
                    {
                        sql = "insert into 设备关系配置表 (设备名称) values ('" + SqlText(Name) + "')";
                    }
                    else
                    {
                        sql = "insert into 设备关系配置表 (设备名称,父设备名称,父设备ID) values ('" + SqlText(Name) + "','" + SqlText(parentName) + "','" + SqlText(id) + "')";
                    }
                    if (DataBaseHelper.ExecuteNonQuery(sql, out errMsg) < 1 || errMsg != "")
                    {
                        errMsg = "添加错误:" + errMsg;
                        statusCode = "INSERT1001";
                        return;
                    }
                }
                else if (type == "edit")
                {
                    sql = "select * from 设备关系配置表 where ID='" + SqlText(id) + "'";
                    // Reading Rows[0] throws when no row has this ID, and the catch reports EX1001
                    // before anything is updated.
                    string getID = DBTool.ToString(DataBaseHelper.ExecuteDataTable(sql, out errMsg).Rows[0]["ID"]);

                    sql = "update 设备关系配置表 set 设备名称='" + SqlText(parentName) + "' where ID='" + SqlText(id) + "'";
                    if (DataBaseHelper.ExecuteNonQuery(sql, out errMsg) < 1 || errMsg != "")
                    {
                        errMsg = "更新错误:" + errMsg;
                        statusCode = "UPDATE1001";
                        return;
                    }

                    sql = "select ID from 设备关系配置表 where 父设备ID='" + getID + "'";
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                    // Children are renamed one at a time, and the first failed update stops the
                    // loop with UPdate1002, leaving later children with the old parent name.
                    foreach (DataRow dr in dt.Rows)
                    {
                        sql = "update 设备关系配置表 set 父设备名称='" + SqlText(parentName) + "' where ID='" + DBTool.ToString(dr["ID"]) + "'";
                        if (DataBaseHelper.ExecuteNonQuery(sql, out errMsg) < 1 || errMsg != "")
                        {
                            errMsg = "更新错误:" + errMsg;
                            statusCode = "UPdate1002";
                            return;
                        }
                    }
                }
            }
            catch (Exception er)
            {
                errMsg = "异常报错:" + er.Message;
                statusCode = "EX1001";
            }
        }

        /// <summary>
        /// Deletes the row with the given ID and then each row whose parent ID equals it. Only
        /// direct children are removed, so grandchildren stay with a parent ID that no longer
        /// exists; maintenance rows are not touched. Delete results are not checked, so only an
        /// exception changes the status, to EX1001.
        /// </summary>
        public void DeleteEquipConfig(string id, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            try
            {
                DataBaseHelper.ExecuteNonQuery("delete from 设备关系配置表 where id='" + SqlText(id) + "' ", out errMsg);
                DataTable dt = DataBaseHelper.ExecuteDataTable(@"select * from 设备关系配置表 where 父设备ID='" + SqlText(id) + "'", out errMsg);
                if (dt != null)
                {
                    foreach (DataRow dr2 in dt.Rows)
                    {
                        DataBaseHelper.ExecuteNonQuery("delete from 设备关系配置表 where ID='" + DBTool.ToString(dr2["id"]) + "' ", out errMsg);
                    }
                }
            }
            catch (Exception er)
            {
                errMsg = "异常错误:" + er.Message;
                statusCode = "EX1001";
            }
        }

        /// <summary>
        /// Saves the ledger settings for one child device. It refuses equal child and parent names,
        /// inserts a bare relation row named parentName when none exists, inserts a maintenance row
        /// when yhID is "0" or updates the one with that ID otherwise, and finally renames the
        /// relation row with ID to Name under parentName. Each failure returns at once with its own
        /// code; an exception sets errMsg but keeps statusCode "0000", so callers must also check
        /// errMsg.
        /// </summary>
        public void StandBookConfig(Stream request, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            try
            {
                StreamReader str = new StreamReader(request, Encoding.Default);
                NameValueCollection form = HttpUtility.ParseQueryString(str.ReadToEnd());

                string Name = SqlText(form["Name"]);
                string parentName = SqlText(form["parentName"]);
                string LedgerTable = SqlText(form["LedgerTable"]);
                string LedgerFields = SqlText(form["LedgerFields"]);
                string LedgerListFields = SqlText(form["LedgerListFields"]);
                string ID = SqlText(form["ID"]);
                string yhID = SqlText(form["yhID"]);

                if (Name == parentName)
                {
                    errMsg = "子父级名称不允许相同！";
                    statusCode = "CS1001";
                    return;
                }
                //维护父级信息
                DataTable dtchildren = DataBaseHelper.ExecuteDataTable("select * from 设备关系配置表 where 设备名称='" + parentName + "'", out errMsg);
                // The parent is matched by device name; the inserted parent has only a name, so it
                // has no parent ID and is a root for EquipAllConfigInfoNew.
                if (dtchildren.Rows.Count == 0)
                {
                    int iCount1 = DataBaseHelper.ExecuteNonQuery("insert into 设备关系配置表 (设备名称) values ('" + parentName + "')", out errMsg);
                    if (iCount1 < 1 || errMsg != "")
                    {
                        errMsg = "设备关系配置表父级新增报错:" + errMsg;
                        statusCode = "Insert1003";
                        return;
                    }
                }

                // yhID "0" is the value the client sends for a device that has no maintenance row
                // yet.
                if (yhID == "0")
                {
                    int iCount = DataBaseHelper.ExecuteNonQuery("insert into 设备养护配置表 (业务名称,设备台账表,台账字段集,台账显示字段) values ('" + Name + "','" + LedgerTable + "','" +
                                                                            LedgerFields + "','" + LedgerListFields + "')", out errMsg);
                    if (iCount < 1 || errMsg != "")
                    {
                        errMsg = "设备养护配置表新增出错:" + errMsg;
                        statusCode = "Insert1001";
                        return;
                    }
                }
                else
                {
                    int iCount = DataBaseHelper.ExecuteNonQuery("update 设备养护配置表 set 业务名称='" + Name + "',设备台账表='" + LedgerTable + "',台账字段集='" + LedgerFields +
                                         "',台账显示字段='" + LedgerListFields + "' where ID='" + yhID + "' ", out errMsg);
                    if (iCount < 1 || errMsg != "")
                    {
                        errMsg = "设备养护配置表更新出错:" + errMsg;
                        statusCode = "Update1002";
                        return;
                    }
                }
                // The relation row is updated last, after the maintenance row now carries the same
                // Name, so the join on name still links them.
                int iCount2 = DataBaseHelper.ExecuteNonQuery("update 设备关系配置表 set 设备名称='" + Name + "',父设备名称='" + parentName + "' where ID='" + ID + "' ", out errMsg);
                if (iCount2 < 1 || errMsg != "")
                {
                    errMsg = "更新错误:" + errMsg;
                    statusCode = "Update1001";
                    return;
                }
            }
            catch (Exception er)
            {
                errMsg = "异常错误:" + er.Message;
                statusCode = "0000";
            }
        }

        /// <summary>
        /// Same reorder as CM_EditChildrenType, for the parent-ID tree: rows in dropOrder get
        /// 1-based order i+1 and, when parentsName is given, also take that parent name and
        /// parentID, so a node moved between branches is found under its new parent by
        /// FindChildren. dragOrder renumbers the source group unless its first element is empty.
        /// Failed updates set 1001 or 1002 and the loop goes on; a missing order field throws and
        /// gives 1003.
        /// </summary>
        public void YH_DragAndDrop(Stream requestStream, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            try
            {
                StreamReader str = new StreamReader(requestStream, Encoding.Default);
                NameValueCollection form = HttpUtility.ParseQueryString(str.ReadToEnd());
                string parentName = SqlText(form["parentsName"]);
                string parentID = SqlText(form["parentID"]);
                string[] dropOrder = form["dropOrder"].Split(',');
                string[] dragOrder = form["dragOrder"].Split(',');
                string sql;
                for (int i = 0; i < dropOrder.Length; i++)
                {
                    int ID = DBTool.ToInt(dropOrder[i]);
                    if (string.IsNullOrWhiteSpace(parentName))
                    {
                        sql = string.Format(" update 设备关系配置表 set 顺序={0} + 1 where ID={1}", i, ID);
                    }
                    else
                    {
                        sql = string.Format(" update 设备关系配置表 set 顺序={0} + 1,父设备名称='{1}',父设备ID='{2}' where ID={3}", i, parentName, parentID, ID);
                    }
                    if (DataBaseHelper.ExecuteNonQuery(sql, out errMsg) < 1 || errMsg != "")
                    {
                        errMsg = "数据更新失败：" + errMsg;
                        statusCode = "1001";
                    }
                }
                if (dragOrder[0] != "")
                {
                    for (int j = 0; j < dragOrder.Length; j++)
                    {
                        int ID = DBTool.ToInt(dragOrder[j]);
                        sql = string.Format(" update 设备关系配置表 set 顺序={0} + 1 where ID={1}", j, ID);
                        if (DataBaseHelper.ExecuteNonQuery(sql, out errMsg) < 1 || errMsg != "")
                        {
                            errMsg = "数据更新失败：" + errMsg;
                            statusCode = "1002";
                        }
                    }
                }
            }
            catch (Exception er)
            {
                errMsg = er.Message;
                statusCode = "1003";
            }
        }
        #endregion
        #endregion

        #region 专题地图/视图设置
        #region 专题地图设置
        /// <summary>
        /// Stores the hidden-field list for one map service as raw text in
        /// &lt;ConfigCenter&gt;\&lt;SolutionName&gt;\MapServers\&lt;serviceName&gt;_LayerHideFields.json,
        /// replacing any earlier file. The text is written as given without any JSON check. The
        /// MapServers folder must already exist, otherwise the file calls throw and the catch
        /// reports EX1001.
        /// </summary>
        public void SaveSourceDataFieldFilter(string fieldList, string serviceName, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            try
            {
                string JsFile = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + @"\MapServers\" + serviceName + @"_LayerHideFields.json";
                if (!File.Exists(JsFile))
                {
                    File.Create(JsFile).Close();
                }
                else
                {
                    File.Delete(JsFile);
                    File.Create(JsFile).Close();
                }

                File.WriteAllText(JsFile, fieldList);
            }
            catch (Exception er)
            {
                errMsg = er.Message;
                statusCode = "EX1001";
            }
        }

        /// <summary>
        /// Returns the stored hidden-field text for one service as the only list item. A missing
        /// file throws inside File.ReadAllText, so the method returns null with EX1001.
        /// </summary>
        public List<string> GETSourceDataFieldFilter(string serviceName, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<string> list1 = new List<string>();
            try
            {
                string JsFile = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + @"\MapServers\" + serviceName + @"_LayerHideFields.json";
                string getJson = File.ReadAllText(JsFile);
                list1.Add(getJson);
                return list1;
            }
            catch (Exception er)
            {
                errMsg = er.Message;
                statusCode = "EX1001";
                return null;
            }
        }

        /// <summary>
        /// Reloads the GIS memory cache through MemoryCacheK9.ReLoad; the status is always "0000"
        /// because nothing here catches a failure.
        /// </summary>
        public void RefreshLayerHideFields(out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            Lawer.GISServerK9.supportClasses.MemoryCacheK9.ReLoad();
        }
        #endregion
        #endregion

        #region 配置管理
        #region 密码配置
        /// <summary>
        /// Reports the password login settings as a single-item list. Both flags come from the same
        /// TokenManager.NeedComplexPassword call, so OpenComplexPwdLogin and UserPasswordSolution
        /// are always both 1 or both 0; SimplePasswordLogin comes from the OMS state file.
        /// </summary>
        public List<LoginPwdParams> GetLoginPwdParams(out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<LoginPwdParams> list1 = new List<LoginPwdParams>();
            LoginPwdParams list2 = new LoginPwdParams();
            list2.OpenComplexPwdLogin = 0;
            list2.UserPasswordSolution = 0;
            list2.SimplePasswordLogin = "";
            if (TokenManager.NeedComplexPassword())
            {
                list2.OpenComplexPwdLogin = 1;
            }
            if (TokenManager.NeedComplexPassword())
            {
                list2.UserPasswordSolution = 1;
            }
            list2.SimplePasswordLogin = GetSimplePasswordLogin();
            list1.Add(list2);
            return list1;
        }

        /// <summary>
        /// Reads OMSState.txt as a flat JSON object of string values and returns its
        /// SimplePasswordLogin entry. A missing file or a missing key gives "". Newtonsoft throws
        /// when the text is not such an object, and no catch handles it here.
        /// </summary>
        public string GetSimplePasswordLogin()
        {
            string filePath = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + @"\OMS\OMSState.txt";
            if (!File.Exists(filePath))
            {
                return "";
            }
            Dictionary<string, string> json = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(filePath));
            if (!json.ContainsKey("SimplePasswordLogin"))
            {
                return "";
            }
            return json["SimplePasswordLogin"];
        }

        /// <summary>
        /// Merges key-value pairs into OMSState.txt. jsonKey and jsonValue are parallel
        /// comma-separated lists paired by position, so keys "A,B" with values "1,0" set A to "1"
        /// and B to "0" while keeping all other keys. Every value is stored as a JSON string, a
        /// value cannot contain a comma, and fewer values than keys makes valueList[i] throw to the
        /// caller since there is no catch. A blank file starts a fresh object; the result is
        /// written back indented.
        /// </summary>
        public void ChangeJsonValue(string jsonKey, string jsonValue, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            string filePath = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + @"\OMS\OMSState.txt";
            if (!File.Exists(filePath))
            {
                statusCode = "1000";
                errMsg = "没有找到配置文件,请检查";
                return;
            }
            string[] keyList = jsonKey.Split(',');
            string[] valueList = jsonValue.Split(',');
            string strOld = File.ReadAllText(filePath, Encoding.UTF8);

            JObject obj = new JObject();
            if (!string.IsNullOrWhiteSpace(strOld))
            {
                obj = JObject.Parse(strOld);
            }
            for (int i = 0; i < keyList.Length; i++)
            {
                obj[keyList[i]] = valueList[i];
            }
            File.WriteAllText(filePath, JsonConvert.SerializeObject(obj, Formatting.Indented));
        }
        #endregion
        #endregion

        /// <summary>
        /// Replaces the role bindings of one flow node. The activity ID is looked up from flow ID
        /// and node ID, every existing binding for it is deleted from the copy-to table when isCC
        /// is set or the normal table otherwise, and one row is inserted per role not marked for
        /// deletion. The result is a failure count: 1 for a failed delete plus 1 per failed insert,
        /// so 0 means everything succeeded.
        /// </summary>
        public static int WMUpdateFlowUserInfo(int NodeID, int flowID, bool isCC, List<NodeInfo.RoleLists> rolelist)
        {
            string errMsg = "";
            int ret = 0;
            string purviewTable = isCC ? "FLOW_ROLE_PURVIEWCC" : "FLOW_ROLE_PURVIEW";
            int ActiveFlowNodeID = DBTool.ToInt(DataBaseHelper.ExecuteScalar(@"select 活动ID from FLOWNODE where 流程ID = '" + flowID + "' and 节点ID = '" + NodeID + "' "));

            // The test is < 0 rather than < 1 because a node with no bindings deletes zero rows,
            // which is not a failure.
            if (DataBaseHelper.ExecuteNonQuery(string.Format(@"delete from {0} where 活动ID = {1}", purviewTable, ActiveFlowNodeID), out errMsg) < 0 || !string.IsNullOrWhiteSpace(errMsg))
            {
                ret++;
            }
            foreach (NodeInfo.RoleLists item in rolelist)
            {
                ret += WMUpdateFlowUserBindInfo(ActiveFlowNodeID, item.name, item.usename, item.DELETE, isCC, purviewTable);
            }
            // After copy-to bindings change, ChangeNodeConfig recomputes the copy flag from the
            // rows now present.
            if (isCC && rolelist.Count > 0)
            {
                ChangeNodeConfig(ActiveFlowNodeID);
            }
            return ret;
        }

        /// <summary>
        /// Sets 可否抄送 in 工单流程节点配置表 to 1 when the activity has any copy-to binding and 0 otherwise; a
        /// failed lookup returns null and nothing is updated.
        /// </summary>
        public static void ChangeNodeConfig(int activeid)
        {
            string sql = string.Format("select * from FLOW_ROLE_PURVIEWCC where 活动ID={0}", activeid);
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            if (dt == null)
            {
                return;
            }
            int flag = (dt.Rows.Count > 0) ? 1 : 0;

            string sql2 = string.Format("update 工单流程节点配置表 set 可否抄送={0}", flag);
            DataBaseHelper.ExecuteNonQuery(sql2);
        }

        /// <summary>
        /// Inserts one binding row for a role. Roles flagged delete == 1 are skipped and count as
        /// success. The role is found by name in FLOW_GROUPS to get its 机构ID and name; the
        /// comma-separated user names are each mapped to a 用户ID, so "u1,u2" might become "12,15" in
        /// 默认承办人, and the role name goes into 备注. Returns 1 when the insert errors, else 0.
        /// </summary>
        public static int WMUpdateFlowUserBindInfo(int activeID, string rolename, string name, int delete, bool isCC, string purviewTable)
        {
            string errMsg = "";
            string sql = "";
            if (delete == 1)
            {
                return 0;
            }
            sql = "select * from FLOW_GROUPS where 名称 = '" + SqlText(rolename) + "'";
            // Rows[0] assumes the role name exists; a missing role throws out of this method and
            // out of WMUpdateFlowUserInfo.
            DataRow dr = DataBaseHelper.ExecuteDataTable(sql, out errMsg).Rows[0];
            int groupID = DBTool.ToInt(dr["机构ID"]);
            // Only the part of 编码 before the first '-' is parsed, so "3-2" gives 3.
            int code = DBTool.ToInt(dr["编码"].ToString().Split('-')[0]);
            sql = @"select 名称 from FLOW_GROUPS where 编码 = '" + code + "'";
            DataTable rdt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            string groupName = Convert.ToString(dr["名称"].ToString());
            string[] arrName = name.Split(',');
            List<string> newName = new List<string>();
            for (int i = 0; i < arrName.Length; i++)
            {
                sql = "select 用户ID from FLOW_USERS where  名称='" + SqlText(arrName[i]) + "'";
                newName.Add(DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, out errMsg)));
            }
            sql = string.Format(@"insert into {0} (活动ID,机构ID,默认承办人,备注)
                                  values('{1}','{2}','{3}','{4}')", purviewTable, activeID, groupID, string.Join(",", newName), groupName);
            if (DataBaseHelper.ExecuteNonQuery(sql, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
            {
                return 1;
            }
            return 0;
        }

        #region 登录分析
        /// <summary>
        /// Counts logins per time bucket for the systems found in the login table, skipping blank
        /// types and 业务系统. The mode sets the number of buckets and their anchor, the loop walks
        /// backwards from the newest bucket, and each bucket holds every login row in its date
        /// range plus a per-system total. An unknown mode leaves count at 0 and returns an empty
        /// list after reading the system list.
        /// </summary>
        public List<LoginAnalysisModal> GetLoginAnalysis(string modal, string startTime1, string endTime1, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            string startTime = "";
            string endTime = "";
            List<LoginAnalysisModal> rList = new List<LoginAnalysisModal>();

            DateTime time = DateTime.Now;
            int count = 0;
            switch (modal)
            {
                case "day":
                    count = 7;
                    break;
                // The anchor moves to the Monday of the current week: DayOfWeek counts Sunday as
                // 0, so on a Wednesday (3) it steps back 2 days.
                case "week":
                    count = 4;
                    time = DateTime.Now.AddDays(1 - Convert.ToInt16(DateTime.Now.DayOfWeek));
                    break;
                case "month":
                    count = 5;
                    break;
                // A custom range gives one bucket per day, counted back from the end date, so a
                // range from the 1st to the 3rd gives 3 buckets; a blank bound falls back to the
                // last 7 days.
                case "customize":
                    if (!string.IsNullOrWhiteSpace(startTime1) && !string.IsNullOrWhiteSpace(endTime1))
                    {
                        TimeSpan dr = DateTime.Parse(endTime1).Subtract(DateTime.Parse(startTime1));
                        count = DBTool.ToInt(dr.TotalDays) + 1;
                        time = DateTime.Parse(endTime1);
                    }
                    else
                    {
                        count = 7;
                    }
                    break;
                default:
                    break;
            }

            // The distinct system list is read once so every bucket reports the same systems, with
            // a count of 0 where a system had no logins.
            DataTable dtSystems = DataBaseHelper.ExecuteDataTable("select distinct 系统类型 from 用户登录记录表 where 系统类型!='' and 系统类型!='业务系统'", out errMsg);
            if (dtSystems == null || errMsg != "")
            {
                statusCode = "1007";
                errMsg = "查询失败！" + errMsg;
                return rList;
            }
            List<string> sysList = new List<string>();
            foreach (DataRow tempRow in dtSystems.Rows)
            {
                sysList.Add(DBTool.ToString(tempRow["系统类型"]));
            }

            for (int i = 0; i < count; i++)
            {
                if (modal.Equals("day") || modal.Equals("customize"))
                {
                    startTime = time.AddDays(-i).ToString("yyyy-MM-dd");
                    endTime = time.AddDays(-i).ToString("yyyy-MM-dd");
                }
                else if (modal.Equals("week"))
                {
                    // Bucket i starts i weeks before this Monday; bucket 0 ends today and bucket 1
                    // runs from the previous Monday to the current Monday.
                    startTime = time.AddDays(-7 * i).ToString("yyyy-MM-dd");
                    if (i == 0)
                    {
                        endTime = DateTime.Now.ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        endTime = time.AddDays(7 * (1 - i)).ToString("yyyy-MM-dd");
                    }
                }
                else if (modal.Equals("month"))
                {
                    // Monthly buckets start on the 1st of the month i months back and end the day
                    // before the following month's 1st, so each covers a whole calendar month;
                    // bucket 0 ends today instead.
                    startTime = DateTime.Now.AddMonths(-i).ToString("yyyy-MM-01");
                    endTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-i + 1).AddDays(-1).ToString("yyyy-MM-dd");
                    if (i == 0)
                    {
                        endTime = DateTime.Now.ToString("yyyy-MM-dd");
                    }
                }

                // Bounds are whole days: the start date from 00:00:00 through the end date at
                // 23:59:59.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from 用户登录记录表 where 系统类型!='' and 系统类型!='业务系统' and 登录时间>='" + startTime + " 00:00:00' and 登录时间<='" + endTime + " 23:59:59'", out errMsg);
                if (dt == null || errMsg != "")
                {
                    statusCode = "1008";
                    errMsg = "查询失败！" + errMsg;
                    return rList;
                }

                LoginAnalysisModal modal1 = new LoginAnalysisModal();
                foreach (DataRow dr in dt.Rows)
                {
                    SystemDetailModal detail = new SystemDetailModal();
                    detail.ID = DBTool.ToString(dr["ID"]);
                    detail.loginName = DBTool.ToString(dr["用户登录名"]);
                    detail.userName = DBTool.ToString(dr["用户名"]);
                    detail.systemType = DBTool.ToString(dr["系统类型"]);
                    detail.terminal = DBTool.ToString(dr["终端"]);
                    detail.IP = DBTool.ToString(dr["IP"]);
                    detail.logTime = DBTool.ToString(dr["登录时间"]);
                    modal1.detail.Add(detail);
                }

                foreach (string sys in sysList)
                {
                    SystemTotalModal total = new SystemTotalModal();
                    total.sysName = sys;
                    // DataTable.Select filters the rows already loaded for this bucket in memory,
                    // so each system's total needs no further query.
                    DataRow[] drows = dt.Select(" 系统类型 = '" + sys + "'");
                    total.count = drows.Length;
                    modal1.total.Add(total);
                }

                // Only day mode labels a bucket with a single date; custom mode uses the range
                // form even though its start and end are the same day.
                if (modal.Equals("day"))
                {
                    modal1.time = startTime;
                }
                else
                {
                    modal1.time = startTime + "—" + endTime;
                }
                rList.Add(modal1);
            }
            return rList;
        }
        #endregion
    }
}
