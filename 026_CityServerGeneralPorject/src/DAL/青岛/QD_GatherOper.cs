/*
 * Imports a project's point and line layers and records who reviews that import, and lists
 * projects with filters, paging and point and line statistics. The import adds the reviewer column
 * before the import runs, then writes the reviewer onto the project the import reports back. The
 * listing builds one SQL string from whichever optional filters are non-blank, counts the matches
 * before paging, and then reads the page. For each returned row it runs one more query against the
 * report table to count points and lines. Text values from callers have their quotes doubled by
 * SqlEscape before they are joined into SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoDex;
using CityServer.GeneralPorject.Model.青岛;
using CityServer.Lawer;
using CityServer.GISProject.DAL;
using CityServer.GISProject;

namespace CityServer.GeneralPorject.DAL.青岛
{
    public class QD_GatherOper
    {
        #region 导入采集点线图层数据
        //导入点线
        public Status ImportPointAndLine(string userID,string pointPath,string linePath,
            string client,string netWork,string shUserId)
        {
            // Receives the messages from the column check and insert; the method never reads them.
            string strMsg;
            // 先增加审核人字段，因为ImportToGeoDatabase()方法在回调中赋了审核人信息
            if (!DataBaseHelper.ExistColumn("CIV_PATROL_ATT_PROJECT", "点线导入审核人", out strMsg))
            {
                // This only runs when the column is missing, so repeated imports add it once.
                DataBaseHelper.InsertColumn(new string[] { "CIV_PATROL_ATT_PROJECT" }
                , new string[] { "点线导入审核人" }, new string[] { "VarChar(50)" }, out strMsg);
            }



            PointAndLineImport import = new PointAndLineImport();
            // Success shows as an empty errMsg. In that case info holds the new project's ID,
            // which the update below uses as its key.
            Status sta = import.ImportPointAndLine(userID,pointPath,linePath,client,netWork);
            if (sta.errMsg == "")
            {
                string pojId = sta.info;
                // On a failed import this update is skipped and the failing status goes back to
                // the caller unchanged.
                DataBaseHelper.ExecuteNonQuery("update CIV_PATROL_ATT_PROJECT set 点线导入审核人 = '" + SqlEscape(shUserId) + "' where ID = '" + SqlEscape(pojId) + "'");
            }
            
            return sta;
        }
        #endregion
        #region 获取工程信息
        public Results<ProjectInfoQd> GetProjectList(string userId, string station, string gisGatherMan,
            string gisProjectStatus, string gisProjectInfo,string gisProjectIds,
            string dateFrom, string dateTo, string pageIndex, string pageSize, 
            bool isDXB=false,string type="")
        {
            // The list starts as success ("0000") and becomes "0004" only when the final query
            // returns no table.
            Results<ProjectInfoQd> ret = new Results<ProjectInfoQd>();
            ret.say.errMsg = "";
            ret.say.statusCode = "0000";
            
            string strMsg = "";
            // A null delete flag counts as not deleted.
            string sql = @" select * from [CIV_PATROL_ATT_PROJECT]
                            where (是否删除=0 or 是否删除 is null) ";

           
            //要查的工程ID数组
            if (!string.IsNullOrWhiteSpace(gisProjectIds))
            {
                List<string> arrPojIds = new List<string>();
                string[] arrPojId = gisProjectIds.Split(',');
                for (int i = 0; i < arrPojId.Length; i++)
			    {
                    int pojIdValue;
                    // Only entries that parse as integers are kept, so "3, x,7" becomes "ID IN
                    // (3,7)" without quoting. If no entry is valid, no ID filter is added at all.
                    if (!string.IsNullOrWhiteSpace(arrPojId[i]) && int.TryParse(arrPojId[i].Trim(), out pojIdValue))
                    {
                        arrPojIds.Add(arrPojId[i].Trim());
                    }
			    }
                if (arrPojIds.Count>0)
                {
                    sql += string.Format(" AND ID IN ({0})", string.Join(",", arrPojIds));
                }
            }

            //根据数据编辑或者需要的区县进行过滤。
            if (!string.IsNullOrWhiteSpace(station))
            {
                // An explicit station is a substring match. Without one, the filter falls back to
                // the stations returned for this user.
                sql += " and 处理站点 like '%" + SqlEscape(station) + "%' ";
            }
            else
            {
                List<string> stationz = TelnoDex.WorkFlowManageOper.GetStation(userId, "", "").getMe;

                // A null or empty station list adds no station filter, so every station's projects
                // match.
                if (stationz != null)
                {
                    List<string> arrSqlTmp = new List<string>();
                    foreach (var item in stationz)
                    {
                        arrSqlTmp.Add(" 处理站点 like '%" + SqlEscape(item) + "%' ");
                    }
                    if (arrSqlTmp.Count > 0)
                    {
                        sql += " and (" + String.Join(" or ", arrSqlTmp) + ")";
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(gisGatherMan))
            {
                // Both sides are wrapped in commas so that "A" matches the stored list "A,B" but
                // not "AB,C".
                sql += " and ',' + 采集人名称 + ',' LIKE '%," + SqlEscape(gisGatherMan) + ",%' ";
            }

            if (!string.IsNullOrWhiteSpace(type))
            {
                sql += " and 事件名称 = '" + SqlEscape(type) + "'";
            }

            if (!string.IsNullOrWhiteSpace(gisProjectStatus))
            {
                string[] arrSta = gisProjectStatus.Split(',');
                // Several statuses become an IN list; for example "a,b" gives IN ('a','b'). A
                // single status uses plain equality.
                if (arrSta.Length > 1)
                {
                    string staList = string.Join(",", arrSta.Select(a => "'" + SqlEscape(a) + "'"));
                    sql += " and 工程状态 IN (" + staList + ")";
                }
                else
                    sql += " and 工程状态 = '" + SqlEscape(gisProjectStatus) + "'";
            }

            if (!string.IsNullOrWhiteSpace(gisProjectInfo))
            {
                sql += " and (事件编号  like '%" + SqlEscape(gisProjectInfo) + "%' or 工程名称 like '%" + SqlEscape(gisProjectInfo) + "%') ";
            }
      
            //如果开始工期和终止工期在界面上都选择了，那么才进行判断。
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))

            {

                // The date filter applies only when both ends are given. The database compares the
                // range inclusively.
                sql += " and  上报时间 between '" + SqlEscape(dateFrom) + "' and '" + SqlEscape(dateTo) + "'";
            }
            //为了兼容旧版本，可能现在的项目中，上报信息表没有增加来源字段。
            string val = "";
            if (DataBaseHelper.ExistColumn("CIV_PATROL_ATT_PROJECT", "来源", out val))
            {
                // With isDXB only rows from the point and line table import are listed. Otherwise
                // those rows are excluded, and rows with no source are kept.
                if (isDXB)
                {
                    sql += " and 来源 = '点线表导入'";
                }
                else
                {
                    sql += " and (来源 is NULL or 来源 <> '点线表导入')";
                }
            }

            // The count uses the unpaged query, so totalRcdNum is the full number of matches and
            // not the page size.
            int rcdNum = DataBaseHelper.GetRecordCount(sql, out strMsg);

            int iPageSize = 0;
            int iPageIndex = 0;

            if (!string.IsNullOrWhiteSpace(pageSize) && !string.IsNullOrWhiteSpace(pageIndex))
            {
                // Int16.Parse throws on non-numeric text or on values above 32767. Zero or
                // negative values skip paging and return every match.
                iPageSize = Int16.Parse(pageSize);
                iPageIndex = Int16.Parse(pageIndex);

                if (iPageSize > 0 && iPageIndex > 0)
                {
                    // For example, pageSize 10 and pageIndex 3 give start 21 and end 31, and
                    // paging is ordered by 更新时间.
                    int start = iPageSize * (iPageIndex - 1) + 1;
                    int end = iPageSize * (iPageIndex - 0) + 1;
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, "更新时间", start, end, true);
                }
            }


            System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out strMsg);
            // A null table means the query failed, and the helper's message is returned with code
            // "0004".
            if (dt == null)
            {
                ret.say.errMsg = strMsg;
                ret.say.statusCode = "0004";
                return ret;
            }

            foreach (System.Data.DataRow row in dt.Rows)
            {
                string iD = DBTool.ToString(row["事件编号"]);
                string projectName = DBTool.ToString(row["工程名称"]);
                string projectStatus = DBTool.ToString(row["工程状态"]);
                string reportTime = DBTool.ToDateString(row["上报时间"]);
                string updateTime = DBTool.ToDateString(row["更新时间"]);
                string reportMan = DBTool.ToString(row["上报人名称"]);
                string gatherMan = DBTool.ToString(row["采集人名称"]);
                string position = DBTool.ToString(row["坐标位置"]);
                string shName = DBTool.ToString(row["审批人"]);
                string shTime = DBTool.ToDateString(row["审批时间"]);
                string shAdvise = DBTool.ToString(row["审批意见"]);
                string netWork = "";
                string CaiJXontentW = "";
                bool canSHPointLine = false;
                // Optional columns are read only when the table has them. The caller may review
                // the import only when the stored reviewer equals the requesting userId.
                string pointLineSHer = dt.Columns.Contains("点线导入审核人") ? DBTool.ToString(row["点线导入审核人"]) : "";
                if (pointLineSHer == userId)
                    canSHPointLine = true;
                if (dt.Columns.Contains("采集范围"))
                {
                    CaiJXontentW = DBTool.ToString(row["采集范围"]);
                }
                if (dt.Columns.Contains("NetworkClass"))
                {
                    netWork = DBTool.ToString(row["NetworkClass"]);
                }
                // This runs one extra query for every listed project.
                StaticsInfo sInfo = CalStaticsInfoForDXB(DBTool.ToInt(row["ID"]));
                ProjectInfoQd proj = new ProjectInfoQd(iD, projectName, projectStatus, reportTime, updateTime,
                    reportMan, gatherMan, position, shName, shTime, shAdvise,
                    CaiJXontentW, sInfo, canSHPointLine);
                proj.pojNetName = netWork;
                ret.getMe.Add(proj);
            }
            ret.totalRcdNum = rcdNum;
            ret.currentPageIndex = iPageIndex;

            return ret;
        }
        /// <summary>
        /// Counts the report rows of one project: rows whose GeomType is 管线 are lines, and all
        /// other rows are points. Each line's length is the straight distance between the first two
        /// "x,y" pairs of NewGeom, split by "|". For example, "0,0|3,4" adds 5, and any pairs after
        /// the second are ignored. Rows with blank geometry still count as lines but add no length.
        /// </summary>
        private static StaticsInfo CalStaticsInfoForDXB(int pojId)
        {
            StaticsInfo staticsInfo = new StaticsInfo();
            string sql = string.Format(@"select * from [CIV_PATROL_ATT_REPORT]
                            where [ProjectID]={0}", pojId);

            System.Data.DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql);
            System.Data.DataRow[] rows = dt.Select("GeomType='管线'");
            staticsInfo.lineNum = rows.Length;
            staticsInfo.dotNum = dt.Rows.Count - rows.Length;

            double allLineLen = 0;
            foreach (System.Data.DataRow row in rows )
            {
                string geo = CityServer.Lawer.DBTool.ToString(row["NewGeom"]);
                if (string.IsNullOrWhiteSpace(geo))
                {
                    continue;
                }

                double x0 = Convert.ToDouble(geo.Split('|')[0].Split(',')[0]);
                double y0 = Convert.ToDouble(geo.Split('|')[0].Split(',')[1]);

                double x1 = Convert.ToDouble(geo.Split('|')[1].Split(',')[0]);
                double y1 = Convert.ToDouble(geo.Split('|')[1].Split(',')[1]);

                double lineLen = Math.Pow((x1 - x0), 2) + Math.Pow((y1 - y0), 2);
                allLineLen += Math.Sqrt(lineLen);
            }
            // The total is rounded to two decimals, so segments of 1.234 and 2.345 report 3.58.
            staticsInfo.lineLen = Math.Round(allLineLen,2);
            return staticsInfo;
        }

        /// <summary>
        /// Doubling single quotes keeps a value inside its SQL string literal. A null input returns
        /// null, which C# concatenation treats as empty text.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
