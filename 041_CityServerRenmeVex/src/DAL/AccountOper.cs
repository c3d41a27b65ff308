/*
 * Builds SQL for ledger records and fault ledger reports, then returns paged rows or exports the
 * result to Excel. The ledger methods first read one row from 工单台账模型配置表 through
 * GetAccountConfigInfo. That row's table name, search field list and display field list shape
 * every later query. The fault methods instead load a view template from 报表视图配置表 and ordered
 * clause templates from 报表视图子句配置表, then fill the template's {0}–{4} slots. Both paths limit rows
 * to the caller's stations from WorkFlowManageOper.GetStation, unless that list contains 站点_设施科普查.
 * Text inputs go through SqlText before they are spliced into quoted literals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;
using CitySupport;
using ExportOper = Robot.ExportOper;
using Robot;
using TelnoDex;

namespace CityServer.RenmeVex.DAL
{
    /// <summary>
    /// Has no fields, so each call depends only on its arguments, the configuration tables and the
    /// shared DatabaseHelper.Instance.
    /// </summary>
    public class AccountOper
    {
        /// <summary>
        /// 获取台账分页列表
        /// </summary>
        /// <param name="faultState">故障状态“开”：设施故障；“关”：未发现故障或故障已处理</param>
        public List<AccountModel> GetAccountPageList(string type, string dateFrom, string dateTo, int pageSize, int pageIndex, string sortFields, string direction,
            string accountName, string info, string sqlWhere, string userId, string faultState, string procesState, out int totalNum, out string statusCode, out string errMsg)
        {
            // "0000" is the success code. The error paths below overwrite it with "4001" (no
            // config) or "3001" (query failed).
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<AccountModel> list = new List<AccountModel>();
            // Doubles single quotes so each value can sit inside a '...' literal in the SQL built
            // below. accountName is escaped later, inside GetAccountConfigInfo.
            dateFrom = SqlText(dateFrom);
            dateTo = SqlText(dateTo);
            info = SqlText(info);
            type = SqlText(type);
            procesState = SqlText(procesState);
            // On failure this sets statusCode to "4001" and fills errMsg, and those values are
            // what the caller gets back with the empty list.
            var accountConfigList = GetAccountConfigInfo(accountName, out statusCode, out errMsg);
            if (accountConfigList == null)
            {
                return list;
            }
            // The lookup uses top 1, so the list never holds more than this one element.
            var accountConfigInfo = accountConfigList[0];
            // The base filter drops soft-deleted rows (是否删除 = 1) and rows with no 检查时间. Every
            // later condition is appended with "and".
            string sql = string.Format(@"select * from {0} where (是否删除 <>1 or 是否删除 is null) and (检查时间 is NOT NULL and 检查时间 <> '') ", accountConfigInfo.TableName);
            // Adds the 录入时间 column to the ledger table when it is missing. Any exception is
            // swallowed, so the listing still runs if the schema change fails.
            if (!DatabaseHelper.Instance.ExistColumn(accountConfigInfo.TableName, "录入时间", ref errMsg))
            {
                try
                {
                    DatabaseHelper.Instance.InsertColumn(new string[] { accountConfigInfo.TableName }, new string[] { "录入时间" },
                                            new string[] { "datetime" }, ref errMsg);
                }
                catch (Exception)
                {
                }

            }
            // 所属站点 must exist because the station filter below matches against it. Failures are
            // swallowed here as well.
            if (!DatabaseHelper.Instance.ExistColumn(accountConfigInfo.TableName, "所属站点", ref errMsg))
            {
                try
                {
                    DatabaseHelper.Instance.InsertColumn(new string[] { accountConfigInfo.TableName }, new string[] { "所属站点" },
                                            new string[] { "varchar(1000)" }, ref errMsg);
                }
                catch (Exception)
                {
                }
            }
            // The date range applies only when both ends are given. dateFrom is inclusive and
            // dateTo is exclusive, so passing the day after the last wanted day covers that whole
            // day.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql += string.Format(" and 检查时间 >= '{0}' and 检查时间 < '{1}'", dateFrom, dateTo);
            }
            // Trimming the outer commas turns ",A,B," into A and B. That produces " and (A like
            // '%x%' or B like '%x%')". With an empty info the pattern is '%%', which matches any
            // non-null value.
            if (!string.IsNullOrWhiteSpace(accountConfigInfo.SearchFieldGroup))
            {
                string[] searchFieldList = accountConfigInfo.SearchFieldGroup.Trim(',').Split(',');
                if (searchFieldList.Length > 0)
                {
                    sql += " and (";
                    for (int i = 0; i < searchFieldList.Length; i++)
                    {
                        sql += $"{searchFieldList[i]} like '%{info}%'";
                        if (i == searchFieldList.Length - 1)
                            sql += ")";
                        else
                            sql += " or ";

                    }
                }

            }
            // sqlWhere is appended as raw SQL. Leading spaces are trimmed first, so a clause that
            // already starts with "and" is not given a second one.
            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                sqlWhere = sqlWhere.TrimStart(' ');
                if (sqlWhere.StartsWith("and"))
                {
                    sql += string.Format(" {0} ", sqlWhere);
                }
                else
                {
                    sql += string.Format(" and {0} ", sqlWhere);
                }
            }
            // A comma-separated type becomes an OR of equality tests. For example, "阀门,排气阀" gives
            // " and ( GIS图层 = '阀门' or  GIS图层 = '排气阀')".
            if (!string.IsNullOrWhiteSpace(type))
            {
                if (type.Contains(','))
                {
                    var list2 = new List<string>();
                    for (int i = 0; i < type.Split(',').Length; i++)
                    {
                        list2.Add(@" GIS图层 = '" + type.Split(',')[i] + "'");
                    }
                    sql = sql + " and (" + string.Join(" or ", list2.ToArray()) + ")";
                }
                else
                {
                    sql = sql + " and GIS图层 = '" + type + "'";
                }

            }
            // Only the exact value "开" keeps faulty rows. "关" keeps every other state, including
            // NULL. Any other faultState adds no fault filter.
            if (faultState == "开")
            {
                sql = sql + " and 故障状态 = '" + faultState + "'";
            }

            if (faultState == "关")
            {
                sql += " and (故障状态 <> '开' or 故障状态 is null)";
            }
            if (!string.IsNullOrWhiteSpace(procesState))
            {
                sql = sql + " and 处理程度 = '" + procesState + "'";
            }
            // Station filtering runs only for a known user. 所属站点 is matched either as a ",S,"
            // substring of a comma-wrapped list or as an exact single value.
            if (!string.IsNullOrWhiteSpace(userId))
            {
                var info3 = WorkFlowManageOper.GetStation(userId, "", "");
                List<string> list2 = info3.getMe;
                // A null station list, or one containing 站点_设施科普查, leaves the query unrestricted
                // by station.
                if (list2 != null && !list2.Contains("站点_设施科普查"))
                {
                    var list3 = new List<string>();
                    foreach (var item in list2)
                    {
                        list3.Add(" (所属站点 like '%," + SqlText(item) + ",%' or 所属站点='" + SqlText(item) + "') ");
                    }
                    // An empty station list adds nothing, so the user then sees every row the
                    // other filters allow.
                    if (list3.Count > 0)
                    {
                        sql = sql + " and (" + string.Join(" or ", list3) + ")";
                    }
                }
            }

            // The count is taken before paging is applied, so totalNum is the total number of
            // matches, not the size of the page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            // Paging needs a positive size, a positive index and a sort field. If any is missing,
            // every matching row is returned.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // For example, pageSize 20 and pageIndex 3 give StartIndex 41 and EndIndex 61.
                // GetPagedQuerySql2 decides how these bounds are applied.
                var StartIndex = pageSize * (pageIndex - 1) + 1;
                var EndIndex = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, StartIndex, EndIndex, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // A non-empty errMsg counts as failure even when a table came back. That includes any
            // message left by the column checks above.
            if (dt == null || errMsg != "")
            {
                statusCode = "3001";
                errMsg = errMsg + errMsg;
                return list;
            }
            // Reads the 形态 (type) of each display field so the loop below knows which values to
            // format as times.
            string getFieldSql = string.Format(@"select 字段名,别名,形态 from 工单表字段配置表 where 表名 = '{0}'", accountConfigInfo.TableName);
            if (accountConfigInfo.WebShowFieldGroup.Trim(',').Split(',').Length > 0)
            {
                getFieldSql += string.Format(" and 字段名 in ({0})", string.Join(",", accountConfigInfo.WebShowFieldGroup.Trim(',').Split(',').Select(a => string.Format(@"'{0}'", a))));
            }
            // Loaded once and reused for every data row, rather than queried again for each row.
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(getFieldSql);
            foreach (DataRow dr in dt.Rows)
            {
                AccountModel datum = new AccountModel
                {
                    ID = DBTool.ToInt(dr["ID"])
                };
                string gisType = DBTool.ToString(dr["GIS图层"]);
                // WebRow entries follow the order of WebShowFieldGroup, one entry per configured
                // field, for every row.
                for (int i = 0; i < accountConfigInfo.WebShowFieldGroup.Trim(',').Split(',').Length; i++)
                {
                    string fieldName = accountConfigInfo.WebShowFieldGroup.Trim(',').Split(',')[i];
                    // Each display field needs a matching row in 工单表字段配置表 for this table;
                    // otherwise drs[0] throws.
                    DataRow[] drs = dt1.Select("字段名='" + fieldName + "'");
                    DataRow fieldDr = drs[0];
                    TableColumn column = new TableColumn
                    {
                        FieldName = fieldDr["字段名"].ToString(),
                    };
                    // A 形态 containing 时间 or 日期 marks a date/time field. Such values are normalised
                    // to yyyy-MM-dd HH:mm:ss.
                    if (fieldDr["形态"].ToString().Contains("时间") || fieldDr["形态"].ToString().Contains("日期"))
                    {
                        string showTimeStr = "";
                        try
                        {
                            // If the value cannot be converted (for example DBNull or free text),
                            // the raw string is shown instead.
                            showTimeStr = Convert.ToDateTime(dr[fieldName]).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        catch
                        {
                            showTimeStr = DBTool.ToString(dr[fieldName]);
                        }

                        // The 1900-01-01 00:00:00 placeholder is blanked. Any midnight time is
                        // then removed, leaving only the date followed by a trailing space.
                        showTimeStr = showTimeStr == "1900-01-01 00:00:00" ? "" : showTimeStr;
                        showTimeStr = showTimeStr.Contains("00:00:00") ? showTimeStr.Replace("00:00:00", "") : showTimeStr;
                        column.FieldValue = showTimeStr;
                    }
                    else
                    {
                        // Some GIS layers store the shared display fields under their own column
                        // names: 阀门口径 comes from 口径 and 设施编号 from 消防栓编号. ExportAccountList applies
                        // the same mapping in its column lists.
                        if (gisType == "市政消防栓")
                        {

                            if (column.FieldName == "阀门口径")
                            {
                                column.FieldValue = DBTool.ToString(dr["口径"]);
                            }
                            else if (column.FieldName == "设施编号")
                            {
                                column.FieldValue = DBTool.ToString(dr["消防栓编号"]);
                            }
                            else
                            {
                                column.FieldValue = DBTool.ToString(dr[fieldName]);
                            }
                        }
                        else if (gisType == "排气阀")
                        {
                            if (column.FieldName == "设施编号")
                            {
                                column.FieldValue = DBTool.ToString(dr["排气阀编号"]);
                            }
                            else
                            {
                                column.FieldValue = DBTool.ToString(dr[fieldName]);
                            }
                        }
                        else if (gisType == "泄水阀")
                        {
                            if (column.FieldName == "设施编号")
                            {
                                column.FieldValue = DBTool.ToString(dr["闸门编号"]);
                            }
                            else
                            {
                                column.FieldValue = DBTool.ToString(dr[fieldName]);
                            }
                        }
                        else
                        {
                            column.FieldValue = DBTool.ToString(dr[fieldName]);

                        }
                    }

                    datum.WebRow.Add(column);
                }

                list.Add(datum);
            }
            return list;
        }

        /// <summary>
        /// 获取台账配置信息
        /// </summary>
        public List<AccountConfig> GetAccountConfigInfo(string accountName, out string statusCode, out string errMsg)
        {
            // Returns null rather than an empty list when the ledger is not found. The callers
            // test for null before using element 0.
            statusCode = "0000";
            errMsg = "";
            List<AccountConfig> list = new List<AccountConfig>();
            // top 1 means that if several rows share a ledger name, only one is used, with no
            // guaranteed order.
            string sql = @"select top 1 * from 工单台账模型配置表 where 台账名称 = '" + SqlText(accountName) + "'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || dt.Rows.Count < 1)
            {
                statusCode = "4001";
                errMsg = "EX4001：未查询到台账配置信息";
                return null;
            }
            AccountConfig info = new AccountConfig();
            // The DBTool conversions map each column of the config row onto the matching
            // AccountConfig property.
            info.ID = DBTool.ToInt(dt.Rows[0]["ID"]);
            info.BizName = DBTool.ToString(dt.Rows[0]["业务类型"]);
            info.AccountName = DBTool.ToString(dt.Rows[0]["台账名称"]);
            info.TableName = DBTool.ToString(dt.Rows[0]["台账表名"]);
            info.FieldGroup = DBTool.ToString(dt.Rows[0]["台账字段集"]);
            info.AddFieldGroup = DBTool.ToString(dt.Rows[0]["台账添加字段集"]);
            info.EditFieldGroup = DBTool.ToString(dt.Rows[0]["台账编辑字段集"]);
            info.SearchFieldGroup = DBTool.ToString(dt.Rows[0]["检索字段集"]);
            info.WebShowFieldGroup = DBTool.ToString(dt.Rows[0]["前端显示字段集"]);
            info.MobileShowFieldGroup = DBTool.ToString(dt.Rows[0]["手持显示字段集"]);
            info.InterfaceName = DBTool.ToString(dt.Rows[0]["接口配置"]);
            info.Order = DBTool.ToInt(dt.Rows[0]["顺序"]);

            // Collects the display alias (别名) of each search field so the caller can show readable
            // names for them.
            sql = @"select 别名 from 工单表字段配置表 where 表名 = '" + info.TableName + "' ";
            var searchFieldList = info.SearchFieldGroup.Trim(',').Split(',');
            if (searchFieldList.Length > 0)
            {
                sql += " and 字段名 in (";
                // Builds a quoted list such as 'A','B', with a trailing comma that the Trim below
                // removes.
                for (int i = 0; i < searchFieldList.Length; i++)
                {
                    sql = sql + "'" + searchFieldList[i] + "'" + ",";
                }
                // Trim(',') affects only the ends of the whole statement, and only the end carries
                // a comma, giving "in ('A','B')".
                sql = sql.Trim(',');
                sql += ")";
                DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (dt1 != null)
                {
                    foreach (DataRow dr in dt1.Rows)
                    {
                        // No order by is used, so the aliases come in the query's result order,
                        // not necessarily the order of SearchFieldGroup.
                        info.SearchFieldGroupBM += DBTool.ToString(dr["别名"]) + ",";
                    }

                    info.SearchFieldGroupBM = info.SearchFieldGroupBM.Trim(',');
                }
            }

            list.Add(info);
            return list;
        }
        /// <summary>
        /// 导出台账
        /// </summary>
        /// <param name="faultState">故障状态“开”：设施故障；“关”：未发现故障或故障已处理</param>
        public List<string> ExportAccountList(string type, string accountName, string info, string dateFrom, string dateTo, string IDArrs, string sqlWhere, string faultState, string procesState, out string statusCode, out string errMsg)
        {
            // Returns a one-element list holding the string from Export2Excel. On failure it
            // returns an empty list.
            statusCode = "0000";
            errMsg = "";
            var list = new List<string>();
            // SqlText doubles quotes in these values. IDArrs is not escaped because it is bound as
            // parameters further down.
            info = SqlText(info);
            dateFrom = SqlText(dateFrom);
            dateTo = SqlText(dateTo);
            procesState = SqlText(procesState);
            var accountInfoList = GetAccountConfigInfo(accountName, out statusCode, out errMsg);
            if (accountInfoList == null)
            {
                return list;
            }
            var accountInfo = accountInfoList[0];
            // Display fields become "field as alias" pairs, so the exported sheet gets readable
            // column headers.
            string[] filedGroup = accountInfo.WebShowFieldGroup.Trim(',').Split(',');
            string fileds = "";

            List<FieldSchema> list1 = ToolMethod.GetFieldSchemaByTableName(accountInfo.TableName, "");
            // The outer loop keeps the configured field order. Fields with no schema entry are
            // left out of the select list.
            for (int i = 0; i < filedGroup.Length; i++)
            {
                for (int j = 0; j < list1.Count; j++)
                {
                    if (filedGroup[i] == list1[j].FieldName)
                    {
                        fileds = fileds + "," + filedGroup[i] + " as " + list1[j].Alias;
                    }
                }
            }
            fileds = fileds.Trim(',');
            // With no display configuration, all four queries select "*".
            string fileds1 = string.IsNullOrWhiteSpace(accountInfo.WebShowFieldGroup) ? "*" : fileds;
            string sql = @"select " + fileds1 + @" from " + accountInfo.TableName + @"  where (是否删除 <>1 or 是否删除 is null)
                                and (检查时间 is NOT NULL and 检查时间 <> '')";
            // Four select lists share one set of filters but differ in their source columns. sql
            // covers 阀门/减压阀, sql1 市政消防栓, sql2 排气阀 and sql3 泄水阀. Because the aliases are the same,
            // the union all below lines up by column.
            string fileds2 = string.IsNullOrWhiteSpace(accountInfo.WebShowFieldGroup) ? "*" : fileds.Replace("阀门口径 as", "口径 as ").Replace("设施编号 as", "消防栓编号 as");
            string fileds3 = string.IsNullOrWhiteSpace(accountInfo.WebShowFieldGroup) ? "*" : fileds.Replace("设施编号 as", "排气阀编号 as");
            string fileds4 = string.IsNullOrWhiteSpace(accountInfo.WebShowFieldGroup) ? "*" : fileds.Replace("设施编号 as", "闸门编号 as");

            //排气阀使用“排气阀编号” 消防栓“"消防栓编号””

            string sql1 = @"select " + fileds2 + @" from " + accountInfo.TableName + @"  where (是否删除 <>1 or 是否删除 is null)
                                and (检查时间 is NOT NULL and 检查时间 <> '')";
            string sql2 = @"select " + fileds3 + @" from " + accountInfo.TableName + @"  where (是否删除 <>1 or 是否删除 is null)
                                and (检查时间 is NOT NULL and 检查时间 <> '')";
            string sql3 = @"select " + fileds4 + @" from " + accountInfo.TableName + @"  where (是否删除 <>1 or 是否删除 is null)
                                and (检查时间 is NOT NULL and 检查时间 <> '')";
            // The search condition is added identically to all four queries so their filters stay
            // the same.
            if (!string.IsNullOrWhiteSpace(accountInfo.SearchFieldGroup.Trim(',')))
            {
                string[] serachFieldGroup = accountInfo.SearchFieldGroup.Trim(',').Split(',');
                sql += " and (";
                sql1 += " and (";
                sql2 += " and (";
                sql3 += " and (";
                for (int i = 0; i < serachFieldGroup.Length; i++)
                {
                    sql += string.Format("{0} like '%{1}%'", serachFieldGroup[i], info);
                    sql1 += string.Format("{0} like '%{1}%'", serachFieldGroup[i], info);
                    sql2 += string.Format("{0} like '%{1}%'", serachFieldGroup[i], info);
                    sql3 += string.Format("{0} like '%{1}%'", serachFieldGroup[i], info);
                    if (i == serachFieldGroup.Length - 1)
                    {
                        sql += ")";
                        sql1 += ")";
                        sql2 += ")";
                        sql3 += ")";
                    }
                    else
                    {
                        sql += " or ";
                        sql1 += " or ";
                        sql2 += " or ";
                        sql3 += " or ";
                    }
                }
            }
            // The fault-state rules match GetAccountPageList: "开" keeps only faulty rows, and "关"
            // keeps non-faulty and NULL states.
            if (faultState == "开")
            {
                sql = sql + " and 故障状态 = '" + faultState + "'";
                sql1 = sql1 + " and 故障状态 = '" + faultState + "'";
                sql2 = sql2 + " and 故障状态 = '" + faultState + "'";
                sql3 = sql3 + " and 故障状态 = '" + faultState + "'";
            }

            if (faultState == "关")
            {
                sql += " and (故障状态 <> '开' or 故障状态 is null)";
                sql1 += " and (故障状态 <> '开' or 故障状态 is null)";
                sql2 += " and (故障状态 <> '开' or 故障状态 is null)";
                sql3 += " and (故障状态 <> '开' or 故障状态 is null)";
            }
            if (!string.IsNullOrWhiteSpace(procesState))
            {
                sql = sql + " and 处理程度 = '" + procesState + "'";
                sql1 = sql1 + " and 处理程度 = '" + procesState + "'";
                sql2 = sql2 + " and 处理程度 = '" + procesState + "'";
                sql3 = sql3 + " and 处理程度 = '" + procesState + "'";
            }
            // Either end of the date range works on its own here. Unlike GetAccountPageList,
            // dateTo is inclusive (<=).
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql = sql + @"and 检查时间 >= '" + dateFrom + "'";
                sql1 = sql1 + @"and 检查时间 >= '" + dateFrom + "'";
                sql2 = sql2 + @"and 检查时间 >= '" + dateFrom + "'";
                sql3 = sql3 + @"and 检查时间 >= '" + dateFrom + "'";
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql = sql + @"and 检查时间 <= '" + dateTo + "'";
                sql1 = sql1 + @"and 检查时间 <= '" + dateTo + "'";
                sql2 = sql2 + @"and 检查时间 <= '" + dateTo + "'";
                sql3 = sql3 + @"and 检查时间 <= '" + dateTo + "'";
            }
            // Each ID becomes its own parameter. For example, "5, 7" gives " and ID
            // in(@IDArr_0,@IDArr_1)" with the values "5" and "7".
            List<DbParam> pm = new List<DbParam>();
            if (!string.IsNullOrWhiteSpace(IDArrs))
            {
                string[] ids = IDArrs.Split(',');
                List<string> idParams = new List<string>();
                for (int i = 0; i < ids.Length; i++)
                {
                    pm.Add(DbParam.New($"IDArr_{i}", ids[i].Trim()));
                    idParams.Add($"@IDArr_{i}");
                }
                string idIn = " and ID in(" + string.Join(",", idParams) + ")";
                sql = sql + idIn;
                sql1 = sql1 + idIn;
                sql2 = sql2 + idIn;
                sql3 = sql3 + idIn;
            }
            // sqlWhere is appended verbatim with no "and" added, so the caller must supply its own
            // leading connector and spacing.
            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                sql += string.Format("{0}", sqlWhere);
                sql1 += string.Format("{0}", sqlWhere);
                sql2 += string.Format("{0}", sqlWhere);
                sql3 += string.Format("{0}", sqlWhere);
            }
            // A single known type chooses the query variant that matches that layer. The chained
            // assignment copies the filtered variant into sql, which is the statement that
            // actually runs.
            if (!string.IsNullOrWhiteSpace(type))
            {
                if (type == "阀门")
                    sql = sql + " and GIS图层 = '" + type + "'";
                if (type == "减压阀")
                    sql = sql + " and GIS图层 = '" + type + "'";
                if (type == "市政消防栓")
                    sql = sql1 = sql1 + " and GIS图层 = '" + type + "'";
                if (type == "排气阀")
                    sql = sql2 = sql2 + " and GIS图层 = '" + type + "'";
                if (type == "泄水阀")
                    sql = sql3 = sql3 + " and GIS图层 = '" + type + "'";
                // A comma-separated type does not read its listed values. It always exports
                // 阀门/减压阀, 排气阀 and 泄水阀 rows, and leaves out 市政消防栓.
                if (type.Contains(','))
                {
                    sql = sql + " and (GIS图层 = '减压阀' or GIS图层 = '阀门')";
                    sql2 = sql2 + " and GIS图层 = '排气阀'";
                    sql3 = sql3 + " and GIS图层 = '泄水阀'";
                    sql = sql + " union all " + sql2 + " union all " + sql3;
                }
            }
            else
            {
                // With no type, each variant is limited to its own layers and all four are unioned
                // into one result.
                sql = sql + " and (GIS图层 = '减压阀' or GIS图层 = '阀门')";
                sql1 = sql1 + " and GIS图层 = '市政消防栓'";
                sql2 = sql2 + " and GIS图层 = '排气阀'";
                sql3 = sql3 + " and GIS图层 = '泄水阀'";
                sql = sql + " union all " + sql1 + " union all " + sql2 + " union all " + sql3;
            }
            // Wrapping the union in a derived table lets a single order by 检查时间 sort across all
            // parts.
            var sql4 = "select * from (" + sql + ") T" + " order by 检查时间";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql4, out errMsg, pm);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                return list;
            }
            // The sheet is named after the ledger. statusCode and errMsg now report the export
            // step, not the query.
            var url = ExportOper.Export2Excel(dt, accountInfo.AccountName + "台账列表", out statusCode, out errMsg);
            list.Add(url);
            return list;
        }

        public Results<FaultAccountModel> GetFaultAccountPageList(string schemeName, string userid, string orderWhere, string dateFrom, string dateTo, string info, string type, int pageSize, int pageIndex, string caseStatus)
        {
            // Status is returned inside result.say, not through out parameters.
            string statusCode = "0000";
            string errMsg = "";
            Results<FaultAccountModel> result = new Results<FaultAccountModel>();
            schemeName = SqlText(schemeName);
            dateFrom = SqlText(dateFrom);
            dateTo = SqlText(dateTo);
            info = SqlText(info);
            type = SqlText(type);
            caseStatus = SqlText(caseStatus);

            // The view template for 视图名 'T' holds the {0}–{4} slots that string.Format fills
            // further down.
            var sql = $"select 表达式 from 报表视图配置表 where 方案名='{schemeName}' and 视图名= 'T'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // A missing scheme row throws here, because Rows[0] is read without a count check.
            string schemeStr = DBTool.ToString(dt.Rows[0]["表达式"]);

            // The order by 子句名 gives each clause a fixed position: 0 dateFrom, 1 dateTo, 2 type, 3
            // info, 4 caseStatus.
            sql = $@"select 表达式 from 报表视图子句配置表 where 方案名= '{schemeName}' order by 子句名";
            DataTable dt1 =
                DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // 查询数据库 names the database to query. An empty value means the default
            // DatabaseHelper.Instance is used.
            string schemeSql = $"select 查询数据库 from dbo.报表方案配置表 where 方案名 = '{schemeName}'";
            string dbname = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(schemeSql));
            var connectstring = ConnectionStringManager.GetConnString(dbname);
            string schemeWhere = string.Empty;
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                // Replaces the quoted '{value}' placeholder, quotes included, with the escaped
                // date. At least two clause rows must exist whenever a date is given.
                schemeWhere = DBTool.ToString(dt1.Rows[0]["表达式"]).Replace("'{value}'", $"'{dateFrom}'");
            }
            string schemeWhere1 = string.Empty;
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                schemeWhere1 = DBTool.ToString(dt1.Rows[1]["表达式"]).Replace("'{value}'", $"'{dateTo}'");
            }
            string schemeWhere2 = string.Empty;
            if (!string.IsNullOrWhiteSpace(type) && dt1.Rows.Count >= 3)
            {
                // Every "and" is stripped from the clause so its copies can be joined with or. For
                // example, " and x = '{value}'" with "A,B" gives " and ( x = 'A' or  x = 'B') ".
                string[] wheres = type.Split(',');
                List<string> temWhere = new List<string>();
                for (int i = 0; i < wheres.Length; i++)
                {
                    string temStr = DBTool.ToString(dt1.Rows[2]["表达式"]).Replace("and", "");
                    temWhere.Add(temStr.Replace("'{value}'", $"'{wheres[i]}'"));
                }

                schemeWhere2 = " and (" + string.Join(" or ", temWhere.ToArray()) + ") ";
            }
            string schemeWhere3 = string.Empty;
            if (!string.IsNullOrWhiteSpace(info) && dt1.Rows.Count >= 4)
            {
                // This clause template must contain the exact text '%{value}%' for info to be
                // inserted.
                schemeWhere3 = DBTool.ToString(dt1.Rows[3]["表达式"]).Replace("'%{value}%'", $"'%{info}%'");
            }
            //根据处理进度进行查询
            string schemeWhere4 = string.Empty;
            if (!string.IsNullOrWhiteSpace(caseStatus) && dt1.Rows.Count >= 5)
            {
                // Here the bare {value} is replaced, so the template supplies its own quotes
                // around caseStatus.
                schemeWhere4 = DBTool.ToString(dt1.Rows[4]["表达式"]).Replace("{value}", $"{caseStatus}");
            }
            // Under string.Format rules, any literal braces in the template must be doubled, or
            // the call throws a FormatException.
            schemeStr = string.Format(schemeStr, schemeWhere, schemeWhere1, schemeWhere2, schemeWhere3, schemeWhere4);

            //------------------权限控制--------------
            var list = new List<string>();
            if (!string.IsNullOrWhiteSpace(userid))
            {
                list = WorkFlowManageOper.GetStation(userid, "", "").getMe;
                if (list != null && list.Contains("站点_设施科普查"))
                {
                    list = new List<string>();
                }

            }
            // The station condition is appended after the filled template, so the template has to
            // end in a where context and expose an eve alias with 上报站点.
            if (list.Count > 0)
            {
                List<string> where = new List<string>();
                for (int i = 0; i < list.Count; i++)
                {
                    where.Add(" eve.上报站点 like '%," + list[i] + ",%'");
                }
                schemeStr = schemeStr + " and (" + string.Join(" or ", where.ToArray()) + ")";
            }

            //-------------------------------------------
            if (!string.IsNullOrWhiteSpace(orderWhere))
            {
                // orderWhere is raw SQL applied to the derived table s, for example "order by 上报时间
                // desc".
                schemeStr = $"select * from ({schemeStr})s " + orderWhere;
            }
            // A configured database name sends the query through a separate helper built from that
            // database's connection string.
            if (!string.IsNullOrWhiteSpace(dbname))
            {
                DatabaseHelper helper = new DatabaseHelper(connectstring);
                dt = helper.ExecuteDataTable(schemeStr, ref errMsg);
            }
            else
            {
                dt = DatabaseHelper.Instance.ExecuteDataTable(schemeStr, ref errMsg);
            }
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.say.statusCode = "-0001";
                result.say.errMsg = errMsg;
                return result;
            }
            // The total counts all rows, because paging happens in memory after the full result is
            // loaded.
            result.totalRcdNum = dt.Rows.Count;
            DataRow[] drs = dt.Select();
            if (pageIndex > 0 && pageSize > 0)
            {
                List<DataRow> dataRows = new List<DataRow>();
                // For example, pageSize 10, pageIndex 3 and 25 rows give indexes 20–24. An index
                // past the end yields an empty page.
                int end = pageIndex * pageSize > result.totalRcdNum ? result.totalRcdNum : pageIndex * pageSize;
                for (int i = (pageIndex - 1) * pageSize; i < end; i++)
                {
                    dataRows.Add(dt.Rows[i]);
                }
                drs = dataRows.ToArray();
            }

            foreach (DataRow drRow in drs)
            {
                FaultAccountModel model = new FaultAccountModel();
                // Each model carries its own copy of the column names, with values converted to
                // strings in the same column order.
                foreach (DataColumn col in drRow.Table.Columns)
                {
                    model.columnNames.Add(col.ColumnName);
                }
                foreach (var item in drRow.ItemArray)
                {
                    model.values.Add(DBTool.ToString(item));
                }
                result.getMe.Add(model);
            }
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 获取故障台账设施大类
        /// </summary>
        public Results<string> GetFaultAccountTypeList(string schemeName)
        {
            string statusCode = "0000";
            string errMsg = "";
            List<DbParam> pm = new List<DbParam>();
            Results<string> result = new Results<string>();

            // The scheme name is bound as a parameter here. The follow-up 查询数据库 lookup splices it
            // after SqlText instead.
            var sql = @"select 表达式 from 报表视图配置表 where 方案名=@schemeName and 视图名='T'";
            pm.Add(DbParam.New("schemeName", schemeName));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, pm);
            string schemeWhere = $"select 查询数据库 from dbo.报表方案配置表 where 方案名 = '{SqlText(schemeName)}'";
            string dbname = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(schemeWhere));
            var connectstring = ConnectionStringManager.GetConnString(dbname);
            // Blanking all five slots runs the template unfiltered. Grouping then returns each
            // distinct 设施类别, which the template must therefore expose.
            string schemeStr = DBTool.ToString(dt.Rows[0]["表达式"])
                .Replace("{0}", "")
                .Replace("{1}", "")
                .Replace("{2}", "")
                .Replace("{3}", "")
                .Replace("{4}", "");
            schemeStr = $"select t.设施类别 from ({schemeStr})  t group by t.设施类别";
            if (!string.IsNullOrWhiteSpace(dbname))
            {
                DatabaseHelper helper = new DatabaseHelper(connectstring);
                // This call uses the overload that also takes dbname and reports errors through
                // out.
                dt = helper.ExecuteDataTable(schemeStr, dbname, out errMsg);
            }
            else
            {
                dt = DatabaseHelper.Instance.ExecuteDataTable(schemeStr, ref errMsg);
            }
            
       
            // A non-empty errMsg from either query path returns "-0001" with no categories.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.say.statusCode = "-0001";
                result.say.errMsg = errMsg;
                return result;
            }
            foreach (DataRow drRow in dt.Rows)
            {
                result.getMe.Add(DBTool.ToString(drRow["设施类别"]));
            }
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 导出故障台账
        /// </summary>
        /// <param name="label">指定文件名称</param>
        /// <param name="tempId">指定事件编号</param>
        public List<string> ExportFaultAccountList(string schemeName, string userid, string orderWhere, string dateFrom, string dateTo, string info, string type, string label, string tempId, string caseStatus,
            out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<DbParam> pm = new List<DbParam>();
            var list = new List<string>();


            // Parameterised counterpart of GetFaultAccountPageList. Dates, types, info and event
            // IDs are bound through pm instead of spliced in.
            var sql = @"select 表达式 from 报表视图配置表 where 方案名=@schemeName and 视图名='T'";
            pm.Add(DbParam.New("schemeName", schemeName));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, pm);
            string schemeStr = DBTool.ToString(dt.Rows[0]["表达式"]);

            sql = @"select 表达式 from 报表视图子句配置表 where 方案名=@schemeName order by 子句名";
            // The same pm list is reused, so @schemeName added above also serves this clause
            // query.
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, pm);
            string schemeWhere = string.Empty;
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                // The quoted placeholder becomes the @dateFrom parameter name. Its value is added
                // to pm after formatting.
                schemeWhere = DBTool.ToString(dt.Rows[0]["表达式"]).Replace("'{value}'", "@dateFrom");
            }
            string schemeWhere1 = string.Empty;
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                schemeWhere1 = DBTool.ToString(dt.Rows[1]["表达式"]).Replace("'{value}'", "@dateTo");
            }
            string schemeWhere2 = string.Empty;
            // Unlike the paging method, this branch does not check the row count, so a type filter
            // needs at least three clause rows.
            if (!string.IsNullOrWhiteSpace(type))
            {
                string[] types = type.Split(',');
                List<string> whereTypes = new List<string>();
                for (int i = 0; i < types.Length; i++)
                {
                    string temStr = DBTool.ToString(dt.Rows[2]["表达式"]).Replace("and", "");
                    // Each type value gets its own @type_i parameter, following the same OR
                    // pattern as the paging method.
                    whereTypes.Add(temStr.Replace("'{value}'", $"@type_{i}"));
                    pm.Add(DbParam.New($"type_{i}", types[i]));
                }

                schemeWhere2 = " and (" + string.Join(" or ", whereTypes) + ") ";
            }
            string schemeWhere3 = string.Empty;
            if (!string.IsNullOrWhiteSpace(info) && dt.Rows.Count >= 4)
            {
                schemeWhere3 = DBTool.ToString(dt.Rows[3]["表达式"]).Replace("'%{value}%'", "@info");
                // The wildcards move into the parameter value, because the clause's '%{value}%'
                // placeholder is swapped for @info.
                pm.Add(DbParam.New("info", $"%{info}%"));
            }

            //根据处理进度进行查询
            string schemeWhere4 = string.Empty;
            if (!string.IsNullOrWhiteSpace(caseStatus) && dt.Rows.Count >= 5)
            {
                // caseStatus is still spliced as text, after its quotes are doubled by SqlText.
                schemeWhere4 = DBTool.ToString(dt.Rows[4]["表达式"]).Replace("{value}", $"{SqlText(caseStatus)}");
            }
            schemeStr = string.Format(schemeStr, schemeWhere, schemeWhere1, schemeWhere2, schemeWhere3, schemeWhere4);
            // Both date parameters are always added, even when their clauses are empty and the
            // names do not appear in the SQL.
            pm.Add(DbParam.New("dateFrom", dateFrom));
            pm.Add(DbParam.New("dateTo", dateTo));
            var list2 = new List<string>();
            if (!string.IsNullOrWhiteSpace(userid))
            {
                list2 = WorkFlowManageOper.GetStation(userid, "", "").getMe;
                if (list2 != null && list2.Contains("站点_设施科普查"))
                {
                    list2 = new List<string>();
                }
            }
            if (list2.Count > 0)
            {
                List<string> where = new List<string>();
                for (int i = 0; i < list2.Count; i++)
                {
                    where.Add(" eve.上报站点 like '%," + list2[i] + ",%'");
                }
                schemeStr = schemeStr + " and (" + string.Join(" or ", where.ToArray()) + ")";
            }

            // Restricts the export to chosen event numbers. For example, "E1,E2" gives " and
            // eve.事件编号 in (@tempId_0,@tempId_1)".
            if (!string.IsNullOrWhiteSpace(tempId))
            {
                string[] ids = tempId.Split(',');
                List<string> list1 = new List<string>();
                for (int i = 0; i < ids.Length; i++)
                {
                    pm.Add(DbParam.New($"@tempId_{i}", ids[i]));
                    list1.Add($"@tempId_{i}");
                }

                schemeStr = schemeStr + $" and eve.事件编号 in ({string.Join(",", list1)})";
            }
            if (!string.IsNullOrWhiteSpace(orderWhere))
            {
                schemeStr = $"select * from ({schemeStr})s " + orderWhere;
            }
            dt = DatabaseHelper.Instance.ExecuteDataTable(schemeStr, out errMsg, pm);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "-0001";
                return list;
            }
            // Appending the Unix time in seconds gives each export a distinct file name, unless
            // two exports share the same second.
            var url = ExportOper.Export2Excel(dt, label + "台账列表" + DateTimeOffset.UtcNow.ToUnixTimeSeconds(), out statusCode, out errMsg);
            list.Add(url);
            return list;
        }

        /// <summary>
        /// null passes through unchanged. Otherwise each ' becomes '', so "a'b" turns into "a''b"
        /// and stays inside its surrounding quoted literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
