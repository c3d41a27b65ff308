/*
 * Static data-access helpers on the partial DbOper class for the data dictionary table, OMS table
 * metadata, role grouping and ordering, web menu and page records with their role permissions, and
 * SCADA station and area types. Most methods write their SQL into the shared static sql member
 * just before the ExecuteNonQuery, ExecuteScalar or ExecuteDataTable call that runs it. New keys
 * come from GetMaxPlusOne, which takes the larger of a column's current maximum and its
 * SYSSEQUENCETBL counter, plus one. Some writers then store their latest value back into
 * SYSSEQUENCETBL through CompatibleSYSSEQUENCETBL. The SCADA methods pass the SCADA connection
 * string; the others call the Execute helpers without one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;

namespace CityServer.OMS
{
    public partial class DbOper
    {
        #region 数据字典

        /// <summary>
        /// 更改数据字典,拖拽排序
        /// </summary>
        /// <param name="multiselect"></param>
        public static void DataDictionaryChangeOrder(string multiselect)
        {
            // One parameter slot is reused on every pass: each iteration replaces @nodeid and runs
            // its own update.
            SqlParameter[] paramers = new SqlParameter[1];
            // The trailing comma from the client list is dropped before splitting, so "7,3,9,"
            // yields three IDs and no empty entry.
            string[] arr = multiselect.TrimEnd(',').Split(',');
            for (int i = 0; i < arr.Length; i++)
            {
                paramers[0] = new SqlParameter("@nodeid", arr[i]);
                // Order values start at zero and follow list position: for "7,3,9," node 7 gets
                // orderid 0, node 3 gets 1 and node 9 gets 2.
                sql = "update SYSDATADICTIONARY set orderid = " + i.ToString() + " where nodeid = @nodeid";
                ExecuteNonQuery(sql, paramers);
            }
        }

        /// <summary>
        /// 数据字典最大额外节点ID
        /// </summary>
        /// <returns></returns>
        public static int DataDictionaryMaxID0()
        {
            // Returns one above the larger of the current max ID0 and the SYSSEQUENCETBL counter
            // for it, e.g. table max 40 and counter 45 give 46.
            return GetMaxPlusOne("SYSDATADICTIONARY", "ID0");
        }

        /// <summary>
        /// 查询额外本字典节点
        /// </summary>
        /// <returns></returns>
        public static DataTable DataDictionaryExtendNodeID()
        {
            // Selects the nodes whose NODEVALUE is the '隐藏' marker plus their direct children, one
            // level only; grandchildren are not included.
            sql = "select * from SYSDATADICTIONARY where NODEVALUE = '隐藏' or PARENTID in (select NODEID from SYSDATADICTIONARY where NODEVALUE = '隐藏')";
            return ExecuteDataTable(sql);
        }

        /// <summary>
        /// 修正额外的节点ID
        /// </summary>
        /// <param name="list"></param>
        public static void DataDictionaryFixExtendNodeID(List<int> list)
        {
            // Both parameters are rebuilt on each pass and shared by the two updates below.
            SqlParameter[] paramers = new SqlParameter[2];
            for (int i = 0; i < list.Count; i++)
            {
                // Each listed ID is moved up by a fixed 50000, so node 12 becomes node 50012.
                paramers[0] = new SqlParameter("@nodeidSet", list[i] + 50000);
                paramers[1] = new SqlParameter("@nodeid", list[i]);
                sql = string.Format("update SYSDATADICTIONARY set nodeid = @nodeidSet where nodeid = @nodeid", list[i] + 50000, list[i]);
                ExecuteNonQuery(sql, paramers);

                // Runs after the nodeid update with the same parameters, repointing every child
                // whose parentid was the old ID, so the parent-child links follow the moved node,
                // e.g. children of 12 now point to 50012.
                sql = string.Format("update SYSDATADICTIONARY set parentid = @nodeidSet where parentid = @nodeid", list[i] + 50000, list[i]);
                ExecuteNonQuery(sql, paramers);
            }
        }

        /// <summary>
        /// 导入数据字典
        /// </summary>
        /// <param name="list"></param>
        public static void DataDictionaryImport(List<DataDictionaryGetListItem> list)
        {
            #region 删除原有符合条件的记录

            // Deletes every row except the '隐藏' marker nodes and their direct children, the same
            // set DataDictionaryExtendNodeID returns; deeper descendants of a marker node are
            // deleted.
            sql = string.Format("delete from SYSDATADICTIONARY where NODEID not in (select NODEID from SYSDATADICTIONARY where NODEVALUE = '隐藏' or PARENTID in (select NODEID from SYSDATADICTIONARY where NODEVALUE = '隐藏'))");
            ExecuteNonQuery(sql);

            #endregion

            #region 客户端数据字典入库

            // With an empty list only the delete above runs, leaving just the kept marker rows.
            if (list.Count > 0)
            {
                // The column order here is what the ordinal mappings below send to the server, so
                // it must stay in step with the SYSDATADICTIONARY column order.
                DataTable dt = new DataTable();
                dt.Columns.Add("ID0");
                dt.Columns.Add("NODEID");
                dt.Columns.Add("NODENAME");
                dt.Columns.Add("NODEVALUE");
                dt.Columns.Add("PARENTID");
                dt.Columns.Add("ORDERID");
                dt.Columns.Add("RESERVE1");
                dt.Columns.Add("RESERVE2");
                for (int i = 0; i < list.Count; i++)
                {
                    DataRow dr = dt.NewRow();
                    // The columns are added without a type, so they hold strings; Convert.ToInt32
                    // makes each ID numeric or throws, and normalises it, e.g. " 07" is stored as
                    // "7".
                    dr["ID0"] = Convert.ToInt32(list[i].ID0);
                    dr["NODEID"] = Convert.ToInt32(list[i].nodeID);
                    dr["NODENAME"] = list[i].nodeName;
                    dr["NODEVALUE"] = list[i].nodeValue;
                    dr["PARENTID"] = Convert.ToInt32(list[i].parentID);
                    dr["ORDERID"] = Convert.ToInt32(list[i].orderID);
                    // Both reserve columns are always written as empty strings rather than left
                    // null.
                    dr["RESERVE1"] = "";
                    dr["RESERVE2"] = "";

                    dt.Rows.Add(dr);
                }
                // The bulk copy opens its own connection from the workflow connection string
                // instead of going through the Execute helpers.
                SqlBulkCopy copy = new SqlBulkCopy(ConnectionStringManager.WorkflowConnectionString);
                copy.DestinationTableName = "SYSDATADICTIONARY";
                // Columns are mapped by position, source ordinal N to destination ordinal N, for
                // all eight columns, so the destination table's column order must match the
                // DataTable built above.
                copy.ColumnMappings.Add(0, 0);
                copy.ColumnMappings.Add(1, 1);
                copy.ColumnMappings.Add(2, 2);
                copy.ColumnMappings.Add(3, 3);
                copy.ColumnMappings.Add(4, 4);
                copy.ColumnMappings.Add(5, 5);
                copy.ColumnMappings.Add(6, 6);
                copy.ColumnMappings.Add(7, 7);
                copy.WriteToServer(dt);
                copy.Close();
                // Uses the last list item's values, not the largest, e.g. a list ending with ID0
                // "88" records 88 even if an earlier item has 95; int.Parse throws on a
                // non-numeric value.
                CompatibleSYSSEQUENCETBL("SYSPURVIEW", "ID0", int.Parse(list.Count > 0 ? list.Last().ID0 : "0"));
                CompatibleSYSSEQUENCETBL("SYSPURVIEW", "NODEID", int.Parse(list.Count > 0 ? list.Last().nodeID : "0"));
            }
            #endregion
        }

        /// <summary>
        /// 得到工程名称
        /// </summary>
        /// <returns></returns>
        public static DataTable DataDictionaryGetProjectName()
        {
            // Finds the '项目名称' node under the root-level '通用配置' node (PARENTID -1); the subquery
            // uses "=", so it needs at most one such root row or SQL Server raises an error.
            sql = @"select * from SYSDATADICTIONARY where 
                    NODENAME = '项目名称' and
                    PARENTID = (select NODEID from SYSDATADICTIONARY where NODENAME = '通用配置' and PARENTID = '-1')";
            return ExecuteDataTable(sql);
        }

        /// <summary>
        /// 通用配置ID,没有的话就创建一个
        /// </summary>
        /// <returns></returns>
        public static string GetCommonConfigId()
        {
            // The common config node is identified by parentid -1 with both nodevalue and nodename
            // equal to '通用配置'.
            sql = "select nodeid from SYSDATADICTIONARY where parentid = '-1' and nodevalue = '通用配置' and nodename = '通用配置'";
            if (!string.IsNullOrEmpty(ExecuteScalar(sql)))
            {
                return ExecuteScalar(sql);
            }
            else
            {
                // Both new keys come from GetMaxPlusOne, so they sit above the table maximum and
                // the SYSSEQUENCETBL counter; neither counter is updated afterwards.
                int ID0 = GetMaxPlusOne("SYSDATADICTIONARY", "ID0");
                int nodeID = GetMaxPlusOne("SYSDATADICTIONARY", "nodeID");
                // Inserts the node at the root (parentid -1) with order 999 and empty reserve
                // columns, then returns its new nodeID as a string.
                sql = "insert into SYSDATADICTIONARY(ID0,NODEID,NODENAME,NODEVALUE,PARENTID,ORDERID,RESERVE1,RESERVE2) values('" + ID0.ToString() + "','" + nodeID.ToString() + "','通用配置','通用配置','-1','999','','')";
                ExecuteNonQuery(sql);
                return nodeID.ToString();
            }

        }

        /// <summary>
        /// 站点代码
        /// </summary>
        /// <param name="site"></param>
        /// <returns></returns>
        public static string CheckSite(string site)
        {
            SqlParameter[] paramers = new SqlParameter[1];
            paramers[0] = new SqlParameter("@site", site);
            // Calling GetCommonConfigId creates the common config node when it is missing, so this
            // lookup can insert a row as a side effect.
            string Id = GetCommonConfigId();
            // The config ID is passed through Convert.ToInt32 before being formatted into the
            // query, so a non-numeric ID throws before any SQL runs; the result is the nodeid of
            // the '站点代码' child whose value equals the site, or whatever ExecuteScalar yields when
            // none matches.
            sql = string.Format("select nodeid from SYSDATADICTIONARY where parentid = '{0}' and nodevalue = @site and nodename = '站点代码'", Convert.ToInt32(Id));

            return ExecuteScalar(sql, paramers);
        }

        #endregion

        #region Excel导入

        /// <summary>
        /// 返回有效的OMS表的字段结构
        /// </summary>
        /// <returns></returns>
        public static DataTable DataGetTableStruct()
        {
            // Builds a quoted, comma-separated list of the OMSTableList keys, e.g. keys A and B
            // give "'A','B'" after the trailing comma is trimmed.
            string tableList = "";
            for (int i = 0; i < EnumCollection.OMSTableList.Count; i++)
            {
                tableList += "'" + EnumCollection.OMSTableList.ElementAt(i).Key + "',";
            }
            tableList = tableList.TrimEnd(',');
            // Joins column, type and object catalog views, keeps only user tables ('U') named in
            // the list, and orders rows by table name then column position.
            sql = @"select o.name as TableName,c.name as ColumnName,t.name as DataType,c.max_length,c.precision
                            from sys.COLUMNS c,sys.types t,sysobjects o
                            where c.system_type_id = t.system_type_id  
                            and c.object_id = o.id
                            and o.type = 'U' 
                            and o.name in(" + tableList + @")
                            order by o.name,c.column_id";
            return ExecuteDataTable(sql);
        }

        /// <summary>
        /// 得到具体表的表信息
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public static DataTable DataGetTableData(string table)
        {
            // The name is wrapped in brackets with any "]" doubled, so a "]" in the name stays
            // part of the one identifier.
            sql = "select * from [" + table.Replace("]", "]]") + "]";
            return ExecuteDataTable(sql);
        }
        #endregion

        #region 数据库接口
        /// <summary>
        /// Pass-through wrappers: the given SQL text runs unchanged through the shared helpers on
        /// their default connection.
        /// </summary>
        public static DataTable DataExcuteSql(string sql)
        {
            return ExecuteDataTable(sql);
        }
        public static int DataExecuteNonQuery(string sql)
        {
            return ExecuteNonQuery(sql);
        }
        #endregion

        #region 权限管理

        /// <summary>
        /// 角色拖拽
        /// </summary>
        /// <param name="roleID"></param>
        /// <param name="newParentID"></param>
        /// <param name="roleList"></param>
        public static void CommonDragRole(string roleID, string newParentID, string roleList)
        {
            // Slot 0 holds the role, slot 1 the new parent (only in the group branch) and slot 2
            // the role currently being reordered.
            SqlParameter[] paramers = new SqlParameter[3];
            paramers[0] = new SqlParameter("@roleID", roleID);
            // Null remarks are first set to empty strings, so every row has a non-null 备注 before
            // the role's own value is written.
            sql = "update flow_groups set 备注 = '' where 备注 is null";
            ExecuteNonQuery(sql);
            // A target starting with "roleGroup" stores the whole newParentID text in 备注; any
            // other target clears the remark to an empty string.
            if (newParentID.StartsWith("roleGroup"))
            {
                paramers[1] = new SqlParameter("@newParentID", newParentID);
                sql = string.Format("update flow_groups set 备注 = @newParentID where 机构ID = @roleID", newParentID.Split('-')[1], roleID);
                ExecuteNonQuery(sql, paramers);
            }
            else
            {
                sql = string.Format("update flow_groups set 备注 = '{0}' where 机构ID = @roleID", "", roleID);
                ExecuteNonQuery(sql, paramers);
            }

            // Reordering is 1-based and follows list position, e.g. "8,4," sets role 8 to
            // indexorder 1 and role 4 to 2; an empty list leaves order unchanged.
            if (!string.IsNullOrEmpty(roleList))
            {
                string[] arr = roleList.TrimEnd(',').Split(',');
                for (int i = 0; i < arr.Length; i++)
                {
                    paramers[2] = new SqlParameter("@goupID", arr[i]);
                    sql = string.Format("update flow_groups set indexorder = {0} where 机构ID = @goupID", i + 1, arr[i]);
                    ExecuteNonQuery(sql, paramers);
                }
            }

        }
        #endregion

        #region 基本工具方法

        /// <summary>
        /// 插入或者更新数据库
        /// </summary>
        /// <param name="tblname"></param>
        /// <param name="fieldname"></param>
        /// <param name="currentvalue"></param>
        private static void CompatibleSYSSEQUENCETBL(string tblname, string fieldname, int currentvalue)
        {
            // Upserts the counter for one table/field pair in SYSSEQUENCETBL; any exception is
            // swallowed, so a failure leaves the counter as it was without the caller knowing.
            try
            {
                sql = string.Format(@"select currentvalue from SYSSEQUENCETBL where TBLNAME = '{0}' and FIELDNAME =  '{1}'", tblname, fieldname);
                // When the lookup yields null no row exists yet and one is inserted; otherwise the
                // existing row's currentvalue is overwritten, even with a smaller value.
                if (ExecuteScalar(sql) == null)
                {
                    sql = string.Format(@"insert into syssequencetbl(tblname,fieldname,currentvalue) values('{0}','{1}','{2}')", tblname, fieldname, currentvalue);
                }
                else
                    sql = string.Format(@"update syssequencetbl set currentvalue = '{0}' where tblname = '{1}' and fieldname = '{2}'", currentvalue, tblname, fieldname);
                // The insert or update is run through ExecuteScalar; its return value is ignored.
                ExecuteScalar(sql);
            }
            catch
            {

            }
        }

        /// <summary>
        /// 返回最大的值
        /// </summary>
        /// <param name="tblname"></param>
        /// <param name="fieldname"></param>
        /// <returns></returns>
        private static int MaxValueInSYSSEQUENCETBL(string tblname, string fieldname)
        {
            // Reads the stored counter for the pair; a null result counts as 0.
            sql = string.Format("select currentvalue from syssequencetbl where tblname = '{0}' and fieldname = '{1}'", tblname, fieldname);
            object value = ExecuteScalar(sql);
            if (value != null) return Convert.ToInt32(value.ToString());
            return 0;

        }


        private static int MaxValueInTBL(string tblname, string fieldname)
        {
            // Reads the column's current maximum; a null result counts as 0.
            sql = string.Format("select max({0}) from {1}", fieldname, tblname);
            object value = ExecuteScalar(sql);
            if (value != null) return Convert.ToInt32(value.ToString());
            return 0;
        }

        private static int GetMaxPlusOne(string tblname, string fieldname)
        {
            // One above the larger of the two, e.g. table max 40 and counter 45 give 46, table max
            // 50 and counter 45 give 51.
            return Math.Max(MaxValueInTBL(tblname, fieldname), MaxValueInSYSSEQUENCETBL(tblname, fieldname)) + 1;
        }


        //将值更改
        public static string FixNameSQL(string tableName, string fieldName, string oldName, string newName)
        {
            // Wraps the field value in commas so only whole list items match, e.g. "a,b,c" becomes
            // ",a,b,c," and replacing ",b," with ",x," gives ",a,x,c,".
            string replace = string.Format(" replace(','+{0}+',',',{1},',',{2},')", fieldName, oldName, newName);
            // substring from 2 with length len-2 strips the added commas, turning ",a,x,c,"
            // (length 7) back into "a,x,c"; rows where the field is null are left alone. The
            // method returns the statement text without running it.
            return string.Format(@"update {0} set {1} = substring({2},2,len({2})-2) where {1} is not null", tableName, fieldName, replace);
        }

        /// <summary>
        ///检查数据库是否存在
        /// </summary>
        /// <returns></returns>
        public static bool ExistDatabase(string dbName, string connString)
        {
            try
            {
                // Lists database names on the server reached by the given connection string, not
                // the default one.
                DataTable dt = ExecuteDataTable("select name from dbo.sysdatabases order by name", connString);
                bool isExit = false;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Names are compared after ToUpper on both sides, so "citydb" matches
                    // "CITYDB"; the scan stops at the first match.
                    if (dt.Rows[i]["name"].ToString().ToUpper() == dbName.ToUpper())
                    {
                        isExit = true;
                        break;
                    }
                }
                return isExit;
            }
            catch
            {
                // Any failure, such as a connection error, is reported as the database existing.
                return true;
            }
        }

        /// <summary>
        /// 表是否存在
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static bool ExistTable(string tableName)
        {
            SqlParameter[] paramers = new SqlParameter[1];
            // The name is wrapped as [dbo].[name] so OBJECT_ID resolves it in the dbo schema only.
            paramers[0] = new SqlParameter("@tableName", "[dbo].[" + tableName + "]");
            // OBJECTPROPERTY limits the match to user tables; any count other than "0" counts as
            // existing.
            return ExecuteScalar("select COUNT(*) from dbo.sysobjects where id=OBJECT_ID(@tableName) and OBJECTPROPERTY(id,N'IsUserTable')=1", paramers) == "0" ? false : true;
        }

        /// <summary>
        /// 判断某表下某字段是否存在
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static bool ExistField(string tableName, string fieldName)
        {
            // Checks the table first so a missing table returns false before the column lookup
            // runs.
            if (!ExistTable(tableName)) return false;
            SqlParameter[] paramers = new SqlParameter[2];
            paramers[0] = new SqlParameter("@tableName", "[dbo].[" + tableName + "]");
            paramers[1] = new SqlParameter("@fieldName", fieldName);
            return ExecuteScalar("select COUNT(*) from syscolumns where id=object_id(@tableName) and name=@fieldName", paramers) == "0" ? false : true;
        }
        /// <summary>
        /// 判断某表下某字段是否存在
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static bool ExistField(string tableName, string fieldName, string conn)
        {
            // Runs against the given connection and skips the table check; a missing table makes
            // object_id null, the count 0 and the result false.
            SqlParameter[] paramers = new SqlParameter[2];
            paramers[0] = new SqlParameter("@tableName", "[dbo].[" + tableName + "]");
            paramers[1] = new SqlParameter("@fieldName", fieldName);
            return ExecuteScalar("select COUNT(*) from syscolumns where id=object_id(@tableName) and name=@fieldName", conn, paramers) == "0" ? false : true;
        }

        #endregion

        #region 页面操作(sysmenutree表的增改查)

        /// <summary>
        /// 增加web页面功能
        /// </summary>
        /// <param name="menuName">web名</param>
        /// <param name="url">页面url</param>
        /// <param name="left">左距离pc/宽度平板</param>
        /// <param name="top">上距离pc/高度平板</param>
        /// <param name="right">右距离pc/一般不传</param>
        /// <param name="bottom">下距离pc/一般不传</param>
        /// <param name="client">1表示pc,2表示平板,3表示pc和平板</param>
        /// <param name="config">其它配置,暂定存kvp形式</param>
        /// <param name="relatedRoleList">关联角色列表</param>
        /// <param name="imageUrl">图片url</param>
        /// <returns>返回值表示生成的菜单id</returns>
        public static int Web4AddPageUI(string menuName, string url, string left, string top, string right, string bottom, string client, string config, string relatedRoleList, string imageUrl = "")
        {
            // Nine slots; slot 8 first carries @imageUrl for the insert and is later reused for
            // @ROLECODE.
            SqlParameter[] paramers = new SqlParameter[9];
            paramers[0] = new SqlParameter("@menuName", menuName);
            // The stored page URL always carries an "href:" prefix in front of the given url.
            paramers[1] = new SqlParameter("@url", "href:" + url);
            // Empty position values are mapped to null rather than passed as empty strings; the
            // same holds for top, right and bottom.
            paramers[2] = new SqlParameter("@left", string.IsNullOrEmpty(left) ? null : left);
            paramers[3] = new SqlParameter("@top", string.IsNullOrEmpty(top) ? null : top);
            paramers[4] = new SqlParameter("@right", string.IsNullOrEmpty(right) ? null : right);
            paramers[5] = new SqlParameter("@bottom", string.IsNullOrEmpty(bottom) ? null : bottom);
            paramers[6] = new SqlParameter("@client", client);
            paramers[7] = new SqlParameter("@config", config);
            paramers[8] = new SqlParameter("@imageUrl", imageUrl);

            // The new node's key also serves as its ID0 and its ORDERID, so a new page sorts after
            // older ones.
            int nodeid = GetMaxPlusOne("sysmenutree", "NODEID");
            // Pages are inserted under the fixed parent -2, and the client code (1 PC, 2 tablet, 3
            // both) goes into VISIBLE.
            sql = string.Format(@"insert into sysmenutree(ID0,NODEID,NODENAME,PARENTID,PAGEURL,ORDERID,VISIBLE,""LEFT"",""TOP"",""RIGHT"",""BOTTOM"",CONFIG,defaultimgurl) 
                     values({0},{1},@menuName,-2,@url,{2},@client,@left,@top,@right,@bottom,@config,@imageUrl)", nodeid, nodeid, nodeid);
            ExecuteNonQuery(sql, paramers);
            //清除引用
            sql = "delete from syspurview where resid = " + nodeid;
            // Removes any permission rows already keyed to the new node ID before the role rows
            // are added.
            ExecuteNonQuery(sql);
            if (!string.IsNullOrEmpty(relatedRoleList))
            {
                // The first permission key is taken once and then increased per list entry.
                int maxID = GetMaxPlusOne("SYSPURVIEW", "ID0");
                // Trailing comma dropped and duplicates removed by grouping, e.g. "5,7,5," gives
                // ["5","7"].
                string[] arr = relatedRoleList.TrimEnd(',').Split(',').GroupBy(p => p).Select(p => p.Key).ToArray();
                for (int i = 0; i < arr.Length; i++)
                {
                    if (!string.IsNullOrEmpty(arr[i]))
                    {
                        // The image URL parameter has already been used by the insert, so its slot
                        // is overwritten with the role code.
                        paramers[8] = new SqlParameter("@ROLECODE", arr[i]);

                        // Each row grants resource type 1 to the role with role type 1 and purview
                        // 0; only the role code is parameterised, the other values are formatted
                        // in.
                        sql = string.Format(@"insert into SYSPURVIEW (ID0,RESID,RESTYPE,ROLECODE,ROLETYPE,PURVIEW) values('{0}','{1}','{2}',@ROLECODE,'{4}','{5}')",
                            maxID, nodeid, "1", arr[i], "1", "0");
                        ExecuteNonQuery(sql, paramers);
                    }
                    // maxID advances even for skipped empty codes, so an empty entry leaves a gap
                    // in ID0.
                    maxID++;
                }
            }
            return nodeid;
        }

        /// <summary>
        /// 修改web页面功能
        /// </summary>
        /// <param name="menuID">web名id</param>
        /// <param name="menuName">web名</param>
        /// <param name="url">页面url</param>
        /// <param name="left">左距离pc/宽度平板</param>
        /// <param name="top">上距离pc/高度平板</param>
        /// <param name="right">右距离pc/一般不传</param>
        /// <param name="bottom">下距离pc/一般不传</param>
        /// <param name="config">其它配置,暂定存kvp形式</param>
        /// <param name="relatedRoleList">关联角色列表</param>
        /// <param name="imageUrl">图片url</param>
        public static void Web4EditPageUI(string menuID, string menuName, string url, string left, string top, string right, string bottom, string config, string relatedRoleList, string imageUrl = "")
        {
            // Nine slots; slot 8 holds @imageUrl for the update and is later reused for @ROLECODE.
            SqlParameter[] paramers = new SqlParameter[9];
            paramers[0] = new SqlParameter("@menuID", menuID);
            paramers[1] = new SqlParameter("@menuName", menuName);
            paramers[2] = new SqlParameter("@url", "href:" + url);
            paramers[3] = new SqlParameter("@left", string.IsNullOrEmpty(left) ? null : left);
            paramers[4] = new SqlParameter("@top", string.IsNullOrEmpty(top) ? null : top);
            paramers[5] = new SqlParameter("@right", string.IsNullOrEmpty(right) ? null : right);
            paramers[6] = new SqlParameter("@bottom", string.IsNullOrEmpty(bottom) ? null : bottom);
            paramers[7] = new SqlParameter("@config", config);
            paramers[8] = new SqlParameter("@imageUrl", imageUrl);

            // Updates name, prefixed URL, position, config and image by nodeid; VISIBLE, parent
            // and order are not touched.
            sql = @"update sysmenutree set nodename=@menuName,pageurl=@url,""left""=@left,""top""=@top,""right""=@right,""bottom""=@bottom,CONFIG=@config,defaultimgurl=@imageUrl where nodeid=@menuID";
            ExecuteNonQuery(sql, paramers);

            //清除引用
            sql = "delete from syspurview where resid = @menuID";
            // Deletes all permission rows for the menu, so the role list passed in fully replaces
            // the previous one; an empty list leaves the menu with no rows.
            ExecuteNonQuery(sql, paramers);
            if (!string.IsNullOrEmpty(relatedRoleList))
            {
                // Keys for the new rows start at GetMaxPlusOne and rise by one per list entry.
                int maxID = GetMaxPlusOne("SYSPURVIEW", "ID0");
                string[] arr = relatedRoleList.TrimEnd(',').Split(',').GroupBy(p => p).Select(p => p.Key).ToArray();
                for (int i = 0; i < arr.Length; i++)
                {
                    if (!string.IsNullOrEmpty(arr[i]))
                    {
                        // The image URL was consumed by the update, so its slot is reused for the
                        // role code.
                        paramers[8] = new SqlParameter("@ROLECODE", arr[i]);

                        sql = string.Format(@"insert into SYSPURVIEW (ID0,RESID,RESTYPE,ROLECODE,ROLETYPE,PURVIEW) values('{0}',@menuID,'{2}',@ROLECODE,'{4}','{5}')",
                            maxID, menuID, "1", arr[i], "1", "0");
                        ExecuteNonQuery(sql, paramers);
                    }
                    maxID++;
                }
            }
        }

        /// <summary>
        /// 增加插件
        /// </summary>
        /// <param name="parentID">上级menu的ID</param>
        /// <param name="menuName">菜单名称</param>
        /// <param name="pageUrl">菜单页面URL</param>
        /// <param name="imageUrl">菜单图片URL</param>
        /// <param name="config">菜单的配置</param>
        /// <param name="subSystemValue">子系统值</param>
        /// <param name="relatedRoleList">关联角色列表</param>
        /// <returns></returns>
        public static int Web4AddMenu(string parentID, string menuName, string pageUrl, string imageUrl, string config, string subSystemValue, string relatedRoleList)
        {
            // Slots 0 to 5 carry the menu fields; slot 6 is filled later with each role code.
            SqlParameter[] paramers = new SqlParameter[7];
            paramers[0] = new SqlParameter("@parentID", parentID);
            paramers[1] = new SqlParameter("@menuName", menuName);
            paramers[2] = new SqlParameter("@pageUrl", pageUrl);
            paramers[3] = new SqlParameter("@imageUrl", imageUrl);
            paramers[4] = new SqlParameter("@config", config);
            paramers[5] = new SqlParameter("@subSystemValue", subSystemValue);

            // The new node's key also serves as its ID0 and ORDERID.
            int nodeid = GetMaxPlusOne("sysmenutree", "NODEID");
            // The sub-system value is stored in VISIBLE, and the parent is whatever ID the caller
            // passes.
            sql = string.Format(@"insert into sysmenutree(ID0,NODEID,NODENAME,PARENTID,PAGEURL,ORDERID,DEFAULTIMGURL,CONFIG,VISIBLE) 
                                    values ('{0}','{1}',@menuName,@parentID,@pageUrl,'{5}',@imageUrl,@config,@subSystemValue)", nodeid, nodeid, menuName, parentID, pageUrl, nodeid, imageUrl, config, subSystemValue);
            ExecuteNonQuery(sql, paramers);
            //清除引用
            sql = "delete from syspurview where resid = " + nodeid;
            // Clears any permission rows already keyed to the new node before inserting role rows.
            ExecuteNonQuery(sql);
            if (!string.IsNullOrEmpty(relatedRoleList))
            {
                int maxID = GetMaxPlusOne("SYSPURVIEW", "ID0");
                // Trailing comma dropped and duplicate codes removed, e.g. "2,2,9," gives
                // ["2","9"].
                string[] arr = relatedRoleList.TrimEnd(',').Split(',').GroupBy(p => p).Select(p => p.Key).ToArray();
                for (int i = 0; i < arr.Length; i++)
                {
                    if (!string.IsNullOrEmpty(arr[i]))
                    {
                        paramers[6] = new SqlParameter("@ROLECODE", arr[i]);

                        sql = string.Format(@"insert into SYSPURVIEW (ID0,RESID,RESTYPE,ROLECODE,ROLETYPE,PURVIEW) values('{0}','{1}','{2}',@ROLECODE,'{4}','{5}')",
                            maxID, nodeid, "1", arr[i], "1", "0");
                        ExecuteNonQuery(sql, paramers);
                    }
                    maxID++;
                }
                // After the loop maxID is one past the last key used, e.g. start 10 with two roles
                // writes rows 10 and 11 and records 12.
                CompatibleSYSSEQUENCETBL("SYSPURVIEW", "ID0", maxID);
            }
            // Both the ID0 and NODEID counters for the menu table are set to the new node's key.
            CompatibleSYSSEQUENCETBL("SYSMENUTREE", "ID0", nodeid);
            CompatibleSYSSEQUENCETBL("SYSMENUTREE", "NODEID", nodeid);

            return nodeid;
        }

        /// <summary>
        /// 编辑插件
        /// </summary>
        /// <param name="menuID">菜单ID</param>
        /// <param name="menuName">菜单名称</param>
        /// <param name="pageUrl">菜单页面URL</param>
        /// <param name="oldPageUrl">原菜单页面URL</param>
        /// <param name="imageUrl">菜单图片URL</param>
        /// <param name="config">菜单的配置</param>
        /// <param name="relatedRoleList">关联角色列表</param>
        public static void Web4EditMenu(string menuID, string menuName, string pageUrl, string oldPageUrl, string imageUrl, string config, string relatedRoleList)
        {
            SqlParameter[] paramers = new SqlParameter[7];
            paramers[0] = new SqlParameter("@menuID", menuID);
            paramers[1] = new SqlParameter("@menuName", menuName);
            paramers[2] = new SqlParameter("@pageUrl", pageUrl);
            paramers[3] = new SqlParameter("@oldPageUrl", oldPageUrl);
            paramers[4] = new SqlParameter("@imageUrl", imageUrl);
            paramers[5] = new SqlParameter("@config", config);

            // Updates name, URL, image and config by nodeid; parent, order and VISIBLE keep their
            // values.
            sql = string.Format(@"update sysmenutree set nodename=@menuName,pageurl=@pageurl,defaultimgurl=@imageUrl,config=@config where nodeid=@menuID", menuID, menuName, pageUrl, imageUrl, config);
            ExecuteNonQuery(sql, paramers);

            //清除引用
            sql = "delete from syspurview where resid = @menuID";
            // Drops all existing permission rows for the menu so the new list replaces them.
            ExecuteNonQuery(sql, paramers);
            if (!string.IsNullOrEmpty(relatedRoleList))
            {
                int maxID = GetMaxPlusOne("SYSPURVIEW", "ID0");
                string[] arr = relatedRoleList.TrimEnd(',').Split(',').GroupBy(p => p).Select(p => p.Key).ToArray();
                for (int i = 0; i < arr.Length; i++)
                {
                    if (!string.IsNullOrEmpty(arr[i]))
                    {
                        paramers[6] = new SqlParameter("@ROLECODE", arr[i]);

                        sql = string.Format(@"insert into SYSPURVIEW (ID0,RESID,RESTYPE,ROLECODE,ROLETYPE,PURVIEW) values('{0}',@menuID,'{2}',@ROLECODE,'{4}','{5}')",
                            maxID, menuID, "1", arr[i], "1", "0");
                        ExecuteNonQuery(sql, paramers);
                    }
                    maxID++;
                }
                // Records one past the last key used, as in Web4AddMenu.
                CompatibleSYSSEQUENCETBL("SYSPURVIEW", "ID0", maxID);
            }

            // Runs only when the new URL is a FunctionBoxView group URL and the old URL has an
            // "=", so other menus never touch the group config table.
            if (!string.IsNullOrEmpty(pageUrl) && pageUrl.StartsWith("./Product/Maintenance/baseVersion3.0/CaseTool/views/FunctionBoxView|groupName=")
                && !string.IsNullOrEmpty(oldPageUrl) && oldPageUrl.Contains("="))
            {
                // Split('=')[1] takes the text between the first and second "=", e.g. new
                // "...groupName=B" and old "...groupName=A" rename group A to B in 工单功能集成配置表.
                paramers[2] = new SqlParameter("@pageUrl", pageUrl.Split('=')[1]);
                paramers[3] = new SqlParameter("@oldPageUrl", oldPageUrl.Split('=')[1]);
                sql = "update 工单功能集成配置表 set 组名 = @pageUrl where 组名 = @oldPageUrl";
                ExecuteNonQuery(sql, paramers);
            }
        }

        /// <summary>
        /// 更改web插件拖拽排序
        /// </summary>
        /// <param name="menuList"></param>
        public static void Web4DragChildWebsite(string menuList)
        {
            // One slot reused for each node in the list.
            SqlParameter[] paramers = new SqlParameter[1];
            if (!string.IsNullOrEmpty(menuList))
            {
                // Trailing comma dropped before splitting; an empty list changes nothing.
                string[] arr = menuList.TrimEnd(',').Split(',');
                for (int i = 0; i < arr.Length; i++)
                {
                    paramers[0] = new SqlParameter("@nodeid", arr[i]);
                    // Order is 1-based by list position, e.g. "12,5," gives node 12 order 1 and
                    // node 5 order 2.
                    sql = string.Format("update sysmenutree set orderid = {0} where nodeid = @nodeid", i + 1, arr[i]);
                    ExecuteNonQuery(sql, paramers);
                }
            }
        }
        #endregion

        #region 公共方法-SCADA类型

        /// <summary>
        /// 获取SCADA厂站类型
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static DataTable ScadaGetStationType(string id)
        {
            #region 兼容处理

            // Filled by the DataBaseHelper calls; their values are not checked.
            string exception = "";
            string alterSql = "";
            // Checks the SCADA database for the SiteImg column before the select below reads it.
            bool exist = DataBaseHelper.ExistColumn("StationType", "SiteImg", ConnectionStringManager.SCADAConnectionString, out exception);
            if (!exist)
            {
                // Adds SiteImg as a nullable varchar(100) so older databases can be queried the
                // same way.
                alterSql = "alter Table StationType add SiteImg [varchar](100) null";
                DataBaseHelper.ExecuteScalar(alterSql, ConnectionStringManager.SCADAConnectionString, out exception);
            }

            #endregion

            SqlParameter[] paramers = new SqlParameter[1];
            paramers[0] = new SqlParameter("@id", id);
            string strWhere = "";
            // An empty id returns every station type; otherwise only the matching one.
            if (!string.IsNullOrEmpty(id)) strWhere = " and t1.id = @id ";
            // The left join counts stations per type, so a type with no stations still appears
            // with count 0.
            sql = "select t1.ID,t1.Name,count(t2.ID) count,t1.SiteImg siteImg from StationType t1 left join Station t2 on t1.ID = t2.StationTypeID where 1=1 " + strWhere + " group by t1.ID,t1.Name,t1.SiteImg  order by t1.ID";
            return ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, paramers);
        }

        /// <summary>
        /// 检查STATIONTYPE是否已经存在同名类型
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool ScadaCheckExistStationType(string id, string name)
        {
            // Both parameters are always built; @id is only referenced when an id is given.
            SqlParameter[] paramers = new SqlParameter[2];
            paramers[0] = new SqlParameter("@id", id);
            paramers[1] = new SqlParameter("@name", name);
            sql = "select count(*) from StationType where name = @name";
            // With an id the row itself is excluded, so renaming type 3 to its own name is not a
            // clash but to the name of type 5 gives a count of 1 and true.
            if (!string.IsNullOrEmpty(id)) sql = "select count(*) from StationType where name = @name and id != @id";
            return Convert.ToInt32(ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, paramers)) > 0;
        }

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="name"></param>
        public static void ScadaAddStationType(string name, string siteImg)
        {
            // Only name and image are written; the ID is left for the database to assign.
            sql = "insert into StationType(Name,SiteImg) values(@name,@siteImg)";
            SqlParameter[] paramers = new SqlParameter[2];
            paramers[0] = new SqlParameter("@name", name);
            paramers[1] = new SqlParameter("@siteImg", siteImg);
            ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, paramers);
        }

        /// <summary>
        /// 增加区域类型
        /// </summary>
        /// <param name="name"></param>
        public static void ScadaAddAreaType(string name)
        {
            // Only NAME is written; the ID is left for the database to assign.
            sql = "insert into StationDivision(NAME) values(@name)";
            SqlParameter[] paramers = new SqlParameter[1];
            paramers[0] = new SqlParameter("@name", name);
            ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, paramers);
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        public static void ScadaEditStationType(string id, string name, string siteImg)
        {
            SqlParameter[] paramers = new SqlParameter[3];
            paramers[0] = new SqlParameter("@id", id);
            paramers[1] = new SqlParameter("@name", name);
            paramers[2] = new SqlParameter("@siteImg", siteImg);
            sql = "update StationType set Name = @name,SiteImg = @siteImg where ID = @id";
            // Any error from the update is swallowed, so the caller gets no signal that nothing
            // changed.
            try
            {
                ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, paramers);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 编辑区域
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        public static void ScadaEditAreaType(string id, string name)
        {
            SqlParameter[] paramers = new SqlParameter[2];
            paramers[0] = new SqlParameter("@id", id);
            paramers[1] = new SqlParameter("@name", name);
            sql = "update StationDivision set NAME = @name where ID = @id";
            // Any error from the update is swallowed, as in ScadaEditStationType.
            try
            {
                ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, paramers);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        public static void ScadaDeleteStationType(string id)
        {
            SqlParameter[] paramers = new SqlParameter[1];
            paramers[0] = new SqlParameter("@id", id);
            // Deletes the type by ID without checking how many stations still reference it;
            // ScadaGetStationCount reports that count.
            sql = "delete from StationType where ID = @id";
            ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, paramers);
        }

        /// <summary>
        /// 删除区域
        /// </summary>
        /// <param name="id"></param>
        public static void ScadaDeleteAreaType(string id)
        {
            SqlParameter[] paramers = new SqlParameter[1];
            paramers[0] = new SqlParameter("@id", id);
            sql = "delete from StationDivision where ID = @id";
            ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, paramers);
        }

        /// <summary>
        /// 获取有多少厂站用到该分类
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string ScadaGetStationCount(string id)
        {
            SqlParameter[] paramers = new SqlParameter[1];
            paramers[0] = new SqlParameter("@id", id);
            // Returns the count of stations with this type as a string from ExecuteScalar on the
            // SCADA connection.
            sql = string.Format("select count(*) from Station where StationTypeID = @id", id);
            return ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, paramers);
        } 
        #endregion
    }
}
