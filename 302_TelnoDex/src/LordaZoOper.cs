/*
 * Serves a gas utility's work-order back end. It reads per-enterprise database settings and builds
 * a third-party construction daily report from several SQL queries, a map-service count and NPOI
 * spreadsheet output. It pages, counts and exports joint-replacement (碰接置换) projects,
 * hidden-danger reports and construction supervision records. It also reads and updates
 * joint-point records, stop-gas delays and event coordinates. Every query is built by string
 * concatenation, with user values passed through EscapeSql and sort names through QuoteSqlNames.
 * Most methods report results through statusCode and errMsg out parameters, where "0000" means
 * success and an empty errMsg from the database helper means the query ran.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Robot;
using CityServer.Lawer;
using System.Configuration;
using System.Web.Script.Serialization;
using CitySupport;

namespace TelnoDex
{
    /// <summary>
    /// 客户“新奥集团”的相关业务操作
    /// </summary>
    public class LordaZoOper
    {
        /// <summary>
        /// 转义拼入SQL字符串常量的值
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles every single quote so the value can sit inside a '...' SQL literal, so it's
            // becomes it''s. A null input stays null, and string.Format then renders it as an
            // empty literal ''. Only quotes are touched; LIKE wildcards such as % and _ pass
            // through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将以逗号分隔的字段名转为带方括号的SQL标识符
        /// </summary>
        private static string QuoteSqlNames(string names)
        {
            // Turns a comma list of column names into bracketed identifiers. Each part is trimmed
            // of spaces and of existing brackets, and any inner ] is doubled. " 上报时间 , [事件编号]"
            // becomes "[上报时间],[事件编号]", and x]y becomes [x]]y]. A null or empty input yields a
            // single pair of empty brackets.
            return string.Join(",", (names ?? "").Split(',').Select(n => "[" + n.Trim().Trim('[', ']').Replace("]", "]]") + "]"));
        }

        /// <summary>
        /// 获取企业的配置信息
        /// </summary>
        /// <param name="code">企业代码（为空则查询全部）</param>
        /// <param name="name">企业名称 （为空则查询全部）</param>
        /// <param name="statusCode">errCode 状态码 0000 成功 1000-1999 数据错误</param>
        /// <param name="errMsg">错误描述</param>
        /// <returns>返回企业配置信息列表，若返回Null则需要查看errCode或ErrMsg查看对应的错误描述</returns>
        public List<EnterpriseConfig> GetEnterpriseConfigInfo(string code, string name, out string statusCode, out string errMsg)
        {
            // Reads every row of the enterprise configuration table from the main database named
            // by the CalnobexMainConnectionString app setting, optionally narrowed by exact code
            // and/or name. Each row becomes an EnterpriseConfig, ordered by 序号. On a query failure
            // or zero rows it returns null with status 3001, so callers must null-check the list
            // rather than test for an empty one.
            statusCode = "0000";
            errMsg = "";
            string mainDatabaseConnecionstring_public = ConfigurationManager.AppSettings["CalnobexMainConnectionString"];
            DatabaseHelper instance = new DatabaseHelper(mainDatabaseConnecionstring_public);
            // The always-true "where 1=1" lets each optional filter below be appended uniformly as
            // " and ...", whether or not an earlier filter was added.
            string query_sql = string.Format(@"select * from dbo.CIV_SAP_企业数据库配置表 where 1=1");

            if (!string.IsNullOrWhiteSpace(code))
            {
                query_sql += string.Format(" and 企业代码 = '{0}'", EscapeSql(code));
            }

            if (!string.IsNullOrWhiteSpace(name))
            {
                query_sql += string.Format(" and 企业名称 = '{0}'", EscapeSql(name));
            }
            query_sql += " order by 序号 asc";
            // errMsg is overwritten here by the helper, but the check below only looks at the
            // table. A failed query that still returns a non-null empty table therefore also lands
            // in the 3001 branch.
            DataTable dt_enterprise_source = instance.ExecuteDataTable(query_sql, out errMsg);
            if (dt_enterprise_source == null || dt_enterprise_source.Rows.Count < 1)
            {
                statusCode = "3001";
                errMsg = "EX3001：无法获取对应的企业配置信息，请联系管理员";
                return null;
            }
            List<EnterpriseConfig> list_res = new List<EnterpriseConfig>();
            foreach (DataRow rds in dt_enterprise_source.Rows)
            {
                EnterpriseConfig ec = new EnterpriseConfig();
                ec.ID = DBTool.ToString((rds["ID"]));
                ec.District = DBTool.ToString((rds["所属区域"]));
                ec.EnterpriseCode = DBTool.ToString((rds["企业代码"]));
                ec.EnterpriseName = DBTool.ToString((rds["企业名称"]));
                ec.DatabaseIP = DBTool.ToString((rds["数据库IP"]));
                ec.DatabaseName = DBTool.ToString((rds["数据库名称"]));
                ec.UserName = DBTool.ToString((rds["用户名"]));
                ec.Password = DBTool.ToString((rds["密码"]));
                ec.PCServerAddr = DBTool.ToString((rds["PC服务地址"]));
                ec.ServiceAddr = DBTool.ToString((rds["服务地址"]));
                ec.ChildDepart = DBTool.ToString((rds["下属公司"]));
                ec.ConnectStr = string.Format("server={0};database={1};uid={2};pwd={3}", ec.DatabaseIP, ec.DatabaseName, ec.UserName, ec.Password);
                list_res.Add(ec);
            }

            return list_res;
        }

        //施工监管模块使用的获取企业配置文件的方法
        public List<EnterpriseConfig> GetEnterpriseConfigInfoForStatic(string code, string name, out string statusCode, out string errMsg)
        {
            // Same query and mapping as GetEnterpriseConfigInfo, with one extra rule: the row
            // whose 企业名称 equals the literal below is never returned.
            statusCode = "0000";
            errMsg = "";
            string mainDatabaseConnecionstring_public = ConfigurationManager.AppSettings["CalnobexMainConnectionString"];
            DatabaseHelper instance = new DatabaseHelper(mainDatabaseConnecionstring_public);
            string query_sql = string.Format(@"select * from dbo.CIV_SAP_企业数据库配置表 where 1=1");

            if (!string.IsNullOrWhiteSpace(code))
            {
                query_sql += string.Format(" and 企业代码 = '{0}'", EscapeSql(code));
            }

            if (!string.IsNullOrWhiteSpace(name))
            {
                query_sql += string.Format(" and 企业名称 = '{0}'", EscapeSql(name));
            }
            query_sql += " order by 序号 asc";
            DataTable dt_enterprise_source = instance.ExecuteDataTable(query_sql, out errMsg);
            if (dt_enterprise_source == null || dt_enterprise_source.Rows.Count < 1)
            {
                statusCode = "3001";
                errMsg = "EX3001：无法获取对应的企业配置信息，请联系管理员";
                return null;
            }
            List<EnterpriseConfig> list_res = new List<EnterpriseConfig>();
            foreach (DataRow rds in dt_enterprise_source.Rows)
            {
                EnterpriseConfig ec = new EnterpriseConfig();
                ec.ID = DBTool.ToString((rds["ID"]));
                ec.District = DBTool.ToString((rds["所属区域"]));
                ec.EnterpriseCode = DBTool.ToString((rds["企业代码"]));
                ec.EnterpriseName = DBTool.ToString((rds["企业名称"]));
                ec.DatabaseIP = DBTool.ToString((rds["数据库IP"]));
                ec.DatabaseName = DBTool.ToString((rds["数据库名称"]));
                ec.UserName = DBTool.ToString((rds["用户名"]));
                ec.Password = DBTool.ToString((rds["密码"]));
                ec.PCServerAddr = DBTool.ToString((rds["PC服务地址"]));
                ec.ServiceAddr = DBTool.ToString((rds["服务地址"]));
                ec.ChildDepart = DBTool.ToString((rds["下属公司"]));
                ec.ConnectStr = string.Format("server={0};database={1};uid={2};pwd={3}", ec.DatabaseIP, ec.DatabaseName, ec.UserName, ec.Password);
                // The skip happens after the query, so when the code or name filter matches only
                // that row, the method returns an empty list with status "0000", not null with
                // 3001.
                if (ec.EnterpriseName == "新奥集团")
                {
                    continue;
                }
                list_res.Add(ec);
            }

            return list_res;
        }

        /// <summary>
        /// 判断该用户是否是集团用户
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void IsGroupUser(String loginName, out string statusCode, out string errMsg)
        {
            // Returns nothing; the caller must read statusCode. "0000" means the work number
            // exists in FLOW_USERS, and "1001" means it does not or the lookup failed.
            statusCode = "0000";
            errMsg = "";
            string mainDatabaseConnecionstring_public = ConfigurationManager.AppSettings["CalnobexMainConnectionString"];
            DatabaseHelper instance = new DatabaseHelper(mainDatabaseConnecionstring_public);
            string query_sql = string.Format(@"select * from dbo.FLOW_USERS where 工号 = '{0}'", EscapeSql(loginName));
            int retNum = instance.GetRecordCount(query_sql, out errMsg);
            // A failed count and a zero count are deliberately treated the same, so a database
            // error also reports the user as not a group user.
            if (retNum < 1 || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "E1001：该用户不是集团用户";
            }
        }

        /// <summary>
        /// 获取第三方施工巡视和管控日报表
        /// </summary>
        /// <param name="userID">请求用户的ID</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="constructCycle"></param>
        /// <param name="area"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ThirdConstructionReport> GetThirdConstructionPipeControlDayReportForm(string userID, string dateFrom, string dateTo, string station, string constructCycle, string area, out string statusCode, out string errMsg)
        {
            // Builds one ThirdConstructionReport for the day given by dateFrom (dateTo is not
            // read). It first runs four aggregate queries for the headline counters, then asks the
            // map service for the Village value. A large joined query then lists every open
            // construction event with its latest supervision data, responsible person and photo.
            // The result is always a list; whether it holds the report object depends on where a
            // failure happened.
            statusCode = "0000";
            errMsg = "";
            List<ThirdConstructionReport> ret = new List<ThirdConstructionReport>();
            ThirdConstructionReport resReport = new ThirdConstructionReport();

            // A missing user returns a list holding one empty report, so callers that index ret[0]
            // still get an object; status 1001 marks it as invalid.
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "1001";
                errMsg = "用户未登录或已退出";
                ret.Add(resReport);
                return ret;
            }

            #region 今日施工点总数 和 年初至今施工点的总数
            int Today = 0;
            // "Today" counts every event still open (neither 无效 nor 已处理) reported before the end
            // of the chosen day, not only events reported on that day.
            string sql_today = "select count(*) as 数量 from 第三方施工事件表 where 事件状态 not in ('无效','已处理')";
            // The bound is the start of the next day, so the whole of dateFrom's day is included.
            // If dateFrom cannot be parsed, TryParse leaves DateTime.MinValue and the bound
            // becomes its next day. The literal uses DateTime.ToString, so its format follows the
            // server's current culture.
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                DateTime dt = new DateTime();
                DateTime.TryParse(dateFrom, out dt);
                dt = dt.AddDays(1);
                sql_today += " and 上报时间 < '" + dt.ToString() + "'";
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Station matching is a substring LIKE, so the station "A" also matches stored
                // values such as "A,B" or "BA".
                sql_today += " and 上报站点 like '%" + EscapeSql(station) + "%'";
            }
            if (!string.IsNullOrWhiteSpace(constructCycle))
            {
                sql_today += " and 施工工期 = '" + EscapeSql(constructCycle) + "'";
            }
            if (!string.IsNullOrWhiteSpace(area))
            {
                // Leading and trailing commas are removed before splitting, so "A,B," becomes the
                // SQL list 'A','B'. An inner empty entry such as "A,,B" still yields an '' item.
                string iDsStr = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));
                sql_today += " and 所属区域 in (" + iDsStr + " )";
            }
            // These report queries use the shared DatabaseHelper.Instance rather than the per-call
            // helper used above. Any failure returns status 1201 with an empty list, unlike the
            // 1001 and 1002 paths, which include an empty report.
            DataTable dt_today = DatabaseHelper.Instance.ExecuteDataTable(sql_today, out errMsg);
            if (dt_today == null || errMsg != "")
            {
                statusCode = "1201";
                return ret;
            }
            // count(*) always yields exactly one row, so Rows[0] exists whenever the query
            // succeeded.
            Today = Convert.ToInt32(dt_today.Rows[0]["数量"]);
            int DayNewAdd = 0;  //新增当日
            int MonthNewAdd = 0; //新增当月
            int YearNewAdd = 0; //新增当年
            int OneLevel = 0;//一级
            int TwoLevel = 0;
            int ThreeLevel = 0;
            int YearTotal = 0; //年初至今的总数
            int YearEndAdd = 0; //上一年的结余
            // YearEndAdd counts events carried into the current year. They were reported before
            // year Y of dateFrom (or of today) and within the last two years, and they were either
            // still 处理中 or closed (已处理) only on or after the first day of year Y.
            string sql_endAdd = "select count(*) as 上年累计数量 from 第三方施工事件表 where 上报时间 ";
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                DateTime dt = new DateTime();
                DateTime.TryParse(dateFrom, out dt);
                // A bare four-digit year string such as Y is read by SQL Server as the first of
                // January of that year. If dateFrom is in year Y, the window therefore runs from
                // dateFrom minus two years up to the start of year Y.
                sql_endAdd += " < '" + dt.Year + "' and 上报时间 > '" + dt.AddYears(-2).ToString() + "'";
            }
            else
            {
                sql_endAdd += " < '" + DateTime.Now.Year + "' and 上报时间 > '" + DateTime.Now.AddYears(-2).ToString() + "'";
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_endAdd += " and 上报站点 like '%" + EscapeSql(station) + "%'";
            }
            if (!string.IsNullOrWhiteSpace(constructCycle))
            {
                sql_endAdd += " and 施工工期 = '" + EscapeSql(constructCycle) + "'";
            }
            if (!string.IsNullOrWhiteSpace(area))
            {
                string[] areaList = area.Trim(',').Split(',');
                sql_endAdd += " and 所属区域 in (";
                for (int i = 0; i < areaList.Length; i++)
                {
                    sql_endAdd += " '" + EscapeSql(areaList[i]) + "'";
                    if (i == areaList.Length - 1)
                    {
                        break;
                    }
                    sql_endAdd += ",";
                }
                sql_endAdd += ")";
            }
            // The status clause is opened here and closed, with its year literal, in the branch
            // below, so both branches must keep the two closing parentheses.
            sql_endAdd += " and (事件状态 in ('处理中') or (事件状态 in ('已处理') and 更新时间 >= ";
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                DateTime dt = new DateTime();
                DateTime.TryParse(dateFrom, out dt);
                sql_endAdd += "'" + dt.Year + "'))";
            }
            else
            {
                sql_endAdd += "'" + DateTime.Now.Year + "'))";
            }
            DataTable dt_endAdd = DatabaseHelper.Instance.ExecuteDataTable(sql_endAdd, out errMsg);
            if (dt_endAdd == null || errMsg != "")
            {
                statusCode = "1201";
                return ret;
            }
            YearEndAdd = Convert.ToInt32(dt_endAdd.Rows[0]["上年累计数量"]);
            // Fetches report time and control level for non-invalid events, keeping closed ones.
            // One pass over these rows then fills the day, month and year new-event counters and
            // the three level tallies.
            string sqlThree = "select 上报时间,管控级别 from 第三方施工事件表 where 事件状态 not in ('无效')"; //已关闭不去除
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                DateTime dt = new DateTime();
                DateTime dtYear = new DateTime();
                DateTime.TryParse(dateFrom, out dt);
                DateTime.TryParse(dateFrom, out dtYear);
                dt = dt.AddDays(1);
                dtYear = dtYear.AddYears(-1);
                // With dateFrom in year Y the rows span from the start of year Y-1 through the end
                // of dateFrom's day. Without dateFrom there is no time filter, and the per-period
                // counters below stay zero.
                sqlThree += " and 上报时间 < '" + dt.ToString() + "' and 上报时间 > '" + dtYear.Year + "'";
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                sqlThree += " and 上报站点 like '%" + EscapeSql(station) + "%'";
            }
            if (!string.IsNullOrWhiteSpace(constructCycle))
            {
                sqlThree += " and 施工工期 = '" + EscapeSql(constructCycle) + "'";
            }
            if (!string.IsNullOrWhiteSpace(area))
            {
                string iDsStr = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));
                sqlThree += " and 所属区域 in (" + iDsStr + " )";
            }
            DataTable dtThree = DatabaseHelper.Instance.ExecuteDataTable(sqlThree, out errMsg);
            if (dtThree == null || errMsg != "")
            {
                statusCode = "1201";
                return ret;
            }
            foreach (DataRow drThree in dtThree.Rows)
            {
                if (!string.IsNullOrWhiteSpace(dateFrom))
                {
                    // The counters are nested: a row counts toward the year only if its year
                    // matches dateFrom, toward the month only if it also shares year and month,
                    // and toward the day only if the full date matches. Unlike the TryParse calls,
                    // Convert.ToDateTime throws when dateFrom cannot be parsed.
                    if (DBTool.ToDateString(drThree["上报时间"], "yyyy") == DBTool.ToDateString(Convert.ToDateTime(dateFrom), "yyyy"))
                    {
                        YearNewAdd++;
                        if (DBTool.ToDateString(drThree["上报时间"], "yyyy-MM") == DBTool.ToDateString(Convert.ToDateTime(dateFrom), "yyyy-MM"))
                        {
                            MonthNewAdd++;
                            if (DBTool.ToDateString(drThree["上报时间"], "yyyy-MM-dd") == DBTool.ToDateString(Convert.ToDateTime(dateFrom), "yyyy-MM-dd"))
                            {
                                DayNewAdd++;
                            }
                        }
                    }
                }
                // Level tallies are not limited to the year. They cover every row the query
                // returned, including the previous year's rows, and all rows when no dateFrom was
                // given. Levels other than 一级, 二级 and 三级 are ignored.
                if (drThree["管控级别"].ToString() == "三级")
                {
                    ThreeLevel++;
                }
                else if (drThree["管控级别"].ToString() == "二级")
                {
                    TwoLevel++;
                }
                else if (drThree["管控级别"].ToString() == "一级")
                {
                    OneLevel++;
                }
            }

            // For example, 12 events carried over from earlier years plus 30 reported so far in
            // year Y give YearTotal 42.
            YearTotal = YearEndAdd + YearNewAdd;  //年初至今施工点总数

            #endregion

            #region 年初至今关闭工单数量
            int YearFinishTotal = 0;
            // The placeholders {0} and {1} are filled below with the start of the year and the
            // exclusive end of the chosen day. The resulting count covers events closed (已处理) by
            // update time within that span.
            string yearFinishTotalSql = "select count(*) as 关闭数量 from 第三方施工事件表 where 更新时间 >= '{0}' and 更新时间 < '{1}' and 事件状态 in ('已处理')";
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                DateTime dt = new DateTime();
                DateTime.TryParse(dateFrom, out dt);
                dt = dt.AddDays(1);
                // For dateFrom in year Y, the range runs from the first of January of Y at
                // midnight to the start of the day after dateFrom. The year prefix comes from a
                // re-parse with Convert.ToDateTime, which throws on unparseable input.
                yearFinishTotalSql = string.Format(yearFinishTotalSql, DBTool.ToDateString(Convert.ToDateTime(dateFrom), "yyyy") + "-1-1 00:00:00", dt.ToString());
            }
            else
            {
                // Without dateFrom the range is the first of January of the current year through
                // the end of today.
                yearFinishTotalSql = string.Format(yearFinishTotalSql, DateTime.Now.Year + "-1-1 00:00:00", DateTime.Today.AddDays(1).ToString());
            }

            if (!string.IsNullOrWhiteSpace(station))
            {
                yearFinishTotalSql += " and 上报站点 like '%" + EscapeSql(station) + "%'";
            }
            if (!string.IsNullOrWhiteSpace(constructCycle))
            {
                yearFinishTotalSql += " and 施工工期 = '" + EscapeSql(constructCycle) + "'";
            }
            if (!string.IsNullOrWhiteSpace(area))
            {
                string iDsStr = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));
                yearFinishTotalSql += " and 所属区域 in (" + iDsStr + " )";
            }
            DataTable yearTotalTable = DatabaseHelper.Instance.ExecuteDataTable(yearFinishTotalSql, out errMsg);
            if (yearTotalTable == null || errMsg != "")
            {
                statusCode = "1201";
                return ret;
            }
            YearFinishTotal = Convert.ToInt32(yearTotalTable.Rows[0]["关闭数量"]);
            #endregion

            #region 中压和进入小区的数量
            // These two values are fixed rather than queried. They pass unchanged into MiddlePress
            // and YieldPipe and into the export's 中压 and 庭院 cells.
            int MiddlePress = 242;
            int YieldPipe = 217;
            #endregion

            #region 小区存在个数
            // Village stays an empty string when the map service named by the MapServerName app
            // setting is unavailable or lacks the layer searched below. Otherwise it holds
            // whatever SingleDeviceCollect returns, which may be null.
            string Village = "";   //小区 的数量 
            string MapServerName = System.Configuration.ConfigurationManager.AppSettings["MapServerName"].ToString();
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapinfo = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(MapServerName);
            if (mapinfo == null)
            {
                Village = "";
            }
            else
            {
                // The envelope string is "xmin,ymin,xmax,ymax" of the map's initial extent, so the
                // query covers the whole default map view.
                string envelopeStr = mapinfo.InitialExtent.XMin.ToString() + "," + mapinfo.InitialExtent.YMin.ToString() + "," + mapinfo.InitialExtent.XMax.ToString() + "," + mapinfo.InitialExtent.YMax.ToString();
                string layerId = "";
                // Only the first layer whose FeatureName is exactly 庭院点 is used; its ID is kept as
                // a string and converted to an int below.
                foreach (Peldavia.MapGISCitySvr.Lawer.Map.FeatureLayer feaLayer in mapinfo.Layers)
                {
                    if (feaLayer.FeatureName == "庭院点")
                    {
                        layerId = feaLayer.ID;
                        break;
                    }
                }
                if (!string.IsNullOrWhiteSpace(layerId))
                {
                    // The "Envelope" geometry type makes SingleDeviceCollect take its rectangle
                    // branch, which reads the extent back through GetQueryEnvelope.
                    Peldavia.MapGISCitySvr.Lawer.Map.Filter_Con_Geom LayFilter = new Peldavia.MapGISCitySvr.Lawer.Map.Filter_Con_Geom("Envelope", envelopeStr, 1, 0);
                    Village = this.SingleDeviceCollect(MapServerName, Convert.ToInt32(layerId), "", LayFilter);
                }
            }
            #endregion

            #region 施工工期管控
            //事件的工期管控责任人
            string inTopSql = @"Select T1.t1_事件编号,T2.名称 as 责任人 from
                                                    (select a.* from ( select t.*, row_number() over (partition by t.t1_事件编号 order by t3_上报时间 desc) rn from 
                                                    (select t1.事件编号 as t1_事件编号,t2.工单编号,t3.上报时间 as t3_上报时间
                                                    from 第三方施工事件表 t1 left join 工单流程状态表 t2 on t1.事件编号=t2.事件编号
                                                    left join 第三方施工监管表 t3 WITH(INDEX=MI_第三方施工监管表_第三方施工日报表) on t2.工单编号=t3.工单编号
                                                    where (t2.流程名称 = '施工管控流程' or t2.流程名称 = '施工巡视流程') and t1.事件状态 in ('待处理','待审核','处理中')";
            // inTopSql picks, for each open event (待处理, 待审核 or 处理中) that has a control or patrol
            // work order, the work order whose latest supervision record is newest. row_number
            // over 事件编号 ordered by report time descending, with rn=1, keeps one row per event.
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                DateTime dt = new DateTime();
                DateTime.TryParse(dateFrom, out dt);
                dt = dt.AddDays(1);
                inTopSql += " and t1.上报时间 < '" + dt.ToString() + "'";
            }

            if (!string.IsNullOrWhiteSpace(station))
                inTopSql += " and t1.上报站点 like '%" + EscapeSql(station) + "%'";
            if (!string.IsNullOrWhiteSpace(constructCycle))
                inTopSql += " and t1.施工工期 = '" + EscapeSql(constructCycle) + "'";
            if (!string.IsNullOrWhiteSpace(area))
            {
                string iDsStr = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));
                inTopSql += " and t1.所属区域 in (" + iDsStr + " )";
            }

            // The second half finds each work order's responsible person. Among its flow steps at
            // the node 接单 it keeps the highest 流水号, then maps that step's 承办人ID to the user name
            // in FLOW_USERS. Events without such a step get a null 责任人.
            inTopSql += @") t ) a  where a.rn=1) T1 left join 
                                                (select A.案件编号,B.名称 from (select a.* from   (select t.*,row_number() over (partition by t.案件编号 order by t.流水号 desc) rn from
                                                (Select t1.案件编号,t1.流水号,t1.承办人ID from LANDFLOWGLOB t1 left join FLOWCTRLTBL t2 on t1.流程ID = t2.流程ID
                                                left join FLOWNODE t3 on t1.活动ID = t3.活动ID
                                                where (t2.流程名称 = '施工管控流程' or 流程名称 = '施工巡视流程') and t3.节点名称 = '接单') t) a  where a.rn=1) A left join
                                                FLOW_USERS B on A.承办人ID = B.用户ID) T2 on T1.工单编号 = T2.案件编号";
            string inTopSqlSumm = inTopSql;

            //公共    
            string topSql = @"select a.* from ( select t.*, row_number() over (partition by t.t1_事件编号 order by t3_上报时间 desc) rn from 
                                       (select t1.事件编号 as t1_事件编号,t1.是否需要监护 as t1_是否需要监护,t1.监护记录 as t1_监护记录,t3.施工动态 as t3_施工动态,t3.施工方式描述 as t3_施工方式描述,t3.施工设备描述 as t3_施工设备描述,t3.上报时间 as t3_上报时间
                                        from 第三方施工事件表 t1 
                                        left join 工单流程状态表 t2 on t1.事件编号=t2.事件编号
                                        left join 第三方施工监管表 t3 WITH(INDEX=MI_第三方施工监管表_第三方施工日报表) on t2.工单编号=t3.工单编号
                                        where t2.流程名称 = '施工管控流程' and t3.工单编号 != '' and t1.事件状态 in ('待处理','待审核','处理中')";
            // Control-flow supervision records are limited to those reported on dateFrom's day, or
            // today when no date is given, so the dynamic, method and equipment columns reflect
            // only that day's reports.
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                DateTime dt = new DateTime();
                DateTime.TryParse(dateFrom, out dt);
                DateTime nextdt = new DateTime();
                DateTime.TryParse(dateFrom, out nextdt);
                nextdt = nextdt.AddDays(1);
                topSql += string.Format(" and t3.上报时间 >= '{0}' and t3.上报时间 < '{1}'", dt.ToString(), nextdt.ToString());
            }
            else
            {
                topSql += string.Format(" and t3.上报时间 >= '{0}' and t3.上报时间 < '{1}'", DateTime.Today.ToString(), DateTime.Today.AddDays(1));
            }
            if (!string.IsNullOrWhiteSpace(station))
                topSql += " and t1.上报站点 like '%" + EscapeSql(station) + "%'";
            if (!string.IsNullOrWhiteSpace(constructCycle))
                topSql += " and t1.施工工期 = '" + EscapeSql(constructCycle) + "'";
            if (!string.IsNullOrWhiteSpace(area))
            {
                string iDsStr = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));
                topSql += " and t1.所属区域 in (" + iDsStr + " )";
            }
            // rn=1 keeps one row per event: the supervision record with the latest report time
            // within the day.
            topSql += ") t ) a  where a.rn=1";

            //巡视的
            string midSql = @"select a.* from ( select t.*, row_number() over (partition by t.t1_事件编号 order by t3_上报时间 desc) rn from 
                                       (select t1.事件编号 as t1_事件编号,t1.是否需要监护 as t1_是否需要监护,t1.监护记录 as t1_监护记录,
                                       t3.施工动态 as t3_施工动态,t3.施工方式描述 as t3_施工方式描述,t3.施工设备描述 as t3_施工设备描述,t3.上报时间 as t3_上报时间
                                        from 第三方施工事件表 t1 
                                        left join 工单流程状态表 t2 on t1.事件编号=t2.事件编号
                                        left join 第三方施工监管表 t3 WITH(INDEX=MI_第三方施工监管表_第三方施工日报表) on t2.工单编号=t3.工单编号
                                        where t1.事件编号 not in (select T.t1_事件编号 from  ";
            // Patrol-flow records are used only for events absent from the control-flow result.
            // The NOT IN subquery embeds the full topSql text, so control records take precedence
            // and each event appears once in the union below.
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                DateTime dt = new DateTime();
                DateTime.TryParse(dateFrom, out dt);
                DateTime nextdt = new DateTime();
                DateTime.TryParse(dateFrom, out nextdt);
                nextdt = nextdt.AddDays(1);
                midSql += string.Format(@" ({0})T) and t2.流程名称 = '施工巡视流程' and t3.工单编号 != '' and t1.事件状态 in ('待处理','待审核','处理中') 
                and t3.上报时间 >= '{1}' and t3.上报时间 < '{2}'", topSql, dt.ToString(), nextdt.ToString()); //时间筛选
            }
            else
            {
                midSql += string.Format(@" ({0})T) and t2.流程名称 = '施工巡视流程' and t3.工单编号 != '' and t1.事件状态 in ('待处理','待审核','处理中') 
                and t3.上报时间 >= '{1}' and t3.上报时间 < '{2}'", topSql, DateTime.Today.ToString(), DateTime.Today.AddDays(1)); //时间筛选
            }
            if (!string.IsNullOrWhiteSpace(station))
                midSql += " and t1.上报站点 like '%" + EscapeSql(station) + "%'";
            if (!string.IsNullOrWhiteSpace(constructCycle))
                midSql += " and t1.施工工期 = '" + EscapeSql(constructCycle) + "'";
            if (!string.IsNullOrWhiteSpace(area))
            {
                string iDsStr = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));
                midSql += " and t1.所属区域 in (" + iDsStr + " )";
            }
            midSql += ") t ) a  where a.rn=1";
            // The union of the two sets gives at most one supervision row per event, joined later
            // as C1.
            string leftSql = string.Format("({0}) union ({1})", topSql, midSql);


            //照片
            string topSql_2 = @"select a.* from ( select t.*, row_number() over (partition by t.t1_事件编号 order by t3_上报时间 desc) rn from 
                                   (select t1.事件编号 as t1_事件编号,t3.现场照片 as 现场照片2,t3.上报时间 as t3_上报时间
                                    from 第三方施工事件表 t1 
                                    left join 工单流程状态表 t2 on t1.事件编号=t2.事件编号
                                    left join 第三方施工监管表 t3 WITH(INDEX=MI_第三方施工监管表_第三方施工日报表) on t2.工单编号=t3.工单编号
                                    where t2.流程名称 = '施工管控流程' and t3.工单编号 != '' and t1.事件状态 in ('待处理','待审核','处理中') and t3.现场照片 is not null and t3.现场照片 != ''";
            // Photos are picked the same way as the supervision rows, but only from records whose
            // 现场照片 is non-null and non-empty. An event can therefore get a photo from an earlier
            // record of the same day even when its latest record has none.
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                DateTime dt = new DateTime();
                DateTime.TryParse(dateFrom, out dt);
                DateTime nextdt = new DateTime();
                DateTime.TryParse(dateFrom, out nextdt);
                nextdt = nextdt.AddDays(1);
                topSql_2 += string.Format(" and t3.上报时间 >= '{0}' and t3.上报时间 < '{1}'", dt.ToString(), nextdt.ToString());
            }
            else
            {
                topSql_2 += string.Format(" and t3.上报时间 >= '{0}' and t3.上报时间 < '{1}'", DateTime.Today.ToString(), DateTime.Today.AddDays(1));
            }
            if (!string.IsNullOrWhiteSpace(station))
                topSql_2 += " and t1.上报站点 like '%" + EscapeSql(station) + "%'";
            if (!string.IsNullOrWhiteSpace(constructCycle))
                topSql_2 += " and t1.施工工期 = '" + EscapeSql(constructCycle) + "'";
            if (!string.IsNullOrWhiteSpace(area))
            {
                string iDsStr = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));
                topSql_2 += " and t1.所属区域 in (" + iDsStr + " )";
            }
            topSql_2 += ") t ) a  where a.rn=1";
            string midSql_2 = @"select a.* from ( select t.*, row_number() over (partition by t.t1_事件编号 order by t3_上报时间 desc) rn from 
                                   (select t1.事件编号 as t1_事件编号,t3.现场照片 as 现场照片2,t3.上报时间 as t3_上报时间
                                    from 第三方施工事件表 t1 
                                    left join 工单流程状态表 t2 on t1.事件编号=t2.事件编号
                                    left join 第三方施工监管表 t3 WITH(INDEX=MI_第三方施工监管表_第三方施工日报表) on t2.工单编号=t3.工单编号
                                    where t1.事件编号 not in (select T.t1_事件编号 from  ";
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                DateTime dt = new DateTime();
                DateTime.TryParse(dateFrom, out dt);
                DateTime nextdt = new DateTime();
                DateTime.TryParse(dateFrom, out nextdt);
                nextdt = nextdt.AddDays(1);
                midSql_2 += string.Format(@" ({0})T) and t2.流程名称 = '施工巡视流程' and t3.工单编号 != '' and t1.事件状态 in ('待处理','待审核','处理中') and t3.现场照片 is not null and t3.现场照片 != '' 
                and t3.上报时间 >= '{1}' and t3.上报时间 < '{2}'", topSql_2, dt.ToString(), nextdt.ToString());
            }
            else
            {
                midSql_2 += string.Format(@" ({0})T) and t2.流程名称 = '施工巡视流程' and t3.工单编号 != '' and t1.事件状态 in ('待处理','待审核','处理中') and t3.现场照片 is not null and t3.现场照片 != ''
                and t3.上报时间 >= '{1}' and t3.上报时间 < '{2}'", topSql_2, DateTime.Today.ToString(), DateTime.Today.AddDays(1));
            }
            if (!string.IsNullOrWhiteSpace(station))
                midSql_2 += " and t1.上报站点 like '%" + EscapeSql(station) + "%'";
            if (!string.IsNullOrWhiteSpace(constructCycle))
                midSql_2 += " and t1.施工工期 = '" + EscapeSql(constructCycle) + "'";
            if (!string.IsNullOrWhiteSpace(area))
            {
                string iDsStr = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));
                midSql_2 += " and t1.所属区域 in (" + iDsStr + " )";
            }
            midSql_2 += ") t ) a  where a.rn=1";
            // leftSql_2 becomes D1 in the final query, supplying 现场照片2 per event.
            string leftSql_2 = string.Format("({0}) union ({1})", topSql_2, midSql_2);

            // The final list starts from every open event (not 无效 or 已处理) in the event table. It
            // left-joins the responsible person (B1), the day's supervision row (C1) and the day's
            // photo (D1), so events without supervision that day still appear with empty columns.
            string whole = string.Format(@"select A1.*,B1.责任人,C1.t3_施工动态,C1.t3_施工方式描述,C1.t3_施工设备描述,C1.t1_是否需要监护,C1.t1_监护记录,D1.现场照片2 from 第三方施工事件表 A1 
                                         left join ({0}) B1 on A1.事件编号 = B1.t1_事件编号
                                         left join ({1}) C1 on A1.事件编号 = C1.t1_事件编号
                                         left join ({2}) D1 on A1.事件编号 = D1.t1_事件编号
                                         where A1.事件状态 not in ('无效','已处理')"
                                            , inTopSqlSumm, leftSql, leftSql_2);
            if (!string.IsNullOrWhiteSpace(station))
                whole += " and A1.上报站点 like '%" + EscapeSql(station) + "%'";
            if (!string.IsNullOrWhiteSpace(constructCycle))
                whole += " and A1.施工工期 = '" + EscapeSql(constructCycle) + "'";
            if (!string.IsNullOrWhiteSpace(area))
            {
                string iDsStr = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));
                whole += " and A1.所属区域 in (" + iDsStr + " )";
            }
            // Only an upper bound applies, so long-running events reported on any earlier day are
            // listed alongside the chosen day's new ones.
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                DateTime dt = new DateTime();
                DateTime.TryParse(dateFrom, out dt);
                dt = dt.AddDays(1);
                whole += " and A1.上报时间 < '" + dt.ToString() + "'";
            }
            // Ascending report time fixes the order of rows, which in turn fixes the sequence
            // numbers assigned below and the row order in the export.
            whole += " order by A1.上报时间 asc";
            DataTable dtWhole = DatabaseHelper.Instance.ExecuteDataTable(whole, out errMsg);
            // Failure here returns status 1002 with a list holding one empty report, unlike the
            // earlier 1201 failures, which return an empty list.
            if (dtWhole == null || errMsg != "")
            {
                statusCode = "1002";
                ret.Add(resReport);
                return ret;
            }

            #endregion

            #region 将所有数据写入施工事件列表
            int rowCount = 0;   //序号
            foreach (DataRow drWhole in dtWhole.Rows)
            {
                // IDs are 1-based positions in the result order, not database keys.
                ThirdConstructionEvent oneEvent = new ThirdConstructionEvent();
                oneEvent.ID = (++rowCount).ToString();
                oneEvent.EventCode = DBTool.ToString(drWhole["事件编号"]);              //编号
                oneEvent.ConstructionPlace = DBTool.ToString(drWhole["施工点名称"]);
                oneEvent.Undertasker = DBTool.ToString(drWhole["责任人"]);
                oneEvent.ConstructionDynamic = DBTool.ToString(drWhole["t3_施工动态"]);
                oneEvent.ConstructionWayDescribe = DBTool.ToString(drWhole["t3_施工方式描述"]);
                oneEvent.ConstructionEquipmentDescribe = DBTool.ToString(drWhole["t3_施工设备描述"]);
                oneEvent.NeedWatch = DBTool.ToString(drWhole["t1_是否需要监护"]);
                oneEvent.WatchRecord = DBTool.ToString(drWhole["t1_监护记录"]);
                oneEvent.LivePictures = DBTool.ToString(drWhole["现场照片2"]);
                // When no photo was uploaded with the day's supervision record, the event's own
                // 现场图片 column is used instead.
                if (string.IsNullOrWhiteSpace(oneEvent.LivePictures))
                    oneEvent.LivePictures = DBTool.ToString(drWhole["现场图片"]);

                oneEvent.ConstructionScheme = DBTool.ToString(drWhole["施工方案"]);
                oneEvent.ConstructionWay = DBTool.ToString(drWhole["施工方式"]);
                oneEvent.probeComplete = DBTool.ToString(drWhole["是否完成探管"]);
                // Date columns are reformatted as yyyy/MM/dd through DBTool.ToDateString; the
                // other columns are copied as strings.
                oneEvent.TubeTime = DBTool.ToDateString(drWhole["探管时间"], "yyyy/MM/dd");
                oneEvent.ApplyWay = DBTool.ToString(drWhole["敷设方式"]);
                oneEvent.PipeType = DBTool.ToString(drWhole["管线类型"]);
                oneEvent.PipeControlLevel = DBTool.ToString(drWhole["管控级别"]);
                oneEvent.ProtectionAndNotification = DBTool.ToString(drWhole["保护协议及告知函"]);
                oneEvent.UndergroundSpace = DBTool.ToString(drWhole["地下空间"]);
                oneEvent.BeginTime = DBTool.ToDateString(drWhole["开工时间"], "yyyy/MM/dd");
                oneEvent.PipeSize = DBTool.ToString(drWhole["管径"]);
                oneEvent.ConstructionPipeDistance = DBTool.ToString(drWhole["施工点与管道距离"]);
                oneEvent.UndergroundSpacePosition = DBTool.ToString(drWhole["地下空间位置"]);
                oneEvent.UndergroundSpacePositionRelation = DBTool.ToString(drWhole["地下空间位置关系"]);
                oneEvent.UndergroundSpacePositionDescribe = DBTool.ToString(drWhole["地下空间位置描述"]);
                oneEvent.MaxPore = DBTool.ToString(drWhole["穿越最大扩孔孔径"]);
                oneEvent.ValueNum = DBTool.ToString(drWhole["阀门数量"]);
                oneEvent.ValueStatus = DBTool.ToString(drWhole["阀门状态"]);
                oneEvent.WorkClose = DBTool.ToString(drWhole["是否符合作业关闭条件"]);
                oneEvent.ConstructionPrevent = DBTool.ToString(drWhole["警示标志"]);
                oneEvent.ConstructionType = DBTool.ToString(drWhole["施工类型"]);
                oneEvent.PipeHeight = DBTool.ToString(drWhole["管道埋深"]);
                oneEvent.PipeControlType = DBTool.ToString(drWhole["管控类型"]);
                oneEvent.probeWay = DBTool.ToString(drWhole["探管方式"]);
                oneEvent.StopGasConstruction = DBTool.ToString(drWhole["是否需要停气施工"]);
                oneEvent.EmergencyGasSolution = DBTool.ToString(drWhole["应急预案及气源保障方案"]);
                oneEvent.ConstructionDepart = DBTool.ToString(drWhole["施工单位"]);
                oneEvent.PipeMaterial = DBTool.ToString(drWhole["管道材质"]);
                oneEvent.PositionRelation = DBTool.ToString(drWhole["位置关系"]);
                oneEvent.ProtectSolution = DBTool.ToString(drWhole["保护方案是否制定"]);
                oneEvent.BuildingLine = DBTool.ToString(drWhole["是否进入建筑红线"]);
                oneEvent.EmergencySolution = DBTool.ToString(drWhole["应急预案方案"]);
                oneEvent.BuildDepart = DBTool.ToString(drWhole["建设单位"]);
                oneEvent.LawFull = DBTool.ToString(drWhole["合规性手续是否齐全"]);
                oneEvent.InnerCooperation = DBTool.ToString(drWhole["内部协同"]);
                oneEvent.PipeinConstructionArea = DBTool.ToString(drWhole["施工区域内燃气管道"]);
                oneEvent.PipeProperty = DBTool.ToString(drWhole["燃气管道属性"]);
                oneEvent.PipeRunCondition = DBTool.ToString(drWhole["燃气管道运行情况"]);
                oneEvent.PipeSafeguardProcedure = DBTool.ToString(drWhole["燃气管道保护措施"]);
                oneEvent.PhoneEvidence = DBTool.ToString(drWhole["是否拍照取证"]);

                oneEvent.BuildContactMan = DBTool.ToString(drWhole["施工方联系人"]);
                oneEvent.BuildContactPhone = DBTool.ToString(drWhole["施工方联系人电话"]);
                oneEvent.ConstructionContactMan = DBTool.ToString(drWhole["建设方联系人"]);
                oneEvent.ConstructionContactPhone = DBTool.ToString(drWhole["建设方联系人电话"]);
                // Name and phone are combined into one display string: both present gives
                // "name,phone", one present gives just that one, and neither gives an empty
                // string. The export later prints this value in a single cell.
                if (!string.IsNullOrWhiteSpace(oneEvent.BuildContactMan) && !string.IsNullOrWhiteSpace(oneEvent.BuildContactPhone))
                {
                    oneEvent.BuildContactWay = oneEvent.BuildContactMan + "," + oneEvent.BuildContactPhone;
                }
                else if (string.IsNullOrWhiteSpace(oneEvent.BuildContactMan) && string.IsNullOrWhiteSpace(oneEvent.BuildContactPhone))
                {
                    oneEvent.BuildContactWay = "";
                }
                else if (!string.IsNullOrWhiteSpace(oneEvent.BuildContactMan))
                {
                    oneEvent.BuildContactWay = oneEvent.BuildContactMan;
                }
                else
                {
                    oneEvent.BuildContactWay = oneEvent.BuildContactPhone;
                }
                // The same rule applied to the construction-side contact, so a contact with only
                // phone "123" becomes "123".
                if (!string.IsNullOrWhiteSpace(oneEvent.ConstructionContactMan) && !string.IsNullOrWhiteSpace(oneEvent.ConstructionContactPhone))
                {
                    oneEvent.ConstructionContactWay = oneEvent.ConstructionContactMan + "," + oneEvent.ConstructionContactPhone;
                }
                else if (string.IsNullOrWhiteSpace(oneEvent.ConstructionContactMan) && string.IsNullOrWhiteSpace(oneEvent.ConstructionContactPhone))
                {
                    oneEvent.ConstructionContactWay = "";
                }
                else if (!string.IsNullOrWhiteSpace(oneEvent.ConstructionContactMan))
                {
                    oneEvent.ConstructionContactWay = oneEvent.ConstructionContactMan;
                }
                else
                {
                    oneEvent.ConstructionContactWay = oneEvent.ConstructionContactPhone;
                }

                resReport.EventRow.Add(oneEvent);
            }
            #endregion

            #region set
            // All counters are stored as strings because the report object and the spreadsheet
            // cells take text.
            resReport.Today = Today.ToString();
            resReport.DayNewAdd = DayNewAdd.ToString();
            resReport.MonthNewAdd = MonthNewAdd.ToString();
            resReport.YearNewAdd = YearNewAdd.ToString();
            resReport.OneLevel = OneLevel.ToString();
            resReport.TwoLevel = TwoLevel.ToString();
            resReport.ThreeLevel = ThreeLevel.ToString();
            resReport.YearTotal = YearTotal.ToString();
            resReport.YearFinishTotal = YearFinishTotal.ToString();
            resReport.MiddlePress = MiddlePress.ToString();
            resReport.YieldPipe = YieldPipe.ToString();
            resReport.Village = Village;
            #endregion
            // The success path always returns exactly one report, so callers index ret[0].
            ret.Add(resReport);
            return ret;
        }


        public string SingleDeviceCollect(string MapServerName, int layerID, string layerFilter, Peldavia.MapGISCitySvr.Lawer.Map.Filter_Con_Geom FilterCon)
        {
            // Sends a single-layer collect request to the GIS server behind the named map service.
            // It builds the request from the map's data-source settings and the filter's geometry,
            // decodes the reply into a DataSet, and returns the text of the first table's first
            // row, second column. It throws when the service is missing or a point filter is
            // invalid, and returns null when the request fails or the server flags an error.
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo map = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(MapServerName);
            if (map == null)
            {
                throw new Exception("服务不存在");
            }
            //初始化访问GIS服务端的类对象
            Peldavia.MapgisK9.GisSever.Client.GisSeverClient sc = new Peldavia.MapgisK9.GisSever.Client.GisSeverClient();
            // The client is initialised from the map data source: DSN as the server string, Aux1
            // parsed as an integer, and Aux2 used below as the map name. A non-numeric Aux1 throws
            // FormatException.
            sc.InitWebSvr(map.LayersInfo.MapDataSource.DSN, Int32.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            Peldavia.MapGISCitySvr.Plug.ServiceManage.PwSingleDevCollectOpr pwSingle = new Peldavia.MapGISCitySvr.Plug.ServiceManage.PwSingleDevCollectOpr();
            pwSingle.mapName = map.LayersInfo.MapDataSource.Aux2;
            // The operation name selects the server-side collect routine. nLayerID and strCon
            // restrict it to one layer and an optional attribute condition, which is empty when
            // called from the daily report.
            pwSingle.opName = "GVP_QueryOper.SingleDevCollect";
            pwSingle.nLayerID = layerID;
            pwSingle.strCon = layerFilter;
            //生成查询控制条件
            switch (FilterCon.GeometryType)
            {
                // The filter's GeometryType string chooses how the spatial condition is encoded.
                // Point uses a centre and radius, line or polygon uses a vertex array, and
                // Envelope uses a rectangle; any other string sends the special type with no
                // geometry.
                case "Point":
                    {
                        pwSingle.nGeomType = Convert.ToInt16(Peldavia.MapGISCitySvr.Plug.ServiceManage.QUERY_RTYPE.enumGEO_POINT);
                        Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot dotCenter = new Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot();
                        Peldavia.MapGISCitySvr.Lawer.Base.MapPoint cenPoint = new Peldavia.MapGISCitySvr.Lawer.Base.MapPoint();
                        double rad = 0;
                        // GetQueryPoint must succeed to supply the centre and radius; otherwise
                        // the request is abandoned with an exception rather than sent without
                        // geometry.
                        if (!FilterCon.GetQueryPoint(out cenPoint, out rad))
                        {
                            throw new Exception("点击查询参数非法");
                        }
                        dotCenter.x = cenPoint.X;
                        dotCenter.y = cenPoint.Y;
                        pwSingle.center = dotCenter;
                        pwSingle.dRad = rad;
                        break;
                    }
                case "Polyline":
                case "Polygon":
                    {
                        pwSingle.nGeomType = Convert.ToInt16(Peldavia.MapGISCitySvr.Plug.ServiceManage.QUERY_RTYPE.enumGEO_LINEPOLY);
                        List<Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot> lstDots = new List<Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot>();
                        // Only the first ring, Pts(0), of the query polygon is sent. nPolyLen must
                        // equal the array length, so both are set from the same list.
                        foreach (Peldavia.MapGISCitySvr.Lawer.Base.MapPoint pt in FilterCon.GetQueryPolygon().Pts(0))
                        {
                            Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot dot = new Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot();
                            dot.x = pt.X;
                            dot.y = pt.Y;
                            lstDots.Add(dot);
                        }
                        pwSingle.pPolyXY = lstDots.ToArray();
                        pwSingle.nPolyLen = lstDots.Count;
                        break;
                    }
                case "Envelope":
                    {
                        pwSingle.nGeomType = Convert.ToInt16(Peldavia.MapGISCitySvr.Plug.ServiceManage.QUERY_RTYPE.enumGEO_RECT);
                        Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Rect dr = new Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Rect();
                        // Each bound is read through its own GetQueryEnvelope call; all four must
                        // come from the same envelope for the rectangle to be consistent.
                        dr.xmin = FilterCon.GetQueryEnvelope().XMin;
                        dr.ymin = FilterCon.GetQueryEnvelope().YMin;
                        dr.xmax = FilterCon.GetQueryEnvelope().XMax;
                        dr.ymax = FilterCon.GetQueryEnvelope().YMax;
                        pwSingle.rect = dr;
                        break;
                    }
                default:
                    pwSingle.nGeomType = Convert.ToInt16(Peldavia.MapGISCitySvr.Plug.ServiceManage.QUERY_RTYPE.enumGEO_SPECIAL);
                    break;
            }
            Peldavia.MapgisK9.GisSever.Client.BasDefine.BaseResultInfo ret;
            try
            {
                // Any exception from the network call is swallowed and reported as a null result,
                // as is a reply whose ErrFlag is not 1.
                ret = sc.SendRequest(pwSingle);
            }
            catch
            {
                return null;
            }
            if (ret.ErrFlag != 1)
            {
                return null;
            }
            DataSet ds = new DataSet();
            // The reply bytes are decoded with Encoding.Default, the system's ANSI code page on
            // .NET Framework, before being parsed as XML into a DataSet.
            String strResult = System.Text.Encoding.Default.GetString(ret.rtnData, 0, ret.rtnData.Length);
            Peldavia.MapGISCitySvr.Lawer.Base.Tools.GetDSFromXML(strResult, out ds);
            // The return assumes at least one table with one row and two columns; an empty reply
            // throws here instead of returning null.
            return ds.Tables[0].Rows[0][1].ToString();
        }

        /// <summary>
        /// 根据事件名称获取该事件的区域列表  
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <returns></returns>
        public static Results<string> FetchAreaListByEventName(string eventName)
        {
            // Looks up the event's main table in 工单事件配置表, then lists that table's distinct
            // non-empty 所属区域 values. A blank eventName returns status 2001 with no data. Any
            // lookup or query failure is caught and reported as 1004, with the message prefixed
            // "查询失败:".
            Results<string> ret = new Results<string>();
            string errMsg = "";

            try
            {
                if (string.IsNullOrWhiteSpace(eventName))
                {
                    ret.say.errMsg = "未传入参数";
                    ret.say.statusCode = "2001";
                    return ret;
                }

                string sql = "select 事件主表 from 工单事件配置表 where 事件名称 = '" + EscapeSql(eventName) + "'";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // A missing configuration row throws with the current errMsg, which is empty when
                // the query ran but found nothing, so the reported message ends after the prefix.
                if (dt == null || errMsg != "" || dt.Rows.Count == 0)
                    throw new Exception(errMsg);
                string tableName = dt.Rows[0]["事件主表"].ToString();
                // The table name comes from the configuration row and is inserted into the SQL
                // without brackets or escaping.
                string selSql = string.Format("select distinct 所属区域 from  {0} where 所属区域 is not null and 所属区域 != ''", tableName);
                DataTable selTab = DatabaseHelper.Instance.ExecuteDataTable(selSql, out errMsg);
                if (selTab == null || errMsg != "")
                    throw new Exception("查询失败");
                List<string> areaList = new List<string>();
                foreach (DataRow dataRow in selTab.Rows)
                {
                    areaList.Add(dataRow["所属区域"].ToString());
                }
                ret.getMe = areaList;
            }
            catch (Exception ex)
            {
                ret.say.errMsg = "查询失败:" + ex.Message;
                ret.say.statusCode = "1004";
            }
            return ret;
        }

        /// <summary>
        /// 根据事件名称获取该事件的站点列表
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <returns></returns>
        public static Results<string> GetStationListByEventName(string eventName)
        {
            // Same lookup as FetchAreaListByEventName, but lists report stations. Each stored 上报站点
            // may hold several comma-separated stations, which are split apart and de-duplicated.
            Results<string> ret = new Results<string>();
            string errMsg = "";

            try
            {
                if (string.IsNullOrWhiteSpace(eventName))
                {
                    ret.say.errMsg = "未传入参数";
                    ret.say.statusCode = "2001";
                    return ret;
                }

                string sql = "select 事件主表 from 工单事件配置表 where 事件名称 = '" + EscapeSql(eventName) + "'";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dt == null || errMsg != "" || dt.Rows.Count == 0)
                    throw new Exception(errMsg);
                string tableName = DBTool.ToString(dt.Rows[0]["事件主表"]);
                string selSql = string.Format("select distinct 上报站点 from {0}", tableName);
                DataTable selTab = DatabaseHelper.Instance.ExecuteDataTable(selSql, out errMsg);
                if (selTab == null || errMsg != "")
                    throw new Exception("查询失败");
                List<string> stationList = new List<string>();
                foreach (DataRow dataRow in selTab.Rows)
                {
                    //上报站点可能是以逗号分隔的多个站点
                    if (dataRow["上报站点"].ToString().Trim(',').IndexOf(',') > 0)
                    {
                        // Outer commas are trimmed first, so ",A,B," splits into "A" and "B",
                        // while ",A," is added as "A". An empty or null station adds an empty
                        // string to the list.
                        string[] noticeType = dataRow["上报站点"].ToString().Trim(',').Split(',');
                        foreach (string str in noticeType)
                        {
                            stationList.Add(str);
                        }
                    }
                    else
                    {
                        stationList.Add(dataRow["上报站点"].ToString().Trim(','));
                    }
                    //去重
                    stationList = stationList.Distinct().ToList();
                }
                // The list is de-duplicated after every row, so by the end each station appears
                // once, in first-seen order.
                ret.getMe = stationList;
            }
            catch (Exception ex)
            {
                ret.say.errMsg = "查询失败:" + ex.Message;
                ret.say.statusCode = "1004";
            }
            return ret;
        }

        /// <summary>
        /// 第三方施工监管日报表导出
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="constructCycle"></param>
        /// <param name="area"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetThirdConstructionPipeControlDayReportFormUrl(string userID, string dateFrom, string dateTo, string station, string constructCycle, string area, out string statusCode, out string errMsg)
        {
            // Exports the daily report from GetThirdConstructionPipeControlDayReportForm as an
            // .xls file. It returns a one-element list holding the file's path relative to the
            // site root, or an empty list on any failure, with the reason in statusCode and
            // errMsg.
            statusCode = "0000";
            errMsg = "";
            List<string> ret = new List<string>();

            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "1001";
                errMsg = "用户未登录或已退出";
                return ret;
            }
            // Status and message come straight from the report builder. A non-empty errMsg, or a
            // list without a report, stops the export before any file is created.
            List<ThirdConstructionReport> retData = GetThirdConstructionPipeControlDayReportForm(userID, dateFrom, dateTo, station, constructCycle, area, out statusCode, out errMsg);
            if (retData.Count == 0 || errMsg != "")
            {
                return ret;
            }
            ThirdConstructionReport reportMessage = retData[0];


            string savePath = "";
            // A fresh GUID folder per export keeps concurrent exports from overwriting each other,
            // since the file name itself is fixed.
            string uploadFileName = System.Guid.NewGuid().ToString();
            string savePath_relation = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + uploadFileName;
            // The physical folder is built by taking GetParent twice from the application base
            // directory and appending the relative path. The same relative path is returned to the
            // caller.
            savePath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + savePath_relation;
            if (!System.IO.Directory.Exists(savePath))
            {
                System.IO.Directory.CreateDirectory(savePath);
            }

            string fullName = savePath + "\\第三方施工监管日报表.xls";
            string returnSrc = savePath_relation + "\\第三方施工监管日报表.xls";
            // Photo names stored on events are resolved against this UploadFiles folder, under the
            // same root as the export folder.
            string realPath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UploadFiles\\";
            try
            {
                #region NPOI导出

                // HSSFWorkbook writes the legacy binary .xls format, which matches the .xls file
                // name above.
                NPOI.HSSF.UserModel.HSSFWorkbook book = new NPOI.HSSF.UserModel.HSSFWorkbook();

                // 添加 DocumentSummaryInformation
                NPOI.HPSF.DocumentSummaryInformation dsi = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "PeldaviaCyber";
                book.DocumentSummaryInformation = dsi;

                // 添加 SummaryInformation
                NPOI.HPSF.SummaryInformation si = NPOI.HPSF.PropertySetFactory.CreateSummaryInformation();
                si.Author = "PeldaviaCyber";
                si.LastAuthor = "PeldaviaCyber";
                si.CreateDateTime = DateTime.Now;
                book.SummaryInformation = si;

                // The sheet name must stay "Sheet1" because the picture code below fetches the
                // sheet again with GetSheet("Sheet1").
                NPOI.HSSF.UserModel.HSSFSheet sheet = book.CreateSheet("Sheet1") as NPOI.HSSF.UserModel.HSSFSheet;


                #region [设置单元格格式]

                /*************** 表头样式  *****************/
                NPOI.HSSF.UserModel.HSSFCellStyle altileStyle = book.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                NPOI.HSSF.UserModel.HSSFFont altileFt = book.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                // Header style: bold 12-point 宋体, centred both ways, with wrapping so long titles
                // break inside merged cells.
                altileFt.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Bold;
                altileFt.FontName = "宋体";
                altileFt.FontHeightInPoints = 12;
                altileStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                altileStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                altileStyle.WrapText = true;
                altileStyle.SetFont(altileFt);
                NPOI.HSSF.UserModel.HSSFCellStyle lastLineStyle = altileStyle;
                NPOI.HSSF.UserModel.HSSFCellStyle lastLineStyle1 = altileStyle;
                NPOI.HSSF.UserModel.HSSFCellStyle lastLineStyle2 = altileStyle;
                NPOI.HSSF.UserModel.HSSFCellStyle lastLineStyle3 = altileStyle;
                NPOI.HSSF.UserModel.HSSFCellStyle lastLineStyle4 = altileStyle;
                altileStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                lastLineStyle1.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                lastLineStyle2.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
                lastLineStyle3.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                /*************** 表头样式  *****************/

                /*************** 日期样式  *****************/
                NPOI.HSSF.UserModel.HSSFCellStyle dateStyle = book.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                // CloneStyleFrom copies the header style into a separate style, so switching to
                // left alignment affects only the date and footer rows.
                dateStyle.CloneStyleFrom(altileStyle);
                dateStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;

                /*************** 日期样式  *****************/

                /*************** 管网数据样式  *****************/
                NPOI.HSSF.UserModel.HSSFCellStyle titleStyle = book.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                // Section-heading style: the header look plus a patterned background fill.
                titleStyle.CloneStyleFrom(altileStyle);
                titleStyle.FillForegroundColor = 22;
                titleStyle.FillPattern = NPOI.SS.UserModel.FillPattern.LeastDots;
                titleStyle.FillBackgroundColor = 22;

                NPOI.HSSF.UserModel.HSSFCellStyle titleLastLineStyle = book.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                titleLastLineStyle.CloneStyleFrom(titleStyle);
                NPOI.HSSF.UserModel.HSSFCellStyle titleLastLineStyle1 = titleLastLineStyle;
                NPOI.HSSF.UserModel.HSSFCellStyle titleLastLineStyle2 = titleLastLineStyle;
                NPOI.HSSF.UserModel.HSSFCellStyle titleLastLineStyle3 = titleLastLineStyle;
                titleLastLineStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                titleLastLineStyle3.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
                titleLastLineStyle2.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                titleLastLineStyle1.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                /*************** 管网数据样式  *****************/

                #region 五字段信息

                NPOI.HSSF.UserModel.HSSFCellStyle fiveMessageLast = book.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                // Body text uses 10-point 宋体 with wrapping and centring; the style is applied to
                // every value cell below.
                NPOI.HSSF.UserModel.HSSFFont fiveMessageFont = book.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                fiveMessageFont.FontName = "宋体";
                fiveMessageFont.FontHeightInPoints = 10;
                NPOI.HSSF.UserModel.HSSFCellStyle fiveInMessage = fiveMessageLast;
                NPOI.HSSF.UserModel.HSSFCellStyle fiveInMessage1 = fiveMessageLast;
                NPOI.HSSF.UserModel.HSSFCellStyle fiveInMessage2 = fiveMessageLast;
                NPOI.HSSF.UserModel.HSSFCellStyle fiveInMessage3 = fiveMessageLast;
                fiveMessageLast.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                fiveInMessage1.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                fiveInMessage2.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
                fiveInMessage3.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                fiveMessageLast.WrapText = true;
                fiveMessageLast.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                fiveMessageLast.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                fiveMessageLast.SetFont(fiveMessageFont);
                NPOI.HSSF.UserModel.HSSFCellStyle fiveInMessageLeft = book.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                fiveInMessageLeft.CloneStyleFrom(fiveMessageLast);
                NPOI.HSSF.UserModel.HSSFCellStyle fiveInMessageLeft1 = fiveInMessageLeft;
                NPOI.HSSF.UserModel.HSSFCellStyle fiveInMessageLeft2 = fiveInMessageLeft;
                NPOI.HSSF.UserModel.HSSFCellStyle fiveInMessageLeft3 = fiveInMessageLeft;
                fiveInMessageLeft.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                fiveInMessageLeft3.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
                fiveInMessageLeft2.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                fiveInMessageLeft1.BorderTop = NPOI.SS.UserModel.BorderStyle.None;

                #endregion

                #endregion




                #region 当日工程表
                // Layout: row 0 title, row 1 date, rows 2 to 4 headline counters (labels,
                // sub-labels, values), row 5 section headings, then five rows per event and a
                // four-row footer. newRowIndex always points at the next row to create.
                int newRowIndex = 0;  //当前插入行的位置
                sheet.CreateRow(0).CreateCell(0).CellStyle = altileStyle;
                sheet.GetRow(0).GetCell(0).SetCellValue("第三方施工管控日报表");
                // The sheet spans 27 columns, indexes 0 to 26, so every full-width merge uses
                // 0..26.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(0, 0, 0, 26));
                newRowIndex++;

                //日期
                sheet.CreateRow(newRowIndex).CreateCell(0).CellStyle = dateStyle;
                string dateMessage = "日期：" + dateFrom;
                sheet.GetRow(newRowIndex).GetCell(0).SetCellValue(dateMessage);
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 0, 26));
                newRowIndex++;

                //首行编号
                sheet.CreateRow(newRowIndex).CreateCell(0).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(0).SetCellValue("管网数据");
                // "管网数据" fills columns 0 to 2 across rows 2 to 4, the block to the left of the
                // counter labels and values.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 2, 0, 2));
                //字段
                sheet.GetRow(newRowIndex).CreateCell(3).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(3).SetCellValue("本日施工点(处)");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 1, 3, 3));
                //
                sheet.GetRow(newRowIndex).CreateCell(4).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(4).SetCellValue("新增施工(处)");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 4, 6));
                //
                sheet.GetRow(newRowIndex).CreateCell(7).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(7).SetCellValue("管控级别(处)");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 7, 11));
                //
                sheet.GetRow(newRowIndex).CreateCell(12).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(12).SetCellValue("年度累计施工点(处)");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 1, 12, 13));
                //
                sheet.GetRow(newRowIndex).CreateCell(14).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(14).SetCellValue("年度累计完成施工点(处)");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 1, 14, 16));
                //
                sheet.GetRow(newRowIndex).CreateCell(17).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(17).SetCellValue("管网长度(km)");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 17, 18));
                //
                sheet.GetRow(newRowIndex).CreateCell(19).CellStyle = titleStyle;
                // NPOI column widths are in 1/256 of a character, so 7680 is 30 characters, 5120
                // is 20 and 12800 (for the photo column) is 50.
                sheet.SetColumnWidth(19, 7680);
                sheet.GetRow(newRowIndex).GetCell(19).SetCellValue("小区(个)");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 1, 19, 19));
                //
                sheet.GetRow(newRowIndex).CreateCell(20).CellStyle = titleStyle;
                sheet.SetColumnWidth(20, 5120);
                sheet.GetRow(newRowIndex).GetCell(20).SetCellValue("");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 1, 20, 20));
                //
                sheet.GetRow(newRowIndex).CreateCell(21).CellStyle = titleStyle;
                sheet.SetColumnWidth(21, 12800);
                sheet.GetRow(newRowIndex).GetCell(21).SetCellValue("现场照片");
                // Photo and the three opinion columns span four rows, from the label row through
                // the section-heading row.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 3, 21, 21));
                //
                sheet.GetRow(newRowIndex).CreateCell(22).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(22).SetCellValue("运营管理部意见");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 3, 22, 22));
                //
                sheet.GetRow(newRowIndex).CreateCell(23).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(23).SetCellValue("安全负责人意见");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 3, 23, 23));
                //
                sheet.GetRow(newRowIndex).CreateCell(24).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(24).SetCellValue("专员审核意见");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 3, 24, 24));
                //
                sheet.GetRow(newRowIndex).CreateCell(25).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(25).SetCellValue("检查人员及时间");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 1, 25, 26));
                newRowIndex++;

                //下
                sheet.CreateRow(newRowIndex).CreateCell(4).CellStyle = titleStyle;
                // Row 3 holds the sub-labels under the merged headings of row 2, such as day,
                // month and year under 新增施工 and the three control levels.
                sheet.GetRow(newRowIndex).GetCell(4).SetCellValue("每日");
                sheet.GetRow(newRowIndex).CreateCell(5).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(5).SetCellValue("月度");
                sheet.GetRow(newRowIndex).CreateCell(6).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(6).SetCellValue("年度");
                sheet.GetRow(newRowIndex).CreateCell(7).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(7).SetCellValue("一级");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 7, 8));
                sheet.GetRow(newRowIndex).CreateCell(9).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(9).SetCellValue("二级");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 9, 10));
                sheet.GetRow(newRowIndex).CreateCell(11).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(11).SetCellValue("三级");
                sheet.GetRow(newRowIndex).CreateCell(17).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(17).SetCellValue("中压");
                sheet.GetRow(newRowIndex).CreateCell(18).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(18).SetCellValue("庭院");
                newRowIndex++;

                // Row 4 carries the report's counters as text into the cells under their labels;
                // the one-level and two-level values sit in two-column merges to match their
                // labels.
                sheet.CreateRow(newRowIndex).CreateCell(3).CellStyle = fiveMessageLast;
                sheet.GetRow(newRowIndex).GetCell(3).SetCellValue(reportMessage.Today);
                sheet.GetRow(newRowIndex).CreateCell(4).CellStyle = fiveMessageLast;
                sheet.GetRow(newRowIndex).GetCell(4).SetCellValue(reportMessage.DayNewAdd);
                sheet.GetRow(newRowIndex).CreateCell(5).CellStyle = fiveMessageLast;
                sheet.GetRow(newRowIndex).GetCell(5).SetCellValue(reportMessage.MonthNewAdd);
                sheet.GetRow(newRowIndex).CreateCell(6).CellStyle = fiveMessageLast;
                sheet.GetRow(newRowIndex).GetCell(6).SetCellValue(reportMessage.YearNewAdd);
                sheet.GetRow(newRowIndex).CreateCell(7).CellStyle = fiveMessageLast;
                sheet.GetRow(newRowIndex).GetCell(7).SetCellValue(reportMessage.OneLevel);
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 7, 8));
                sheet.GetRow(newRowIndex).CreateCell(9).CellStyle = fiveMessageLast;
                sheet.GetRow(newRowIndex).GetCell(9).SetCellValue(reportMessage.TwoLevel);
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 9, 10));
                sheet.GetRow(newRowIndex).CreateCell(11).CellStyle = fiveMessageLast;
                sheet.GetRow(newRowIndex).GetCell(11).SetCellValue(reportMessage.ThreeLevel);
                sheet.GetRow(newRowIndex).CreateCell(12).CellStyle = fiveMessageLast;
                sheet.GetRow(newRowIndex).GetCell(12).SetCellValue(reportMessage.YearTotal);
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 12, 13));
                sheet.GetRow(newRowIndex).CreateCell(14).CellStyle = fiveMessageLast;
                sheet.GetRow(newRowIndex).GetCell(14).SetCellValue(reportMessage.YearFinishTotal);
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 14, 16));
                sheet.GetRow(newRowIndex).CreateCell(17).CellStyle = fiveMessageLast;
                sheet.GetRow(newRowIndex).GetCell(17).SetCellValue(reportMessage.MiddlePress);
                sheet.GetRow(newRowIndex).CreateCell(18).CellStyle = fiveMessageLast;
                sheet.GetRow(newRowIndex).GetCell(18).SetCellValue(reportMessage.YieldPipe);
                sheet.GetRow(newRowIndex).CreateCell(19).CellStyle = fiveMessageLast;
                sheet.GetRow(newRowIndex).GetCell(19).SetCellValue(reportMessage.Village);
                sheet.GetRow(newRowIndex).CreateCell(20).CellStyle = fiveMessageLast;
                sheet.GetRow(newRowIndex).GetCell(20).SetCellValue("");
                // 责任单位 and HSE管理办公室 occupy rows 4 and 5 under the 检查人员及时间 heading, which spans
                // rows 2 and 3 of columns 25 and 26.
                sheet.GetRow(newRowIndex).CreateCell(25).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(25).SetCellValue("责任单位");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 1, 25, 25));
                sheet.GetRow(newRowIndex).CreateCell(26).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(26).SetCellValue("HSE管理办公室");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 1, 26, 26));
                newRowIndex++;

                //施工信息
                sheet.CreateRow(newRowIndex);
                // Row 5 holds the section headings that label the column groups of every five-row
                // event block below.
                sheet.GetRow(newRowIndex).CreateCell(0).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(0).SetCellValue("编号");
                sheet.GetRow(newRowIndex).CreateCell(1).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(1).SetCellValue("(负责人");
                sheet.GetRow(newRowIndex).CreateCell(2).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(2).SetCellValue("(镇/区)施工路段");
                sheet.GetRow(newRowIndex).CreateCell(3).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(3).SetCellValue("第三方施工信息");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 3, 4));
                sheet.GetRow(newRowIndex).CreateCell(5).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(5).SetCellValue("燃气管道信息");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 5, 9));
                sheet.GetRow(newRowIndex).CreateCell(10).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(10).SetCellValue("管控要项");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 10, 15));
                sheet.GetRow(newRowIndex).CreateCell(16).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(16).SetCellValue("外部环境");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 16, 17));
                sheet.GetRow(newRowIndex).CreateCell(18).CellStyle = titleStyle;
                sheet.GetRow(newRowIndex).GetCell(18).SetCellValue("施工现场动态简述");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 18, 20));
                newRowIndex++;
                #endregion

                #region 具体信息

                // Each event takes exactly five rows. Any change to the row count per event must
                // also change the vertical merges and picture anchor that use newRowIndex + 4.
                for (int i = 0; i < reportMessage.EventRow.Count; i++)
                {
                    string firstCell = (i + 1).ToString();
                    ThirdConstructionEvent thirdMessage = reportMessage.EventRow[i];

                    sheet.CreateRow(newRowIndex).CreateCell(0).CellStyle = fiveInMessageLeft;
                    sheet.GetRow(newRowIndex).GetCell(0).SetCellValue(firstCell);
                    // Sequence number, responsible person and road section are merged down all
                    // five rows of the event's block.
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 4, 0, 0));
                    sheet.GetRow(newRowIndex).CreateCell(1).CellStyle = fiveInMessageLeft;
                    sheet.GetRow(newRowIndex).GetCell(1).SetCellValue(thirdMessage.Undertasker);
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 4, 1, 1));
                    sheet.GetRow(newRowIndex).CreateCell(2).CellStyle = fiveInMessageLeft;
                    sheet.GetRow(newRowIndex).GetCell(2).SetCellValue(thirdMessage.ConstructionPlace);
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 4, 2, 2));
                    sheet.GetRow(newRowIndex).CreateCell(3).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(3).SetCellValue("施工方式");
                    sheet.GetRow(newRowIndex).CreateCell(4).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(4).SetCellValue(thirdMessage.ConstructionWay);
                    sheet.GetRow(newRowIndex).CreateCell(5).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(5).SetCellValue("敷设方式");
                    sheet.GetRow(newRowIndex).CreateCell(6).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(6).SetCellValue(thirdMessage.ApplyWay);
                    sheet.GetRow(newRowIndex).CreateCell(7).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(7).SetCellValue(thirdMessage.PipeType);
                    sheet.GetRow(newRowIndex).CreateCell(8).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(8).SetCellValue("施工区域内燃气管道");
                    sheet.GetRow(newRowIndex).CreateCell(9).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(9).SetCellValue(thirdMessage.PipeinConstructionArea);
                    sheet.GetRow(newRowIndex).CreateCell(10).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(10).SetCellValue("管控级别");
                    sheet.GetRow(newRowIndex).CreateCell(11).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(11).SetCellValue(thirdMessage.PipeControlLevel);
                    sheet.GetRow(newRowIndex).CreateCell(12).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(12).SetCellValue("是否完成探管");
                    sheet.GetRow(newRowIndex).CreateCell(13).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(13).SetCellValue(thirdMessage.probeComplete);
                    sheet.GetRow(newRowIndex).CreateCell(14).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(14).SetCellValue("保护协议及告知函");
                    sheet.GetRow(newRowIndex).CreateCell(15).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(15).SetCellValue(thirdMessage.ProtectionAndNotification);
                    sheet.GetRow(newRowIndex).CreateCell(16).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(16).SetCellValue("地下空间");
                    sheet.GetRow(newRowIndex).CreateCell(17).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(17).SetCellValue(thirdMessage.UndergroundSpace);
                    sheet.GetRow(newRowIndex).CreateCell(18).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(18).SetCellValue("施工动态");
                    // 施工动态 labels the first three rows of column 18; the two remaining rows use
                    // the 监护动态 label set further down.
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 2, 18, 18));
                    sheet.GetRow(newRowIndex).CreateCell(19).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(19).SetCellValue("描述是否按施工方案施工，处于什么阶段，当日具体施工内容");
                    sheet.GetRow(newRowIndex).CreateCell(20).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(20).SetCellValue(thirdMessage.ConstructionDynamic);


                    if (!string.IsNullOrWhiteSpace(thirdMessage.LivePictures))
                    {
                        // Only the first name of a comma-separated photo list is embedded.
                        string[] picArray = thirdMessage.LivePictures.Split(',');
                        try
                        {
                            string fileFullPath = string.Format("{0}{1}", realPath, picArray[0]);
                            byte[] bytesPic = System.IO.File.ReadAllBytes(fileFullPath);
                            int pictureIdx = book.AddPicture(bytesPic, NPOI.SS.UserModel.PictureType.JPEG);
                            NPOI.HSSF.UserModel.HSSFSheet thisSheet = (NPOI.HSSF.UserModel.HSSFSheet)book.GetSheet("Sheet1");
                            NPOI.HSSF.UserModel.HSSFPatriarch patriarch = (NPOI.HSSF.UserModel.HSSFPatriarch)thisSheet.CreateDrawingPatriarch();
                            // HSSF anchors measure horizontal offsets in 0 to 1023 units of a cell
                            // width, so dx2 of 1023 stretches the picture to the right edge of
                            // column 21. It covers rows newRowIndex through newRowIndex + 4, the
                            // event's whole block.
                            NPOI.HSSF.UserModel.HSSFClientAnchor anchor = new NPOI.HSSF.UserModel.HSSFClientAnchor(0, 0, 1023, 0, 21, newRowIndex, 21, newRowIndex + 4);
                            NPOI.HSSF.UserModel.HSSFPicture pict = (NPOI.HSSF.UserModel.HSSFPicture)patriarch.CreatePicture(anchor, pictureIdx);
                        }
                        catch (Exception)
                        {
                            //图片文件未找到
                        }
                    }
                    else
                    {
                        // Without a photo, the five photo cells are merged into one blank cell
                        // instead.
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 4, 21, 21));
                    }
                    // The three opinion columns get a five-row blank merge per event, to be filled
                    // in by hand.
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 4, 22, 22));
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 4, 23, 23));
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 4, 24, 24));
                    // Columns 25 and 26 get empty styled cells on every event row so borders and
                    // fonts appear in the handwritten checker area.
                    sheet.GetRow(newRowIndex).CreateCell(25).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).CreateCell(26).CellStyle = fiveMessageLast;
                    newRowIndex++;

                    // Second event row: start date, pipe size (merged over columns 6 and 7), pipe
                    // property, distance, probe time, protection plan and underground-space
                    // position.
                    sheet.CreateRow(newRowIndex).CreateCell(3).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(3).SetCellValue("开工日期");
                    sheet.GetRow(newRowIndex).CreateCell(4).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(4).SetCellValue(thirdMessage.BeginTime);
                    sheet.GetRow(newRowIndex).CreateCell(5).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(5).SetCellValue("管径");
                    sheet.GetRow(newRowIndex).CreateCell(6).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(6).SetCellValue(thirdMessage.PipeSize);
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 6, 7));
                    sheet.GetRow(newRowIndex).CreateCell(8).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(8).SetCellValue("燃气管道属性");
                    sheet.GetRow(newRowIndex).CreateCell(9).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(9).SetCellValue(thirdMessage.PipeProperty);
                    sheet.GetRow(newRowIndex).CreateCell(10).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(10).SetCellValue("施工点与管道距离");
                    sheet.GetRow(newRowIndex).CreateCell(11).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(11).SetCellValue(thirdMessage.ConstructionPipeDistance);
                    sheet.GetRow(newRowIndex).CreateCell(12).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(12).SetCellValue("探管时间");
                    sheet.GetRow(newRowIndex).CreateCell(13).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(13).SetCellValue(thirdMessage.TubeTime);
                    sheet.GetRow(newRowIndex).CreateCell(14).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(14).SetCellValue("保护方案");
                    sheet.GetRow(newRowIndex).CreateCell(15).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(15).SetCellValue(thirdMessage.ProtectSolution);
                    sheet.GetRow(newRowIndex).CreateCell(16).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(16).SetCellValue("地下空间位置关系");
                    // This label spans rows two to four of the block. The rows below therefore
                    // write only the value cells in column 17 and leave column 16 empty.
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 2, 16, 16));
                    sheet.GetRow(newRowIndex).CreateCell(17).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(17).SetCellValue(thirdMessage.UndergroundSpacePosition);
                    sheet.GetRow(newRowIndex).CreateCell(19).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(19).SetCellValue("描述施工方式是机械施工或人工开挖等");
                    sheet.GetRow(newRowIndex).CreateCell(20).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(20).SetCellValue(thirdMessage.ConstructionWayDescribe);
                    sheet.GetRow(newRowIndex).CreateCell(25).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).CreateCell(26).CellStyle = fiveMessageLast;
                    newRowIndex++;

                    // Third event row: widening diameter, valve count and state in two cells, pipe
                    // run condition, control type, probe method and stop-gas construction.
                    sheet.CreateRow(newRowIndex).CreateCell(3).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(3).SetCellValue("穿越最大扩孔孔径");
                    sheet.GetRow(newRowIndex).CreateCell(4).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(4).SetCellValue(thirdMessage.MaxPore);
                    sheet.GetRow(newRowIndex).CreateCell(5).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(5).SetCellValue("阀门数量及状态");
                    sheet.GetRow(newRowIndex).CreateCell(6).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(6).SetCellValue(thirdMessage.ValueNum);
                    sheet.GetRow(newRowIndex).CreateCell(7).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(7).SetCellValue(thirdMessage.ValueStatus);
                    sheet.GetRow(newRowIndex).CreateCell(8).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(8).SetCellValue("燃气管道运行情况");
                    sheet.GetRow(newRowIndex).CreateCell(9).CellStyle = fiveInMessageLeft;
                    sheet.GetRow(newRowIndex).GetCell(9).SetCellValue(thirdMessage.PipeRunCondition);
                    sheet.GetRow(newRowIndex).CreateCell(10).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(10).SetCellValue("管控类型");
                    sheet.GetRow(newRowIndex).CreateCell(11).CellStyle = fiveInMessageLeft;
                    sheet.GetRow(newRowIndex).GetCell(11).SetCellValue(thirdMessage.PipeControlType);
                    sheet.GetRow(newRowIndex).CreateCell(12).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(12).SetCellValue("探管方式");
                    sheet.GetRow(newRowIndex).CreateCell(13).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(13).SetCellValue(thirdMessage.probeWay);
                    sheet.GetRow(newRowIndex).CreateCell(14).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(14).SetCellValue("停气施工");
                    sheet.GetRow(newRowIndex).CreateCell(15).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(15).SetCellValue(thirdMessage.StopGasConstruction);
                    sheet.GetRow(newRowIndex).CreateCell(17).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(17).SetCellValue(thirdMessage.UndergroundSpacePositionRelation);
                    sheet.GetRow(newRowIndex).CreateCell(19).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(19).SetCellValue("描述开挖、穿越设备等设备是否在施工区域内");
                    sheet.GetRow(newRowIndex).CreateCell(20).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(20).SetCellValue(thirdMessage.ConstructionEquipmentDescribe);
                    sheet.GetRow(newRowIndex).CreateCell(25).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).CreateCell(26).CellStyle = fiveMessageLast;
                    newRowIndex++;

                    // Fourth event row: construction unit, pipe depth and material, pipe
                    // protection, position relation, red-line entry and emergency plan, plus the
                    // monitoring-need text.
                    sheet.CreateRow(newRowIndex).CreateCell(3).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(3).SetCellValue("施工单位");
                    sheet.GetRow(newRowIndex).CreateCell(4).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(4).SetCellValue(thirdMessage.ConstructionDepart);
                    sheet.GetRow(newRowIndex).CreateCell(5).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(5).SetCellValue("管道埋深及材质");
                    sheet.GetRow(newRowIndex).CreateCell(6).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(6).SetCellValue(thirdMessage.PipeHeight);
                    sheet.GetRow(newRowIndex).CreateCell(7).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(7).SetCellValue(thirdMessage.PipeMaterial);
                    sheet.GetRow(newRowIndex).CreateCell(8).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(8).SetCellValue("燃气管道保护措施");
                    sheet.GetRow(newRowIndex).CreateCell(9).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(9).SetCellValue(thirdMessage.PipeSafeguardProcedure);
                    sheet.GetRow(newRowIndex).CreateCell(10).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(10).SetCellValue("位置关系");
                    sheet.GetRow(newRowIndex).CreateCell(11).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(11).SetCellValue(thirdMessage.PositionRelation);
                    sheet.GetRow(newRowIndex).CreateCell(12).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(12).SetCellValue("是否进入建筑红线");
                    sheet.GetRow(newRowIndex).CreateCell(13).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(13).SetCellValue(thirdMessage.BuildingLine);
                    sheet.GetRow(newRowIndex).CreateCell(14).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(14).SetCellValue("应急预案及气源保障方案");
                    sheet.GetRow(newRowIndex).CreateCell(15).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(15).SetCellValue(thirdMessage.EmergencyGasSolution);
                    sheet.GetRow(newRowIndex).CreateCell(17).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(17).SetCellValue(thirdMessage.UndergroundSpacePositionDescribe);
                    sheet.GetRow(newRowIndex).CreateCell(18).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(18).SetCellValue("监护动态");
                    // 监护动态 labels the last two rows of the block, pairing with 施工动态 above to fill
                    // column 18.
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 1, 18, 18));
                    sheet.GetRow(newRowIndex).CreateCell(19).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(19).SetCellValue("描述是否需要现场监护");
                    sheet.GetRow(newRowIndex).CreateCell(20).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(20).SetCellValue(thirdMessage.NeedWatch);
                    sheet.GetRow(newRowIndex).CreateCell(25).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).CreateCell(26).CellStyle = fiveMessageLast;
                    newRowIndex++;

                    // Fifth event row: owner unit, compliance (merged over columns 6 and 7),
                    // construction scheme, photo evidence, warning signs and closure condition,
                    // plus the contact cell and watch record.
                    sheet.CreateRow(newRowIndex).CreateCell(3).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(3).SetCellValue("建设单位");
                    sheet.GetRow(newRowIndex).CreateCell(4).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(4).SetCellValue(thirdMessage.BuildDepart);
                    sheet.GetRow(newRowIndex).CreateCell(5).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(5).SetCellValue("合规性手续");
                    sheet.GetRow(newRowIndex).CreateCell(6).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(6).SetCellValue(thirdMessage.LawFull);
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex, 6, 7));
                    sheet.GetRow(newRowIndex).CreateCell(8).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(8).SetCellValue("施工方案");
                    sheet.GetRow(newRowIndex).CreateCell(9).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(9).SetCellValue(thirdMessage.ConstructionScheme);
                    sheet.GetRow(newRowIndex).CreateCell(10).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(10).SetCellValue("拍照取证");
                    sheet.GetRow(newRowIndex).CreateCell(11).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(11).SetCellValue(thirdMessage.PhoneEvidence);
                    sheet.GetRow(newRowIndex).CreateCell(12).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(12).SetCellValue("警示标志");
                    sheet.GetRow(newRowIndex).CreateCell(13).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(13).SetCellValue(thirdMessage.ConstructionPrevent);
                    sheet.GetRow(newRowIndex).CreateCell(14).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(14).SetCellValue("符合作业关闭条件");
                    sheet.GetRow(newRowIndex).CreateCell(15).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(15).SetCellValue(thirdMessage.WorkClose);
                    sheet.GetRow(newRowIndex).CreateCell(16).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(16).SetCellValue("施工管理人员机械作业人员");
                    sheet.GetRow(newRowIndex).CreateCell(17).CellStyle = fiveMessageLast;
                    // The two contact strings are joined with a newline, and the wrapping style
                    // shows them on two lines in one cell.
                    sheet.GetRow(newRowIndex).GetCell(17).SetCellValue(thirdMessage.BuildContactWay + "\n" +thirdMessage.ConstructionContactWay);
                    sheet.GetRow(newRowIndex).CreateCell(19).CellStyle = titleStyle;
                    sheet.GetRow(newRowIndex).GetCell(19).SetCellValue("描述监护时段及监护记录");
                    sheet.GetRow(newRowIndex).CreateCell(20).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).GetCell(20).SetCellValue(thirdMessage.WatchRecord);
                    sheet.GetRow(newRowIndex).CreateCell(25).CellStyle = fiveMessageLast;
                    sheet.GetRow(newRowIndex).CreateCell(26).CellStyle = fiveMessageLast;
                    newRowIndex++;
                }
                #endregion

                #region 审核信息
                // The footer holds the signature line and is merged across all 27 columns and four
                // rows.
                sheet.CreateRow(newRowIndex).CreateCell(0).CellStyle = dateStyle;
                string checkMessage = "填表人:                               运营管理部主任审核：                                  安全负责人审核：";
                sheet.GetRow(newRowIndex).GetCell(0).SetCellValue(checkMessage);
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(newRowIndex, newRowIndex + 3, 0, 26));

                #endregion




                // FileMode.Create creates the file or truncates an existing one; the GUID folder
                // is new, so normally it creates.
                System.IO.FileStream wfile = new System.IO.FileStream(fullName, System.IO.FileMode.Create);

                book.Write(wfile); wfile.Close();

                #endregion

                // The caller receives the path relative to the site root, beginning with \BufFile,
                // not the physical fullName.
                ret.Add(returnSrc);
            }
            catch (Exception ex)
            {
                // Any exception while building or writing the workbook leaves ret empty and
                // reports status 13002 with the exception message.
                statusCode = "13002";
                errMsg = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 施工工期延期接口
        /// </summary>
        /// <param name="caseNO"></param>
        /// <param name="applyEndTime"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        public int DelayStopGas(string caseNO, string applyEndTime, string reason, out string statusCode, out string errMsg)
        {
            // Records a stop-gas extension for a task. If no 停气列表 row exists yet, it first creates
            // one from the joint-replacement event with the same number and then applies the
            // extension. It returns 1 on success and 0 with status 1004 on failure.
            statusCode = "0000";
            errMsg = "";
            try
            {
                // Sets the new end time and reason and marks the row as delayed (是否延期 = 1). The
                // number of affected rows decides whether the row must first be created.
                string sql_stop = string.Format(@"update 停气列表 set 停气截止时间 = '{0}',延期原因 = '{1}',是否延期 = 1 where 任务编号 = '{2}'", EscapeSql(applyEndTime), EscapeSql(reason), EscapeSql(caseNO));
                int res_stop = DatabaseHelper.Instance.ExecuteNonQuery(sql_stop, out errMsg);
                // Zero updated rows means no stop-gas row exists for the number, so caseNO is
                // looked up as a joint-replacement 事件编号 to seed one.
                if (res_stop == 0)
                {
                    sql_stop = string.Format(@"select * from 碰接置换事件表 where 事件编号='{0}'", EscapeSql(caseNO));
                    DataTable dt_event = DatabaseHelper.Instance.ExecuteDataTable(sql_stop, out errMsg);
                    string gasRange = "", planStartTime = "", planEndTime = "";
                    // A missing event, or a failed lookup, aborts with EX2001 before anything is
                    // inserted.
                    if (dt_event == null || dt_event.Rows.Count < 1 || errMsg != "")
                        throw new Exception("EX2001：该事件没有对应的碰接置换信息");
                    gasRange = DBTool.ToString(dt_event.Rows[0]["停气范围"]);
                    planStartTime = DBTool.ToString(dt_event.Rows[0]["计划碰接开始时间"]);
                    planEndTime = DBTool.ToString(dt_event.Rows[0]["计划碰接结束时间"]);
                    string nowDateStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // The new row copies the event's stop-gas range and planned joint start and
                    // end times, records the current time as 创建时间, and starts as not delayed (0).
                    // The repeated update below then applies the requested end time.
                    sql_stop = string.Format(@"insert into dbo.停气列表 
                                            (任务编号, 业务类型, 停气范围, 停气开始时间, 停气截止时间, 创建时间, 是否延期)
                                            values 
                                            ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', {6})", EscapeSql(caseNO), "碰接置换", EscapeSql(gasRange), EscapeSql(planStartTime), EscapeSql(planEndTime), nowDateStr, 0);
                    res_stop = DatabaseHelper.Instance.ExecuteNonQuery(sql_stop, out errMsg);
                    if (res_stop < 1)
                        throw new Exception("EX2001：停气列表信息录入失败");
                    // The same update as before, now guaranteed to find the just-inserted row.
                    sql_stop = string.Format(@"update 停气列表 set 停气截止时间 = '{0}',延期原因 = '{1}',是否延期 = 1 where 任务编号 = '{2}'", EscapeSql(applyEndTime), EscapeSql(reason), EscapeSql(caseNO));
                    res_stop = DatabaseHelper.Instance.ExecuteNonQuery(sql_stop, out errMsg);
                }
                // Success is judged only by errMsg from the last database call, not by its row
                // count.
                if (!string.IsNullOrEmpty(errMsg))
                    throw new Exception(errMsg);
                return 1;
            }
            catch (Exception ex)
            {
                statusCode = "1004";
                errMsg = ex.Message;
                return 0;
            }
        }

        #region 碰接点记录

        /// <summary>
        /// 获取工单碰接点记录列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="caseNO">工单编号</param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CrashPointRecord> GetCrashPointWithPaging(int pageSize, int pageNum, string sortFields, string direction, string caseNO, out int totalNum, out string statusCode, out string errMsg)
        {
            // Lists joint-point records, optionally for one work-order number. totalNum is the
            // count before paging, so the caller can compute the page count. It returns null with
            // status 1004 when the final query fails.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CrashPointRecord> list_worksheet = new List<CrashPointRecord>();

            string sql_worksheet = @"select * from dbo.碰接点记录表 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(caseNO))
            {
                sql_worksheet += string.Format(" and 工单编号 = '{0}'", EscapeSql(caseNO));
            }

            //get totalNum
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql_worksheet, out errMsg);
            //确定页码
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Paging only applies when page size, page number and sort fields are all given.
                // For pageSize 20 and pageNum 3, the bounds passed on are 41 and 61.
                int startId = pageSize * (pageNum - 1) + 1;
                int endId = pageSize * (pageNum) + 1;
                // Only the exact string "desc" selects descending order; any other direction
                // value, including "DESC", gives ascending.
                sql_worksheet = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql_worksheet, sortFields, startId, endId, (direction == "desc") ? true : false);
            }

            DataTable dt_worksheet = DatabaseHelper.Instance.ExecuteDataTable(sql_worksheet, out errMsg);
            if (dt_worksheet == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工单碰接点记录列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow dr in dt_worksheet.Rows)
            {
                list_worksheet.Add(dr2CrashPointRecordForList(dr));
            }
            statusCode = "0000";
            errMsg = "";
            return list_worksheet;
        }

        /// <summary>
        /// Maps one record row to a CrashPointRecord. Both list methods share it, so every row they
        /// map must carry all the columns read here.
        /// </summary>
        private CrashPointRecord dr2CrashPointRecordForList(DataRow dr)
        {
            CrashPointRecord ce = new CrashPointRecord();
            ce.ID = DBTool.ToInt(dr["ID"]);
            ce.CaseNO = DBTool.ToString(dr["工单编号"]);
            ce.CrashSafeMethod = DBTool.ToString(dr["碰接现场安全措施"]);
            ce.EnvironemntProspect = DBTool.ToString(dr["环境勘查"]);
            ce.ErrorRecord = DBTool.ToString(dr["异常情况记录"]);
            ce.Photos = DBTool.ToString(dr["现场照片"]);
            ce.CrashPointPosition = DBTool.ToString(dr["碰接点选择"]);
            ce.Remark = DBTool.ToString(dr["情况说明"]);
            return ce;
        }
        /// <summary>
        /// Lists joint-point records by joint-replacement event number. The inner joins go record,
        /// then work-order state, then joint event, so records without a matching event row never
        /// appear. A blank eventCode lists every record that has one.
        /// </summary>
        public List<CrashPointRecord> GetCrashPointByEventCode(string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<CrashPointRecord> list_worksheet = new List<CrashPointRecord>();

            string sql_worksheet = @"select t1.*,t3.事件编号 from dbo.碰接点记录表 t1 
                            join 工单流程状态表 t2 on t1.工单编号 = t2.工单编号
                            join 碰接置换事件表 t3 on t2.事件编号 = t3.事件编号 
                            where 1=1 ";
            if (!string.IsNullOrWhiteSpace(eventCode))
            {
                sql_worksheet += string.Format(" and t3.事件编号 = '{0}'", EscapeSql(eventCode));
            }
            DataTable dt_worksheet = DatabaseHelper.Instance.ExecuteDataTable(sql_worksheet, out errMsg);
            if (dt_worksheet == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工单碰接点记录列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow dr in dt_worksheet.Rows)
            {
                list_worksheet.Add(dr2CrashPointRecordForList(dr));
            }
            statusCode = "0000";
            errMsg = "";
            return list_worksheet;
        }
        /// <summary>
        /// 获得碰接事件列表(获取碰接点的信息)
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<FlowNodeMeta> GetCrashPointList(string eventCode, out string statusCode, out string errMsg)
        {
            // Builds a read-only form model for each joint-point record of an event. It reads the
            // table's real columns, loads their field configuration and display templates, lets
            // EquipmentMaintenance override that configuration, then produces one FlowNodeMeta per
            // record ID with every field made read-only.
            statusCode = "0000";
            errMsg = "";
            List<FlowNodeMeta> ret = new List<FlowNodeMeta>();

            string tableName = "碰接点记录表";

            #region 获取from工单表字段配置表
            // The column list comes from information_schema, so the field configuration below is
            // limited to columns that actually exist in the table.
            string sql_schema = string.Format(@"select * from information_schema.columns where table_name='{0}'", tableName);
            List<string> fieldArr = new List<string>();

            //获取表
            DataTable tableSchema = DatabaseHelper.Instance.ExecuteDataTable(sql_schema);
            for (int i = 0, length = tableSchema.Rows.Count; i < length; i++)
            {
                // Column names are wrapped in quotes for the IN list of the configuration query.
                fieldArr.Add("'" + tableSchema.Rows[i]["column_name"].ToString() + "'");
            }


            #endregion
            // Configuration rows are matched by table name and by the real column names, then
            // ordered by 显示顺序 in the query below.
            string whereStr = string.Format(@"fc.表名='{0}' and fc.字段名 in ({1})", tableName, string.Join(",", fieldArr));

            string sql = string.Format(@"SELECT fc.*, tc.别名 表别名, tc.导出模板, tc.显示模板 FROM 工单表字段配置表 fc LEFT JOIN 工单表配置表 tc ON tc.表名 = fc.表名 
                                      WHERE {0} ORDER BY 显示顺序 ASC", whereStr);
            DataTable dtSchema = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dtSchema == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "工单表字段配置表配置信息有错误";
                return null;
            }
            List<FieldSchema> fs_schema = new List<FieldSchema>();
            foreach (DataRow dr_field_schema in dtSchema.Rows)
            {
                FieldSchema fs = FlowConfigOper.GetFieldSchemaByDataRow(dr_field_schema, 0); //这一步有角色是否可用和是否可编辑权限的判断
                fs_schema.Add(fs);
            }
            EquipmentMaintenance oper = new EquipmentMaintenance();
            // A non-empty errMsg from the override stops processing with status 1003 and an empty
            // list, not null.
            fs_schema = oper.OverWriteFieldConfig(fs_schema, tableName, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                return ret;
            }

            //extra
            string sql_primaryKeyValuelist = string.Format(@"select t2.* from dbo.工单流程状态表 t1
                              left join dbo.碰接点记录表 t2 on t1.工单编号 = t2.工单编号
                              where t1.事件编号 = '{0}' and t2.ID is not null" ,EscapeSql(eventCode));
            // Every work order of the event is paired with its joint-point records; "t2.ID is not
            // null" drops work orders that have none.
            DataTable dt_primaryKeyValuelist = DatabaseHelper.Instance.ExecuteDataTable(sql_primaryKeyValuelist);
            List<int> primaryKeyValues = new List<int>();
            for (int i = 0, length = dt_primaryKeyValuelist.Rows.Count; i < length; i++)
            {
                // primaryKeyValues grows in step with the loop, so index i always refers to the ID
                // just added.
                primaryKeyValues.Add(Convert.ToInt32(dt_primaryKeyValuelist.Rows[i]["ID"]));
                FlowNodeMeta metaInfo = new FlowNodeMeta();
                // Each record's form is built from the same field schema list, keyed by its ID
                // value.
                metaInfo = oper.GetTableFlowNodeMeta("ID", primaryKeyValues[i].ToString(), tableName, fs_schema, out errMsg);
                unEditTableInfo(metaInfo);
                ret.Add(metaInfo);
            }

            return ret;
        }

        /// <summary>
        /// 对查询的flownodeMeta结果进行处理，将其编辑信息去除，这只是单纯的查询结果，不是为了业务流程
        /// </summary>
        public void unEditTableInfo(FlowNodeMeta fnm)
        {
            // Marks every field of every group read-only in place, so the caller's FlowNodeMeta is
            // changed and nothing is returned.
            for (int i = 0, len_i = fnm.Groups.Count; i < len_i; i++)
            {
                List<FieldSchema> schema_i = fnm.Groups[i].Schema;
                for (int j = 0, len_j = schema_i.Count; j < len_j; j++)
                {
                    schema_i[j].ReadOnly = 1;
                }
            }
        }


        public int DeleteCrashPoint(string ID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // The ID is compared as a quoted literal. A result of zero rows, whether the ID is
            // absent or the delete failed, returns 0 with status 1004.
            string sql_data = string.Format(@"Delete from dbo.碰接点记录表 where ID = '{0}'", EscapeSql(ID));
            int res_data = DatabaseHelper.Instance.ExecuteNonQuery(sql_data);
            if (res_data < 1)
            {
                statusCode = "1004";
                errMsg = "EX1004：删除碰接点记录失败";
                return 0;
            }
            return 1;
        }
        #endregion

        /// <summary>
        /// 获取碰接置换工程列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="crashState"></param>
        /// <param name="eventInfo">工程编号 或者 事件编号</param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CrashReplaceProject> GetCrashReplaceProjectWithPaging(int pageSize, int pageNum, string sortFields,
            string direction, string crashState, string eventInfo, string station, string dateFrom, string dateTo,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // Pages joint-replacement projects that are neither 无效 nor soft-deleted. The base
            // query is filtered by state, station, free text and planned start range, then joined
            // to the event configuration for the business columns. totalNum counts the joined
            // result before paging.
            totalNum = 0;
            // A null 是否删除 counts as not deleted, so only rows explicitly set to 1 are excluded.
            string sql_event_baseStr = "select * from dbo.碰接置换事件表 where 事件状态 <> '无效' and (是否删除<> 1 or 是否删除 is null) ";
            if (!string.IsNullOrWhiteSpace(crashState))
            {
                sql_event_baseStr += string.Format(" and 碰接置换状态 = '{0}'", EscapeSql(crashState));
            }

            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_event_baseStr += string.Format(" and 处理站点 = '{0}'", EscapeSql(station));
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // One search text is matched as a substring against event number, project number,
                // name and address at once.
                sql_event_baseStr += string.Format(" and (事件编号 like '%{0}%' or 工程编号 like '%{0}%' or 工程名称 like '%{0}%' or 工程地点 like '%{0}%')", EscapeSql(eventInfo));
            }
            // The date filter applies only when both ends are given, and both ends are inclusive.
            // A date-only dateTo therefore stops at midnight at the start of that day.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql_event_baseStr += string.Format(" and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 <= '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }

            // The inner join drops projects whose 事件名称 has no row in 工单事件配置表, so they are neither
            // counted nor listed.
            string sql_event = string.Format(@"select T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报 
                from ({0}) T
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
                where 1=1", sql_event_baseStr);

            List<CrashReplaceProject> list_event = new List<CrashReplaceProject>();
            //确定总数
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql_event, out errMsg);
            //确定页码
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Same paging bounds as elsewhere: pageSize 10 and pageNum 1 give 1 and 11.
                int startId = pageSize * (pageNum - 1) + 1;
                int endId = pageSize * (pageNum) + 1;
                sql_event = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql_event, sortFields, startId, endId, (direction == "desc") ? true : false);
            }

            DataTable dt_event = DatabaseHelper.Instance.ExecuteDataTable(sql_event, out errMsg);
            if (dt_event == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取碰接置换工程列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow dr in dt_event.Rows)
            {
                CrashReplaceProject drp = new CrashReplaceProject();
                drp.ID = DBTool.ToInt(dr["ID"]);
                drp.EventCode = DBTool.ToString(dr["事件编号"]);
                drp.EventName = DBTool.ToString(dr["事件名称"]);
                drp.CrashState = DBTool.ToString(dr["碰接置换状态"]);
                drp.ProjectCode = DBTool.ToString(dr["工程编号"]);
                drp.ProjectName = DBTool.ToString(dr["工程名称"]);
                drp.ProjectAddr = DBTool.ToString(dr["工程地点"]);
                drp.ProjectCharacter = DBTool.ToString(dr["工程性质"]);
                // Planned start and update time are turned into display strings through
                // DBTool.ToDateString.
                drp.PlanStartTime = DBTool.ToDateString(dr["计划碰接开始时间"]);

                drp.BizCode = dr["业务编码"].ToString();
                drp.BusinessType = dr["业务类型"].ToString();
                drp.EventMainTable = dr["事件主表"].ToString();
                drp.FieldGroup = dr["字段集"].ToString();
                drp.SummaryField = dr["摘要字段"].ToString();
                drp.IsCreate = dr["是否发起"].ToString();
                drp.IsReport = dr["是否上报"].ToString();
                drp.UpdateState = dr["更新状态"].ToString().Trim(',');
                drp.XY = dr["坐标位置"].ToString().Trim(',');
                // Coordinates are kept only when they hold exactly two comma-separated parts after
                // outer commas are trimmed. "120.1,30.2," is kept as "120.1,30.2", while "1,2,3"
                // or a single value becomes empty.
                if (drp.XY.Split(Convert.ToChar(",")).Length != 2)
                {
                    drp.XY = "";
                }
                drp.UpdateTime = DBTool.ToDateString(dr["更新时间"]);

                list_event.Add(drp);
            }
            statusCode = "0000";
            errMsg = "";
            return list_event;
        }

        /// <summary>
        /// 导出碰接置换list按当前所见表格
        /// </summary>
        /// <param name="crashState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportCrashReplaceProjectListForDG(string crashState, string eventInfo, string station,
            string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> ret = new List<string>();

            // Exports the same filtered project set as the paged list, without the configuration
            // join, choosing and renaming columns so the sheet matches the on-screen grid.
            string sql_event = @"select ID,碰接置换状态 状态,
                                       事件编号,工程编号,工程名称,工程地点,工程性质,更新时间 from dbo.碰接置换事件表 where 事件状态 <> '无效' and (是否删除<> 1 or 是否删除 is null) ";
            if (!string.IsNullOrWhiteSpace(crashState))
            {
                sql_event += string.Format(" and 碰接置换状态 = '{0}'", EscapeSql(crashState));
            }

            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_event += string.Format(" and 处理站点 = '{0}'", EscapeSql(station));
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sql_event += string.Format(" and (事件编号 like '%{0}%' or 工程编号 like '%{0}%' or 工程名称 like '%{0}%' or 工程地点 like '%{0}%')", EscapeSql(eventInfo));
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql_event += string.Format(" and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 <= '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }

            DataTable dt_event = DatabaseHelper.Instance.ExecuteDataTable(sql_event, out errMsg);
            if (dt_event == null || errMsg != "")
            {
                // A failed query throws a bare Exception to the caller instead of filling
                // statusCode and errMsg.
                throw new Exception();
            }
            // Status and message come from ExportOper.Export2Excel, which also supplies the
            // returned file path.
            string filePath = CitySupport.ExportOper.Export2Excel(dt_event, "碰接置换工程列表", out statusCode, out errMsg);
            ret.Add(filePath);
            return ret;
        }

        /// <summary>
        /// 导出碰接置换list
        /// </summary>
        /// <param name="crashState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportCrashReplaceProjectList(string crashState, string eventInfo, string station,
            string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> ret = new List<string>();

            // Exports the filtered projects in a fixed scheduling layout. Each event row is turned
            // into 17 display columns with derived date, time and 48-hour-notice values before the
            // table goes to Export2Excel.
            string sql_event = @"select * from dbo.碰接置换事件表 where 事件状态 <> '无效' and (是否删除<> 1 or 是否删除 is null) ";
            if (!string.IsNullOrWhiteSpace(crashState))
            {
                sql_event += string.Format(" and 碰接置换状态 = '{0}'", EscapeSql(crashState));
            }

            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_event += string.Format(" and 处理站点 = '{0}'", EscapeSql(station));
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sql_event += string.Format(" and (事件编号 like '%{0}%' or 工程编号 like '%{0}%' or 工程名称 like '%{0}%' or 工程地点 like '%{0}%')", EscapeSql(eventInfo));
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql_event += string.Format(" and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 <= '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }

            DataTable dt_event = DatabaseHelper.Instance.ExecuteDataTable(sql_event, out errMsg);
            if (dt_event == null || errMsg != "")
            {
                throw new Exception();
            }
            // All export columns are untyped strings; their order here is the column order of the
            // sheet.
            DataTable dt_export = new DataTable();
            dt_export.Columns.Add("序号");
            dt_export.Columns.Add("日期");
            dt_export.Columns.Add("分子公司申请时间");
            dt_export.Columns.Add("是否提前48小时");
            dt_export.Columns.Add("碰接所属分公司");
            dt_export.Columns.Add("确定施工日期");
            dt_export.Columns.Add("确定施工时段");
            dt_export.Columns.Add("工程名称");
            dt_export.Columns.Add("工程地点");
            dt_export.Columns.Add("碰接类型");
            dt_export.Columns.Add("管道敷设方式");
            dt_export.Columns.Add("现场管理员");
            dt_export.Columns.Add("施工单位负责人");
            dt_export.Columns.Add("管网运行部负责人");
            dt_export.Columns.Add("联系电话");
            dt_export.Columns.Add("碰接影响民用户单位");
            dt_export.Columns.Add("碰接影响工商用户单位");
            for (int i = 0; i < dt_event.Rows.Count; i++)
            {
                DataRow dr_exp = dt_export.NewRow();
                dr_exp["序号"] = (i + 1).ToString();
                DateTime dt_shangbao, dt_plantimestart, dt_plantimeend;
                dt_shangbao = new DateTime();
                dt_plantimestart = new DateTime();
                dt_plantimeend = new DateTime();
                // An unparseable or empty date leaves DateTime.MinValue, so such rows show year 1
                // dates and zero times instead of failing.
                DateTime.TryParse(dt_event.Rows[i]["上报时间"].ToString(), out dt_shangbao);
                DateTime.TryParse(dt_event.Rows[i]["计划碰接开始时间"].ToString(), out dt_plantimestart);
                DateTime.TryParse(dt_event.Rows[i]["计划碰接结束时间"].ToString(), out dt_plantimeend);
                // Parts are not zero-padded: month 3, day 5 prints as 3月5日, and 9:05 prints as
                // "9:5".
                dr_exp["日期"] = "" + dt_shangbao.Year + "年" + dt_shangbao.Month + "月" + dt_shangbao.Day + "日";
                dr_exp["分子公司申请时间"] = "" + dt_shangbao.Hour + ":" + dt_shangbao.Minute;
                // TimeSpan.Days counts whole days only. A start 47 hours after the report gives 1
                // (否), and one 49 hours after gives 2 (是).
                var between_day = dt_plantimestart.Subtract(dt_shangbao).Days;
                dr_exp["是否提前48小时"] = between_day >= 2 ? "是" : "否";
                dr_exp["碰接所属分公司"] = dt_event.Rows[i]["处理站点"].ToString();
                dr_exp["确定施工日期"] = "" + dt_plantimestart.Year + "年" + dt_plantimestart.Month + "月" + dt_plantimestart.Day + "日";
                dr_exp["确定施工时段"] = "" + dt_plantimestart.Hour + ":" + dt_plantimestart.Minute + "-" + dt_plantimeend.Hour + ":" + dt_plantimeend.Minute;
                dr_exp["工程名称"] = dt_event.Rows[i]["工程名称"].ToString();
                dr_exp["工程地点"] = dt_event.Rows[i]["工程地点"].ToString();
                dr_exp["碰接类型"] = dt_event.Rows[i]["碰接等级"].ToString();
                dr_exp["管道敷设方式"] = dt_event.Rows[i]["碰接点敷设方式"].ToString();
                dr_exp["现场管理员"] = dt_event.Rows[i]["现场管理员"].ToString();
                dr_exp["施工单位负责人"] = dt_event.Rows[i]["施工队伍"].ToString();
                dr_exp["管网运行部负责人"] = dt_event.Rows[i]["运行部负责人"].ToString();
                dr_exp["联系电话"] = dt_event.Rows[i]["运行部负责人联系电话"].ToString();
                dr_exp["碰接影响民用户单位"] = dt_event.Rows[i]["民用户停气范围"].ToString();
                dr_exp["碰接影响工商用户单位"] = dt_event.Rows[i]["工商户停气范围"].ToString();
                dt_export.Rows.Add(dr_exp);
            }
            string filePath = CitySupport.ExportOper.Export2Excel(dt_export, "碰接置换工程列表", out statusCode, out errMsg);
            ret.Add(filePath);
            return ret;
        }

        /// <summary>
        /// 获取碰接置换工程列表的所属公司
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetCrashReplaceProjectStation(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Group by returns each station once. Null or blank stations are skipped below, so the
            // list holds only real names.
            string sql_business = "select 处理站点 from dbo.碰接置换事件表 group by 处理站点";
            DataTable dt_business = DatabaseHelper.Instance.ExecuteDataTable(sql_business, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> list_res = new List<string>();
            for (int i = 0, length = dt_business.Rows.Count; i < length; i++)
            {
                DataRow ds = dt_business.Rows[i];
                string item = "";
                item = ds["处理站点"].ToString();
                if (!string.IsNullOrWhiteSpace(item))
                    list_res.Add(item);
            }
            return list_res;
        }


        /// <summary>
        /// 获取碰接置换事件在各种状态下的数量
        /// </summary>
        /// <param name="crashState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItemState> GetCrashProjectStateNum(string crashState, string eventInfo, string station,
            string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // Applies the same project filters as the paged list, then hands the filtered query to
            // GetCrashProjectStateNumBySql. An empty result becomes status 1004 with null.
            statusCode = "0000";
            errMsg = "";
            string sql = "select * from dbo.碰接置换事件表 where 事件状态 <> '无效' and (是否删除<> 1 or 是否删除 is null) ";
            if (!string.IsNullOrWhiteSpace(crashState))
            {
                sql += string.Format(" and 碰接置换状态 = '{0}'", EscapeSql(crashState));
            }

            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and 处理站点 = '{0}'", EscapeSql(station));
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sql += string.Format(" and (事件编号 like '%{0}%' or 工程编号 like '%{0}%' or 工程名称 like '%{0}%' or 工程地点 like '%{0}%')", EscapeSql(eventInfo));
            }

            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql += string.Format(" and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 <= '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }

            List<EventItemState> list_item = GetCrashProjectStateNumBySql(sql, crashState);
            if (list_item == null || list_item.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到各种状态下事件的数量...";
                return null;
            }
            return list_item;
        }

        /// <summary>
        /// 根据基础数据数据子查询(未指定坐标，未完全指定条件)
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="crashState"></param>
        /// <returns></returns>
        public List<EventItemState> GetCrashProjectStateNumBySql(string sql, string crashState = "")
        {
            List<EventItemState> ret = new List<EventItemState>();
            // The filtered query becomes a derived table, and counts are grouped by 碰接置换状态.
            string sql_statNum = string.Format(@"select 碰接置换状态, COUNT(*) as NUM from ({0}) baseTable", sql);
            sql_statNum += " group by 碰接置换状态";
            int totalSum = 0;
            // Pre-seeding the known states makes each appear even with a zero count. Any other
            // state found in the data is added after them.
            Dictionary<string, int> dict = new Dictionary<string, int>()
            {
                {"全部", 0},
                {"交验完成", 0},
                {"待碰接", 0},
                {"待置换",0 },
                {"置换中",0 },
                {"试运行",0 },
                {"已完成",0 },
            };
            if (!string.IsNullOrEmpty(sql))
            {
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql_statNum);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    EventItemState item = new EventItemState();
                    item.Status = dt.Rows[i]["碰接置换状态"].ToString();
                    item.Num = Convert.ToInt32(dt.Rows[i]["NUM"]);
                    //划取特定条件的数目
                    if (string.IsNullOrEmpty(crashState) || crashState.Split(',').Contains(item.Status))
                    {
                        // 全部 sums only the states named in crashState, or every state when
                        // crashState is empty. With crashState "待碰接,置换中" and counts 3, 5 and 7 for
                        // 已完成, 全部 becomes 8.
                        totalSum += item.Num;
                    }
                    // A state returned by the query overwrites its seeded zero; a state not seeded
                    // is added with its count.
                    if (dict.ContainsKey(item.Status))
                        dict[item.Status] = item.Num;
                    else
                        dict.Add(item.Status, item.Num);
                }
                // 全部 is only recomputed when a query ran. With an empty sql, all entries,
                // including 全部, stay zero.
                dict["全部"] = totalSum;
            }
            // Each dictionary entry is returned as an EventItemState, so the list always holds at
            // least the seven seeded states.
            foreach (var item in dict)
            {
                EventItemState es = new EventItemState();
                es.Status = item.Key;
                es.Num = item.Value;
                ret.Add(es);
            }
            return ret;
        }


        public int ApplyReplace(string ID, string startEndPoint, string replaceMeida, string replaceNum,
            out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Starting a replacement moves the event back to 待处理 with state 置换中 and stores the
            // start and end points, medium and quantity as text. Zero updated rows returns 0 with
            // status 1004.
            string updateMessageSql = string.Format(@"update dbo.碰接置换事件表 set 事件状态 = '待处理',碰接置换状态 = '置换中',起止点 = '{0}',置换介质 = '{1}',置换数量 = '{2}' where ID = '{3}'", EscapeSql(startEndPoint), EscapeSql(replaceMeida), EscapeSql(replaceNum), EscapeSql(ID));
            int updateRes = DatabaseHelper.Instance.ExecuteNonQuery(updateMessageSql);
            if (updateRes < 1)
            {
                statusCode = "1004";
                errMsg = "EX1004：发起置换申请失败";
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 碰接点记录表的编号自动生成，触发插入完成后的操作。
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ResultWithoutData UpdateCrashPointNO(string ID)
        {
            // Assigns a 编号 to the record with the given ID. The number is built from the largest
            // ID currently in the table, so it matches the given row only when that row holds the
            // largest ID.
            ResultWithoutData ret = new ResultWithoutData();
            try
            {

                string errMsg = "";
                if (string.IsNullOrWhiteSpace(ID))
                {
                    throw new Exception("碰接点ID不存在");
                }

                string prefix = "PJD";
                // Convert.ToInt32 throws on an empty table, where max returns NULL, and the outer
                // catch turns that into an exception result.
                int number = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("select max(ID) from 碰接点记录表"));
                if (number <= 999999)
                {
                    // The format pads to six digits: 42 becomes PJD000042. IDs above 999999 are
                    // appended as they are, for example PJD1234567.
                    prefix += string.Format("{0:000000}", number);
                }
                else
                {
                    prefix += number.ToString();
                }
                // Success requires at least one updated row; otherwise the helper's errMsg is
                // wrapped as the failure.
                if (DatabaseHelper.Instance.ExecuteNonQuery(string.Format("update 碰接点记录表 set [编号]='{0}' where ID='{1}'", prefix, EscapeSql(ID)), out errMsg) > 0)
                {
                    ret.Success();
                    return ret;
                }
                else
                {
                    ret.Exception(new Exception(errMsg));
                    return ret;
                }
            }
            catch (Exception ex)
            {
                ret.Exception(ex);
                return ret;
            }
        }


        #region 隐患上报

        /// <summary>
        /// 获取隐患事件列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventState"></param>
        /// <param name="station"></param>
        /// <param name="level"></param>
        /// <param name="type"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<HiddenDangerEvent> GetHiddenDangerEventWithPaging(int pageSize, int pageNum, string sortFields,
            string direction, string eventState, string station, string level, string type, string eClass, string rectifyMain, string eventInfo,
            string dateFrom, string dateTo, string dateFrom_2, string dateTo_2, string userID, string sysType, out int totalNum, out string statusCode, out string errMsg)
        {
            // Pages hidden-danger reports after applying optional filters. When no station is
            // given but a user is, results are limited to the stations the user belongs to.
            // Soft-deleted rows are excluded, the configuration columns are joined, and overdue
            // flags are derived per row. totalNum counts before paging.
            totalNum = 0;
            string sql_event = "select * from dbo.事件隐患上报表 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql_event += string.Format(" and 事件状态 = '{0}'", EscapeSql(eventState));
            }

            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_event += string.Format(" and 处理站点 = '{0}'", EscapeSql(station));
            }
            else
            {
                // An explicit station overrides the user scope. With neither station nor userID
                // given, all stations are returned.
                if (!string.IsNullOrWhiteSpace(userID))
                {
                    //获取用户的站点权限数据
                    string strStationScope = @"select distinct 处理站点 from dbo.事件隐患上报表 t join FLOW_GROUPS g on t.处理站点 = g.名称
                                join FLOW_USER_ROLE r on g.机构ID = r.机构ID
                                join FLOW_USERS u on r.用户ID = u.用户ID
                                where g.类型 = 2 and g.名称 like '站点[_]%'";
                    // The scope joins the user through role to organisations of type 2 whose names
                    // start with "站点_". The brackets in [_] make the underscore literal instead of
                    // a single-character wildcard.
                    strStationScope += @" and u.用户ID = '" + EscapeSql(userID) + "'";
                    if (!string.IsNullOrWhiteSpace(sysType))
                    {
                        strStationScope += @" and g.VISIBLE = '" + EscapeSql(sysType) + "'";
                    }
                    // The scope is embedded as an IN subquery, so it is evaluated inside the main
                    // query.
                    sql_event += string.Format(" and 处理站点 in ({0})", strStationScope);
                }
            }

            if (!string.IsNullOrWhiteSpace(level))
            {
                sql_event += string.Format(" and 隐患级别 = '{0}'", EscapeSql(level));
            }

            if (!string.IsNullOrWhiteSpace(type))
            {
                sql_event += string.Format(" and 事件类型 = '{0}'", EscapeSql(type));
            }

            if (!string.IsNullOrWhiteSpace(eClass))
            {
                sql_event += string.Format(" and 事件内容 = '{0}'", EscapeSql(eClass));
            }
            if (!string.IsNullOrWhiteSpace(rectifyMain))
            {
                sql_event += string.Format(" and 整改责任主体 = '{0}'", EscapeSql(rectifyMain));
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sql_event += string.Format(" and (事件编号 like '%{0}%' or 事发地址 like '%{0}%')", EscapeSql(eventInfo));
            }

            // Report-time range applies only when both ends are given, and both are inclusive.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql_event += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }

            // A second, independent range on the actual rectification time, with the same
            // both-ends rule.
            if (!string.IsNullOrEmpty(dateFrom_2) && !string.IsNullOrEmpty(dateTo_2))
            {
                sql_event += string.Format(" and 实际整改时间 >= '{0}' and 实际整改时间 <= '{1}'", EscapeSql(dateFrom_2), EscapeSql(dateTo_2));
            }

            // Rows with 是否删除 = 1 are hidden, while null counts as not deleted.
            sql_event += " and (是否删除 is null or 是否删除 <> 1) "; //工单删除功能
            string eventAssociate = "'' as 关联事件,'' as 关联字段集";
            // When 工单事件配置表 lacks the 关联事件 column, empty placeholders with the same names are
            // selected, so the row mapping below can read them either way.
            if (DatabaseHelper.Instance.ExistColumn("工单事件配置表", "关联事件", out errMsg))
            {
                eventAssociate = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // The inner join drops reports whose 事件名称 has no configuration row.
            sql_event = string.Format(@"select T .*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{0} 
                from ({1}) T
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
                where 1=1 ", eventAssociate, sql_event);

            //get totalNum
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql_event, out errMsg);
            //确定页码
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startId = pageSize * (pageNum - 1) + 1;
                int endId = pageSize * (pageNum) + 1;
                sql_event = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql_event, sortFields, startId, endId, (direction == "desc") ? true : false);
            }

            DataTable dt_event = DatabaseHelper.Instance.ExecuteDataTable(sql_event, out errMsg);
            if (dt_event == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取隐患事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            List<HiddenDangerEvent> list_event = new List<HiddenDangerEvent>();
            foreach (DataRow dr in dt_event.Rows)
            {
                HiddenDangerEvent hde = new HiddenDangerEvent();
                hde.ID = DBTool.ToInt(dr["ID"]);
                hde.EventCode = DBTool.ToString(dr["事件编号"]);
                hde.EventName = DBTool.ToString(dr["事件名称"]);
                hde.EventState = DBTool.ToString(dr["事件状态"]);
                hde.Level = DBTool.ToString(dr["隐患级别"]);
                hde.Type = DBTool.ToString(dr["事件类型"]);
                hde.Description = DBTool.ToString(dr["事件描述"]);
                hde.Address = DBTool.ToString(dr["事发地址"]);
                hde.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                hde.Reporter = DBTool.ToString(dr["上报人名称"]);
                hde.RectifyFinishTime = DBTool.ToDateString(dr["计划整改完成时间"]);

                // IsOverTime is 1 when the planned completion time has passed, compared with the
                // current time whether or not the work was finished.
                DateTime now = DateTime.Now;
                if (hde.RectifyFinishTime != "")
                    hde.IsOverTime = DateTime.Compare(now, Convert.ToDateTime(hde.RectifyFinishTime)) > 0 ? 1 : 0;
                else
                    hde.IsOverTime = 0;
                hde.FinishTime = DBTool.ToDateString(dr["实际整改时间"]);
                // IsOverTime1 is 1 only when both dates exist and the actual rectification came
                // after the planned one.
                if (hde.FinishTime != "" && hde.RectifyFinishTime != "")
                    hde.IsOverTime1 = DateTime.Compare(Convert.ToDateTime(hde.FinishTime), Convert.ToDateTime(hde.RectifyFinishTime)) > 0 ? 1 : 0;
                else
                    hde.IsOverTime1 = 0;

                hde.RectifyMeasure = DBTool.ToString(dr["整改措施"]);
                hde.RectifyRemark = DBTool.ToString(dr["整改情况"]);
                hde.RectifyMan = DBTool.ToString(dr["整改责任人"]);
                hde.RectifyDepartment = DBTool.ToString(dr["整改责任部门"]);

                hde.BizCode = dr["业务编码"].ToString();
                hde.BusinessType = dr["业务类型"].ToString();
                hde.EventMainTable = dr["事件主表"].ToString();
                hde.FieldGroup = dr["字段集"].ToString();
                hde.SummaryField = dr["摘要字段"].ToString();
                hde.IsCreate = dr["是否发起"].ToString();
                hde.IsReport = dr["是否上报"].ToString();
                hde.RelateEvents = DBTool.ToString(dr["关联事件"]);
                hde.RelateFields = DBTool.ToString(dr["关联字段集"]);
                hde.XY = dr["坐标位置"].ToString().Trim(',');
                // Coordinates are kept only as exactly two comma-separated values after trimming
                // outer commas.
                if (hde.XY.Split(Convert.ToChar(",")).Length != 2)
                {
                    hde.XY = "";
                }

                list_event.Add(hde);
            }
            statusCode = "0000";
            errMsg = "";
            return list_event;
        }

        public string ExportHiddenDangerEvent(string sortFields, string direction, string eventState, string station,
            string level, string type, string rectifyMain, string eventInfo, string dateFrom, string dateTo, string userID, string sysType, out string statusCode, out string errMsg)
        {
            // Builds the hidden-danger ledger query with a row number, the same filters as the
            // paged list except 事件内容 and the second date range, and a completion flag from the
            // latest review flow. It then drops helper columns and exports through
            // Robot.ExportOper.
            statusCode = "0000";
            errMsg = "";
            // Here "1" means descending and any other value ascending, unlike the paged methods,
            // which test for "desc".
            direction = direction == "1" ? "desc" : "asc";
            string sql_event = "select row_number() over (";
            // The row number 序号 follows the requested sort, so the exported numbering matches that
            // order.
            sql_event += " order by " + QuoteSqlNames(sortFields) + " " + direction;
            sql_event += ") as 序号,T.* from ";
            // The column set depends on the schema: the 现场整改人 and 复核备注 columns are selected only
            // when both exist, so older databases still export.
            if (DatabaseHelper.Instance.ExistColumn("事件隐患上报表", "现场整改人", out errMsg) && DatabaseHelper.Instance.ExistColumn("事件隐患上报表", "复核备注", out errMsg))
                sql_event += @"(select A.*,case when B.是否结束 in (1,2) then '是' else '否' end as  是否完成复核 from 
                        (select 更新时间,处理站点 as 公司,事件隐患上报表.事件编号,事件状态,隐患级别,事件类型 as 隐患类型,事件内容 as 隐患内容,事发地址,事件描述,上报人名称,CONVERT(varchar(100),上报时间,23) as 上报时间,
                        CONVERT(varchar(100),计划整改完成时间 ,23) as 计划整改完成时间,整改措施,整改责任人,整改责任部门,是否完成整改,CONVERT(varchar(100),实际整改时间,23) as 实际整改时间,现场整改人,整改情况,备注,未整改原因,备案情况,整改备注,复核备注
                        from dbo.事件隐患上报表 where 1=1";
            else
                sql_event += @"(select A.*,case when B.是否结束 in (1,2) then '是' else '否' end as  是否完成复核 from 
                        (select 更新时间,处理站点 as 公司,事件隐患上报表.事件编号,事件状态,隐患级别,事件类型 as 隐患类型,事件内容 as 隐患内容,事发地址,事件描述,上报人名称,CONVERT(varchar(100),上报时间,23) as 上报时间,
                        CONVERT(varchar(100),计划整改完成时间 ,23) as 计划整改完成时间,整改措施,整改责任人,整改责任部门,是否完成整改,CONVERT(varchar(100),实际整改时间,23) as 实际整改时间,整改情况,备注,未整改原因,备案情况,整改备注
                        from dbo.事件隐患上报表 where 1=1";
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql_event += string.Format(" and 事件状态 = '{0}'", EscapeSql(eventState));
            }

            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_event += string.Format(" and 处理站点 = '{0}'", EscapeSql(station));
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(userID))
                {
                    //获取用户的站点权限数据
                    string strStationScope = @"select distinct 处理站点 from dbo.事件隐患上报表 t join FLOW_GROUPS g on t.处理站点 = g.名称
                                join FLOW_USER_ROLE r on g.机构ID = r.机构ID
                                join FLOW_USERS u on r.用户ID = u.用户ID
                                where g.类型 = 2 and g.名称 like '站点[_]%'";
                    strStationScope += @" and u.用户ID = '" + EscapeSql(userID) + "'";
                    if (!string.IsNullOrWhiteSpace(sysType))
                    {
                        strStationScope += @" and g.VISIBLE = '" + EscapeSql(sysType) + "'";
                    }
                    sql_event += string.Format(" and 处理站点 in ({0})", strStationScope);
                }
            }

            if (!string.IsNullOrWhiteSpace(level))
            {
                sql_event += string.Format(" and 隐患级别 = '{0}'", EscapeSql(level));
            }

            if (!string.IsNullOrWhiteSpace(type))
            {
                sql_event += string.Format(" and 事件类型 = '{0}'", EscapeSql(type));
            }

            if (!string.IsNullOrWhiteSpace(rectifyMain))
            {
                sql_event += string.Format(" and 整改责任主体 = '{0}'", EscapeSql(rectifyMain));
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sql_event += string.Format(" and (事件编号 like '%{0}%' or 事发地址 like '%{0}%')", EscapeSql(eventInfo));
            }

            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql_event += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }

            sql_event += " and (是否删除 is null or 是否删除 <> 1) ";
            // B is each event's newest step in the two review flows, by 开始时间. 是否完成复核 is 是 when
            // that step's 是否结束 is 1 or 2, and 否 otherwise, including when no such step exists.
            sql_event += @")A left join (select a.* from (select *,row_number() over (partition by 事件编号 order by 开始时间 desc) rn from 工单流程状态表 
                        where 事件名称='隐患上报' and 流程名称 in ('工商户隐患整改复核','加强巡视') )a where rn=1) B 
                        on A.事件编号 = B.事件编号) T";

            DataTable dt_event = DatabaseHelper.Instance.ExecuteDataTable(sql_event, out errMsg);
            // 更新时间 is selected only to be available for sorting and is removed before export.
            dt_event.Columns.Remove("更新时间");
            // The review-completion column is removed when the data-dictionary entry 不导出是否完成复合 is
            // set to "1".
            if (CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("不导出是否完成复合") == "1")
            {
                dt_event.Columns.Remove("是否完成复核");
            }
            return Robot.ExportOper.Export2Excel(dt_event, "隐患台账列表", out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取隐患事件各种状态的数量
        /// </summary>
        /// <param name="eventState"></param>
        /// <param name="station"></param>
        /// <param name="level"></param>
        /// <param name="type"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItemState> GetHiddenDangerEventStateNum(string eventState, string station, string level,
            string type, string eClass, string rectifyMain, string eventInfo, string dateFrom, string dateTo, string dateFrom_2, string dateTo_2, string userID, string sysType, out string statusCode, out string errMsg)
        {
            // Applies the same filters as GetHiddenDangerEventWithPaging and passes the resulting
            // query and eventState to EventMethod.GetStateNumBySql for per-state counts. An empty
            // or null result becomes status 1004 with null.
            statusCode = "0000";
            errMsg = "";

            string sql_event = "select * from dbo.事件隐患上报表 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql_event += string.Format(" and 事件状态 = '{0}'", EscapeSql(eventState));
            }

            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_event += string.Format(" and 处理站点 = '{0}'", EscapeSql(station));
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(userID))
                {
                    //获取用户的站点权限数据
                    string strStationScope = @"select distinct 处理站点 from dbo.事件隐患上报表 t join FLOW_GROUPS g on t.处理站点 = g.名称
                                join FLOW_USER_ROLE r on g.机构ID = r.机构ID
                                join FLOW_USERS u on r.用户ID = u.用户ID
                                where g.类型 = 2 and g.名称 like '站点[_]%'";
                    strStationScope += @" and u.用户ID = '" + EscapeSql(userID) + "'";
                    if (!string.IsNullOrWhiteSpace(sysType))
                    {
                        strStationScope += @" and g.VISIBLE = '" + EscapeSql(sysType) + "'";
                    }
                    sql_event += string.Format(" and 处理站点 in ({0})", strStationScope);
                }
            }

            if (!string.IsNullOrWhiteSpace(level))
            {
                sql_event += string.Format(" and 隐患级别 = '{0}'", EscapeSql(level));
            }

            if (!string.IsNullOrWhiteSpace(type))
            {
                sql_event += string.Format(" and 事件类型 = '{0}'", EscapeSql(type));
            }

            if (!string.IsNullOrWhiteSpace(eClass))
            {
                sql_event += string.Format(" and 事件内容 = '{0}'", EscapeSql(eClass));
            }
            if (!string.IsNullOrWhiteSpace(rectifyMain))
            {
                sql_event += string.Format(" and 整改责任主体 = '{0}'", EscapeSql(rectifyMain));
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sql_event += string.Format(" and (事件编号 like '%{0}%' or 事发地址 like '%{0}%')", EscapeSql(eventInfo));
            }

            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql_event += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }

            if (!string.IsNullOrEmpty(dateFrom_2) && !string.IsNullOrEmpty(dateTo_2))
            {
                sql_event += string.Format(" and 实际整改时间 >= '{0}' and 实际整改时间 <= '{1}'", EscapeSql(dateFrom_2), EscapeSql(dateTo_2));
            }

            sql_event += " and (是否删除 is null or 是否删除 <> 1) ";
            List<EventItemState> list_item = EventMethod.GetStateNumBySql(sql_event, eventState);
            if (list_item == null || list_item.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到各种状态下事件的数量...";
                return null;
            }
            return list_item;
        }

        /// <summary>
        /// 获取隐患事件列表的所属公司
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetHiddenDangerStation(string userID, string sysType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Lists the stations a user may see, through the same user, role and
            // station-organisation join as the report scope. userID and sysType only narrow it
            // when given.
            string sql_business = @"select distinct 处理站点 from dbo.事件隐患上报表 t join FLOW_GROUPS g on t.处理站点 = g.名称
                                join FLOW_USER_ROLE r on g.机构ID = r.机构ID
                                join FLOW_USERS u on r.用户ID = u.用户ID
                                where g.类型 = 2 and g.名称 like '站点[_]%'";
            if (!string.IsNullOrWhiteSpace(userID))
            {
                sql_business += @" and u.用户ID = '" + EscapeSql(userID) + "'";
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                sql_business += @" and g.VISIBLE = '" + EscapeSql(sysType) + "'";
            }
            DataTable dt_business = DatabaseHelper.Instance.ExecuteDataTable(sql_business, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> list_res = new List<string>();
            for (int i = 0, length = dt_business.Rows.Count; i < length; i++)
            {
                DataRow ds = dt_business.Rows[i];
                string item = "";
                // Blank station names are kept as empty strings in the list, unlike
                // GetCrashReplaceProjectStation, which drops them.
                if (!string.IsNullOrWhiteSpace(ds["处理站点"].ToString()))
                    item = ds["处理站点"].ToString();
                list_res.Add(item);
            }
            return list_res;
        }

        /// <summary>
        /// 获取隐患事件的级别
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetHiddenDangerLevel(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Distinct non-null levels via group by; a whitespace-only level still adds an empty
            // entry.
            string sql_level = "select 隐患级别 from dbo.事件隐患上报表 where 隐患级别 is not null group by 隐患级别";
            DataTable dt_level = DatabaseHelper.Instance.ExecuteDataTable(sql_level, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> list_res = new List<string>();
            for (int i = 0, length = dt_level.Rows.Count; i < length; i++)
            {
                DataRow ds = dt_level.Rows[i];
                string item = "";
                if (!string.IsNullOrWhiteSpace(ds["隐患级别"].ToString()))
                    item = ds["隐患级别"].ToString();
                list_res.Add(item);
            }
            return list_res;
        }

        /// <summary>
        /// 获取隐患事件的类型
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetHiddenDangerType(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            //从数据字典里取
            string sql_level = @"SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '隐患上报类型')";

            // Types come from the data dictionary: the children of the first node named 隐患上报类型.
            // Empty values are kept as empty strings.
            DataTable dt_level = DatabaseHelper.Instance.ExecuteDataTable(sql_level, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> list_res = new List<string>();
            for (int i = 0, length = dt_level.Rows.Count; i < length; i++)
            {
                DataRow ds = dt_level.Rows[i];
                string item = "";
                if (!string.IsNullOrWhiteSpace(ds["NODEVALUE"].ToString()))
                    item = ds["NODEVALUE"].ToString();
                list_res.Add(item);
            }
            return list_res;
        }

        /// <summary>
        /// 获取隐患事件的事件内容
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetHiddenDangerClass(string type, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            //从数据字典里取
            string sql_level = @"SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '隐患上报内容')";
            // With a type given, only the dictionary child whose NODENAME equals that type is
            // read, so the contents are keyed by type name under 隐患上报内容.
            if (!string.IsNullOrWhiteSpace(type))
                sql_level = @"SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME = '" + EscapeSql(type) + @"' AND 
                         PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '隐患上报内容')";

            DataTable dt_level = DatabaseHelper.Instance.ExecuteDataTable(sql_level, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            List<string> list_res = new List<string>();
            for (int i = 0, length = dt_level.Rows.Count; i < length; i++)
            {
                DataRow ds = dt_level.Rows[i];
                string item = "";
                if (!string.IsNullOrWhiteSpace(ds["NODEVALUE"].ToString()))
                    item = ds["NODEVALUE"].ToString();
                list_res.Add(item);
            }
            return list_res;
        }

        /// <summary>
        /// 获取隐患事件的整改责任主体
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetHiddenDangerRectifyMain(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Distinct non-null responsible bodies; whitespace-only values become empty entries.
            string sql_level = "select 整改责任主体 from dbo.事件隐患上报表 where 整改责任主体 is not null group by 整改责任主体";
            DataTable dt_level = DatabaseHelper.Instance.ExecuteDataTable(sql_level, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> list_res = new List<string>();
            for (int i = 0, length = dt_level.Rows.Count; i < length; i++)
            {
                DataRow ds = dt_level.Rows[i];
                string item = "";
                if (!string.IsNullOrWhiteSpace(ds["整改责任主体"].ToString()))
                    item = ds["整改责任主体"].ToString();
                list_res.Add(item);
            }
            return list_res;
        }

        #endregion

        #region 第三方施工监管记录台账

        /// <summary>
        /// 获取第三方施工监管记录列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userId"></param>
        /// <param name="flowName"></param>
        /// <param name="reporter"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ThirdConstructionRecord> GetThirdConsRecordWithPaging(int pageSize, int pageNum, string sortFields,
            string direction, string userId, string flowName, string reporter, string eventInfo, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            // Stations come from WorkFlowManageOper.GetStation for the user. A null list means no
            // station filter at all.
            List<string> stations = WorkFlowManageOper.GetStation(userId, "", "").getMe;
            string sql_record = @"select t1.*,t3.事件编号,t3.施工点名称,t3.施工地点,t2.流程名称,t2.事件名称,t3.事件状态 from dbo.第三方施工监管表 t1
                            left join dbo.工单流程状态表 t2 on t1.工单编号 = t2.工单编号
                            left join dbo.第三方施工事件表 t3 on t2.事件编号 = t3.事件编号 where 1=1 ";
            // Records of events with no station are always included. The others match when their
            // station contains any of the user's stations as a substring.
            if (stations != null)
            {
                List<string> strs_exp = new List<string>();
                strs_exp.Add(" (t3.处理站点 is null or t3.处理站点='') ");
                foreach (string str in stations)
                {
                    strs_exp.Add(" t3.处理站点 like '%" + EscapeSql(str) + "%'");
                }
                sql_record += "and (" + string.Join(" or ", strs_exp) + ")";
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql_record += string.Format(" and t2.流程名称 = '{0}'", EscapeSql(flowName));
            }

            if (!string.IsNullOrWhiteSpace(reporter))
            {
                sql_record += string.Format(" and t1.上报人 = '{0}'", EscapeSql(reporter));
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sql_record += string.Format(" and (t3.事件编号 like '%{0}%' or t3.施工点名称 like '%{0}%' or t3.施工地点 like '%{0}%')", EscapeSql(eventInfo));
            }

            // The range starts strictly after dateFrom and includes everything up to the start of
            // the day after dateTo. A record stamped exactly at dateFrom midnight is left out.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sql_record += string.Format(" and t1.上报时间 > '{0}' and t1.上报时间 <= '{1}'", dtFrom.ToString(), dtTo.ToString());
            }

            string eventAssociate = "'' as 关联事件,'' as 关联字段集";
            // The same placeholder trick as in the hidden-danger list keeps 关联事件 and 关联字段集
            // readable when the configuration column is absent.
            if (DatabaseHelper.Instance.ExistColumn("工单事件配置表", "关联事件", out errMsg))
            {
                eventAssociate = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            sql_record = string.Format(@"select T .*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{0} 
                from ({1}) T
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
                where 1=1", eventAssociate, sql_record);

            //get totalNum
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql_record, out errMsg);
            //确定页码
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startId = pageSize * (pageNum - 1) + 1;
                int endId = pageSize * (pageNum) + 1;
                sql_record = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql_record, sortFields, startId, endId, (direction == "desc") ? true : false);
            }

            DataTable dt_record = DatabaseHelper.Instance.ExecuteDataTable(sql_record, out errMsg);
            if (dt_record == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取第三方施工监管记录列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            List<ThirdConstructionRecord> list_record = new List<ThirdConstructionRecord>();
            foreach (DataRow dr in dt_record.Rows)
            {
                ThirdConstructionRecord tcr = new ThirdConstructionRecord();
                tcr.ID = DBTool.ToInt(dr["ID"]);
                tcr.EventCode = DBTool.ToString(dr["事件编号"]);
                tcr.FlowName = DBTool.ToString(dr["流程名称"]);
                tcr.ConstructionPlace = DBTool.ToString(dr["施工点名称"]);
                tcr.ConstructionAddr = DBTool.ToString(dr["施工地点"]);
                tcr.Progress = DBTool.ToString(dr["施工进度"]);
                tcr.Distance = DBTool.ToString(dr["施工点与管道距离"]);
                tcr.Trend = DBTool.ToString(dr["施工动态"]);
                tcr.Reporter = DBTool.ToString(dr["上报人"]);
                tcr.ReportTime = DBTool.ToDateString(dr["上报时间"]);

                tcr.BizCode = dr["业务编码"].ToString();
                tcr.EventName = DBTool.ToString(dr["事件名称"]);
                tcr.EventState = DBTool.ToString(dr["事件状态"]);
                tcr.BusinessType = dr["业务类型"].ToString();
                tcr.EventMainTable = dr["事件主表"].ToString();
                tcr.FieldGroup = dr["字段集"].ToString();
                tcr.SummaryField = dr["摘要字段"].ToString();
                tcr.IsCreate = dr["是否发起"].ToString();
                tcr.IsReport = dr["是否上报"].ToString();
                tcr.RelateEvents = DBTool.ToString(dr["关联事件"]);
                tcr.RelateFields = DBTool.ToString(dr["关联字段集"]);
                // 现场照片 is copied as stored, which may be a comma-separated list of file names.
                tcr.Picture = DBTool.ToString(dr["现场照片"]);

                list_record.Add(tcr);
            }
            statusCode = "0000";
            errMsg = "";
            return list_record;
        }

        /// <summary>
        /// 第三方施工监管记录列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userId"></param>
        /// <param name="care"></param>
        /// <param name="mark"></param>
        /// <param name="reporter"></param>
        /// <param name="place"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="manageArea">管理区</param>
        /// <param name="subArea">所属区域</param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ThirdConstructionRecordDG> GetThirdConsRecordWithPagingDG(int pageSize, int pageNum, string sortFields,
            string direction, string userId, string care, string mark, string reporter, string place, string dateFrom, string dateTo, string manageArea, string subArea, out int totalNum, out string statusCode, out string errMsg)
        {
            // Lists supervision records of open events (待处理, 待审核 or 处理中) whose station is exactly
            // one of the user's stations. Optional filters cover monitoring, reporter, warning
            // sign, place name, management area and area. The configuration join and paging match
            // the other list methods.
            totalNum = 0;
            string sql_record = @"select t1.*,
                            t3.事件编号,
                            t3.施工点名称,
                            t3.施工地点,
                            t2.流程名称,
                            t2.事件名称,
                            t3.事件状态,                            
                            t3.保护协议及告知函,
                            t3.保护方案是否制定 保护方案,
                            t3.是否完成探管,
                            t3.探管方式
                            from dbo.第三方施工监管表 t1
                            left join dbo.工单流程状态表 t2 on t1.工单编号 = t2.工单编号
                            left join dbo.第三方施工事件表 t3 on t2.事件编号 = t3.事件编号 
                            where t3.事件状态 in ('待处理', '待审核', '处理中') ";
            List<string> stations = WorkFlowManageOper.GetStation(userId, "", "").getMe;
            // Unlike GetThirdConsRecordWithPaging, station matching here is an exact IN list, and
            // events without a station are excluded.
            sql_record += string.Format(" and t3.处理站点 in ( {0} ) ", string.Join(",", stations.Select(a => string.Format("'{0}'", EscapeSql(a)))));
            if (!string.IsNullOrWhiteSpace(care))
            {
                sql_record += string.Format(" and t1.是否需要监护 = '{0}'", EscapeSql(care));
            }
            if (!string.IsNullOrWhiteSpace(reporter))
            {
                sql_record += string.Format(" and t1.上报人 = '{0}'", EscapeSql(reporter));
            }
            if (!string.IsNullOrWhiteSpace(mark))
            {
                sql_record += string.Format(" and t1.警示标志 = '{0}'", EscapeSql(mark));
            }
            if (!string.IsNullOrWhiteSpace(place))
            {
                sql_record += string.Format(" and t3.施工点名称 like '%{0}%'", EscapeSql(place));
            }
            if (!string.IsNullOrWhiteSpace(manageArea))
            {
                sql_record += string.Format(" and t3.管理区 = '{0}'", EscapeSql(manageArea));
            }
            if (!string.IsNullOrWhiteSpace(subArea))
            {
                sql_record += string.Format(" and t3.所属区域 = '{0}'", EscapeSql(subArea));
            }

            // This range includes dateFrom itself and runs to the start of the day after dateTo,
            // so the lower bound is inclusive, unlike the non-DG list.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sql_record += string.Format(" and t1.上报时间 >= '{0}' and t1.上报时间 < '{1}'", dtFrom.ToString(), dtTo.ToString());
            }

            string eventAssociate = "'' as 关联事件,'' as 关联字段集";
            if (DatabaseHelper.Instance.ExistColumn("工单事件配置表", "关联事件", out errMsg))
            {
                eventAssociate = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            sql_record = string.Format(@"select T .*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{0} 
                from ({1}) T
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
                where 1=1", eventAssociate, sql_record);
            //get totalNum
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql_record, out errMsg);
            //确定页码
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startId = pageSize * (pageNum - 1) + 1;
                int endId = pageSize * (pageNum) + 1;
                sql_record = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql_record, sortFields, startId, endId, (direction == "desc") ? true : false);
            }

            DataTable dt_record = DatabaseHelper.Instance.ExecuteDataTable(sql_record, out errMsg);
            if (dt_record == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取第三方施工监管记录列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            List<ThirdConstructionRecordDG> list_record = new List<ThirdConstructionRecordDG>();
            foreach (DataRow dr in dt_record.Rows)
            {
                ThirdConstructionRecordDG tcr = new ThirdConstructionRecordDG();
                tcr.ID = DBTool.ToInt(dr["ID"]);
                tcr.EventCode = DBTool.ToString(dr["事件编号"]);
                tcr.ConstructionPlace = DBTool.ToString(dr["施工点名称"]);
                tcr.Trend = DBTool.ToString(dr["施工动态"]);
                tcr.ProtectionAndNotification = DBTool.ToString(dr["保护协议及告知函"]);
                tcr.ProtectScheme = DBTool.ToString(dr["保护方案"]);
                tcr.probeComplete = DBTool.ToString(dr["是否完成探管"]);
                tcr.probeWay = DBTool.ToString(dr["探管方式"]);
                tcr.WarningMark = DBTool.ToString(dr["警示标志"]);
                tcr.NeedToCare = DBTool.ToString(dr["是否需要监护"]);
                tcr.Reporter = DBTool.ToString(dr["上报人"]);
                tcr.ReportTime = DBTool.ToDateString(dr["上报时间"]);

                tcr.BizCode = dr["业务编码"].ToString();
                tcr.EventName = DBTool.ToString(dr["事件名称"]);
                tcr.EventState = DBTool.ToString(dr["事件状态"]);
                tcr.BusinessType = dr["业务类型"].ToString();
                tcr.EventMainTable = dr["事件主表"].ToString();
                tcr.FieldGroup = dr["字段集"].ToString();
                tcr.SummaryField = dr["摘要字段"].ToString();
                tcr.IsCreate = dr["是否发起"].ToString();
                tcr.IsReport = dr["是否上报"].ToString();
                tcr.RelateEvents = DBTool.ToString(dr["关联事件"]);
                tcr.RelateFields = DBTool.ToString(dr["关联字段集"]);

                list_record.Add(tcr);
            }
            statusCode = "0000";
            errMsg = "";
            return list_record;
        }

        /// <summary>
        /// Exports supervision records with the same flow, reporter, text and date filters as
        /// GetThirdConsRecordWithPaging but without the station scope, sorted as requested, through
        /// Robot.ExportOper.
        /// </summary>
        public string ExportThirdConsRecord(string sortFields, string direction,
            string flowName, string reporter, string eventInfo, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql_event = @"select t3.事件编号,t2.流程名称,t3.施工点名称,t3.施工地点,t1.施工进度,t1.施工点与管道距离,t1.施工动态,t1.上报人,t1.上报时间 from dbo.第三方施工监管表 t1
                            left join dbo.工单流程状态表 t2 on t1.工单编号 = t2.工单编号
                            left join dbo.第三方施工事件表 t3 on t2.事件编号 = t3.事件编号 where 1=1 ";

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql_event += string.Format(" and t2.流程名称 = '{0}'", EscapeSql(flowName));
            }

            if (!string.IsNullOrWhiteSpace(reporter))
            {
                sql_event += string.Format(" and t1.上报人 = '{0}'", EscapeSql(reporter));
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sql_event += string.Format(" and (t3.事件编号 like '%{0}%' or t3.施工点名称 like '%{0}%' or t3.施工地点 like '%{0}%')", EscapeSql(eventInfo));
            }

            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sql_event += string.Format(" and t1.上报时间 > '{0}' and t1.上报时间 <= '{1}'", dtFrom.ToString(), dtTo.ToString());
            }
            // "1" selects descending order; anything else ascending.
            direction = direction == "1" ? "desc" : "asc";

            // The t3. prefix applies to the first bracketed name only, so a single sort column is
            // the form that is fully qualified.
            sql_event += " order by t3." + QuoteSqlNames(sortFields) + " " + direction;

            DataTable dt_event = DatabaseHelper.Instance.ExecuteDataTable(sql_event, out errMsg);
            return Robot.ExportOper.Export2Excel(dt_event, "第三方施工监管记录台账", out statusCode, out errMsg);
        }

        /// <summary>
        /// 导出第三方施工监管记录
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userId"></param>
        /// <param name="care"></param>
        /// <param name="mark"></param>
        /// <param name="reporter"></param>
        /// <param name="place"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string ExportThirdConsRecordDG(string sortFields, string direction,
            string userId, string care, string mark, string reporter, string place, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql_event = @"select
                            t3.事件编号,
                            t3.施工点名称,
                            t1.施工动态,
                            t3.保护协议及告知函,
                            t3.保护方案是否制定 as 保护方案,
                            t3.是否完成探管,
                            t3.探管方式,
                            t1.警示标志,
                            t1.是否需要监护,
                            t1.上报人,
                            t1.上报时间
                            from dbo.第三方施工监管表 t1
                            left join dbo.工单流程状态表 t2 on t1.工单编号 = t2.工单编号
                            left join dbo.第三方施工事件表 t3 on t2.事件编号 = t3.事件编号 
                            where t3.事件状态 in ('待处理','待审核', '处理中') ";
            // The station scope and open-state filter match GetThirdConsRecordWithPagingDG, so the
            // export holds the same rows as that grid.
            List<string> stations = WorkFlowManageOper.GetStation(userId, "", "").getMe;
            sql_event += string.Format(" and t3.处理站点 in ( {0} )", string.Join(",", stations.Select(a => string.Format("'{0}'", EscapeSql(a)))));
            if (!string.IsNullOrWhiteSpace(care))
            {
                sql_event += string.Format(" and t1.是否需要监护 = '{0}'", EscapeSql(care));
            }
            if (!string.IsNullOrWhiteSpace(reporter))
            {
                sql_event += string.Format(" and t1.上报人 = '{0}'", EscapeSql(reporter));
            }
            if (!string.IsNullOrWhiteSpace(mark))
            {
                sql_event += string.Format(" and t1.警示标志 = '{0}'", EscapeSql(mark));
            }
            if (!string.IsNullOrWhiteSpace(place))
            {
                sql_event += string.Format(" and t3.施工点名称 like '%{0}%'", EscapeSql(place));
            }

            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sql_event += string.Format(" and t1.上报时间 >= '{0}' and t1.上报时间 < '{1}'", dtFrom.ToString(), dtTo.ToString());
            }
            direction = direction == "1" ? "desc" : "asc";

            // Sorting uses the supervision table alias t1, and only the first listed name receives
            // the prefix.
            sql_event += " order by t1." + QuoteSqlNames(sortFields) + " " + direction;

            DataTable dt_event = DatabaseHelper.Instance.ExecuteDataTable(sql_event, out errMsg);
            return Robot.ExportOper.Export2Excel(dt_event, "第三方施工监管记录台账", out statusCode, out errMsg);
        }
        /// <summary>
        /// 获取第三方施工监管记录列表的流程名称
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetFlowNameList(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Groups by flow name over all supervision records; null or blank names from unmatched
            // joins are skipped below.
            string sql_business = @"select t2.流程名称 from dbo.第三方施工监管表 t1
                            left join dbo.工单流程状态表 t2 on t1.工单编号 = t2.工单编号
                            left join dbo.第三方施工事件表 t3 on t2.事件编号 = t3.事件编号 group by t2.流程名称";
            DataTable dt_business = DatabaseHelper.Instance.ExecuteDataTable(sql_business, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> list_res = new List<string>();
            for (int i = 0, length = dt_business.Rows.Count; i < length; i++)
            {
                DataRow ds = dt_business.Rows[i];
                string item = "";
                item = ds["流程名称"].ToString();
                if (!string.IsNullOrWhiteSpace(item))
                    list_res.Add(item);
            }
            return list_res;
        }

        /// <summary>
        /// 获取第三方施工监管记录列表的上报人
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetReporterList(string userId, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Reporters are limited to people whose user record belongs to an organisation named
            // like one of the caller's stations, matched by exact name.
            List<string> stations = WorkFlowManageOper.GetStation(userId, "", "").getMe;
            string sql_reporter = @"select t1.上报人 from dbo.第三方施工监管表 t1
                            left join dbo.FLOW_USERS t2 on t1.上报人 = t2.名称
                            left join dbo.FLOW_USER_ROLE t3 on t3.用户ID = t2.用户ID
                            left join dbo.FLOW_GROUPS t4 on t4.机构ID = t3.机构ID
                            where 1=1 ";
            // Reporters are joined by display name, so two users sharing a name are both counted
            // under it.
            sql_reporter += string.Format(" and t4.名称 in ( {0} ) ", string.Join(",", stations.Select(a => string.Format("'{0}'", EscapeSql(a)))));
            sql_reporter += " group by t1.上报人";
            DataTable dt_reporter = DatabaseHelper.Instance.ExecuteDataTable(sql_reporter, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> list_res = new List<string>();
            for (int i = 0, length = dt_reporter.Rows.Count; i < length; i++)
            {
                DataRow ds = dt_reporter.Rows[i];
                string item = "";
                item = ds["上报人"].ToString();
                // Blank reporter names are skipped, so only real names are returned.
                if (!string.IsNullOrWhiteSpace(ds["上报人"].ToString()))
                    list_res.Add(item);
            }
            return list_res;
        }

        #endregion


        /// <summary>
        /// 根据dr获取工单的摘要信息（召回，巡视整改记录的待处理工单），返回新的flowInfoPostParam数据
        /// </summary>
        /// <param name="param"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static FlowInfoPostParam CreateFlowInfoPostParamByDr(FlowInfoPostParam param, DataRow dr)
        {
            // Clones the caller's case settings into a new parameter for one pending case row. The
            // step ID comes from ID0, plus the case number, flow name and event code. The node
            // name is looked up from FLOWNODE by the row's 活动ID, and flowNodeMeta is taken from
            // the caller's parameter.
            FlowInfoPostParam ret = new FlowInfoPostParam();
            ret.caseInfo.UserID = param.caseInfo.UserID;
            ret.caseInfo.Undertakeman = param.caseInfo.Undertakeman;
            ret.caseInfo.Opinion = param.caseInfo.Opinion;
            ret.caseInfo.Direction = param.caseInfo.Direction;
            ret.caseInfo.TableGroup = param.caseInfo.TableGroup;
            ret.caseInfo.Station = param.caseInfo.Station;
            ret.caseInfo.CloseEvent = param.caseInfo.CloseEvent;
            ret.caseInfo.UpdateEvent = param.caseInfo.UpdateEvent;
            ret.caseInfo.BizCode = param.caseInfo.BizCode;
            ret.caseInfo.EventName = param.caseInfo.EventName;
            ret.caseInfo.EventMainTable = param.caseInfo.EventMainTable;
            ret.caseInfo.FieldGroup = param.caseInfo.FieldGroup;
            ret.caseInfo.IsCreate = param.caseInfo.IsCreate;
            ret.caseInfo.InterfaceConfig = param.caseInfo.InterfaceConfig;

            ret.caseInfo.StepID = Convert.ToInt32(dr["ID0"]);
            ret.caseInfo.CaseNo = Convert.ToString(dr["案件编号"]);
            ret.caseInfo.FlowName = Convert.ToString(dr["流程名称"]);
            // Convert.ToString turns a null or DBNull lookup result into an empty string, so an
            // unknown 活动ID gives an empty node name rather than an exception.
            ret.caseInfo.NodeName =
            Convert.ToString(DatabaseHelper.Instance.ExecuteScalar("select [节点名称] from [FLOWNODE] where [活动ID]=" + Convert.ToInt32(dr["活动ID"])) ?? "");
            ret.caseInfo.EventCode = Convert.ToString(dr["事件编号"]);
            ret.flowNodeMeta = param.flowNodeMeta;
            return ret;
        }
        /// <summary>
        /// 获取召回，巡视流程中，承办人为自己且非末级的表单参数。
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static List<FlowInfoPostParam> getChangeManFlowInfoPostParamList(FlowInfoPostParam param, out string errMsg)
        {
            // Finds cases assigned to the current user that sit at nodes whose field set contains
            // 关单方式, in flows attached to the event, and turns each into a post parameter. Errors
            // are caught into errMsg, and whatever was built before the failure is still returned.
            List<FlowInfoPostParam> ret = new List<FlowInfoPostParam>();
            errMsg = "";
            try
            {
                string sql = "select * from [工单流程节点配置表] where [流程名称] in (select [流程名称] from [工单事件流程配置表] where [事件名称]='" + EscapeSql(param.caseInfo.EventName) + "')";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dt != null)
                {
                    List<string> flowArr = new List<string>();
                    List<int> activeIdArr = new List<int>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Only node configurations whose 字段集 mentions 关单方式 are considered; every
                        // other node is skipped.
                        if (!Convert.ToString(dr["字段集"]).Contains("关单方式"))
                        {
                            continue;
                        }
                        string flowName = Convert.ToString(dr["流程名称"]);
                        flowArr.Add("'" + EscapeSql(flowName) + "'");
                        // The activity ID is looked up in the first active version (流程状态 = 1) of
                        // the flow. A missing node makes Convert.ToInt32 return 0 for a null
                        // scalar.
                        activeIdArr.Add(Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("select [活动ID] from [FLOWNODE] where [节点名称]='" + EscapeSql(Convert.ToString(dr["节点名称"])) + "' and 流程ID=(select top(1) [流程ID] from [FLOWCTRLTBL] where [流程名称]='" + EscapeSql(flowName) + "' and [流程状态]=1 )")));
                    }

                    // Only when at least one qualifying node exists are the user's in-progress
                    // cases read from flowdoingcase, joined to their event numbers and limited to
                    // those flows and activity IDs.
                    if (flowArr.Count > 0)
                    {
                        //dbo.flowdoingcase
                        DataTable dtFromLANDFLOWGLOB = DatabaseHelper.Instance.ExecuteDataTable("select flowdoingcase.*,工单流程状态表.[事件编号] from flowdoingcase left join 工单流程状态表 on flowdoingcase.案件编号=工单流程状态表.[工单编号]  where flowdoingcase.承办人ID=" + param.caseInfo.UserID + " and flowdoingcase.流程名称 in (" + string.Join(",", flowArr) + ") and flowdoingcase.活动ID in (" + string.Join(",", activeIdArr) + ")", out errMsg);
                        if (dtFromLANDFLOWGLOB != null)
                        {
                            foreach (DataRow dr in dtFromLANDFLOWGLOB.Rows)
                            {
                                ret.Add(CreateFlowInfoPostParamByDr(param, dr));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions leave the partial list intact and report only the message.
                errMsg = ex.Message;
            }
            return ret;
        }
        /// <summary>
        /// 完善工单更新工程隐患的检修坐标位置
        /// </summary>
        /// <param name="caseNO"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public static ResultWithoutData UpdateCrashPointEventPosition(string caseNO, string pos)
        {
            // Writes a coordinate pair into the event's main table for the event behind a work
            // order, but only when the event has no coordinates yet. Blank inputs, a malformed
            // pair, a missing or duplicated work order, or a failed update return an exception
            // result; an event that already has coordinates counts as success.
            ResultWithoutData ret = new ResultWithoutData();
            try
            {

                string errMsg = "";
                if (string.IsNullOrWhiteSpace(caseNO))
                {
                    throw new Exception("caseNO异常");
                }

                if (string.IsNullOrWhiteSpace(pos))
                {
                    throw new Exception("坐标异常");
                }

                // The position must split into exactly two parts on commas, so "x,y" passes while
                // "x,y," or a single value is rejected.
                if (pos.Split(Convert.ToChar(",")).Length != 2)
                {
                    throw new Exception("坐标非法");
                }
                string sql_getEvent_valuelist = "select * from [工单流程状态表] where [工单编号]='{0}'";
                DataTable dt_event_valuelist = DatabaseHelper.Instance.ExecuteDataTable(string.Format(sql_getEvent_valuelist, EscapeSql(caseNO)), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    throw new Exception(errMsg);
                }
                // Exactly one work-order row is required. Zero rows also fails here, with the same
                // "多条记录" message.
                if (dt_event_valuelist.Rows.Count != 1)
                {
                    throw new Exception("多条记录");
                }

                DataRow event_valuelist_dr = dt_event_valuelist.Rows[0];

                string eventName = DBTool.ToString(event_valuelist_dr["事件名称"]);
                string eventCode = DBTool.ToString(event_valuelist_dr["事件编号"]);

                string getTableNameSql = string.Format("select [事件主表] from [工单事件配置表] where [事件名称]='{0}'", EscapeSql(eventName));
                string tableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(getTableNameSql));

                // The event's main table comes from its configuration and is inserted into the SQL
                // without brackets.
                string checkIfNullSql = string.Format("select count(*) from {0} where [事件编号]='{1}' and ([坐标位置] is null or 坐标位置='')", tableName, EscapeSql(eventCode));
                int ifNull = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(checkIfNullSql));
                //仅当事件还没有坐标时才写入
                if (ifNull > 0)
                {
                    string updatePosSql = "update {0} set 坐标位置='{1}' where 事件编号='{2}'";
                    // The update must affect exactly one row; several rows with the same 事件编号
                    // cause a failure even though they were written.
                    if (DatabaseHelper.Instance.ExecuteNonQuery(string.Format(updatePosSql, tableName, EscapeSql(pos), EscapeSql(eventCode)), out errMsg) == 1)
                    {
                        ret.Success();
                        return ret;
                    }
                    else
                    {
                        throw new Exception(errMsg);
                    }
                }
                else
                {
                    // Coordinates are already present, so nothing is written and the call still
                    // reports success.
                    ret.Success();
                }
            }
            catch (Exception ex)
            {
                ret.Exception(ex);
            }
            return ret;
        }
    }
}
