/*
 * Builds a device's maintenance history by merging rows from two event tables. GetDeviceRepair
 * validates the layer name and GIS number, then calls GetDeviceRepairHis1 for fault-report events
 * and GetDeviceRepairHis2 for third-party construction events. Each helper maps its rows onto
 * DeviceRepairInfo, tags them with a fixed eventType label, and returns them newest first. The
 * caller appends the two lists in that fixed order. Single quotes in filter values are doubled by
 * EscapeSql before being concatenated into the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.Lawer;
using System.Data;

namespace CityServer.MELREDEX
{
    /// <summary>
    /// 设备维修相关查询
    /// </summary>
    public class DeviceRepairOper
    {
        /// <summary>
        /// 获取设备的维修状态
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="gisNumber"></param>
        /// <returns></returns>
        public static Results<DeviceRepairInfo> GetDeviceRepair(string layerName, string gisNumber)
        {
            // The result starts as success ("0000") with an empty message. Only the two validation
            // branches below change it, setting "0004" and returning before any database query
            // runs.
            Results<DeviceRepairInfo> result = new Results<DeviceRepairInfo>();
            result.say.errMsg = "";
            result.say.statusCode = "0000";
            if (string.IsNullOrWhiteSpace(layerName))
            {
                result.say.errMsg = "设备图层名称不能为空";
                result.say.statusCode = "0004";
                return result;
            }
            if (string.IsNullOrWhiteSpace(gisNumber))
            {
                result.say.errMsg = "设备编号不能为空";
                result.say.statusCode = "0004";
                return result;
            }

            //事件故障上报表
            List<DeviceRepairInfo> historyList1 = GetDeviceRepairHis1(layerName, gisNumber);
            // Both helpers always return a list, empty when nothing matches, so this check only
            // skips an AddRange that would add nothing.
            if (historyList1 != null && historyList1.Count > 0)
                result.getMe.AddRange(historyList1);

            //第三方施工事件表
            List<DeviceRepairInfo> historyList2 = GetDeviceRepairHis2(layerName, gisNumber);
            // Appending after the first list means all fault-report entries come before all
            // construction entries. Each group is sorted newest first on its own, so the combined
            // list is not sorted by report time as a whole.
            if (historyList2 != null && historyList2.Count > 0)
                result.getMe.AddRange(historyList2);

            return result;
        }


        /// <summary>
        /// 事件故障上报表-维修记录
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="gisNumber"></param>
        /// <returns></returns>
        public static List<DeviceRepairInfo> GetDeviceRepairHis1(string layerName, string gisNumber)
        {
            List<DeviceRepairInfo> result = new List<DeviceRepairInfo>();

            // Rows with 是否删除 equal to 0 or NULL count as not deleted, and rows whose 事件状态 is '无效'
            // are dropped.
            string sql = @"select * from 事件故障上报表
                           where (是否删除 = 0 or 是否删除 is null)
                           and 事件状态<>'无效'";
            // The GIS filter is added only when both values are non-blank. If either is blank, the
            // query returns every non-deleted, valid row in the table. GetDeviceRepair never hits
            // that case because it rejects blank input first.
            if (!string.IsNullOrWhiteSpace(layerName) && !string.IsNullOrWhiteSpace(gisNumber))
            {
                sql +=    " and GIS图层 = '" + EscapeSql(layerName) + "' and GIS编号 = '" + EscapeSql(gisNumber) + "'";
            }
           // The filtered query is wrapped as derived table T, and the ordering by 上报时间 descending
           // is applied to that outer select.
           sql = "select * from (" + sql + ")T order by 上报时间 desc";

           DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow ddr in dt.Rows)
                {
                    DeviceRepairInfo info = new DeviceRepairInfo();
                    // This fixed label is the only field that tells a fault-report entry apart
                    // from a construction entry once the two lists are merged.
                    info.eventType = "事件上报";
                    info.eventCode = DBTool.ToString(ddr["事件编号"]);
                    info.reportor = DBTool.ToString(ddr["上报人名称"]);
                    info.reportTime = DBTool.ToString(ddr["上报时间"]);
                    info.sceneImgs = DBTool.ToString(ddr["现场图片"]);
                    info.sceneRecording = DBTool.ToString(ddr["现场录音"]);
                    info.scenePos = DBTool.ToString(ddr["坐标位置"]);
                    // The event address and the description are joined with ";". For example,
                    // address "X" and description "Y" give "X;Y".
                    info.eventDes = DBTool.ToString(ddr["事发地址"]) + ";" + DBTool.ToString(ddr["事件描述"]);
                    result.Add(info);
                }
            }

            return result;
        }

        /// <summary>
        ///  第三方施工事件表-施工记录
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="gisNumber"></param>
        /// <returns></returns>
        public static List<DeviceRepairInfo> GetDeviceRepairHis2(string layerName, string gisNumber)
        {
            List<DeviceRepairInfo> result = new List<DeviceRepairInfo>();

            string sql = @"select * from 第三方施工事件表
                           where (是否删除 = 0 or 是否删除 is null)
                           and 事件状态<>'无效'";
            if (!string.IsNullOrWhiteSpace(layerName) && !string.IsNullOrWhiteSpace(gisNumber))
            {
                sql += " and GIS图层 = '" + EscapeSql(layerName) + "' and GIS编号 = '" + EscapeSql(gisNumber) + "'";
            }
            sql = "select * from (" + sql + ")T order by 上报时间 desc";

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow ddr in dt.Rows)
                {
                    DeviceRepairInfo info = new DeviceRepairInfo();
                    info.eventType = "第三方施工记录";
                    info.eventCode = DBTool.ToString(ddr["事件编号"]);
                    info.reportor = DBTool.ToString(ddr["上报人名称"]);
                    info.reportTime = DBTool.ToString(ddr["上报时间"]);
                    // The photo column here is 现场照片, whereas GetDeviceRepairHis1 reads 现场图片; both
                    // end up in sceneImgs.
                    info.sceneImgs = DBTool.ToString(ddr["现场照片"]);
                    info.sceneRecording = DBTool.ToString(ddr["现场录音"]);
                    info.scenePos = DBTool.ToString(ddr["坐标位置"]);
                    // Three columns are joined with ";" in the order site name, site location,
                    // remark. For example, "A", "B" and "" give "A;B;".
                    info.eventDes = DBTool.ToString(ddr["施工点名称"]) + ";" + DBTool.ToString(ddr["施工地点"]) + ";" + DBTool.ToString(ddr["备注"]);
                    result.Add(info);
                }
            }

            return result;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Each single quote is doubled, so a'b becomes a''b and stays inside a quoted SQL
            // literal. A null input returns null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
