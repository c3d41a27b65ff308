/*
 * Builds and runs SQL Server queries that report patrol task points of one layer. The reports come
 * as paged rows carrying GIS feature attributes and feedback values, as counts of feedback fields
 * answered 是, or as Excel exports of the same data. Each report method first narrows tasks by
 * patrol person names, taken from GetPersonList for a station when no person is given, and by an
 * optional date overlap. It then joins task points, the feedback table named in 工单设备反馈配置表, and a
 * GIS attribute table reached through a four-part name whose server and database come from
 * SYSDATADICTIONARY. Select lists are assembled as strings from schema lookups, so field names
 * must be known before the outer query is formatted, and counts are taken before paging wraps a
 * query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace TelnoDex
{
    /// <summary>
    /// 巡检统计操作类
    /// </summary>
    public class PatrolStatisticOper
    {
        /// <summary>
        /// 查找所有巡检部门的名称
        /// </summary>
        /// <returns></returns>
        public List<string> GetDepartName( out string statusCode,out string errMsg)
        {
            // Reads the 名称 of every FLOW_GROUPS row with 类型 = 1. When the query yields no table or
            // no rows it returns null with statusCode still "0000", so callers must test for null
            // rather than for an empty list.
            statusCode = "0000";
            errMsg = "";

            string sqlCmd = "select 名称 from FLOW_GROUPS where 类型 =1";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlCmd);
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            List<string> depNames = new List<string>();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow item in dt.Rows)
                {
                    string Name = "";
                    Name =item["名称"].ToString();
                
                    // Blank names are skipped, so the list can be shorter than the row count.
                    if (!string.IsNullOrEmpty(Name))
                    {
                        depNames.Add(Name);
                    }
                }
            }
            else
            {
                statusCode = "EX0002";
                errMsg = "无法查询到数据，请检查数据库";
            }
            return depNames;
        }

        /// <summary>
        /// Lists the 名称 column of users holding a role in a 类型 = 1 group. The WHERE on groups.类型
        /// discards rows that the left joins leave without a group, so those joins act as inner
        /// joins.
        /// </summary>
        public List<string> GetPersonName(string pDept, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sqlCmd = @"select users.* from  [FLOW_USERS] users left  join 
                      [FLOW_USER_ROLE] role on users.用户ID = role.用户ID
                      left join [FLOW_GROUPS] groups on groups.机构ID = role.机构ID
                      where groups.类型 =1";
            // A blank pDept adds no filter, so users of every 类型 = 1 group are returned. There is
            // no distinct, so a user with roles in several such groups appears once per role row.
            if (!string.IsNullOrWhiteSpace(pDept))
            {
                // The department name is placed inside a quoted literal, so EscapeSql doubles its
                // single quotes first.
                sqlCmd += string.Format(" and groups.名称 = '{0}'",EscapeSql(pDept));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlCmd);
            // As in GetDepartName, no rows gives null rather than an empty list.
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            List<string> depNames = new List<string>();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow item in dt.Rows)
                {
                    string Name = "";
                    Name = item["名称"].ToString();

                    if (!string.IsNullOrEmpty(Name))
                    {
                        depNames.Add(Name);
                    }
                }
            }
            else
            {
                statusCode = "EX0002";
                errMsg = "无法查询到数据，请检查数据库";
            }
            return depNames;

        }

        /// <summary>
        /// 得到当前巡检图层设备GIS各项信息
        /// </summary>
        /// <returns></returns>
        public List<PatrolDeviceDetailModel> GetPatorlDeviceInfo(int pageSize, int pageNum, string sortFields, string direction, string patrolType, string station, string pMan, string isFb,string position,
            string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Produces one page of task points on layer patrolType. Each point carries its task
            // fields, patrol units and persons, fixed GIS fields (WebR), remaining GIS fields
            // (WebRo) and feedback fields (WebRow). The SQL is nested in stages: matching tasks,
            // their units, their points, then an outer select that joins feedback and GIS rows.
            // totalNum counts the whole filtered set, while the returned list holds only the
            // requested page.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<PatrolDeviceDetailModel> results = new List<PatrolDeviceDetailModel>();
            //分库名
            string GISIP = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME = 'GISIP' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '通用配置') "));
            // GISIP and dataBaseName are the NODEVALUEs of children of the 通用配置 node. They form
            // the first three parts of the names used below, e.g.
            // [GISIP].[dataBaseName].[dataBaseName].[MPDB_FCLS].
            string dataBaseName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME = 'GIS数据库' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '通用配置') "));
            //查询GIS图层固定字段
            string searchGisCmd = "SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = 'GIS表固定字段')";
            // dtGisName lists the configured fixed GIS field names. The same SELECT text,
            // searchGisCmd, is later embedded as an IN subquery, so the fixed/other column split
            // matches this list.
            DataTable dtGisName = DatabaseHelper.Instance.ExecuteDataTable(searchGisCmd);
            // Without a GIS server address none of the four-part names can be built, so the method
            // stops with status 4001 and null.
            if (GISIP == "")
            {
                statusCode = "4001";
                errMsg = "系统未配置GIS数据库IP，无法同步";
                return null;
            }
            //获取巡检人数组
            List<string> pManList = new List<string>();
            // With no person given, every person of the station is used, or of all 站点_ groups when
            // station is blank. A null from GetPersonList becomes an empty list, and the call also
            // overwrites statusCode and errMsg.
            if (string.IsNullOrWhiteSpace(pMan))
            {
                pManList = GetPersonList(station, out statusCode, out errMsg) ?? new List<string>();
            }
            else
            {
                pManList.Add(pMan);
            }
            // Base task filter: non-empty UserNames and IsExist = 1, followed by an OR group of
            // person matches.
            string taskCmd = @"select task.ID,task.UserNames from CIV_PATROL_TASK task where task.UserNames != '' and task.IsExist =1";
            // An empty person list yields "and (1=0)", so no task matches and the OR group is
            // never empty. For persons A and B the clause reads and (task.UserNames like '%,A,%'
            // or task.UserNames like '%,B,%').
            taskCmd += pManList.Count == 0 ? " and (1=0" : " and (";
            for (int i = 0; i < pManList.Count; i++)
            {
                // The pattern matches a name only when commas surround it inside UserNames. For
                // example, ",A,B," matches A and B, but ",AB," does not match A.
                taskCmd += string.Format("task.UserNames like '%,{0},%'", EscapeSql(pManList[i]));
                if (i + 1 < pManList.Count)
                {
                    taskCmd += " or ";
                }
            }
            taskCmd += ")";
            //日期筛选
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // Both bounds must be given. The test keeps tasks whose StartTime..EndTime span
                // overlaps the range: a task running from day 3 to day 10 matches dateFrom day 8
                // and dateTo day 20, because 3 <= 20 and 10 >= 8.
                taskCmd += string.Format(" and StartTime<='{0}'and EndTime>='{1}'", EscapeSql(dateTo), EscapeSql(dateFrom));
            }
            // Yields one row per distinct pair of task ID and 类型 = 1 group name for any user
            // listed in that task, using the same comma-wrapped UserNames match.
            string taskNemberCmd = string.Format(@"select distinct groups.名称 巡检单位,task1.ID
                        from ({0})task1
                        join FLOW_USERS users on task1.UserNames like '%,' + users.名称 + ',%'
                        join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
                        join FLOW_GROUPS groups on roles.机构ID = groups.机构ID
                        where groups.类型 =1 ", taskCmd);
            // stuff(... for xml path('')) joins each task's group names into one string. Rows X
            // and Y for task 7 give ",X,Y", and stuff drops the first character to leave "X,Y".
            // The join is inner, so tasks with no user in a 类型 = 1 group drop out.
            string taskAll = string.Format(@"select task.ID,task.UserNames 巡检人员,巡检单位 from CIV_PATROL_TASK task join (
                   select ID, 巡检单位= stuff((select ',' + 巡检单位 from ({0})M where M.ID = M1.ID for xml path('')) , 1 , 1 , '')  
                    from ({1})M1 group by ID )dt on task.ID=dt.ID", taskNemberCmd, taskNemberCmd);
            // Keeps only points of the requested layer. Each row carries 巡检人员, which is the raw
            // UserNames, and the joined 巡检单位 list.
            string searchCmd = string.Format(@"select taskpoint.*,b.巡检人员,b.巡检单位  from  ({0})b join CIV_PATROL_TASK_POINT taskpoint on taskpoint.TaskID = b.ID
                            where LayerName = '{1}' ", taskAll, EscapeSql(patrolType));
            if (!string.IsNullOrWhiteSpace(position))
            {
                // A blank position adds no filter; otherwise points must have this exact remark.
                searchCmd += string.Format("and taskpoint.remark ='{0}'", EscapeSql(position));
            }
            if (!string.IsNullOrWhiteSpace(isFb)){
                int isFbInt = 0;
                // int.TryParse leaves isFbInt at 0 for text that is not a number, so any
                // non-numeric isFb filters on IsFeedback = 0.
                int.TryParse(isFb, out isFbInt);
                searchCmd += string.Format("and taskpoint.IsFeedback ={0}" , isFbInt);
            }
            //获取反馈表名
            string patrolTbCmd = string.Format("select * from 工单设备反馈配置表 where 图层名称 = '{0}'", EscapeSql(patrolType));
            // The layer must have at least one row in 工单设备反馈配置表, since Rows[0] is read directly.
            // When there are several rows, only the first supplies the feedback table and GIS
            // layer names.
            DataTable dtpatrolTbName = DatabaseHelper.Instance.ExecuteDataTable(patrolTbCmd, errMsg);
            string fbTableName = DBTool.ToString(dtpatrolTbName.Rows[0]["反馈表名"]);
            string gisTbName = DBTool.ToString(dtpatrolTbName.Rows[0]["GIS图层"]);
            //绑定反馈表字段
            string fbTBcolumns = "";
            // fbFields supplies the feedback column names. The loop builds "f."-prefixed select
            // items and also keeps the plain names in fbNames for aliasing, sorting and reading
            // rows.
            List<FieldSchema> fbFields = ToolMethod.GetFieldSchemaByTableName(fbTableName, fbTBcolumns);
            fbTBcolumns = "f.";
            List<string> fbNames = new List<string>();
            foreach (var item in fbFields)
            {
                fbTBcolumns += item.FieldName + ",f.";
                fbNames.Add(item.FieldName);
            }
            // Three trims remove the trailing ",f.": "f.A,f.B,f." becomes "f.A,f.B,f", then
            // "f.A,f.B," and finally "f.A,f.B". The comma stops the 'f' trim, so a name ending in
            // f is kept whole.
            fbTBcolumns = fbTBcolumns.TrimEnd('.').TrimEnd('f').TrimEnd(',');
            // Looks up the feature class ID whose name equals the layer's GIS图层 value. That ID
            // selects the attribute table, e.g. FCLSID 12 gives [dbo].[MA12].
            string gisFCLCmd = string.Format(@"select gis.FCLSID 
                                               from
                                               [{0}].[{1}].[{2}].[MPDB_FCLS] gis where gis.name = '{3}'", GISIP, dataBaseName, dataBaseName, gisTbName);
            int FCLSID = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(gisFCLCmd));
            string gisTB = "[dbo].[MA" + FCLSID + "]";
            List<string> columns = new List<string>();
            // Fixed fields are attributes of that class whose name is in the fixed-field list and
            // whose EdtEnable has bit 8 clear. EdtEnable&8 <> 8 holds exactly when that bit is not
            // set.
            string searchColumnsCmd = string.Format("select FldName from [{0}].[{1}].[{2}].[MPDB_FLDINF] where CLSID ={3} and EdtEnable&8 <>8 and FldName in ({4})", GISIP, dataBaseName, dataBaseName, FCLSID, searchGisCmd);
            var dtGisColumns = DatabaseHelper.Instance.ExecuteDataTable(searchColumnsCmd, errMsg);
            //去掉固定字段的查询
            string gisSearchOtherColumnsCmd = string.Format("select FldName from [{0}].[{1}].[{2}].[MPDB_FLDINF] where CLSID ={3} and EdtEnable&8 <>8 and FldName not in ({4})", GISIP, dataBaseName, dataBaseName, FCLSID, searchGisCmd);
            // Every other attribute of the class that passes the same bit test but is not in the
            // fixed-field list becomes a dynamic GIS column.
            var dtGisOtherColumns = DatabaseHelper.Instance.ExecuteDataTable(gisSearchOtherColumnsCmd, errMsg);
            foreach (DataRow dr in dtGisOtherColumns.Rows)
            {
                columns.Add(dr["FldName"].ToString());
            }
            //查询的名称替换为别名
            List<string> gisAsName = new List<string>();
            // gisAsName records the name each dynamic column will have in the result. A name also
            // used by a feedback field gets the suffix Gis信息 so the two columns stay apart: A
            // becomes AGis信息, while B, used only by GIS, stays B.
            for (int i = 0; i < columns.Count; i++)
            {
                string asName = "";
                if (fbNames.Contains(columns[i]))
                {
                    asName = columns[i] + "Gis信息" ;
                }else
                {
                    asName = columns[i] ;
                }
                gisAsName.Add(asName);
            }
            //对查询列添加别名
            for (int i = 0; i < columns.Count; i++)
            {
                // The same rename is applied in SQL as a column alias. A becomes "A AGis信息", which
                // reads g.A AGis信息 once the g. prefix is added below.
                if (fbNames.Contains(columns[i]))
                {
                    columns[i] = columns[i] + " " + columns[i] + "Gis信息";
                }
            }
            

            //查询gis图层动态字段
            string gisTBcolumns = "" ;
            gisTBcolumns = "g.";
            for (int k = 0; k < columns.Count; k++)
            {
                gisTBcolumns += columns[k] + ",g.";
            }
            // Same trailing-separator trim as for the feedback columns, here for ",g.".
            gisTBcolumns = gisTBcolumns.TrimEnd('.').TrimEnd('g').TrimEnd(',');
            //取出GIS图层固定字段
            string gisTBcolumns1 = "g.";
            // gisTBcolumns1 holds the fixed GIS fields this class actually has, e.g. g.X,g.Y.
            for (int k = 0; k < dtGisColumns.Rows.Count; k++)
            {
                gisTBcolumns1 = gisTBcolumns1 + dtGisColumns.Rows[k][0] + ",g.";
            }
            gisTBcolumns1 = gisTBcolumns1.TrimEnd('.').TrimEnd('g').TrimEnd(',');
            
            //检测是否有别名
            string dtGisOtherColumnsAs = "";
            // Each configured fixed field that the class lacks, or that the edit bit excludes,
            // gets an empty-string column named after it. A missing Z gives ''Z, so the result
            // still has a column for every name in dtGisName, and the reader below can index dr by
            // each of those names.
            for (int i = 0; i < dtGisName.Rows.Count; i++)
            {
                int count = 0;
                for (int j = 0; j < dtGisColumns.Rows.Count; j++)
                {
                    //有别名且有字段
                    if (dtGisName.Rows[i][0].Equals(dtGisColumns.Rows[j][0]))
                    {
                        count = 1;
                        break;
                    }
                }
                if (count == 0)
                {
                    dtGisOtherColumnsAs += "''";
                    dtGisOtherColumnsAs += dtGisName.Rows[i][0].ToString() + ",";
                }
            }
            // Removes the comma left after the last placeholder.
            dtGisOtherColumnsAs = dtGisOtherColumnsAs.TrimEnd(',');
            //设置GIS的固定字段查询
            if (dtGisOtherColumnsAs.Length> 0){
                gisTBcolumns1 = gisTBcolumns1 + "," + dtGisOtherColumnsAs;
            }

            // Four-part name of the GIS attribute table, e.g. [GISIP].[dataBaseName].[dbo].[MA12].
            string gisDataBase = "[" + GISIP + "].[" + dataBaseName + "]." + gisTB;
            // Outer query over every filtered point. The feedback row is joined by FeedbackID and
            // the GIS feature by FieldValue = g.编号; both are left joins, so points with neither
            // are kept with NULLs.
            string cmd = string.Format(@"select t1.TaskID,t1.FeedbackTime,t1.LayerName,{0},t1.IsFeedback,{1},t1.巡检单位,t1.巡检人员,{2}
                              from ({3}) t1 left join {4} f on t1.FeedbackID = f.ID left join {5} g on t1.FieldValue = g.编号 ",
                                gisTBcolumns1, fbTBcolumns, gisTBcolumns, searchCmd, fbTableName, gisDataBase);
            // Counted before paging, so totalNum is the full filtered size. The errMsg set here is
            // the one tested after the main query, because calls that receive errMsg by value
            // cannot change it.
            totalNum = DatabaseHelper.Instance.GetRecordCount(cmd, out errMsg);
            //添加分页逻辑，避免数据量过大，后端崩溃
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Paging applies only when pageSize, pageNum and sortFields are all given;
                // otherwise the whole result is loaded. Row numbers are 1-based: pageSize 20 and
                // pageNum 3 give startIndex 41 and endIndex 61, which GetPagedQuerySql2 receives
                // as the bounds.
                int startIndex = pageSize * (pageNum - 1) + 1;
                int endIndex = pageSize * pageNum + 1;
                // Only names that are real result columns may become the sort field: fixed task
                // columns, fixed GIS names, dynamic GIS result names and feedback names.
                List<string> sortableColumns = new List<string> { "TaskID", "FeedbackTime", "LayerName", "IsFeedback", "巡检单位", "巡检人员" };
                foreach (DataRow nameRow in dtGisName.Rows)
                {
                    sortableColumns.Add(nameRow[0].ToString());
                }
                sortableColumns.AddRange(gisAsName);
                sortableColumns.AddRange(fbNames);
                // A sort name outside the list falls back to TaskID. Only the exact lowercase
                // string "desc" passes true for descending.
                string sortField = ResolveSortField(sortFields, sortableColumns, "TaskID");
                cmd = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(cmd, sortField, startIndex, endIndex, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(cmd, errMsg);
            // A null table or any leftover message turns into status 1004 and a null list.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            else
            {
                foreach (DataRow dr in dt.Rows)
                {
                    PatrolDeviceDetailModel detail = new PatrolDeviceDetailModel();
                    detail.TaskID = DBTool.ToInt(dr["TaskID"]);
                    // FeedbackTime uses the same yyyy-MM-dd HH:mm:ss format as the DateTime fields
                    // below.
                    detail.FeedbackTime = DBTool.ToDateString(dr["FeedbackTime"], "yyyy-MM-dd HH:mm:ss");
                    detail.LayerName = dr["LayerName"].ToString();
                    detail.IsFeedback = DBTool.ToInt(dr["IsFeedback"]);
                    detail.PatrolDepartName = dr["巡检单位"].ToString();
                    detail.PatrolPersonName = dr["巡检人员"].ToString();
                    // Fixed GIS fields go to WebR in dtGisName order. The placeholder columns
                    // ensure each of these names exists in dr.
                    for (int k = 0; k < dtGisName.Rows.Count; k++)
                    {
                        TableColumn tb = new TableColumn();
                        tb.FieldName = dtGisName.Rows[k][0].ToString();
                        tb.FieldValue = dr[tb.FieldName].ToString();
                        // DateTime columns are rewritten as yyyy-MM-dd HH:mm:ss text; other types
                        // keep their ToString form.
                        if (dr.Table.Columns[tb.FieldName].DataType.FullName == "System.DateTime")
                        {
                            tb.FieldValue = DBTool.ToDateString(dr[tb.FieldName], "yyyy-MM-dd HH:mm:ss");
                        }
                        detail.WebR.Add(tb);
                    }

                    // Dynamic GIS fields go to WebRo under their result names, including any Gis信息
                    // aliases.
                    for (int k = 0; k < gisAsName.Count; k++)
                    {
                        TableColumn tb = new TableColumn();
                        tb.FieldName = gisAsName[k];
                        tb.FieldValue = dr[tb.FieldName].ToString();
                        if (dr.Table.Columns[tb.FieldName].DataType.FullName == "System.DateTime")
                        {
                            tb.FieldValue = DBTool.ToDateString(dr[tb.FieldName], "yyyy-MM-dd HH:mm:ss");
                        }
                        detail.WebRo.Add(tb);
                    }
                    // Feedback fields go to WebRow under their plain names, which the aliasing
                    // kept distinct from the GIS columns.
                    foreach (FieldSchema fs in fbFields)
                    {
                        TableColumn tb = new TableColumn();
                        tb.FieldName = fs.FieldName;
                        tb.FieldValue = dr[fs.FieldName].ToString();
                        if (dr.Table.Columns[fs.FieldName].DataType.FullName == "System.DateTime")
                        {
                            tb.FieldValue = DBTool.ToDateString(dr[fs.FieldName], "yyyy-MM-dd HH:mm:ss");
                        }
                        detail.WebRow.Add(tb);
                    }
                    
                    results.Add(detail);
                }
                return results;
            }
        }
        //导出
        public string ExportPatorlDeviceInfo(string patrolType, string station, string pMan, string isFb, string position,
            string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // Builds the same filtered point set as GetPatorlDeviceInfo without paging and selects
            // display-named columns ordered by TaskID. The table is passed to
            // ExportOper.Export2Excel, and its string is returned, with statusCode and errMsg then
            // coming from that call.
            statusCode = "0000";
            errMsg = "";
            List<PatrolDeviceDetailModel> results = new List<PatrolDeviceDetailModel>();
            //分库名
            string GISIP = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME = 'GISIP' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '通用配置') "));
            string dataBaseName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME = 'GIS数据库' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '通用配置') "));
            //查询GIS图层固定字段
            string searchGisCmd = "SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = 'GIS表固定字段')";
            DataTable dtGisName = DatabaseHelper.Instance.ExecuteDataTable(searchGisCmd);
            if (GISIP == "")
            {
                statusCode = "4001";
                errMsg = "系统未配置GIS数据库IP，无法同步";
                return null;
            }
            //获取巡检人数组
            List<string> pManList = new List<string>();
            if (string.IsNullOrWhiteSpace(pMan))
            {
                pManList = GetPersonList(station, out statusCode, out errMsg) ?? new List<string>();
            }
            else
            {
                pManList.Add(pMan);
            }
            // Person, date, unit and layer filters are built in the same way as in
            // GetPatorlDeviceInfo.
            string taskCmd = @"select task.ID,task.UserNames from CIV_PATROL_TASK task where task.UserNames != '' and task.IsExist =1";
            taskCmd += pManList.Count == 0 ? " and (1=0" : " and (";
            for (int i = 0; i < pManList.Count; i++)
            {
                taskCmd += string.Format("task.UserNames like '%,{0},%'", EscapeSql(pManList[i]));
                if (i + 1 < pManList.Count)
                {
                    taskCmd += " or ";
                }
            }
            taskCmd += ")";
            //日期筛选
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                taskCmd += string.Format(" and StartTime<='{0}'and EndTime>='{1}'", EscapeSql(dateTo), EscapeSql(dateFrom));
            }
            string taskNemberCmd = string.Format(@"select distinct groups.名称 巡检单位,task1.ID
                        from ({0})task1
                        join FLOW_USERS users on task1.UserNames like '%,' + users.名称 + ',%'
                        join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
                        join FLOW_GROUPS groups on roles.机构ID = groups.机构ID
                        where groups.类型 =1 ", taskCmd);
            string taskAll = string.Format(@"select task.ID,task.UserNames 巡检人员,巡检单位 from CIV_PATROL_TASK task join (
                   select ID, 巡检单位= stuff((select ',' + 巡检单位 from ({0})M where M.ID = M1.ID for xml path('')) , 1 , 1 , '')  
                    from ({1})M1 group by ID )dt on task.ID=dt.ID", taskNemberCmd, taskNemberCmd);
            string searchCmd = string.Format(@"select taskpoint.*,b.巡检人员,b.巡检单位  from  ({0})b join CIV_PATROL_TASK_POINT taskpoint on taskpoint.TaskID = b.ID
                            where LayerName = '{1}' ", taskAll, EscapeSql(patrolType));
            if (!string.IsNullOrWhiteSpace(position))
            {
                searchCmd += string.Format("and taskpoint.remark ='{0}'", EscapeSql(position));
            }
            if (!string.IsNullOrWhiteSpace(isFb))
            {
                int isFbInt = 0;
                int.TryParse(isFb, out isFbInt);
                searchCmd += string.Format("and taskpoint.IsFeedback ={0}", isFbInt);
            }
            //查询GIS图层固定字段
            string gisFCLCmd = string.Format(@"select gis.FCLSID 
                                               from
                                               (select GIS图层 from 工单设备反馈配置表 where 图层名称 = '{0}')t 
                                               left join
                                               [{1}].[{2}].[{3}].[MPDB_FCLS] gis on t.GIS图层=gis.name", EscapeSql(patrolType), GISIP, dataBaseName, dataBaseName);
            // Here the GIS layer name is resolved inside the query, by joining 工单设备反馈配置表 to
            // MPDB_FCLS on the name.
            int FCLSID = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(gisFCLCmd));
            string gisTB = "[dbo].[MA" + FCLSID + "]";
            //查询GIS图层动态字段
            List<string> columns = new List<string>();
            // Unlike the paged method, gisTBcolumns here holds the fixed GIS fields and
            // gisTBcolumns1 the remaining ones, and no Gis信息 aliases are added.
            string searchColumnsCmd = string.Format("select FldName from [{0}].[{1}].[{2}].[MPDB_FLDINF] where CLSID ={3} and EdtEnable&8 <>8 and FldName in ({4})", GISIP, dataBaseName, dataBaseName, FCLSID, searchGisCmd);
            DataTable dtGisColumns = DatabaseHelper.Instance.ExecuteDataTable(searchColumnsCmd, errMsg);
            string gisTBcolumns = "";
            gisTBcolumns = "g.";
            for (int j = 0; j < dtGisColumns.Rows.Count; j++)
            {
                gisTBcolumns += dtGisColumns.Rows[j][0] + ",g.";
            }
            gisTBcolumns = gisTBcolumns.TrimEnd('.').TrimEnd('g').TrimEnd(',');
            //查询自定义字段
            string gisSearchOtherColumnsCmd = string.Format("select FldName from [{0}].[{1}].[{2}].[MPDB_FLDINF] where CLSID = {3} and EdtEnable&8 <>8 and FldName not in ({4})", GISIP, dataBaseName, dataBaseName, FCLSID, searchGisCmd);
            DataTable dtGisOtherColumns = DatabaseHelper.Instance.ExecuteDataTable(gisSearchOtherColumnsCmd, errMsg);
            string gisTBcolumns1 = "";
            gisTBcolumns1 = "g.";
            for (int j = 0; j < dtGisOtherColumns.Rows.Count; j++)
            {
                gisTBcolumns1 = gisTBcolumns1 + dtGisOtherColumns.Rows[j][0] + ",g.";
            }
            gisTBcolumns1 = gisTBcolumns1.TrimEnd('.').TrimEnd('g').TrimEnd(',');
            //检测是否有别名
            string dtGisOtherColumnsAs = "";
            // Adds the same empty-string placeholders for configured fixed fields that the class
            // lacks.
            for (int i = 0; i < dtGisName.Rows.Count; i++)
            {
                int count = 0;
                for (int j = 0; j < dtGisColumns.Rows.Count; j++)
                {
                    //有别名且有字段
                    if (dtGisName.Rows[i][0].Equals(dtGisColumns.Rows[j][0]))
                    {
                        count = 1;
                        break;
                    }
                }
                if (count == 0)
                {
                    dtGisOtherColumnsAs += "''";
                    dtGisOtherColumnsAs += dtGisName.Rows[i][0].ToString() + ",";
                }
            }
            dtGisOtherColumnsAs = dtGisOtherColumnsAs.TrimEnd(',');
            //绑定反馈表字段
            string patrolTbCmd = string.Format("select 反馈表名 from 工单设备反馈配置表 where 图层名称 = '{0}'", EscapeSql(patrolType));
            // Only 反馈表名 is needed here, since the GIS layer was already resolved by the FCLSID
            // query. At least one config row must exist for Rows[0].
            DataTable dtpatrolTbName = DatabaseHelper.Instance.ExecuteDataTable(patrolTbCmd, errMsg);
            string fbTableName = DBTool.ToString(dtpatrolTbName.Rows[0]["反馈表名"]);
            string fbTBcolumns = "";
            List<FieldSchema> fbFields = ToolMethod.GetFieldSchemaByTableName(fbTableName, fbTBcolumns);
            fbTBcolumns = "f.";
            List<string> fbNames = new List<string>();
            foreach (var item in fbFields)
            {
                fbTBcolumns = fbTBcolumns + item.FieldName + ",f.";
                fbNames.Add(item.FieldName);
            }
            fbTBcolumns = fbTBcolumns.TrimEnd('.').TrimEnd('f').TrimEnd(',');
            string gisDataBase = "[" + GISIP + "].[" + dataBaseName + "]." + gisTB;
            string cmd = "";
            // The two templates differ only in the placeholder slot, so an empty placeholder list
            // leaves no stray comma. Column order: task number, time, layer, fixed GIS,
            // placeholders, 是否反馈, feedback fields, unit, person, other GIS fields.
            if (dtGisOtherColumnsAs.Length > 0)
            {
                // IsFeedback is shown as 是 for 1 and 否 for 0. Any other value gives NULL, because
                // the CASE has no ELSE.
                cmd = string.Format(@"select t1.TaskID 任务编号,t1.FeedbackTime 反馈时间,t1.LayerName 图层名称,{0},{1},(case t1.IsFeedback when 1 then '是' when 0 then '否' end) 是否反馈,{2},t1.巡检单位,t1.巡检人员,{3}
                              from ({4}) t1 left join {5} f on t1.FeedbackID = f.ID left join {6} g on t1.FieldValue = g.编号 ", gisTBcolumns, dtGisOtherColumnsAs, fbTBcolumns, gisTBcolumns1, searchCmd, fbTableName, gisDataBase);
            }
            if (dtGisOtherColumnsAs.Length == 0)
            {
                cmd = string.Format(@"select t1.TaskID 任务编号,t1.FeedbackTime 反馈时间,t1.LayerName 图层名称,{0},(case t1.IsFeedback when 1 then '是' when 0 then '否' end) 是否反馈,{1},t1.巡检单位,t1.巡检人员,{2}
                              from ({3}) t1 left join {4} f on t1.FeedbackID = f.ID left join {5} g on t1.FieldValue = g.编号 ", gisTBcolumns, fbTBcolumns, gisTBcolumns1, searchCmd, fbTableName, gisDataBase);
            }
            // Rows are ordered by task so each task's points sit together in the export.
            cmd += " order by t1.TaskID";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(cmd, errMsg);
            // Any query error yields status 1004 and null instead of an export.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            else
            {
                return ExportOper.Export2Excel(dt, "设备明细报表", out statusCode, out errMsg, null);
            }
        }
        /// <summary>
        /// 得到当前巡检图层反馈项信息
        /// </summary>
        /// <returns></returns>
        public List<PatrolDeviceDetailModel> GetPatorlFBInfo(int pageSize, int pageNum, string sortFields, string direction, string patrolType, string station, string pMan, string position, 
            string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // For each field of the layer's feedback table, counts how many fed-back points hold 是
            // in that field. Each field gives one model with FeedbackItem and FbStatisticNo; no
            // units, persons or GIS data are involved.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<PatrolDeviceDetailModel> results = new List<PatrolDeviceDetailModel>();
            //分库名
            string GISIP = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME = 'GISIP' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '通用配置') "));
            if (GISIP == "")
            {
                statusCode = "4001";
                errMsg = "系统未配置GIS数据库IP，无法同步";
                // Unlike the other report methods, this one returns the empty results list rather
                // than null when GISIP is missing.
                return results;
            }
            //获取巡检人数组
            List<string> pManList = new List<string>();
            if (string.IsNullOrWhiteSpace(pMan))
            {
                pManList = GetPersonList(station, out statusCode, out errMsg) ?? new List<string>();
            }
            else
            {
                pManList.Add(pMan);
            }
            string taskCmd = @"select task.ID,task.UserNames from CIV_PATROL_TASK task where task.UserNames != '' and task.IsExist =1";
            taskCmd += pManList.Count == 0 ? " and (1=0" : " and (";
            for (int i = 0; i < pManList.Count; i++)
            {
                taskCmd += string.Format("task.UserNames like '%,{0},%'", EscapeSql(pManList[i]));
                if (i + 1 < pManList.Count)
                {
                    taskCmd += " or ";
                }
            }
            taskCmd += ")";
            //日期筛选
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                taskCmd += string.Format(" and StartTime<='{0}'and EndTime>='{1}'", EscapeSql(dateTo), EscapeSql(dateFrom));
            }
            // Only points with IsFeedback = 1 are counted. The WHERE on LayerName and IsFeedback
            // also drops rows that the left join leaves without a point.
            string searchCmd = string.Format(@"select taskpoint.* from  ({0})b left join CIV_PATROL_TASK_POINT taskpoint on taskpoint.TaskID = b.ID
                            where LayerName = '{1}' and taskpoint.IsFeedback =1 ", taskCmd, EscapeSql(patrolType));
            if (!string.IsNullOrWhiteSpace(position))
            {
                searchCmd += string.Format("and taskpoint.remark ='{0}'", EscapeSql(position));
            }
            //获取反馈表名
            string patrolTbCmd = string.Format("select 反馈表名 from 工单设备反馈配置表 where 图层名称 = '{0}'", EscapeSql(patrolType));
            DataTable dtpatrolTbName = DatabaseHelper.Instance.ExecuteDataTable(patrolTbCmd, errMsg);
            // The layer must have a config row; only the first row's 反馈表名 is used.
            string fbTableName = DBTool.ToString(dtpatrolTbName.Rows[0]["反馈表名"]);
            //绑定反馈表字段
            string fbTBcolumns = "";
            List<FieldSchema> fbFields = ToolMethod.GetFieldSchemaByTableName(fbTableName, fbTBcolumns);
            fbTBcolumns = "f.";
            List<string> fbNames = new List<string>();
            foreach (var item in fbFields)
            {
                fbTBcolumns = fbTBcolumns + item.FieldName + ",f.";
                fbNames.Add(item.FieldName);
            }
            fbTBcolumns = fbTBcolumns.TrimEnd('.').TrimEnd('f').TrimEnd(',');
            //查询反馈表名下的反馈项数量
            string cmd = string.Format(@"select {0} from ({1}) t1 left join {2} f on t1.FeedbackID = f.ID", fbTBcolumns, searchCmd, fbTableName);
            // cmd returns the feedback columns of each matching point, or NULLs where FeedbackID
            // finds no feedback row. fbStatisticCmd then stacks one count per field on top of it.
            string fbStatisticCmd = "";
            for (int count = 0; count < fbNames.Count; count++)
            {
                PatrolDeviceDetailModel fbStatistic = new PatrolDeviceDetailModel();
                string item = fbNames[count];
                // Each field adds a SELECT that keeps rows with 是 and groups by the field, giving
                // one row with the count, or no row when no point has 是. With fields A and B the
                // two pieces are joined by union all into at most two rows.
                fbStatisticCmd += string.Format("select '{0}' 巡检反馈项,count(*) 数量 from ({1})fb where {2} = '是' group by {3}", item, cmd, item, item);
                if (count + 1 < fbNames.Count)
                {
                    fbStatisticCmd += " union all ";
                }
            }
            // totalNum is the number of fields that produced a row, counted before paging.
            totalNum = DatabaseHelper.Instance.GetRecordCount(fbStatisticCmd, out errMsg);
            //添加分页逻辑，避免数据量过大，后端崩溃
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startIndex = pageSize * (pageNum - 1) + 1;
                int endIndex = pageSize * pageNum + 1;
                // Sorting can use only 巡检反馈项 or 数量, defaulting to 巡检反馈项.
                string sortField = ResolveSortField(sortFields, new List<string> { "巡检反馈项", "数量" }, "巡检反馈项");
                fbStatisticCmd = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(fbStatisticCmd, sortField, startIndex, endIndex, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(fbStatisticCmd, errMsg);
            if (dt == null || errMsg != "")
            {
                // Errors here report status 1001 with the empty list, instead of the 1004 and null
                // used by the export methods.
                statusCode = "1001";
                errMsg = "数据库连接错误，请联系管理员";
                return results;
            }
            else
            {
                foreach (DataRow dr in dt.Rows)
                {
                    PatrolDeviceDetailModel result = new PatrolDeviceDetailModel();
                    result.FeedbackItem = dr["巡检反馈项"].ToString();
                    result.FbStatisticNo = DBTool.ToInt(dr["数量"]);
                    results.Add(result);
                }
                return results;
            }
        }
        //导出
        public string ExportPatorlFBInfo(string patrolType, string station, string pMan, string position,
            string dateFrom, string dateTo, string chosenItems, out string statusCode, out string errMsg)
        {
            // Builds the same per-field 是 counts as GetPatorlFBInfo, but for the comma-separated
            // chosenItems rather than every feedback field. The result is exported as 设备统计报表
            // through Export2Excel.
            statusCode = "0000";
            errMsg = "";
            List<PatrolDeviceDetailModel> results = new List<PatrolDeviceDetailModel>();
            //分库名
            string GISIP = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME = 'GISIP' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '通用配置') "));
            if (GISIP == "")
            {
                statusCode = "4001";
                errMsg = "系统未配置GIS数据库IP，无法同步";
                return null;
            }
            //获取巡检人数组
            List<string> pManList = new List<string>();
            if (string.IsNullOrWhiteSpace(pMan))
            {
                pManList = GetPersonList(station, out statusCode, out errMsg) ?? new List<string>();
            }
            else
            {
                pManList.Add(pMan);
            }
            string taskCmd = @"select task.ID,task.UserNames from CIV_PATROL_TASK task where task.UserNames != '' and task.IsExist =1";
            taskCmd += pManList.Count == 0 ? " and (1=0" : " and (";
            for (int i = 0; i < pManList.Count; i++)
            {
                taskCmd += string.Format("task.UserNames like '%,{0},%'", EscapeSql(pManList[i]));
                if (i + 1 < pManList.Count)
                {
                    taskCmd += " or ";
                }
            }
            taskCmd += ")";
            //日期筛选
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                taskCmd += string.Format(" and StartTime<='{0}'and EndTime>='{1}'", EscapeSql(dateTo), EscapeSql(dateFrom));
            }
            // Only FeedbackID is selected, since the counts read nothing else from the point.
            string searchCmd = string.Format(@"select taskpoint.FeedbackID from  ({0})b left join CIV_PATROL_TASK_POINT taskpoint on taskpoint.TaskID = b.ID
                            where LayerName = '{1}' and taskpoint.IsFeedback =1 ", taskCmd, EscapeSql(patrolType));
            if (!string.IsNullOrWhiteSpace(position))
            {
                searchCmd += string.Format("and taskpoint.remark ='{0}'", EscapeSql(position));
            }
            //获取反馈表名
            string patrolTbCmd = string.Format("select 反馈表名 from 工单设备反馈配置表 where 图层名称 = '{0}'", EscapeSql(patrolType));
            DataTable dtpatrolTbName = DatabaseHelper.Instance.ExecuteDataTable(patrolTbCmd, errMsg);
            string fbTableName = DBTool.ToString(dtpatrolTbName.Rows[0]["反馈表名"]);
            //绑定反馈表字段
            string fbTBcolumns = "";
            List<FieldSchema> fbFields = ToolMethod.GetFieldSchemaByTableName(fbTableName, fbTBcolumns);
            fbTBcolumns = "f.";
            List<string> fbNames = new List<string>();
            foreach (var item in fbFields)
            {
                fbTBcolumns += item.FieldName + ",f.";
                fbNames.Add(item.FieldName);
            }
            fbTBcolumns = fbTBcolumns.TrimEnd('.').TrimEnd('f').TrimEnd(',');
            //查询反馈表名下的反馈项数量
            string cmd = string.Format(@"select {0} from ({1}) t1 join {2} f on t1.FeedbackID = f.ID 
                              ", fbTBcolumns, searchCmd, fbTableName, GISIP);
            // The join to the feedback table is inner, so points whose FeedbackID finds no row are
            // not counted.
            string fbStatisticCmd = "";
            // chosenItems is split on commas. Each item is escaped as the label text and
            // bracket-quoted as the column, e.g. A]x becomes column [A]]x]. QuoteName trims the
            // column name, while the label keeps any spaces around the item.
            string[] items = chosenItems.Split(',');
            for (int count = 0; count < items.Length; count++)
            {
                string item = items[count];
                fbStatisticCmd += string.Format("select '{0}' 巡检反馈项,count(*) 数量 from ({1})fb where {2} = '是' group by {3}", EscapeSql(item), cmd, QuoteName(item), QuoteName(item));
                if (count + 1 < items.Length)
                {
                    fbStatisticCmd += " union all ";
                }
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(fbStatisticCmd, errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            else
            {
                return ExportOper.Export2Excel(dt, "设备统计报表", out statusCode, out errMsg, null);
            }
        }
        /// <summary>
        /// 得到站点名称列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetStationList(out string statusCode, out string errMsg)
        {
            // Returns the distinct names of 类型 = 2 groups that have at least one FLOW_USER_ROLE
            // row and whose name starts with 站点_. In LIKE, [_] is a literal underscore, so 站点_A
            // matches while 站点A does not.
            statusCode = "0000";
            errMsg = "";
            string sqlCmd = string.Format(@"select 
                        distinct groups.名称
                    from 
                        FLOW_USER_ROLE roles 
	                    join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                    where 
	                    1=1
	                    and groups.类型 = 2
	                    and groups.名称 like '站点[_]%'");
            // This overload fills errMsg as an out parameter. A null or empty table still returns
            // null.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlCmd, out errMsg);
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            List<string> pStationNames = new List<string>();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow item in dt.Rows)
                {
                    string Name = "";
                    Name = item["名称"].ToString();
                
                    if (!string.IsNullOrEmpty(Name))
                    {
                        pStationNames.Add(Name);
                    }
                }
            }
            else
            {
                statusCode = "EX0002";
                errMsg = "无法查询到数据，请检查数据库";
            }
            return pStationNames;
        }

        /// <summary>
        /// 得到巡检人条件列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetPersonList( string station,out string statusCode, out string errMsg)
        {
            // Returns distinct user names that appear comma-wrapped in some task's UserNames and
            // that belong to a 类型 = 2 group named 站点_…. It returns null when nothing matches,
            // which the report methods turn into an empty list and therefore into no tasks.
            statusCode = "0000";
            errMsg = "";
            string sqlCmd = string.Format(@"select distinct users.名称 
                           from 
                           CIV_PATROL_TASK task 
                           join FLOW_USERS users on  task.UserNames like '%,' + users.名称 + ',%'
	                       join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
	                       join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                           where 
                           groups.类型 = 2 and groups.名称 like '站点[_]%' and  task.UserNames != ''");
            // A non-blank station keeps only users of the group with exactly that name.
            if (!string.IsNullOrWhiteSpace(station))
            {
                sqlCmd += string.Format( " and groups.名称 = '{0}'",EscapeSql(station));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlCmd);
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            List<string> pStationNames = new List<string>();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow item in dt.Rows)
                {
                    string Name = "";
                    Name = item["名称"].ToString();
                
                    if (!string.IsNullOrEmpty(Name))
                    {
                        pStationNames.Add(Name);
                    }
                }
            }
            else
            {
                statusCode = "EX0002";
                errMsg = "无法查询到数据，请检查数据库";
            }
            return pStationNames;
        }

        //明细表导出
        public string ExportPatorlFBdetailInfo(string patrolType, string station, string pMan, string position,
            string dateFrom, string dateTo, string chosenItems, out string statusCode, out string errMsg)
        {
            // Exports one row per fed-back point of the layer, ordered by TaskID, as 设备明细报表. Each
            // row holds task fields, fixed GIS fields or their placeholders, the chosen feedback
            // columns, units and persons. Unlike ExportPatorlDeviceInfo it has no dynamic GIS
            // fields and no 是否反馈 column, and the feedback columns come from chosenItems instead of
            // the table schema.
            statusCode = "0000";
            errMsg = "";
            List<PatrolDeviceDetailModel> results = new List<PatrolDeviceDetailModel>();
            //分库名
            string GISIP = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME = 'GISIP' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '通用配置') "));
            string dataBaseName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME = 'GIS数据库' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '通用配置') "));
            //查询GIS图层固定字段
            string searchGisCmd = "SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = 'GIS表固定字段')";
            DataTable dtGisName = DatabaseHelper.Instance.ExecuteDataTable(searchGisCmd);
            if (GISIP == "")
            {
                statusCode = "4001";
                errMsg = "系统未配置GIS数据库IP，无法同步";
                return null;
            }
            //获取巡检人数组
            List<string> pManList = new List<string>();
            if (string.IsNullOrWhiteSpace(pMan))
            {
                pManList = GetPersonList(station, out statusCode, out errMsg) ?? new List<string>();
            }
            else
            {
                pManList.Add(pMan);
            }
            string taskCmd = @"select task.ID,task.UserNames from CIV_PATROL_TASK task where task.UserNames != '' and task.IsExist =1";
            taskCmd += pManList.Count == 0 ? " and (1=0" : " and (";
            for (int i = 0; i < pManList.Count; i++)
            {
                taskCmd += string.Format("task.UserNames like '%,{0},%'", EscapeSql(pManList[i]));
                if (i + 1 < pManList.Count)
                {
                    taskCmd += " or ";
                }
            }
            taskCmd += ")";
            //日期筛选
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                taskCmd += string.Format(" and StartTime<='{0}'and EndTime>='{1}'", EscapeSql(dateTo), EscapeSql(dateFrom));
            }
            string taskNemberCmd = string.Format(@"select distinct groups.名称 巡检单位,task1.ID
                        from ({0})task1
                        join FLOW_USERS users on task1.UserNames like '%,' + users.名称 + ',%'
                        join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
                        join FLOW_GROUPS groups on roles.机构ID = groups.机构ID
                        where groups.类型 =1 ", taskCmd);
            string taskAll = string.Format(@"select task.ID,task.UserNames 巡检人员,巡检单位 from CIV_PATROL_TASK task join (
                   select ID, 巡检单位= stuff((select ',' + 巡检单位 from ({0})M where M.ID = M1.ID for xml path('')) , 1 , 1 , '')  
                    from ({1})M1 group by ID )dt on task.ID=dt.ID", taskNemberCmd, taskNemberCmd);
            // Only fed-back points are taken. Units and persons come from the same task and unit
            // subqueries as the other detail reports.
            string searchCmd = string.Format(@"select taskpoint.*,b.巡检人员,b.巡检单位  from  ({0})b join CIV_PATROL_TASK_POINT taskpoint on taskpoint.TaskID = b.ID
                            where LayerName = '{1}' and taskpoint.IsFeedback =1", taskAll, EscapeSql(patrolType));
            if (!string.IsNullOrWhiteSpace(position))
            {
                searchCmd += string.Format("and taskpoint.remark ='{0}'", EscapeSql(position));
            }
            //查询GIS图层固定字段
            string gisFCLCmd = string.Format(@"select gis.FCLSID 
                                               from
                                               (select GIS图层 from 工单设备反馈配置表 where 图层名称 = '{0}')t 
                                               left join
                                               [{1}].[{2}].[{3}].[MPDB_FCLS] gis on t.GIS图层=gis.name", EscapeSql(patrolType), GISIP, dataBaseName, dataBaseName);
            int FCLSID = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(gisFCLCmd));
            string gisTB = "[dbo].[MA" + FCLSID + "]";
            //查询GIS图层字段
            List<string> columns = new List<string>();
            // Only the fixed GIS fields are selected here; dynamic attributes are left out of this
            // export.
            string searchColumnsCmd = string.Format("select FldName from [{0}].[{1}].[{2}].[MPDB_FLDINF] where CLSID ={3} and EdtEnable&8 <>8 and FldName in ({4})", GISIP, dataBaseName, dataBaseName, FCLSID, searchGisCmd);
            DataTable dtGisColumns = DatabaseHelper.Instance.ExecuteDataTable(searchColumnsCmd, errMsg);
            string gisTBcolumns = "";
            gisTBcolumns = "g.";
            for (int j = 0; j < dtGisColumns.Rows.Count; j++)
            {
                gisTBcolumns += dtGisColumns.Rows[j][0] + ",g.";
            }
            gisTBcolumns = gisTBcolumns.TrimEnd('.').TrimEnd('g').TrimEnd(',');
            //检测是否有别名
            string dtGisOtherColumnsAs = "";
            for (int i = 0; i < dtGisName.Rows.Count; i++)
            {
                int count = 0;
                for (int j = 0; j < dtGisColumns.Rows.Count; j++)
                {
                    //有别名且有字段
                    if (dtGisName.Rows[i][0].Equals(dtGisColumns.Rows[j][0]))
                    {
                        count = 1;
                        break;
                    }
                }
                if (count == 0)
                {
                    dtGisOtherColumnsAs += "''";
                    dtGisOtherColumnsAs += dtGisName.Rows[i][0].ToString() + ",";
                }
            }
            dtGisOtherColumnsAs = dtGisOtherColumnsAs.TrimEnd(',');
            //绑定反馈表字段
            string patrolTbCmd = string.Format("select 反馈表名 from 工单设备反馈配置表 where 图层名称 = '{0}'", EscapeSql(patrolType));
            DataTable dtpatrolTbName = DatabaseHelper.Instance.ExecuteDataTable(patrolTbCmd, errMsg);
            string fbTableName = DBTool.ToString(dtpatrolTbName.Rows[0]["反馈表名"]);
            string fbTBcolumns = "";
            // Each chosen item is bracket-quoted after the f. prefix, so "A,B" gives f.[A],f.[B].
            // The closing bracket stops the 'f' trim.
            string[] fbNames = chosenItems.Split(',');
            fbTBcolumns = "f.";
            foreach (var item in fbNames)
            {
                fbTBcolumns += QuoteName(item) + ",f.";
            }
            fbTBcolumns = fbTBcolumns.TrimEnd('.').TrimEnd('f').TrimEnd(',');
            string gisDataBase = "[" + GISIP + "].[" + dataBaseName + "]." + gisTB;
            string cmd = "";
            // As in ExportPatorlDeviceInfo, the template is chosen so that an empty placeholder
            // list leaves no stray comma.
            if (dtGisOtherColumnsAs.Length > 0)
            {
                cmd = string.Format(@"select t1.TaskID 任务编号,t1.FeedbackTime 反馈时间,t1.LayerName 图层名称,{0},{1},{2},t1.巡检单位,t1.巡检人员
                              from ({3}) t1 left join {4} f on t1.FeedbackID = f.ID left join {5} g on t1.FieldValue = g.编号 ", gisTBcolumns, dtGisOtherColumnsAs, fbTBcolumns, searchCmd, fbTableName, gisDataBase);
            }
            if (dtGisOtherColumnsAs.Length == 0)
            {
                cmd = string.Format(@"select t1.TaskID 任务编号,t1.FeedbackTime 反馈时间,t1.LayerName 图层名称,{0},{1},t1.巡检单位,t1.巡检人员
                              from ({2}) t1 left join {3} f on t1.FeedbackID = f.ID left join {4} g on t1.FieldValue = g.编号 ", gisTBcolumns, fbTBcolumns, searchCmd, fbTableName, gisDataBase);
            }
            cmd += " order by t1.TaskID";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(cmd, errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            else
            {
                return ExportOper.Export2Excel(dt, "设备明细报表", out statusCode, out errMsg, null);
            }
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a '...' literal, e.g. O'Hara
        /// becomes O''Hara. Null stays null, which string.Format writes as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Trims the name, doubles each ] and wraps the result in brackets, e.g. " a]b " becomes
        /// [a]]b]. Null stays null.
        /// </summary>
        private static string QuoteName(string name)
        {
            return name == null ? null : "[" + name.Trim().Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Trims sortFields and returns the list entry that equals it ignoring case, spelled as in
        /// the list, e.g. taskid gives TaskID. Anything else yields defaultField, so only listed
        /// column names reach the ORDER BY. sortFields must not be null; both callers check that it
        /// is non-blank first.
        /// </summary>
        private static string ResolveSortField(string sortFields, IEnumerable<string> columnNames, string defaultField)
        {
            string field = sortFields.Trim();
            string match = columnNames.FirstOrDefault(n => string.Equals(n, field, StringComparison.OrdinalIgnoreCase));
            return match ?? defaultField;
        }
    }
}
