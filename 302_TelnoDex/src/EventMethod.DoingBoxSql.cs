/*
 * Builds, as text, the SQL for lists of open work orders ("在办"), in three variants. Each variant
 * follows the same path. It reads the event rows from 工单事件配置表. It unions one branch per event main
 * table, each branch giving the same fixed columns plus 摘要0..maxCol-1. It then wraps that union
 * with joins to the flow status and flow tables, and wraps it again with filters and joins to the
 * node and flow configuration tables. The methods also query the database while building the text,
 * and they may change the schema: they add 是否删除, 工单是否反馈 and 最新反馈时间, and create 工单用户关注表, all before
 * the string is returned. GetDoingBoxSql2 takes its inner union and maxCol from GetEvetSql instead
 * of building them here.
 */
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using Newtonsoft.Json.Linq;
using System.ServiceModel.Activation;
using CityServer.Lawer;
using System.Configuration;

namespace TelnoDex
{
    public partial class EventMethod
    {
        /// <summary>
        /// 获取在办事件列表sql语句
        /// </summary>
        /// <param name="userID">用户Id，如果userID不为空则只查询该承办人的在办</param>
        /// <param name="sysType">系统类型,默认是业务系统。业务系统，手持系统，窝部系统</param>
        /// <param name="businessType">业务类型,用逗号分隔。统计时，支持业务类型的查询</param>
        /// <param name="eventState">用于查询事件表的状态</param>
        /// <param name="flowName">用于查询工单工作流名称</param>
        /// <param name="eventInfo">用于查询事件相关关键字,与eventState、flowName结合使用</param>
        /// <param name="dateFrom">承办时间开始时间，格式为yyy-MM-dd</param>
        /// <param name="dateTo">承办时间结束时间，格式为yyy-MM-dd</param>
        /// <param name="isFav">用于搜索是否关注,传入-1 或者1(搜索关注的数据)</param>
        /// <param name="caseStatus">例如：资料已归档</param>
        /// <returns></returns>
        public static string GetDoingBoxSql(
            string userID,
            string sysType = "业务系统",
            string businessType = "",
            string operType = "",
            string eventState = "",
            string flowName = "",
            string eventInfo = "",
            string dateFrom = "",
            string dateTo = "",
            string isFav = "",
            string caseStatus = "")
        {
            // Receives the status message from each DatabaseHelper call below that takes it by out
            // or ref; one variable is shared by all of them.
            string stateInfo = "";

            // 根据显示类型+事件权限确定sql条件过滤
            string sql0 = "select * from 工单事件配置表 where 1=1";
            // With flowName set, only events linked in 工单事件流程配置表 to one of the listed flows are
            // read; for example "A,B'C" becomes in ('A','B''C'), with each quote doubled.
            if (!string.IsNullOrEmpty(flowName))
                sql0 = string.Format(@"select * from 工单事件配置表 
                                join 工单事件流程配置表 on 工单事件配置表.事件名称 = 工单事件流程配置表.事件名称 
                                and 工单事件流程配置表.流程名称 in ({0}) where 1=1 ",
                string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));

            // 已处理的, 或处理中的
            // 计入在办态才显示
            if (DatabaseHelper.Instance.ExistColumn("工单事件配置表", "是否计入在办", out stateInfo))
            {
                // Added only when the column exists. A row with 1 or NULL is counted as open-box,
                // so only an explicit other value hides the event type.
                sql0 += " and (工单事件配置表.是否计入在办 =1 or 工单事件配置表.是否计入在办 is null) ";
            }

