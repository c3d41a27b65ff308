/*
 * Four read-only endpoints on the REST class each run one parameterised SQL Server query over the
 * "WeldaTro" connection and return the matching rows as JSON. Every method first builds a
 * CommonResultData whose name list pairs a Chinese display heading with a JSON key. It then adds
 * one JObject per result row to root, using those same keys, and sends the serialized object as an
 * application/json text response. All four queries keep only rows whose equipment code hierarchy
 * in SBBM_BMGX lies at or under the sbbm argument. GetSBQX also takes an optional discovery-date
 * range, and GetSBQX and GetDQGZData pass a factory value through GetGCMC before returning it.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CityServer.Lawer;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;

namespace CityServer.IntegratedServer
{
    public partial class REST : IREST
    {
        /// <summary>
        /// Returns defect records under the equipment code sbbm, optionally limited to a
        /// discovery-time range. Either date may be null or empty, which drops that bound. The SQL
        /// text is assembled in order: base query, optional start and end conditions, then ORDER
        /// BY. Each row is then mapped field by field into a JObject.
        /// </summary>
        public Message GetSBQX(string sbbm, string startDate, string endDate)
        {
            // The heading list is built before the query, so even with zero matching rows the
            // response still carries all 26 headings and an empty root. The second value of each
            // CommonItem must equal a key added per row in the read loop below, or that column has
            // no data.
            CommonResultData cData = new CommonResultData();
            List<CommonItem> items = new List<CommonItem>();
            items.Add(new CommonItem("缺陷编码", "qxbm"));
            items.Add(new CommonItem("缺陷类别", "qxlb"));
            items.Add(new CommonItem("所属专业", "sszy"));
            items.Add(new CommonItem("设备编码", "sbbm"));
            items.Add(new CommonItem("设备号", "sbh"));
            items.Add(new CommonItem("设备名称", "sbmc"));
            items.Add(new CommonItem("缺陷部位", "qxbw"));
            items.Add(new CommonItem("缺陷原因", "qxyy"));
            items.Add(new CommonItem("渗漏程度", "slcd"));
            items.Add(new CommonItem("渗漏介质", "sljz"));
            items.Add(new CommonItem("缺陷现象", "qxxx"));
            items.Add(new CommonItem("计划消缺时间", "jhxqsj"));
            items.Add(new CommonItem("系统可断绝", "xtkdj"));
            items.Add(new CommonItem("安排期限", "apqx"));
            items.Add(new CommonItem("运行主值", "yxzz"));
            items.Add(new CommonItem("发现时间", "fxsj"));
            items.Add(new CommonItem("发现班组", "fxbz"));
            items.Add(new CommonItem("发现人", "fxr"));
            items.Add(new CommonItem("通知时间", "tzsj"));
            items.Add(new CommonItem("检修班组", "jxbz"));
            items.Add(new CommonItem("联系人", "lxr"));
            items.Add(new CommonItem("消缺开始时间", "xqkssj"));
            items.Add(new CommonItem("消缺结束时间", "xqjssj"));
            items.Add(new CommonItem("采取措施", "cqcs"));
            items.Add(new CommonItem("处理结果", "cljg"));
            items.Add(new CommonItem("工厂", "gcmc"));
            cData.name = items;
            // The connection and command are disposed by their using blocks when the method
            // returns or throws. A failure to open or to execute propagates out without producing
            // a JSON response.
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GetConnString("WeldaTro")))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    // The joins are all LEFT JOINs, so a defect whose lookup code has no matching
                    // row is still returned, and the looked-up name reads as empty. SBQXBZ is
                    // joined twice under the aliases BZA and BZB: once for the discovering team
                    // (FXBZ) and once for the contact team (LXBZ). SBQX_SLJZ is rebuilt as
                    // "code|name", or a single space when blank. Rows are dropped only when
                    // SBQX_GDWHBZ is 'Y' or SBQX_SFBZ is 'B'; nulls become a space and so are
                    // kept.
                    command.CommandText = @"select SBQX_QXID,SBQX_FXSJ,SBQX_FXBZ,SBQX_FXR,SBQX_SBID,SBQX_SBBM,SBQX_QXBW,SBQX_QXLB,
                                            SBQX_SSZY,SBQX_KFGJ,SBQX_XXID,SBQX_XXMS,SBQX_APQX,SBQX_YXQZ,SBQX_LXSJ,SBQX_LXBZ,SBQX_LXR,SBQX_QXZD,SBQX_JHXQSJ,SBQX_XQKSSJ,
                                            SBQX_XQJSSJ,SBQX_XQZYNR,SBQX_XQFZR,SBQX_CLQK,SBQX_XYTS,SBQX_SLCD,SBQX_CSID,SBQX_WFHANDLER,SBQX_YYID,SBQX_SBMC as SBMC,
                                            BZA.SBQXBZ_BZMC as FXBZ,BZB.SBQXBZ_BZMC as LXBZ,SBQXCLQK_YXQX,SBQXYY_YYJS,SBQXXX_QXXX,SBQXLB_LBMC,SBQXCLQK_CLQK,YXZY_ZYMC,
                                            SBQXCLCS_CSMC,SBQX_YXYSYJ,SBQX_YXYSQZ,SBQX_YXYSCS,SBQX_YXYSSJ,SBQX_JXYSYJ,
                                            (case isnull(rtrim(SBQX_SLJZ),' ')when ' ' then ' ' else rtrim(SBQX_SLJZ)+ '|' + SBSLJZ_SLJZMC end)as SBQX_SLJZ,
                                            SBQX_JXYSQZ,SBQX_JXYSSJ,SBQX_DJYSQZ,SBQX_DJYSSJ,SBQX_DOCGRPID,SBQX_FJS,
                                            case isnull(SBQX_GCID,' ')when ' ' then '''' else rtrim(SBQX_GCID)+ '|' + GC_GCMC end as SBQX_GCID 
                                        from SBQX left join SBQXBZ BZA on BZA.SBQXBZ_BZBH=SBQX_FXBZ left join SBQXBZ BZB on BZB.SBQXBZ_BZBH=SBQX_LXBZ 
                                        left join SBQXYY on SBQXYY_YYID=SBQX_YYID left join SBQXXX on SBQXXX_XXID=SBQX_XXID 
                                        left join SBQXLB on SBQXLB_LBID=SBQX_QXLB left join SBQXCLQK on SBQXCLQK_QKID=SBQX_CLQK 
                                        left join YXZY on YXZY_ZYID=SBQX_SSZY left join SBQXCLCS on SBQXCLCS_CSID=SBQX_CSID 
                                        left join SBJBXX on SBJBXX_SBID=SBQX_SBID left join SBBM on SBBM_SBBM=SBQX_SBBM 
                                        left join SBSLJZ on SBSLJZ_SLJZID=SBQX_SLJZ left join GC on GC_GCID=SBQX_GCID 
                                        where 1=1 and isnull(SBQX_GDWHBZ,' ')<>'Y' 
                                        and isnull(SBQX_SFBZ,' ')<>'B' 
                                        and rtrim(isnull(SBBM_BMGX,' '))+ '/' like @sbbm + '/%' ";
                    // Hierarchy match: rtrim removes trailing padding so the appended '/' sits
                    // right after the path. With sbbm "A/B", "A/B/" matches "A/B/%", and so does
                    // "A/B/C/", but "A/BC/" does not. A defect with no SBBM row has a null path,
                    // which becomes "/". That matches only when sbbm is null or empty, because
                    // then the pattern is "/%".
                    command.Parameters.AddWithValue("@sbbm", sbbm ?? string.Empty);
                    // Each appended fragment starts right after the trailing space of the previous
                    // text and ends with its own space, so clauses never run together. The
                    // conditions must be appended before the ORDER BY below.
                    if (!string.IsNullOrEmpty(startDate))
                    {
                        command.CommandText += "and SBQX_FXSJ >= @startDate ";
                        command.Parameters.AddWithValue("@startDate", startDate);
                    }
                    if (!string.IsNullOrEmpty(endDate))
                    {
                        // SQL appends ' 23:59:59' to the end date, so records found at any time
                        // during the end day still pass. For example, an end value D is compared
                        // as "D 23:59:59".
                        command.CommandText += "and SBQX_FXSJ <= @endDate + ' 23:59:59' ";
                        command.Parameters.AddWithValue("@endDate", endDate);
                    }
                    // Appended last because ORDER BY must follow every WHERE condition added
                    // above.
                    command.CommandText += @"order by SBQX_QXID";
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            JObject jsonObj = new JObject();
                            // Columns are read by name, including the SQL aliases SBMC, FXBZ and
                            // LXBZ. A database null converts to an empty string through
                            // DBNull.ToString. TrimEnd strips trailing padding from the stored
                            // text.
                            jsonObj.Add("qxbm", dr["SBQX_QXID"].ToString().TrimEnd());
                            jsonObj.Add("qxlb", dr["SBQXLB_LBMC"].ToString().TrimEnd());
                            jsonObj.Add("sszy", dr["YXZY_ZYMC"].ToString().TrimEnd());
                            jsonObj.Add("sbbm", dr["SBQX_SBBM"].ToString().TrimEnd());
                            // Several keys take columns with different-looking names: sbh takes
                            // SBQX_SBID, and further down xtkdj takes SBQX_KFGJ, yxzz takes
                            // SBQX_YXQZ and tzsj takes SBQX_LXSJ.
                            jsonObj.Add("sbh", dr["SBQX_SBID"].ToString().TrimEnd());
                            jsonObj.Add("sbmc", dr["SBMC"].ToString().TrimEnd());
                            jsonObj.Add("qxbw", dr["SBQX_QXBW"].ToString().TrimEnd());
                            jsonObj.Add("qxyy", dr["SBQXYY_YYJS"].ToString().TrimEnd());
                            jsonObj.Add("slcd", dr["SBQX_SLCD"].ToString().TrimEnd());
                            jsonObj.Add("sljz", dr["SBQX_SLJZ"].ToString().TrimEnd());
                            jsonObj.Add("qxxx", dr["SBQXXX_QXXX"].ToString().TrimEnd());
                            jsonObj.Add("jhxqsj", dr["SBQX_JHXQSJ"].ToString().TrimEnd());
                            jsonObj.Add("xtkdj", dr["SBQX_KFGJ"].ToString().TrimEnd());
                            jsonObj.Add("apqx", dr["SBQX_APQX"].ToString().TrimEnd());
                            jsonObj.Add("yxzz", dr["SBQX_YXQZ"].ToString().TrimEnd());
                            jsonObj.Add("fxsj", dr["SBQX_FXSJ"].ToString().TrimEnd());
                            jsonObj.Add("fxbz", dr["FXBZ"].ToString().TrimEnd());
                            jsonObj.Add("fxr", dr["SBQX_FXR"].ToString().TrimEnd());
                            jsonObj.Add("tzsj", dr["SBQX_LXSJ"].ToString().TrimEnd());
                            // jxbz is the team name from the BZB join on SBQX_LXBZ, not the raw
                            // team code.
                            jsonObj.Add("jxbz", dr["LXBZ"].ToString().TrimEnd());
                            jsonObj.Add("lxr", dr["SBQX_LXR"].ToString().TrimEnd());
                            jsonObj.Add("xqkssj", dr["SBQX_XQKSSJ"].ToString().TrimEnd());
                            jsonObj.Add("xqjssj", dr["SBQX_XQJSSJ"].ToString().TrimEnd());
                            jsonObj.Add("cqcs", dr["SBQXCLCS_CSMC"].ToString().TrimEnd());
                            jsonObj.Add("cljg", dr["SBQXCLQK_CLQK"].ToString().TrimEnd());
                            // The value passed here is the combined "id|name" text built by the
                            // CASE expression on SBQX_GCID. GetDQGZData instead passes a raw GCID
                            // column, so GetGCMC receives differently shaped input from its two
                            // callers.
                            jsonObj.Add("gcmc", GetGCMC(dr["SBQX_GCID"].ToString().TrimEnd()));
                            cData.root.Add(jsonObj);
                        }
                    }
                }
            }
            // WebOperationContext.Current is only available while a WCF web operation is
            // executing. The whole result, with headings under name and rows under root, is
            // serialized in one step after the reader and connection are closed.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(cData), "application/json; charset=utf-8");
        }
        /// <summary>
        /// Returns preventive-maintenance records under the equipment code sbbm, with no date
        /// filter. The query, parameter, read loop and response follow the same pattern as GetSBQX.
        /// </summary>
        public Message GetYFWHData(string sbbm)
        {
            CommonResultData cData = new CommonResultData();
            List<CommonItem> items = new List<CommonItem>();
            items.Add(new CommonItem("计划工作日期", "jhgzrq"));
            items.Add(new CommonItem("项目编号", "xmbm"));
            items.Add(new CommonItem("项目名称", "xmmc"));
            items.Add(new CommonItem("预防维护分类", "yfwhfl"));
            items.Add(new CommonItem("维护内容", "whnr"));
            items.Add(new CommonItem("维护标准", "whbz"));
            items.Add(new CommonItem("设备编码", "sbbm"));
            items.Add(new CommonItem("设备名称", "sbmc"));
            items.Add(new CommonItem("责任部门", "zrbm"));
            items.Add(new CommonItem("责任班组", "zrbz"));
            items.Add(new CommonItem("专业", "zy"));
            items.Add(new CommonItem("处理人", "clr"));
            items.Add(new CommonItem("处理时间", "clsj"));
            items.Add(new CommonItem("发现问题", "fxwt"));
            items.Add(new CommonItem("处理结果", "cljg"));
            items.Add(new CommonItem("附件数", "fjs"));
            items.Add(new CommonItem("备注", "bz"));
            items.Add(new CommonItem("维护人", "whr"));
            items.Add(new CommonItem("维护时间", "whsj"));
            cData.name = items;
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GetConnString("WeldaTro")))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    // Only SBQXBZ and SBBM are joined. Several keys below therefore carry stored
                    // codes rather than names (yfwhfl from SBYFWHJL_FLID, zrbz from SBYFWHJL_BZBH,
                    // zy from the team's SBQXBZ_ZYID). In the ORDER BY, desc applies only to
                    // SBYFWHJL_XH, so the date sorts ascending and items within a date sort by XH
                    // descending.
                    command.CommandText = @"select SBYFWHJL_WFID,SBYFWHJL_WFINST,SBYFWHJL_GZRQ,SBYFWHJL_XH,SBYFWHJL_XMBH,SBYFWHJL_XMMC,
                                            SBYFWHJL_FLID,SBYFWHJL_WHNR,SBYFWHJL_WHBZ,SBYFWHJL_SBBM,SBYFWHJL_SBMC,SBYFWHJL_ZRBM,SBYFWHJL_BZBH,SBQXBZ_ZYID,SBYFWHJL_CLR,
                                            SBYFWHJL_CLSJ,SBYFWHJL_FXWT,SBYFWHJL_CLJG,SBYFWHJL_DOCGRPID,SBYFWHJL_FJS,SBYFWHJL_BZ,SBYFWHJL_WHR,SBYFWHJL_WHRID,SBYFWHJL_WHSJ,
                                            SBYFWHJL_DOCGRPID,SBYFWHJL_FJS 
                                        from SBYFWHJL left join SBQXBZ on SBQXBZ_BZBH=SBYFWHJL_BZBH left join SBBM on SBBM_SBBM=SBYFWHJL_SBBM 
                                        where 1=1 
                                        and rtrim(isnull(SBBM_BMGX,' '))+ '/' like @sbbm + '/%' " + "\r\n                                        order by SBYFWHJL_GZRQ,SBYFWHJL_XH desc";
                    // A null sbbm is bound as an empty string, giving the pattern "/%". That
                    // selects rows whose path starts with '/' or whose SBBM row is missing.
                    command.Parameters.AddWithValue("@sbbm", sbbm ?? string.Empty);
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            JObject jsonObj = new JObject();
                            jsonObj.Add("jhgzrq", dr["SBYFWHJL_GZRQ"].ToString().TrimEnd());
                            jsonObj.Add("xmbm", dr["SBYFWHJL_XMBH"].ToString().TrimEnd());
                            jsonObj.Add("xmmc", dr["SBYFWHJL_XMMC"].ToString().TrimEnd());
                            jsonObj.Add("yfwhfl", dr["SBYFWHJL_FLID"].ToString().TrimEnd());
                            jsonObj.Add("whnr", dr["SBYFWHJL_WHNR"].ToString().TrimEnd());
                            jsonObj.Add("whbz", dr["SBYFWHJL_WHBZ"].ToString().TrimEnd());
                            jsonObj.Add("sbbm", dr["SBYFWHJL_SBBM"].ToString().TrimEnd());
                            jsonObj.Add("sbmc", dr["SBYFWHJL_SBMC"].ToString().TrimEnd());
                            jsonObj.Add("zrbm", dr["SBYFWHJL_ZRBM"].ToString().TrimEnd());
                            jsonObj.Add("zrbz", dr["SBYFWHJL_BZBH"].ToString().TrimEnd());
                            jsonObj.Add("zy", dr["SBQXBZ_ZYID"].ToString().TrimEnd());
                            jsonObj.Add("clr", dr["SBYFWHJL_CLR"].ToString().TrimEnd());
                            jsonObj.Add("clsj", dr["SBYFWHJL_CLSJ"].ToString().TrimEnd());
                            jsonObj.Add("fxwt", dr["SBYFWHJL_FXWT"].ToString().TrimEnd());
                            jsonObj.Add("cljg", dr["SBYFWHJL_CLJG"].ToString().TrimEnd());
                            jsonObj.Add("fjs", dr["SBYFWHJL_FJS"].ToString().TrimEnd());
                            jsonObj.Add("bz", dr["SBYFWHJL_BZ"].ToString().TrimEnd());
                            jsonObj.Add("whr", dr["SBYFWHJL_WHR"].ToString().TrimEnd());
                            jsonObj.Add("whsj", dr["SBYFWHJL_WHSJ"].ToString().TrimEnd());
                            cData.root.Add(jsonObj);
                        }
                    }
                }
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(cData), "application/json; charset=utf-8");
        }
        /// <summary>
        /// Returns YXDQGZQK work records under the equipment code sbbm. The equipment link comes
        /// through the YXDQGZNR content rows, not through the record itself.
        /// </summary>
        public Message GetDQGZData(string sbbm)
        {
            CommonResultData cData = new CommonResultData();
            List<CommonItem> items = new List<CommonItem>();
            items.Add(new CommonItem("工作编码", "gzbm"));
            items.Add(new CommonItem("工作日期", "gzrq"));
            items.Add(new CommonItem("班次名称", "bcmc"));
            items.Add(new CommonItem("值别名称", "zbmc"));
            items.Add(new CommonItem("工作内容", "gznr"));
            items.Add(new CommonItem("工作情况", "gzqk"));
            items.Add(new CommonItem("操作人", "czr"));
            items.Add(new CommonItem("开始时间", "kssj"));
            items.Add(new CommonItem("结束时间", "jssj"));
            items.Add(new CommonItem("监护人", "jhr"));
            items.Add(new CommonItem("审核人", "shr"));
            items.Add(new CommonItem("审核时间", "shsj"));
            items.Add(new CommonItem("工厂", "gcmc"));
            items.Add(new CommonItem("附件数", "fjs"));
            items.Add(new CommonItem("维护人", "whr"));
            items.Add(new CommonItem("维护时间", "whsj"));
            cData.name = items;
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GetConnString("WeldaTro")))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    // Because YXDQGZNR is LEFT JOINed on the record id, a record appears once for
                    // each matching content row, and each copy is filtered by that row's own SBBM
                    // path. A record with no content row has a null path and is returned only when
                    // sbbm is null or empty. Sorting is newest date first, then by YXDQGZQK_BC,
                    // YXDQGZQK_ZBID and the record id.
                    command.CommandText = @"select YXDQGZQK_DQGZID,YXDQGZQK_GZRQ,YXDQGZQK_BC,YXDQGZQK_BCMC,YXDQGZQK_ZBMC,YXDQGZNR_GZNR,YXDQGZQK_GZQK,
                                        YXDQGZQK_CZR,YXDQGZQK_CZSJ,YXDQGZQK_JSSJ,YXDQGZQK_JHR,YXDQGZQK_SHR,YXDQGZQK_SHRQ,YXDQGZQK_GCID,YXDQGZQK_DOCGRPID,
                                        YXDQGZQK_FJS,YXDQGZQK_WHR,YXDQGZQK_WHRID,YXDQGZQK_WHSJ,YXDQGZQK_WFID,YXDQGZQK_WFINST 
                                        from YXDQGZQK left join YXDQGZNR on YXDQGZNR_DQGZID=YXDQGZQK_DQGZID 
                                        left join SBBM on SBBM_SBBM=YXDQGZNR_SBBM 
                                        where 1=1 
                                        and rtrim(isnull(SBBM_BMGX,' '))+ '/' like @sbbm + '/%' " + "\r\n                                        order by YXDQGZQK_GZRQ desc,YXDQGZQK_BC,YXDQGZQK_ZBID,YXDQGZQK_DQGZID";
                    // Null and empty sbbm are bound the same way, as an empty string.
                    command.Parameters.AddWithValue("@sbbm", sbbm ?? string.Empty);
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            JObject jsonObj = new JObject();
                            jsonObj.Add("gzbm", dr["YXDQGZQK_DQGZID"].ToString().TrimEnd());
                            jsonObj.Add("gzrq", dr["YXDQGZQK_GZRQ"].ToString().TrimEnd());
                            jsonObj.Add("bcmc", dr["YXDQGZQK_BCMC"].ToString().TrimEnd());
                            jsonObj.Add("zbmc", dr["YXDQGZQK_ZBMC"].ToString().TrimEnd());
                            jsonObj.Add("gznr", dr["YXDQGZNR_GZNR"].ToString().TrimEnd());
                            jsonObj.Add("gzqk", dr["YXDQGZQK_GZQK"].ToString().TrimEnd());
                            jsonObj.Add("czr", dr["YXDQGZQK_CZR"].ToString().TrimEnd());
                            // kssj is filled from the operation time YXDQGZQK_CZSJ, and shsj,
                            // further down, from YXDQGZQK_SHRQ.
                            jsonObj.Add("kssj", dr["YXDQGZQK_CZSJ"].ToString().TrimEnd());
                            jsonObj.Add("jssj", dr["YXDQGZQK_JSSJ"].ToString().TrimEnd());
                            jsonObj.Add("jhr", dr["YXDQGZQK_JHR"].ToString().TrimEnd());
                            jsonObj.Add("shr", dr["YXDQGZQK_SHR"].ToString().TrimEnd());
                            jsonObj.Add("shsj", dr["YXDQGZQK_SHRQ"].ToString().TrimEnd());
                            // Here GetGCMC receives the raw, right-trimmed YXDQGZQK_GCID value,
                            // which may be empty when the column is null.
                            jsonObj.Add("gcmc", GetGCMC(dr["YXDQGZQK_GCID"].ToString().TrimEnd()));
                            jsonObj.Add("fjs", dr["YXDQGZQK_FJS"].ToString().TrimEnd());
                            jsonObj.Add("whr", dr["YXDQGZQK_WHR"].ToString().TrimEnd());
                            jsonObj.Add("whsj", dr["YXDQGZQK_WHSJ"].ToString().TrimEnd());
                            cData.root.Add(jsonObj);
                        }
                    }
                }
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(cData), "application/json; charset=utf-8");
        }
        /// <summary>
        /// Returns JXJL records under the equipment code sbbm, ordered by JXJL_JXJLBH. Unlike the
        /// other three endpoints, its JSON keys are the database column names themselves.
        /// </summary>
        public Message GetJXJLData(string sbbm)
        {
            CommonResultData cData = new CommonResultData();
            List<CommonItem> items = new List<CommonItem>();
            // Each heading's key is a column name, and the read loop adds exactly these sixteen
            // keys. Columns that are selected but not listed, such as JXJL_XQZT or JXJL_DOCGRPID,
            // do not reach the response.
            items.Add(new CommonItem("检修记录编号", "JXJL_JXJLBH"));
            items.Add(new CommonItem("检修分类", "JXJL_JXFLBM"));
            items.Add(new CommonItem("责任部门", "JXJL_BMID"));
            items.Add(new CommonItem("责任班组", "JXJL_BZBH"));
            items.Add(new CommonItem("责任人", "JXJL_ZRR"));
            items.Add(new CommonItem("所属专业", "JXJL_ZYID"));
            items.Add(new CommonItem("机组", "JXJL_JZID"));
            items.Add(new CommonItem("设备编码", "JXJL_SBBM"));
            items.Add(new CommonItem("设备名称", "JXJL_SBMC"));
            items.Add(new CommonItem("检修开始时间", "JXJL_JXKSSJ"));
            items.Add(new CommonItem("检修结束时间", "JXJL_JXJSSJ"));
            items.Add(new CommonItem("检修内容", "JXJL_JXNR"));
            items.Add(new CommonItem("附件数", "JXJL_FJS"));
            items.Add(new CommonItem("备注", "JXJL_BZ"));
            items.Add(new CommonItem("维护人", "JXJL_WHR"));
            items.Add(new CommonItem("维护时间", "JXJL_WHSJ"));
            cData.name = items;
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GetConnString("WeldaTro")))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    // Both tables are qualified with the JSERP8 schema. They are read through the
                    // same "WeldaTro" connection as the unqualified tables in the other endpoints.
                    command.CommandText = @"select JXJL_JXJLBH,JXJL_JXFLBM,JXJL_BMID,JXJL_BZBH,JXJL_ZRRGH,JXJL_ZRRID,JXJL_ZRR,JXJL_ZYID,
                                        JXJL_JZID,JXJL_SBBM,JXJL_SBMC,JXJL_JXKSSJ,JXJL_JXJSSJ,JXJL_XQZT,JXJL_JXNR,JXJL_QXCS,JXJL_YLWT,JXJL_BZ,JXJL_WHR,JXJL_WHRID,
                                        JXJL_WHSJ,JXJL_FJS,JXJL_DOCGRPID 
                                        from JSERP8.JXJL left join JSERP8.SBBM on SBBM_SBBM=JXJL_SBBM 
                                        where 1=1 
                                        and rtrim(isnull(SBBM_BMGX,' '))+ '/' like @sbbm + '/%'" + "\r\n                                        order by JXJL_JXJLBH";
                    // The hierarchy filter uses the JSERP8.SBBM join. A JXJL row without a
                    // matching SBBM row matches only an empty or null sbbm.
                    command.Parameters.AddWithValue("@sbbm", sbbm ?? string.Empty);
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            JObject jsonObj = new JObject();
                            // Every value is the column text with trailing spaces removed, and a
                            // database null becomes an empty string. No value here is translated
                            // through a lookup the way the defect endpoint does.
                            jsonObj.Add("JXJL_JXJLBH", dr["JXJL_JXJLBH"].ToString().TrimEnd());
                            jsonObj.Add("JXJL_JXFLBM", dr["JXJL_JXFLBM"].ToString().TrimEnd());
                            jsonObj.Add("JXJL_BMID", dr["JXJL_BMID"].ToString().TrimEnd());
                            jsonObj.Add("JXJL_BZBH", dr["JXJL_BZBH"].ToString().TrimEnd());
                            jsonObj.Add("JXJL_ZRR", dr["JXJL_ZRR"].ToString().TrimEnd());
                            jsonObj.Add("JXJL_ZYID", dr["JXJL_ZYID"].ToString().TrimEnd());
                            jsonObj.Add("JXJL_JZID", dr["JXJL_JZID"].ToString().TrimEnd());
                            jsonObj.Add("JXJL_SBBM", dr["JXJL_SBBM"].ToString().TrimEnd());
                            jsonObj.Add("JXJL_SBMC", dr["JXJL_SBMC"].ToString().TrimEnd());
                            jsonObj.Add("JXJL_JXKSSJ", dr["JXJL_JXKSSJ"].ToString().TrimEnd());
                            jsonObj.Add("JXJL_JXJSSJ", dr["JXJL_JXJSSJ"].ToString().TrimEnd());
                            jsonObj.Add("JXJL_JXNR", dr["JXJL_JXNR"].ToString().TrimEnd());
                            jsonObj.Add("JXJL_FJS", dr["JXJL_FJS"].ToString().TrimEnd());
                            jsonObj.Add("JXJL_BZ", dr["JXJL_BZ"].ToString().TrimEnd());
                            jsonObj.Add("JXJL_WHR", dr["JXJL_WHR"].ToString().TrimEnd());
                            jsonObj.Add("JXJL_WHSJ", dr["JXJL_WHSJ"].ToString().TrimEnd());
                            cData.root.Add(jsonObj);
                        }
                    }
                }
            }
            // The response is built the same way as the other endpoints: a CommonResultData with
            // headings and rows, serialized to JSON and sent as UTF-8 text.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(cData), "application/json; charset=utf-8");
        }
    }
}
