/*
 * Serves the map-side views of third-party construction. It lists active events (状态 待处理, 待审核 or
 * 处理中) with their latest supervision report, returns one event's details, its supervision history,
 * and the filter parameter options. It also computes a bounding rectangle over site coordinates
 * and returns station and staff names drawn from patrol notes. Queries are built as text: values
 * pass through EscapeSql, and column names that come from requests pass through QuoteIdentifier.
 * GetThirdPartyWorkParameterList supplies the option labels that GetThirdPartyWorkMapListV3
 * translates back into conditions, so both must agree on the exact label text. Most methods throw
 * on query failure, while the two Fetch*List methods report status 1004 instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using MapGISCitySvr_Patrol_Standard.Entity;
using MapGISCitySvr_Patrol_Standard.Module;
using iPlug4BIGIS;
using Peldavia.MapGISCitySvr.CaseManage.Entity;
using MapGISCitySvr_Patrol_Standard.Model;
using Peldavia.MapGISCitySvr.Lawer.Entity;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal; for example it's
        /// becomes it''s. Null passes through as null, and C# concatenation turns a null string
        /// into empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket, so a]b becomes [a]]b].
        /// The only callers pass pieces of a string split on commas, which are never null.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 获取工程施工列表
        /// </summary>
        /// <param name="keyWord"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public static ResultsEx<ThirdPatryEventInfo> GetThirdPartyWorkMapList(string keyWord,string station)
        {
            // Takes the newest report per event from the 施工管控流程 branch and from the 施工巡视流程 branch,
            // and builds a third handover branch from the event table alone. The three are
            // combined with union, and only events whose reporter belongs to a type-2 group named
            // 站点_… are kept. The result is one entry per event.
            ResultsEx<ThirdPatryEventInfo> result = new ResultsEx<ThirdPatryEventInfo>();
            string errMsg = "";
            //按监管表修改，获取三个流程表的数据，并按照上报时间进行排序，并取出每一个事件编号下的上报时间最新的记录
            //施工管控流程
            string sqlGKLC = @"select a.* from ( select t.*, row_number() over (partition by t.t1_事件编号 order by t3_上报时间 desc) rn from 
                            (select t1.ID,t1.事件编号 as t1_事件编号,t1.事件状态,t1.上报人名称,t1.施工点名称,t1.施工地点,t1.施工单位,t1.施工方联系人,t1.施工方联系人电话,
                            t3.施工进度,t3.施工动态,t3.施工点与管道距离,t1.是否完成交底,t1.坐标位置,t3.现场照片,t1.管控级别,t3.上报时间 as t3_上报时间
                            from 第三方施工事件表 t1 
                            left join 工单流程状态表 t2 on t1.事件编号=t2.事件编号
                            left join 第三方施工监管表 t3 on t2.工单编号=t3.工单编号
                            where t2.流程名称 = '施工管控流程' and t3.工单编号 != '' and t1.事件状态 in ('待处理','待审核','处理中')
                            ) t ) a  where a.rn=1";
            //施工巡视流程
            string sqlXSLC = @"select a.* from ( select t.*, row_number() over (partition by t.t1_事件编号 order by t3_上报时间 desc) rn from 
                            (select t1.ID,t1.事件编号 as t1_事件编号,t1.事件状态,t1.上报人名称,t1.施工点名称,t1.施工地点,t1.施工单位,t1.施工方联系人,t1.施工方联系人电话,
                            t3.施工进度,t3.施工动态,t3.施工点与管道距离,t1.是否完成交底,t1.坐标位置,t3.现场照片,t1.管控级别,t3.上报时间 as t3_上报时间
                            from 第三方施工事件表 t1 
                            left join 工单流程状态表 t2 on t1.事件编号=t2.事件编号
                            left join 第三方施工监管表 t3 on t2.工单编号=t3.工单编号
                            where t2.流程名称 = '施工巡视流程' and t3.工单编号 != '' and t1.事件状态 in ('待处理','待审核','处理中') ) t ) a  where a.rn=1";
            //施工交底流程
            string sqlJDLC = @"select a.* from ( select t.*, row_number() over (partition by t.t1_事件编号 order by t3_上报时间 desc) rn from 
                                ( select t1.ID,t1.事件编号 as t1_事件编号,t1.事件状态,t1.上报人名称,t1.施工点名称,t1.施工地点,t1.施工单位,t1.施工方联系人,t1.施工方联系人电话,
                                t1.施工进度,t1.施工动态,t1.施工点与管道距离,t1.是否完成交底,t1.坐标位置";
            string 是否有现场照片 = "";
            // The photo column name differs between databases; when 现场照片 is absent the older 现场图片
            // column is aliased so the union keeps one column name.
            if (!DatabaseHelper.Instance.ExistColumn("第三方施工事件表", "现场照片", out 是否有现场照片))
            {
                // Both spellings produce a column named 现场照片. The union matches columns by
                // position, and the outer query reads them by name.
                sqlJDLC += ",t1.现场图片 as 现场照片";
            }
            else
            {
                sqlJDLC += ",t1.现场照片";
            }
            // The handover branch has no supervision table, so it uses the event's own update time
            // in place of the report time; the column list must keep the same count and order as
            // the other two branches or the union fails.
            sqlJDLC += ",t1.管控级别,t1.更新时间 as t3_上报时间 from 第三方施工事件表 t1 \r\n                          where t1.事件状态 in ('待处理','待审核','处理中')) t ) a  where a.rn=1";
            //若人为筛选或根据关键字查询则增加条件
            string sql = string.Format("select t.* from ({0} union {1} union {2})t left join FLOW_USERS u on t.上报人名称 = u.名称\r\n                                        join FLOW_USER_ROlE r on u.用户ID = r.用户ID\r\n                                        join FLOW_GROUPS g on r.机构ID = g.机构ID\r\n                                        where g.类型 = 2 and g.名称 like '站点[_]%'", sqlGKLC, sqlXSLC, sqlJDLC);
            // The conditions appended here join the outer WHERE, which already limits rows to
            // reporters in type-2 站点_ groups. Because the user, role and group joins are inner
            // joins, an event whose 上报人名称 matches no such user is dropped. A reporter who sits in
            // two station groups yields duplicate rows until the rn1 step below collapses them.
            if (!string.IsNullOrWhiteSpace(keyWord))
            {
                string safeKeyWord = EscapeSql(keyWord);
                // The keyword has its quotes doubled but LIKE wildcards such as % and _ in it
                // still act as wildcards, so a keyword of "_" matches every non-empty value.
                sql += " and (t1_事件编号 like '%" + safeKeyWord + "%' or 施工点名称 like '%" + safeKeyWord + "%' or 施工地点 like '%" + safeKeyWord + "%' or 施工进度 like '%" + safeKeyWord + "%' or 管控级别 like '%" + safeKeyWord + "%')";

            }
            //按站点进行筛选
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Station matching is exact on the group name, so the caller must pass the full
                // name including the 站点_ prefix.
                sql += " and g.名称 = '" + EscapeSql(station) + "'";
            }
            // The outer row_number keeps one row per event number across the three flow branches,
            // picking the latest report time; without it an event present in more than one flow
            // would appear several times, since union only removes rows identical in every column,
            // and the rn column differs little but report times and flow data usually differ.
            sql = string.Format("select T1.* from ( select T.*, row_number() over (partition by t1_事件编号 order by t3_上报时间 desc) rn1 from ({0})T)T1 where T1.rn1=1", sql);
            // Any query error, or a null table, is turned into an exception carrying the helper's
            // message; callers receive no partial list.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);//注：此处查询结果包含全部施工数据，需要在手机端按照图全图局部加载的方式进行缓存，或者使用编号上传的方式由服务端进行缓存
            if (dt == null || !string.IsNullOrEmpty(errMsg))
                throw new Exception(errMsg);
            List<ThirdPatryEventInfo> resultList = new List<ThirdPatryEventInfo>();
            // Only the fields the map list needs are copied. 施工进度 comes from whichever branch won:
            // from the supervision report in the first two branches, or from the event row itself
            // in the handover branch.
            foreach (DataRow dr in dt.Rows)
            {
                ThirdPatryEventInfo thirdPatryEvent = new ThirdPatryEventInfo();
                // Convert.ToInt32 throws if ID is DBNull, so every returned event must have an ID.
                thirdPatryEvent.ID = Convert.ToInt32(dr["ID"]);
                thirdPatryEvent.事件编号 = dr["t1_事件编号"].ToString();
                thirdPatryEvent.施工点名称 = dr["施工点名称"].ToString();
                thirdPatryEvent.管控级别 = dr["管控级别"].ToString();
                thirdPatryEvent.管位距离 = dr["施工点与管道距离"].ToString();
                thirdPatryEvent.施工地点 = dr["施工地点"].ToString();
                thirdPatryEvent.施工进度 = dr["施工进度"].ToString();
                thirdPatryEvent.坐标位置 = dr["坐标位置"].ToString();
                resultList.Add(thirdPatryEvent);
            }
            // getMe is replaced by the built list, so a query with no rows returns an empty list
            // rather than an error.
            result.getMe = resultList;
            return result;
        }
        /// <summary>
        /// 获取工程施工列表
        /// </summary>
        /// <returns></returns>
        public static ResultsEx<ThirdPatryEventInfo> GetThirdPartyWorkMapListV2(string sfjd, string bhfa, string yjya, string gxwz, string sgzq, string yljb,string gxlx)
        {
            // Each argument is a code flag. Unlike GetThirdPartyWorkMapList, the work-order join
            // has no flow filter here, so the row kept is the newest report across every flow.
            // Events with no report at all still appear once, with null report columns, because of
            // the left joins.
            ResultsEx<ThirdPatryEventInfo> result = new ResultsEx<ThirdPatryEventInfo>();
            string errMsg = "";
            // The trailing "and 1=1" lets every optional filter below be appended uniformly with a
            // leading " and"; the closing ") t ) a where a.rn=1" is added only after all filters,
            // so filters must be appended before that line.
            string sql = @"select a.* from ( select t.*, row_number() over (partition by t.t1_事件编号 order by t3_上报时间 desc) rn from 
                          (select t1.ID,t1.事件编号 as t1_事件编号,t1.事件状态,t1.施工点名称,t1.施工地点,t1.施工单位,t1.施工方联系人,t1.施工方联系人电话,
                           t3.施工进度,t3.施工动态,t3.施工点与管道距离,t1.是否完成交底,t1.坐标位置,t3.现场照片,t1.管控级别,t3.上报时间 as t3_上报时间
                           from 第三方施工事件表 t1 
                           left join 工单流程状态表 t2 on t1.事件编号=t2.事件编号
                           left join 第三方施工监管表 t3 on t2.工单编号=t3.工单编号
                           where t1.事件编号 != '' and t1.事件状态 in ('待处理','待审核','处理中') and 1=1";
            // Each flag accepts only "1" or "0"; any other non-empty value adds no condition, the
            // same as passing nothing.
            if (!String.IsNullOrEmpty(sfjd))
            {
                if (sfjd.Equals("1"))
                {
                    // "1" needs the exact text 是. Values such as 已交底 match neither branch.
                    sql += " and t1.是否完成交底 ='是'";
                }
                else if (sfjd.Equals("0"))
                {
                    // "Not done" counts 否, empty string and null alike, so records never filled in
                    // fall into the negative set rather than disappearing from both sets.
                    sql += " and (t1.是否完成交底 ='否' or t1.是否完成交底 is null or t1.是否完成交底 = '')";
                }
            }
            if (!String.IsNullOrEmpty(bhfa))
            {
                if (bhfa.Equals("1"))
                {
                    sql += " and t1.保护方案是否制定 ='是'";
                }
                else if (bhfa.Equals("0"))
                {
                    sql += " and (t1.保护方案是否制定 ='否' or t1.保护方案是否制定 ='' or t1.保护方案是否制定 is null)";
                }
            }
            if (!String.IsNullOrEmpty(yjya))
            {
                if (yjya.Equals("1"))
                {
                    sql += " and t1.是否制定应急预案 ='是'";
                }
                else if (yjya.Equals("0"))
                {
                    sql += " and (t1.是否制定应急预案 ='否' or t1.是否制定应急预案 ='' or t1.是否制定应急预案 is null)";
                }
            }
            if (!String.IsNullOrEmpty(gxwz))
            {
                if (gxwz.Equals("1"))
                {
                    // A null 坐标位置 satisfies neither != '' nor = '', so events with null
                    // coordinates drop out under both "1" and "0".
                    sql += " and t1.坐标位置 != ''";
                }
                else if (gxwz.Equals("0"))
                {
                    sql += " and t1.坐标位置 = ''";
                }
            }
            if (!String.IsNullOrEmpty(sgzq))
            {
                if (sgzq.Equals("1"))
                {
                    // datediff in days between start and planned finish; a site running 31 days
                    // passes "1", one running exactly 90 days fails "3". Null dates make datediff
                    // null, so such rows never pass either filter.
                    sql += " and datediff(dd,t1.开工时间,t1.计划完工时间) > 30";
                }
                else if (sgzq.Equals("3"))
                {
                    sql += " and datediff(dd,t1.开工时间,t1.计划完工时间) > 90";
                }
            }
            if (!String.IsNullOrEmpty(yljb))
            {
                // Any non-empty value applies the same fixed pressure-level set; the value itself
                // is not read.
                sql += " and t1.压力级别 in ('次B','次A','高压B','高压A')";
            }
            if (!String.IsNullOrEmpty(gxlx))
            {
                // Only the codes 1, 2 and 3 are mapped, to 干管, 支管 and 庭院 respectively; any other
                // code adds no pipe-type condition.
                if (gxlx.Equals("1"))
                {
                    sql += " and t1.管线类型 = '干管'";
                }
                else if (gxlx.Equals("2"))
                {
                    sql += " and t1.管线类型 = '支管'";
                }
                else if (gxlx.Equals("3"))
                {
                    sql += " and t1.管线类型 = '庭院'";
                }
            }
            // Every V2 condition tests t1 columns. The conditions therefore decide which events
            // appear, but never which report wins the ranking.
            sql += ") t ) a  where a.rn=1 ";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);//注：此处查询结果包含全部施工数据，需要在手机端按照图全图局部加载的方式进行缓存，或者使用编号上传的方式由服务端进行缓存
            if (dt == null || !string.IsNullOrEmpty(errMsg))
                throw new Exception(errMsg);
            List<ThirdPatryEventInfo> resultList = new List<ThirdPatryEventInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                // Fewer fields are copied than in GetThirdPartyWorkMapList: 施工地点 and 施工进度 are left
                // at their defaults here.
                ThirdPatryEventInfo thirdPatryEvent = new ThirdPatryEventInfo();
                thirdPatryEvent.ID = Convert.ToInt32(dr["ID"]);
                thirdPatryEvent.事件编号 = dr["t1_事件编号"].ToString();
                thirdPatryEvent.施工点名称 = dr["施工点名称"].ToString();
                thirdPatryEvent.管控级别 = dr["管控级别"].ToString();
                thirdPatryEvent.管位距离 = dr["施工点与管道距离"].ToString();
                thirdPatryEvent.坐标位置 = dr["坐标位置"].ToString();
                resultList.Add(thirdPatryEvent);
            }
            result.getMe = resultList;
            return result;
        }
        /// <summary>
        /// 获取工程施工列表--根据参数进行过滤
        /// </summary>
        /// <param name="keyWord"></param>
        /// <param name="paramName"></param>
        /// <param name="paramValue"></param>
        /// <returns></returns>
        public static ResultsEx<ThirdPatryEventInfo> GetThirdPartyWorkMapListV3(string keyWord, string paramName, string paramValue)
        {
            // Filters the active event list by a keyword and by comma-separated name and value
            // pairs taken from GetThirdPartyWorkParameterList. Known names are translated from
            // display labels into conditions. Any other name is looked up as a column of the event
            // table or the supervision table and matched exactly.
            ResultsEx<ThirdPatryEventInfo> result = new ResultsEx<ThirdPatryEventInfo>();
            string errMsg = "";
            string sql = @"select a.* from ( select t.*, row_number() over (partition by t.t1_事件编号 order by t3_上报时间 desc) rn from 
                          (select t1.ID,t1.事件编号 as t1_事件编号,t1.事件状态,t1.施工点名称,t1.施工地点,t1.施工单位,t1.施工方联系人,t1.施工方联系人电话,
                           t3.施工进度,t3.施工动态,t3.施工点与管道距离,t1.是否完成交底,t1.坐标位置,t3.现场照片,t1.管控级别,t3.上报时间 as t3_上报时间
                           from 第三方施工事件表 t1 
                           left join 工单流程状态表 t2 on t1.事件编号=t2.事件编号
                           left join 第三方施工监管表 t3 on t2.工单编号=t3.工单编号
                           where t1.事件编号 != '' and t1.事件状态 in ('待处理','待审核','处理中') and 1=1";
            // The keyword also searches the report-level t3.施工动态, and it is applied before the
            // ranking. When only a report's text matches, the row kept is the newest matching
            // report rather than the newest report.
            if (!string.IsNullOrWhiteSpace(keyWord))
            {
                string safeKeyWord = EscapeSql(keyWord);
                sql += " and (t1.事件编号 like '%" + safeKeyWord + "%' or t1.施工点名称 like '%" + safeKeyWord + "%' or t1.施工地点 like '%" + safeKeyWord + "%' or t3.施工动态 like '%" + safeKeyWord + "%' or t1.管控级别 like '%" + safeKeyWord + "%')";
            }
            // Both lists must be non-blank; a name list without values is ignored completely.
            if (!string.IsNullOrWhiteSpace(paramName) && !string.IsNullOrWhiteSpace(paramValue))
            {
                // Names and values pair by position after splitting on commas; a value list
                // shorter than the name list throws IndexOutOfRangeException at paramValues[i],
                // and values cannot contain commas.
                string[] paramNames = paramName.Split(',');
                string[] paramValues = paramValue.Split(',');
                // Every recognised pair appends one ANDed condition. Values beyond the number of
                // names are ignored. A repeated name adds its condition twice, so 管线类型 given once
                // as 干管 and once as 支管 returns no rows.
                for (int i = 0; i < paramNames.Length; i++)
                {
                    //各个参数进行判断筛选
                    if (paramNames[i].Equals("是否交底"))
                    {
                        if (!String.IsNullOrWhiteSpace( paramValues[i]))
                        {
                            // Only 是 and 否 are acted on. The 全部 option offered by the parameter
                            // list matches neither, so it adds nothing.
                            if (paramValues[i].Equals("是"))            //是
                            {
                                sql += " and t1.是否完成交底 ='是'";
                            }
                            else if (paramValues[i].Equals("否"))       //否
                            {
                                sql += " and (t1.是否完成交底 ='否' or t1.是否完成交底 is null or t1.是否完成交底 = '')";
                            }
                        }
                    }
                    else if (paramNames[i].Equals("保护方案"))
                    {
                        if (!String.IsNullOrWhiteSpace(paramValues[i]))
                        {
                            // Several display labels from the parameter configuration map onto the
                            // stored 是/否 values, so the labels offered by
                            // GetThirdPartyWorkParameterList must stay in step with these strings.
                            if ( paramValues[i].Equals("已制定未审核") || paramValues[i].Equals("已审核") || paramValues[i].Equals("是"))//是
                            {
                                sql += " and t1.保护方案是否制定 ='是'";
                            }
                            else if (paramValues[i].Equals("未制定") || paramValues[i].Equals("正在制定") || paramValues[i].Equals("否"))      //否
                            {
                                sql += " and (t1.保护方案是否制定 ='否' or t1.保护方案是否制定 ='' or t1.保护方案是否制定 is null)";
                            }
                        }
                    }
                    else if (paramNames[i].Equals("应急预案"))
                    {
                        if (!String.IsNullOrWhiteSpace(paramValues[i]))
                        {
                            // The emergency-plan labels differ from the protection-plan labels
                            // above (应急预案已审核 and 正在制定应急预案). Each branch must carry its own label
                            // set.
                            if ( paramValues[i].Equals("已制定未审核") || paramValues[i].Equals("应急预案已审核")|| paramValues[i].Equals("是"))       //是
                            {
                                sql += " and t1.是否制定应急预案 ='是'";
                            }
                            else if (paramValues[i].Equals("未制定") || paramValues[i].Equals("正在制定应急预案")|| paramValues[i].Equals("否"))   //否
                            {
                                sql += " and (t1.是否制定应急预案 ='否' or t1.是否制定应急预案 ='' or t1.是否制定应急预案 is null)";
                            }
                        }
                    }
                    else if (paramNames[i].Equals("管线位置"))
                    {
                        if (!String.IsNullOrWhiteSpace(paramValues[i]))
                        {
                            // 已明示 and 未明示 test the same empty-string comparison as V2, so events
                            // with a null 坐标位置 fall into neither set.
                            if (paramValues[i].Equals("已明示"))        //已明示
                            {
                                sql += " and t1.坐标位置 != ''";
                            }
                            else if (paramValues[i].Equals("未明示"))   //未明示
                            {
                                sql += " and t1.坐标位置 = ''";
                            }
                        }
                    }
                    else if (paramNames[i].Equals("施工周期"))
                    {
                        if (!String.IsNullOrWhiteSpace(paramValues[i]))
                        {
                            // 超过1个月 means a span of more than 30 days and 超过3个月 more than 90 days,
                            // the same thresholds as V2's codes "1" and "3".
                            if (paramValues[i].Equals("超过1个月"))     //超过1个月
                            {
                                sql += " and datediff(dd,t1.开工时间,t1.计划完工时间) > 30";
                            }
                            else if (paramValues[i].Equals("超过3个月"))    //超过3个月
                            {
                                sql += " and datediff(dd,t1.开工时间,t1.计划完工时间) > 90";
                            }
                        }
                    }
                    else if (paramNames[i].Equals("压力级别"))
                    {
                        if (!String.IsNullOrWhiteSpace(paramValues[i]))
                        {
                            if (paramValues[i].Equals("次、高压及以上"))        //次、高压及以上
                            {
                                sql += " and t1.压力级别 in ('次B','次A','高压B','高压A')";
                            }
                        }
                    }
                    else if (paramNames[i].Equals("管线类型"))
                    {
                        if (!String.IsNullOrWhiteSpace(paramValues[i]))
                        {
                            if (paramValues[i].Equals("干管"))
                            {
                                sql += " and t1.管线类型 = '干管'";
                            }
                            else if (paramValues[i].Equals("支管"))
                            {
                                sql += " and t1.管线类型 = '支管'";
                            }
                            else if (paramValues[i].Equals("庭院"))
                            {
                                sql += " and t1.管线类型 = '庭院'";
                            }
                            else if (paramValues[i].Equals("全部"))
                            {
                                // "全部" means no filter for pipe type; continue skips to the next
                                // parameter.
                                continue;
                            }
                            else
                            {
                                // Any other pipe-type label is compared literally, so a new type
                                // configured in the parameter table filters correctly without a
                                // code change.
                                sql += " and t1.管线类型 = '" + EscapeSql(paramValues[i]) + "'";
                            }
                        }
                    }
                    else
                    {
                        //其他参数判断
                        //获取是该参数在哪个表存在
                        string sql_sdSG = "select count(*) as Count from syscolumns where id=OBJECT_ID('第三方施工事件表') and name ='" + EscapeSql(paramNames[i]) + "'";
                        DataTable dt_sdSG = DatabaseHelper.Instance.ExecuteDataTable(sql_sdSG, out errMsg);
                        if (dt_sdSG == null || !string.IsNullOrEmpty(errMsg))
                            throw new Exception(errMsg);
                        int sd_SG = 0;
                        // count(*) always returns exactly one row, so the loop simply reads that
                        // single count.
                        foreach (DataRow dr in dt_sdSG.Rows)
                        {
                            //第三方施工事件表
                            sd_SG = Convert.ToInt32(dr["Count"]);
                        }
                        string sql_sdJG = "select count(*) as Count from syscolumns where id=OBJECT_ID('第三方施工监管表') and name ='" + EscapeSql(paramNames[i]) + "'";
                        DataTable dt_sdJG = DatabaseHelper.Instance.ExecuteDataTable(sql_sdJG, out errMsg);
                        if (dt_sdJG == null || !string.IsNullOrEmpty(errMsg))
                            throw new Exception(errMsg);
                        int sd_JG = 0;
                        foreach (DataRow dr in dt_sdJG.Rows)
                        {
                            //第三方施工监管表
                            sd_JG = Convert.ToInt32(dr["Count"]);
                        }
                        // Checking against 1 works because a column name is unique within one
                        // table, so the count is either 0 or 1.
                        if (sd_SG == 1)
                        {
                            // A blank value for a column parameter adds nothing, just as it does
                            // for the named parameters above.
                            if (!String.IsNullOrWhiteSpace( paramValues[i]))
                            {
                                // The column name is bracket-quoted and the value quote-escaped,
                                // since both come from the request.
                                sql += " and t1." + QuoteIdentifier(paramNames[i]) + " = '" + EscapeSql(paramValues[i]) + "'";
                            }
                        }
                        else if (sd_JG == 1)
                        {
                            if (!String.IsNullOrWhiteSpace(paramValues[i]))
                            {
                                sql += " and t3." + QuoteIdentifier(paramNames[i]) + " = '" + EscapeSql(paramValues[i]) + "'";
                            }
                        }
                    }
                }
            }
            // This closes both derived tables after every filter and keeps one row per event.
            sql += ") t ) a  where a.rn=1 ";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);//注：此处查询结果包含全部施工数据，需要在手机端按照图全图局部加载的方式进行缓存，或者使用编号上传的方式由服务端进行缓存
            if (dt == null || !string.IsNullOrEmpty(errMsg))
                throw new Exception(errMsg);
            List<ThirdPatryEventInfo> resultList = new List<ThirdPatryEventInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                ThirdPatryEventInfo thirdPatryEvent = new ThirdPatryEventInfo();
                // The field mapping matches V2's. A DBNull ID throws here just as it does in the
                // other list methods.
                thirdPatryEvent.ID = Convert.ToInt32(dr["ID"]);
                thirdPatryEvent.事件编号 = dr["t1_事件编号"].ToString();
                thirdPatryEvent.施工点名称 = dr["施工点名称"].ToString();
                thirdPatryEvent.管控级别 = dr["管控级别"].ToString();
                thirdPatryEvent.管位距离 = dr["施工点与管道距离"].ToString();
                thirdPatryEvent.坐标位置 = dr["坐标位置"].ToString();
                resultList.Add(thirdPatryEvent);
            }
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 获取工程施工参数配置列表
        /// </summary>
        /// <returns></returns>
        public static ResultsEx<工单表字段配置表> GetThirdPartyWorkParameterList()
        {
            // Lists the overview parameters in 显示顺序 order. The right join keeps every row of
            // 第三方总览参数配置表, even one with no matching field configuration. The '全部,' prefix makes 全部
            // the first option in every list. When no configuration row matches, '全部,' + null
            // yields null under SQL Server's default setting, and that arrives as an empty option
            // string.
            ResultsEx<工单表字段配置表> result = new ResultsEx<工单表字段配置表>();
            string errMsg = "";
            //获取参数配置表
            string sqlPcb = @"  Select t2.别名,('全部,' + t1.配置信息) as 配置信息,t2.预设值,t2.显示顺序 from 工单表字段配置表 t1 right join 第三方总览参数配置表 t2 
                             on t1.表名=t2.表名 and t1.字段名 = t2.字段名
                             Order by t2.显示顺序";
            DataTable dtPcb = DatabaseHelper.Instance.ExecuteDataTable(sqlPcb, errMsg);
            if (dtPcb == null || errMsg != "")
                throw new Exception(errMsg);
            foreach (DataRow dr in dtPcb.Rows)
            {
                工单表字段配置表 pcb = new 工单表字段配置表();
                pcb.别名 = dr["别名"].ToString();
                // These three aliases get fixed option lists because V3 compares against exactly
                // these labels, not against stored configuration.
                if (pcb.别名.Equals("管线位置"))
                {
                    // These fixed strings must match the labels that GetThirdPartyWorkMapListV3
                    // tests character for character, including the full-width comma in 次、高压及以上.
                    pcb.配置信息 = "全部,已明示,未明示";
                }
                else if (pcb.别名.Equals("施工周期"))
                {
                    pcb.配置信息 = "全部,超过1个月,超过3个月";
                }
                else if (pcb.别名.Equals("压力级别"))
                {
                    pcb.配置信息 = "全部,次、高压及以上";
                }
                else
                {
                    pcb.配置信息 = dr["配置信息"].ToString();
                }
                // The preset value is passed through as text; it is not checked against the option
                // list.
                pcb.预设值 = dr["预设值"].ToString();
                // Convert.ToInt32 throws on a null 显示顺序, so every overview parameter needs an
                // order value.
                pcb.显示顺序 = Convert.ToInt32(dr["显示顺序"]);
                result.getMe.Add(pcb);
            }
            return result;
        }

        /// <summary>
        /// 获取工程施工信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ResultsEx<ThirdPatryEventInfo> GetThirdPartyWorkMapInfo(string id)
        {
            // Returns the detail of one active event, picked by ID, with its newest supervision
            // report. An ID whose event is inactive or missing gives an empty list, not an error.
            // The ID itself is not copied into the returned object.
            ResultsEx<ThirdPatryEventInfo> result = new ResultsEx<ThirdPatryEventInfo>();
            string errMsg = "";
            // The id is compared as a quoted string, so SQL Server converts it against the ID
            // column; a non-numeric id makes the query fail and the method throw.
            string sql = string.Format(@"select a.* from ( select t.*, row_number() over (partition by t.t1_事件编号 order by t3_上报时间 desc) rn from 
                         ( select t1.ID,t1.事件编号 as t1_事件编号,t1.事件状态,t1.施工点名称,t1.施工地点,t1.施工单位,t1.施工方联系人,t1.施工方联系人电话,
                          t3.施工进度,t3.施工动态,t3.施工点与管道距离,t1.是否完成交底,t1.坐标位置,t3.现场照片,t1.管控级别,t3.上报时间 as t3_上报时间
                          from 第三方施工事件表 t1 left join 工单流程状态表 t2 on t1.事件编号=t2.事件编号
                          left join 第三方施工监管表 t3 on t2.工单编号=t3.工单编号
                          where t1.事件编号 != '' and t1.事件状态 in ('待处理','待审核','处理中') and t1.ID = '{0}') t ) a  where a.rn=1 ", EscapeSql(id));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
                throw new Exception(errMsg);
            // Row ranking leaves at most one row per event number, and each row becomes one entry
            // carrying the full contractor and progress fields.
            foreach (DataRow dr in dt.Rows)
            {
                ThirdPatryEventInfo thirdPatryEvent = new ThirdPatryEventInfo();
                thirdPatryEvent.事件编号 = dr["t1_事件编号"].ToString();
                thirdPatryEvent.施工点名称 = dr["施工点名称"].ToString();
                thirdPatryEvent.施工地点 = dr["施工地点"].ToString();
                thirdPatryEvent.施工单位 = dr["施工单位"].ToString();
                thirdPatryEvent.施工方联系人 = dr["施工方联系人"].ToString();
                thirdPatryEvent.施工方联系人电话 = dr["施工方联系人电话"].ToString();
                thirdPatryEvent.施工进度 = dr["施工进度"].ToString();
                thirdPatryEvent.施工动态 = dr["施工动态"].ToString();
                thirdPatryEvent.管位距离 = dr["施工点与管道距离"].ToString();
                thirdPatryEvent.是否完成交底 = dr["是否完成交底"].ToString();
                thirdPatryEvent.坐标位置 = dr["坐标位置"].ToString();
                thirdPatryEvent.现场照片 = dr["现场照片"].ToString();
                thirdPatryEvent.管控级别 = dr["管控级别"].ToString();
                result.getMe.Add(thirdPatryEvent);
            }
            return result;
        }

        /// <summary>
        /// 获取工程施工信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ResultsEx<ThirdPatryEventInfo> GetThirdPartyWorkMapInfoV2(string id)
        {
            ResultsEx<ThirdPatryEventInfo> result = new ResultsEx<ThirdPatryEventInfo>();
            string errMsg = "";
            // Same ranking as GetThirdPartyWorkMapInfo. This version returns plan dates, 压力级别 and
            // 管线类型 instead of the contractor and progress fields.
            string sql = string.Format(@"select a.* from ( select t.*, row_number() over (partition by t.t1_事件编号 order by t3_上报时间 desc) rn from 
           ( select t1.ID,t1.事件编号 as t1_事件编号,t1.事件状态,t1.施工点名称,t1.施工地点,t1.开工时间,t1.计划完工时间,t1.压力级别,t1.管线类型,
            t3.施工点与管道距离,t1.坐标位置,t3.现场照片,t1.管控级别,t3.上报时间 as t3_上报时间
            from 第三方施工事件表 t1 
            left join 工单流程状态表 t2 on t1.事件编号=t2.事件编号
            left join 第三方施工监管表 t3 on t2.工单编号=t3.工单编号
            where t1.事件编号 != '' and t1.事件状态 in ('待处理','待审核','处理中')
             and t1.ID = '{0}' ) t ) a  where a.rn=1 ", EscapeSql(id));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
                throw new Exception(errMsg);
            foreach (DataRow dr in dt.Rows)
            {
                ThirdPatryEventInfo thirdPatryEvent = new ThirdPatryEventInfo();
                thirdPatryEvent.事件编号 = dr["t1_事件编号"].ToString();
                thirdPatryEvent.施工点名称 = dr["施工点名称"].ToString();
                thirdPatryEvent.施工地点 = dr["施工地点"].ToString();
                // The dates go through DataRow value ToString, so if the columns hold dates their
                // text follows the server's current culture, not a fixed format.
                thirdPatryEvent.计划开始时间 = dr["开工时间"].ToString();
                thirdPatryEvent.计划结束时间 = dr["计划完工时间"].ToString();
                thirdPatryEvent.压力级别  = dr["压力级别"].ToString();
                thirdPatryEvent.管线类型 = dr["管线类型"].ToString();
                thirdPatryEvent.管位距离 = dr["施工点与管道距离"].ToString();
                thirdPatryEvent.坐标位置 = dr["坐标位置"].ToString();
                thirdPatryEvent.现场照片 = dr["现场照片"].ToString();
                thirdPatryEvent.管控级别 = dr["管控级别"].ToString();
                result.getMe.Add(thirdPatryEvent);
            }
            return result;
        }

        /// <summary>
        /// 根据项目范围坐标获取最大矩形框并返回
        /// </summary>
        /// <returns></returns>
        public static ResultsEx<string> GetMaxRectangleByPostion()
        {
            // Reads the 坐标位置 of every event that is neither 无效 nor 已处理. It returns the
            // axis-aligned rectangle spanning all of them as one comma-separated string of eight
            // numbers.
            ResultsEx<string> result = new ResultsEx<string>();
            string errMsg = "";
            // Here only 无效 and 已处理 are excluded, a wider set than the active states used by the
            // list queries.
            string sql = @"select 坐标位置 from 第三方施工事件表 where 事件状态 not in ('无效','已处理')";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
                throw new Exception(errMsg);
            // jdArr and wdArr are filled in step, so index i in both lists belongs to the same
            // site.
            List<double> jdArr = new List<double>();
            List<double> wdArr = new List<double>();
            foreach (DataRow dr in dt.Rows)
            {
                if (!string.IsNullOrWhiteSpace(dr["坐标位置"].ToString()))
                {
                    // "0.0,0.0" marks a site without a real fix; including it would stretch the
                    // rectangle to the origin. Only this exact text is skipped, so "0,0" still
                    // counts.
                    if (dr["坐标位置"].ToString() != "0.0,0.0")
                    {
                        string[] lonlat = dr["坐标位置"].ToString().Trim().Split(',');
                        jdArr.Add(Convert.ToDouble(lonlat[0]));
                        wdArr.Add(Convert.ToDouble(lonlat[1]));
                    }
                }
            }
            //矩形框
            if (jdArr.Count == 0)
                return result;
            // Minimum and maximum are taken per axis independently, so the rectangle's corners
            // need not be actual sites.
            var minX = jdArr.Min();
            var maxX = jdArr.Max();
            var minY = wdArr.Min();
            var maxY = wdArr.Max();
            // Four corners counter-clockwise from the lower left, e.g. lon 120–121, lat 30–31
            // gives "120,30,121,30,121,31,120,31".
            var str = minX + "," + minY + "," + maxX + "," + minY + "," + maxX + "," + maxY + "," + minX + "," + maxY;
            result.getMe.Add(str);
            return result;
        }

        /// <summary>
        /// 获取工程施工监管列表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ResultsEx<第三方施工监管表> GetThirdPartyWorkWatchList(string id)
        {
            // Returns every supervision report, from every flow, for one active event, newest
            // first. The inner join on the supervision table means an event without reports
            // returns an empty list, the same as an unknown or inactive ID.
            ResultsEx<第三方施工监管表> result = new ResultsEx<第三方施工监管表>();
            string errMsg = "";
            string sql = string.Format(@" select t3.施工进度,t3.施工动态,t3.施工点与管道距离,t3.施工是否正常,t3.上报人,t3.现场照片,t3.上报时间  as t3_上报时间 
                                         from 第三方施工事件表 t1 
                                         left join 工单流程状态表 t2 on t1.事件编号=t2.事件编号 
                                         join 第三方施工监管表 t3 on t2.工单编号=t3.工单编号 
                                         where t1.事件编号 != '' and  t1.事件状态 in ('待处理','待审核','处理中') and t1.ID = '{0}' order by t3.上报时间 desc", EscapeSql(id));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);//施工动态查询
            if (dt == null || errMsg != "")
                throw new Exception(errMsg);
            foreach (DataRow dr in dt.Rows)
            {
                第三方施工监管表 sgjd = new 第三方施工监管表();
                sgjd.施工进度 = dr["施工进度"].ToString();
                sgjd.施工是否正常 = dr["施工是否正常"].ToString();
                sgjd.施工动态 = dr["施工动态"].ToString();
                sgjd.现场照片 = dr["现场照片"].ToString();
                sgjd.施工点与管道距离 = dr["施工点与管道距离"].ToString();
                sgjd.上报人 = dr["上报人"].ToString();
                // The report time is passed on as the text of the column value, not reformatted.
                sgjd.上报时间 = dr["t3_上报时间"].ToString();
                result.getMe.Add(sgjd);
            }
            return result;
        }

        /// <summary>
        /// 获取巡查监管点站点列表
        /// </summary>
        /// <returns></returns>
        public static ResultsEx<string> FetchNoteStationList()
        {
            // Lists the distinct names of type-2 站点_ groups that have at least one user with
            // patrol-note rows. Any failure is reported as status 1004 with an empty or default
            // getMe instead of an exception.
            var result = new ResultsEx<string>();
            string error = "";
            String sql = "";
            try
            {
                sql = string.Format(@"
                select distinct groups.名称
                from 
                    CIV_PATROL_NOTE users
	                join FLOW_USER_ROLE roles on users.UserID = roles.用户ID
	                join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                where 
	                1=1
	                and groups.类型 = 2
	                and groups.名称 like '站点[_]%'");
                var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                // The helper's detailed error is replaced by a generic message; the catch below
                // turns any failure into status code 1004 instead of throwing.
                if (dt == null || error != "")
                    throw new Exception("查询失败");
                var stationList = new List<string>();
                foreach (DataRow dr in dt.Rows)
                {
                    stationList.Add(dr["名称"].ToString());
                }
                // getMe is replaced only after the whole loop succeeds, so a failure part-way
                // leaves the default list in place.
                result.getMe = stationList;

            }
            catch (Exception ex)
            {
                result.say.errMsg = "查询失败:" + ex.Message;
                result.say.statusCode = "1004";
            }
            return result;
        }

        /// <summary>
        /// 获取巡查监管点人员列表
        /// </summary>
        /// <returns></returns>
        public static ResultsEx<string> FetchNoteMenList(string stationName)
        {
            // Lists the distinct names of users who have patrol-note rows and belong to a type-2
            // group, optionally limited to one group by its exact name.
            var result = new ResultsEx<string>();
            string error = "";
            try
            {
                var sql = string.Format(@"
                select 
                     distinct users.名称
                from 
	                CIV_PATROL_NOTE notes
                    join FLOW_USERS users on notes.UserID=users.用户ID  
	                join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
	                join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                where 
                    groups.类型 = 2");
                // With no station name, staff of every type-2 group are returned, not only groups
                // named 站点_.
                if (!String.IsNullOrEmpty(stationName))
                {
                    // Exact match on the full group name, so a caller must pass it with its 站点_
                    // prefix, as FetchNoteStationList returns it.
                    sql += " and groups.名称 = '" + EscapeSql(stationName) + "'";
                }
                var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (dt == null || error != "")
                    throw new Exception("查询失败");
                // Collects the user 名称 values; names repeated across several groups are already
                // collapsed by the query's distinct.
                var stationList = new List<string>();
                foreach (DataRow dr in dt.Rows)
                {
                    stationList.Add(dr["名称"].ToString());
                }
                result.getMe = stationList;
            }
            catch (Exception ex)
            {
                // Both query failures and exceptions from row reading end up here as status 1004,
                // and getMe keeps its initial value.
                result.say.errMsg = "查询出错:" + ex.Message;
                result.say.statusCode = "1004";
            }
            return result;
        }
    }
}
