/*
 * Reads water-hotline records from the SG_VW_HOTLINEINFO view and shapes them into a paged detail
 * list, a twelve-month call-volume series, grouped bar-chart counts and a fixed set of summary
 * counts. Grouping rules are kept as strings in the form "group:value,value|group:value". A
 * built-in default is used unless the data dictionary supplies a non-empty replacement when the
 * object is constructed. Every query method builds its WHERE clause by appending " and ..."
 * fragments after "1=1", with caller values quote-escaped by EscapeSql and column names cut down
 * by SafeName. Each returns a Results object whose say.statusCode is "0000" on success or "-0000"
 * on a database error.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;

namespace CityServer.SelveLia
{
    public class HotLineOper
    {
        /// <summary>
        /// 三高热线配置字段
        /// </summary>
        string m_typeGroupValues = "咨询:|报修:计量问题,困难用水,管表阀问题,路管设施,闸井问题,施工破坏,内部维修,违章用水,水质问题|投诉:水质投诉,抄表收费投诉,一户一表投诉,计划停水投诉,水压投诉,其他投诉,报装投诉,管网维修投诉,计量投诉,管网改造投诉,抄表投诉,收费投诉,换表投诉|通知:|表扬:|举报建议:|交清欠费:";
        /// <summary>
        /// Uses the same layout as the type groups, but every station group has an empty value
        /// list. With these defaults a station bucket therefore only counts rows whose value equals
        /// the group name itself.
        /// </summary>
        string m_stationGroupValues = "城北分中心:|城东分中心:|城南分中心:|城中分中心:|客服中心:|临桂新区分中心:";

        /// <summary>
        /// 构造函数
        /// </summary>
        public HotLineOper()
        {
            // Each new instance runs two dictionary lookups. A non-empty configured value replaces
            // the built-in default, while an empty result or a missing node keeps the default.
            string groupTypeValue = GetNodeFromDataDic("三高热线配置", "业务类型分组配置");
            if (!string.IsNullOrEmpty(groupTypeValue))
            {
                m_typeGroupValues = groupTypeValue;
            }

            var stationTransValue = GetNodeFromDataDic("三高热线配置", "站点转化配置");
            if (!string.IsNullOrEmpty(stationTransValue))
            {
                m_stationGroupValues = stationTransValue;
            }
        }

        /// <summary>
        /// 从字典表塢指定节点信息
        /// </summary>
        /// <param name="name">节点名称</param>
        /// <param name="parentName">指定节点父节点名称</param>
        /// <returns>字典节点对应的值</returns>
        private string GetNodeFromDataDic(string name, string parentName)
        {
            // Stays empty when no dictionary row matches, and the constructor reads that as "keep
            // the default".
            string returnValue = "";
            string errMsg = "";

            try
            {
                // Both names are quote-escaped before being placed inside the literals, and the
                // rows are ordered by ORDERID so that the first row is deterministic.
                string strSQL = string.Format(
                    @"select NODEID,NODENAME,NODEVALUE,PARENTID from SYSDATADICTIONARY WHERE NODENAME = '{0}' 
                and PARENTID = (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = '{1}') order by ORDERID", EscapeSql(name), EscapeSql(parentName));

                DataTable dtBase = DataBaseHelper.ExecuteDataTable(strSQL, out errMsg);

                // A database error is raised as an exception here instead of returning an empty
                // value, so construction fails rather than silently falling back to the defaults.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }

                if (dtBase.Rows.Count > 0)
                {
                    // When several nodes match, only the NODEVALUE of the first row by ORDERID is
                    // returned.
                    returnValue = DBTool.ToString(dtBase.Rows[0]["NODEVALUE"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnValue;
        }

        /// <summary>
        /// 单引号转义，用于拼接SQL字符串值
        /// </summary>
        private static string EscapeSql(string s)
        {
            // Doubling each single quote keeps the value inside its SQL literal, so O'Neil becomes
            // O''Neil. A null input is returned as null.
            return s == null ? s : s.Replace("'", "''");
        }

        /// <summary>
        /// 字段名只保留字母、数字和下划线
        /// </summary>
        private static string SafeName(string s)
        {
            // Null is returned unchanged. Any other input keeps only letters, digits and
            // underscores, so "FY_LEIBIE; x" becomes "FY_LEIBIEx" and may become empty.
            if (s == null) return s;
            StringBuilder sb = new StringBuilder();
            foreach (char ch in s)
            {
                if (char.IsLetterOrDigit(ch) || ch == '_')
                {
                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取热线业务信息--三高应用-报表-抢修/投诉/咨询明细表
        /// </summary>
        /// <param name="reactType">业务类型</param>
        /// <param name="bussinessArea">业务录入区域</param>
        /// <param name="startTime">时间范围--起始</param>
        /// <param name="endTime">时间范围－终止</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <param name="pageIndex">当前页索引</param>
        /// <param name="totalNum">总数量</param>
        /// <returns>热线业务信息集合</returns>
        public Results<HotLineItem> GetBussinessInfo(string reactType, string bussinessArea, string startTime, string endTime, int pageSize, int pageIndex, out int totalNum)
        {
            Results<HotLineItem> rr = new Results<HotLineItem>();
            string errMsg = "";
            string statusCode = "0000";

            string fillterSql = "";
            if (!string.IsNullOrEmpty(reactType))
            {
                // A comma-separated type list becomes a quoted IN list, so "A,B" yields fy_leibie
                // in ('A','B'). A single value yields ('A').
                fillterSql += " and fy_leibie in ('" + (reactType.Contains(",") ? EscapeSql(reactType).Replace(",", "','") : EscapeSql(reactType)) + "')";
            }

            if (!string.IsNullOrEmpty(bussinessArea))
            {
                fillterSql += " and dl_station = '" + EscapeSql(bussinessArea) + "'";
            }

            if (!string.IsNullOrEmpty(startTime))
            {
                fillterSql += " and jiebao_time >= '" + EscapeSql(startTime) + "'";
            }

            if (!string.IsNullOrEmpty(endTime))
            {
                fillterSql += " and jiebao_time < '" + EscapeSql(endTime) + "'";
            }

            // The constant "1=1" lets each optional filter be appended uniformly as " and ...",
            // including when no filter was given.
            string strSQL = "select * from SG_VW_HOTLINEINFO where 1=1 " + fillterSql;
            // The total is counted on the unpaged query, so it covers every matching row and not
            // just the requested page.
            totalNum = DataBaseHelper.GetRecordCount(strSQL, out errMsg);

            // Paging applies only when both values are positive; otherwise every matching row is
            // returned.
            if (pageSize > 0 && pageIndex > 0)
            {
                // For pageSize 20 and pageIndex 3 this gives beginIndex 41 and endIndex 61,
                // ordered by jiebao_time.
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                strSQL = DataBaseHelper.GetPagedQuerySql2(strSQL, "jiebao_time", beginIndex, endIndex, true);
            }

            DataTable dtBase = DataBaseHelper.ExecuteDataTable(strSQL, out errMsg);
            // On a database error the caller gets statusCode "-0000", the message, and an empty
            // list.
            if (!string.IsNullOrEmpty(errMsg))
            {
                rr.say.statusCode = "-" + statusCode;
                rr.say.errMsg = errMsg;
                return rr;
            }

            foreach (DataRow dr in dtBase.Rows)
            {
                // One item is built per row, and every column is converted with ToString.
                rr.getMe.Add(new HotLineItem
                {
                    serial_no = dr["serial_no"].ToString(),
                    task_no = dr["task_no"].ToString(),
                    dl_status = dr["dl_status"].ToString(),
                    fy_leibie = dr["fy_leibie"].ToString(),
                    fy_neirong = dr["fy_neirong"].ToString(),
                    dl_station = dr["dl_station"].ToString(),
                    happened_address = dr["happened_address"].ToString(),
                    jiebao_time = dr["jiebao_time"].ToString(),
                    receive_station = dr["receive_station"].ToString(),
                    jj_peldavex = dr["jj_peldavex"].ToString(),
                    cl_jibie = dr["cl_jibie"].ToString(),
                    pq_dc_limittime = dr["pq_dc_limittime"].ToString(),
                    dc_time = dr["dc_time"].ToString(),
                    pq_cl_limittime2 = dr["pq_cl_limittime2"].ToString(),
                    cl_time = dr["cl_time"].ToString()
                }
                );
            }

            rr.say.statusCode = statusCode;
            rr.say.errMsg = errMsg;

            return rr;
        }

        /// <summary>
        /// 获取热线业务信息--三高应用-统计-折线--12个月每月的呼叫量
        /// </summary>
        /// <param name="fieldName">与业务类型有关的字段名</param>
        /// <param name="fieldValue">字段对应的值</param>
        /// <param name="startTime">时间范围--起始</param>
        /// <param name="endTime">时间范围--终止</param>
        /// <param name="totalNum">查询结果行数</param>
        /// <returns>12个月的呼叫量集合、总数量</returns>
        public Results<BrokenlineItem> GetBrokenlineInfo(string fieldName, string fieldValue, string startTime, string endTime, out int totalNum)
        {
            Results<BrokenlineItem> rr = new Results<BrokenlineItem>();
            string errMsg = "";
            string statusCode = "0000";

            string fillterSql = "";
            if (!string.IsNullOrEmpty(startTime))
            {
                fillterSql += " and jiebao_time >= '" + EscapeSql(startTime) + "'";
            }

            if (!string.IsNullOrEmpty(endTime))
            {
                fillterSql += " and jiebao_time < '" + EscapeSql(endTime) + "'";
            }

            // Translates a group name into its value list from m_typeGroupValues. For example,
            // "报修" becomes its comma-separated list of sub-types, while a group with an empty list
            // such as "咨询" is left as the literal name.
            foreach (string o in m_typeGroupValues.Split('|'))
            {
                var t = o.Split(':');

                if (t[0] == fieldValue)
                {
                    if (!string.IsNullOrEmpty(t[1]))
                    {
                        fieldValue = t[1];
                    }
                }
            }

            if (!string.IsNullOrEmpty(fieldName) && !string.IsNullOrEmpty(fieldValue))
            {
                // The column name is passed through SafeName and the values are escaped and
                // expanded into an IN list, so a translated group filters on all of its members at
                // once.
                fillterSql += " and " + SafeName(fieldName) + " in ('" + (fieldValue.Contains(",") ? EscapeSql(fieldValue).Replace(",", "','") : EscapeSql(fieldValue)) + "')";
            }

            // Counts are grouped by year and month of JIEBAO_TIME. totalNum is therefore the
            // number of distinct year-month pairs found, not the number of calls.
            DataTable dtBase = DataBaseHelper.ExecuteDataTable(
                @"select 
                                year(JIEBAO_TIME) year,month(JIEBAO_TIME) month,count(1) num 
                            from SG_VW_HOTLINEINFO
                            where 1=1 " + fillterSql + @"
                            group by year(JIEBAO_TIME),month(JIEBAO_TIME)
                            order by year,month",
                out errMsg);
            totalNum = dtBase.Rows.Count;

            if (!string.IsNullOrEmpty(errMsg))
            {
                rr.say.statusCode = "-" + statusCode;
                rr.say.errMsg = errMsg;
                return rr;
            }

            // Pre-filling months 1 to 12 with zero guarantees twelve entries, even for months with
            // no calls, and lets each row be added by index month-1.
            for (int ii = 1; ii <= 12; ii++)
            {
                rr.getMe.Add(new BrokenlineItem
                {
                    month = ii,
                    count = 0
                }
                );
            }
            foreach (DataRow dr in dtBase.Rows)
            {
                // Rows are keyed only by month. When the range spans more than one year, counts for
                // the same month in different years are added together.
                rr.getMe[Convert.ToInt32(dr["month"]) - 1].count += Convert.ToInt32(dr["num"]);
            }

            rr.say.statusCode = statusCode;
            rr.say.errMsg = errMsg;

            return rr;
        }

        /// <summary>
        /// 获取热线业务信息--三高应用-统计-柱状图
        /// </summary>
        /// <param name="groupName">根据哪个字段分组</param>
        /// <param name="groupValues">分组值</param>
        /// <param name="startTime">时间范围--起始</param>
        /// <param name="endTime">时间范围--终止</param>
        /// <param name="totalNum">查询结果行数</param>
        /// <returns>与改字段相关的集合对象、总数量</returns>
        public Results<CylindricalGraphItem> GetCylindricalGraphInfo(string groupName, string groupValues, string startTime, string endTime, out int totalNum)
        {
            Results<CylindricalGraphItem> rr = new Results<CylindricalGraphItem>();
            string errMsg = "";
            string statusCode = "0000";
            // The column name is reduced by SafeName before it is used in the default-group check
            // and spliced into the SELECT and GROUP BY.
            groupName = SafeName(groupName);

            Dictionary<string, List<string>> groupType = new Dictionary<string, List<string>>();
            if (string.IsNullOrWhiteSpace(groupValues))
            {
                // This is an exact, case-sensitive comparison: only "FY_LEIBIE" falls back to the
                // type groups, and any other column falls back to the station groups.
                if (groupName == "FY_LEIBIE")
                {
                    groupValues = m_typeGroupValues;
                }
                else
                {
                    groupValues = m_stationGroupValues;

                }
            }
            // Each "name:values" entry creates a bucket, in configuration order, with a zero
            // count, plus the list of raw column values that belong to it.
            foreach (string s in groupValues.Split('|'))
            {
                var typeName = s.Split(':')[0];
                if (!string.IsNullOrEmpty(typeName))
                {
                    groupType.Add(typeName, new List<string>());

                    rr.getMe.Add(new CylindricalGraphItem { typeName = typeName });
                }

                var typeValues = s.Split(':')[1];
                if (!string.IsNullOrEmpty(typeValues))
                {
                    groupType[typeName] = typeValues.Split(',').ToList();
                }
            }

            string fillterSql = "";
            if (!string.IsNullOrEmpty(startTime))
            {
                fillterSql += " and jiebao_time >= '" + EscapeSql(startTime) + "'";
            }

            if (!string.IsNullOrEmpty(endTime))
            {
                fillterSql += " and jiebao_time < '" + EscapeSql(endTime) + "'";
            }


            // Counts rows per distinct value of the chosen column within the time range, and then
            // folds these raw values into the configured buckets below.
            DataTable dtBase = DataBaseHelper.ExecuteDataTable(
                @"select 
                                " + groupName + @",count(0) num from SG_VW_HOTLINEINFO 
                            where 1=1 " + fillterSql + @"
                            group by " + groupName, out errMsg);

            totalNum = dtBase.Rows.Count;


            if (!string.IsNullOrEmpty(errMsg))
            {
                rr.say.statusCode = "-" + statusCode;
                rr.say.errMsg = errMsg;
                return rr;
            }

            // A raw value is added to the first bucket whose name equals it or whose list contains
            // it. For example, a row "水质投诉" with num 5 adds 5 to the "投诉" bucket. Values that
            // match no bucket are dropped.
            foreach (DataRow dr in dtBase.Rows)
            {
                string key = dr[groupName].ToString();

                foreach (string type in groupType.Keys)
                {
                    // The outer break stops the search after the first matching bucket, so each
                    // raw value is counted at most once even if it appears in several groups.
                    if (type == key || groupType[type].Contains(key))
                    {
                        foreach (var item in rr.getMe)
                        {
                            if (item.typeName == type)
                            {
                                item.count += Convert.ToInt32(dr["num"]);
                                break;
                            }
                        }

                        break;
                    }
                }
            }

            rr.say.statusCode = statusCode;
            rr.say.errMsg = errMsg;

            return rr;
        }

        /// <summary>
        /// 获取热线业务信息--三高应用-统计-柱状图--统计信息
        /// </summary>
        /// <param name="startTime">时间范围--起始</param>
        /// <param name="endTime">时间范围--终止</param>
        /// <param name="totalNum">查询结果行数</param>
        /// <returns>与改字段相关的集合对象、总数量</returns>
        public Results<CylindricalGraphItem> GetStatisticsInfo(string startTime, string endTime, out int totalNum)
        {
            Results<CylindricalGraphItem> rr = new Results<CylindricalGraphItem>();
            string errMsg = "";
            string statusCode = "0000";

            string fillterSql = "";
            if (!string.IsNullOrEmpty(startTime))
            {
                fillterSql += " and jiebao_time >= '" + EscapeSql(startTime) + "'";
            }

            if (!string.IsNullOrEmpty(endTime))
            {
                fillterSql += " and jiebao_time < '" + EscapeSql(endTime) + "'";
            }

            // Eight UNION ALL selects each return one aggregate row. The date filter works after
            // every WHERE because each fragment starts with " and". Arrival and completion are
            // counted as timely only when both times are present and the actual time is not later
            // than the limit.
            DataTable dtBase = DataBaseHelper.ExecuteDataTable(
                    @"select '登录数' name,count(distinct SERIAL_NO) num from SG_VW_HOTLINEINFO where 1=1 " + fillterSql + @" 
                            union all
                            select '任务数' name,count(distinct TASK_NO) num from SG_VW_HOTLINEINFO where TASK_NO is not null " + fillterSql + @"
                            union all
                            select '到场数' name,count(distinct TASK_NO) num from SG_VW_HOTLINEINFO where DC_TIME is not null " + fillterSql + @"
                            union all
                            select '到场及时数' name,count(distinct TASK_NO) num from SG_VW_HOTLINEINFO where DC_TIME is not null and PQ_DC_LIMITTIME is not null and DC_TIME <= PQ_DC_LIMITTIME " + fillterSql + @"
                            union all
                            select '处理完成数' name,count(distinct TASK_NO) num from SG_VW_HOTLINEINFO where CL_TIME is not null " + fillterSql + @"
                            union all
                            select '处理及时数' name,count(distinct TASK_NO) num from SG_VW_HOTLINEINFO where CL_TIME is not null and PQ_CL_LIMITTIME2 is not null and CL_TIME <= PQ_CL_LIMITTIME2 " + fillterSql + @"
                            union all                            
                            select '回访信息数' name,count(distinct SERIAL_NO) num from SG_VW_HOTLINEINFO where HF_STATE = '已回访' " + fillterSql + @"
                            union all
                            select '回访满意数' name,count(distinct SERIAL_NO) num from SG_VW_HOTLINEINFO where HF_SATISFIED_LEVEL = '满意' " + fillterSql,
                out errMsg);

            // Since each of the eight selects returns exactly one row, this is 8 whenever the
            // query succeeds.
            totalNum = dtBase.Rows.Count;


            if (!string.IsNullOrEmpty(errMsg))
            {
                rr.say.statusCode = "-" + statusCode;
                rr.say.errMsg = errMsg;
                return rr;
            }

            // Items keep the query's order, so callers receive the eight counts in the order of
            // the UNION ALL.
            foreach (DataRow dr in dtBase.Rows)
            {
                rr.getMe.Add(new CylindricalGraphItem
                {
                    typeName = dr["name"].ToString(),
                    count = Convert.ToInt32(dr["num"])
                }
                   );
            }

            rr.say.statusCode = statusCode;
            rr.say.errMsg = errMsg;

            return rr;
        }
    }
}
