/*
 * Lists, filter values and per-state counts for the construction, completion and scrap stages of
 * projects in PROJECT_INFO_GIS. Each list method builds a filtered SQL string, counts the matches,
 * and can wrap the query for paging before it loads the page. It then fetches the line or scrap
 * records for every project code on the page in one IN query, matches them to each project in
 * memory, and sums their lengths. Each row also runs its own query for its latest audit date. The
 * count methods take the same filters as the list they belong to, so their totals agree with what
 * the list shows.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace CityServer.FenlaVo
{
    public partial class ProManageOper
    {
        /// <summary>
        /// 施工管理
        /// </summary>
        public CityServer.Lawer.Results<BuildProjectData> GetBuildProjectList(string areaName, string createTime, string measurementUnit, string supervisionUnit, string info, string pageIndex, string pageSize, string sortFields, string direction)
        {
            // Starts with its default status and an empty getMe list. When nothing matches it is
            // returned unchanged, so totalRcdNum and currentPageIndex are never set in that case.
            CityServer.Lawer.Results<BuildProjectData> result = new CityServer.Lawer.Results<BuildProjectData>();
            string exSql = "";
            // Rows with IsDelete = 1 are excluded, and a NULL flag counts as not deleted. Both the
            // construction and the completion stage are listed here; completion rows get their own
            // state further down.
            string sql = "select distinct * from PROJECT_INFO_GIS  where (IsDelete is null or IsDelete <>1) and (ProjectNode='施工管理' or ProjectNode='竣工管理')";
            // A filter is appended only when its argument has non-whitespace text, so an empty
            // argument means no restriction. Each value goes through SqlText before it is placed
            // inside quotes.
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                sql += " and Region='" + SqlText(areaName) + "'";
            }
            if (!string.IsNullOrWhiteSpace(createTime))
            {
                // CreateDate is compared for equality with the given text, not as a range.
                sql += " and CreateDate='" + SqlText(createTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(measurementUnit))
            {
                sql += " and MeasurementUnit='" + SqlText(measurementUnit) + "'";
            }
            if (!string.IsNullOrWhiteSpace(supervisionUnit))
            {
                sql += " and SupervisionUnit='" + SqlText(supervisionUnit) + "'";
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                // The same text is matched as a substring of either the project code or the
                // project name.
                sql += " and (ProjectCode like '%" + SqlText(info) + "%' or ProjectName like '%" + SqlText(info) + "%')";
            }
            // The count runs on the unpaged query, so totalRcdNum reports every match and not just
            // the page. A database error stops here with status -0001.
            int totalCount = DataBaseHelper.GetRecordCount(sql, proGis, out exSql);
            if (!string.IsNullOrWhiteSpace(exSql))
            {
                result.say.errMsg = exSql;
                result.say.statusCode = "-0001";
                return result;
            }
            if (totalCount < 1)
            {
                return result;
            }
            result.totalRcdNum = totalCount;
            // Paging applies only when both pageIndex and pageSize are given; otherwise every
            // match is loaded. Example: pageSize 10 and pageIndex 2 give bounds 11 and 21.
            // Descending order is used only when direction is exactly "desc".
            if (!string.IsNullOrWhiteSpace(pageIndex) && !string.IsNullOrWhiteSpace(pageSize))
            {
                int iMinRow = DBTool.ToInt(pageSize) * (DBTool.ToInt(pageIndex) - 1) + 1;
                int iMaxRow = DBTool.ToInt(pageSize) * DBTool.ToInt(pageIndex) + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, iMinRow, iMaxRow, direction == "desc");
            }
            // Errors from the page query and from the line lookup below are both reported as
            // -0002.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, proGis, out exSql);
            if (!string.IsNullOrWhiteSpace(exSql))
            {
                result.say.errMsg = exSql;
                result.say.statusCode = "-0002";
                return result;
            }

            // Collecting the codes of the page lets one IN query fetch the line records of every
            // project at once, instead of one query per project. With an empty page the list
            // becomes ('').
            List<string> projectIds = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                projectIds.Add(DBTool.ToString(row["ProjectCode"]));
            }
            string lineSql = "select * from PROJECT_LINE_INFO where ProjectCode in ('" + string.Join("','", projectIds.Select(id => SqlText(id))) + "')";
            DataTable dtLines = DataBaseHelper.ExecuteDataTable(lineSql, proGis, out exSql);
            if (!string.IsNullOrWhiteSpace(exSql))
            {
                result.say.errMsg = exSql;
                result.say.statusCode = "-0002";
                return result;
            }

            foreach (DataRow row in dt.Rows)
            {
                // DataTable.Select filters the preloaded line rows in memory, so no further
                // database call is made per project.
                DataRow[] linedts = dtLines.Select("ProjectCode='" + SqlText(DBTool.ToString(row["ProjectCode"])) + "'");
                string state = "" ;
                double distance = 0;
                foreach (DataRow linedt in linedts)
                {
                    // The regex removes every character except digits and dots, so "1.5公里" yields
                    // 1.5. The suffix then decides the unit.
                    double dis = DBTool.ToDouble(Regex.Replace(DBTool.ToString(linedt["Distance"]), "[^\\d.\\d]", ""));
                    // Kilometre suffixes are scaled to metres. The next test excludes "千米" because
                    // it also ends with "米" and would otherwise be added a second time. A value
                    // with neither suffix adds nothing. Example: "1.5公里" plus "300米" gives 1500 +
                    // 300 = 1800 metres.
                    if (DBTool.ToString(linedt["Distance"]).EndsWith("公里") || DBTool.ToString(linedt["Distance"]).EndsWith("千米"))
                    {
                        distance += dis * 1000;
                    }
                    if (DBTool.ToString(linedt["Distance"]).EndsWith("米") && !DBTool.ToString(linedt["Distance"]).EndsWith("千米"))
                    {
                        distance += dis;
                    }
                }
                // These checks mirror the SGTCNum, DSHNum and ZJGNum columns of
                // GetCountNumOfBuildStateType. The WHERE clause admits only these two nodes, so
                // every row gets one of the three states.
                if (DBTool.ToString(row["ProjectNode"]) == "施工管理" && DBTool.ToString(row["AuditStatus"]) != "待审核")
                {
                    state = "施工探测";
                }
                if (DBTool.ToString(row["ProjectNode"]) == "施工管理" && DBTool.ToString(row["AuditStatus"]) == "待审核")
                {
                    state = "待审核";
                }
                if (DBTool.ToString(row["ProjectNode"]) == "竣工管理")
                {
                    state = "转竣工";
                }
                BuildProjectData projectData = new BuildProjectData();
                projectData.planNo = DBTool.ToString(row["ProjectCode"]);
                projectData.projectName = DBTool.ToString(row["ProjectName"]);
                projectData.region = DBTool.ToString(row["Region"]);
                projectData.measurementUnit = DBTool.ToString(row["MeasurementUnit"]);
                projectData.supervisionUnit = DBTool.ToString(row["SupervisionUnit"]);
                // The metre total is reported in kilometres to two decimals, so 1800 becomes 1.8.
                projectData.distance = Math.Round(distance / 1000, 2);
                projectData.state = state;
                // Only audit records that have an actual auditor for the construction node count,
                // newest first, so the first row holds the latest date. With no such record
                // auditorDate stays unset.
                string sql1 = "select AuditoDate from PROJECT_AUDITOR_INFO where ProjectCode='" + SqlText(projectData.planNo) + "' and ActualAuditor is not NULL and projectNode = '施工管理' ORDER BY AuditoDate DESC";
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql1, proGis, out exSql);
                if (dt1.Rows.Count > 0)
                {
                    projectData.auditorDate = DBTool.ToString(dt1.Rows[0]["AuditoDate"]);
                }
                result.getMe.Add(projectData);
            }
            // Taken from the pageIndex argument even when paging was skipped.
            result.currentPageIndex = DBTool.ToInt(pageIndex);
            return result;
        }
        /// <summary>
        /// 施工管理筛选项
        /// </summary>
        public string GetSelectValueOfBuildProject()
        {
            string result = "";
            string exSql = "";
            JObject jobj = new JObject();
            List<string> areaVals = new List<string>();

            // Uses the same deletion and stage filter as the list, so each drop-down offers only
            // values that can match a listed row. Blank values are skipped.
            string sql1 = "select distinct Region from PROJECT_INFO_GIS where (IsDelete is null or IsDelete <>1) and (ProjectNode='施工管理' or ProjectNode='竣工管理')";
            DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql1, proGis, out exSql);
            foreach (DataRow row in dt1.Rows)
            {
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["Region"])))
                {
                    areaVals.Add(DBTool.ToString(row["Region"]));
                }
            }
            // Values for each key are joined with commas into a single string rather than a JSON
            // array.
            jobj["area"] = string.Join(",", areaVals);

            // A fresh list is started for each key, because the previous list has already been
            // written into the JSON.
            areaVals = new List<string>();
            string sql2 = "select distinct MeasurementUnit from PROJECT_INFO_GIS where (IsDelete is null or IsDelete <>1) and (ProjectNode='施工管理' or ProjectNode='竣工管理')";
            DataTable dt2 = DataBaseHelper.ExecuteDataTable(sql2, proGis, out exSql);
            foreach (DataRow row in dt2.Rows)
            {
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["MeasurementUnit"])))
                {
                    areaVals.Add(DBTool.ToString(row["MeasurementUnit"]));
                }
            }
            jobj["measurementUnit"] = string.Join(",", areaVals);

            areaVals = new List<string>();
            string sql3 = "select distinct SupervisionUnit from PROJECT_INFO_GIS where (IsDelete is null or IsDelete <>1) and (ProjectNode='施工管理' or ProjectNode='竣工管理')";
            DataTable dt3 = DataBaseHelper.ExecuteDataTable(sql3, proGis, out exSql);
            foreach (DataRow row in dt3.Rows)
            {
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["SupervisionUnit"])))
                {
                    areaVals.Add(DBTool.ToString(row["SupervisionUnit"]));
                }
            }
            jobj["supervisionUnit"] = string.Join(",", areaVals);

            // The JSON holds the keys area, measurementUnit and supervisionUnit, and
            // JObject.ToString writes it indented.
            result = jobj.ToString();
            return result;
        }
        /// <summary>
        /// 施工管理各状态总数
        /// </summary>
        public string GetCountNumOfBuildStateType(string areaName, string createTime, string measurementUnit, string supervisionUnit, string info)
        {
            string result = "";
            string exSql = "";
            JObject jobj = new JObject();
            // Both branches of the total CASE yield 1, so it counts every row. ZJGNum counts
            // completion rows. The other two split the construction rows on AuditStatus "待审核"; a
            // NULL AuditStatus falls to ELSE and counts in SGTCNum. So total equals ZJGNum +
            // DSHNum + SGTCNum.
            string sql = @"select  sum(case ProjectNode when '竣工管理' then 1 else 1 end) as total,
                          sum(case ProjectNode when '竣工管理' then 1 else 0 end) as ZJGNum,
                          sum(case ProjectNode when '竣工管理' then 0 else (case AuditStatus when '待审核' then 1 else 0 end) end) as DSHNum,
                          sum(case ProjectNode when '竣工管理' then 0 else (case AuditStatus when '待审核' then 0 else 1 end) end) as SGTCNum
                          from PROJECT_INFO_GIS  where (IsDelete is null or IsDelete <>1) and (ProjectNode='施工管理' or ProjectNode='竣工管理')";
            // These filters are identical to those of GetBuildProjectList, so for the same
            // arguments the counts match that list.
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                sql += " and Region='" + SqlText(areaName) + "'";
            }
            if (!string.IsNullOrWhiteSpace(createTime))
            {
                sql += " and CreateDate='" + SqlText(createTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(measurementUnit))
            {
                sql += " and MeasurementUnit='" + SqlText(measurementUnit) + "'";
            }
            if (!string.IsNullOrWhiteSpace(supervisionUnit))
            {
                sql += " and SupervisionUnit='" + SqlText(supervisionUnit) + "'";
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                sql += " and (ProjectCode like '%" + SqlText(info) + "%' or ProjectName like '%" + SqlText(info) + "%')";
            }
            // An aggregate without GROUP BY always returns exactly one row, which is why Rows[0]
            // is read directly. When nothing matches, the SUM columns come back NULL rather than
            // 0.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, proGis, out exSql);
            jobj["total"] = DBTool.ToString(dt.Rows[0]["total"]);
            jobj["ZJGNum"] = DBTool.ToString(dt.Rows[0]["ZJGNum"]);
            jobj["DSHNum"] = DBTool.ToString(dt.Rows[0]["DSHNum"]);
            jobj["SGTCNum"] = DBTool.ToString(dt.Rows[0]["SGTCNum"]);
            result = jobj.ToString();
            return result;
        }
        /// <summary>
        /// 竣工管理
        /// </summary>
        public CityServer.Lawer.Results<CompletedProjectData> GetCompletedProjectList(string areaName, string createTime, string measurementUnit, string supervisionUnit, string completeAuditor, string info, string pageIndex, string pageSize, string sortFields, string direction)
        {
            CityServer.Lawer.Results<CompletedProjectData> result = new CityServer.Lawer.Results<CompletedProjectData>();
            string exSql = "";
            // Only completion-stage rows are taken, unlike the construction list, which includes
            // them as well.
            string sql = "select distinct * from PROJECT_INFO_GIS  where (IsDelete is null or IsDelete <>1) and ProjectNode='竣工管理'";
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                sql += " and Region='" + SqlText(areaName) + "'";
            }
            if (!string.IsNullOrWhiteSpace(createTime))
            {
                sql += " and CreateDate='" + SqlText(createTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(measurementUnit))
            {
                sql += " and MeasurementUnit='" + SqlText(measurementUnit) + "'";
            }
            if (!string.IsNullOrWhiteSpace(supervisionUnit))
            {
                sql += " and SupervisionUnit='" + SqlText(supervisionUnit) + "'";
            }
            // completeAuditor filters on Complete2Reviewer, the column that is returned as
            // completeAuditor below.
            if (!string.IsNullOrWhiteSpace(completeAuditor))
            {
                sql += " and Complete2Reviewer='" + SqlText(completeAuditor) + "'";
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                sql += " and (ProjectCode like '%" + SqlText(info) + "%' or ProjectName like '%" + SqlText(info) + "%')";
            }
            // Counting, paging, the batched line lookup and the status codes follow the same steps
            // as GetBuildProjectList.
            int totalCount = DataBaseHelper.GetRecordCount(sql, proGis, out exSql);
            if (!string.IsNullOrWhiteSpace(exSql))
            {
                result.say.errMsg = exSql;
                result.say.statusCode = "-0001";
                return result;
            }
            if (totalCount < 1)
            {
                return result;
            }
            result.totalRcdNum = totalCount;
            // Same page bounds as the construction list: pageSize 20 and pageIndex 1 give 1 and
            // 21.
            if (!string.IsNullOrWhiteSpace(pageIndex) && !string.IsNullOrWhiteSpace(pageSize))
            {
                int iMinRow = DBTool.ToInt(pageSize) * (DBTool.ToInt(pageIndex) - 1) + 1;
                int iMaxRow = DBTool.ToInt(pageSize) * DBTool.ToInt(pageIndex) + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, iMinRow, iMaxRow, direction == "desc");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, proGis, out exSql);
            if (!string.IsNullOrWhiteSpace(exSql))
            {
                result.say.errMsg = exSql;
                result.say.statusCode = "-0002";
                return result;
            }

            List<string> projectIds = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                projectIds.Add(DBTool.ToString(row["ProjectCode"]));
            }
            // One IN query returns the lines of every project on the page; they are split per
            // project in the loop below.
            string lineSql = "select * from PROJECT_LINE_INFO where ProjectCode in ('" + string.Join("','", projectIds.Select(id => SqlText(id))) + "')";
            DataTable dtLines = DataBaseHelper.ExecuteDataTable(lineSql, proGis, out exSql);
            if (!string.IsNullOrWhiteSpace(exSql))
            {
                result.say.errMsg = exSql;
                result.say.statusCode = "-0002";
                return result;
            }

            foreach (DataRow row in dt.Rows)
            {
                DataRow[] linedts = dtLines.Select("ProjectCode='" + SqlText(DBTool.ToString(row["ProjectCode"])) + "'");
                // The default covers any CompleteStatus other than the three handled below, NULL
                // included. "竣工完结" is shown as "竣工验收". Together these match the JGTCNum, JGCSNum,
                // JGZSNum and JGYSNum counts.
                string state = "竣工探测";
                double distance = 0;
                foreach (DataRow linedt in linedts)
                {
                    // Same unit handling as the construction list: kilometre suffixes are
                    // multiplied by 1000, a plain "米" counts as metres, and anything else is
                    // ignored.
                    double dis = DBTool.ToDouble(Regex.Replace(DBTool.ToString(linedt["Distance"]), "[^\\d.\\d]", ""));
                    if (DBTool.ToString(linedt["Distance"]).EndsWith("公里") || DBTool.ToString(linedt["Distance"]).EndsWith("千米"))
                    {
                        distance += dis * 1000;
                    }
                    if (DBTool.ToString(linedt["Distance"]).EndsWith("米") && !DBTool.ToString(linedt["Distance"]).EndsWith("千米"))
                    {
                        distance += dis;
                    }
                }
                if (DBTool.ToString(row["CompleteStatus"]) == "竣工初审")
                {
                    state = "竣工初审";
                }
                if (DBTool.ToString(row["CompleteStatus"]) == "竣工终审")
                {
                    state = "竣工终审";
                }
                if (DBTool.ToString(row["CompleteStatus"]) == "竣工完结")
                {
                    state = "竣工验收";
                }
                CompletedProjectData projectData = new CompletedProjectData();
                projectData.planNo = DBTool.ToString(row["ProjectCode"]);
                projectData.projectName = DBTool.ToString(row["ProjectName"]);
                projectData.region = DBTool.ToString(row["Region"]);
                projectData.measurementUnit = DBTool.ToString(row["MeasurementUnit"]);
                projectData.supervisionUnit = DBTool.ToString(row["SupervisionUnit"]);
                projectData.completeAuditor = DBTool.ToString(row["Complete2Reviewer"]);
                // Metres are converted to kilometres and rounded to two decimals.
                projectData.distance = Math.Round(distance / 1000, 2);
                projectData.state = state;
                // Latest actual audit date for the completion node, read from the first row of the
                // descending order.
                string sql1 = "select AuditoDate from PROJECT_AUDITOR_INFO where ProjectCode='" + SqlText(projectData.planNo) + "' and projectNode = '竣工管理' and ActualAuditor is not NULL ORDER BY AuditoDate DESC";
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql1, proGis, out exSql);
                if (dt1.Rows.Count > 0)
                {
                    projectData.auditorDate = DBTool.ToString(dt1.Rows[0]["AuditoDate"]);
                }
                result.getMe.Add(projectData);
            }
            result.currentPageIndex = DBTool.ToInt(pageIndex);
            return result;
        }
        /// <summary>
        /// 竣工管理筛选项
        /// </summary>
        public string GetSelectValueOfCompletedProject()
        {
            string result = "";
            string exSql = "";
            JObject jobj = new JObject();
            List<string> areaVals = new List<string>();
            // The drop-down values are limited to live completion-stage rows, the same set that
            // GetCompletedProjectList lists.
            string sql1 = "select distinct Region from PROJECT_INFO_GIS where (IsDelete is null or IsDelete <>1) and ProjectNode='竣工管理'";
            DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql1, proGis, out exSql);
            foreach (DataRow row in dt1.Rows)
            {
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["Region"])))
                {
                    areaVals.Add(DBTool.ToString(row["Region"]));
                }
            }
            jobj["area"] = string.Join(",", areaVals);

            areaVals = new List<string>();
            string sql2 = "select distinct MeasurementUnit from PROJECT_INFO_GIS where (IsDelete is null or IsDelete <>1) and ProjectNode='竣工管理'";
            DataTable dt2 = DataBaseHelper.ExecuteDataTable(sql2, proGis, out exSql);
            foreach (DataRow row in dt2.Rows)
            {
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["MeasurementUnit"])))
                {
                    areaVals.Add(DBTool.ToString(row["MeasurementUnit"]));
                }
            }
            jobj["measurementUnit"] = string.Join(",", areaVals);

            areaVals = new List<string>();
            string sql3 = "select distinct SupervisionUnit from PROJECT_INFO_GIS where (IsDelete is null or IsDelete <>1) and ProjectNode='竣工管理'";
            DataTable dt3 = DataBaseHelper.ExecuteDataTable(sql3, proGis, out exSql);
            foreach (DataRow row in dt3.Rows)
            {
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["SupervisionUnit"])))
                {
                    areaVals.Add(DBTool.ToString(row["SupervisionUnit"]));
                }
            }
            jobj["supervisionUnit"] = string.Join(",", areaVals);

            areaVals = new List<string>();
            // The fourth key, completeAuditor, offers the distinct Complete2Reviewer values for
            // the list filter of the same name.
            string sql4 = "select distinct Complete2Reviewer from PROJECT_INFO_GIS where (IsDelete is null or IsDelete <>1) and ProjectNode='竣工管理'";
            DataTable dt4 = DataBaseHelper.ExecuteDataTable(sql4, proGis, out exSql);
            foreach (DataRow row in dt4.Rows)
            {
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["Complete2Reviewer"])))
                {
                    areaVals.Add(DBTool.ToString(row["Complete2Reviewer"]));
                }
            }
            jobj["completeAuditor"] = string.Join(",", areaVals);

            // The JSON holds the keys area, measurementUnit, supervisionUnit and completeAuditor,
            // each a comma-joined string.
            result = jobj.ToString();
            return result;
        }
        /// <summary>
        /// 竣工管理各状态总数
        /// </summary>
        public string GetCountNumOfCompletedStateType(string areaName, string createTime, string measurementUnit, string supervisionUnit, string completeAuditor, string info)
        {
            string result = "";
            string exSql = "";
            JObject jobj = new JObject();
            // JGTCNum counts rows whose CompleteStatus is none of the three named values, NULL
            // included, which matches the default state of the list. The other three each count
            // one named status, so the four parts add up to total.
            string sql = @"select  sum(case ProjectNode when '竣工管理' then 1 else 1 end) as total,
                          sum(case CompleteStatus when '竣工初审' then 0 when '竣工终审' then 0 when '竣工完结' then 0 else 1 end) as JGTCNum,
                          sum(case CompleteStatus when '竣工初审' then 1 else 0 end) as JGCSNum,
                          sum(case CompleteStatus when '竣工终审' then 1 else 0 end) as JGZSNum,
                          sum(case CompleteStatus when '竣工完结' then 1 else 0 end) as JGYSNum
                          from PROJECT_INFO_GIS  where (IsDelete is null or IsDelete <>1) and ProjectNode='竣工管理'";
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                sql += " and Region='" + SqlText(areaName) + "'";
            }
            if (!string.IsNullOrWhiteSpace(createTime))
            {
                sql += " and CreateDate='" + SqlText(createTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(measurementUnit))
            {
                sql += " and MeasurementUnit='" + SqlText(measurementUnit) + "'";
            }
            if (!string.IsNullOrWhiteSpace(supervisionUnit))
            {
                sql += " and SupervisionUnit='" + SqlText(supervisionUnit) + "'";
            }
            // Same filter set as GetCompletedProjectList, so the counts describe exactly the rows
            // that list can show.
            if (!string.IsNullOrWhiteSpace(completeAuditor))
            {
                sql += " and Complete2Reviewer='" + SqlText(completeAuditor) + "'";
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                sql += " and (ProjectCode like '%" + SqlText(info) + "%' or ProjectName like '%" + SqlText(info) + "%')";
            }
            // Reads the single aggregate row, as in GetCountNumOfBuildStateType.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, proGis, out exSql);
            jobj["total"] = DBTool.ToString(dt.Rows[0]["total"]);
            jobj["JGTCNum"] = DBTool.ToString(dt.Rows[0]["JGTCNum"]);
            jobj["JGCSNum"] = DBTool.ToString(dt.Rows[0]["JGCSNum"]);
            jobj["JGZSNum"] = DBTool.ToString(dt.Rows[0]["JGZSNum"]);
            jobj["JGYSNum"] = DBTool.ToString(dt.Rows[0]["JGYSNum"]);
            result = jobj.ToString();
            return result;
        }
        /// <summary>
        /// 报废管理
        /// </summary>
        public CityServer.Lawer.Results<ScrapProjectData> GetScrapProjectList(string areaName, string createTime, string createMan, string auditor, string info, string pageIndex, string pageSize, string sortFields, string direction)
        {
            CityServer.Lawer.Results<ScrapProjectData> result = new CityServer.Lawer.Results<ScrapProjectData>();
            string exSql = "";
            // Only scrap-stage rows are taken.
            string sql = "select distinct * from PROJECT_INFO_GIS  where (IsDelete is null or IsDelete <>1) and ProjectNode='报废管理'";
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                sql += " and Region='" + SqlText(areaName) + "'";
            }
            if (!string.IsNullOrWhiteSpace(createTime))
            {
                sql += " and CreateDate='" + SqlText(createTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(createMan))
            {
                sql += " and Creater ='" + SqlText(createMan) + "'";
            }
            // Auditor is matched as ",name," inside the stored value, which expects the stored
            // list to begin and end with a comma. Example: ",a,ab," matches "ab" but not "b".
            if (!string.IsNullOrWhiteSpace(auditor))
            {
                sql += " and Auditor like '%," + SqlText(auditor) + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                sql += " and (ProjectCode like '%" + SqlText(info) + "%' or ProjectName like '%" + SqlText(info) + "%')";
            }
            // Counting and paging follow the same steps and status codes as the other two lists.
            int totalCount = DataBaseHelper.GetRecordCount(sql, proGis, out exSql);
            if (!string.IsNullOrWhiteSpace(exSql))
            {
                result.say.errMsg = exSql;
                result.say.statusCode = "-0001";
                return result;
            }
            if (totalCount < 1)
            {
                return result;
            }
            result.totalRcdNum = totalCount;
            if (!string.IsNullOrWhiteSpace(pageIndex) && !string.IsNullOrWhiteSpace(pageSize))
            {
                int iMinRow = DBTool.ToInt(pageSize) * (DBTool.ToInt(pageIndex) - 1) + 1;
                int iMaxRow = DBTool.ToInt(pageSize) * DBTool.ToInt(pageIndex) + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, iMinRow, iMaxRow, direction == "desc");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, proGis, out exSql);
            if (!string.IsNullOrWhiteSpace(exSql))
            {
                result.say.errMsg = exSql;
                result.say.statusCode = "-0002";
                return result;
            }

            List<string> projectIds = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                projectIds.Add(DBTool.ToString(row["ProjectCode"]));
            }
            // Scrap lengths come from PROJECT_SCRAP_INFO rather than PROJECT_LINE_INFO. Only
            // polyline geometries are taken, since only they carry a length.
            string lineSql = "select * from PROJECT_SCRAP_INFO where ProjectCode in ('" + string.Join("','", projectIds.Select(id => SqlText(id))) + "') and GeomType = 'civGeometryPolyline'";
            DataTable dtLines = DataBaseHelper.ExecuteDataTable(lineSql, proGis, out exSql);
            if (!string.IsNullOrWhiteSpace(exSql))
            {
                result.say.errMsg = exSql;
                result.say.statusCode = "-0002";
                return result;
            }

            foreach (DataRow row in dt.Rows)
            {
                ScrapProjectData projectData = new ScrapProjectData();
                projectData.projectCode = DBTool.ToString(row["ProjectCode"]);
                projectData.projectName = DBTool.ToString(row["ProjectName"]);
                projectData.region = DBTool.ToString(row["Region"]);
                // DateTime.Parse throws when CreateDate is empty or not a recognisable date; only
                // the date part is kept.
                projectData.createTime = DateTime.Parse(DBTool.ToString(row["CreateDate"])).ToString("yyyy-MM-dd");
                projectData.createMan = DBTool.ToString(row["Creater"]);
                // Trimming removes the wrapping commas that the auditor filter relies on, so
                // ",a,b," is shown as "a,b".
                projectData.auditor = DBTool.ToString(row["Auditor"]).Trim(',');
                // The latest audit date is looked up for the scrap node, and only from records
                // that have an actual auditor.
                string sql1 = "select AuditoDate from PROJECT_AUDITOR_INFO where ProjectCode='" + SqlText(projectData.projectCode) + "' and projectNode = '报废管理' and ActualAuditor is not NULL ORDER BY AuditoDate DESC";
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql1, proGis, out exSql);
                if (dt1.Rows.Count > 0)
                {
                    projectData.auditorDate = DBTool.ToString(dt1.Rows[0]["AuditoDate"]);
                }

                DataRow[] linedts = dtLines.Select("ProjectCode='" + SqlText(DBTool.ToString(row["ProjectCode"])) + "'");
                string state = "";
                double distance = 0;
                foreach (DataRow linedt in linedts)
                {
                    // Distance is read as a plain number, with no parsing of unit suffixes. It is
                    // rounded without the division by 1000 used by the other lists, so it stays in
                    // the stored unit.
                    distance += DBTool.ToDouble(linedt["Distance"]);
                }
                projectData.distance = Math.Round(distance, 2);
                // AuditStatus "已完结" is shown as "已审核". Any other value, including no status, falls
                // through to "待提交审核".
                if (DBTool.ToString(row["AuditStatus"]) == "待审核")
                {
                    state = "待审核";
                }
                else if (DBTool.ToString(row["AuditStatus"]) == "已完结")
                {
                    state = "已审核";
                }
                else
                {
                    state = "待提交审核";
                }
                projectData.state = state;
                result.getMe.Add(projectData);
            }
            result.currentPageIndex = DBTool.ToInt(pageIndex);
            return result;
        }
    }
}