            // 业务类型过滤在办
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // A comma-separated businessType becomes a quoted in-list, with the same quote
                // doubling as flowName.
                sql0 += string.Format(" and 工单事件配置表.业务类型 in ({0}) ",
                    string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            // 事件权限 is matched with a leading comma. "业务系统" drops any event whose permission text
            // contains ",工程管理", and any other value requires ",<sysType>"; for example "手持系统"
            // gives like '%,手持系统%'.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // 此程序过滤时，只包括涉及的两种系统，要么是业务系统要么是工程系统
                switch (sysType)
                {
                    case "业务系统":
                        sql0 += @" and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        // sysType equals the fixed text "工程管理" in this case, so it is inserted
                        // without escaping.
                        sql0 += string.Format(@" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql0 += string.Format(@" and 工单事件配置表.事件权限 like '%,{0}%'", sysType.Replace("'", "''"));
                        break;
                }
            }

            // dt0 holds one row per selected event configuration; it drives both maxCol and the
            // union branches below.
            System.Data.DataTable dt0 = DatabaseHelper.Instance.ExecuteDataTable(sql0);

            // maxCol is the largest number of comma-separated entries in any row's 摘要字段, so every
            // union branch can emit the same 摘要 columns. For "a,b" and "c,d,e", maxCol is 3 and
            // the first branch pads 摘要2 with ''. An empty 摘要字段 still splits into one entry, so
            // maxCol is at least 1 whenever dt0 has rows.
            int maxCol = 0;
            foreach (System.Data.DataRow dr in dt0.Rows)
            {
                // 摘要是ID配置字符串
                var strs = dr["摘要字段"].ToString().Split(',');
                var size = strs.Length;
                maxCol = Math.Max(size, maxCol);
            }

            // 构造sql语句
            sql0 = @"select ID as 事件ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,
                                上报站点,处理站点,坐标位置,是否删除";
            // Tables whose event main table lacks 是否删除 are gathered here so the column can be
            // added to all of them in one call after the loop.
            var deleteColumnTableList = new List<string>();
            for (int i = 0; i < dt0.Rows.Count; ++i)
            {
                // Each configuration row adds exactly one branch, consisting of its summary
                // columns, the optional columns and its FROM/WHERE, to the union.
                var dr = dt0.Rows[i];

                // 摘要是ID配置字符串
                var strs = dr["摘要字段"].ToString().Split(',');

                // Joining the field configuration to information_schema.columns returns only
                // fields that are both configured and actually present in the event main table,
                // along with each field's DATA_TYPE.
                string sql1 = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());

                // Split always yields at least one element, so this in-list is always appended; an
                // empty 摘要字段 gives in ('').
                if (strs.Length > 0)
                {
                    // 加入查询条件过滤
                    sql1 += string.Format(" and 字段名 in ({0})", string.Join(",", strs.Select(a => string.Format("'{0}'", a))));
                }

                // dt1 lists the usable summary fields of this table with their SQL types.
                System.Data.DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql1);

                // 字段配置里没有没记录的不参与查询
                for (int j = 0; j < maxCol; ++j)
                {
                    // Every slot j below maxCol emits exactly one 摘要j column so that all union
                    // branches line up. A missing or empty entry gives ''; a field found in dt1 is
                    // converted to varchar(500); a configured name absent from dt1 also gives ''.
                    bool found = false;
                    if (strs.Length <= j || strs[j] == "")
                        sql0 += ",'' as 摘要" + j;
                    else
                    {
                        for (int k = 0; k < dt1.Rows.Count; ++k)
                        {
                            if (dt1.Rows[k]["字段名"].ToString().Equals(strs[j]))
                            {
                                // date and datetime fields use convert style 20 (yyyy-mm-dd
                                // hh:mi:ss), so that text search with like sees a predictable
                                // format.
                                if (dt1.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || dt1.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql0 += ", convert(varchar(500)," + strs[j] + ",20) as 摘要" + j;
                                }
                                else
                                {
                                    sql0 += ", convert(varchar(500)," + strs[j] + ") as 摘要" + j;
                                }

                                found = true;
                                break;
                            }
                        }

                        // Reached when the configured name has no matching field row or no real
                        // column; the empty placeholder keeps the column count intact.
                        if (!found)
                            sql0 += ",'' as 摘要" + j;
                    }
                }

