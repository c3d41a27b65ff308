/*
 * Gathers repair and inspection history for one GIS device, and map points inside a rectangle.
 * GetDeviceRepairHis validates its three arguments and then asks three helpers for groups:
 * temporary-repair events, leak-detection events enriched with feedback from two other tables, and
 * patrol feedback. The two event helpers find candidates by GIS layer and number or by a coarse
 * coordinate prefix, then keep only rows within a distance of 50 computed by CalculateDistance.
 * Patrol history finds its tables through GetPatrolTables and takes its description columns from
 * the PatrolFields map. GetDeviceRepairPoints filters the same event tables and the patrol task
 * points to an extent in SQL and returns them as flat LeakPoint records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.Lawer;
using CityWorkFlow.Module;
using CityServer.LogManager;

namespace CityServer.SOLDAFEN
{
    /// <summary>
    /// 维修历史记录
    /// </summary>
    public class DeviceHisOper
    {
        /// <summary>
        /// Status "0000" means success and "0004" means an empty argument; the first empty argument
        /// ends the call with an empty list. Groups are added in the order temporary, leak
        /// detection, patrol, and a group with no entries is left out, so a successful result can
        /// have an empty list.
        /// </summary>
        public static CityServer.Lawer.Results<DeviceRepairHis> GetDeviceRepairHis(string layerName, string gisKeyValue, string gisPos)
        {
            CityServer.Lawer.Results<DeviceRepairHis> result = new CityServer.Lawer.Results<DeviceRepairHis>();
            result.say.errMsg = "";
            result.say.statusCode = "0000";

            if (string.IsNullOrWhiteSpace(layerName))
            {
                result.say.errMsg = "设备图层名称不能为空";
                result.say.statusCode = "0004";
                return result;
            }
            if (string.IsNullOrWhiteSpace(gisKeyValue))
            {
                result.say.errMsg = "设备编号或GUID不能为空";
                result.say.statusCode = "0004";
                return result;
            }
            if (string.IsNullOrWhiteSpace(gisPos))
            {
                result.say.errMsg = "设备坐标位置不能为空";
                result.say.statusCode = "0004";
                return result;
            }

            DeviceRepairHis hisInfo = GetDeviceRepairHis1(layerName, gisKeyValue, gisPos);
            if (hisInfo != null && hisInfo.repairInfos.Count > 0)
            {
                result.getMe.Add(hisInfo);
            }
            DeviceRepairHis hisInfo2 = GetDeviceRepairHis2(layerName, gisKeyValue, gisPos);
            if (hisInfo2 != null && hisInfo2.repairInfos.Count > 0)
            {
                result.getMe.Add(hisInfo2);
            }
            DeviceRepairHis devicePatrolHis = GetDevicePatrolHis(layerName, gisKeyValue);
            if (devicePatrolHis != null && devicePatrolHis.repairInfos.Count > 0)
            {
                result.getMe.Add(devicePatrolHis);
            }

            return result;
        }

        /// <summary>
        /// Returns null when no feedback table is configured for the layer. Otherwise it returns a
        /// group labelled 巡检反馈 that may hold no entries. A table contributes only if PatrolFields
        /// lists non-blank columns for it and it has all four required columns.
        /// </summary>
        private static DeviceRepairHis GetDevicePatrolHis(string layerName, string gisKeyValue)
        {
            var patrolTables = GetPatrolTables(layerName);
            if (patrolTables.Count == 0)
                return null;
            DeviceRepairHis result = new DeviceRepairHis();
            result.eventType = "巡检反馈";
            string err = "";
            foreach (string strTable in patrolTables)
            { 
                if (!PatrolFields.ContainsKey(strTable))
                    continue;
                string fields = PatrolFields[strTable];
                if (string.IsNullOrWhiteSpace(fields))//表里没有反馈描述，无法记录
                    continue;
                if (!DataBaseHelper.ExistColumn(strTable, "GIS图层", out err))
                    continue;
                if (!DataBaseHelper.ExistColumn(strTable, "GIS编号", out err))
                    continue;
                if (!DataBaseHelper.ExistColumn(strTable, "拍照", out err))
                    continue;
                if (!DataBaseHelper.ExistColumn(strTable, "反馈坐标", out err))
                    continue;
                // Each configured column gets the alias prefix so it is read from the feedback
                // table rather than the joined ones, e.g. "备注,现场情况" becomes "T.备注,T.现场情况".
                string[] fieldArr = fields.Split(',');
                List<string> newFieldArr = new List<string>();
                foreach (string strField in fieldArr)
                {
                    newFieldArr.Add( "T."+ strField );
                }
                string strFields = string.Join(",", newFieldArr);

            // A feedback row is matched to a task point by feedback ID and GIS number. The task
            // supplies code and the user table supplies 名称, and rows come newest ID first.
            string strSql = @"select distinct T.ID,T.拍照,T.反馈坐标," + strFields + @"
                                ,T3.[名称],T1.[FeedbackTime] 
                                ,T2.code
                                from " + strTable + @" T join [CIV_PATROL_TASK_POINT] T1
                                on T.ID=T1.[FeedbackID] and T.GIS编号=T1.FieldValue
                                join [CIV_PATROL_TASK] T2 on T1.[TaskID]=T2.ID
                                join [FLOW_USERS] T3 on T1.FeedbackMan=T3.[用户ID]
                                where T.GIS图层='" + layerName.Replace("'", "''") + @"' and T.GIS编号='" + gisKeyValue.Replace("'", "''") + @"'
                                order by T.ID desc
                                ";
                var dt = DataBaseHelper.ExecuteDataTable(strSql);
                if (dt == null)
                    continue;
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    DeviceRepairInfo devInfo = new DeviceRepairInfo();
                    devInfo.eventCode = DBTool.ToString(row["code"]);
                    devInfo.reportor = DBTool.ToString(row["名称"]);
                    devInfo.reportTime = DBTool.ToString(row["FeedbackTime"]);
                    // Patrol feedback has one person and one time, so reporter and repairer fields
                    // both take the feedback person and time.
                    devInfo.repairor = DBTool.ToString(row["名称"]);
                    devInfo.repairTime = DBTool.ToString(row["FeedbackTime"]);
                    devInfo.sceneImgs = DBTool.ToString(row["拍照"]);
                    devInfo.scenePos = DBTool.ToString(row["反馈坐标"]);
                    List<string> descList = new List<string>();
                    // The description joins the configured columns in their listed order, skipping
                    // blanks and repeats. For example, 备注="正常" and 现场情况="正常" give just "正常".
                    foreach (string strField in fieldArr)
                    {
                        string desc = DBTool.ToString(row[strField]);
                        if (string.IsNullOrWhiteSpace(desc))
                            continue;
                        if (descList.Contains(desc))
                            continue;
                        descList.Add(desc);
                    }
                    devInfo.eventDes = string.Join(",", descList);
                    result.repairInfos.Add(devInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns distinct feedback table names configured for the layer, excluding rows flagged
        /// as deleted. A null layer is queried as an empty string, and a null query result gives an
        /// empty list.
        /// </summary>
        private static List<string> GetPatrolTables(string layerName)
        {
            List<string> result = new List<string>();
            string strSql = @"select [反馈表名] from [工单设备反馈配置表] 
                           where [GIS图层] = '" + (layerName ?? "").Replace("'", "''") + @"' 
                           and ([是否删除] is null or [是否删除] = 0)";
            var dt = DataBaseHelper.ExecuteDataTable(strSql);
            if (dt == null)
                return result;
            foreach (System.Data.DataRow row in dt.Rows)
            {
                string strTable = DBTool.ToString(row["反馈表名"]);
                if (result.Contains(strTable)) 
                    continue;
                result.Add(strTable);
            }
            return result;
        }

        /// <summary>
        /// Searches 绍兴临时事件表 for valid events of the listed types that belong to the device.
        /// Candidates come from an exact GIS layer and number match and from a coordinate prefix
        /// match. Only rows whose stored position lies within 50 of gisPos are kept, and eventType
        /// is set only when the query returns rows.
        /// </summary>
        public static DeviceRepairHis GetDeviceRepairHis1(string layerName, string gisKeyValue, string gisPos)
        {
            DeviceRepairHis result = new DeviceRepairHis();
            List<string> condList = new List<string>();
            string strTable = "绍兴临时事件表";
            string strSql = @"select * from " + strTable + @" 
                           where (是否删除 = 0 or 是否删除 is null)
                           and 事件状态<>'无效'
                           and 类型 in ('漏水', '阀门井盖破损', '隐患点', '阀门缺失', '水表箱破损', '井盖丢失', '管道抢修', '消防栓损坏', '阀门井盖无孔')";

            // Each supplied criterion adds one complete select; the selects are combined with
            // union below.
            if (!string.IsNullOrWhiteSpace(layerName) && !string.IsNullOrWhiteSpace(gisKeyValue))
            {
                condList.Add(strSql + " and [GIS编号]='" + gisKeyValue.Replace("'", "''") + "' and [GIS图层]='" + layerName.Replace("'", "''") + "'");
            }
            if (!string.IsNullOrWhiteSpace(gisPos))
            {
                // The prefix is the integer part minus its last two digits. For gisPos
                // "123456.78,234567.89", x2 is "1234" and y2 is "2345%", giving the pattern
                // '1234%,2345%'. With two or fewer digits, y gets no wildcard and must end the
                // stored string exactly. The distance check below narrows this coarse match.
                string[] pos = gisPos.Split(',');
                string x = pos[0].Split('.')[0];
                string y = pos[1].Split('.')[0];
                int xlen = x.Length;
                int ylen = y.Length;
                string x2 = xlen > 2 ? x.Substring(0, xlen - 2) : x;
                string y2 = ylen > 2 ? y.Substring(0, ylen - 2) + "%" : y;
                condList.Add(strSql + " and [坐标位置] like '" + x2.Replace("'", "''") + "%," + y2.Replace("'", "''") + "'");
            }

            // SQL UNION drops rows returned by both criteria, and the outer select orders the
            // combined rows by 上报时间, newest first.
            string strWhere = string.Join(" union ", condList);
            strWhere = "select * from (" + strWhere + @")T order by 上报时间 desc";

            var dt = DataBaseHelper.ExecuteDataTable(strWhere);
            if (dt == null || dt.Rows.Count <= 0)
                return result;
            string[] devPos = gisPos.Split(',');
            result.eventType = "临时维修";
            foreach (System.Data.DataRow row in dt.Rows)
            {
                DeviceRepairInfo devInfo = new DeviceRepairInfo();
                devInfo.eventCode = DBTool.ToString(row["事件编号"]);
                devInfo.reportor = DBTool.ToString(row["上报人名称"]);
                devInfo.reportTime = DBTool.ToString(row["上报时间"]);
                // This table has no separate repair data, so repairer and repair time repeat the
                // reporter and report time.
                devInfo.repairor = DBTool.ToString(row["上报人名称"]);
                devInfo.repairTime = DBTool.ToString(row["上报时间"]);
                devInfo.sceneImgs = DBTool.ToString(row["现场图片"]);
                devInfo.scenePos = DBTool.ToString(row["坐标位置"]);
                devInfo.eventDes = DBTool.ToString(row["地址"]) + "," + DBTool.ToString(row["类型"]) + "," + DBTool.ToString(row["事件描述"]);

                // A stored position without a comma is skipped. Unparseable numbers
                // give a distance of 0 and so are always kept.
                string[] pos = devInfo.scenePos.Split(',');
                if (pos.Length < 2)
                    continue;
                // For a stored "123450,234560" against device "123456.78,234567.89": dx=6.78 and
                // dy=7.89, giving sqrt(45.97+62.25)≈10.40, which is within 50, so the row is kept.
                double Distance_tmp_dev = CalculateDistance(pos[0], pos[1], devPos[0], devPos[1]);
                if (Distance_tmp_dev > 50)
                    continue;

                result.repairInfos.Add(devInfo);
            }
            return result;
        }

        /// <summary>
        /// Works like GetDeviceRepairHis1 on 绍兴检漏事件表, without a type filter, and labels the group
        /// 检漏维修. It then fills repairer, repair time and extra images from two feedback tables
        /// linked through 工单流程状态表.
        /// </summary>
        public static DeviceRepairHis GetDeviceRepairHis2(string layerName, string gisKeyValue, string gisPos)
        {
            DeviceRepairHis result = new DeviceRepairHis();
            List<string> condList = new List<string>();
            string strTable = "绍兴检漏事件表";
            string strSql = @"select * from [" + strTable + @"] 
                           where (是否删除 = 0 or 是否删除 is null)
                           and 事件状态<>'无效'";
            if (!string.IsNullOrWhiteSpace(layerName) && !string.IsNullOrWhiteSpace(gisKeyValue))
            {
                condList.Add(strSql + " and [GIS编号]='" + gisKeyValue.Replace("'", "''") + "' and [GIS图层]='" + layerName.Replace("'", "''") + "' ");
            }
            if (!string.IsNullOrWhiteSpace(gisPos))
            {
                string[] pos = gisPos.Split(',');
                string x = pos[0].Split('.')[0];
                string y = pos[1].Split('.')[0];
                int xlen = x.Length;
                int ylen = y.Length;
                string x2 = xlen > 2 ? x.Substring(0, xlen - 2) : x;
                string y2 = ylen > 2 ? y.Substring(0, ylen - 2) + "%" : y;
                condList.Add(strSql + " and [坐标位置] like '" + x2.Replace("'", "''") + "%," + y2.Replace("'", "''") + "'");
            }

            string strWhere = string.Join(" union ", condList);
            strWhere = "select * from (" + strWhere + @")T order by 上报时间 desc";

            var dt = DataBaseHelper.ExecuteDataTable(strWhere);
            if (dt == null || dt.Rows.Count <= 0)
                return result;

            // Collects the quoted, escaped codes of the kept rows only, for use in the IN lists of
            // the feedback query.
            List<string> eventCodes = new List<string>();
            string[] devPos = gisPos.Split(',');
            result.eventType = "检漏维修";
            foreach (System.Data.DataRow row in dt.Rows)
            {
                // repairor and repairTime are left unset here; they are filled from the feedback
                // rows below.
                DeviceRepairInfo devInfo = new DeviceRepairInfo();
                devInfo.eventCode = DBTool.ToString(row["事件编号"]);
                devInfo.reportor = DBTool.ToString(row["上报人名称"]);
                devInfo.reportTime = DBTool.ToString(row["上报时间"]);
                devInfo.sceneImgs = DBTool.ToString(row["现场图片"]);
                devInfo.scenePos = DBTool.ToString(row["坐标位置"]);
                devInfo.eventDes = DBTool.ToString(row["管线位置"]) + "," + DBTool.ToString(row["漏点地面"]) + "," + DBTool.ToString(row["材质"]) + "," + DBTool.ToString(row["漏点管径"]) + "," + DBTool.ToString(row["漏点大小"]) + "," + DBTool.ToString(row["漏点类型"]) + "," + DBTool.ToString(row["初判级别"]);

                string[] pos = devInfo.scenePos.Split(',');
                if (pos.Length < 2)
                    continue;
                double Distance_tmp_dev = CalculateDistance(pos[0], pos[1], devPos[0], devPos[1]);
                if (Distance_tmp_dev > 50)
                    continue;
                eventCodes.Add("'" + devInfo.eventCode.Replace("'", "''") + "'");
                result.repairInfos.Add(devInfo);
            }

            if (eventCodes.Count > 0)
            {
                // Both feedback sources are reduced to the same columns (事件编号, repairor,
                // sceneImgs, repairTime) so they can be combined with union. The outer order puts
                // the newest repairTime first.
                string tbl1 = "select T1.事件编号, 到位人 repairor ,拍照 sceneImgs,到位时间 repairTime from 检漏到位反馈表 T ";
                tbl1 += @" join [工单流程状态表] T1 on T.工单编号=T1.工单编号";
                tbl1 += @" where T1.事件编号 in (" + string.Join(",", eventCodes) + ")";

                string tbl2 = "select T1.事件编号, Reporter repairor ,Picture sceneImgs,ReportTime repairTime  ";
                tbl2 += @"from SX_REPAIR_FBINFO T ";
                tbl2 += @" join [工单流程状态表] T1 on T.工单编号=T1.工单编号";
                tbl2 += @" where T1.事件编号 in (" + string.Join(",", eventCodes) + ")";

                strSql = "select * from (" + tbl1 + " union " + tbl2 + @")T 
                order by repairTime desc";
                var dt2 = DataBaseHelper.ExecuteDataTable(strSql);

                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    foreach (DeviceRepairInfo devInfo in result.repairInfos)
                    {
                        string eventCode = devInfo.eventCode;
                        // DataTable.Select needs the same quote doubling as SQL, because the code
                        // is embedded in a filter expression.
                        System.Data.DataRow[] evRows = dt2.Select("事件编号='" + (eventCode ?? "").Replace("'", "''") + "'");
                        if (evRows == null || evRows.Length == 0)
                            continue;
                        foreach (System.Data.DataRow row in evRows)
                        {
                            // Only blank fields are filled, so with newest-first ordering the
                            // first feedback row that has a value supplies the repairer and time.
                            if (string.IsNullOrWhiteSpace(devInfo.repairor))
                                devInfo.repairor = DBTool.ToString(row["repairor"]);
                            if (string.IsNullOrWhiteSpace(devInfo.repairTime))
                                devInfo.repairTime = DBTool.ToString(row["repairTime"]);
                            // Images from every feedback row are appended. Trim removes the
                            // leading comma when the event had no image of its own, e.g. ""
                            // becomes ",a.jpg" and then "a.jpg".
                            string sceneImg = DBTool.ToString(row["sceneImgs"]);
                            if (!string.IsNullOrWhiteSpace(sceneImg))
                                devInfo.sceneImgs += "," + sceneImg;
                            devInfo.sceneImgs = devInfo.sceneImgs.Trim(',');
                        }
                    }
                }
            }
            return result;
        }

        public static double CalculateDistance(string preX,string preY ,string nextX,string nextY)
        {
            try
            {
                double lat1 = Convert.ToDouble(preX);
                double lng1 = Convert.ToDouble(preY);
                double lat2 = Convert.ToDouble(nextX);
                double lng2 = Convert.ToDouble(nextY);

                double d = (lat2 - lat1) * (lat2 - lat1) + (lng2 - lng1) * (lng2 - lng1);
                d = Math.Sqrt(d);
                return d;
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// extent is read as "xmin,ymin,xmax,ymax". Points from the temporary-repair table, the
        /// leak-detection table and patrol task points are appended in that order, each typed by
        /// its group label.
        /// </summary>
        public static CityServer.Lawer.Results<LeakPoint> GetDeviceRepairPoints(string extent)
        {
            CityServer.Lawer.Results<LeakPoint> result = new CityServer.Lawer.Results<LeakPoint>();
            result.say.errMsg = "";
            result.say.statusCode = "0000";
            if (string.IsNullOrWhiteSpace(extent))
            {
                result.say.errMsg = "extent不能为空";
                result.say.statusCode = "0004";
                return result;
            }
            // For "100,200,300,400", dxmin=100, dymin=200, dxmax=300 and dymax=400. Fewer than
            // four parts or non-numeric parts make this throw before any query runs.
            string[] extArr = extent.Split(',');
            double dxmin = Convert.ToDouble(extArr[0]);
            double dymin = Convert.ToDouble(extArr[1]);
            double dxmax = Convert.ToDouble(extArr[2]);
            double dymax = Convert.ToDouble(extArr[3]);

            string strSql = @"select * from " + "绍兴临时事件表" + @" 
                           where (是否删除 = 0 or 是否删除 is null)
                           and 事件状态<>'无效'
                           and 类型 in ('漏水', '阀门井盖破损', '隐患点', '阀门缺失', '水表箱破损', '井盖丢失', '管道抢修', '消防栓损坏', '阀门井盖无孔')
                           and 坐标位置 is not null and 坐标位置 <> ''";
            // 坐标位置 is split at its first comma. For "123.5,456.7" the comma is at 6, so
            // substring(…,0,6) gives "123.5" and substring(…,7,5) gives "456.7". A part that
            // isnumeric rejects is treated as 0, so it passes only when 0 lies inside the range.
            strSql = string.Format(@"select * from ({0})T Where 
                           case isnumeric(substring(坐标位置,0,charindex(',', 坐标位置))) when 1 then cast( substring(坐标位置,0,charindex(',', 坐标位置)) as decimal(20,9)) else 0 end >= {1}
                            and case isnumeric(substring(坐标位置,0,charindex(',', 坐标位置))) when 1 then cast( substring(坐标位置,0,charindex(',', 坐标位置)) as decimal(20,9)) else 0 end <= {2}
                            and case isnumeric(substring(坐标位置, charindex(',',坐标位置) + 1 ,len(坐标位置) - charindex(',', 坐标位置))) when 1 then cast( substring(坐标位置, charindex(',',坐标位置) + 1 ,len(坐标位置) - charindex(',', 坐标位置)) as decimal(20,9)) else 0 end >= {3}
                            and case isnumeric(substring(坐标位置, charindex(',',坐标位置) + 1 ,len(坐标位置) - charindex(',', 坐标位置))) when 1 then cast( substring(坐标位置, charindex(',',坐标位置) + 1 ,len(坐标位置) - charindex(',', 坐标位置)) as decimal(20,9)) else 0 end <= {4}"
           ,strSql, dxmin, dxmax, dymin, dymax);

            var dt = DataBaseHelper.ExecuteDataTable(strSql);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    result.getMe.Add(new LeakPoint()
                    {
                        type = "临时维修",
                        point = DBTool.ToString(row["坐标位置"]),
                        eventCode = DBTool.ToString(row["事件编号"]),
                        reportor = DBTool.ToString(row["上报人名称"]),
                        reportTime = DBTool.ToString(row["上报时间"]),
                        sceneImgs = DBTool.ToString(row["现场图片"]),
                        eventDes = DBTool.ToString(row["地址"]) + "," + DBTool.ToString(row["类型"]) + "," + DBTool.ToString(row["事件描述"])
                    });
                }
            }

            // Same bounding filter for the leak-detection table, with no type restriction and its
            // own description columns.
            strSql = @"select * from [绍兴检漏事件表] 
                           where (是否删除 = 0 or 是否删除 is null)
                           and 事件状态<>'无效'
                           and 坐标位置 is not null and 坐标位置 <> ''";
            strSql = string.Format(@"select * from ({0})T Where 
                            case isnumeric(substring(坐标位置,0,charindex(',', 坐标位置))) when 1 then cast( substring(坐标位置,0,charindex(',', 坐标位置)) as decimal(20,9)) else 0 end >= {1}
                            and case isnumeric(substring(坐标位置,0,charindex(',', 坐标位置))) when 1 then cast( substring(坐标位置,0,charindex(',', 坐标位置)) as decimal(20,9)) else 0 end <= {2}
                            and case isnumeric(substring(坐标位置, charindex(',',坐标位置) + 1 ,len(坐标位置) - charindex(',', 坐标位置))) when 1 then cast( substring(坐标位置, charindex(',',坐标位置) + 1 ,len(坐标位置) - charindex(',', 坐标位置)) as decimal(20,9)) else 0 end >= {3}
                            and case isnumeric(substring(坐标位置, charindex(',',坐标位置) + 1 ,len(坐标位置) - charindex(',', 坐标位置))) when 1 then cast( substring(坐标位置, charindex(',',坐标位置) + 1 ,len(坐标位置) - charindex(',', 坐标位置)) as decimal(20,9)) else 0 end <= {4}"
                , strSql, dxmin, dxmax, dymin, dymax);
            dt = DataBaseHelper.ExecuteDataTable(strSql);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    result.getMe.Add(new LeakPoint()
                    {
                        type = "检漏维修",
                        point = DBTool.ToString(row["坐标位置"]),
                        eventCode = DBTool.ToString(row["事件编号"]),
                        reportor = DBTool.ToString(row["上报人名称"]),
                        reportTime = DBTool.ToString(row["上报时间"]),
                        sceneImgs = DBTool.ToString(row["现场图片"]),
                        eventDes = DBTool.ToString(row["管线位置"]) + "," + DBTool.ToString(row["漏点地面"]) + "," + DBTool.ToString(row["材质"]) + "," + DBTool.ToString(row["漏点管径"]) + "," + DBTool.ToString(row["漏点大小"]) + "," + DBTool.ToString(row["漏点类型"]) + "," + DBTool.ToString(row["初判级别"]),
                    });
                }
            }
            // Only task points that have feedback (feedbackID > 0) are returned, filtered on
            // Position the same way. eventCode holds TaskID, and reportor and reportTime take the
            // arrival person and time.
            strSql = string.Format(@"select * from [CIV_PATROL_TASK_POINT] 
                    where feedbackID> 0
                    and case isnumeric(substring(Position,0,charindex(',', Position))) when 1 then cast( substring(Position,0,charindex(',', Position)) as decimal(20,9)) else 0 end >= {0}
                    and case isnumeric(substring(Position,0,charindex(',', Position))) when 1 then cast( substring(Position,0,charindex(',', Position)) as decimal(20,9)) else 0 end <= {1}
                    and case isnumeric(substring(Position, charindex(',',Position) + 1 ,len(Position) - charindex(',', Position))) when 1 then cast( substring(Position, charindex(',',Position) + 1 ,len(Position) - charindex(',', Position)) as decimal(20,9)) else 0 end >= {2}
                    and case isnumeric(substring(Position, charindex(',',Position) + 1 ,len(Position) - charindex(',', Position))) when 1 then cast( substring(Position, charindex(',',Position) + 1 ,len(Position) - charindex(',', Position)) as decimal(20,9)) else 0 end <= {3}"
                    , dxmin, dxmax, dymin, dymax);
            dt = DataBaseHelper.ExecuteDataTable(strSql);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    result.getMe.Add(new LeakPoint()
                    {
                        type = "巡检反馈",
                        point = DBTool.ToString(row["Position"]),
                        eventCode = DBTool.ToString(row["TaskID"]),
                        reportor = DBTool.ToString(row["ArriveMan"]),
                        reportTime = DBTool.ToString(row["ArriveTime"]),
                        eventDes = DBTool.ToString(row["Remark"]),
                    });
                }
            }
            return result;
        }

        //历史设备维修记录巡检反馈表查询范围-反馈表字段 
        static Dictionary<string, string> PatrolFields = new Dictionary<string, string>() {
            {"巡检消防栓记录表","备注,现场情况"},
            {"巡检关键点记录表","备注"},
            {"巡检管标巡检记录表","备注"},
            {"巡检阀门巡检记录表","备注,备注2,现场情况"},
            {"巡检用户阀门记录表","备注,现场情况"},
            {"巡检主控阀门巡检记录表","备注,现场情况"},
            {"巡检留口阀门巡检记录表","备注,现场情况"},
            {"巡检排泥阀巡检记录表","备注,现场情况"},
            {"巡检桥管巡检记录表","备注,其他,现场情况"},
            {"巡检排气阀巡检记录表","备注,现场情况"},
            {"巡检止回阀巡检记录表","备注,现场情况"},
            {"巡检桥管巡检新记录表","现场情况"},
            {"巡检消防栓新记录表","备注,其他,现场情况"},
            {"排水地埋泵站巡检记录表","备注,备用设备运行说明"},
            {"排水生产泵站巡检记录表","备注,配电系统不正常情况说明,中控系统不正常情况说明,其他不正常情况说明,不正常情况说明,运行情况分析,维养情况,备用设备运行说明"},
        };
    }

    /// <summary>
    /// Flat record returned by GetDeviceRepairPoints. type holds the group label, point is the
    /// stored "x,y" string as read, and sceneImgs stays unset for patrol points.
    /// </summary>
    public class LeakPoint
    { 
        public string type ; 
        public string point ;
        public string eventCode ;
        public string eventDes ;
        public string reportor ; 
        public string reportTime ; 
        public string sceneImgs ;

        public LeakPoint()
        {
        }
    }

}
