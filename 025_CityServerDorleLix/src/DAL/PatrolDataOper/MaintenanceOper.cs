/*
 * Builds a filtered query over equipment maintenance tasks joined to their account table, runs it,
 * and exports the result to an Excel file whose URL is returned. GetEquipScheduleTasksExportUrl
 * gets the table names and export field list from MaintenanceConfigMng. GetFieldTableInfo resolves
 * each field's table and alias, GetMultiTableAliasQueryString turns those into a select list, and
 * GetEquipTaskCondition appends the WHERE filters. For one business name the query is wrapped in a
 * left join against the SQL from GetHiddenEvenSql. Filter values pass through EscapeSqlValue and
 * sort text through IsValidSortFields before being concatenated, and status codes 1001–1004 show
 * which stage stopped the export.
 */
using CitySupport;
using Robot;
using ExportOper = Robot.ExportOper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;

namespace CityServer.DorleLix.DAL.PatrolDataOper
{
    public class MaintenanceOper
    {
        /// <summary>
        /// 获取设备养护计划任务的导出路径
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName">设备类型,对应业务名称</param>
        /// <param name="cureMan">责任人</param>
        /// <param name="taskInfo">关键词</param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="endDateFrom"></param>
        /// <param name="endDateTo"></param>
        /// <param name="checkState"></param>
        /// <param name="station"></param>
        /// <param name="area"></param> 
        /// <param name="gisCode"></param>
        /// <param name="pageType">页面类型:利用配置项"INSPECTIONPATROLYARDPAGETYPE"来查询包含指定字段的表（不填针对全部）</param>
        /// <param name="taskField">任务搜索字段:利用配置项"INSPECTIONCONTENT"来查询包含指定字段的表（不填针对全部）</param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetEquipScheduleTasksExportUrl(string userID, string planType, string cureMan, string taskInfo, int pageSize, int pageIndex, string sortFields, string direction, string bizName,
                string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station,
                string area, string gisCode, string pageType, string taskField, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;

            List<string> res = new List<string>();

