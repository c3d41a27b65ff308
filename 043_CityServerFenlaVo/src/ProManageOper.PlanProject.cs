/*
 * Queries and maintains project data in PROJECT_INFO_GIS and PROJECT_SCRAP_INFO. GetProParameter
 * returns a paged ledger of leaf projects with many optional filters. The scrap methods read,
 * batch-insert, update and delete PROJECT_SCRAP_INFO rows by project code or ID.
 * GetPlanProjectList, GetSelectValueOfPlanProject and GetCountNumOfStateType form the list,
 * drop-down and per-state count set for the sketch and planning stages. Text values are quoted
 * after EscapeSqlValue, while ID and layer lists pass through FilterSqlNumberList and go in
 * unquoted.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using CityServer.Lawer;
using Newtonsoft.Json.Linq;

namespace CityServer.FenlaVo
{
    /// <summary>
    /// 工程项目业务管理
    /// </summary>
    public partial class ProManageOper
    {
        /// <summary>
        /// 只保留数字列表中允许的字符
        /// </summary>
        private static string FilterSqlNumberList(string value)
        {
            // Every character except digits, commas, dots and minus signs is removed, so "12, 7;x"
            // becomes "12,7"; null stays null. The result is inserted unquoted into IN lists and
            // VALUES tuples.
            return value == null ? null : Regex.Replace(value, @"[^\d,.\-]", "");
        }

        public List<ProParameter> GetProParameter(int pageSize, int pageIndex, string sortFields, string direction,
             string projectName, string projectStage, string region, string planStart, string planEnd,
              string designStart, string designEnd,
              string completionStart, string completionEnd, string Planner, string PlanningAuditor,
              string Designer, string DesignReviewer,
              string builder, string ConstructionAuditor,
              out int totalRcdNum, out string statusCode, out string errMsg)
        {
            // Success defaults; each failure path below overwrites statusCode and errMsg.
            totalRcdNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ProParameter> arrResult = new List<ProParameter>();
            
            //得到当前用户的数据库连接字符串
            string conn = ConnectionStringManager.GetConnString("proGis");

            //确保数据表字段存在
            TableSureFieldExist(conn, "PROJECT_INFO_GIS", "AssociatedNumber", "varchar(255)");
            //确定数据表中所有记录数
            //去除子项目
            string query = @"select * from PROJECT_INFO_GIS A  where (IsDelete = 0 or IsDelete is null) and not exists 
                    (select 1 from PROJECT_INFO_GIS B where A.ProjectCode = B.ParentCode and (IsDelete = 0 or IsDelete is null))";
            
            // The base query skips deleted rows and any project that is the ParentCode of a live
            // project, so only leaf projects are listed; the unqualified IsDelete inside the
            // subquery refers to B. This search also covers AssociatedNumber, the column passed to
            // TableSureFieldExist above.
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                query += " AND ( ProjectName like '%" + EscapeSqlValue(projectName) + "%' or [ProjectCode] like '%" + EscapeSqlValue(projectName) + "%' or [AssociatedNumber] like '%" + EscapeSqlValue(projectName) + "%') ";
            }
            if (!string.IsNullOrWhiteSpace(projectStage))
            {
                query += " AND ProjectNode = '" + EscapeSqlValue(projectStage) + "'";
            }
            if (!string.IsNullOrWhiteSpace(region))
            {
                query += " AND Region = '" + EscapeSqlValue(region) + "'";
            }
            // A date range applies only when both ends are given, and both bounds are inclusive; a
            // single end on its own is ignored.
            if (!string.IsNullOrWhiteSpace(planStart) && !string.IsNullOrWhiteSpace(planEnd))
            {
                query += " AND CreateDate >='" + EscapeSqlValue(planStart) + "' and CreateDate <= '" + EscapeSqlValue(planEnd) + "'";
            }
            // The design range also filters CreateDate, the same column as the plan range, so when
            // both are given they narrow the same dates.
            if (!string.IsNullOrWhiteSpace(designStart) && !string.IsNullOrWhiteSpace(designEnd))
            {
                query += " AND CreateDate >='" + EscapeSqlValue(designStart) + "' and CreateDate <= '" + EscapeSqlValue(designEnd) + "'";
            }
            if (!string.IsNullOrWhiteSpace(completionStart) && !string.IsNullOrWhiteSpace(completionEnd))
            {
                query += " AND EndDate >='" + EscapeSqlValue(completionStart) + "' and EndDate <= '" + EscapeSqlValue(completionEnd) + "'";
            }
            if (!string.IsNullOrWhiteSpace(Planner))
            {
                query += " AND Planner = '" + EscapeSqlValue(Planner) + "'";
            }
            if (!string.IsNullOrWhiteSpace(builder))
            {
                query += " AND Constructor = '" + EscapeSqlValue(builder) + "'";
            }
           
            // Designer filters on Creater, the column returned as Designer below.
            if (!string.IsNullOrWhiteSpace(Designer))
            {
                query += " AND Creater = '" + EscapeSqlValue(Designer) + "'";
            }
            if (!string.IsNullOrWhiteSpace(PlanningAuditor))
            {
                query += " AND [PlanReviewer] = '" + EscapeSqlValue(PlanningAuditor) + "'";
            }
            if (!string.IsNullOrWhiteSpace(DesignReviewer))
            {
                query += " AND [DesignReviewer] = '" + EscapeSqlValue(DesignReviewer) + "'";
            }
            if (!string.IsNullOrWhiteSpace(ConstructionAuditor))
            {
                query += " AND [BuildReviewer] = '" + EscapeSqlValue(ConstructionAuditor) + "'";
            }
            // On a count failure the method returns null while statusCode is still "0000", so
            // callers have to check the null result or errMsg.
            totalRcdNum = DataBaseHelper.GetRecordCount(query, conn, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "获取工程台账总数失败：" + errMsg;
                return null;
            }
            //得到特定段内的记录集
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int minPoint = pageSize * (pageIndex - 1) + 1;
                int maxPoint = pageSize * (pageIndex) + 1;
                query = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(query, sortFields, minPoint, maxPoint, direction == "desc");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(query, conn, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "获取工程台账失败：" + errMsg;
                statusCode = "EX1002";
                return null;
            }
            foreach (DataRow item in dt.Rows)
            {
                ProParameter jsonObj = new ProParameter();
                jsonObj.ProjectName = DBTool.ToString(item["ProjectName"]);
                jsonObj.ProjectNum = DBTool.ToString(item["ProjectCode"]);
                jsonObj.ProjectNode = DBTool.ToString(item["ProjectNode"]);
                jsonObj.EngineeringPhase = DBTool.ToString(item["ProjectNode"]);
                jsonObj.BelongArea = DBTool.ToString(item["Region"]);
                jsonObj.PlanNum = DBTool.ToString(item["ParentCode"]);
                // For the planning and sketch stages the row's own code is the plan number and
                // there is no project number yet. Other stages take the plan number from
                // ParentCode.
                if (jsonObj.EngineeringPhase == "规划管理" || jsonObj.EngineeringPhase == "草图管理")
                {
                    jsonObj.PlanNum = DBTool.ToString(item["ProjectCode"]);
                    jsonObj.ProjectNum = "";
                }
                jsonObj.Designer = DBTool.ToString(item["Creater"]);
                // DesignTime and PlanTime below both come from CreateDate.
                jsonObj.DesignTime = DBTool.ToDateString(item["CreateDate"],"yyyy-MM-dd");
                jsonObj.CompletionTime = DBTool.ToDateString(item["EndDate"],"yyyy-MM-dd");
                jsonObj.ConstructManagement = DBTool.ToString(item["BuilManage"]);
                jsonObj.ConstructUnit = DBTool.ToString(item["BuilCompany"]);
                jsonObj.Builder = DBTool.ToString(item["Constructor"]);
                jsonObj.BuilderTelephone = DBTool.ToString(item["BuilContact"]);
                jsonObj.PlanningAuditor = DBTool.ToString(item["PlanReviewer"]);
                jsonObj.DesignReviewer = DBTool.ToString(item["DesignReviewer"]);
                jsonObj.ConstructionAuditor = DBTool.ToString(item["BuildReviewer"]);
                jsonObj.Complete1Reviewer = DBTool.ToString(item["Complete1Reviewer"]);
                jsonObj.Complete2Reviewer = DBTool.ToString(item["Complete2Reviewer"]);
                jsonObj.AssociatedNumber = DBTool.ToString(item["AssociatedNumber"]);
                jsonObj.Planner = DBTool.ToString(item["Planner"]);
                jsonObj.PlanTime = DBTool.ToDateString(item["CreateDate"], "yyyy-MM-dd");
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "获取审核人失败：" + errMsg;
                    statusCode = "EX1002";
                    return null;
                }
                arrResult.Add(jsonObj);
            }

            return arrResult;
        }

        /// <summary>
        /// 获取项目报废设备数据
        /// </summary>
        public List<ProScrapModel> GetProScrapData(string proCode, out string statusCode, out string errMsg)
        {
            // proCode is a comma-separated list of codes; each is escaped and quoted, so "A1,B2"
            // becomes 'A1','B2'. A null proCode throws at Split.
            string[] coes = proCode.Split(',');
            string strCodes = "";
            for (int i = 0; i < coes.Length; i++)
            {
                strCodes = strCodes + "'" + EscapeSqlValue(coes[i]) + "',";
            }
            strCodes = strCodes.Trim(',');
            statusCode = "0000";
            errMsg = "";
            List<ProScrapModel> arrResult = new List<ProScrapModel>();
            string conn = ConnectionStringManager.GetConnString("proGis");
            // Returns every scrap row of the listed projects, of any geometry type.
            string query = "SELECT * FROM PROJECT_SCRAP_INFO WHERE ProjectCode in (" + strCodes + ")";
            DataTable dt = DataBaseHelper.ExecuteDataTable(query, conn, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取报废信息失败：" + errMsg;
                return null;
            }
            foreach (DataRow item in dt.Rows)
            {
                ProScrapModel jsonObj = new ProScrapModel();
                // ID is returned so that callers can pass it back to BatchEditScrapAttrValue and
                // BatchDeleteScrapData.
                jsonObj.ID = DBTool.ToInt(item["ID"]);
                jsonObj.layerID = DBTool.ToInt(item["LayerID"]);
                jsonObj.oID = DBTool.ToString(item["OID"]);
                jsonObj.layerName = DBTool.ToString(item["LayerName"]);
                jsonObj.gisCode = DBTool.ToString(item["GisCode"]);
                jsonObj.isDigOut = DBTool.ToString(item["IsDigOut"]);
                jsonObj.projectCode = DBTool.ToString(item["ProjectCode"]);
                jsonObj.geomType = DBTool.ToString(item["GeomType"]);
                jsonObj.geometry = DBTool.ToString(item["Geometry"]);
                arrResult.Add(jsonObj);
            }
            return arrResult;
        }

        /// <summary>
        /// 添加报废数据
        /// </summary>
        public void AddProScrapData(string layerID, string layerName, string oIDs, string gisCodes, string geomType,
            string geometrys, string IsDigOut, string ProjectCode,string distances , out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // oIDs, gisCodes, geometrys and distances are parallel lists split on "|". oIDs sets
            // the row count, and a shorter list gives empty strings for the missing positions. A
            // null argument throws at Split.
            string[] oID = oIDs.Split('|');
            string[] gisCode = gisCodes.Split('|');
            string[] geometry = geometrys.Split('|');
            string[] distance = distances.Split('|');
            string conn = ConnectionStringManager.GetConnString("proGis");
            // Rows are inserted 999 per statement. Example: 2500 OIDs give ceil(2500 / 999) = 3
            // batches, covering indexes 0-998, 999-1997 and 1998-2499.
            for (int i = 0; i < Math.Ceiling(DBTool.ToDecimal(DBTool.ToDouble(oID.Length) / DBTool.ToDouble(999))); i++)
            {
                string query = "INSERT INTO PROJECT_SCRAP_INFO(LayerID,LayerName,OID,GisCode,GeomType,Geometry,IsDigOut,ProjectCode,Distance) VALUES";
                int minOID = i * 999;
                // The last batch stops at the length of the array.
                int maxOID = ((minOID + 999) > oID.Length ? oID.Length : (minOID + 999));
                for (int j = minOID; j < maxOID; j++)
                {
                    string gisCodes1 = gisCode.Length > j ? gisCode[j] : "";
                    string geometry1 = geometry.Length > j ? geometry[j] : "";
                    string distance1 = distance.Length > j ? distance[j] : "";
                    // layerID is inserted unquoted after FilterSqlNumberList, so it must be
                    // numeric. layerName, geomType, IsDigOut and ProjectCode repeat on every row
                    // of the call.
                    query += "(" + FilterSqlNumberList(layerID) + ",'" + EscapeSqlValue(layerName) + "','" + EscapeSqlValue(oID[j]) + "','" + EscapeSqlValue(gisCodes1) + "','" + EscapeSqlValue(geomType) + "','" + EscapeSqlValue(geometry1) + "','" + EscapeSqlValue(IsDigOut) + "','" + EscapeSqlValue(ProjectCode) + "','" + EscapeSqlValue(distance1) + "'),";
                }
                // Removes the comma after the last VALUES tuple.
                query = query.Trim(',');
                int result = DataBaseHelper.ExecuteNonQuery(query, conn, out errMsg);
                // A failed batch sets EX1001, but the loop still runs the remaining batches.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "添加报废数据失败：" + errMsg;
                }
            }
        }

        /// <summary>
        /// 修改是否挖出
        /// </summary>
        public void BatchEditScrapAttrValue(string IDs, string attrValue, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string conn = ConnectionStringManager.GetConnString("proGis");
            // IDs pass through FilterSqlNumberList and go in unquoted. If nothing numeric remains,
            // the IN list is empty and the statement fails, which is reported as EX1001.
            string query = "UPDATE PROJECT_SCRAP_INFO SET IsDigOut = '" + EscapeSqlValue(attrValue) + "' WHERE ID IN (" + FilterSqlNumberList(IDs) + ")";
            int result = DataBaseHelper.ExecuteNonQuery(query, conn, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "修改报废设备是否挖出信息失败：" + errMsg;
            }
        }

        /// <summary>
        /// 删除报废数据
        /// </summary>
        public void BatchDeleteScrapData(string IDs, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string conn = ConnectionStringManager.GetConnString("proGis");
            // Same ID handling as BatchEditScrapAttrValue; the matching rows are deleted outright.
            string query = "DELETE FROM PROJECT_SCRAP_INFO WHERE ID IN (" + FilterSqlNumberList(IDs) + ")";
            int result = DataBaseHelper.ExecuteNonQuery(query, conn, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "删除需报废设备失败：" + errMsg;
            }
        }

        /// <summary>
        /// 获取规划库中的信息
        /// </summary>
        /// <param name="areaName">区域名称</param>
        /// <param name="createTime">创建时间</param>
        /// <param name="planMan">规划师</param>
        /// <param name="auditor">审核人</param>
        /// <param name="createMan">制作人</param>
        /// <param name="state">状态</param>
        /// <param name="info">项目编号或项目名称</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="sortFields">排序的列</param>
        /// <param name="direction">排序的方式</param>
        /// <returns></returns>
        public Results<PlanProjectData> GetPlanProjectList(string areaName, string createTime, string planMan, string auditor, string createMan,
                                                  string state, string info, string pageIndex,
                                                  string pageSize, string sortFields, string direction, string cycle)
        {
            Results<PlanProjectData> result = new Results<PlanProjectData>();
            string errMsg = "";
            // Covers both the sketch and planning stages; the state argument below can narrow it
            // to one derived state.
            string query = @"select distinct * from PROJECT_INFO_GIS  where (IsDelete is null or IsDelete <>1) and (ProjectNode='草图管理' or ProjectNode='规划管理')";
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                query += " and Region='" + EscapeSqlValue(areaName) + "'";
            }
            if (!string.IsNullOrWhiteSpace(createTime))
            {
                query += " and CreateDate='" + EscapeSqlValue(createTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(planMan))
            {
                query += " and Planner='" + EscapeSqlValue(planMan) + "'";
            }
            if (!string.IsNullOrWhiteSpace(auditor))
            {
                // Auditor holds a comma-wrapped list of names, so ",name," matches one whole name
                // inside it.
                query += " and Auditor like '%," + EscapeSqlValue(auditor) + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(createMan))
            {
                query += " and Creater ='" + EscapeSqlValue(createMan) + "'";
            }
            // Each known state adds the node and PlanStatus conditions used later in this method
            // to derive that state, and by GetCountNumOfStateType to count it. An unrecognised
            // state adds no condition.
            if (!string.IsNullOrWhiteSpace(state))
            {
                if (state == "草图")
                {
                    query += " and ProjectNode='草图管理'";
                }
                if (state == "规划审核")
                {
                    query += " and ProjectNode='规划管理' and [PlanStatus] is null ";
                }
                if (state == "转设计")
                {
                    query += " and ProjectNode='规划管理' and (PlanStatus='规划转设计' or PlanStatus='委托设计')";
                }
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                query += " and (ProjectCode like '%" + EscapeSqlValue(info) + "%' or ProjectName like '%" + EscapeSqlValue(info) + "%')";
            }
            // Counting, paging and the -0001/-0002 codes follow the same steps as the construction
            // and completion lists.
            int totalRcdNum = DataBaseHelper.GetRecordCount(query, proGis, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.say.errMsg = errMsg;
                result.say.statusCode = "-0001";
                return result;
            }
            if (totalRcdNum < 1)
            {
                return result;
            }
            result.totalRcdNum = totalRcdNum;
            if (!string.IsNullOrWhiteSpace(pageIndex) && !string.IsNullOrWhiteSpace(pageSize))
            {
                // Example: pageSize 10 and pageIndex 3 give bounds 21 and 31.
                int minPoint = DBTool.ToInt(pageSize) * (DBTool.ToInt(pageIndex) - 1) + 1;
                int maxPoint = DBTool.ToInt(pageSize) * DBTool.ToInt(pageIndex) + 1;
                query = DataBaseHelper.GetPagedQuerySql2(query, sortFields, minPoint, maxPoint, direction == "desc");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(query, proGis, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.say.errMsg = errMsg;
                result.say.statusCode = "-0002";
                return result;
            }
            List<string> projectNumList = new List<string>();
            foreach (DataRow item in dt.Rows)
            {
                // Codes are escaped while they are collected, so the joined IN list below uses
                // them as they are.
                projectNumList.Add(EscapeSqlValue(DBTool.ToString(item["ProjectCode"])));
            }
            string queryLine = "select * from PROJECT_LINE_INFO where ProjectCode in ('" + string.Join("','", projectNumList) + "')";
            DataTable dtLine = DataBaseHelper.ExecuteDataTable(queryLine, proGis, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.say.errMsg = errMsg;
                result.say.statusCode = "-0002";
                return result;
            }
            foreach (DataRow item in dt.Rows)
            {
                // The line rows already loaded for the page are filtered in memory for this
                // project.
                DataRow[] rows = dtLine.Select("ProjectCode='" + DBTool.ToString(item["ProjectCode"]) + "'");
                string calibre = "";
                string state2 = "";
                double distance = 0;
                foreach (var row in rows)
                {
                    // Calibre comes from the first line that has a non-empty 管径 value. FieldNames
                    // and FieldValues are parallel comma lists: "材质,管径" with "PE,200" gives index
                    // 1 and calibre "200". FieldValues needs an entry at that index, or the lookup
                    // throws.
                    if (string.IsNullOrWhiteSpace(calibre))
                    {
                        string[] strFieldCode = DBTool.ToString(row["FieldNames"]).Split(',');
                        string[] strFiledValue = DBTool.ToString(row["FieldValues"]).Split(',');
                        int KJindex = Array.IndexOf(strFieldCode, "管径");
                        if (KJindex >= 0 && !string.IsNullOrWhiteSpace(strFiledValue[KJindex]))
                        {
                            calibre = strFiledValue[KJindex];
                        }
                    }
                    // Same length parsing as the construction list: kilometre suffixes are
                    // multiplied by 1000, other "米" values count as metres, and unsuffixed values
                    // are ignored.
                    double dis = DBTool.ToDouble(Regex.Replace(DBTool.ToString(row["Distance"]), @"[^\d.\d]", ""));
                    if (DBTool.ToString(row["Distance"]).EndsWith("公里") || DBTool.ToString(row["Distance"]).EndsWith("千米"))
                    {
                        distance += dis * 1000;
                    }
                    if (DBTool.ToString(row["Distance"]).EndsWith("米") && !DBTool.ToString(row["Distance"]).EndsWith("千米"))
                    {
                        distance += dis;
                    }
                    
                }
                // A sketch node becomes 草图, a planning node with empty PlanStatus becomes 规划审核,
                // and 规划转设计 or 委托设计 becomes 转设计. Any other PlanStatus leaves the state empty.
                if (DBTool.ToString(item["ProjectNode"]) == "草图管理")
                {
                    state2 = "草图";
                }
                if (DBTool.ToString(item["ProjectNode"]) == "规划管理" && DBTool.ToString(item["PlanStatus"]) == "")
                {
                    state2 = "规划审核";
                }
                if (DBTool.ToString(item["ProjectNode"]) == "规划管理" && (DBTool.ToString(item["PlanStatus"]) == "规划转设计" || "委托设计" == DBTool.ToString(item["PlanStatus"])))
                {
                    state2 = "转设计";
                }
                PlanProjectData getMeTemp = new PlanProjectData();
                getMeTemp.planNo = DBTool.ToString(item["ProjectCode"]);
                getMeTemp.projectName = DBTool.ToString(item["ProjectName"]);
                getMeTemp.region = DBTool.ToString(item["Region"]);
                // DateTime.Parse throws when CreateDate is empty or cannot be parsed; only the
                // date part is kept.
                getMeTemp.planTime = DateTime.Parse(DBTool.ToString(item["CreateDate"])).ToString("yyyy-MM-dd");
                getMeTemp.planMan = DBTool.ToString(item["Planner"]);
                getMeTemp.auditor = DBTool.ToString(item["Auditor"]).Trim(',');
                getMeTemp.createMan = DBTool.ToString(item["Creater"]);
                getMeTemp.calibre = calibre;
                // Metres are converted to kilometres and rounded to two decimals, so 2350 becomes
                // 2.35.
                getMeTemp.distance = Math.Round(distance/1000, 2);
                getMeTemp.state = state2;

                // The latest audit date is looked up for the sketch node only, whatever this row's
                // node is.
                string queryAuditorDate = "select AuditoDate from PROJECT_AUDITOR_INFO where ProjectCode='" + EscapeSqlValue(getMeTemp.planNo) + "' and projectNode = '草图管理' and ActualAuditor is not NULL ORDER BY AuditoDate DESC";
                DataTable dtAudiorDate = DataBaseHelper.ExecuteDataTable(queryAuditorDate, proGis, out errMsg);
                if (dtAudiorDate.Rows.Count>0)
                {
                    getMeTemp.auditorDate = DBTool.ToString(dtAudiorDate.Rows[0]["AuditoDate"]);
                }
                result.getMe.Add(getMeTemp);
            }
            result.currentPageIndex = DBTool.ToInt(pageIndex);
            return result;
        }
        /// <summary>
        /// 获取查询中下拉框的数据
        /// </summary>
        /// <returns></returns>
        public string GetSelectValueOfPlanProject()
        {
            string query = "";
            string error ;
            JObject jsonObj = new JObject();
            List<string> valueList = new List<string>();
            // Drop-down values use the same deletion and stage filter as the list; blank values
            // are skipped.
            string queryRegion = "select distinct Region from PROJECT_INFO_GIS where (IsDelete is null or IsDelete <>1) and (ProjectNode='草图管理' or ProjectNode='规划管理')";
            DataTable dt = DataBaseHelper.ExecuteDataTable(queryRegion, proGis,out error);
            foreach (DataRow item in dt.Rows)
            {
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(item["Region"])))
                {
                    valueList.Add(DBTool.ToString(item["Region"]));
                }
            }
            jsonObj["area"] = string.Join(",", valueList);


            valueList = new List<string>();
            string queryplanner = "select distinct Planner from PROJECT_INFO_GIS where (IsDelete is null or IsDelete <>1) and (ProjectNode='草图管理' or ProjectNode='规划管理')";
            dt = DataBaseHelper.ExecuteDataTable(queryplanner, proGis, out error);
            foreach (DataRow item in dt.Rows)
            {
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(item["Planner"])))
                {
                    valueList.Add(DBTool.ToString(item["Planner"]));
                }
                
            }
            jsonObj["planner"] = string.Join(",", valueList);


            valueList = new List<string>();
            // Auditor values are comma lists, so DISTINCT on the whole string still repeats names.
            // Each list is split and every name is added once: rows ",a,b," and ",b,c," give
            // "a,b,c".
            string queryAuditor = "select distinct auditor from PROJECT_INFO_GIS where (IsDelete is null or IsDelete <>1) and (ProjectNode='草图管理' or ProjectNode='规划管理')";
            dt = DataBaseHelper.ExecuteDataTable(queryAuditor, proGis, out error);
            foreach (DataRow item in dt.Rows)
            {
                string[] auditorTemp = DBTool.ToString(item["auditor"]).Split(',');
                foreach (string row in auditorTemp)
                {
                    if (!string.IsNullOrWhiteSpace(row))
                    {
                        if (!valueList.Exists(t => t == row))
                        {
                            valueList.Add(row);
                        }
                    }
                }
            }
            jsonObj["auditor"] = string.Join(",", valueList);


            valueList = new List<string>();
            string queryCreateMan = "select distinct Creater from PROJECT_INFO_GIS where (IsDelete is null or IsDelete <>1) and (ProjectNode='草图管理' or ProjectNode='规划管理')";
            dt = DataBaseHelper.ExecuteDataTable(queryCreateMan, proGis, out error);
            foreach (DataRow item in dt.Rows)
            {
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(item["Creater"])))
                {
                    valueList.Add(DBTool.ToString(item["Creater"]));
                }
            }
            jsonObj["createMan"] = string.Join(",", valueList);

            // The JSON holds the keys area, planner, auditor and createMan, each a comma-joined
            // string.
            query = jsonObj.ToString();
            return query;
        }

        /// <summary>
        /// 获取查询状态的个数
        /// </summary>
        /// <returns></returns>
        public string GetCountNumOfStateType(string areaName, string createTime, string planMan, string auditor, string createMan,string state,string info)
        {
            string query = "";
            string error ;
            JObject jsonObj = new JObject();
            // total counts every row, CTNum counts sketch rows, SHNum counts planning rows with
            // NULL PlanStatus, and ZSJNum counts planning rows marked 规划转设计 or 委托设计. A planning
            // row with any other PlanStatus appears only in total, so the three parts can sum to
            // less.
            string queryAll = @"select  sum(case ProjectNode when '草图管理' then 1 else 1 end) as total,
                          sum(case ProjectNode when '草图管理' then 1 else 0 end) as CTNum,
                          sum(case ProjectNode when '草图管理' then 0 else (case when ( PlanStatus is null) then 1 else 0 end) end) as SHNum,
                          sum(case ProjectNode when '草图管理' then 0 else (case when (PlanStatus='规划转设计' or PlanStatus='委托设计')  then 1 else 0 end) end) as ZSJNum
                          from PROJECT_INFO_GIS  where (IsDelete is null or IsDelete <>1) and (ProjectNode='草图管理' or ProjectNode='规划管理')";
            
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                queryAll += " and Region='" + EscapeSqlValue(areaName) + "'";
            }
            if (!string.IsNullOrWhiteSpace(createTime))
            {
                queryAll += " and CreateDate='" + EscapeSqlValue(createTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(planMan))
            {
                queryAll += " and Planner='" + EscapeSqlValue(planMan) + "'";
            }
            if (!string.IsNullOrWhiteSpace(auditor))
            {
                queryAll += " and Auditor like '%," + EscapeSqlValue(auditor) + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(createMan))
            {
                queryAll += " and Creater ='" + EscapeSqlValue(createMan) + "'";
            }
            // The state filter narrows all four counts. With state 草图, SHNum and ZSJNum come out 0
            // when rows exist.
            if (!string.IsNullOrWhiteSpace(state))
            {
                if (state == "草图")
                {
                    queryAll += " and ProjectNode='草图管理'";
                }
                if (state == "规划审核")
                {
                    queryAll += " and ProjectNode='规划管理' and PlanStatus  is null ";
                }
                if (state == "转设计")
                {
                    queryAll += " and ProjectNode='规划管理' and (PlanStatus='规划转设计' or PlanStatus='委托设计')";
                }
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                queryAll += " and (ProjectCode like '%" + EscapeSqlValue(info) + "%' or ProjectName like '%" + EscapeSqlValue(info) + "%')";
            }

            // Reads the single aggregate row; the SUM columns are NULL when nothing matches.
            DataTable dt = DataBaseHelper.ExecuteDataTable(queryAll, proGis, out error);
            jsonObj["total"] = DBTool.ToString(dt.Rows[0]["total"]);
            jsonObj["CTNum"] = DBTool.ToString(dt.Rows[0]["CTNum"]);
            jsonObj["SHNum"] = DBTool.ToString(dt.Rows[0]["SHNum"]);
            jsonObj["ZSJNum"] = DBTool.ToString(dt.Rows[0]["ZSJNum"]);

            query = jsonObj.ToString();
            return query;
        }
    }
}
