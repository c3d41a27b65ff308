/*
 * Builds SQL filter fragments for a maintenance ledger table and uses them to list, soft-delete
 * and export ledger rows. Each public method loads the business configuration through
 * MaintenanceConfigMng.InitConfig or the 设备养护配置表 lookup to find the ledger table. Before querying,
 * it makes sure the 是否删除 column exists, because every read filters on it and every delete only
 * sets it to 1. GetEquipmentCondition and GetEquipmentQueryConfigCondition return strings of " and
 * ..." clauses that are appended after a where clause already in place. Results come back with
 * statusCode "0000" on success; other codes come with errMsg text for the caller to show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using CityWorkFlow.Module;
using TelnoDex.WebRef;
using TelnoDex.WebRef.FileDownLoad;
using CitySupport;
using CityWorkFlow;
using Robot;
using ExportOper = Robot.ExportOper;
using DBTool = CityServer.Lawer.DBTool;
using CityServer.FileDownload.FileDownload_Client;
using TelnoDex.DAL.Xa;
using CityServer.LogManager;
using TelnoDex.DAL;

namespace TelnoDex
{
    /// <summary>
    /// 养护业务模块
    /// </summary>
    public partial class EquipmentMaintenance
    {
        #region 内部方法
        //SQL字符串值转义
        private static string EscapeSqlValue(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal, e.g.
            // a'b becomes a''b; null passes through as null, and the IsNullOrWhiteSpace checks
            // that follow treat it as absent.
            return value == null ? null : value.Replace("'", "''");
        }

        //获取查询条件
        public string GetEquipmentCondition(
            string accountTable, string area, string station,
            string dateFrom, string dateTo, string planStatus, string useStatus, string userID, string taskInfo,  
            string bizName = "", string typeValve = "", string filter = "")
        {
             // Returns a chain of " and ..." predicates, or an empty string when no filter
             // applies, for callers to append after "where ...". A useStatus of 在用 also matches
             // null or blank 用气状态, while any other value must match exactly. The whole result is
             // rebuilt on every call, so the same arguments always give the same text for the same
             // schema and configuration.
             string configStatusName = ""; string qText = "";
            //种类过滤
            string strCondition = ""; strCondition = ""; qText = "";
            // Only the values placed inside quotes are escaped here; filter is later appended
            // verbatim as a complete SQL predicate, and accountTable and userID go in unchanged.
            area = EscapeSqlValue(area); station = EscapeSqlValue(station); dateFrom = EscapeSqlValue(dateFrom); dateTo = EscapeSqlValue(dateTo);
            planStatus = EscapeSqlValue(planStatus); useStatus = EscapeSqlValue(useStatus); taskInfo = EscapeSqlValue(taskInfo); typeValve = EscapeSqlValue(typeValve);
            if (!string.IsNullOrWhiteSpace(area))
            {
                // 未分区 is a special value that matches rows whose 区域名称 is blank, null or literally
                // 未分区.
                if (area == "未分区")
                {
                    strCondition += string.Format(" and (区域名称 ='' or 区域名称 is null or 区域名称 = '未分区')", accountTable);
                }
                else
                {
                    // 区域名称 may hold a comma-separated list: area 东区 matches "东区" exactly, "西区,东区"
                    // through '%,东区%' and "东区,北区" through '%东区,%'.
                    strCondition += " and (区域名称 = '" + area + "' or 区域名称 like '%," + area + "%' or 区域名称 like '%" + area + ",%')";
                }
            }
            else
            {
                //逻辑无需处理，一个模块内，所有配置都用区域或不用区域，不会存在有些有有些没有的情况
            }

            EquipmentMaintenance em = new EquipmentMaintenance();
            // The qText returned here decides whether the configured fast-index columns are used
            // later; the call must come before the ExistColumn probes because those reuse qText as
            // their out argument.
            List<MaintanceConfig> cfgList = em.GetMaintenceConfig(bizName, out configStatusName, out qText);
            if (!string.IsNullOrWhiteSpace(station))
            {
                strCondition += string.Format(" and 所属站点 like '%{0}%'", station);
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                // Together with the dateFrom test below, this keeps plans whose start-to-end
                // interval overlaps the requested range: a plan is kept when it starts on or
                // before dateTo and ends on or after dateFrom, and either bound may be omitted.
                strCondition += string.Format(" and 计划养护开始时间<='{0}'", dateTo);
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                strCondition += string.Format(" and 计划养护结束时间>='{0}'", dateFrom);
            }
            if (!string.IsNullOrWhiteSpace(planStatus))
            {
                strCondition += string.Format(" and 状态='{0}'", planStatus);
            }
            //p1fcheck begin
            if (!string.IsNullOrWhiteSpace(filter))
            {
                // filter is taken as ready-made SQL and joined with a leading " and ", so callers
                // must pass a complete predicate such as "col = 1".
                strCondition += " and " + filter;
            }
            //p1fcheck end
            if (!string.IsNullOrWhiteSpace(useStatus))
            {
                //p1fchange begin
                if (useStatus == "在用")
                    strCondition += " and (用气状态 = '在用' or 用气状态 is null or 用气状态 = '')";
                else
                    strCondition += string.Format(" and 用气状态 = '{0}'", useStatus);
                //p1fchange end
            }
            
            //快速定位条件
            if (!string.IsNullOrWhiteSpace(taskInfo))
            {
                // Opens one parenthesised OR group for the keyword; every later fast-locate test
                // adds " or ..." inside it, and the group is closed at the end of this block.
                strCondition += string.Format(" and ({0}.GIS编号 like '%{1}%' ", accountTable, taskInfo);
                strCondition += string.Format(" or {0}.GIS图层 like '%{1}%'", accountTable, taskInfo);
                // Uses the configured ledgerFastIndexes of the first config entry only when
                // GetMaintenceConfig returned an empty qText and the list is non-empty.
                if (string.IsNullOrEmpty(qText)&& cfgList.Count > 0 && !string.IsNullOrEmpty(cfgList[0].ledgerFastIndexes))
                {
                    // The config value is a comma list of column names; "colA,colB" adds " or
                    // T.colA like '%kw%'" and " or T.colB like '%kw%'" with no trimming, so spaces
                    // around names stay part of the column name.
                    string[] fastCols = cfgList[0].ledgerFastIndexes.Split(',');
                    for (int i = 0; i < fastCols.Length; i++)
                    {
                        strCondition += string.Format(" or {0}.{2} like '%{1}%' ", accountTable, taskInfo, fastCols[i]);
                    }
                }
                //如果有位置列，使用位置列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "位置", out qText))
                {
                    // Each optional column is probed with ExistColumn, so only columns present in
                    // this ledger join the OR group; a table with none of them is searched on
                    // GIS编号, GIS图层 and configured columns alone.
                    strCondition += string.Format(" or {0}.位置 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有编号列，使用编号列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "编号", out qText))
                {
                    strCondition += string.Format(" or {0}.编号 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有设备编号列，使用设备编号列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable,"设备编号", out qText))
                {
                    strCondition += string.Format(" or {0}.设备编号 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有设备名称列，使用设备名称列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable,"设备名称", out qText))
                {
                    strCondition += string.Format(" or {0}.设备名称 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有道路列，使用道路列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable,"道路", out qText))
                {
                    strCondition += string.Format(" or {0}.道路 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有用户名称列，使用用户名称列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable,"用户名称", out qText))
                {
                    strCondition += string.Format(" or {0}.用户名称 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有用户简称列，使用用户简称列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable,"用户简称", out qText))
                {
                    strCondition += string.Format(" or {0}.用户简称 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有用气地址列，使用用气地址列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable,"用气地址", out qText))
                {
                    strCondition += string.Format(" or {0}.用气地址 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有供气合同号列，使用供气合同号列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable,"供气合同号", out qText))
                {
                    strCondition += string.Format(" or {0}.供气合同号 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有用户类别列，使用用户类别列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable,"用户类别", out qText))
                {
                    strCondition += string.Format(" or {0}.用户类别 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有用户类型列，使用用户类型列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户类型", out qText))
                {
                    strCondition += string.Format(" or {0}.用户类型 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有用气性质列，使用用气性质列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable,"用气性质", out qText))
                {
                    strCondition += string.Format(" or {0}.用气性质 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有表钢号列，使用表钢号列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable,"表钢号", out qText))
                {
                    strCondition += string.Format(" or {0}.表钢号 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有所属服务区列，使用所属服务区列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable,"所属服务区", out qText))
                {
                    strCondition += string.Format(" or {0}.所属服务区 like '%{1}%'", accountTable, taskInfo);
                }
                // Closes the group opened with GIS编号, so the ORs stay isolated from the
                // surrounding ANDs.
                strCondition += ")";
            }
            // The valve-type filter applies only when the ledger has a 类别阀门 column and a non-blank
            // typeValve was given; otherwise the argument is ignored.
            if (DatabaseHelper.Instance.ExistColumn(accountTable, "类别阀门", out qText) && !string.IsNullOrWhiteSpace(typeValve))
            {
                strCondition += " and " + accountTable + ".类别阀门 = '" + typeValve + "'";
            }


            // Station scoping is skipped when no userID is given or when the data dictionary entry
            // 养护台账忽略站点 equals "1".
            if (!string.IsNullOrEmpty(userID) && WorkFlowSupport.getDataDictValue("养护台账忽略站点") != "1")
            {
                // GetStation returns the station names of the user; a null list leaves only the
                // blank and null station tests in the group.
                List<string> luserInfo = WorkFlowManageOper.GetStation(userID, "", "").getMe;
                List<string> arrOr = new List<string>();
                arrOr.Add(accountTable + ".所属站点 = ''");
                arrOr.Add(accountTable + ".所属站点 is null");
                if (luserInfo != null)
                {
                    foreach (var t in luserInfo)
                    {
                        arrOr.Add(accountTable + ".所属站点 like '%" + t + "%'");
                    }
                }
                // For user stations A and B this appends "and (T.所属站点 = '' or T.所属站点 is null or
                // T.所属站点 like '%A%' or T.所属站点 like '%B%')", so unassigned rows stay visible to
                // everyone.
                strCondition += "and (" + string.Join(" or ", arrOr) + ")";
            }
            // The caller concatenates this directly after its own where clause, so every fragment
            // begins with "and".
            return strCondition;
        }
        public string GetEquipmentQueryConfigCondition(string status, string accountTable, string station,
           string dateFrom, string dateTo, string userID, string taskInfo,
            string bizName = "", List<FilerParam> filterList = null)
        {
            // Variant for the quick-query configuration: it adds an exact 状态 test and a list of
            // configured column filters, but has no area, use-status, valve-type or raw filter
            // arguments, and its fast-locate group leaves out GIS图层.
            string configStatusName = ""; string qText = "";
            //种类过滤
            string strCondition = ""; strCondition = ""; qText = "";
            // The FilerParam values are escaped one by one where they are used further down.
            status = EscapeSqlValue(status); station = EscapeSqlValue(station); dateFrom = EscapeSqlValue(dateFrom); dateTo = EscapeSqlValue(dateTo); taskInfo = EscapeSqlValue(taskInfo);
            EquipmentMaintenance em = new EquipmentMaintenance();
            List<MaintanceConfig> cfgList = em.GetMaintenceConfig(bizName, out configStatusName, out qText);
            if (!string.IsNullOrWhiteSpace(status))
            {
                // The status value must match exactly, unlike station, which is matched as a
                // substring.
                strCondition += string.Format(" and 状态= '{0}'", status);
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                strCondition += string.Format(" and 所属站点 like '%{0}%'", station);
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                strCondition += string.Format(" and 计划养护开始时间<='{0}'", dateTo);
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                strCondition += string.Format(" and 计划养护结束时间>='{0}'", dateFrom);
            }

            //快速定位条件
            if (!string.IsNullOrWhiteSpace(taskInfo))
            {
                // Same fast-locate scheme as GetEquipmentCondition, starting from GIS编号 only.
                strCondition += string.Format(" and ({0}.GIS编号 like '%{1}%' ", accountTable, taskInfo);
                // As in GetEquipmentCondition, the qText from GetMaintenceConfig must be read
                // before any ExistColumn call overwrites it.
                if (string.IsNullOrEmpty(qText) && cfgList.Count > 0 && !string.IsNullOrEmpty(cfgList[0].ledgerFastIndexes))
                {
                    string[] fastCols = cfgList[0].ledgerFastIndexes.Split(',');
                    for (int i = 0; i < fastCols.Length; i++)
                    {
                        strCondition += string.Format(" or {0}.{2} like '%{1}%' ", accountTable, taskInfo, fastCols[i]);
                    }
                }
                //如果有位置列，使用位置列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "位置", out qText))
                {
                    strCondition += string.Format(" or {0}.位置 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有编号列，使用编号列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "编号", out qText))
                {
                    strCondition += string.Format(" or {0}.编号 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有设备编号列，使用设备编号列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "设备编号", out qText))
                {
                    strCondition += string.Format(" or {0}.设备编号 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有设备名称列，使用设备名称列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "设备名称", out qText))
                {
                    strCondition += string.Format(" or {0}.设备名称 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有道路列，使用道路列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "道路", out qText))
                {
                    strCondition += string.Format(" or {0}.道路 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有用户名称列，使用用户名称列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户名称", out qText))
                {
                    strCondition += string.Format(" or {0}.用户名称 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有用户简称列，使用用户简称列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户简称", out qText))
                {
                    strCondition += string.Format(" or {0}.用户简称 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有用气地址列，使用用气地址列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用气地址", out qText))
                {
                    strCondition += string.Format(" or {0}.用气地址 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有供气合同号列，使用供气合同号列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "供气合同号", out qText))
                {
                    strCondition += string.Format(" or {0}.供气合同号 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有用户类别列，使用用户类别列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户类别", out qText))
                {
                    strCondition += string.Format(" or {0}.用户类别 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有用户类型列，使用用户类型列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户类型", out qText))
                {
                    strCondition += string.Format(" or {0}.用户类型 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有用气性质列，使用用气性质列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用气性质", out qText))
                {
                    strCondition += string.Format(" or {0}.用气性质 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有表钢号列，使用表钢号列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "表钢号", out qText))
                {
                    strCondition += string.Format(" or {0}.表钢号 like '%{1}%'", accountTable, taskInfo);
                }
                //如果有所属服务区列，使用所属服务区列进行快速定位
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "所属服务区", out qText))
                {
                    strCondition += string.Format(" or {0}.所属服务区 like '%{1}%'", accountTable, taskInfo);
                }
                // Closes the keyword OR group.
                strCondition += ")";
            }
            //p1fchange begin
            if (filterList != null)
            {
                // Entries with a null or empty columnValue are skipped, so an unset field in the
                // query form adds no condition.
                for (int i = 0; i < filterList.Count; i++)
                {
                    if (!string.IsNullOrEmpty(filterList[i].columnValue))
                    {
                        // columnWhere supplies the operator text between column and quoted value:
                        // columnName 状态, columnWhere "=" and value 完成 produce " and T.状态='完成'".
                        // Only the value is escaped.
                        strCondition += string.Format(" and {3}.{0}{2}'{1}'", filterList[i].columnName, EscapeSqlValue(filterList[i].columnValue),filterList[i].columnWhere,accountTable);
                    }
                }
            }
            //p1fchange end
            if (!string.IsNullOrEmpty(userID) && WorkFlowSupport.getDataDictValue("养护台账忽略站点") != "1")
            {
                // Same station scoping as GetEquipmentCondition, controlled by the same dictionary
                // entry.
                List<string> luserInfo = WorkFlowManageOper.GetStation(userID, "", "").getMe;
                List<string> arrOr = new List<string>();
                arrOr.Add(accountTable + ".所属站点 = ''");
                arrOr.Add(accountTable + ".所属站点 is null");
                if (luserInfo != null)
                {
                    foreach (var t in luserInfo)
                    {
                        arrOr.Add(accountTable + ".所属站点 like '%" + t + "%'");
                    }
                }
                strCondition += "and (" + string.Join(" or ", arrOr) + ")";
            }
            // Returned without a leading where, to be appended to a query that already has one.
            return strCondition;
        }
        #endregion
        //add by 二次开发修改项：：代码优化
        #region 养护台账列表（设备养护台账GetEquipmentMaintenancePlanList）
        /// <summary>
        /// 获取设备养护台账列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">页码（第一页为1）</param>
        /// <param name="sortFields">排序字段，为空时不排序</param>
        /// <param name="direction">asc/desc正或倒序，为空时不排序</param>
        /// <param name="taskInfo">快速定位关键字</param>
        /// <param name="totalNum">记录总数</param>
        /// <param name="statusCode">0000成功，其它为后台错误码，前端捕捉报直接提示</param>
        /// <param name="errMsg">错误消息</param>
        /// <returns></returns>
        public List<ScheduleTask> GetEquipmentMaintenancePlanList(string userID, int pageSize, int pageIndex, string sortFields,
            string direction, string bizName, 
            string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo,
            string typeValve, string filter,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // Out values start as success, so an early return after a failed InitConfig passes
            // back whatever statusCode and errMsg InitConfig set.
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<ScheduleTask> taskList = new List<ScheduleTask>();
            //1/6配置检验、获取台账表名
            MaintenanceConfigMng cfgMng = new MaintenanceConfigMng();
            // A non-empty errMsg from InitConfig ends the call at once with an empty list.
            cfgMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                return taskList;
            }
            // accountShowFields lists the columns shown in the list; each one becomes a
            // TableColumn in every task's WebRow.
            List<string> lstFields = cfgMng.accountShowFields.Split(',').ToList<string>();
            //2/6获取台账表名称
            string strAccountTable = cfgMng.accountTable;
            

            //自动检测数据库是否存在字段“是否删除”，以便后续做“删除台账”处理
            bool aa;
            // The base query filters on 是否删除, so the column is added as int when missing; on
            // failure the method returns with code 1010 instead of running a query that would
            // fail.
            if (!DatabaseHelper.Instance.ExistColumn(strAccountTable, "是否删除", out errMsg))
            {
                aa = DatabaseHelper.Instance.InsertColumn(new string[] { strAccountTable }, new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
                if (!aa)
                {
                    statusCode = "1010";
                    errMsg = "插入是否删除字段失败";
                    return taskList;
                }
            }

            //3/6组织查询条件
            //p1fchange
            string sqlContent = string.Format("select * from {0} where (是否删除 !=1 or 是否删除 is null) ", cfgMng.accountTable);
            // The full filter set goes after the not-deleted test; the same text is later used for
            // the count and for paging.
            sqlContent += GetEquipmentCondition(strAccountTable, area, station, dateFrom, dateTo, planStatus, useStatus, userID, taskInfo, bizName, typeValve, filter);
            //p1fchange end
            //4/6获取数据
            //获取记录总数
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlContent, out errMsg);
            //获取分页
            if (pageSize >0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Row bounds for page pageIndex: with pageSize 20 and pageIndex 3, startRow is 41
                // and endRow is 61. Paging happens only when sortFields is given; otherwise every
                // matching row is returned.
                int startRow = pageSize * (pageIndex - 1) + 1;
                int endRow = pageSize * pageIndex + 1;
                // The last argument is true only when direction is exactly "desc"; any other
                // value, including "DESC", sorts ascending.
                sqlContent = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlContent, sortFields, startRow, endRow, direction == "desc");
            }
            // totalNum was counted from the unpaged query, so it covers all matching rows, not
            // just this page.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlContent, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return taskList;
            }
            //5/6获取字段字典
            List<FieldSchema> lstFieldSchema = GetFieldTableInfo(lstFields, strAccountTable, "", out errMsg);
            // A failure to resolve field aliases stops the method with code 1008 and an empty
            // list, even though data was read.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                return taskList;
            }
            //6/6将查询结果集转换为List<ScheduleTask>格式返回
            foreach (DataRow drTask in dt.Rows)
            {
                // Each row is converted inside its own try block, so one bad row only adds its
                // exception text to errMsg and is left out, while statusCode stays "0000".
                try
                {
                    ScheduleTask task = new ScheduleTask();
                    // ID, GIS编号, GIS图层 and 坐标位置 are read by name; if any is missing, every row
                    // throws and the returned list is empty.
                    task.ID = Convert.ToInt32(drTask["ID"]);
                    task.RelateEvent = cfgMng.relateEvent;
                    task.BizName = bizName;
                    task.AccountFields = cfgMng.accountFields;
                    task.BizAccountTable = strAccountTable;
                    task.GisCode = drTask["GIS编号"].ToString();
                    task.GisLayer = drTask["GIS图层"].ToString();
                    task.Position = drTask["坐标位置"].ToString();
                    // 编号 is optional; ledgers without it leave DeviceCode at its default.
                    if (dt.Columns.Contains("编号"))
                    {
                        task.DeviceCode = drTask["编号"].ToString();
                    }
                    task.IsAreaShow = cfgMng.isAreaShow;
                    task.IsSynData = cfgMng.isSynData;
                    task.IsDelay = cfgMng.isDelay;
                    task.IsDrawBack = cfgMng.isDrawBack;
                    foreach (var s in lstFieldSchema)
                    {
                        // The row value is read by the physical FieldName but labelled with the
                        // schema Alias; the abnormal checks below compare against the alias.
                        TableColumn tc = new TableColumn()
                        {
                            FieldName = s.Alias,
                            FieldValue = drTask[s.FieldName].ToString(),
                        };
                        //add by 二次开发修改项：：前端点击异常签到按钮后，养护台账界面无异常标签
                        if (tc.FieldName == "关联表具")
                        {
                            // A blank linked meter or, below, a blank owning regulator marks the
                            // task abnormal; the flag is never reset, so one blank field is
                            // enough.
                            if (string.IsNullOrWhiteSpace(tc.FieldValue)) task.isAbnormal = true;
                        }
                        else if (tc.FieldName == "所属调压器")
                        {
                            if (string.IsNullOrWhiteSpace(tc.FieldValue)) task.isAbnormal = true;
                        }
                        //add by 二次开发修改结束
                        if (dt.Columns[s.FieldName].DataType.FullName == "System.DateTime")
                        {
                            // DateTime columns are reformatted to yyyy-MM-dd HH:mm:ss instead of
                            // the culture-dependent ToString text set above.
                            tc.FieldValue = DBTool.ToDateString(drTask[s.FieldName], "yyyy-MM-dd HH:mm:ss");
                        }
                        task.WebRow.Add(tc);
                    }
                    taskList.Add(task);
                }
                catch (Exception ex)
                {
                    errMsg = errMsg + ex.Message;
                }
            }
            // The list may hold fewer rows than requested when some rows failed conversion; errMsg
            // then carries their messages.
            return taskList;
        }

        //add by 二次开发修改项：：根据快速查询配置的条件进行查询
        /// <summary>
        /// 根据快速查询配置的条件进行查询
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="taskInfo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ScheduleTask> GetEquipmentMaintenanceQueryConfigScheduleList(string status, string userID, int pageSize, int pageIndex, string bizName,
            string dateFrom, string dateTo, string station, string  taskInfo,List<FilerParam> filterList,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // Same flow as GetEquipmentMaintenancePlanList, but filters come from
            // GetEquipmentQueryConfigCondition and paging always sorts on ID.
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<ScheduleTask> taskList = new List<ScheduleTask>();
            //1/6配置检验、获取台账表名
            MaintenanceConfigMng cfgMng = new MaintenanceConfigMng();
            cfgMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                return taskList;
            }
            List<string> lstFields = cfgMng.accountShowFields.Split(',').ToList<string>();
            //2/6获取台账表名称
            string strAccountTable = cfgMng.accountTable;


            //自动检测数据库是否存在字段“是否删除”，以便后续做“删除台账”处理
            bool aa;
            if (!DatabaseHelper.Instance.ExistColumn(strAccountTable, "是否删除", out errMsg))
            {
                aa = DatabaseHelper.Instance.InsertColumn(new string[] { strAccountTable }, new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
                if (!aa)
                {
                    statusCode = "1010";
                    errMsg = "插入是否删除字段失败";
                    return taskList;
                }
            }

            //3/6组织查询条件
            string sqlContent = string.Format("select * from {0} where (是否删除 !=1 or 是否删除 is null) ", cfgMng.accountTable);
            // The quick-query filters, status and configured column conditions replace the area,
            // use-status and raw filter of the plan list.
            sqlContent += GetEquipmentQueryConfigCondition(status, strAccountTable, station, dateFrom, dateTo, userID, taskInfo, bizName, filterList);
            //4/6获取数据
            //获取记录总数
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlContent, out errMsg);
            //获取分页
            if (pageSize > 0 && pageIndex > 0)
            {
                // pageSize 10 with pageIndex 2 gives startRow 11 and endRow 21; unlike the plan
                // list, no sort field is needed to page.
                int startRow = pageSize * (pageIndex - 1) + 1;
                int endRow = pageSize * pageIndex + 1;
                // true here is the flag the plan list passes for "desc", so pages come in
                // descending ID order.
                sqlContent = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlContent, "ID", startRow, endRow, true);
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlContent, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return taskList;
            }
            //5/6获取字段字典
            List<FieldSchema> lstFieldSchema = GetFieldTableInfo(lstFields, strAccountTable, "", out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                return taskList;
            }
            //6/6将查询结果集转换为List<ScheduleTask>格式返回
            foreach (DataRow drTask in dt.Rows)
            {
                try
                {
                    ScheduleTask task = new ScheduleTask();
                    task.ID = Convert.ToInt32(drTask["ID"]);
                    task.RelateEvent = cfgMng.relateEvent;
                    task.BizName = bizName;
                    task.AccountFields = cfgMng.accountFields;
                    task.BizAccountTable = strAccountTable;
                    task.GisCode = drTask["GIS编号"].ToString();
                    task.GisLayer = drTask["GIS图层"].ToString();
                    task.Position = drTask["坐标位置"].ToString();
                    if (dt.Columns.Contains("编号"))
                    {
                        task.DeviceCode = drTask["编号"].ToString();
                    }
                    task.IsAreaShow = cfgMng.isAreaShow;
                    task.IsSynData = cfgMng.isSynData;
                    task.IsDelay = cfgMng.isDelay;
                    task.IsDrawBack = cfgMng.isDrawBack;
                    foreach (var s in lstFieldSchema)
                    {
                        TableColumn tc = new TableColumn()
                        {
                            FieldName = s.Alias,
                            FieldValue = drTask[s.FieldName].ToString(),
                        };
                        //add by 二次开发修改项：：前端点击异常签到按钮后，养护台账界面无异常标签
                        if (tc.FieldName == "关联表具")
                        {
                            // Same abnormal rule as the plan list: blank 关联表具 or 所属调压器 marks the
                            // task.
                            if (string.IsNullOrWhiteSpace(tc.FieldValue)) task.isAbnormal = true;
                        }
                        else if (tc.FieldName == "所属调压器")
                        {
                            if (string.IsNullOrWhiteSpace(tc.FieldValue)) task.isAbnormal = true;
                        }
                        //add by 二次开发修改结束
                        if (dt.Columns[s.FieldName].DataType.FullName == "System.DateTime")
                        {
                            tc.FieldValue = DBTool.ToDateString(drTask[s.FieldName], "yyyy-MM-dd HH:mm:ss");
                        }
                        task.WebRow.Add(tc);
                    }
                    taskList.Add(task);
                }
                catch (Exception ex)
                {
                    errMsg = errMsg + ex.Message;
                }
            }
            // Rows that failed conversion are missing from the result, and their messages are in
            // errMsg.
            return taskList;
        }
        #endregion
        //add by 二次开发修改项：：设备台账批量删除
        #region 设备台账批量删除
        /// <summary>
        /// 设备台账删除
        /// </summary>
        /// <param name="idArray">台账ID</param>
        /// <param name="userID">用户ID</param>
        /// <param name="bizName">业务名称</param>
        /// <returns></returns>
        public int DeleteRecords(string userID, string idArray,string bizName, out string statusCode, out string errMsg)
        {
            // Looks the ledger table up directly from 设备养护配置表 by business name instead of going
            // through MaintenanceConfigMng.
            statusCode = "0000"; errMsg = "";
            string sqlContent = string.Format("select 设备台账表 from dbo.设备养护配置表 where 业务名称 = '{0}'", EscapeSqlValue(bizName));
            string strAccountTable = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlContent));
            // With no configured table there is nothing to update, so the method returns 0 with
            // code 1001.
            if (string.IsNullOrWhiteSpace(strAccountTable))
            {
                statusCode = "1001";
                errMsg = "EX1001：无法获取设备台账的表信息，请检查配置";
                return 0;
            }
            // Soft delete: rows are marked 是否删除 = 1 and not removed. Each comma item is trimmed
            // and parsed; non-integers become NULL, so "3, 7,x" becomes "ID in (3,7,NULL)" and
            // matches only 3 and 7.
            sqlContent = string.Format("update {0} set 是否删除 = 1 where {1}", strAccountTable,
                       string.Format(" ID in ({0}) ", string.Join(",", idArray.Split(',').Select(a => { int id; return int.TryParse(a.Trim(), out id) ? id.ToString() : "NULL"; }))));
            // If no row was affected, including when every ID was invalid, the call reports
            // failure and logs it.
            int nAffectRow = DatabaseHelper.Instance.ExecuteNonQuery(sqlContent);
            if (nAffectRow < 1)
            {
                statusCode = "1001";
                errMsg = "EX1001：台账信息删除失败";
                Logger.Append(DateTime.Now, "设备台账批量删除", "DeleteRecords", 1, "删除失败", "失败原因：" + errMsg + "；", DBTool.GetClientIP());
                return 0;
            }
            // The user's display name is looked up only to fill the success log entry.
            sqlContent = string.Format("select 名称 from FLOW_USERS where 用户ID='{0}'", EscapeSqlValue(userID));
            string strUserName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlContent));
            // The log records the raw idArray text as passed in, not the parsed list.
            string strLog = "表名：" + strAccountTable + "，台账ID：（" + idArray + "），删除人：" + strUserName + "；";
            Logger.Append(DateTime.Now, "设备台账批量删除", "DeleteRecords", 1, "删除成功", strLog, DBTool.GetClientIP());//ID批量删除没有录入OperateLog，估不加查询datable删除结果记录，如果需要的话直接改前端即可
            return nAffectRow;
        }

        /// <summary>
        /// Soft-deletes every row the plan list would show for the same filters, using a subquery
        /// so the matching IDs are chosen and updated in one statement.
        /// </summary>
        public int DeleteRecordList(string userID,  string bizName,
            string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo, string typeValve, string filter,
            out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            int nAffectRow = 0;
            //1/6配置检验、获取台账表名
            MaintenanceConfigMng cfgMng = new MaintenanceConfigMng();
            // Uses the same configuration load as the list methods, so a business whose list fails
            // to load cannot be bulk-deleted either.
            cfgMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                return nAffectRow;
            }
            List<string> lstFields = cfgMng.accountShowFields.Split(',').ToList<string>();
            //2/6获取台账表名称
            string strAccountTable = cfgMng.accountTable;
            //自动检测数据库是否存在字段“是否删除”，以便后续做“删除台账”处理
            bool aa;
            // The subquery filters on 是否删除, so the column is created first if missing; a failed
            // creation returns 0 with code 1010.
            if (!DatabaseHelper.Instance.ExistColumn(strAccountTable, "是否删除", out errMsg))
            {
                aa = DatabaseHelper.Instance.InsertColumn(new string[] { strAccountTable }, new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
                if (!aa)
                {
                    statusCode = "1010";
                    errMsg = "插入是否删除字段失败";
                    return nAffectRow;
                }
            }
            // Already deleted rows are excluded, so the affected count is the number of rows newly
            // marked.
            string sqlContent = string.Format("select ID from {0} where (是否删除 !=1 or 是否删除 is null) ", cfgMng.accountTable);
            sqlContent += GetEquipmentCondition(strAccountTable, area, station, dateFrom, dateTo, planStatus, useStatus, userID, taskInfo, bizName, typeValve, filter);
            // The select is nested as "update T set 是否删除 = 1 where ID in (select ID from T where
            // ...)", so it matches exactly the rows the list shows under these filters.
            sqlContent = "update " + strAccountTable + " set 是否删除 = 1 where ID in (" + sqlContent + ")";
            nAffectRow = DatabaseHelper.Instance.ExecuteNonQuery(sqlContent, out errMsg);
            // Zero affected rows also counts as failure here, so deleting with filters that match
            // nothing returns code 1001.
            if (nAffectRow <= 0 || errMsg != "")
            {
                statusCode = "1001";
                errMsg = errMsg + errMsg;
                Logger.Append(DateTime.Now, "设备台账批量删除", "DeleteRecordList", 1, "删除失败", sqlContent, DBTool.GetClientIP());
                return nAffectRow;
            }
            // The whole update statement is logged, which records the filters used.
            Logger.Append(DateTime.Now, "设备台账批量删除", "DeleteRecordList", 1, "删除成功", sqlContent, DBTool.GetClientIP());
            return nAffectRow;
        }
        #endregion
        //add by 二次开发修改项：：设备台账条件删除
        #region 设备台账条件删除
        /// <summary>
        /// 根据传入的条件，删除台账信息
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="bizName">养护信息配置名称</param>
        /// <param name="dateFrom">计划起始日期</param>
        /// <param name="dateTo">计划结束日期</param>
        /// <param name="station">站点</param>
        /// <param name="area">养护区域</param>
        /// <param name="taskInfo">快速检索关键字</param>
        /// <param name="statusCode">0000成功，其它为后台错误码，前端捕捉报直接提示</param>
        /// <param name="errMsg">错误消息</param>
        /// <returns></returns>
        public int DeleteRecordsOfCondition(string userID, string bizName,
            string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo,
            out string statusCode, out string errMsg)
        {
            // Deletes by filter without loading MaintenanceConfigMng; the table name comes
            // straight from 设备养护配置表.
            statusCode = "0000"; errMsg = "";
            string sqlContent = string.Format("select 设备台账表 from dbo.设备养护配置表 where 业务名称 = '{0}'", EscapeSqlValue(bizName));
            string strAccountTable = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlContent));
            if (string.IsNullOrWhiteSpace(strAccountTable))
            {
                statusCode = "1001";
                errMsg = "EX1001：无法获取设备台账的表信息，请检查配置";
                return 0;
            }
            // "where 1=1" gives the condition fragments, which all begin with "and", something to
            // attach to. This update does not test 是否删除, so rows already marked are matched again
            // and counted.
            sqlContent = string.Format("update {0} set 是否删除 = 1 where 1=1 ", strAccountTable);
            // bizName, typeValve and filter are passed empty, so only the plain filters apply, and
            // the config lookup inside runs with an empty business name.
            sqlContent += GetEquipmentCondition(strAccountTable, area, station, dateFrom, dateTo, planStatus, useStatus, userID, taskInfo, "", "", "");
            int nAffectRow = DatabaseHelper.Instance.ExecuteNonQuery(sqlContent);
            if (nAffectRow < 1)
            {
                statusCode = "1001";
                errMsg = "EX1001：台账信息删除失败";
                Logger.Append(DateTime.Now, "设备台账条件删除", "设备台账删除业务", 1, "删除失败", "失败原因：" + errMsg + "；", DBTool.GetClientIP());
                return 0;
            }
            // Run after the update to collect IDs for the log; because the condition does not test
            // 是否删除, it selects the same rows that were just updated.
            sqlContent = string.Format("select ID from {0} where 1=1 ", strAccountTable);
            sqlContent += GetEquipmentCondition(strAccountTable, area, station, dateFrom, dateTo, planStatus, useStatus, userID, taskInfo, "", "", "");
            DataTable dtTemp = DatabaseHelper.Instance.ExecuteDataTable(sqlContent);
            string idArray = "";
            // IDs are joined with commas and the trailing comma is trimmed, e.g. rows 4 and 9 give
            // "4,9".
            foreach (DataRow dr in dtTemp.Rows)
            {
                idArray = idArray + dr["ID"].ToString() + ",";
            }
            idArray = idArray.Trim(',');
            sqlContent = string.Format("select 名称 from FLOW_USERS where 用户ID='{0}'", EscapeSqlValue(userID));
            string strUserName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlContent));
            string strLog = "表名：" + strAccountTable + "，台账ID：（" + idArray + "），删除人：" + strUserName + "；";
            Logger.Append(DateTime.Now, "设备台账条件删除", "设备台账删除业务", 1, "删除成功", strLog, DBTool.GetClientIP());
            // The commercial table is synced only after a successful update; a failed update
            // returned before this.
            new CommercialOper().SyncCommericalTable(bizName, strAccountTable);
            return nAffectRow;
        }
        #endregion
        //add by 二次开发修改项：：导出excelControllMaintenance
        #region 导出excel
        /// <summary>
        /// 导出Excel--设备养护台账
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">页码（第一页为1）</param>
        /// <param name="bizName">列表业务名称</param>
        /// <param name="sortFields">排序字段，为空时不排序</param>
        /// <param name="direction">asc/desc正或倒序，为空时不排序</param>
        /// <param name="taskInfo">快速定位关键字</param>
        /// <param name="totalNum">记录总数</param>
        /// <param name="statusCode">0000成功，其它为后台错误码，前端捕捉报直接提示</param>
        /// <param name="errMsg">错误消息</param>
        /// <returns></returns>
        public List<string> ExportEquipmentMaintenancePlanList(string userID, int pageSize, int pageIndex, string sortFields,
            string direction, string bizName, string dateFrom, string dateTo, string station, string area, string taskInfo, string typeValve,
            string filter,
            string planStatus, string useStatus,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // Exports every matching row, not a page: the paging arguments and totalNum are not
            // used by this method.
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<string> lstExportResults = new List<string>();
            //1/5配置检验、获取台账表名
            MaintenanceConfigMng cfgMng = new MaintenanceConfigMng();
            cfgMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                return lstExportResults;
            }
            //2/5获取台账表
            string strAccountTable = cfgMng.accountTable;
            // Uses accountFields, the full ledger field list, rather than the shorter
            // accountShowFields used by the list view.
            List<string> lstFields = cfgMng.accountFields.Split(',').ToList<string>();
            //3/5获取字段字典
            List<FieldSchema> lstFieldSchema = GetFieldTableInfo(lstFields, strAccountTable, "", out errMsg);
            //4/5组织SQL
            string strFieldAlias = GetMultiTableAliasQueryString(lstFieldSchema);
            // The selected columns come from the field schema through
            // GetMultiTableAliasQueryString, with ID always first.
            string sqlContent = string.Format("select ID,{0} from {1} WHERE (是否删除 !=1 or 是否删除 is null) ", strFieldAlias, strAccountTable);
            sqlContent += GetEquipmentCondition(strAccountTable, area, station, dateFrom, dateTo, planStatus, useStatus, userID, taskInfo, bizName, typeValve, filter);
            // Sorting is appended only when IsSafeSortFields accepts the text; otherwise the
            // export keeps the database order.
            if (!string.IsNullOrEmpty(sortFields) && IsSafeSortFields(sortFields))
            {
                sqlContent += " order by " + sortFields;
                // The direction is added only when it is asc or desc in any letter case; other
                // values leave the database default.
                if (direction.ToLower() == "desc" || direction.ToLower() == "asc")
                {
                    sqlContent += " " + direction;
                }
            }

            //5/5获取数据集并组织模板
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlContent, out errMsg);
            // A failed query returns an empty list with code 1006 and the query's errMsg.
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                return lstExportResults;
            }
            // statusCode and errMsg now come from Export2Excel, so a failed export is reported
            // through them while the returned path is still added.
            string filePath = ExportOper.Export2Excel(dt, strAccountTable, out statusCode, out errMsg);
            lstExportResults.Add(filePath);
            // The list always holds a single file path when the query succeeds.
            return lstExportResults;
        }

        //add by 二次开发修改项：：导出excelControllMaintenance
        #region 快速查询配置导出excel
        /// <summary>
        /// 导出Excel--根据快速查询条件的配置，导出数据
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="nPageSize"></param>
        /// <param name="nPageIndex"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="taskInfo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportEquipmentByQueryConfig(string status, string userID, int nPageSize, int nPageIndex, string bizName,
            string dateFrom, string dateTo, string station,  string taskInfo, List<FilerParam> filerList,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // Export counterpart of the quick-query list; nPageSize and nPageIndex do not limit
            // the rows.
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<string> lstExportResults = new List<string>();
            //1/5配置检验、获取台账表名
            MaintenanceConfigMng cfgMng = new MaintenanceConfigMng();
            cfgMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                return lstExportResults;
            }
            //2/5获取台账表
            string strAccountTable = cfgMng.accountTable;
            // Exports the full accountFields list, the same as ExportEquipmentMaintenancePlanList.
            List<string> lstFields = cfgMng.accountFields.Split(',').ToList<string>();
            //3/5获取字段字典
            List<FieldSchema> lstFieldSchema = GetFieldTableInfo(lstFields, strAccountTable, "", out errMsg);
            //4/5组织SQL
            string strFieldAlias = GetMultiTableAliasQueryString(lstFieldSchema);
            string sqlContent = string.Format("select ID,{0} from {1} WHERE (是否删除 !=1 or 是否删除 is null) ", strFieldAlias, strAccountTable);
            // No order by is added, so rows come out in the database's own order.
            sqlContent += GetEquipmentQueryConfigCondition(status, strAccountTable, station, dateFrom, dateTo, userID, taskInfo, bizName, filerList);

            //5/5获取数据集并组织模板
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlContent, out errMsg);
            // A query error returns an empty list with code 1006.
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                return lstExportResults;
            }
            // The Excel file is named after the ledger table, and Export2Excel sets the final
            // statusCode and errMsg.
            string filePath = ExportOper.Export2Excel(dt, strAccountTable, out statusCode, out errMsg);
            lstExportResults.Add(filePath);
            return lstExportResults;
        }
        #endregion
        #endregion
    }
}
