/*
 * Builds per-station statistics from this enterprise's database, each report offered as a model
 * list or as a workbook export. Every report takes the same path: EnterpriseRange parses the
 * bounds, EnterpriseStations lists the stations, a private table method assembles named count
 * subqueries, and CountByStation runs them once per station and stacks the one-row results. The
 * list method maps that table through Count, and the export method hands it to ExportRows. Status
 * travels in the out parameters: 0000 success, 1001 bad argument, 1002 unknown station, 1003
 * unconfigured business, 1004 failed query; each later step runs only while the code is still
 * 0000.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using DbPara = Robot.DbPara;
using DBTool = CityServer.Lawer.DBTool;
using TelnoDex.Model.EventManage;
using TelnoDex.Model.WorkFlow.FlowMark;

namespace TelnoDex
{
    /// <summary>
    /// The enterprise's own reports (企业版统计报表): GroupCompanyOper's statistics counted in this
    /// enterprise's database, one row per station (the type-2 groups named 站点_..., or the one asked)
    /// by the station that handles an event (处理站点) or that a device belongs to (所属站点).
    /// </summary>
    public class EnterpriseCompanyOper
    {
        /// <summary>
        /// The range asked (empty bounds count everything, as the group's reports do); false with
        /// 1001 when a bound is not a date.
        /// </summary>
        static bool EnterpriseRange(string dateFrom, string dateTo, out DateTime from, out DateTime to, out string statusCode, out string errMsg)
        {
            // Success is the default; only the parse failure below changes the code, and on
            // success errMsg stays empty.
            statusCode = "0000";
            errMsg = "";
            // An out value must be set before the condition, because the condition skips the
            // dateTo parse when dateTo is blank; this fixed far-future value then serves as the
            // open upper bound.
            to = new DateTime(2200, 1, 1);
            // A blank dateFrom is replaced by a fixed far-past text before parsing, so it always
            // parses, and a blank dateTo parses nothing and keeps the bound set above, so blank
            // bounds count everything; a text such as 'abc' for either bound fails with 1001, and
            // callers then return null without using the bounds.
            if (!DateTime.TryParse(string.IsNullOrWhiteSpace(dateFrom) ? "1900-01-01" : dateFrom, out from)
                || !(string.IsNullOrWhiteSpace(dateTo) || DateTime.TryParse(dateTo, out to)))
            {
                statusCode = "1001";
                errMsg = "EX1001:时间参数错误";
                return false;
            }
            return true;
        }

        /// <summary>The stations reported: all of them, or the one asked; none with 1002 when it is not a station.</summary>
        static List<string> EnterpriseStations(string station, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            // Stations are type-2 groups whose name starts with 站点_; the brackets make the
            // underscore literal, since a bare _ in LIKE matches any single character.
            string query = "select 名称 from FLOW_GROUPS where 类型 = 2 and 名称 like '站点[_]%'";
            List<DbParam> paras = new List<DbParam>();
            if (!string.IsNullOrWhiteSpace(station))
            {
                // The asked name is bound as a parameter and must also carry the prefix above, so
                // a group with any other name yields no row.
                query += " and 名称 = @Station";
                paras.Add(DbParam.New("Station", station));
            }
            // Rows come back in 机构ID order, which fixes the row order of every report built from
            // this list.
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(query + " order by 机构ID", out errMsg, paras);
            // A failed query returns a null table and becomes an empty list, so callers always
            // receive a list.
            List<string> stations = table == null ? new List<string>() : table.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["名称"])).ToList();
            // Three outcomes: a failed query gives 1004 with the helper's message, and an asked
            // station with no match gives 1002. With no stations found and none asked, the code
            // stays 0000 and the list is empty, so the reports then have no rows.
            if (table == null || (stations.Count == 0 && !string.IsNullOrWhiteSpace(station)))
            {
                statusCode = table == null ? "1004" : "1002";
                errMsg = table == null ? "EX1004:" + errMsg : "EX1002:没有名为" + station + "的站点";
            }
            return stations;
        }

        /// <summary>One row of counts (the named subqueries) for each station, the station in 站点.</summary>
        static DataTable CountByStation(List<string> stations, string counts, DateTime from, DateTime to, out string errMsg, params DbParam[] more)
        {
            errMsg = "";
            DataTable result = null;
            // The whole count query runs once per station, so a report on n stations makes n round
            // trips, each returning a single row.
            foreach (string station in stations)
            {
                // @Station, @DateFrom and @DateTo are the only names the count texts use; the
                // station is also selected back as the 站点 column.
                List<DbParam> paras = new List<DbParam> { DbParam.New("Station", station), DbParam.New("DateFrom", from), DbParam.New("DateTo", to) };
                paras.AddRange(more);
                DataTable row = DatabaseHelper.Instance.ExecuteDataTable("select @Station 站点, " + counts, out errMsg, paras);
                // One failed station discards the rows gathered so far: the caller gets null, with
                // errMsg from the failed call, and reports 1004.
                if (row == null)
                {
                    return null;
                }
                if (result == null)
                {
                    // The first row's table supplies the columns and later rows are imported into
                    // it; this works because every station runs the same counts text and so yields
                    // the same columns.
                    result = row;
                }
                else
                {
                    result.ImportRow(row.Rows[0]);
                }
            }
            // With no stations the result is a table with no columns and no rows, which the list
            // methods map to an empty list.
            return result ?? new DataTable();
        }

        /// <summary>The counts of an event table's events handled by the station (open before, new, done, open after).</summary>
        static string EventCounts(string table, string before, string added, string done, string after)
        {
            // This is the shared head of the four subqueries: the station's events, leaving out
            // those marked 无效. An event counts as finished when 事件状态 is 已处理, with 更新时间 taken as
            // its finishing time.
            string events = "(select count(*) from " + table + " where 处理站点 = @Station and 事件状态 != '无效' and ";
            // before counts events reported before the start and still open at it. added counts
            // those reported between the bounds, both included. done counts those finished between
            // the bounds. after counts those reported before the end and still open at it. For
            // example, an event reported before the start and finished inside the range counts in
            // before and done but not in after.
            return events + "上报时间 < @DateFrom and (事件状态 != '已处理' or 更新时间 > @DateFrom)) " + before + ", "
                + events + "上报时间 >= @DateFrom and 上报时间 <= @DateTo) " + added + ", "
                + events + "事件状态 = '已处理' and 更新时间 >= @DateFrom and 更新时间 <= @DateTo) " + done + ", "
                + events + "上报时间 < @DateTo and (事件状态 != '已处理' or 更新时间 > @DateTo)) " + after;
        }

        static int Count(DataRow row, string column)
        {
            // A NULL count reads as 0; any other value goes through Convert.ToInt32, so a value
            // that is not a number throws.
            return row[column] == DBNull.Value ? 0 : Convert.ToInt32(row[column]);
        }

        /// <summary>The report's rows into a workbook: a one-element list with its path.</summary>
        static List<string> ExportRows(DataTable table, string title, string statusCode, string errMsg, out string exportCode, out string exportMsg)
        {
            // The incoming code and message pass through unchanged when nothing is exported.
            exportCode = statusCode;
            exportMsg = errMsg;
            // On any earlier failure the result is an empty list rather than null, and the
            // failure's code is kept.
            if (table == null || statusCode != "0000")
            {
                return new List<string>();
            }
            // Export2Excel sets the code and message of a report that gets exported, and its
            // return value becomes the list's only element.
            return new List<string> { CitySupport.ExportOper.Export2Excel(table, title, out exportCode, out exportMsg) };
        }

        #region 设备养护
        /// <summary>
        /// The maintenance tasks of a business (its task and ledger tables from 设备养护配置表) whose span
        /// overlaps the range, of devices that exist, by the device's station.
        /// </summary>
        DataTable EquipmentsMaintenanceTable(string dateFrom, string dateTo, string equipmentType, out string statusCode, out string message)
        {
            DateTime from, to;
            if (!EnterpriseRange(dateFrom, dateTo, out from, out to, out statusCode, out message))
            {
                return null;
            }
            // The business name selects the row of 设备养护配置表 that names its task and ledger tables;
            // a null name looks up the empty name.
            DataTable config = DatabaseHelper.Instance.ExecuteDataTable("select 设备任务表, 设备台账表 from 设备养护配置表 where 业务名称 = @BizName", out message, DbParam.New("BizName", equipmentType ?? ""));
            // A failed lookup is also reported as 1003, the same as a business with no row, and
            // the helper's message is replaced.
            if (config == null || config.Rows.Count == 0)
            {
                statusCode = "1003";
                message = "EX1003:未配置养护业务" + equipmentType;
                return null;
            }
            // The configured names go into the SQL as bracketed identifiers, with any ] doubled so
            // that each name stays a single identifier.
            string tasks = "[" + DBTool.ToString(config.Rows[0]["设备任务表"]).Replace("]", "]]") + "]";
            string devices = "[" + DBTool.ToString(config.Rows[0]["设备台账表"]).Replace("]", "]]") + "]";
            // All stations are counted here, since this report takes no station argument.
            List<string> stations = EnterpriseStations("", out statusCode, out message);
            // Counts tasks with 是否存在 = 1, joined to the ledger by 计划ID, whose device belongs to
            // the station and whose span overlaps the range: started before the end and ending at
            // or after the start. A task running from before the range into it counts; one ending
            // before the start does not.
            string count = "(select count(*) from " + tasks + " t join " + devices + " d on t.计划ID = d.ID where d.所属站点 = @Station and t.是否存在 = 1 and t.开始时间 < @DateTo and t.结束时间 >= @DateFrom";
            // Done means 是否完成 is '1', and undone covers every other value and NULL, so 任务总数 = 已完成
            // + 未完成 in every row. If the station lookup failed, the table stays null and keeps
            // that code.
            DataTable table = statusCode != "0000" ? null : CountByStation(stations, count + ") 任务总数, " + count + " and t.是否完成 = '1') 已完成, " + count + " and (t.是否完成 <> '1' or t.是否完成 is null)) 未完成", from, to, out message);
            // A code still at 0000 with no table means a count query failed.
            if (table == null && statusCode == "0000")
            {
                statusCode = "1004";
                message = "EX1004:" + message;
            }
            return table;
        }

        public List<EquipmentsMaintenanceModel> EquipmentsMaintenance(string dateFrom, string dateTo, string equipmentType, out string statusCode, out string message)
        {
            // Returns null on any failure, with the reason in statusCode and message;
            // equipmentType is copied into every row.
            DataTable table = EquipmentsMaintenanceTable(dateFrom, dateTo, equipmentType, out statusCode, out message);
            if (table == null)
            {
                return null;
            }
            // A worked 完成率: 1 done of 8 gives 0.125 after rounding to four places, and times 100
            // that is 12.5, shown as "12.5%".
            return table.Rows.Cast<DataRow>().Select(row => new EquipmentsMaintenanceModel
            {
                站点 = DBTool.ToString(row["站点"]),
                设备类型 = equipmentType,
                任务总数 = Count(row, "任务总数"),
                已完成 = Count(row, "已完成"),
                未完成 = Count(row, "未完成"),
                // As the group's report: the completed share in percent, "0%" with no task.
                完成率 = Count(row, "任务总数") > 0 ? (Math.Round(Convert.ToDouble(Count(row, "已完成")) / Count(row, "任务总数"), 4) * 100).ToString() + '%' : "0%"
            }).ToList();
        }

        public List<string> ExportEquipmentsMaintenance(string dateFrom, string dateTo, string equipmentType, out string statusCode, out string message)
        {
            // The export carries the three counts plus 完成率 as text, computed as in
            // EquipmentsMaintenance; a null table goes straight to ExportRows, which returns an
            // empty list.
            DataTable table = EquipmentsMaintenanceTable(dateFrom, dateTo, equipmentType, out statusCode, out message);
            if (table != null)
            {
                table.Columns.Add("完成率");
                foreach (DataRow row in table.Rows)
                {
                    row["完成率"] = Count(row, "任务总数") > 0 ? (Math.Round(Convert.ToDouble(Count(row, "已完成")) / Count(row, "任务总数"), 4) * 100).ToString() + '%' : "0%";
                }
            }
            // statusCode and message are passed in by value and come back through the same
            // variables as out parameters; ExportRows copies the incoming pair first, so a failure
            // code survives when nothing is exported.
            return ExportRows(table, "企业级设备养护", statusCode, message, out statusCode, out message);
        }
        #endregion

        #region 隐患事件统计
        /// <summary>The hazards of each station (事件隐患上报表), with those open more than 15 days.</summary>
        DataTable HiddenDangerTable(string dateFrom, string dateTo, out string statusCode, out string message)
        {
            DateTime from, to;
            if (!EnterpriseRange(dateFrom, dateTo, out from, out to, out statusCode, out message))
            {
                return null;
            }
            // Every station is counted, whoever asks.
            List<string> stations = EnterpriseStations("", out statusCode, out message);
            // The first four columns come from EventCounts. 超期未处理 counts events still open
            // (neither 无效 nor 已处理), reported by the end, with more than 15 day boundaries between
            // the report and the server's current date. That column therefore depends on the day
            // the report runs, not only on the range: an open event reported 16 days before today
            // counts, one reported 15 days before does not.
            DataTable table = statusCode != "0000" ? null : CountByStation(stations, EventCounts("事件隐患上报表", "上阶段遗留", "新增隐患", "完成隐患", "遗留隐患")
                + ", (select count(*) from 事件隐患上报表 where 处理站点 = @Station and 事件状态 != '无效' and 事件状态 != '已处理' and datediff(day, 上报时间, getdate()) > 15 and 上报时间 <= @DateTo) 超期未处理", from, to, out message);
            if (table == null && statusCode == "0000")
            {
                statusCode = "1004";
                message = "EX1004:" + message;
            }
            return table;
        }

        /// <param name="userID">the user asking (not used: every station is counted)</param>
        public List<HiddenDangerModel> GetHiddenDangerinfo(string dateFrom, string dateTo, string userID, out string statusCode, out string message)
        {
            // Returns null on failure; url and 隐患类型 are always empty strings.
            DataTable table = HiddenDangerTable(dateFrom, dateTo, out statusCode, out message);
            return table == null ? null : table.Rows.Cast<DataRow>().Select(row => new HiddenDangerModel
            {
                站点 = DBTool.ToString(row["站点"]),
                上阶段遗留 = Count(row, "上阶段遗留"),
                新增隐患 = Count(row, "新增隐患"),
                完成隐患 = Count(row, "完成隐患"),
                遗留隐患 = Count(row, "遗留隐患"),
                超期未处理 = Count(row, "超期未处理"),
                url = "",
                隐患类型 = ""
            }).ToList();
        }

        public List<string> ExportHiddenDangerinfo(string dateFrom, string dateTo, out string statusCode, out string message)
        {
            DataTable table = HiddenDangerTable(dateFrom, dateTo, out statusCode, out message);
            // The export keeps the table's own column names, including 超期未处理.
            return ExportRows(table, "企业级隐患事件统计", statusCode, message, out statusCode, out message);
        }
        #endregion

        #region 小型拆改移执行统计
        /// <summary>
        /// The repairs (维修: 事件故障上报表) or small relocations (小型拆改移: 事件拆改移上报表) of each station
        /// or the one asked, with the purchase orders made for their work orders less those deleted
        /// (CIV_SAP_耗材记录表 and its details) in the range.
        /// </summary>
        DataTable RepairRemoveChangeTable(string dateFrom, string dateTo, string station, string eventName, out string statusCode, out string errMsg)
        {
            DateTime from, to;
            if (!EnterpriseRange(dateFrom, dateTo, out from, out to, out statusCode, out errMsg))
            {
                return null;
            }
            // Only the two event names are accepted, each selecting its event table; any other
            // name, null included, fails with 1001 like a bad date.
            string table = eventName == "维修" ? "事件故障上报表" : eventName == "小型拆改移" ? "事件拆改移上报表" : null;
            if (table == null)
            {
                statusCode = "1001";
                errMsg = "EX1001:事件类型只能是维修或小型拆改移";
                return null;
            }
            // A blank station counts every station, and an unknown one gives 1002 and no table.
            List<string> stations = EnterpriseStations(station, out statusCode, out errMsg);
            // Sums detail amounts, or 0 when there are none, of consumable records not marked as
            // failed issues. The records are joined through the work order state to the chosen
            // event table, limited to events the station handles and to operations strictly inside
            // the range. The text ends with the operation type, which the caller appends as a
            // quoted literal.
            string orders = "(select isnull(sum(d.金额), 0) from CIV_SAP_耗材记录明细表 d join CIV_SAP_耗材记录表 r on d.PID = r.ID and r.是否发料失败 = 0"
                + " join 工单流程状态表 s on r.工单编号 = s.工单编号 join " + table + " e on s.事件编号 = e.事件编号"
                + " where e.处理站点 = @Station and r.操作时间 > @DateFrom and r.操作时间 < @DateTo and r.操作类型 = ";
            // The event columns come from EventCounts, so 未完成 means events still open at the end.
            // 采购订单金额 is what was ordered minus what was deleted: 500 in created orders and 200 in
            // deleted ones gives 300.
            DataTable found = statusCode != "0000" ? null : CountByStation(stations, EventCounts(table, "上阶段遗留", "新增", "已完成", "未完成")
                + ", " + orders + "'生成采购订单') - " + orders + "'删除采购订单') 采购订单金额", from, to, out errMsg);
            if (found == null && statusCode == "0000")
            {
                statusCode = "1004";
                errMsg = "EX1004:" + errMsg;
            }
            return found;
        }

        /// <param name="userID">the user asking (not used, as in the group's report)</param>
        public List<GroupCompanyModel> EnterpriseRepairRemoveChangeinfo(string dateFrom, string dateTo, string station, string eventName, string userID, out string statusCode, out string errMsg)
        {
            DataTable table = RepairRemoveChangeTable(dateFrom, dateTo, station, eventName, out statusCode, out errMsg);
            // Returns null on failure; 新增事件 reads the 新增 column, and 消耗物料金额 is always 0.
            return table == null ? null : table.Rows.Cast<DataRow>().Select(row => new GroupCompanyModel
            {
                站点 = DBTool.ToString(row["站点"]),
                事件类型 = eventName,
                上阶段遗留 = Count(row, "上阶段遗留"),
                新增事件 = Count(row, "新增"),
                已完成 = Count(row, "已完成"),
                未完成 = Count(row, "未完成"),
                采购订单金额 = DBTool.ToDouble(row["采购订单金额"]),
                消耗物料金额 = 0
            }).ToList();
        }

        public List<string> ExportEnterpriseRepairRemoveChangeinfo(string dateFrom, string dateTo, string station, string eventName, string userID, out string statusCode, out string errMsg)
        {
            // userID plays no part, and the export uses the table's own column names.
            DataTable table = RepairRemoveChangeTable(dateFrom, dateTo, station, eventName, out statusCode, out errMsg);
            return ExportRows(table, "企业级拆改移执行统计", statusCode, errMsg, out statusCode, out errMsg);
        }
        #endregion

        #region 事件上报分类统计
        /// <summary>The events reported in the range (both bounds excluded, as the group's) of each kind, by station.</summary>
        DataTable EventReportTable(string dateFrom, string dateTo, string station, out string statusCode, out string errMsg)
        {
            DateTime from, to;
            if (!EnterpriseRange(dateFrom, dateTo, out from, out to, out statusCode, out errMsg))
            {
                return null;
            }
            List<string> stations = EnterpriseStations(station, out statusCode, out errMsg);
            // Each pair holds a column alias and its event table; the aliases are also summed
            // below into 事件总数, so a kind added here is included in the total.
            string[][] kinds = { new[] { "隐患", "事件隐患上报表" }, new[] { "故障", "事件故障上报表" }, new[] { "险情", "事件险情上报表" }, new[] { "第三方施工", "第三方施工事件表" },
                new[] { "小型拆改", "事件拆改移上报表" }, new[] { "碰接置换", "碰接置换事件表" }, new[] { "其他", "其他事件上报表" } };
            // One subquery per kind, joined with commas into a single select. Unlike EventCounts,
            // both bounds are excluded here, so an event reported exactly at either bound is not
            // counted.
            DataTable table = statusCode != "0000" ? null : CountByStation(stations, string.Join(", ", kinds.Select(k => "(select count(*) from " + k[1]
                + " where 处理站点 = @Station and 事件状态 != '无效' and 上报时间 > @DateFrom and 上报时间 < @DateTo) " + k[0])), from, to, out errMsg);
            if (table == null && statusCode == "0000")
            {
                statusCode = "1004";
                errMsg = "EX1004:" + errMsg;
            }
            if (table != null)
            {
                // 事件总数 is computed here rather than in SQL; for example, 2 隐患 and 3 故障 with every
                // other kind at 0 gives 5.
                table.Columns.Add("事件总数", typeof(int));
                foreach (DataRow row in table.Rows)
                {
                    row["事件总数"] = kinds.Sum(k => Count(row, k[0]));
                }
            }
            return table;
        }

        public List<StaticEventReportModel> GetEnterpriseEventReportList(string dateFrom, string dateTo, string station, out string statusCode, out string errMsg)
        {
            DataTable table = EventReportTable(dateFrom, dateTo, station, out statusCode, out errMsg);
            // Returns null on failure; each field reads the column named by its kind's alias.
            return table == null ? null : table.Rows.Cast<DataRow>().Select(row => new StaticEventReportModel
            {
                站点 = DBTool.ToString(row["站点"]),
                事件总数 = Count(row, "事件总数"),
                隐患事件 = Count(row, "隐患"),
                小型拆改 = Count(row, "小型拆改"),
                故障事件 = Count(row, "故障"),
                险情事件 = Count(row, "险情"),
                第三方施工事件 = Count(row, "第三方施工"),
                碰接置换事件 = Count(row, "碰接置换"),
                其他事件 = Count(row, "其他")
            }).ToList();
        }

        public List<string> ExportEnterpriseEventReportList(string dateFrom, string dateTo, string station, out string statusCode, out string errMsg)
        {
            DataTable table = EventReportTable(dateFrom, dateTo, station, out statusCode, out errMsg);
            return ExportRows(table, "事件上报分类统计", statusCode, errMsg, out statusCode, out errMsg);
        }
        #endregion

        #region 任务情况统计
        /// <summary>
        /// The group's task statistics of each station or the one asked: the work orders finished in
        /// the range whose event the station handles (third-party supervision and patrol, tie-ins,
        /// repairs, small relocations, each order table with its event table), and the maintenance and
        /// inspection tasks ending in the range of the station's devices, done and all.
        /// </summary>
        DataTable CaseReportTable(string dateFrom, string dateTo, string station, out string statusCode, out string errMsg)
        {
            DateTime from, to;
            if (!EnterpriseRange(dateFrom, dateTo, out from, out to, out statusCode, out errMsg))
            {
                return null;
            }
            List<string> stations = EnterpriseStations(station, out statusCode, out errMsg);
            // Counts the work orders of an order table whose state row in 工单流程状态表 has ended with
            // 结束时间 strictly inside the range, optionally for one flow name only, and whose event
            // in the paired event table the station handles. The flow name is written into the SQL
            // as a literal, and null means any flow.
            Func<string, string, string, string, string> orders = (orderTable, eventTable, flow, name) => "(select count(*) from " + orderTable + " o join 工单流程状态表 s on o.工单编号 = s.工单编号"
                + (flow == null ? "" : " and s.流程名称 = '" + flow + "'") + " and s.是否结束 = 1 and s.结束时间 > @DateFrom and s.结束时间 < @DateTo join " + eventTable
                + " e on s.事件编号 = e.事件编号 where e.处理站点 = @Station) " + name;
            // Produces two columns per task kind, named name+总数 and name+完成: the tasks of the
            // station's devices whose 结束时间 falls strictly inside the range, and those of them with
            // 是否完成 = 1.
            Func<string, string, string, string> tasks = (taskTable, accountTable, name) => "(select count(*) from " + taskTable + " t join " + accountTable
                + " d on t.计划ID = d.ID where d.所属站点 = @Station and t.结束时间 > @DateFrom and t.结束时间 < @DateTo) " + name + "总数, (select count(*) from " + taskTable + " t join "
                + accountTable + " d on t.计划ID = d.ID where d.所属站点 = @Station and t.是否完成 = 1 and t.结束时间 > @DateFrom and t.结束时间 < @DateTo) " + name + "完成";
            // Five order counts and four task kinds give 13 count columns after 站点; the two
            // third-party counts read the same tables and differ only in flow name.
            DataTable table = statusCode != "0000" ? null : CountByStation(stations, string.Join(", ", new[]
            {
                orders("第三方施工工单表", "第三方施工事件表", "施工管控流程", "第三方监管单"), orders("第三方施工工单表", "第三方施工事件表", "施工巡视流程", "第三方巡视单"),
                orders("碰接执行工单表", "碰接置换事件表", null, "碰接置换"), orders("管网及设备维修执行工单表", "事件故障上报表", null, "管网维修"),
                orders("拆改移执行工单表", "事件拆改移上报表", null, "小型拆改移"), tasks("阀门任务表", "阀门台账表", "阀门养护"), tasks("调压器任务表", "调压器台账表", "调压设备养护"),
                tasks("工商户安检任务表", "工商户安检信息表", "工商户安检"), tasks("工商户表具检定任务表", "工商户表具检定信息表", "计量表检定")
            }), from, to, out errMsg);
            if (table == null && statusCode == "0000")
            {
                statusCode = "1004";
                errMsg = "EX1004:" + errMsg;
            }
            if (table != null)
            {
                // As the group's: the total adds the orders and the tasks done; each kind of task its undone too.
                string[] kinds = { "阀门养护", "调压设备养护", "工商户安检", "计量表检定" };
                table.Columns.Add("任务总数", typeof(int));
                foreach (string kind in kinds)
                {
                    table.Columns.Add(kind + "未完成", typeof(int));
                }
                foreach (DataRow row in table.Rows)
                {
                    // 任务总数 adds the five order counts and only the done part of each task kind:
                    // orders of 1, 0, 2, 0, 0 and tasks done of 4, 1, 0, 0 give 8.
                    row["任务总数"] = new[] { "第三方监管单", "第三方巡视单", "碰接置换", "管网维修", "小型拆改移" }.Sum(c => Count(row, c)) + kinds.Sum(k => Count(row, k + "完成"));
                    foreach (string kind in kinds)
                    {
                        // Undone is total minus done, so 6 阀门养护 tasks with 4 done give 2.
                        row[kind + "未完成"] = Count(row, kind + "总数") - Count(row, kind + "完成");
                    }
                }
            }
            return table;
        }

        public List<StaticCaseReportModel> GetEnterpriseCaseReportList(string dateFrom, string dateTo, string station, out string statusCode, out string errMsg)
        {
            DataTable table = CaseReportTable(dateFrom, dateTo, station, out statusCode, out errMsg);
            // A kind of task reads done/undone/all, as the group's.
            Func<DataRow, string, string> share = (row, kind) => Count(row, kind + "完成") + "/" + Count(row, kind + "未完成") + "/" + Count(row, kind + "总数");
            // Returns null on failure; 第三方管控单 reads the 第三方监管单 column, and each task kind is text
            // such as "4/2/6" built by share.
            return table == null ? null : table.Rows.Cast<DataRow>().Select(row => new StaticCaseReportModel
            {
                站点 = DBTool.ToString(row["站点"]),
                任务总数 = Count(row, "任务总数"),
                第三方巡视单 = Count(row, "第三方巡视单"),
                第三方管控单 = Count(row, "第三方监管单"),
                碰接置换 = Count(row, "碰接置换"),
                阀门养护 = share(row, "阀门养护"),
                调压器养护 = share(row, "调压设备养护"),
                管网维修 = Count(row, "管网维修"),
                小型拆改移 = Count(row, "小型拆改移"),
                工商户安检 = share(row, "工商户安检"),
                计量表检定 = share(row, "计量表检定")
            }).ToList();
        }

        public List<string> ExportEnterpriseCaseReportList(string dateFrom, string dateTo, string station, out string statusCode, out string errMsg)
        {
            DataTable table = CaseReportTable(dateFrom, dateTo, station, out statusCode, out errMsg);
            // The exported table carries every count column plus 任务总数 and the four 未完成 columns
            // added in CaseReportTable.
            return ExportRows(table, "任务情况统计", statusCode, errMsg, out statusCode, out errMsg);
        }
        #endregion
    }
}
