/*
 * Answers GIS map-layer queries about maintained valves and pressure regulators. It reads table
 * names from configuration tables, then builds SQL against those tables. Each public method maps a
 * business or layer name to fixed record-table names and looks up the equipment ledger, task and
 * GIS layer names in 设备养护配置表. It then formats a joined query filtered by GIS layer and GIS number.
 * Paged methods first count matching rows, then wrap the same SQL with GetPagedQuerySql2 and map
 * each row into a result object. Results come back as lists, with status and message in out
 * parameters, where 0000 means success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace TelnoDex
{
    /// <summary>
    ///   GIS协同专业设备，设备GIS图层查询
    /// </summary>
    public class EquipmentGISProfession
    {
        #region 巡检记录信息
        /// <summary>
        /// Returns one page of inspection records for the device whose GIS number is layerCode,
        /// with feedback person and time joined from the patrol task points. totalNum gets the full
        /// match count.
        /// </summary>
        public List<InspectRecordInfo> GetEquipmentProfessioGISList(string bizName, string layerCode, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            // recordTable is the inspection record table and colname is the column read back as
            // 是否完好. Any other bizName leaves both empty.
            string recordTable = "";//巡检记录表
            string colname = "";
            switch (bizName)
            {
                case "阀门养护":
                    recordTable = "巡检阀门记录表";
                    colname = "阀井是否完好";
                    break;
                case "调压器养护":
                    recordTable = "巡检调压器记录表";
                    colname = "箱体是否完好";
                    break;
                default:
                    break;
            }

            List<InspectRecordInfo> list = new List<InspectRecordInfo>();
            // Doubling single quotes keeps a quote inside bizName within the SQL string literal.
            // The config row supplies the ledger, task and GIS layer names used below.
            string sql = string.Format("select 设备台账表,GIS图层,设备任务表 from 设备养护配置表 where 业务名称 = '{0}' ", (bizName ?? "").Replace("'", "''"));
            DataTable dtWorks = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // At least one config row must match bizName; with none, Rows[0] throws
            // IndexOutOfRangeException. Only the first row is read.
            string dtCardName = DBTool.ToString(dtWorks.Rows[0]["设备台账表"]);
            string taskNam = DBTool.ToString(dtWorks.Rows[0]["设备任务表"]);
            string gisLayerName = DBTool.ToString(dtWorks.Rows[0]["GIS图层"]);

            // A blank ledger name skips all further queries and returns an empty list with status
            // 0000.
            if (!string.IsNullOrWhiteSpace(dtCardName))
            {
                // The joins run from record to ledger (by layer and GIS number), to task (计划ID
                // equals ledger ID), to patrol task point (TaskID equals 计划ID). Because they are
                // left joins, a record without a task still appears with null feedback fields.
                // Placeholders: {0} record table, {1} task table, {2} layer, {3} escaped
                // layerCode, {4} ledger, {5} condition column.
                sql = string.Format(@"select t1.* ,t3.FeedbackMan as 反馈人,t3.FeedbackTime as 反馈时间,t1.拍照 as 照片,t1.{5} as 是否完好 from {0} t1
                                        left join {4} t4 on t4.GIS图层=t1.GIS图层 and t4.GIS编号=t1.GIS编号
                                        left join {1} t2 on t2.计划ID=t4.ID
                                        left join dbo.CIV_PATROL_TASK_POINT t3 on t3.TaskID=t2.计划ID
                                        where t1.GIS图层='{2}' and t1.GIS编号='{3}'", recordTable, taskNam, gisLayerName, (layerCode ?? "").Replace("'", "''"), dtCardName,colname);
                // The count runs on the unpaged SQL, so totalNum is the full match count, not the
                // page size.
                totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
                // There is no early return here: status becomes 1004, but the query below still
                // runs and any rows it finds are still returned.
                if (totalNum < 1 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1004";
                    errMsg = "无巡检数据";
                }
                // Paging needs all three of a positive size, a positive index and a sort field;
                // otherwise every matching row is returned. Example: pageSize 10 and pageIndex 3
                // give minNum 21 and maxNum 31, the row-number bounds handed to GetPagedQuerySql2.
                if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    int minNum = pageSize * (pageIndex - 1) + 1;
                    int maxNum = pageSize * (pageIndex) + 1;
                    // direction is compared case-sensitively, so only the exact string desc gives
                    // a descending sort.
                    sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, minNum, maxNum, direction == "desc");
                }
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
                foreach (DataRow dr in dt.Rows)
                {
                    // ID and 状态 come from t1.*, so the record table must have those columns; a
                    // missing column makes the row indexer throw. DBNull values become empty
                    // strings through ToString.
                    InspectRecordInfo m = new InspectRecordInfo() 
                    {
                        ID = dr["ID"].ToString(),                      
                        反馈人 = dr["反馈人"].ToString(),
                        反馈时间 = dr["反馈时间"].ToString(),
                        是否完好 = dr["是否完好"].ToString(),
                        现场照片 = dr["照片"].ToString(),
                        状态 = dr["状态"].ToString()
                    };
                    list.Add(m);
                }
            }
            return list;
        }
        #endregion

        #region 全名信息
        /// <summary>
        /// Builds one summary object for a device, holding counts of its inspection, maintenance,
        /// hazard and breakdown records. The list always holds exactly one element, even when
        /// nothing matches or the ledger name is blank.
        /// </summary>
        public List<AllGISRecordInfo> GetProfessioAndPhotoGISList(string bizName, string layerCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string recordTable = "";//巡检记录表
            string taskSql = "";//养护记录表
            // The valve and regulator businesses each map to an inspection record table and a
            // maintenance record table. Other names leave both empty.
            switch (bizName)
            {
                case "阀门养护":
                    recordTable = "巡检阀门记录表";
                    taskSql = "设备养护阀门记录表";
                    break;
                case "调压器养护":
                    recordTable = "巡检调压器记录表";
                    taskSql = "设备养护调压器记录表";
                    break;
                default:
                    break;
            }
            List<AllGISRecordInfo> list = new List<AllGISRecordInfo>();
            AllGISRecordInfo m = new AllGISRecordInfo();

            string sql = string.Format("select 设备台账表,GIS图层,设备任务表 from 设备养护配置表 where 业务名称 = '{0}' ", (bizName ?? "").Replace("'", "''"));
            DataTable dtWorks = DatabaseHelper.Instance.ExecuteDataTable(sql);
            string dtCardName = DBTool.ToString(dtWorks.Rows[0]["设备台账表"]);
            string taskNam = DBTool.ToString(dtWorks.Rows[0]["设备任务表"]);
            string gisLayerName = DBTool.ToString(dtWorks.Rows[0]["GIS图层"]);
            if (!string.IsNullOrWhiteSpace(dtCardName))
            {
                // This is the same join chain as the paged inspection query, used here only for
                // its count.
                sql = string.Format(@"select t1.* ,t3.FeedbackMan as 反馈人,t3.FeedbackTime as 反馈时间,t1.拍照 as 照片 from {0} t1
                                        left join {4} t4 on t4.GIS图层=t1.GIS图层 and t4.GIS编号=t1.GIS编号
                                        left join {1} t2 on t2.计划ID=t4.ID
                                        left join dbo.CIV_PATROL_TASK_POINT t3 on t3.TaskID=t2.计划ID
                                        where t1.GIS图层='{2}' and t1.GIS编号='{3}'", recordTable, taskNam, gisLayerName, (layerCode ?? "").Replace("'", "''"), dtCardName);
                int num = 0;
                num = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
                // Each count is written only when positive, so a field with no matching records
                // keeps the value AllGISRecordInfo starts with.
                if (num > 0)
                {
                    m.有无巡检 = num;
                }

                sql = string.Format("select 设备反馈表 from 设备养护反馈配置表  with(nolock) where 业务名称='{0}'", taskNam);
                string taskMan = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                // The maintenance count needs both a task table name and a feedback table name; if
                // either is blank, 有无养护 is left unset.
                if (!string.IsNullOrWhiteSpace(taskNam) && !string.IsNullOrWhiteSpace(taskMan))
                {
                    sql = string.Format(@"select t1.养护人,t2.养护类型,t2.完成时间,t2.计划类型,t2.到场时间 from {0} t1
                                left join {5} t4 on t4.GIS图层=t1.GIS图层 and t4.GIS编号=t1.GIS编号
                                left join {1} t2 on t2.计划ID=t4.ID
                                left join {2} t3 on t3.ID=t2.反馈ID
                                where t1.GIS图层='{3}' and t1.GIS编号='{4}' ", taskSql, taskNam, taskMan, gisLayerName, (layerCode ?? "").Replace("'", "''"), dtCardName);
                    num = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
                    if (num > 0)
                    {
                        m.有无养护 = num;
                    }
                }
                //是否有隐患
                sql = string.Format(@"select * from 工单事件配置表 where 事件名称 = '隐患上报'");
                DataTable dtEvent = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
                if (dtEvent.Rows.Count > 0 )
                {
                    sql = string.Format("select * from {0} where GIS编号='{1}' and GIS图层='{2}'", Convert.ToString(dtEvent.Rows[0]["事件主表"]), (layerCode ?? "").Replace("'", "''"), gisLayerName);
                    num = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
                    if (num > 0)
                    {
                        m.有无隐患 = num;
                    }
                }
                //是否有故障
                sql = string.Format(@"select * from 工单事件配置表 where 事件名称 = '故障上报'");
                dtEvent = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
                if (dtEvent.Rows.Count > 0 )
                {
                    sql = string.Format("select * from {0} where GIS编号='{1}' and GIS图层='{2}'", Convert.ToString(dtEvent.Rows[0]["事件主表"]), (layerCode ?? "").Replace("'", "''"), gisLayerName);
                    num = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
                    if (num > 0)
                    {
                        m.有无故障 = num;
                    }
                }
            }
            // statusCode is never changed in this method, so callers always see 0000. errMsg holds
            // whatever the last GetRecordCount call set.
            list.Add(m);
            return list;
        }
        #endregion

        #region 体验图片
        /// <summary>
        /// Finds one photo for a device, trying its inspection record first and then its most
        /// recent maintenance feedback. The first non-blank value wins and ends the search.
        /// </summary>
        public List<AllGISRecordInfo> GetProfessioPhotoGISList(string layerName, string layerCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<AllGISRecordInfo> list = new List<AllGISRecordInfo>();
            string checkSql = "";  //巡检记录表
            string taskName = "";   //养护配置列表
            // layerName picks both the maintenance business name and the inspection table. It is
            // also used as the GIS图层 value in the filters below.
            switch (layerName)
            {
                case "阀门":
                    taskName = "阀门养护";
                    checkSql = "巡检阀门记录表";
                    break;
                case "调压设备":
                    taskName = "调压器养护";
                    checkSql = "巡检调压器记录表";
                    break;
                default:
                    break;
            }

            AllGISRecordInfo ra = new AllGISRecordInfo();

            // The photo column name is not fixed: it is read from the field configuration as the
            // first field of the table whose form is 图片 or 可预览图片. With no such field, Rows[0]
            // below throws.
            string sql = string.Format(@" select 字段名 from 工单表字段配置表 where 表名='{0}' and 形态 in ('图片','可预览图片')",checkSql);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
            //台账图片
            sql = string.Format("select {3} as 照片 from {0} where GIS图层='{1}' and GIS编号='{2}' ",
                                        checkSql, (layerName ?? "").Replace("'", "''"), (layerCode ?? "").Replace("'", "''"), dt.Rows[0]["字段名"].ToString());
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
            // Only the first returned row is checked. A blank photo there falls through to the
            // maintenance lookup, even if later rows hold one.
            if (dt.Rows.Count > 0  )
            {
                if ( !string.IsNullOrWhiteSpace(dt.Rows[0]["照片"].ToString()))
                {
                    ra.照片 = dt.Rows[0]["照片"].ToString();
                    list.Add(ra);
                    return list;
                }
            }           
            
            // With no config row for the business, the method goes straight to status 1001.
            sql = string.Format("select * from 设备养护配置表 where 业务名称='{0}'", taskName);
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
            if (dt.Rows.Count > 0)
            {
                sql = string.Format(@" select 字段名 from 工单表字段配置表 where 表名='{0}' and 形态 in ('图片','可预览图片')", checkSql);
                DataTable dtW = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);

                string sqlC = string.Format("select * from 设备养护反馈配置表  with(nolock) where 业务名称='{0}'", taskName);
                DataTable dtC = DatabaseHelper.Instance.ExecuteDataTable(sqlC, errMsg);

                // The subquery picks the latest 开始时间 in the task table for this device, so only
                // feedback from the newest task is considered. Tasks sharing that start time can
                // all match, and only the first row is used. dtC must have a row, and {5} is the
                // configured photo field.
                sql = string.Format(@"select t3.{5} as 照片 from {0} t1
                                left join {1} t2 on t2.计划ID=t1.ID
                                left join {2} t3 on t3.ID=t2.反馈ID
                                where t1.GIS图层='{3}' and t1.GIS编号='{4}' and t2.开始时间=(select  开始时间=MAX(开始时间) from {1} where GIS图层='{3}' and GIS编号='{4}')"
                                , Convert.ToString(dt.Rows[0]["设备台账表"])
                                , Convert.ToString(dt.Rows[0]["设备任务表"])
                                , Convert.ToString(dtC.Rows[0]["设备反馈表"]) 
                                , (layerName ?? "").Replace("'", "''")
                                , (layerCode ?? "").Replace("'", "''")
                                , dtW.Rows[0]["字段名"].ToString());

                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
                //养护照片
                if (dt.Rows.Count > 0  )
                {
                    if ( !string.IsNullOrWhiteSpace(dt.Rows[0]["照片"].ToString()))
                    {
                        ra.照片 = dt.Rows[0]["照片"].ToString();
                        list.Add(ra);
                        return list;
                    }
                }
                
            }
            // This is reached only when neither source gave a non-blank photo, so the list is
            // empty.
            statusCode = "1001";
            errMsg = "该设备无图片";
            return list;
        }
        #endregion

        #region 养护记录信息
        /// <summary>
        /// Returns one page of maintenance records for a device, joining the ledger, task and
        /// feedback tables. totalNum gets the unpaged count.
        /// </summary>
        public List<MaintenanceRecordInfo> GetMaintenanceProfessioGISList(string bizName, string layerCode, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            string recordTable = "";//养护配置记录表
            switch (bizName)
            {
                case "阀门养护":
                    recordTable = "设备养护阀门记录表";
                    break;
                case "调压器养护":
                    recordTable = "设备养护调压器记录表";
                    break;
                default:
                    break;
            }

            List<MaintenanceRecordInfo> list = new List<MaintenanceRecordInfo>();
            string sql = string.Format("select 设备台账表,GIS图层,设备任务表 from 设备养护配置表 where 业务名称 = '{0}' ", (bizName ?? "").Replace("'", "''"));
            DataTable dtWorks = DatabaseHelper.Instance.ExecuteDataTable(sql);
            string dtCardName = DBTool.ToString(dtWorks.Rows[0]["设备台账表"]);
            string taskNam = DBTool.ToString(dtWorks.Rows[0]["设备任务表"]);
            string gisLayerName = DBTool.ToString(dtWorks.Rows[0]["GIS图层"]);

            sql = string.Format("select 设备反馈表 from 设备养护反馈配置表  with(nolock) where 业务名称='{0}'", taskNam);
            string taskMan = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));

            // A blank ledger, task or feedback table name makes the method return an empty list
            // with status 0000.
            if (!string.IsNullOrWhiteSpace(dtCardName) && !string.IsNullOrWhiteSpace(taskNam) && !string.IsNullOrWhiteSpace(taskMan))
            {
                sql = string.Format(@"select t3.ID,t1.养护人,t2.养护类型,t2.完成时间,t2.计划类型,t2.到场时间,t2.是否完成 from {0} t1
                                left join {5} t4 on t4.GIS图层=t1.GIS图层 and t4.GIS编号=t1.GIS编号
                                left join {1} t2 on t2.计划ID=t4.ID
                                left join {2} t3 on t3.ID=t2.反馈ID
                                where t1.GIS图层='{3}' and t1.GIS编号='{4}'", recordTable, taskNam, taskMan, gisLayerName, (layerCode ?? "").Replace("'", "''"), dtCardName);
                // Unlike the inspection method, a zero count or a count error returns at once with
                // status 1004, and no paging query runs.
                totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
                if (totalNum < 1 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1004";
                    errMsg = "无养护数据";
                    return list;
                }
                if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    int minNum = pageSize * (pageIndex - 1) + 1;
                    int maxNum = pageSize * (pageIndex) + 1;
                    sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, minNum, maxNum, direction == "desc");
                }
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
                foreach (DataRow dr in dt.Rows)
                {
                    // ID is the feedback row's ID (t3.ID), so it is empty when a task has no
                    // matching feedback row.
                    MaintenanceRecordInfo m = new MaintenanceRecordInfo() 
                    {
                        ID = dr["ID"].ToString(),
                        计划类型 = dr["计划类型"].ToString(),
                        养护类型 = dr["养护类型"].ToString(),
                        现场照片 = dr["到场时间"].ToString(),
                        养护人 = dr["养护人"].ToString() ,
                        养护时间 = dr["完成时间"].ToString(),
                        是否完成 = dr["是否完成"].ToString()
                    };
                    list.Add(m);
                }

            }
            return list;
        }
        #endregion

        #region
        /// <summary>
        /// Lists hazard (隐患) or breakdown (故障) reports for a device. eventName selects the event
        /// configuration, whose 事件主表 column names the table that holds the reports.
        /// </summary>
        public List<FaultRecordInfo> GetFaultRecordGISList(string eventName, string layerName, string layerCode, int pageSize, int pageIndex, string sortFields,
                                                                        string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<FaultRecordInfo> list = new List<FaultRecordInfo>();


            string sql = string.Format(@"select * from 工单事件配置表 where 事件名称='{0}'",(eventName ?? "").Replace("'", "''"));
            DataTable dtEvent = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
            // Missing configuration returns status 1002 before any count or paging.
            if (dtEvent == null || errMsg != "" || dtEvent.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = "无上报记录信息";
                return list;
            }

            sql = string.Format("select * from {0} where GIS编号='{1}' and GIS图层='{2}'", Convert.ToString(dtEvent.Rows[0]["事件主表"]), (layerCode ?? "").Replace("'", "''"), (layerName ?? "").Replace("'", "''"));

            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // As in the inspection method, status 1004 does not stop the query below.
            if (totalNum < 1 || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "无养护数据";
            }
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int minNum = pageSize * (pageIndex - 1) + 1;
                int maxNum = pageSize * (pageIndex) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, minNum, maxNum, direction == "desc");
            }

            dtEvent = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
            foreach (DataRow dr in dtEvent.Rows)
            {
                // Some columns map to differently named fields: 事件状态 becomes 处理状态 and 事件描述 becomes
                // 事件摘要. The report table must have all six columns.
                FaultRecordInfo m = new FaultRecordInfo()
                {
                    ID = dr["ID"].ToString(),
                    处理状态 = dr["事件状态"].ToString(),
                    上报人 = dr["上报人名称"].ToString(),
                    上报时间 = dr["上报时间"].ToString(),
                    事件编号 = dr["事件编号"].ToString(),
                    事件摘要 = dr["事件描述"].ToString()
                };
                list.Add(m);
            }
            return list;
        }
        #endregion
        #region
        /// <summary>
        /// Returns the MapServerName app setting as a one-element list.
        /// </summary>
        public List<string> GetNameGIS (out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> list = new List<string>();
            // If the key is absent, the indexer returns null and ToString throws. The blank check
            // below therefore only catches an empty or whitespace value.
            string name = ConfigurationManager.AppSettings["MapServerName"].ToString();
            if (string.IsNullOrWhiteSpace(name))
            { 
                statusCode = "1001";
                errMsg = "无项目名称";
            }
            // The name is added even when blank, so the list always has one element and callers
            // must check for status 1001.
            list.Add(name);
            return list; 

        }
        #endregion
    }
}
