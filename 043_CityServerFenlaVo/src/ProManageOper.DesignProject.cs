/*
 * Project-management queries and workflow-record writes against the project GIS tables, all built
 * as SQL text with filter values escaped by EscapeSql. The scrap and design screens each get a
 * status-count query, a filterable list or summary, and dropdown values read from PROJECT_INFO_GIS
 * for non-deleted rows. GisDataCheck validates imported point and line rows by passing the full
 * point-number list to ValidPoint and ValidLine. AddAuditorRecord routes on the workflow node:
 * AddSubmitRecords inserts a pending audit row for the next node, and BackfillingRecords fills in
 * the reviewer, date and action on the latest existing row. Auditor lists are stored
 * comma-wrapped, such as ",a,b,", which the LIKE filters and Trim(',') calls depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using CityServer.Lawer;
using CityServer.Common;
using CityServer.MapServer;
using CityServer.GISProject;
using Robot;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.HSSF.Util;
using MelveTec.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Peldavia.MapGISCitySvr.Lawer;
using CityWorkFlow;
using CityServer.LogManager;

namespace CityServer.FenlaVo
{
    public partial class ProManageOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example O'Neil becomes O''Neil. Null passes through as null, so concatenating it
            // adds nothing to the SQL text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取报废管理汇总页面
        /// </summary>
        /// <param name="areaName"></param>
        /// <param name="createTime"></param>
        /// <param name="createMan"></param>
        /// <param name="auditor"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public ScrapStates GetScrapSummary(string areaName, string createTime, string createMan, string auditor, string info)
        {
            // Error paths return this object early with only errMsg and statusCode set, so the
            // counts keep their default values.
            ScrapStates say = new ScrapStates();
            String errMsg = "";
            // Selects the codes of the matching scrap projects. It takes the same filters as pSql
            // and is later used as an IN subquery, so the distance totals cover the same project
            // set as the status counts.
            string queryTable = @"select ProjectCode from PROJECT_INFO_GIS  where (IsDelete is null or IsDelete <>1) and ProjectNode='报废管理'";
            #region 获取工程数据 sql
            // One row of conditional sums over AuditStatus gives three counters: dtjsh for 未审核,
            // dsh for 待审核 and ysh for 已完结. Rows with any other status count toward none of them.
            string pSql = @"select 
                                  sum(
                                    case AuditStatus when '未审核' then 1 else 0 end
                                  ) as dtjsh, 
                                  sum(
                                    case AuditStatus when '待审核' then 1 else 0 end
                                  ) as dsh, 
                                  sum(
                                    case AuditStatus when '已完结' then 1 else 0 end
                                  ) as ysh
                                from
                                  PROJECT_INFO_GIS
                                where
                                  (
                                    IsDelete is null
                                    or IsDelete <> 1
                                  ) 
                                  and ProjectNode = '报废管理'";
            // Each filter is appended to both queries so that they stay in step. Null or
            // whitespace-only arguments add no condition.
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                queryTable += " and Region='" + EscapeSql(areaName) + "'";
                pSql = pSql + " and Region='" + EscapeSql(areaName) + "'";
            }
            if (!string.IsNullOrWhiteSpace(createTime))
            {
                queryTable += " and CreateDate='" + EscapeSql(createTime) + "'";
                pSql = pSql + " and CreateDate='" + EscapeSql(createTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(createMan))
            {
                queryTable += " and Creater ='" + EscapeSql(createMan) + "'";
                pSql = pSql + " and Creater='" + EscapeSql(createMan) + "'";
            }
            if (!string.IsNullOrWhiteSpace(auditor))
            {
                // Auditor holds a comma-wrapped list such as ",a,b,", so matching on ",name,"
                // selects whole names only. With a pattern like %a%, a name such as "ab" would
                // also match.
                queryTable += " and Auditor like '%," + EscapeSql(auditor) + ",%'";
                pSql = pSql + " and Auditor like '%," + EscapeSql(auditor) + ",%'";

            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                // The free-text filter is a substring match on either the project code or the
                // project name.
                queryTable += " and (ProjectCode like '%" + EscapeSql(info) + "%' or ProjectName like '%" + EscapeSql(info) + "%')";
                pSql = pSql + " and (ProjectCode like '%" + EscapeSql(info) + "%' or ProjectName like '%" + EscapeSql(info) + "%')";
            }
            #endregion
            // A non-empty errMsg from the count query stops the method with status -0001, before
            // the distance query runs.
            DataTable pTable = DataBaseHelper.ExecuteDataTable(pSql, proGis, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                say.errMsg = errMsg;
                say.statusCode = "-0001";
                return say;
            }

            // Sums Distance, cast to decimal(6,2), from the scrap detail rows: wwc sums rows with
            // IsDigOut '否' and ywc sums rows with '是'. Each sum is limited to the projects
            // selected by queryTable.
            pSql = @"select 
                          sum(
                            case IsDigOut when '否' then cast(
                              Distance as decimal(6, 2)
                            ) else 0 end
                          ) as wwc, 
                          sum(
                            case IsDigOut when '是' then cast(
                              Distance as decimal(6, 2)
                            ) else 0 end
                          ) as ywc
                        from
                          PROJECT_SCRAP_INFO
                        where
                          ProjectCode in (" + queryTable + ")";
            // A failure here returns -0002, which tells it apart from a failure of the first
            // query.
            DataTable pxTable = DataBaseHelper.ExecuteDataTable(pSql, proGis, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                say.errMsg = errMsg;
                say.statusCode = "-0002";
                return say;
            }
            // Both aggregate queries have no GROUP BY, so each returns exactly one row, and
            // reading Rows[0] relies on that.
            say.dtjsh = DBTool.ToInt(pTable.Rows[0]["dtjsh"]);
            say.dsh = DBTool.ToInt(pTable.Rows[0]["dsh"]);
            say.ysh = DBTool.ToInt(pTable.Rows[0]["ysh"]);
            // zs is the total of the three status counters. For example, 3 + 5 + 2 gives 10.
            say.zs = say.dtjsh + say.dsh + say.ysh;
            say.wwc = DBTool.ToDouble(pxTable.Rows[0]["wwc"]);
            // ywc and the overall total are rounded to two decimals, but wwc is stored as
            // returned. For example, wwc 1.234 and ywc 2.5 give bfzgc Math.Round(3.734, 2) = 3.73.
            say.ywc = Math.Round(DBTool.ToDouble(pxTable.Rows[0]["ywc"]), 2);
            say.bfzgc = Math.Round(say.wwc + say.ywc, 2);
            return say;

        }


        /// <summary>
        /// 获取报废管理界面下拉菜单的值
        /// </summary>
        /// <returns></returns>
        public string GetSelectValueOfScrapProject()
        {
            // Builds a JSON object whose keys area, auditor and createMan each hold a comma-joined
            // string of distinct non-blank values from scrap projects.
            string result = "";
            string errMsg = "";
            JObject jobj = new JObject();
            List<string> pList = new List<string>();
            // SQL DISTINCT removes duplicate regions, and blank regions are dropped in the loop
            // below.
            string pSql = @"select distinct Region from PROJECT_INFO_GIS where (IsDelete is null or IsDelete <>1) and ProjectNode='报废管理'";
            DataTable pTable = DataBaseHelper.ExecuteDataTable(pSql, proGis, out errMsg);
            foreach (DataRow pRow in pTable.Rows)
            {
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(pRow["Region"])))
                {
                    pList.Add(DBTool.ToString(pRow["Region"]));
                }
            }
            // The list is replaced after each key, so every key gets only its own column's values.
            jobj["area"] = string.Join(",", pList);
            pList = new List<string>();
            pSql = @"select distinct auditor from PROJECT_INFO_GIS where (IsDelete is null or IsDelete <>1) and ProjectNode='报废管理'";
            pTable = DataBaseHelper.ExecuteDataTable(pSql, proGis, out errMsg);
            foreach (DataRow pRow in pTable.Rows)
            {
                // DISTINCT works on the whole stored string, so one name can appear in several
                // rows, such as ",a,b," and ",b,". Each string is split on commas and Exists is
                // checked before adding, which yields each name once. The empty pieces at both
                // ends of the split are skipped by the whitespace test.
                string[] auditorList = DBTool.ToString(pRow["auditor"]).Split(',');
                foreach (string str in auditorList)
                {
                    if (!string.IsNullOrWhiteSpace(str) && pList.Exists(t => t == str) == false)
                    {
                        pList.Add(str);
                    }
                }
            }
            jobj["auditor"] = string.Join(",", pList);
            pList = new List<string>();
            pSql = @"select distinct Creater from PROJECT_INFO_GIS where (IsDelete is null or IsDelete <>1) and ProjectNode='报废管理'";
            pTable = DataBaseHelper.ExecuteDataTable(pSql, proGis, out errMsg);
            foreach (DataRow pRow in pTable.Rows)
            {
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(pRow["Creater"])))
                {
                    pList.Add(DBTool.ToString(pRow["Creater"]));
                }
            }
            // Creator names need no split because each row holds a single value.
            jobj["createMan"] = string.Join(",", pList);

            result = jobj.ToString();
            return result;
        }

        /// <summary>
        /// gis设备管理-信息检查
        /// </summary>
        /// <param name="hisExcelDatas"></param>
        /// <returns></returns>
        public errorData GisDataCheck(List<PipeData> hisExcelDatas)
        {
            // Point checks run first, then line checks, then the size limit. The status code from
            // the last failing stage wins: a line error overwrites EX1002 with EX1001, and too
            // many points sets EX1003.
            errorData errDatas = new errorData();
            // Rows whose geomType is neither the point nor the polyline value go to neither list
            // and are not checked.
            var pointDataList = hisExcelDatas.FindAll(item => item.geomType == "civGeometryPoint");
            var lineDataList = hisExcelDatas.FindAll(item => item.geomType == "civGeometryPolyline");
            // Every point number is collected, including blank and duplicate ones. ValidPoint
            // counts duplicates against this list, and ValidLine looks up both line ends in it.
            var pList = pointDataList.Select(p => p.pointNo).ToList();

            // 1、点文件检测；本点号唯一
            for (int i = 0; i < pointDataList.Count; i++)
            {
                // The reported row index is the position within the point subset plus two, so the
                // first point is reported as 2. Line rows are numbered the same way within their
                // own subset.
                var item = pointDataList[i];
                string errMsg;
                // Each invalid row adds one message, formatted as semicolon-separated fields: row,
                // file kind, description and short reason. The loop keeps going, so every bad row
                // is collected.
                if (!ValidPoint(item.layerName, item, pList, i + 2, out errMsg))
                {
                    errDatas.errorList.Add(errMsg);
                    errDatas.statusCode = "EX1002";
                }
            }

            // 2、线文件检测；上点号与本点号不同且能匹配到点数据
            for (int i = 0; i < lineDataList.Count; i++)
            {
                var item = lineDataList[i];
                string errMsg;
                if (!ValidLine(item.layerName, item, pList, i + 2, out errMsg))
                {
                    errDatas.errorList.Add(errMsg);
                    errDatas.statusCode = "EX1001";
                }
            }
            // The 9999 limit is checked after all row checks, so any row errors are still returned
            // along with this message. In that case the early return leaves msg unset.
            if (pointDataList.Count > 9999)
            {
                errDatas.statusCode = "EX1003";
                errDatas.errorList.Add("0;点文件;当前工程设备点数为【" + pointDataList.Count + "】;超过了最大限制【9999】");
                return errDatas;
            }
            // msg is set even when errorList is not empty. Callers must check statusCode or
            // errorList to tell whether the data passed.
            errDatas.msg = "检查完成";
            return errDatas;
        }
        /// <summary>
        /// 线文件数据检测：上点号与本点号不同且都能匹配到点数据
        /// </summary>
        /// <param name="line"></param>
        /// <param name="pList">点表</param>
        /// <param name="rowIndex"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool ValidLine(string layerName, PipeData line, List<string> pList, int rowIndex, out string errMsg)
        {
            // Checks stop at the first failure, so each line row reports at most one problem, in
            // this order: empty current number, empty upper number, both numbers equal, current
            // number missing from the point list, upper number missing from the point list.
            errMsg = "";
            // The empty checks run before the equality test, so two blank numbers are reported as
            // an empty value rather than as equal numbers.
            if (string.IsNullOrWhiteSpace(line.pointNo))
            {
                errMsg = rowIndex + ";线文件;存在【本点号】为空的列，请检查数据;存在空值";
                return false;
            }
            else if (string.IsNullOrWhiteSpace(line.upperNo))
            {
                errMsg = rowIndex + ";线文件;存在【上点号】为空的列，请检查数据;存在空值";
                return false;
            }
            else if (line.pointNo == line.upperNo)
            {
                errMsg = rowIndex + ";线文件;存在【上点号】和【本点号】相同的列（" + line.pointNo + "），请检查数据;上点号和本点号相同";
                return false;
            }

            // The flag is true when IndexOf returns -1, meaning the current point number is not
            // among the collected point numbers.
            var isHasPoint = pList.IndexOf(line.pointNo) == -1;
            if (isHasPoint)
            {
                errMsg = rowIndex + ";线文件;【本点号】【" + line.pointNo + "】在点表中不存在，请检查数据;点表中无对应点";
                return false;
            }

            // Same lookup for the upper point number. Because of the equality check above, both
            // ends of a passing line are distinct existing points.
            var isHasStartPoint = pList.IndexOf(line.upperNo) == -1;
            if (isHasStartPoint)
            {
                errMsg = rowIndex + ";线文件;【上点号】【" + line.upperNo + "】在点表中不存在，请检查数据;点表中无对应点";
                return false;
            }
            // layerName is passed in but not used by the line checks.
            return true;
        }
        /// <summary>
        /// 点文件数据检测：存在空值；本点号存在重复值；
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pList"></param>
        /// <param name="rowIndex"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool ValidPoint(string layerName, PipeData point, List<string> pList, int rowIndex, out string errMsg)
        {
            // Checks run in this order: empty point number, duplicate point number, empty layer
            // name, empty geometry. Only the first failure is reported.
            errMsg = "";
            if (string.IsNullOrWhiteSpace(point.pointNo))
            {
                errMsg = rowIndex + ";点文件;存在【本点号】为空的列，请检查数据;存在空值";
                return false;
            }
            // The point's own entry is in pList, so a count above 1 means at least one other point
            // shares the number. Each of the duplicated rows reports the error, for example two
            // rows both reported for number P1.
            var pCount = pList.Count(t => t == point.pointNo);
            if (pCount > 1)
            {
                errMsg = rowIndex + ";点文件; 存在【本点号】【" + point.pointNo + "】重复的列，请检查数据;存在重复值";
                return false;
            }
            if (string.IsNullOrWhiteSpace(layerName))
            {
                errMsg = rowIndex + ";点文件;存在【组分类型】为空的列，请检查数据;存在空值";
                return false;
            }
            // Geometry is the single field checked for coordinates. The message refers to both
            // coordinates because an empty geometry means no usable position.
            if (string.IsNullOrWhiteSpace(point.geometry))
            {
                errMsg = rowIndex + ";点文件;存在【横坐标】 或 【纵坐标】 为空的列，请检查数据;存在空值";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取设计管理界面的数据 
        /// </summary>
        /// <param name="areaName">属地</param>
        /// <param name="createTime">创建时间</param>
        /// <param name="wtf">委托方</param>
        /// <param name="type">项目类型</param>
        /// <param name="info">编号或名称</param>
        /// <returns></returns>
        public Results<DesignProjectData> GetDesignProjectList(string areaName, string createTime, string wtf, string type, string info, string pageIndex, string pageSize, string sortFields, string direction)
        {
            // Returns an empty result, with no status change, when nothing matches. On an
            // exception it returns status 1005 with the exception message.
            Results<DesignProjectData> results = new Results<DesignProjectData>();
            string errMsg = "";
            try
            {
                //工程状态有五种：待委托、待设计、设计审核、设计完成、设计变更。
                string pSql = @"select *,'待委托' as 设计状态 from PROJECT_INFO_GIS where PlanStatus = '规划转设计' union all
                                select *,'待设计' as 设计状态 from PROJECT_INFO_GIS where projectNode = '设计管理' and (AuditStatus = '未审核' or AuditStatus = '驳回') union all
                                select *,'设计审核' as 设计状态 from PROJECT_INFO_GIS where projectNode = '设计管理' and AuditStatus = '待审核' union all
                                select *,'设计完成' as 设计状态 from PROJECT_INFO_GIS where DesignStatus = '设计完成' union all
                                select *,'设计变更' as 设计状态 from PROJECT_INFO_GIS where DesignStatus = '已变更'";

                // The five-state union is wrapped as T so that the soft-delete test and every
                // filter below apply to all branches together. The branches are joined by UNION
                // ALL, so a project that meets more than one state condition appears once per
                // state.
                pSql = @"select * from (" + pSql + ") T " + " where (T.IsDelete is NULL or T.IsDelete <> '1')";
                if (!string.IsNullOrWhiteSpace(areaName))
                {
                    pSql += " and Region = '" + EscapeSql(areaName) + "'";
                }
                if (!string.IsNullOrWhiteSpace(createTime))
                {
                    pSql = pSql + " and CreateDate='" + EscapeSql(createTime) + "'";
                }
                if (!string.IsNullOrWhiteSpace(wtf))
                {
                    pSql += " and ProjectClient = '" + EscapeSql(wtf) + "'";
                }
                if (!string.IsNullOrWhiteSpace(type))
                {
                    pSql += " and ProjectType = '" + EscapeSql(type) + "'";
                }
                if (!string.IsNullOrWhiteSpace(info))
                {
                    pSql += " and (ProjectCode like '%" + EscapeSql(info) + "%' or ProjectName like '%" + EscapeSql(info) + "%')";
                }

                // Counts matching rows before any paging, so totalRcdNum reflects all pages.
                int recordCount = DataBaseHelper.GetRecordCount(pSql, proGis, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    results.say.errMsg = errMsg;
                    results.say.statusCode = "-0001";
                    return results;
                }

                if (recordCount < 1)
                {
                    return results;
                }
                // Without a sort field the rows are ordered by ID.
                results.totalRcdNum = recordCount;
                // 排序
                if (string.IsNullOrWhiteSpace(sortFields))
                    sortFields = "ID";

                // Paging applies only when both pageIndex and pageSize are given. Otherwise every
                // matching row is fetched.
                if (!string.IsNullOrWhiteSpace(pageIndex) && !string.IsNullOrWhiteSpace(pageSize))
                {
                    // For pageSize 10 and pageIndex 2, startIndex is 11 and endIndex is 21. These
                    // bounds are passed to GetPagedQuerySql2, and any direction other than exactly
                    // "desc" is treated as ascending.
                    int startIndex = DBTool.ToInt(pageSize) * (DBTool.ToInt(pageIndex) - 1) + 1;
                    int endIndex = DBTool.ToInt(pageSize) * DBTool.ToInt(pageIndex) + 1;
                    pSql = DataBaseHelper.GetPagedQuerySql2(pSql, sortFields, startIndex, endIndex, direction == "desc");
                }
                List<DesignProjectData> pList = new List<DesignProjectData>();
                DataTable pTable = DataBaseHelper.ExecuteDataTable(pSql, proGis, out errMsg);
                foreach (DataRow pRow in pTable.Rows)
                {
                    DesignProjectData pData = new DesignProjectData();
                    pData.parentNo = DBTool.ToString(pRow["ParentCode"]);
                    pData.projectNo = DBTool.ToString(pRow["ProjectCode"]);
                    pData.projectName = DBTool.ToString(pRow["ProjectName"]);
                    pData.area = DBTool.ToString(pRow["Region"]);
                    pData.wtf = DBTool.ToString(pRow["ProjectClient"]);
                    pData.projectType = DBTool.ToString(pRow["ProjectType"]);
                    pData.designMan = DBTool.ToString(pRow["Planner"]);
                    // Planner and Auditor are stored comma-wrapped, so trimming the outer commas
                    // turns ",a,b," into "a,b" for display.
                    pData.designMan = pData.designMan.Trim(',');
                    pData.checkMan = DBTool.ToString(pRow["Auditor"]);
                    pData.checkMan = pData.checkMan.Trim(',');
                    pData.projectStatus = DBTool.ToString(pRow["设计状态"]);

                    // 如果是已完成的工程，那么前端需要这个设计完成时间，这个时间取自项目管理里面的审核时间，（设计完了，审核也通过了的那个时间）
                    string sql = "select AuditoDate from PROJECT_AUDITOR_INFO where ProjectCode='" + EscapeSql(pData.projectNo) + "' and projectNode = '设计管理' and ActualAuditor is not NULL ORDER BY AuditoDate DESC";
                    // Runs one extra query per listed project. Because of the descending order,
                    // the first row holds the latest audit date from a design-management record
                    // with ActualAuditor set, the field BackfillingRecords fills in. Projects with
                    // no such record keep auditorDate unset.
                    DataTable sqlDt = DataBaseHelper.ExecuteDataTable(sql, proGis, out errMsg);
                    if (sqlDt.Rows.Count > 0)
                    {
                        pData.auditorDate = DBTool.ToString(sqlDt.Rows[0]["AuditoDate"]);
                    }

                    pList.Add(pData);
                }
                // The list is assigned only after every row has been mapped, so an exception
                // during mapping leaves getMe unset.
                results.getMe = pList;
            }
            catch (Exception ex)
            {
                results.say.statusCode = "1005";
                results.say.errMsg = ex.Message;
                return results;
            }
            return results;
        }

        /// <summary>
        /// 获取设计管理界面下拉框的值
        /// </summary>
        /// <returns></returns>
        public List<string> GetSelectValueOfDesignProject(string name)
        {
            // Returns distinct, non-blank values of a single column for design projects, taken
            // from the same five state conditions as the list query.
            List<string> pList = new List<string>();
            string colName = "ProjectClient";
            // The column name comes from one of two constants and never from the argument itself.
            // Any name other than "工程类型", including null, selects ProjectClient.
            if (name == "工程类型")
            {
                colName = "ProjectType";
            }
            string errMsg = "";
            // 委托的单位有下面状态
            string pSql = @"select distinct " + colName + @" from PROJECT_INFO_GIS where PlanStatus = '规划转设计' and (IsDelete is NULL or IsDelete <> '1') union all
                                select distinct " + colName + @" from PROJECT_INFO_GIS where projectNode = '设计管理' and (AuditStatus = '未审核' or AuditStatus = '驳回') and (IsDelete is NULL or IsDelete <> '1') union all
                                select distinct " + colName + @" from PROJECT_INFO_GIS where projectNode = '设计管理' and AuditStatus = '待审核' and (IsDelete is NULL or IsDelete <> '1') union all
                                select distinct " + colName + @" from PROJECT_INFO_GIS where DesignStatus = '设计完成' and (IsDelete is NULL or IsDelete <> '1') union all
                                select distinct " + colName + " from PROJECT_INFO_GIS where DesignStatus = '已变更' and (IsDelete is NULL or IsDelete <> '1') ";
            // DISTINCT works within each UNION ALL branch only, so the same value can come back
            // from several branches. The Contains check keeps each value once, in first-seen
            // order.
            DataTable pTable = DataBaseHelper.ExecuteDataTable(pSql, proGis, out errMsg);
            foreach (DataRow pRow in pTable.Rows)
            {
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(pRow[colName])) && !pList.Contains(DBTool.ToString(pRow[colName])))
                    pList.Add(DBTool.ToString(pRow[colName]));
            }
            return pList;
        }

        /// <summary>
        /// 获取规划转设计界面每个状态的数量
        /// </summary>
        /// <param name="areaName"></param>
        /// <param name="createTime"></param>
        /// <param name="wtf"></param>
        /// <param name="type"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public DesignStatusNum GetCountNumOfDesignStateType(string areaName, string createTime, string wtf, string type, string info)
        {
            // Errors are returned through pData.errMsg, not through a status code. The counts stay
            // at their defaults when an exception is raised.
            DesignStatusNum pData = new DesignStatusNum();
            string errMsg = "";
            try
            {
                //工程状态有五种：待委托、待设计、设计审核、设计完成、设计变更
                string pSql = @"select '待委托' as 设计状态,Region,CreateDate,ProjectClient,ProjectType,ProjectCode,ProjectName,IsDelete from PROJECT_INFO_GIS where PlanStatus = '规划转设计' union all
                                select '待设计' as 设计状态,Region,CreateDate,ProjectClient,ProjectType,ProjectCode,ProjectName,IsDelete from PROJECT_INFO_GIS where projectNode = '设计管理' and (AuditStatus = '未审核' or AuditStatus = '驳回') union all
                                select '设计审核' as 设计状态,Region,CreateDate,ProjectClient,ProjectType,ProjectCode,ProjectName,IsDelete from PROJECT_INFO_GIS where projectNode = '设计管理' and AuditStatus = '待审核' union all
                                select '设计完成' as 设计状态,Region,CreateDate,ProjectClient,ProjectType,ProjectCode,ProjectName,IsDelete from PROJECT_INFO_GIS where DesignStatus = '设计完成' union all
                                select '设计变更' as 设计状态,Region,CreateDate,ProjectClient,ProjectType,ProjectCode,ProjectName,IsDelete from PROJECT_INFO_GIS where DesignStatus = '已变更'";

                // Only the columns needed for filtering and counting are selected here, unlike the
                // list query. The filters match GetDesignProjectList, so these counts describe the
                // same project set.
                pSql = @"select * from (" + pSql + ") T where (IsDelete is NULL or IsDelete <> '1')";
                if (!string.IsNullOrWhiteSpace(areaName))
                {
                    pSql = pSql + " and Region = '" + EscapeSql(areaName) + "'";
                }
                if (!string.IsNullOrWhiteSpace(createTime))
                {
                    pSql = pSql + " and CreateDate='" + EscapeSql(createTime) + "'";
                }
                if (!string.IsNullOrWhiteSpace(wtf))
                {
                    pSql = pSql + " and ProjectClient = '" + EscapeSql(wtf) + "'";
                }
                if (!string.IsNullOrWhiteSpace(type))
                {
                    pSql = pSql + " and ProjectType = '" + EscapeSql(type) + "'";
                }
                if (!string.IsNullOrWhiteSpace(info))
                {
                    pSql = pSql + " and (ProjectCode like '%" + EscapeSql(info) + "%' or ProjectName like '%" + EscapeSql(info) + "%')";
                }


                DataTable pTable = DataBaseHelper.ExecuteDataTable(pSql, proGis, out errMsg);

                // The rows are counted in memory using DataTable.Select on the state label added
                // by each branch. A project that appears in several branches is counted once for
                // each state.
                pData.dwtNum = pTable.Select("设计状态  = '待委托'").Length;
                pData.dDesignNum = pTable.Select("设计状态  = '待设计'").Length;
                pData.designChangeNum = pTable.Select("设计状态  = '设计审核'").Length;
                pData.designFinishNum = pTable.Select("设计状态  = '设计完成'").Length;
                pData.designChangeNum = pTable.Select("设计状态  = '设计变更'").Length;
            }
            catch (Exception ex)
            {
                // Exception text replaces any SQL error message, and that text is what ends up in
                // pData.errMsg.
                errMsg = ex.Message;
            }
            pData.errMsg = errMsg;
            return pData;
        }

        /// <summary>
        /// 添加审核记录
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="submitter"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void AddAuditorRecord(string proCode, string currentNode, string submitter, string operation, out string statusCode, out string errMsg)
        {
            // Unmatched combinations return with status 0000 and no database change. This covers
            // any node not handled below, as well as 竣工初审 with any operation other than 批准.
            statusCode = "0000";
            errMsg = "";
            string auditor = "";
            // The date is formatted as yyyy-MM-dd. It is used as SubmitteDate on an insert or as
            // AuditoDate on a backfill.
            string date = DBTool.ToDateString(DateTime.Now, "yyyy-MM-dd");
            // An approval at the first completion review creates a pending record for the final
            // review. The reviewers come from the final-review group of the project's region.
            if (currentNode == "竣工初审")
            {
                if (operation == "批准")
                {
                    auditor = "SELECT Region FROM PROJECT_INFO_GIS WHERE ProjectCode = '" + EscapeSql(proCode) + "'";
                    string Region = DBTool.ToString(DataBaseHelper.ExecuteScalar(auditor, proGis, out errMsg));
                    // The group name is the project's region followed by 竣工终审. For example, region
                    // A gives the group A竣工终审.
                    string role = Region + "竣工终审";
                    this.AddSubmitRecords(proCode, currentNode, submitter, role, date, out statusCode, out errMsg);
                }
            }
            else if (currentNode == "竣工终审" || currentNode == "规划管理" || currentNode == "竣工管理") //在审终审/规划管理/竣工管理时需将记录添加在履历表
            {
                // These nodes update the latest existing audit record for the project instead of
                // inserting a new one.
                this.BackfillingRecords(proCode, currentNode, submitter, operation, date, out statusCode, out errMsg);
            }
            else if (currentNode == "草图管理")
            {
                // Two comma-separated group names. AddSubmitRecords expands them into an IN list,
                // so members of both groups become reviewers.
                string role = "规划管理,草图审核";
                this.AddSubmitRecords(proCode, currentNode, submitter, role, date, out statusCode, out errMsg);
            }
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="currentNode"></param>
        /// <param name="submitter"></param>
        /// <param name="role"></param>
        /// <param name="date"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void AddSubmitRecords(string proCode, string currentNode, string submitter, string role, string date, out string statusCode, out string errMsg)
        {
            // Returns status 0000 with an empty errMsg on success, EX1001 when the role lookup
            // fails or finds no users, and EX1002 when the insert fails. Each failure is also
            // logged.
            statusCode = "0000";
            errMsg = "";
            // Only 竣工初审 leads to 竣工终审. Every other node, including 草图管理 from AddAuditorRecord,
            // records 规划管理 as the next node.
            string nextNode = currentNode == "竣工初审" ? "竣工终审" : "规划管理";
            // Quotes are escaped before the commas are replaced, so "规划管理,草图审核" becomes IN
            // ('规划管理','草图审核'). The query joins groups to user roles and then to users. It uses the
            // overload without proGis, unlike the project-table queries.
            string sql = "SELECT u.* FROM FLOW_GROUPS  g JOIN FLOW_USER_ROLE r on g.机构ID = r.机构ID JOIN FLOW_USERS u on r.用户ID = u.用户ID WHERE g.名称 in ('" + EscapeSql(role).Replace(",", "','") + "')";
            DataTable userTable = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // Finding zero users counts as a failure even without a SQL error, so no record is
            // inserted without reviewers.
            if (userTable.Rows.Count == 0 || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取 " + role + " 角色用户失败：" + errMsg;
                Logger.Append(DateTime.Now, "CityServer.FenlaVo", "AddAuditorRecord", 0, "获取待发短信用户", "角色：" + role + ",工程编号：" + proCode + "；错误信息：" + errMsg, "");
                return;
            }
            // The reviewer list starts and ends with a comma, such as ",a,b,", which the Auditor
            // LIKE '%,name,%' filters rely on. A user in both groups is listed twice.
            string auditor = ",";
            foreach (DataRow dr in userTable.Rows)
            {
                auditor += DBTool.ToString(dr["名称"]) + ",";
            }
            //添加记录
            sql = @"INSERT INTO PROJECT_AUDITOR_INFO(ProjectCode,ProjectNode,ProjectFile,Auditor,Submitter,SubmitteOpinion,SubmitteDate) 
                                                    VALUES('" + EscapeSql(proCode) + "','" + nextNode + "','','" + EscapeSql(auditor) + "','" + EscapeSql(submitter) + "','','" + EscapeSql(date) + "')";
            // The new row has empty ProjectFile and SubmitteOpinion and no ActualAuditor, so it
            // stays pending until BackfillingRecords updates it.
            DataBaseHelper.ExecuteNonQuery(sql, proGis, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1002";
                errMsg = "添加 " + currentNode + " 提交审核记录失败：" + errMsg;
                Logger.Append(DateTime.Now, "CityServer.FenlaVo", "AddAuditorRecord", 0, "添加 " + currentNode + " 提交审核记录", "审核用户：" + auditor + ",工程编号：" + proCode + "；错误信息：" + errMsg, "");
            }
        }

        /// <summary>
        /// 添加审核记录
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="currentNode"></param>
        /// <param name="submitter"></param>
        /// <param name="operation"></param>
        /// <param name="date"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void BackfillingRecords(string proCode, string currentNode, string submitter, string operation, string date, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            //获取当前节点的审核记录
            string sql = "SELECT ID FROM PROJECT_AUDITOR_INFO WHERE ProjectNode = '" + EscapeSql(currentNode) + "' AND ProjectCode = '" + EscapeSql(proCode) + "' ORDER BY ID DESC";
            // ExecuteScalar returns the first value, and the rows are ordered by ID descending, so
            // this is the most recent record for this node and project.
            string id = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, proGis, out errMsg));
            // With no matching record there is nothing to update. The method returns EX1003, logs
            // the failure and makes no change.
            if (string.IsNullOrWhiteSpace(id) || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1003";
                errMsg = "获取 编号为" + proCode + " 的 " + currentNode + " 终审记录失败：" + errMsg;
                Logger.Append(DateTime.Now, "CityServer.FenlaVo", "AddAuditorRecord", 0, "添加" + currentNode + "审核记录", "编号：" + proCode + "；错误信息：" + errMsg, "");
                return;
            }

            // The ID comes from the database query above, so it is used unquoted in the WHERE
            // clause. The update records who acted, the date and the action on that single row.
            sql = "UPDATE PROJECT_AUDITOR_INFO SET ActualAuditor = '" + EscapeSql(submitter) + "',AuditoDate = '" + EscapeSql(date) + "',AuditoOperation = '" + EscapeSql(operation) + "' WHERE ID = " + id;
            DataBaseHelper.ExecuteNonQuery(sql, proGis, out errMsg);
            // A failed update returns EX1002 and logs the submitter, operation and record ID so
            // the failed row can be traced.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1002";
                errMsg = "添加" + currentNode + " 审核记录失败：" + errMsg;
                Logger.Append(DateTime.Now, "CityServer.FenlaVo", "AddAuditorRecord", 0, "添加 " + currentNode + " 审核记录失败", "实际审核人：" + submitter + ",审核操作：" + operation + ",审核记录ID：" + id + "；错误信息：" + errMsg, "");
            }
        }
    }
}
