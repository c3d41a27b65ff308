using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using static RalveNia.DAL.SoldeNex.SoldeNexDb;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// 户表工程统计 (the class 165's service makes): the meter projects' statistics over 158's tables, each a query whose columns are
    /// named as its model's members (the models' Chinese names, or the English ones of the notice statistics), a page of its rows, and
    /// its SQL handed back (type "sql") so that the client can export what it sees (export2XlsFromJsonOrSql). A project's type is its
    /// application's suggested type (CIV_GCGL_METERPRO_ACCEPTINFO.SUGGESTTYPE), its area and station the project's DISTRACTCENTER and ST,
    /// its builder the project's BUILDER. The workload statistics, whose sources no part names, answer 501.
    /// </summary>
    public partial class Statistic
    {
        /// <summary>A project with its application (its type, customer and date).</summary>
        private const string Projects = " from CIV_GCGL_PROJECT_MAIN m left join CIV_GCGL_METERPRO_ACCEPTINFO a on a.APPLYID = m.APPLYNO where m.EXIST = 1";

        private static void Filter(ref string sql, List<DbParameter> ps, string column, string value, bool like = false)
        {
            if (string.IsNullOrWhiteSpace(value))
                return;
            string name = "f" + ps.Count;
            sql += " and " + column + (like ? " like " : " = ") + N(name);
            ps.Add(P(name, like ? Like(value) : value));
        }

        private static void Range(ref string sql, List<DbParameter> ps, string column, string from, string to)
        {
            DateTime end;
            foreach (string[] b in new[] { new[] { " >= ", from }, new[] { " < ", string.IsNullOrWhiteSpace(to) ? to : DateTime.TryParse(to, out end) ? end.Date.AddDays(1).ToString("yyyy-MM-dd") : to } })
                if (!string.IsNullOrWhiteSpace(b[1]))
                {
                    string name = "f" + ps.Count;
                    sql += " and " + column + b[0] + N(name);
                    ps.Add(P(name, b[1]));
                }
        }

        /// <summary>The filters shared by the project statistics: area, station, project type, accept number (part of it), builder.</summary>
        private static string Common(string sql, List<DbParameter> ps, string area, string station, string projectType, string acceptNo, string builder)
        {
            Filter(ref sql, ps, "m.DISTRACTCENTER", area);
            Filter(ref sql, ps, "m.ST", station);
            Filter(ref sql, ps, "a.SUGGESTTYPE", projectType);
            Filter(ref sql, ps, "m.ACCEPTNO", acceptNo, true);
            Filter(ref sql, ps, "m.BUILDER", builder);
            return sql;
        }

        /// <summary>
        /// A page of the query's rows as T (each column into the member of its name), numbered from the page's start (ID), with the
        /// count of all rows; the SQL itself (its values put in) handed back as jsonOrSql for the export.
        /// </summary>
        private static List<T> Rows<T>(string sql, List<DbParameter> ps, string defaultSort, int pageIndex, int pageSize, string sortFields, string direction,
            out int totalRcdNum, out string statusCode, out string errMsg, out string type, out string jsonOrSql) where T : new()
        {
            type = "sql";
            jsonOrSql = Literal(sql, ps);
            DataTable dt = Page(sql, sortFields, direction, defaultSort, pageSize, pageIndex, out totalRcdNum, out errMsg, ps.ToArray());
            if (dt == null)
            {
                statusCode = "1004";
                return new List<T>();
            }
            statusCode = "0000";
            int first = pageSize > 0 && pageIndex > 0 ? pageSize * (pageIndex - 1) : 0;
            List<T> rows = new List<T>();
            foreach (DataRow r in dt.Rows)
            {
                T item = new T();
                foreach (DataColumn c in dt.Columns)
                {
                    PropertyInfo p = typeof(T).GetProperty(c.ColumnName);
                    if (p != null && p.PropertyType == typeof(string))
                        p.SetValue(item, r[c] is DBNull ? "" : r[c] is DateTime ? ((DateTime)r[c]).ToString("yyyy-MM-dd") : Convert.ToString(r[c]));
                }
                PropertyInfo id = typeof(T).GetProperty("ID");
                if (id != null)
                    id.SetValue(item, first + rows.Count + 1);
                rows.Add(item);
            }
            return rows;
        }

        /// <summary>The SQL with its parameters' values written in (quoted), as the export runs it again.</summary>
        private static string Literal(string sql, List<DbParameter> ps)
        {
            foreach (DbParameter p in ps.OrderByDescending(x => x.ParameterName.Length))
                sql = Regex.Replace(sql, Regex.Escape(N(p.ParameterName.TrimStart('@', ':'))) + @"\b", "N'" + Convert.ToString(p.Value).Replace("'", "''") + "'");
            return sql;
        }

        /// <summary>通知缴费统计: the payment notices (CIV_GCGL_METERPRO_PAY_DETAIL) of the projects, paid or not, by notice and payment dates.</summary>
        public List<TZJFStatisticModel> TZJFStatistic(string userid, string area, string station, string noticeStartDate, string noticeEndDate, string payStartDate, string payEndDate,
            string projectType, string acceptNo, string designer, string feeNo, string isPay, string isBack, int pageIndex, int pageSize, string sortFields, string direction,
            out int totalRcdNum, out string statusCode, out string errMsg, out string resolveType, out string jsonOrSql, string isPrjOrDesigner, out string conditionString)
        {
            List<DbParameter> ps = new List<DbParameter>();
            string sql = Common(@"select m.ACCEPTNO as AcceptNo, a.SUGGESTTYPE as ProjectType, m.PROJECTNAME as ProjectName, d.PAYNO as FeeNo,
                d.XIANGMUGONGCHENGKUAN as ProjectFee, d.KANCHASHEJIFEI as DesignFee, d.GUANDAOGONGCHENGKUAN as ConstructionFee, d.GAOCHENGWEIHUFEI as FixFee,
                d.GONGCHENGSHUISHUN as WaterLoss, d.TOTALMONEY as Sum, d.ENDPAYFEETIME as EndDate, d.OPERTIME as NoticeDate, d.PAYTIME as PayDate,
                case when d.ISPAY = 1 then N'已缴费' else N'未缴费' end as Status, d.OPERUSER as Noticer, m.PROJECTADDR as ProjectAddr, d.ID as NoticeID
                from CIV_GCGL_METERPRO_PAY_DETAIL d join CIV_GCGL_PROJECT_MAIN m on d.PROJECTID = m.PROJECTID left join CIV_GCGL_METERPRO_ACCEPTINFO a on a.APPLYID = m.APPLYNO
                where d.EXIST = 1 and m.EXIST = 1", ps, area, station, projectType, acceptNo, null);
            Range(ref sql, ps, "d.OPERTIME", noticeStartDate, noticeEndDate);
            Range(ref sql, ps, "d.PAYTIME", payStartDate, payEndDate);
            Filter(ref sql, ps, "d.OPERUSER", designer);
            Filter(ref sql, ps, "d.PAYNO", feeNo, true);
            if (isPay == "1" || isPay == "0")
                sql += isPay == "1" ? " and d.ISPAY = 1" : " and isnull(d.ISPAY, 0) = 0";
            conditionString = "";
            return Rows<TZJFStatisticModel>(sql, ps, "NoticeID", pageIndex, pageSize, sortFields, direction, out totalRcdNum, out statusCode, out errMsg, out resolveType, out jsonOrSql);
        }

        /// <summary>工程验收情况统计: the projects' budgets (CIV_GCGL_METERPRO_FEE) with their acceptance (CIV_GCGL_METERPRO_FINALACCEPTANCE), by acceptance date.</summary>
        public List<GCYSStatisticModel> GCYSStatistic(string userid, string areaID, string stationID, string builderID, string YsStartDate, string YsEndDate, string projectTypeID,
            string acceptNo, string designerID, int pageIndex, int pageSize, string sortFields, string direction, out int totalRcdNum, out string statusCode, out string errMsg,
            out string type, out string jsonOrSql)
        {
            List<DbParameter> ps = new List<DbParameter>();
            string sql = Common(@"select m.ACCEPTNO as AcceptNo, a.SUGGESTTYPE as ProjectType, m.PROJECTNAME as ProjectName, f.最终预算总价 as YsPrjFee, f.工程款批减 as PrjFeeMinus,
                (select sum(p.TOTALMONEY) from CIV_GCGL_METERPRO_PAY_DETAIL p where p.PROJECTID = m.PROJECTID and p.EXIST = 1 and p.ISPAY = 1) as GotPrjFee,
                f.水损总价 as WaterLossSum, y.shiGongDui as ConsCompany, f.建议工期 as ConsPeriod, m.PLANENDTIME as PrjFeeForCons, f.预算人 as YsMan, f.预算日期 as YsDate,
                m.PROJECTADDR as ProjectAddr, m.CONTRACTTIME as ContractDate, f.工程款批减 as OffRedLineBudget, f.勘查设计费 as DesignFee, y.managementFee as SupervisionFee,
                y.yanShouDate as AcceptDate, m.PROJECTID
                from CIV_GCGL_PROJECT_MAIN m left join CIV_GCGL_METERPRO_ACCEPTINFO a on a.APPLYID = m.APPLYNO
                join CIV_GCGL_METERPRO_FINALACCEPTANCE y on y.PROJECTID = m.PROJECTID and y.EXIST = 1
                left join CIV_GCGL_METERPRO_FEE f on f.PROJECTID = m.PROJECTID and f.EXIST = 1 where m.EXIST = 1", ps, areaID, stationID, projectTypeID, acceptNo, null);
            Filter(ref sql, ps, "y.shiGongDui", builderID);
            Filter(ref sql, ps, "f.预算人", designerID);
            Range(ref sql, ps, "y.yanShouDate", YsStartDate, YsEndDate);
            return Rows<GCYSStatisticModel>(sql, ps, "PROJECTID", pageIndex, pageSize, sortFields, direction, out totalRcdNum, out statusCode, out errMsg, out type, out jsonOrSql);
        }

        /// <summary>工程决算统计: the projects' settlements (CIV_GCGL_METERPRO_FINALACCEPTANCE's final costs, CIV_GCGL_METERPRO_FINANCIAL's settler and date), by settlement date.</summary>
        public List<GCJSStatisticModel> GCJSStatistic(string userid, string areaID, string stationID, string JsStartDate, string JsEndDate, string projectTypeID, string acceptNo,
            string settlementerID, string builder, string jsdCode, int pageIndex, int pageSize, string sortFields, string direction, out int totalRcdNum, out string statusCode,
            out string errMsg, out string type, out string jsonOrSql)
        {
            List<DbParameter> ps = new List<DbParameter>();
            string sql = Common(@"select m.ACCEPTNO as AcceptNo, a.SUGGESTTYPE as ProjectType, m.PROJECTNAME as ProjectName, y.yingShouSituation as Builder,
                f.最终预算总价 as PlanSuredTotal, f.应收工程款 as PAYDETAIL, y.projectRealTotalCost as FinalFee, y.realProjectMaterialMoney as RealMaterialFee,
                y.realProjectMeterMoney as RealWatermeterFee, y.waterDamageFee as SumWaterLoss, y.managementFee as ManageFee, y.payedTotalMoney as SumPaiedFee,
                y.otherFee as OtherFee, y.otherFeeRemark as OtherFeeRemark, y.JieSuanJinE as JsFee, y.realPayMoney as Balance, j.结算人 as JsMan, j.结算日期 as JsDate,
                m.PROJECTADDR as ProjectAddr, j.JiesuanRemark as JsdCode, m.PROJECTID
                from CIV_GCGL_PROJECT_MAIN m left join CIV_GCGL_METERPRO_ACCEPTINFO a on a.APPLYID = m.APPLYNO
                join CIV_GCGL_METERPRO_FINANCIAL j on j.PROJECTID = m.PROJECTID and j.EXIST = 1
                left join CIV_GCGL_METERPRO_FINALACCEPTANCE y on y.PROJECTID = m.PROJECTID and y.EXIST = 1
                left join CIV_GCGL_METERPRO_FEE f on f.PROJECTID = m.PROJECTID and f.EXIST = 1 where m.EXIST = 1", ps, areaID, stationID, projectTypeID, acceptNo, builder);
            Filter(ref sql, ps, "j.结算人", settlementerID);
            Filter(ref sql, ps, "j.结算单编号", jsdCode, true);
            Range(ref sql, ps, "j.结算日期", JsStartDate, JsEndDate);
            return Rows<GCJSStatisticModel>(sql, ps, "PROJECTID", pageIndex, pageSize, sortFields, direction, out totalRcdNum, out statusCode, out errMsg, out type, out jsonOrSql);
        }

        /// <summary>工程送审收费 (水损) 统计: the projects' water loss in their budget (CIV_GCGL_METERPRO_FEE), by the date they were accepted.</summary>
        public List<GCSSSLStatisticModel> GCSSSLStatistic(string userid, string areaID, string stationID, string projectTypeID, string acceptNo, string settlementerID, string builder,
            string SlstartDate, string SlendDate, int pageIndex, int pageSize, string sortFields, string direction, out int totalRcdNum, out string statusCode, out string errMsg,
            out string type, out string jsonOrSql)
        {
            List<DbParameter> ps = new List<DbParameter>();
            string sql = Common(@"select m.ACCEPTNO as 受理号, a.SUGGESTTYPE as 工程类型, m.PROJECTNAME as 工程名称, m.BUILDER as 施工单位, f.损失水量, f.水损单价, f.水损总价,
                a.APPLYTIME as 受理日期, m.PROJECTADDR as 工程地址, m.PROJECTID
                from CIV_GCGL_PROJECT_MAIN m left join CIV_GCGL_METERPRO_ACCEPTINFO a on a.APPLYID = m.APPLYNO
                join CIV_GCGL_METERPRO_FEE f on f.PROJECTID = m.PROJECTID and f.EXIST = 1 where m.EXIST = 1 and f.水损总价 > 0", ps, areaID, stationID, projectTypeID, acceptNo, builder);
            Filter(ref sql, ps, "f.预算人", settlementerID);
            Range(ref sql, ps, "a.APPLYTIME", SlstartDate, SlendDate);
            return Rows<GCSSSLStatisticModel>(sql, ps, "PROJECTID", pageIndex, pageSize, sortFields, direction, out totalRcdNum, out statusCode, out errMsg, out type, out jsonOrSql);
        }

        /// <summary>工程欠费用户统计: the projects whose budget (CIV_GCGL_METERPRO_FEE.最终预算总价) is more than what they paid (the paid notices' TOTALMONEY).</summary>
        public List<GCQFYHStatisticModel> GCQFYHStatistic(string userid, string areaID, string stationID, string projectTypeID, string acceptNo, string projectStatus, string SlstartDate,
            string SlendDate, int pageIndex, int pageSize, string sortFields, string direction, string workState, out int totalRcdNum, out string statusCode, out string errMsg,
            out string type, out string jsonOrSql)
        {
            List<DbParameter> ps = new List<DbParameter>();
            string inner = Common(@"select m.ACCEPTNO as 受理号, a.SUGGESTTYPE as 工程类型, m.PROJECTNAME as 工程名称, a.CUSTOMERNAME as 客户名称, a.CONTACTMEN as 联系人,
                f.最终预算总价 as 预算总金额, isnull((select sum(p.TOTALMONEY) from CIV_GCGL_METERPRO_PAY_DETAIL p where p.PROJECTID = m.PROJECTID and p.EXIST = 1 and p.ISPAY = 1), 0) as 收费总金额,
                m.PROJECTSTATE as 状态, m.PROJECTDETAIL as 挂起备注, a.APPLYTIME as 受理日期, m.PROJECTADDR as 工程地址,
                case when m.DISPATCHTIME is null then N'否' else N'是' end as 是否派工, m.PROJECTID
                from CIV_GCGL_PROJECT_MAIN m left join CIV_GCGL_METERPRO_ACCEPTINFO a on a.APPLYID = m.APPLYNO
                join CIV_GCGL_METERPRO_FEE f on f.PROJECTID = m.PROJECTID and f.EXIST = 1 where m.EXIST = 1", ps, areaID, stationID, projectTypeID, acceptNo, null);
            Filter(ref inner, ps, "m.PROJECTSTATE", projectStatus);
            Range(ref inner, ps, "a.APPLYTIME", SlstartDate, SlendDate);
            string sql = "select q.*, q.预算总金额 - q.收费总金额 as 欠费总金额 from (" + inner + ") q where q.预算总金额 - q.收费总金额 > 0";
            if (workState == "是" || workState == "否")
                Filter(ref sql, ps, "q.是否派工", workState);
            return Rows<GCQFYHStatisticModel>(sql, ps, "PROJECTID", pageIndex, pageSize, sortFields, direction, out totalRcdNum, out statusCode, out errMsg, out type, out jsonOrSql);
        }

        /// <summary>The materials or meters a project took (a record table of 158's), priced, by the day they were taken, name and spec.</summary>
        private static string Taken(string columns, string table, List<DbParameter> ps, string areaID, string stationID, string ClStartDate, string ClEndDate, string acceptNo,
            string builder, string ClName, string ClSpec)
        {
            string sql = Common("select m.ACCEPTNO as 受理号, m.BUILDER as 施工单位, " + columns + @", r.PRICE as 单价, r.COUNT as 实际数量, r.PRICE * r.COUNT as 金额,
                r.MODIFYTIME as 领用日期, r.ID from " + table + " r join CIV_GCGL_PROJECT_MAIN m on r.PROJECTID = m.PROJECTID left join CIV_GCGL_METERPRO_ACCEPTINFO a on a.APPLYID = m.APPLYNO " +
                "where r.EXIST = 1 and m.EXIST = 1", ps, areaID, stationID, null, acceptNo, builder);
            Filter(ref sql, ps, "r.MATERIALNAME", ClName, true);
            Filter(ref sql, ps, "r.SPEC", ClSpec, true);
            Range(ref sql, ps, "r.MODIFYTIME", ClStartDate, ClEndDate);
            return sql;
        }

        /// <summary>工程材料统计: the materials the projects took (CIV_GCGL_METERPRO_MATERIAL_RECORD).</summary>
        public List<GCCLStatisticModel> GCCLStatistic(string userid, string areaID, string stationID, string ClStartDate, string ClEndDate, string acceptNo, string builder, string ClName,
            string ClSpec, int pageIndex, int pageSize, string sortFields, string direction, out int totalRcdNum, out string statusCode, out string errMsg, out string type, out string jsonOrSql)
        {
            List<DbParameter> ps = new List<DbParameter>();
            string sql = Taken("r.MATERIALNAME as 材料名称, r.SPEC as 规格, '' as 单位", "CIV_GCGL_METERPRO_MATERIAL_RECORD", ps, areaID, stationID, ClStartDate, ClEndDate, acceptNo, builder, ClName, ClSpec);
            return Rows<GCCLStatisticModel>(sql, ps, "ID", pageIndex, pageSize, sortFields, direction, out totalRcdNum, out statusCode, out errMsg, out type, out jsonOrSql);
        }

        /// <summary>工程水表明细用量统计: the meters the projects took (CIV_GCGL_METERPRO_METER_RECORD; one given back counts less).</summary>
        public List<GCSBStatisticModel> GCSBStatistic(string userid, string areaID, string stationID, string ClStartDate, string ClEndDate, string acceptNo, string builder, string ClName,
            string ClSpec, int pageIndex, int pageSize, string sortFields, string direction, out int totalRcdNum, out string statusCode, out string errMsg, out string type, out string jsonOrSql)
        {
            List<DbParameter> ps = new List<DbParameter>();
            string sql = Taken("r.MATERIALNAME as 水表类型, r.SPEC as 水表口径, '' as 单位", "CIV_GCGL_METERPRO_METER_RECORD", ps, areaID, stationID, ClStartDate, ClEndDate, acceptNo, builder, ClName, ClSpec);
            return Rows<GCSBStatisticModel>(sql, ps, "ID", pageIndex, pageSize, sortFields, direction, out totalRcdNum, out statusCode, out errMsg, out type, out jsonOrSql);
        }

        private static System.ServiceModel.Web.WebFaultException Pending()
        {
            return new System.ServiceModel.Web.WebFaultException(HttpStatusCode.NotImplemented);
        }

        // The workload statistics (勘察设计人员工作量, 水表安装情况, 勘察人员完工量, GIS中心人员工作量): no part names what a person's workload is
        // counted from, nor the form of the JSON they answer (README.md).
        public string KCRYStatistic(string userid, string area, string station, string startDate, string endDate) { throw Pending(); }

        public string SBAZStatistic(string userid, string type, string area, string station, string startDate, string endDate, string builder) { throw Pending(); }

        public string KCRYWGStatisic(string userid, string operatorName, string area, string station, string startDate, string endDate) { throw Pending(); }

        public string GISRYStatistic(string userid, string startDate, string endDate) { throw Pending(); }

        public string GISRYStatisticV1(string userid, string startDate, string endDate) { throw Pending(); }

        // 计划材料明细 and its 领用单号/日期: no part names the table of the materials planned for a project, nor its taking number and date columns (README.md).
        public List<GCJHCLStatisticModel> GCJHCLStatistic(string userid, string acceptMan, string area, string station, string startDate, string endDate, string acceptNo, string builder,
            string ClName, string ClSpec, string isQueryAll, int pageIndex, int pageSize, string sortFields, string direction, out int totalRcdNum, out string statusCode,
            out string errMsg, out string resolveType, out string jsonOrSql)
        {
            throw Pending();
        }

        public List<int> BatchUpdateAcceptNo(string modifytime, string acceptNos, out string errMsg) { throw Pending(); }

        // StatisticTest3, StatisticTest4: nothing shows what these tests of the service read (README.md).
        public string StatisticTest3(string userid) { throw Pending(); }

        public string StatisticTest4(string userid) { throw Pending(); }

        /// <summary>A select statement's rows as JSON (an array of objects by column); another statement is refused.</summary>
        public string QueryFromSql(string selectSql)
        {
            DataTable dt = Select(selectSql);
            return dt == null ? "[]" : JsonConvert.SerializeObject(dt);
        }

        private static DataTable Select(string selectSql)
        {
            if (string.IsNullOrWhiteSpace(selectSql) || !Regex.IsMatch(selectSql.TrimStart(), @"^select\b", RegexOptions.IgnoreCase) || selectSql.Contains(";"))
                return null;
            return Query(selectSql);
        }

        /// <summary>
        /// 导出统计: a statistic's rows (type "sql": its SQL as handed back, run again; else its JSON rows) to a workbook named as asked,
        /// with a total row of the numeric columns when sumType is "1"; the workbook's path, "" when there is nothing to export.
        /// </summary>
        public string export2XlsFromJsonOrSql(string sumType, string type, string jsonOrSql, string exportedXlsName)
        {
            DataTable dt = "sql".Equals(type, StringComparison.OrdinalIgnoreCase) ? Select(jsonOrSql) : (string.IsNullOrWhiteSpace(jsonOrSql) ? null : JsonConvert.DeserializeObject<DataTable>(jsonOrSql));
            if (dt == null)
                return "";
            if (sumType == "1" && dt.Rows.Count > 0)
            {
                DataRow sum = dt.NewRow();
                foreach (DataColumn c in dt.Columns)
                {
                    double total = 0, value;
                    bool numeric = dt.Rows.Cast<DataRow>().All(r => r[c] is DBNull || double.TryParse(Convert.ToString(r[c]), out value));
                    if (numeric && dt.Rows.Cast<DataRow>().Any(r => !(r[c] is DBNull)))
                    {
                        foreach (DataRow r in dt.Rows)
                            if (double.TryParse(Convert.ToString(r[c]), out value))
                                total += value;
                        sum[c] = c.DataType == typeof(string) ? (object)total.ToString() : Convert.ChangeType(total, c.DataType);
                    }
                }
                if (dt.Columns[0].DataType == typeof(string))
                    sum[0] = "合计";
                dt.Rows.Add(sum);
            }
            string statusCode, errMsg;
            return Robot.ExportOper.Export2Excel(dt, string.IsNullOrWhiteSpace(exportedXlsName) ? "统计" : exportedXlsName, out statusCode, out errMsg);
        }
    }
}
