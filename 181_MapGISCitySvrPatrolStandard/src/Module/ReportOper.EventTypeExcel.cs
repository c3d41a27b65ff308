/*
 * Builds the per-branch event report for a date range as a table and hands it to the shared Excel
 * exporter. The rows come from GetEventTypeStatisReport. Each item becomes one row in the same
 * order, with a 1-based sequence number added in front.
 */
using System.Collections.Generic;

using Peldavia.MapgisSKECity.EntLib;
using Peldavia.MapgisSKECity.AppLogic;
using Peldavia.MapGISCitySvr.NewPatrol;
using MapGISCitySvr_Patrol_Standard.Entity;
using System.Data;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.XSSF.UserModel;
using NPOI.XSSF.Util;
using NPOI.SS.UserModel;
using Robot;


namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// 巡线管理的报表功能
    /// </summary>
    partial class ReportOper
    {
        /// <summary>
        /// 分公司事件上报统计(url)
        /// </summary>
        public static string GetEventTypeStatisReportFromUrl(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // These defaults are reassigned by the export call's out parameters, so the exporter's
            // status and message are the ones returned.
            statusCode = "0000";
            errMsg = "";

            List<EventTypeStatisInfo> allItems = ReportOper.GetEventTypeStatisReport(dateFrom, dateTo).getMe;

            DataTable dt = new DataTable();
            // The column names must match the keys used when filling each row below, or the row
            // assignments will throw.
            dt.Columns.Add("序号");
            dt.Columns.Add("分公司");
            dt.Columns.Add("消防巡线完成量");
            dt.Columns.Add("阀门巡线完成量");
            dt.Columns.Add("水表完成量");
            dt.Columns.Add("管段巡线完成量");
            dt.Columns.Add("巡线施工工地上报记录");
            dt.Columns.Add("巡线测压点上报记录");
            for (int i = 0; i < allItems.Count; i++)
            {
                DataRow row = dt.NewRow();
                // The sequence column is 1-based, so the first item is numbered "1".
                row["序号"] = (i + 1).ToString();
                row["分公司"] = allItems[i].分公司;
                row["消防巡线完成量"] = allItems[i].消防巡线完成量;
                row["阀门巡线完成量"] = allItems[i].阀门巡线完成量;
                row["水表完成量"] = allItems[i].水表完成量;
                row["管段巡线完成量"] = allItems[i].管段巡线完成量;
                row["巡线施工工地上报记录"] = allItems[i].巡线施工工地上报记录;
                row["巡线测压点上报记录"] = allItems[i].巡线测压点上报记录;
                dt.Rows.Add(row);
            }

            return Robot.ExportOper.Export2Excel(dt, "分公司事件上报统计表", out statusCode, out errMsg, null);
        }

    }
}