                // 判断表中存不存在路径位置、区域位置、是否已到位等字段，存在则传出，不存在则置空
                var strTemp = "";
                // Optional columns are taken from the table when they exist and are otherwise
                // replaced by placeholders. 是否已反馈 is included only when the ExistFeedBackFlag app
                // setting is exactly "True", and it is included the same way for every branch.
                foreach (string column in ("路径位置,区域位置,是否已到位"
                    + (ConfigurationManager.AppSettings.Get("ExistFeedBackFlag") == "True" ? ",是否已反馈" : "") 
                    + ",客服工单编号").Split(','))
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(dr["事件主表"]), column, out strTemp))
                    {
                        sql0 += "," + column;
                    }
                    else
                    {
                        // Columns starting with 是否 are filled with '-1' and the others with '', so
                        // each branch still has the same column list.
                        if (column.StartsWith("是否"))
                        {
                            sql0 += ",'-1' as " + column;
                        }
                        else
                        {
                            sql0 += ",'' as " + column;
                        }
                    }
                }

                // 统计缺少是否删除字段的事件表，一并加入表中
                string tempBool;
                // The fixed select list already names 是否删除, so tables without it are recorded here
                // and altered after the loop, before the method returns.
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", out tempBool))
                {
                    deleteColumnTableList.Add(dr["事件主表"].ToString());
                }

                // evenType is used to narrow the rows when several events share one main table.
                string evenType = DBTool.ToString(dr["事件名称"]);
                string comTableName = DBTool.ToString(dr["事件主表"]);

                // with(nolock) lets the branch read the event table without waiting on other
                // sessions' locks.
                sql0 += " from " + comTableName + " with(nolock)";

                // The WHERE clause depends on StateQueryUseNotEqual: "True" adds 事件状态 != '无效', and
                // any other value, including a missing setting, gives where 1 = 1.
                if (
                    ConfigurationManager.AppSettings.Get("QueryInvalidData") != null 
                    && ConfigurationManager.AppSettings.Get("QueryInvalidData") == "True"
                )   // 是否查询无效数据
                {
                    if(ConfigurationManager.AppSettings.Get("StateQueryUseNotEqual") != null 
                        && ConfigurationManager.AppSettings.Get("StateQueryUseNotEqual") == "True")   // 状态查询是否使用不等于的方式查询
                    {
                        sql0 += " where 事件状态 != '无效' "; // 必须为此条件，其他条件均可修改
                    }
                    else
                    {
                        // "where 1 = 1" gives every branch a WHERE, so the " and ..." clauses
                        // below can always be appended.
                        sql0 += " where 1 = 1 ";
                    }
                }
                else
                {
                    if (
                        ConfigurationManager.AppSettings.Get("StateQueryUseNotEqual") != null 
                        && ConfigurationManager.AppSettings.Get("StateQueryUseNotEqual") == "True"
                    )   // 状态查询是否使用不等于的方式查询
                    {
                        sql0 += " where 事件状态 != '无效' "; // 必须为此条件，其他条件均可修改
                    }
                    else
                    {
                        sql0 += " where 1 = 1 ";
                    }
                }

                // 同一个表多个事件，则筛选出正确的事件
                if (IsMultEventCommonTable())
                {
                    // When IsMultEventCommonTable returns true, this branch is limited to the rows
                    // of its own 事件名称.
                    sql0 += " and 事件名称 = '" + evenType + "'";
                }
                // For this one table, rows whose IsUpdate is 2 are left out of the branch.
                if (comTableName == "CIV_PATROL_ATT_REPORT")
                {
                    sql0 += " and [IsUpdate]<>2 ";
                }
                // Before the next row, a new select head with the same fixed columns is appended;
                // after the last row, nothing more is added. If dt0 has no rows, sql0 stays a
                // column list with no FROM.
                if (i + 1 < dt0.Rows.Count)
                {
                    sql0 += " union all select ID as 事件ID, 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";
                }
                else
                    break;
            }

            // 批量对未存在的表进行添加字段
            bool flag;
            // A single InsertColumn call adds an int 是否删除 column to every collected table.
            if (deleteColumnTableList.Count > 0)
                flag = DatabaseHelper.Instance.InsertColumn(deleteColumnTableList.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref stateInfo);

            // 事件工单表 连接查询  流程查询
            string flowCommon = "";
            // The handler filter is placed in the ON clause of FLOWDOINGCASE. For example, "12"
            // gives " and 承办人ID=12", while any value DBTool.ToInt turns into 0 adds no filter.
            if (!string.IsNullOrWhiteSpace(userID) && DBTool.ToInt(userID) != 0)
                flowCommon += string.Format(@" and 承办人ID={0}", DBTool.ToInt(userID));

            // 判断该字段是否存在
            if (!DatabaseHelper.Instance.ExistColumn("工单流程状态表", "工单是否反馈", out stateInfo))
            {
                // The outer query reads caseJoin.工单是否反馈, so the column is created as a nullable
                // int when it is missing.
                string sql2 = "alter Table dbo.工单流程状态表 add 工单是否反馈 int null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql2, out stateInfo);
            }

            // 判断该字段是否存在
            if (!DatabaseHelper.Instance.ExistColumn("工单流程状态表", "最新反馈时间", out stateInfo))
            {
                // Likewise, 最新反馈时间 is selected below and is added as DATETIME when it is absent.
                string sql2 = "ALTER TABLE 工单流程状态表 ADD 最新反馈时间 DATETIME";
                DatabaseHelper.Instance.ExecuteNonQuery(sql2, out stateInfo);
            }
            
            // Wraps the union as evet and joins it to the flow status table. Only rows with 是否结束=0
            // are kept, together with their configuration, the current handling step, the flow and
            // the node. distinct collapses duplicate rows from these joins, and rows with an empty
            // 事件编号 are dropped.
            sql0 = string.Format(@"SELECT distinct caseJoin.工单是否反馈, caseJoin.最新反馈时间, caseJoin.更新状态 as 工单当前状态, eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
             ,evet.*,doing.ID0,doing.案件编号,doing.流程ID,doing.活动名称,doing.活动ID,doing.承办人,doing.前承办人
            ,doing.承办人ID,doing.承办时间,doing.移交方向,node.节点类型,node.节点ID,doing.承办意见,caseInfo.流程名称
            FROM [工单流程状态表] caseJoin
            JOIN ({0}) evet ON caseJoin.[事件编号] = evet.[事件编号] and caseJoin.是否结束=0
            JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = evet.事件名称
            JOIN FLOWDOINGCASE doing on caseJoin.工单编号 = doing.案件编号 {1}
            JOIN FLOWCTRLTBL caseInfo on doing.流程ID = caseInfo.流程ID 
            JOIN FLOWNODE node on doing.活动ID = node.活动ID
            WHERE evet.事件编号 !='' ", sql0, flowCommon);

            // 查询特定的在办数据
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // If dateFrom fails to parse, TryParse leaves start at DateTime.MinValue. Both
                // bounds are inclusive and are written with DateTime.ToString(), which uses the
                // current culture's format.
                DateTime start = new DateTime();
                DateTime.TryParse(dateFrom, out start);
                DateTime end = ToolMethod.GetRightDateTo(dateTo);
                sql0 += string.Format(" and doing.承办时间 >= '{0}' and doing.承办时间 <= '{1}'", start.ToString(), end.ToString());
            }

            //【森林防火、城市应急、危险品】：按照统计报表中上报“处理中”、“已回退”、“归档”三主要状态进行过滤。
            if (!string.IsNullOrEmpty(caseStatus))
            {
                // CHARINDEX > 0 is a substring test, so "归档" matches an 更新状态 of "资料已归档".
                sql0 += String.Format(" and (CHARINDEX('{0}', caseJoin.更新状态) > 0)", caseStatus.Replace("'", "''"));
            }

            #region 加入用户关注表

            // strSql holds the DDL for the favourites table, which is created only when ExistTable
            // reports it missing.
            var strSql = "";
            // 加入用户关注表
            if (!DatabaseHelper.Instance.ExistTable("工单用户关注表", out stateInfo))
            {

                strSql = @"
                    CREATE TABLE [dbo].[工单用户关注表]
                            (
                    [ID][bigint] IDENTITY(1,1) NOT NULL,
                    [用户ID] [int] NULL,
                    [流程名称] [varchar] (200) NULL,
                    [工单编号] [varchar] (200) NULL,
                     CONSTRAINT[PK_工单用户关注表] PRIMARY KEY CLUSTERED
                    (
                    [ID] ASC
                    )WITH(PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON[PRIMARY]
                    ) ON[PRIMARY]
                    ";
                // The table must exist before the left join appended next can run. 关注 is 1 when a
                // favourites row has the same 工单编号 and 用户ID as the row's 案件编号 and 承办人ID, and 0
                // otherwise.
                var i = DatabaseHelper.Instance.ExecuteNonQuery(strSql);
            }

            // 事件属性查询 判断是否已关注
            sql0 = string.Format(@"select mainTable.*,
					(case when fav.工单编号 is null then 0 else 1 end) as 关注 from ({0}) mainTable left join 工单用户关注表 fav on mainTable.案件编号 = fav.工单编号 and mainTable.承办人ID = fav.用户ID where 1 =1", sql0);

            #endregion

            // 事件状态过滤
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // The event states are applied as a quoted in-list on the wrapped result.
                sql0 += string.Format(" and 事件状态 in ({0}) ",
                       string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            // 工作流名称过滤

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                // The prefix mainTable is needed here because 工单用户关注表 also has a 流程名称 column, and
                // fav is in the same FROM.
                sql0 += string.Format(" and mainTable.流程名称 in ({0}) ",
                       string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            // 事件相关关键字过滤
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The keyword is trimmed and its quotes are doubled. For "abc", each listed column
                // is tested with like '%abc%', and the OR group is extended with 摘要0..maxCol-1
                // before the closing parenthesis is added.
                eventInfo = eventInfo.Trim().Replace("'", "''");
                sql0 += string.Format(" and (事件编号 like '%{0}%' or 案件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or mainTable.流程名称 like '%{0}%' or 活动名称 like '%{0}%'", eventInfo);
                string likeConduction = "";
                for (int i = 0; i < maxCol; ++i)
                    likeConduction += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                sql0 += likeConduction + ")";
            }
            // The handler ID is applied again on the wrapped result, with the same rule that a
            // value converting to 0 adds nothing.
            if (!string.IsNullOrWhiteSpace(userID) && DBTool.ToInt(userID) != 0)
                sql0 += string.Format(" and 承办人ID={0}", DBTool.ToInt(userID));

            // 处理状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql0 += string.Format(" and 事件状态 in ({0}) ",
                       string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            else
            {
                // Without an explicit state list, every state except '无效' is kept.
                sql0 += string.Format(" and 事件状态 <> '无效' ");
            }

            // Tables that just received 是否删除 have NULL there, so their rows pass; only rows set to
            // 1 are hidden.
            sql0 += " and (是否删除 is null or 是否删除 <> 1)";

            // Inner joins on flow and node name add the node's 操作类型 and the flow's page and
            // interface settings; rows with no matching node configuration drop out. The operType
            // and isFav filters are then appended, the latter compared against the 0/1 关注 value.
            sql0 = string.Format(@"select T.*,t1.操作类型,t2.办理页面,t2.手持办理页面,t2.关闭事件,t2.接口配置 from ({0}) T 
                                    join 工单流程节点配置表 t1 on T.流程名称 = t1.流程名称 and T.活动名称 = t1.节点名称 
                                    join 工单流程配置表 t2 on t1.流程名称 = t2.流程名称
                                    where 1=1 ", sql0);
            // 流程节点过滤
            if (!string.IsNullOrWhiteSpace(operType))
                sql0 += string.Format(" and 操作类型='{0}'", operType.Replace("'", "''"));

            // 是否关注过滤
            if (!string.IsNullOrWhiteSpace(isFav))
                sql0 += string.Format(" and 关注 = '" + isFav.Replace("'", "''") + "'");

            // 系统类型
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // The sysType rule from the configuration query is repeated on T.事件权限, using the
                // same three cases.
                if (sysType == "业务系统")
                {
                    sql0 += @" and T.事件权限 not like '%,工程管理%'";
                }
                else if (sysType == "工程管理")
                {
                    sql0 += string.Format(@" and T.事件权限 like '%,工程管理%'");

                }
                else
                {
                    sql0 += string.Format(@" and T.事件权限 like '%,{0}%'", sysType.Replace("'", "''"));
                }
            }
            // The caller receives only SQL text, but any column or table additions above have
            // already been run.
            return sql0;
        }
        /// <summary>
        /// A variant with a nodeName filter and without the feedback columns, the favourites join
        /// and caseStatus. Its inner union and maxCol come from GetEvetSql, and the flow tables are
        /// joined with comma syntax plus WHERE conditions.
        /// </summary>
        public static string GetDoingBoxSql2(
            string userID,
            string sysType = "业务系统",
            string businessType = "",
            string operType = "",
            string eventState = "",
            string flowName = "",
            string eventInfo = "",
            string dateFrom = "",
            string dateTo = "",
            string nodeName = "")
        {
            int maxCol;
            // maxCol is returned through out so the keyword search below can cover 摘要0..maxCol-1.
            string sql0 = GetEvetSql(out maxCol, userID,
                sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, nodeName);

            // 事件工单表 连接查询  流程查询
            sql0 = string.Format(@"SELECT eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报, evet.*,doing.ID0,doing.案件编号,doing.流程ID, doing.活动名称, doing.活动ID, doing.承办人, doing.承办人ID, doing.承办时间,doing.前承办人,doing.移交方向, node.节点类型, node.节点ID,caseInfo.流程名称
            FROM [工单流程状态表] caseJoin JOIN ({0}) evet ON caseJoin.[事件编号] = evet.[事件编号] and caseJoin.是否结束=0 JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = evet.事件名称
            , FLOWDOINGCASE doing
            , FLOWNODE node, FLOWCTRLTBL caseInfo WHERE doing.活动ID = node.活动ID AND doing.流程ID = caseInfo.流程ID AND caseJoin.工单编号 = doing.案件编号 and evet.事件编号 !='' ", sql0);

            // Wrapping the query as mainTable lets the filters below use output column names
            // without table prefixes.
            sql0 = string.Format("select * from ({0}) mainTable where 1=1", sql0);
            // 事件状态过滤
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql0 += string.Format(" and 事件状态 in ({0}) ",
                       string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            // 工作流名称过滤
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql0 += string.Format(" and 流程名称 in ({0}) ",
                       string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }

            // nodeName limits the rows to the listed 活动名称 values, as a quoted in-list.
            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                sql0 += string.Format(" and 活动名称 in ({0}) ",
                       string.Join(",", nodeName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }


            // 事件相关关键字过滤
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // This keyword search matches the one in GetDoingBoxSql, but with unqualified
                // 流程名称, since no favourites table is joined here.
                eventInfo = eventInfo.Trim().Replace("'", "''");
                sql0 += string.Format(" and (事件编号 like '%{0}%' or 案件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 活动名称 like '%{0}%'", eventInfo);
                string likeConduction = "";
                for (int i = 0; i < maxCol; ++i)
                    likeConduction += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                sql0 += likeConduction + ")";
            }

            // dateTo is moved one day later, so for a date D the bound is midnight after D and all
            // of D is included. The lower bound uses >, so a row handled exactly at start is
            // excluded.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime start = new DateTime();
                DateTime end = new DateTime();
                DateTime.TryParse(dateFrom, out start);
                DateTime.TryParse(dateTo, out end);
                end = end.AddDays(1);
                sql0 += string.Format(" and 承办时间 > '{0}' and 承办时间 <= '{1}'", start.ToString(), end.ToString());
            }

            // The handler filter applies only when userID converts to a non-zero number.
            if (!string.IsNullOrWhiteSpace(userID) && DBTool.ToInt(userID) != 0)
                sql0 += string.Format(" and 承办人ID={0}", DBTool.ToInt(userID));

            // 处理状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql0 += string.Format(" and 事件状态 in ({0}) ",
                       string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            else
            {
                // Without eventState, only '无效' rows are removed.
                sql0 += string.Format(" and 事件状态 <> '无效' ");
            }

            sql0 += " and (是否删除 is null or 是否删除 <> 1)";

            // distinct removes duplicates that can come from the comma joins to the two
            // configuration tables.
            sql0 = string.Format(@"select distinct T.*,t1.操作类型,t2.办理页面,t2.手持办理页面,t2.关闭事件,t2.接口配置 from ({0}) T,工单流程节点配置表 t1,工单流程配置表 t2
                                    where T.流程名称 = t1.流程名称 and T.活动名称 = t1.节点名称 and T.流程名称 = t2.流程名称", sql0);
            // 操作类型过滤
            if (!string.IsNullOrWhiteSpace(operType))
                sql0 += string.Format(" and 操作类型='{0}'", operType.Replace("'", "''"));
            // The returned text is run, if at all, by the caller.
            return sql0;
        }
        /// <summary>
        /// A variant driven by fileCode that returns 受理编号, 工程地址, the previous step's 承办意见 and a
        /// 是否回退 flag. It has no sysType filter, and when eventState is empty it keeps only '处理中'.
        /// </summary>
        public static string GetDoingBoxSqlForBHHB(
               string userID,
               string fileCode,
               string businessType = "",
               string operType = "",
               string eventState = "",
               string flowName = "",   //工作流名称
               string eventInfo = "",
               string dateFrom = "",
               string dateTo = "")
        {
            string stateInfo = "";
            // 根据显示类型+事件权限确定sql条件过滤
            string sql0 = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrEmpty(flowName))
                sql0 = string.Format(@"select * from 工单事件配置表 join 工单事件流程配置表 on 工单事件配置表.事件名称 = 工单事件流程配置表.事件名称 and 工单事件流程配置表.流程名称 in ({0}) where 1=1 ",
                string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            // 已处理的, 或处理中的

            //业务类型 来过滤在办
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Each business type is quoted and followed by a comma; the trailing comma is
                // removed inside the format call. "x,y" gives in ('x','y').
                var businessArr = businessType.Split(',');
                var businessTypeTemp = "";
                foreach (var item in businessArr)
                {
                    businessTypeTemp += string.Format("'{0}',", item.Replace("'", "''"));
                }
                businessTypeTemp.TrimEnd(',');
                sql0 += String.Format(" and 工单事件配置表.业务类型 in ({0})", businessTypeTemp.TrimEnd(','));
            }
            DataTable dt0 = DatabaseHelper.Instance.ExecuteDataTable(sql0);

            // maxCol is computed exactly as in GetDoingBoxSql, to keep all branch column counts
            // equal.
            int maxCol = 0;
            foreach (System.Data.DataRow dr in dt0.Rows)
            {
                // 摘要是ID配置字符串
                var strs = dr["摘要字段"].ToString().Split(',');
                var size = strs.Length;
                maxCol = Math.Max(size, maxCol);
            }

            // 构造sql语句
            sql0 = @"select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,
                                上报站点,处理站点,坐标位置,受理编号,工程地址,是否删除";
            var deleteColumnTableList = new List<string>();
            for (int i = 0; i < dt0.Rows.Count; ++i)
            {
                var dr = dt0.Rows[i];

                // 摘要是ID配置字符串
                var strs = dr["摘要字段"].ToString().Split(',');

                // Summary fields are cast directly, with no check against the field configuration
                // or the table's columns; empty or missing slots give ''.
                for (int j = 0; j < maxCol; ++j)
                {
                    if (strs.Length <= j || strs[j] == "")
                        sql0 += ",'' as 摘要" + j;
                    else
                        sql0 += ", cast(" + strs[j] + " as varchar(500)) as 摘要" + j;
                }

                // 统计缺少是否删除字段的事件表，一并加入表中
                string tempBool;
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", out tempBool))
                {
                    deleteColumnTableList.Add(dr["事件主表"].ToString());
                }

                // Branches here get no WHERE unless the shared-table check below adds one.
                sql0 += " from " + dr["事件主表"].ToString();
                // 同一个表多个事件，则筛选出正确的事件
                if (IsMultEventCommonTable())
                {
                    // When present, this is the branch's only WHERE clause.
                    sql0 += " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                }

                if (i + 1 < dt0.Rows.Count)
                {
                    sql0 += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,受理编号,工程地址,是否删除";
                }
                else
                    break;
            }

            // 批量对未存在的表进行添加字段
            bool flag;
            // The next wrap joins LANDFLOWGLOB twice: landNow matches doing.ID0, and landPre,
            // through PRESTEP, supplies the previous step's 承办意见. isBack then sets 是否回退 to 1 when
            // the history table has a 移交方向 '-1' record for the same order and node, and leaves it
            // NULL otherwise.
            if (deleteColumnTableList.Count > 0)
                flag = DatabaseHelper.Instance.InsertColumn(deleteColumnTableList.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref stateInfo);

            // 事件工单表 连接查询  流程查询
            sql0 = string.Format(@"SELECT eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报, evet.*,doing.ID0,doing.案件编号,doing.流程ID, doing.活动名称, doing.活动ID, doing.承办人, doing.承办人ID, doing.承办时间, doing.移交方向, node.节点类型, node.节点ID, landPre.承办意见,caseInfo.流程名称
            FROM [工单流程状态表] caseJoin JOIN ({0}) evet ON caseJoin.[事件编号] = evet.[事件编号] JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = evet.事件名称
            , FLOWDOINGCASE doing
            , FLOWNODE node
            , FLOWCTRLTBL caseInfo
            , LANDFLOWGLOB landNow LEFT JOIN LANDFLOWGLOB landPre ON landNow.PRESTEP = landPre.ID0 WHERE 
            landNow.ID0 = doing.ID0 AND doing.活动ID = node.活动ID AND doing.流程ID = caseInfo.流程ID AND caseJoin.工单编号 = doing.案件编号 and caseJoin.是否结束 = 0 and evet.事件编号 !='' ", sql0);


            // 加入是否退回的标识
            sql0 = string.Format("select mainTable.*,isBack.是否回退 from ({0}) mainTable left join (SELECT distinct 工单编号,节点名称,移交方向,1 as 是否回退 from 工单历史操作记录表 where  移交方向 = '-1') isBack on isBack.工单编号 = mainTable.案件编号 and isBack.节点名称=mainTable.活动名称 where 1 = 1", sql0);

            #region 根据水表编号和材料接受编号查询此户表报装

            // fileCode limits the list to orders whose 户表报装用户水表表 rows carry that 档案编号.
            if (!string.IsNullOrWhiteSpace(fileCode))
            {
                // FOR XML PATH('') joins the matching 工单编号 values into one string. "A1,A2," is
                // trimmed to "A1,A2" and becomes in ('A1','A2'); an empty result gives in (''),
                // which matches no order.
                var sql4 = string.Format(@"select 工单编号 + ',' from
                                                (
                                                select t1.工单编号 from dbo.户表报装申请 t1,dbo.户表报装用户水表表 t2
                                                where t1.工单编号=t2.工单编号 and t2.档案编号='{0}'
                                                ) T
                                                for xml path('')", fileCode.Replace("'", "''"));
                var fileCaseCodes = CityServer.Lawer.DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql4)).Trim(',');
                sql0 += string.Format(" and 案件编号 in ({0}) ", string.Join(",", fileCaseCodes.Split(',').Select(a => string.Format("'{0}'", a))));

            }

            #endregion

            // 处理状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql0 += string.Format(" and 事件状态 in ({0}) ",
                       string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            else
            {
                // When no state list is given, this variant keeps only '处理中' rows, unlike the
                // others, which just drop '无效'.
                sql0 += string.Format(" and 事件状态 = '处理中' ");
            }

            // 工作流名称过滤
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql0 += string.Format(" and 流程名称 in ({0}) ",
                       string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            // 事件相关关键字过滤
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim().Replace("'", "''");
                sql0 += string.Format(" and (受理编号 like '%{0}%' or 事件编号 like '%{0}%' or 案件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 活动名称 like '%{0}%'", eventInfo);
                string likeConduction = "";
                for (int i = 0; i < maxCol; ++i)
                    likeConduction += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                sql0 += likeConduction + ")";
            }

            // Same date rule as in GetDoingBoxSql2: start is exclusive and the end is moved one
            // day later.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime start = new DateTime();
                DateTime end = new DateTime();
                DateTime.TryParse(dateFrom, out start);
                DateTime.TryParse(dateTo, out end);
                end = end.AddDays(1);
                sql0 += string.Format(" and 承办时间 > '{0}' and 承办时间 <= '{1}'", start.ToString(), end.ToString());
            }

            if (!string.IsNullOrWhiteSpace(userID) && DBTool.ToInt(userID) != 0)
                sql0 += string.Format(" and 承办人ID={0}", DBTool.ToInt(userID));

            sql0 += " and (是否删除 is null or 是否删除 <> 1)";

            // Comma joins to the node and flow configuration add 操作类型 and the page settings,
            // keeping only rows whose node is configured.
            sql0 = string.Format(@"select T.*,t1.操作类型,t2.办理页面,t2.手持办理页面,t2.关闭事件,t2.接口配置 from ({0}) T,工单流程节点配置表 t1,工单流程配置表 t2
                                    where T.流程名称 = t1.流程名称 and T.活动名称 = t1.节点名称 and T.流程名称 = t2.流程名称", sql0);
            // 操作类型过滤
            if (!string.IsNullOrWhiteSpace(operType))
                sql0 += string.Format(" and 操作类型='{0}'", operType.Replace("'", "''"));
            // Any 是否删除 columns added above are already in place when this text is returned.
            return sql0;
        }
    }
}