            // Both values are required: bizName selects the maintenance configuration, and userID
            // drives the station scoping in GetEquipTaskCondition.
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户未登录或设备类型不能为空";
                return res;
            }
            MaintenanceConfigMng configMng = new MaintenanceConfigMng();
            // InitConfig fills accountTable, taskTable and taskExportField. Any error text it
            // reports is replaced by a generic message with code 1002.
            configMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "配置信息存在错误";
                return res;
            }

            string accountTable = configMng.accountTable;
            string taskTable = configMng.taskTable;
            // taskExportField is a comma list such as "任务编号,反馈状态,开始时间", and the order of this list
            // sets the column order of the export.
            List<string> taskFields = configMng.taskExportField.Split(',').ToList();   //导出的任务表字段
            bool bFeedBackState = false;
            // "反馈状态" is not looked up as a stored column. It is removed here so GetFieldTableInfo
            // does not report it as unconfigured, and it is added back below as a computed column.
            if (taskFields.Contains("反馈状态"))
            {
                taskFields.Remove("反馈状态");
                bFeedBackState = true;
            }

            // Any field missing from the field configuration table stops the export with 1003, and
            // errMsg lists the missing names.
            List<FieldSchema> fieldStruct = GetFieldTableInfo(taskFields, accountTable, taskTable, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                return res;
            }

            //这是应用表持有的字段及其别名定义
            string fields = GetMultiTableAliasQueryString(fieldStruct);
            if (bFeedBackState)
            {
                // The computed column chooses between the two labels by whether the task table's
                // 完成时间 is an empty string.
                fields += string.Format(",case when {0}.完成时间 != '' then '已反馈 ' else '未反馈' end as 反馈状态", taskTable);
            }

            //判断设备任务表中是否存在是否存在字段，如果不存在就加上，并默认为是存在的（1）
            //判断账册表中是否有是否删除字段如果没有就加上
            if (!DatabaseHelper.Instance.ExistColumn(taskTable, "是否存在", ref errMsg))
            {
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("Alter Table {0} add 是否存在 int default 1", taskTable), ref errMsg);
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("update {0} set 是否存在 = 1", taskTable), ref errMsg);
            }
            if (!DatabaseHelper.Instance.ExistColumn(accountTable, "是否删除", ref errMsg))
            {
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("Alter Table {0} add 是否删除 int default 0", accountTable), ref errMsg);
            }
            // "where 1=1" lets every appended condition start with " and".
            string sql = "select {0} from {1} join {2} on {1}.计划ID={2}.ID where 1=1 and {1}.是否存在=1 and ({2}.是否删除 <> 1 or {2}.是否删除  is null)"; //只拿到passID存在的数据，说明该数据是正常的
            sql = string.Format(sql, fields, taskTable, accountTable);
            // Only filters relevant to the export are passed; deviceID, feedBackState, id and
            // typeValve are given as empty strings, which disables their conditions.
            sql += GetEquipTaskCondition(accountTable, taskTable, userID, checkState, dateFrom, dateTo, endDateFrom, endDateTo, planType, station, area,
                                            "", gisCode, cureMan, "", taskInfo, "", "", pageType, taskField);

            // For this business name each task row gets a 隐患内容 column joined on 任务编号. If
            // GetHiddenEvenSql reports an error, the plain query is kept, and the statusCode and
            // errMsg it set are carried forward.
            if (bizName == "工商户安检")
            {
                string joinSql = GetHiddenEvenSql(bizName, out statusCode, out errMsg);
                if (string.IsNullOrWhiteSpace(errMsg))
                {
                    // A left join keeps tasks that have no event, and a task linked to several
                    // events appears once per event.
                    sql = string.Format(@"select x1.*,x2.隐患内容 from ({0})x1  left join ({1})x2 on x1.任务编号 = x2.任务编号 ",
                        sql, joinSql);

                }
            }
            //分页和排序始终有，不管是普通还是导出
            if (!string.IsNullOrEmpty(sortFields) && IsValidSortFields(sortFields))
            {
                sql += " order by " + sortFields;
                if (direction.ToLower() == "desc" || direction.ToLower() == "asc")
                {
                    sql += " " + direction;
                }
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg += errMsg;
                return res;
            }
            // The 审核状态 column is dropped before export whenever the query returned it.
            if(dt.Columns.Contains("审核状态"))
            {
                dt.Columns.Remove("审核状态");
            }
            // The statusCode and errMsg from Export2Excel become this method's outputs, and the
            // URL is returned as a single-item list.
            string url = ExportOper.Export2Excel(dt, taskTable, out statusCode, out errMsg);
            res.Add(url);
            return res;
        }

        /// <summary>
        /// 得到字段信息表
        /// </summary>
        /// <param name="taskFields"></param>
        /// <param name="accountTbl"></param>
        /// <param name="taskTbl"></param>
        /// <returns></returns>
        public static List<FieldSchema> GetFieldTableInfo(List<string> taskFields, string accountTbl, string taskTbl, out string errMsg)
        {
            // One FieldSchema is created per requested name, in input order, so the select list
            // keeps the export order.
            List<FieldSchema> fieldStruct = new List<FieldSchema>();
            for (int i = 0; i < taskFields.Count; i++)
            {
                FieldSchema s = new FieldSchema { FieldName = taskFields[i] };
                fieldStruct.Add(s);
            }

            string sql = "";
            // Config rows for the task table come first, then the account table's rows are
            // combined with UNION, so dt holds the field configuration for both tables.
            if (!string.IsNullOrWhiteSpace(taskTbl))
            {
                sql += string.Format("select * from 工单表字段配置表 where 表名 in ('{0}')", taskTbl);
            }
            if (!string.IsNullOrWhiteSpace(sql)) sql += " UNION ";
            if (!string.IsNullOrWhiteSpace(accountTbl))
            {
                sql += string.Format("select * from 工单表字段配置表 where 表名 in ('{0}')", accountTbl);
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
       
            string errStr = "";
            // Each field defaults to accountTbl. The first config row in dt whose 字段名 matches sets
            // the table and alias, so a name configured for both tables takes whichever row dt
            // lists first.
            foreach (var item in fieldStruct)
            {
                bool bFind = false;
                item.TableName = accountTbl;
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["字段名"].ToString() == item.FieldName)
                    {
                        item.TableName = dr["表名"].ToString();
                        item.Alias = dr["别名"].ToString();
                        bFind = true;
                        break;
                    }
                }
                // Unmatched names are collected with leading commas, for example ",A,B". They keep
                // accountTbl with no alias, and the list is still returned with the error text.
                if (!bFind) errStr += "," + item.FieldName;
            }
            if (!string.IsNullOrWhiteSpace(errStr))
            {
                errMsg += "未在工单表字段配置表中配置字段:" + errStr;
            }

            return fieldStruct;
        }

        /// <summary>
        /// 得到多表别名查询的查询字段字符串
        /// </summary>
        /// <param name="fieldStruct"></param>
        /// <returns></returns>
        public static string GetMultiTableAliasQueryString(List<FieldSchema> fieldStruct)
        {
            string fieldStr = "";
            foreach (var item in fieldStruct)
            {
                // A field 开始时间 on table T with alias 开始 becomes ",T.开始时间 开始". The outer Trim drops
                // the leading comma, and an empty list gives "".
                fieldStr += string.Format(",{0}.{1} {2}", item.TableName, item.FieldName, item.Alias);
            }
            return fieldStr.Trim(',');
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubling single quotes keeps a value inside its '...' literal, so O'Brien becomes
            // O''Brien. A null value is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 校验排序字段：逗号分隔的字段名，每项可带 asc/desc
        /// </summary>
        /// <param name="sortFields"></param>
        /// <returns></returns>
        private static bool IsValidSortFields(string sortFields)
        {
            // Each comma-separated item must have one or two whitespace-separated tokens. The
            // first token may contain only letters, digits (which includes CJK characters), '_',
            // '.', '[' or ']', and an optional second token must be asc or desc. For example,
            // "任务编号 desc,T.开始时间" passes, while "a b c" or "a," fails.
            foreach (string part in sortFields.Split(','))
            {
                string[] tokens = part.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0 || tokens.Length > 2)
                    return false;
                if (!tokens[0].All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '[' || c == ']'))
                    return false;
                if (tokens.Length == 2 && !string.Equals(tokens[1], "asc", StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(tokens[1], "desc", StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 设备列表查询 case模块应用
        /// </summary>
        /// <param name="accountTable">账册表名</param>
        /// <param name="taskTable">任务表名</param>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        public string GetEquipTaskCondition(string accountTable, string taskTable, string userID, string checkState,
            string dateFrom, string dateTo, string endDateFrom, string endDateTo, string planType, string station, string area,
            string deviceID, string gisCode, string cureMan, string feedBackState, string taskInfo, string id = "", string typeValve = "",
            string pageType = "", string taskField = "")
        {
            // This errMsg is local, so errors from the ExistColumn lookups below are not reported
            // to the caller.
            string errMsg = "";
            string sqlCon = "";
            if (!string.IsNullOrWhiteSpace(checkState))
            {
                // A state list such as "0,1" becomes "审核状态 in ('0','1')".
                string[] checkStates = checkState.Split(',');
                sqlCon += string.Format(" and {0}.审核状态 in ({1}) ", taskTable, string.Join(",", checkStates.Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(id))
            {
                sqlCon += string.Format(" and {0}.ID = '{1}'", accountTable, EscapeSqlValue(id));
            }
            // Date bounds are compared as quoted literals and both ends are inclusive; each bound
            // is optional on its own.
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sqlCon += string.Format(" and {0}.开始时间<='{1}'", taskTable, EscapeSqlValue(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sqlCon += string.Format(" and {0}.开始时间>='{1}'", taskTable, EscapeSqlValue(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(endDateFrom))
            {
                sqlCon += string.Format(" and {0}.完成时间>='{1}'", taskTable, EscapeSqlValue(endDateFrom));
            }
            if (!string.IsNullOrWhiteSpace(endDateTo))
            {
                sqlCon += string.Format(" and {0}.完成时间<='{1}'", taskTable, EscapeSqlValue(endDateTo));
            }
            if (!string.IsNullOrWhiteSpace(planType))
            {
                sqlCon += string.Format(" and {0}.计划类型 = '{1}'", taskTable, EscapeSqlValue(planType));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                List<string> orConsList = new List<string>();
                // Each station is matched as a substring, and the matches are OR-ed together, so
                // "A,B" keeps rows whose 所属站点 contains either A or B.
                string[] stations = station.Split(',');
                foreach (var item in stations)
                {
                    orConsList.Add(" " + taskTable + ".所属站点 like '%" + EscapeSqlValue(item) + "%' ");
                }
                sqlCon += " and (" + string.Join(" or ", orConsList) + ")";
            }
            if (!string.IsNullOrWhiteSpace(area))
            {
                // "未分区" also matches an empty or NULL 区域名称, not only the literal value.
                if (area == "未分区")
                {
                    sqlCon += string.Format(" and ({0}.区域名称 ='' or {0}.区域名称 is null or {0}.区域名称 = '未分区')", accountTable);
                }
                else
                {
                    sqlCon += string.Format(" and {0}.区域名称='{1}'", accountTable, EscapeSqlValue(area));
                }
            }
            // deviceID takes precedence over gisCode, so at most one of the two conditions is
            // added.
            if (!string.IsNullOrEmpty(deviceID))
            {
                sqlCon += string.Format(" and {0}.ID = '{1}'", accountTable, EscapeSqlValue(deviceID));
            }
            else if (!string.IsNullOrWhiteSpace(gisCode))
            {
                sqlCon += string.Format(" and {0}.GIS编号='{1}'", accountTable, EscapeSqlValue(gisCode));
            }
            // "全部" disables this filter. Names are OR-ed inside one parenthesis, so "A,B" gives
            // "and (…任务养护人 like '%A%' or …任务养护人 like '%B%' )", closed by the ")" appended after
            // the loop.
            if (!string.IsNullOrWhiteSpace(cureMan) && cureMan != "全部")
            {
                //养护人员
                string[] cureMen = cureMan.Split(',');
                for (int i = 0; i < cureMen.Length; i++)
                {
                    if (i == 0)
                        sqlCon += string.Format(" and   ({0}.任务养护人   like '%{1}%' ", taskTable, EscapeSqlValue(cureMen[i]));
                    else
                        sqlCon += string.Format("  or   {0}.任务养护人   like '%{1}%' ", taskTable, EscapeSqlValue(cureMen[i]));
                }
                sqlCon += string.Format(")");
            }
            if (!string.IsNullOrWhiteSpace(feedBackState))
            {
                // "1" means the feedback ID is present and greater than zero; any other non-blank
                // value selects the opposite set.
                if (feedBackState == "1")
                {
                    sqlCon += " and (" + taskTable + ".反馈ID is not null and " + taskTable + ".反馈ID>0) ";
                }
                //未反馈
                else
                {
                    sqlCon += " and (" + taskTable + ".反馈ID is  null or " + taskTable + ".反馈ID<=0) ";
                }
            }
            // The keyword builds one parenthesised OR group. It always starts with 任务编号, then adds
            // each taskField name that exists on the task table, each fixed account column that
            // exists, and each pageType name that exists on the account table. Every ExistColumn
            // call is a separate schema lookup.
            if(!string.IsNullOrWhiteSpace(taskInfo))
            {
                // The keyword is trimmed and escaped once here, then reused in every LIKE below.
                taskInfo = EscapeSqlValue(taskInfo.Trim());
                sqlCon += string.Format(" and ({0}.任务编号 like '%{1}%' ", taskTable, taskInfo);
                string[] pageTypeList = (taskField ?? "").Split(',');
                foreach(var item in pageTypeList)
                {
                    // Names from taskField and pageType go into the SQL unquoted as column names,
                    // and only after ExistColumn confirms the column exists on that table.
                    if (DatabaseHelper.Instance.ExistColumn(taskTable, item, ref errMsg))
                    {
                        sqlCon += string.Format(" or {0}.{2} like '%{1}%'", taskTable, taskInfo, item);
                    }
                }

                if (DatabaseHelper.Instance.ExistColumn(accountTable, "位置", ref errMsg))
                {
                    sqlCon += string.Format(" or {0}.位置  like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "编号", ref errMsg))
                {
                    sqlCon += string.Format(" or {0}.编号 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "设备编号", ref errMsg))
                {
                    sqlCon += string.Format(" or {0}.设备编号 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "设备名称", ref errMsg))
                {
                    sqlCon += string.Format(" or {0}.设备名称 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "道路", ref errMsg))
                {
                    sqlCon += string.Format(" or {0}.道路 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户名称", ref errMsg))
                {
                    sqlCon += string.Format(" or {0}.用户名称 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户简称", ref errMsg))
                {
                    sqlCon += string.Format(" or {0}.用户简称 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用气地址", ref errMsg))
                {
                    sqlCon += string.Format(" or {0}.用气地址 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "供气合同号", ref errMsg))
                {
                    sqlCon += string.Format(" or {0}.供气合同号 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户类别", ref errMsg))
                {
                    sqlCon += string.Format(" or {0}.用户类别 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户类型", ref errMsg))
                {
                    sqlCon += string.Format(" or {0}.用户类型 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用气性质", ref errMsg))
                {
                    sqlCon += string.Format(" or {0}.用气性质 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "表钢号", ref errMsg))
                {
                    sqlCon += string.Format(" or {0}.表钢号 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "所属服务区", ref errMsg))
                {
                    sqlCon += string.Format(" or {0}.所属服务区 like '%{1}%'", accountTable, taskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "GIS编号", ref errMsg))
                {
                    sqlCon += string.Format(" or {0}.GIS编号 like '%{1}%'", accountTable, taskInfo);
                }

                pageTypeList = (pageType ?? "").Split(',');
                foreach(var item in pageTypeList)
                {
                    if (DatabaseHelper.Instance.ExistColumn(accountTable, item, ref errMsg))
                    {
                        sqlCon += string.Format(" or {0}.{2} like '%{1}%'", accountTable, taskInfo, item);
                    }
                }
                sqlCon += ")";
            }
           
            // typeValve is applied only when the account table has the 类别阀门 column.
            if (DatabaseHelper.Instance.ExistColumn(accountTable, "类别阀门", ref errMsg) && !string.IsNullOrWhiteSpace(typeValve))
            {
                sqlCon += string.Format(" and {0}.类别阀门 like '%{1}%'", accountTable, EscapeSqlValue(typeValve));
            }
            if (!string.IsNullOrEmpty(userID))
            {
                //从数据字典中获取配置项，养护台账是否忽略站点
                if (CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("养护台账忽略站点") != "1")
                {
                    List<string> lsStation = WorkFlowManageOper.GetStation(userID, "", "").getMe;

                    List<string> lsIgnoreStation = new List<string>();
                    lsIgnoreStation.Add(accountTable + ".所属站点 = ''");
                    lsIgnoreStation.Add(accountTable + ".所属站点 is null");
                    // If GetStation returns null, only rows with an empty or NULL station pass
                    // this filter.
                    if (lsStation != null)
                    {
                        foreach (string strStation in lsStation)
                        {
                            lsIgnoreStation.Add(accountTable + ".所属站点 like '%" + EscapeSqlValue(strStation) + "%'");

                        }

                    }

                    sqlCon += "and (" + string.Join(" or ", lsIgnoreStation) + ")";
                }
            }

            return sqlCon;
        }


        /// <summary>
        /// Returns SQL that lists each 任务编号 with its linked event text, joining the event table and
        /// the link table on 事件编号. The query is built only after a config row for bizType is found;
        /// otherwise it returns an empty string with code 1000. A blank bizType returns an empty
        /// string with code 0000.
        /// </summary>
        public string GetHiddenEvenSql(string bizType,out string statusCode,out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<HiddenDangerEventModel> res = new List<HiddenDangerEventModel>();

            string orignalTableName;
           
            if (!string.IsNullOrWhiteSpace(bizType))
            {
                string sql = string.Format("select TOP 1 设备任务表 from [设备养护配置表]  where 业务名称='{0}'", EscapeSqlValue(bizType));
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dt == null || dt.Rows.Count == 0 || errMsg != "")
                {
                    statusCode = "1000";
                    return string.Empty;
                }
                orignalTableName = dt.Rows[0]["设备任务表"].ToString();
            }
            string sqlHidden = string.Empty;
            if (!string.IsNullOrWhiteSpace(bizType))
            {
                // 隐患内容 joins four event columns with '---'. With + concatenation under default SQL
                // Server settings, a NULL in any one of them makes that row's 隐患内容 NULL.
                sqlHidden = string.Format(@"select t2.任务编号,t1.事件内容+'---'+t1.事件类型+'---'+t1.事发地址+'---'+t1.事件描述 as 隐患内容 from dbo.事件隐患上报表 t1,dbo.工单事件工单关联表 t2 
                        where t1.事件编号 = t2.事件编号 ");
            }
            return sqlHidden;
        }
       

    }
}
