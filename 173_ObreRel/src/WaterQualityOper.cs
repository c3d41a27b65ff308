/*
 * Reads one station's water-quality table in ZSWATER and reshapes its rows into
 * ProjectStatisticsModel name/value lists. The table's columns are found first through SysColumns.
 * That column list then validates sort fields and fixes the column order of every output row. A
 * checktime range and paging are applied only when their inputs are present. The export method
 * reuses the listing, copies it into a DataTable and passes that to ExportOper.Export2Excel.
 * Results are reported through statusCode, where "0000" means success and "EX1001" marks a
 * parameter or lookup error, and through errMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using CityServer.Lawer;
using TelnoDex;

namespace ObreRel
{
    public class WaterQualityOper
    {
        public List<ProjectStatisticsModel> GetWaterQualityList(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string station, out string statusCode, out string errMsg, out int totalNum)
        {

            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            string tableNameStr = "";
            string sqlStr = "";

            List<ProjectStatisticsModel> WaterQuality = new List<ProjectStatisticsModel>();
            List<string> showFields = new List<string>();

            // The table name is built from station, so an empty station is rejected before any SQL
            // runs.
            if (string.IsNullOrWhiteSpace(station))
            {
                statusCode = "EX1001";
                errMsg = "参数错误请检查！";
                return WaterQuality;
            }

            tableNameStr = "ZSWATER.dbo." + station + "水体水质表";
            // The bracketed form doubles any ] so the station text stays inside one identifier.
            // tableNameStr is only used as a label on the returned rows.
            string quotedTableStr = "ZSWATER.dbo.[" + (station + "水体水质表").Replace("]", "]]") + "]";

            // Object_Id receives the bracketed name as a string literal with its quotes doubled.
            // If no columns come back, the table is treated as missing.
            sqlStr = "Select Name FROM ZSWATER.dbo.SysColumns Where id=Object_Id('" + quotedTableStr.Replace("'", "''") + "')";
            System.Data.DataTable shoutidt = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, ref errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg) || shoutidt.Rows.Count <= 0)
            {
                statusCode = "EX1001";
                errMsg = "获取表列名失败！";
                return WaterQuality;
            }

            foreach (DataRow shoutidr in shoutidt.Rows)
            {
                showFields.Add(DBTool.ToString(shoutidr["Name"]));
            }

            sqlStr = "select * from " + quotedTableStr + " where 1=1";//数据表格

            // The range filter applies only when both dates are given, and BETWEEN includes both
            // ends.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlStr = sqlStr + " and checktime BETWEEN '" + dateFrom.Replace("'", "''") + "' AND  '" + dateTo.Replace("'", "''") + "'";
            }

            // The total is counted on the filtered query before paging, so it is the full number
            // of matches, not the page length.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlStr, ref errMsg);//获取总记录数

            // Paging happens only when pageSize and pageIndex are both positive and sortFields is
            // non-empty; otherwise every matching row is returned.
            if (DBTool.ToInt(pageSize) > 0 && DBTool.ToInt(pageIndex) > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Each comma-separated sort field, after trimming and compared without case, must
                // be a real column; for example, "checktime, Name" passes only if both exist.
                if (!sortFields.Split(',').All(f => showFields.Contains(f.Trim(), StringComparer.OrdinalIgnoreCase)))
                {
                    statusCode = "EX1001";
                    errMsg = "参数错误请检查！";
                    return WaterQuality;
                }

                // For pageSize 20 and pageIndex 3, minNum is 41 and maxNum is 61. Only an exact
                // "desc" selects descending order.
                int minNum = DBTool.ToInt(pageSize) * (DBTool.ToInt(pageIndex) - 1) + 1;
                int maxNum = DBTool.ToInt(pageSize) * (DBTool.ToInt(pageIndex)) + 1;
                sqlStr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlStr, sortFields, minNum, maxNum, direction == "desc");
            }

            System.Data.DataTable mydt = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, ref errMsg);//表格数据

            foreach (DataRow myDr in mydt.Rows)
            {
                ProjectStatisticsModel WaterQualityItem = new ProjectStatisticsModel();
                WaterQualityItem.monitoringPoint = station;
                WaterQualityItem.tableName = tableNameStr;
                WaterQualityItem.startTime = dateFrom;
                WaterQualityItem.endTime = dateTo;

                // ID and Device_ID are skipped, checktime and Name are relabelled, and the columns
                // follow the SysColumns order, so every row has the same layout.
                foreach (string field in showFields)
                {
                    if (field != "ID" && field != "Device_ID")
                    {
                        TableColumn tempColumn = new TableColumn();
                        tempColumn.FieldName = field;

                        if (field == "checktime")
                        {
                            tempColumn.FieldName = "监测时间";
                        }

                        if (field == "Name")
                        {
                            tempColumn.FieldName = "设备名称";
                        }

                        tempColumn.FieldValue = DBTool.ToString(myDr[field]);

                        WaterQualityItem.WebRow.Add(tempColumn);
                    }

                }

                WaterQuality.Add(WaterQualityItem);
            }


            return WaterQuality;


        }


        public List<string> ExportWaterQualityList(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string station, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;

            List<string> filePaths = new List<string>();

            // The paging and sort arguments are passed through unchanged, so the export contains
            // exactly what the listing would return.
            List<ProjectStatisticsModel> WaterQuality = this.GetWaterQualityList(pageSize, pageIndex, sortFields, direction, dateFrom, dateTo, station, out statusCode, out errMsg, out totalNum);

            // An empty listing is reported as an export failure, just as an error would be.
            if (WaterQuality.Count <= 0 || !string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "导出失败！" + errMsg;
                return filePaths;
            }

            System.Data.DataTable dt = new System.Data.DataTable();

            // 序号 is a 1-based row number. The other column names come from the first row, which is
            // safe because all rows share one layout.
            dt.Columns.Add("序号");

            for (int i = 0; i < WaterQuality[0].WebRow.Count; i++)
            {
                dt.Columns.Add(WaterQuality[0].WebRow[i].FieldName);
            }

            for (int i = 0; i < WaterQuality.Count; i++)
            {
                System.Data.DataRow dr = dt.NewRow();
                dr["序号"] = (i + 1).ToString();

                for (int j = 0; j < WaterQuality[i].WebRow.Count; j++)
                {
                    dr[WaterQuality[i].WebRow[j].FieldName] = WaterQuality[i].WebRow[j].FieldValue;
                }

                dt.Rows.Add(dr);
            }


            // The file path is added only when Export2Excel reports no error.
            string tempFileName = ExportOper.Export2Excel(dt, "水体水质统计", out statusCode, out errMsg);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "导出失败！" + errMsg;
                return filePaths;
            }

            filePaths.Add(tempFileName);

            return filePaths;

        }

    }
}
