/*
 * Queries finished maintenance work orders for facility equipment and returns them either as a
 * paged list for display or as a full settlement export that ends with a totals row. Both query
 * methods run the same base SQL, which joins work orders to their process status and event rows,
 * drops deleted events and keeps only finished orders that have an end time. Both then append the
 * filter text built by GetMaintenanceCondition, where caller text goes through EscapeSql and
 * numeric bounds are parsed first. The paged list checks caller sort fields with IsSortFieldList
 * before passing them to the paging helper. Status and error text come back through out
 * parameters, with statusCode left at "0000" on success.
 */
using Robot;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TordaNia.Code.Model;

namespace TordaNia.Code.DAL
{
    /// <summary>
    /// 附属设施巡查管理数据层类
    /// </summary>
    public class FuShuManageOper
    {
        /// <summary>
        /// 获取结算单列表
        /// </summary>
        public List<FuShuAccountModal> GetFuShuAccountList(int pageSize, int pageIndex, string sortFields, string direction,
            string year, string month, string dateFrom, string dateTo, string department, string equipType, string maintenanceType,
            string team, string pipeSizeMin, string pipeSizeMax, string dateFromTD, string dateToTD,
            string dateFromQZ, string dateToQZ, string eventInfo, out int num, out string statusCode, out string errMsg)
        {
            // Defaults mean success; every early return below overwrites statusCode and returns
            // the still-empty list rather than null.
            num = 0;
            statusCode = "0000";
            errMsg = "";
            List<FuShuAccountModal> list = new List<FuShuAccountModal>();
            // Base query: an order qualifies only when its event's delete flag is not 1 (or is
            // NULL) and its status row is marked finished with a non-null end time; the end time
            // is selected so the date filters on s.结束时间 match what the caller sees.
            string sql = @"select t.*,s.结束时间 from 附属设施工单表 t join 工单流程状态表 s on t.工单编号 = s.工单编号 
                            join [附属设施事件表] e on s.事件编号=e.事件编号 where (e.是否删除 !=1 or e.是否删除 is null) 
                            and s.是否结束 = 1 and s.结束时间 is not null";
            // The condition text starts with " and", so it can only be appended after the existing
            // WHERE clause; with no filters it adds nothing.
            sql += GetMaintenanceCondition(year, month, dateFrom, dateTo, department, equipType, maintenanceType,  team, 
                pipeSizeMin, pipeSizeMax, dateFromTD, dateToTD, dateFromQZ, dateToQZ, eventInfo);
            // The count is taken on the filtered but unpaged query, so num is the total number of
            // matches for a pager, not the size of the returned page.
            num = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // Sort fields are spliced into SQL by the paging helper, so anything that is not a
            // plain column list is rejected here, after counting but before any paging or data
            // query; a blank value skips the check.
            if (!string.IsNullOrWhiteSpace(sortFields) && !IsSortFieldList(sortFields))
            {
                statusCode = "1006"; errMsg += "排序字段无效";
                return list;
            }
            // 记录分页
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Worked example: pageSize 20 and pageIndex 3 give start 41 and end 61; these
                // bounds are handed to the paging helper as they are.
                int start = pageSize * (pageIndex - 1) + 1; int end = pageSize * pageIndex + 1;
                // Only the exact lowercase string "desc" selects descending order; "DESC" or any
                // other value passes false.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, start, end, direction == "desc");
            }
            // When paging was skipped (zero or negative size or index, or no sort fields), this
            // runs the unpaged query and returns every matching row.
            System.Data.DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Any non-empty error message counts as failure even when a table came back, giving
            // status "1006" and an empty list.
            if (dataTable == null || errMsg != "")
            {
                statusCode = "1006"; errMsg += errMsg;
                return list;
            }
            // Each row maps a small set of display columns; the record ID is kept as a string like
            // the other fields.
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                FuShuAccountModal modal = new FuShuAccountModal();
                modal.caseNo = CityServer.Lawer.DBTool.ToString(row["工单编号"]);
                modal.address = CityServer.Lawer.DBTool.ToString(row["设施故障地址"]);
                modal.kj = CityServer.Lawer.DBTool.ToString(row["设施口径"]);
                modal.equipType = CityServer.Lawer.DBTool.ToString(row["设施类别"]);
                modal.repairType = CityServer.Lawer.DBTool.ToString(row["维护内容"]);
                modal.pgTime = CityServer.Lawer.DBTool.ToString(row["派工时间"]);
                modal.qksm = CityServer.Lawer.DBTool.ToString(row["情况说明"]);
                modal.sheshiNo = CityServer.Lawer.DBTool.ToString(row["设施编号"]);
                modal.id = CityServer.Lawer.DBTool.ToString(row["ID"]);
                list.Add(modal);
            }
            return list;
        }

        /// <summary>
        /// 导出结算单列表
        /// </summary>
        public List<FuShuAccountDetailModal> ExportFuShuAccountList(string sortFields, string direction,
            string year, string month, string dateFrom, string dateTo, string department, string equipType, string maintenanceType,
            string team, string pipeSizeMin, string pipeSizeMax, string dateFromTD, string dateToTD,
            string dateFromQZ, string dateToQZ, string eventInfo, out string statusCode, out string errMsg)
        {
            // Unlike the paged list, this path applies no paging and no sort-field check, and it
            // queries through the static DataBaseHelper rather than the DatabaseHelper instance.
            statusCode = "0000"; errMsg = "";
            List<FuShuAccountDetailModal> list = new List<FuShuAccountDetailModal>();
            // The SQL text repeats the base query of GetFuShuAccountList, so a change to the join
            // or the finished/not-deleted rules has to be made in both places to keep list and
            // export in step.
            System.Data.DataTable dataTable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(@"select t.*,s.结束时间 from 附属设施工单表 t join 工单流程状态表 s on t.工单编号 = s.工单编号 
                            join [附属设施事件表] e on s.事件编号=e.事件编号 where (e.是否删除 !=1 or e.是否删除 is null) 
                            and s.是否结束 = 1 and s.结束时间 is not null" + 
                            GetMaintenanceCondition(year, month, dateFrom, dateTo, department, equipType, maintenanceType, team,
                            pipeSizeMin, pipeSizeMax, dateFromTD, dateToTD, dateFromQZ, dateToQZ, eventInfo), out errMsg);
            // On failure the list stays empty, with no totals row, and status "1000"; a query that
            // succeeds with no rows still returns one all-zero totals row.
            if (dataTable == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1000"; errMsg = "获取数据失败" + errMsg;
                return list;
            }
            // The totals row is labelled only through its address field and gets no sequence
            // number; every numeric field below is added into it row by row.
            FuShuAccountDetailModal totalModal = new FuShuAccountDetailModal();
            totalModal.设施故障地址 = "总计";
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                FuShuAccountDetailModal modal = new FuShuAccountDetailModal();
                System.Data.DataRow row = dataTable.Rows[i];
                // Sequence numbers are 1-based in query order, so the first row is "1".
                modal.编号 = (i + 1).ToString();
                modal.工单编号 = CityServer.Lawer.DBTool.ToString(row["工单编号"]);
                modal.派工时间 = CityServer.Lawer.DBTool.ToString(row["派工时间"]);
                modal.设施编号 = CityServer.Lawer.DBTool.ToString(row["设施编号"]);
                modal.设施类别 = CityServer.Lawer.DBTool.ToString(row["设施类别"]);
                modal.维修类别 = CityServer.Lawer.DBTool.ToString(row["维护内容"]);
                modal.设施故障地址 = CityServer.Lawer.DBTool.ToString(row["设施故障地址"]);
                modal.所属区域 = CityServer.Lawer.DBTool.ToString(row["所属区域"]);
                modal.路面性质 = CityServer.Lawer.DBTool.ToString(row["路面性质"]);
                modal.路面刨掘长 = CityServer.Lawer.DBTool.ToDouble(row["路面刨掘长"]);
                totalModal.路面刨掘长 += modal.路面刨掘长;
                modal.路面刨掘宽 = CityServer.Lawer.DBTool.ToDouble(row["路面刨掘宽"]);
                totalModal.路面刨掘宽 += modal.路面刨掘宽;
                // Area is set only when both length and width are positive; otherwise the row's
                // area keeps the model's default and adds nothing to the total.
                if (CityServer.Lawer.DBTool.ToDouble(row["路面刨掘长"]) > 0 && CityServer.Lawer.DBTool.ToDouble(row["路面刨掘宽"]) > 0)
                {
                    double mj = CityServer.Lawer.DBTool.ToDouble(row["路面刨掘长"]) * CityServer.Lawer.DBTool.ToDouble(row["路面刨掘宽"]);
                    // Rounding to three decimals happens per row before adding to the total, e.g.
                    // 1.2345 × 2 = 2.469, so the total is a sum of rounded areas.
                    mj = Math.Round(mj, 3);
                    modal.路面刨掘面积 = mj;
                    totalModal.路面刨掘面积 += mj;
                }
                modal.路面刨掘深 = CityServer.Lawer.DBTool.ToDouble(row["路面刨掘深"]);
                totalModal.路面刨掘深 += modal.路面刨掘深;
                modal.设施口径 = CityServer.Lawer.DBTool.ToInt(row["设施口径"]);
                modal.维修安装明细 = CityServer.Lawer.DBTool.ToString(row["材料安装明细"]);
                modal.路面切割 = CityServer.Lawer.DBTool.ToDouble(row["路面切割周长"]);
                totalModal.路面切割 += modal.路面切割;
                modal.管道体积 = CityServer.Lawer.DBTool.ToDouble(row["管道体积值"]);
                totalModal.管道体积 += modal.管道体积;
                modal.柏油人工 = CityServer.Lawer.DBTool.ToDouble(row["柏油人工体积"]);
                totalModal.柏油人工 += modal.柏油人工;
                modal.柏油机械 = CityServer.Lawer.DBTool.ToDouble(row["柏油机械体积"]);
                totalModal.柏油机械 += modal.柏油机械;
                modal.混凝土人工 = CityServer.Lawer.DBTool.ToDouble(row["混凝土人工体积"]);
                totalModal.混凝土人工 += modal.混凝土人工;
                modal.混凝土机械 = CityServer.Lawer.DBTool.ToDouble(row["混凝土机械体积"]);
                totalModal.混凝土机械 += modal.混凝土机械;
                modal.花砖人工 = CityServer.Lawer.DBTool.ToDouble(row["花砖人工体积"]);
                totalModal.花砖人工 += modal.花砖人工;
                modal.花砖机械 = CityServer.Lawer.DBTool.ToDouble(row["花砖机械体积"]);
                totalModal.花砖机械 += modal.花砖机械;

                // Each cushion-layer volume goes into exactly one column chosen by its type text:
                // "水稳", "灰土", or the 其他 column for anything else, including a blank type.
                string dcfsjxlx = CityServer.Lawer.DBTool.ToString(row["垫层方式机械类型"]);
                if (dcfsjxlx == "水稳")
                {
                    modal.垫层水稳机械 = CityServer.Lawer.DBTool.ToDouble(row["垫层机械体积"]);
                    totalModal.垫层水稳机械 += modal.垫层水稳机械;
                }
                else if (dcfsjxlx == "灰土")
                {
                    modal.垫层灰土机械 = CityServer.Lawer.DBTool.ToDouble(row["垫层机械体积"]);
                    totalModal.垫层灰土机械 += modal.垫层灰土机械;
                }
                else
                {
                    modal.垫层其他机械 = CityServer.Lawer.DBTool.ToDouble(row["垫层机械体积"]);
                    totalModal.垫层其他机械 += modal.垫层其他机械;
                }
                // Same three-way split for the manual cushion-layer volume, using its own type
                // column, so machine and manual work can land in different categories within one
                // row.
                string dcfsrglx = CityServer.Lawer.DBTool.ToString(row["垫层方式人工类型"]);
                if (dcfsrglx == "水稳")
                {
                    modal.垫层水稳人工 = CityServer.Lawer.DBTool.ToDouble(row["垫层人工体积"]);
                    totalModal.垫层水稳人工 += modal.垫层水稳人工;
                }
                else if (dcfsrglx == "灰土")
                {
                    modal.垫层灰土人工 = CityServer.Lawer.DBTool.ToDouble(row["垫层人工体积"]);
                    totalModal.垫层灰土人工 += modal.垫层灰土人工;
                }
                else
                {
                    modal.垫层其他人工 = CityServer.Lawer.DBTool.ToDouble(row["垫层人工体积"]);
                    totalModal.垫层其他人工 += modal.垫层其他人工;
                }
                // 素土
                string stfsjxlx = CityServer.Lawer.DBTool.ToString(row["素土方式机械类型"]);
                // Soil-class text picks the column: "四类土" goes to 素土机械4, "三类土" to 素土机械3, and every
                // other value, blank included, falls into 素土机械1.
                if (stfsjxlx == "四类土")
                {
                    modal.素土机械4 = CityServer.Lawer.DBTool.ToDouble(row["素土机械体积"]);
                    totalModal.素土机械4 += modal.素土机械4;
                }
                else if (stfsjxlx == "三类土")
                {
                    modal.素土机械3 = CityServer.Lawer.DBTool.ToDouble(row["素土机械体积"]);
                    totalModal.素土机械3 += modal.素土机械3;
                }
                else
                {
                    modal.素土机械1 = CityServer.Lawer.DBTool.ToDouble(row["素土机械体积"]);
                    totalModal.素土机械1 += modal.素土机械1;
                }
                // Manual soil volume uses the same rule as the machine volume, read from its own
                // type column.
                string stfsrglx = CityServer.Lawer.DBTool.ToString(row["素土方式人工类型"]);
                if (stfsrglx == "四类土")
                {
                    modal.素土人工4 = CityServer.Lawer.DBTool.ToDouble(row["素土人工体积"]);
                    totalModal.素土人工4 += modal.素土人工4;
                }
                else if (stfsrglx == "三类土")
                {
                    modal.素土人工3 = CityServer.Lawer.DBTool.ToDouble(row["素土人工体积"]);
                    totalModal.素土人工3 += modal.素土人工3;
                }
                else
                {
                    modal.素土人工1 = CityServer.Lawer.DBTool.ToDouble(row["素土人工体积"]);
                    totalModal.素土人工1 += modal.素土人工1;
                }
                modal.稀泥人工 = CityServer.Lawer.DBTool.ToDouble(row["稀泥人工体积"]);
                totalModal.稀泥人工 += modal.稀泥人工;
                modal.稀泥机械 = CityServer.Lawer.DBTool.ToDouble(row["稀泥机械体积"]);
                totalModal.稀泥机械 += modal.稀泥机械;
                // Removal mode "人工" goes to the manual column, "机械" to the machine column, and any
                // other value, blank included, to the combined manual-and-machine column; the four
                // structure types below repeat this pattern.
                string hzdzdchfs = CityServer.Lawer.DBTool.ToString(row["混凝土支墩拆方式"]);
                if (hzdzdchfs == "人工")
                {
                    modal.混凝土支鐓人拆 = CityServer.Lawer.DBTool.ToDouble(row["混凝土支墩拆体积"]);
                    totalModal.混凝土支鐓人拆 += modal.混凝土支鐓人拆;
                }
                else if (hzdzdchfs == "机械")
                {
                    modal.混凝土支鐓机拆 = CityServer.Lawer.DBTool.ToDouble(row["混凝土支墩拆体积"]);
                    totalModal.混凝土支鐓机拆 += modal.混凝土支鐓机拆;
                }
                else
                {
                    modal.混凝土支鐓人机拆 = CityServer.Lawer.DBTool.ToDouble(row["混凝土支墩拆体积"]);
                    totalModal.混凝土支鐓人机拆 += modal.混凝土支鐓人机拆;
                }
                // Building volumes for each structure are not split by mode and always go to a
                // single column.
                modal.混凝土支墩砌 = CityServer.Lawer.DBTool.ToDouble(row["混凝土支墩砌体积"]);
                totalModal.混凝土支墩砌 += modal.混凝土支墩砌;
                string qghzwhs = CityServer.Lawer.DBTool.ToString(row["其它构筑物拆方式"]);
                if (qghzwhs == "人工")
                {
                    modal.其他构筑物人拆 = CityServer.Lawer.DBTool.ToDouble(row["其它构筑物拆体积"]);
                    totalModal.其他构筑物人拆 += modal.其他构筑物人拆;
                }
                else if (qghzwhs == "机械")
                {
                    modal.其他构筑物机拆 = CityServer.Lawer.DBTool.ToDouble(row["其它构筑物拆体积"]);
                    totalModal.其他构筑物机拆 += modal.其他构筑物机拆;
                }
                else
                {
                    modal.其他构筑物人机拆 = CityServer.Lawer.DBTool.ToDouble(row["其它构筑物拆体积"]);
                    totalModal.其他构筑物人机拆 += modal.其他构筑物人机拆;
                }
                modal.其他构筑物砌 = CityServer.Lawer.DBTool.ToDouble(row["其它构筑物砌体积"]);
                totalModal.其他构筑物砌 += modal.其他构筑物砌;
                string zzgzwchfs = CityServer.Lawer.DBTool.ToString(row["砖砌构筑物拆方式"]);
                if (zzgzwchfs == "人工")
                {
                    modal.砖砌构筑物人拆 = CityServer.Lawer.DBTool.ToDouble(row["砖砌构筑物拆体积"]);
                    totalModal.砖砌构筑物人拆 += modal.砖砌构筑物人拆;
                }
                else if (zzgzwchfs == "机械")
                {
                    modal.砖砌构筑物机拆 = CityServer.Lawer.DBTool.ToDouble(row["砖砌构筑物拆体积"]);
                    totalModal.砖砌构筑物机拆 += modal.砖砌构筑物机拆;
                }
                else
                {
                    modal.砖砌构筑物人机拆 = CityServer.Lawer.DBTool.ToDouble(row["砖砌构筑物拆体积"]);
                    totalModal.砖砌构筑物人机拆 += modal.砖砌构筑物人机拆;
                }
                modal.砖砌构筑物砌 = CityServer.Lawer.DBTool.ToDouble(row["砖砌构筑物砌体积"]);
                totalModal.砖砌构筑物砌 += modal.砖砌构筑物砌;
                // Manhole and meter-well figures are read from the 值 columns rather than 体积
                // columns, but the mode split works the same way.
                string rkjchfs = CityServer.Lawer.DBTool.ToString(row["人孔井拆方式"]);
                if (rkjchfs == "人工")
                {
                    modal.人孔井人拆 = CityServer.Lawer.DBTool.ToDouble(row["人孔井拆值"]);
                    totalModal.人孔井人拆 += modal.人孔井人拆;
                }
                else if (rkjchfs == "机械")
                {
                    modal.人孔井机拆 = CityServer.Lawer.DBTool.ToDouble(row["人孔井拆值"]);
                    totalModal.人孔井机拆 += modal.人孔井机拆;
                }
                else
                {
                    modal.人孔井人机拆 = CityServer.Lawer.DBTool.ToDouble(row["人孔井拆值"]);
                    totalModal.人孔井人机拆 += modal.人孔井人机拆;
                }
                modal.人孔井砌 = CityServer.Lawer.DBTool.ToDouble(row["人孔井砌值"]);
                totalModal.人孔井砌 += modal.人孔井砌;
                string bjchfs = CityServer.Lawer.DBTool.ToString(row["表井拆方式"]);
                if (bjchfs == "人工")
                {
                    modal.表井人拆 = CityServer.Lawer.DBTool.ToDouble(row["表井拆值"]);
                    totalModal.表井人拆 += modal.表井人拆;
                }
                else if (bjchfs == "机械")
                {
                    modal.表井机拆 = CityServer.Lawer.DBTool.ToDouble(row["表井拆值"]);
                    totalModal.表井机拆 += modal.表井机拆;
                }
                else
                {
                    modal.表井人机拆 = CityServer.Lawer.DBTool.ToDouble(row["表井拆值"]);
                    totalModal.表井人机拆 += modal.表井人机拆;
                }
                modal.表井砌 = CityServer.Lawer.DBTool.ToDouble(row["表井砌值"]);
                totalModal.表井砌 += modal.表井砌;
                modal.井室清理 = CityServer.Lawer.DBTool.ToDouble(row["井室清理体积"]);
                totalModal.井室清理 += modal.井室清理;
                // Generator, pump and vehicle figures are copied per row here and added to the
                // totals in a separate block below; both blocks must be kept in step when adding a
                // field.
                modal.发电机10 = CityServer.Lawer.DBTool.ToDouble(row["发电机10KW消耗电量"]);
                modal.发电机30 = CityServer.Lawer.DBTool.ToDouble(row["发电机30KW消耗电量"]);
                modal.发电机50 = CityServer.Lawer.DBTool.ToDouble(row["发电机50KW消耗电量"]);
                modal.发电机其他 = CityServer.Lawer.DBTool.ToDouble(row["发电机其它消耗电量"]);
                modal.抽水2 = CityServer.Lawer.DBTool.ToDouble(row["抽水二寸泵消耗"]);
                modal.抽水4 = CityServer.Lawer.DBTool.ToDouble(row["抽水四寸泵消耗"]);
                modal.抽水其他 = CityServer.Lawer.DBTool.ToDouble(row["抽水其它消耗"]);
                modal.汽车台班 = CityServer.Lawer.DBTool.ToDouble(row["汽车台班数量"]);

                // Backfill volumes are read here and totalled in the block further down, following
                // the same two-step pattern.
                modal.松填原土 = CityServer.Lawer.DBTool.ToDouble(row["松填原土体积"]);
                modal.夯填原土 = CityServer.Lawer.DBTool.ToDouble(row["夯填原土体积"]);
                modal.回填石硝 = CityServer.Lawer.DBTool.ToDouble(row["回填石硝体积"]);
                modal.回填灰土 = CityServer.Lawer.DBTool.ToDouble(row["回填灰土体积"]);
                modal.回填水稳 = CityServer.Lawer.DBTool.ToDouble(row["回填水稳体积"]);

                totalModal.发电机10 += modal.发电机10;
                totalModal.发电机30 += modal.发电机30;
                totalModal.发电机50 += modal.发电机50;
                totalModal.发电机其他 += modal.发电机其他;
                totalModal.抽水2 += modal.抽水2;
                totalModal.抽水4 += modal.抽水4;
                totalModal.抽水其他 += modal.抽水其他;
                totalModal.汽车台班 += modal.汽车台班;

                totalModal.松填原土 += modal.松填原土;
                totalModal.夯填原土 += modal.夯填原土;
                totalModal.回填石硝 += modal.回填石硝;
                totalModal.回填灰土 += modal.回填灰土;
                totalModal.回填水稳 += modal.回填水稳;

                // Restored surface area is placed in one column chosen by surface type and by the
                // exact depth text; a type or depth that matches none of the listed values is left
                // out of both the row and the total.
                string hfmxlx = CityServer.Lawer.DBTool.ToString(row["恢复路面类型"]);
                if (hfmxlx == "恢复水泥路面")
                {
                    // The depth checks are separate ifs, but since each compares against a
                    // different exact string, at most one of them matches per row.
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.1m")
                    {
                        modal.恢复水泥路面深1 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复水泥路面深1 += modal.恢复水泥路面深1;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.15m")
                    {
                        modal.恢复水泥路面深15 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复水泥路面深15 += modal.恢复水泥路面深15;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.2m")
                    {
                        modal.恢复水泥路面深2 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复水泥路面深2 += modal.恢复水泥路面深2;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.25m")
                    {
                        modal.恢复水泥路面深25 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复水泥路面深25 += modal.恢复水泥路面深25;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.3m")
                    {
                        modal.恢复水泥路面深3 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复水泥路面深3 += modal.恢复水泥路面深3;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.4m")
                    {
                        modal.恢复水泥路面深4 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复水泥路面深4 += modal.恢复水泥路面深4;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "其他")
                    {
                        modal.恢复水泥路面深其他 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复水泥路面深其他 += modal.恢复水泥路面深其他;
                    }
                }
                else if (hfmxlx == "恢复商混路面")
                {
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.1m")
                    {
                        modal.恢复商混路面1 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复商混路面1 += modal.恢复商混路面1;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.15m")
                    {
                        modal.恢复商混路面15 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复商混路面15 += modal.恢复商混路面15;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.2m")
                    {
                        modal.恢复商混路面2 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复商混路面2 += modal.恢复商混路面2;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.25m")
                    {
                        modal.恢复商混路面25 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复商混路面25 += modal.恢复商混路面25;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.3m")
                    {
                        modal.恢复商混路面3 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复商混路面3 += modal.恢复商混路面3;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.4m")
                    {
                        modal.恢复商混路面4 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复商混路面4 += modal.恢复商混路面4;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "其他")
                    {
                        modal.恢复商混路面其他 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复商混路面其他 += modal.恢复商混路面其他;
                    }
                }
                else if (hfmxlx == "恢复花砖路面")
                {
                    // Paving-brick and asphalt surfaces also accept "0.05m" but have no 0.3m or
                    // 0.4m columns, so those depths are dropped for these two types.
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.05m")
                    {
                        modal.恢复花砖路面5 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复花砖路面5 += modal.恢复花砖路面5;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.1m")
                    {
                        modal.恢复花砖路面1 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复花砖路面1 += modal.恢复花砖路面1;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.15m")
                    {
                        modal.恢复花砖路面15 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复花砖路面15 += modal.恢复花砖路面15;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.2m")
                    {
                        modal.恢复花砖路面2 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复花砖路面2 += modal.恢复花砖路面2;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.25m")
                    {
                        modal.恢复花砖路面25 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复花砖路面25 += modal.恢复花砖路面25;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "其他")
                    {
                        modal.恢复花砖路面其他 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复花砖路面其他 += modal.恢复花砖路面其他;
                    }
                }
                else if (hfmxlx == "恢复柏油路面")
                {
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.05m")
                    {
                        modal.恢复柏油路面5 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复柏油路面5 += modal.恢复柏油路面5;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.1m")
                    {
                        modal.恢复柏油路面1 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复柏油路面1 += modal.恢复柏油路面1;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.15m")
                    {
                        modal.恢复柏油路面15 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复柏油路面15 += modal.恢复柏油路面15;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.2m")
                    {
                        modal.恢复柏油路面2 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复柏油路面2 += modal.恢复柏油路面2;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "0.25m")
                    {
                        modal.恢复柏油路面25 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复柏油路面25 += modal.恢复柏油路面25;
                    }
                    if (CityServer.Lawer.DBTool.ToString(row["恢复路面深"]) == "其他")
                    {
                        modal.恢复柏油路面其他 = CityServer.Lawer.DBTool.ToDouble(row["恢复路面面积"]);
                        totalModal.恢复柏油路面其他 += modal.恢复柏油路面其他;
                    }
                }

                // Trench support area goes to one of four columns by exact type text; any other
                // type, blank included, records no area.
                if (CityServer.Lawer.DBTool.ToString(row["沟槽支撑类型"]) == "原木")
                {
                    modal.沟槽支撑原木面积 = CityServer.Lawer.DBTool.ToDouble(row["沟槽支撑面积"]);
                    totalModal.沟槽支撑原木面积 += modal.沟槽支撑原木面积;
                }
                if (CityServer.Lawer.DBTool.ToString(row["沟槽支撑类型"]) == "竹排")
                {
                    modal.沟槽支撑竹排面积 = CityServer.Lawer.DBTool.ToDouble(row["沟槽支撑面积"]);
                    totalModal.沟槽支撑竹排面积 += modal.沟槽支撑竹排面积;
                }
                if (CityServer.Lawer.DBTool.ToString(row["沟槽支撑类型"]) == "钢板桩")
                {
                    modal.沟槽支撑钢板桩面积 = CityServer.Lawer.DBTool.ToDouble(row["沟槽支撑面积"]);
                    totalModal.沟槽支撑钢板桩面积 += modal.沟槽支撑钢板桩面积;
                }
                if (CityServer.Lawer.DBTool.ToString(row["沟槽支撑类型"]) == "其他")
                {
                    modal.沟槽支撑其他面积 = CityServer.Lawer.DBTool.ToDouble(row["沟槽支撑面积"]);
                    totalModal.沟槽支撑其他面积 += modal.沟槽支撑其他面积;
                }
                // Leak volume, surplus-soil volume and haul distance are all summed into the
                // totals row, distance included.
                modal.漏水总量 = CityServer.Lawer.DBTool.ToDouble(row["漏水总量"]);
                modal.余土外运体积 = CityServer.Lawer.DBTool.ToDouble(row["余土外运体积"]);
                modal.余土外运距离 = CityServer.Lawer.DBTool.ToDouble(row["余土外运距离"]);
                totalModal.漏水总量 += modal.漏水总量;
                totalModal.余土外运体积 += modal.余土外运体积;
                totalModal.余土外运距离 += modal.余土外运距离;
                modal.情况说明 = CityServer.Lawer.DBTool.ToString(row["情况说明"]);
                modal.甲方审核人 = CityServer.Lawer.DBTool.ToString(row["甲方审核人"]);

                list.Add(modal);
            }
            // The totals row is always the last element after a successful query, so callers
            // reading data rows must skip it.
            list.Add(totalModal);
            return list;
        }

        /// <summary>
        /// 获取筛选条件
        /// </summary>
        public string GetMaintenanceCondition(string year, string month, string dateFrom, string dateTo, string department,
            string equipType, string maintenanceType, string team, string pipeSizeMin, string pipeSizeMax,
            string dateFromTD, string dateToTD, string dateFromQZ, string dateToQZ, string eventInfo)
        {
            // Builds a string of " and ..." clauses with no leading WHERE; with no filters it
            // returns an empty string.
            string sql = "";
            // Visa-time and fill-time bounds compare against the raw caller text with >= and <=,
            // so unlike the end-time range below they are not widened by a day.
            if (!string.IsNullOrWhiteSpace(dateFromQZ))
            {
                sql += string.Format(" and t.签证时间 >= '{0}'", EscapeSql(dateFromQZ));
            }
            if (!string.IsNullOrWhiteSpace(dateToQZ))
            {
                sql += string.Format(" and t.签证时间 <= '{0}'", EscapeSql(dateToQZ));
            }
            if (!string.IsNullOrWhiteSpace(dateFromTD))
            {
                sql += string.Format(" and t.填单时间 >= '{0}'", EscapeSql(dateFromTD));
            }
            if (!string.IsNullOrWhiteSpace(dateToTD))
            {
                sql += string.Format(" and t.填单时间 <= '{0}'", EscapeSql(dateToTD));
            }
            // 如果指定年或者年月
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                // The year or year-month shortcut runs only when neither dateFrom nor dateTo is
                // given; if either is set, year and month are ignored.
                if (string.IsNullOrWhiteSpace(month))
                {
                    // With year Y only, the range is from the first day of Y up to the first day
                    // of Y+1, and the strict < below keeps all of year Y.
                    dateFrom = CityServer.Lawer.DBTool.ToDateString(year + "-01-01");
                    dateTo = CityServer.Lawer.DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1));
                }
                else
                {
                    // With year Y and month M, the range runs from the first of M to the first of
                    // the next month; AddMonths rolls a December start into the next year. A month
                    // that gives no valid date makes Convert.ToDateTime throw.
                    dateFrom = CityServer.Lawer.DBTool.ToDateString(year + "-" + month + "-01");
                    dateTo = CityServer.Lawer.DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
                }
            }
            else if (!string.IsNullOrWhiteSpace(dateTo))
            {
                // The day shift applies only when dateTo is given, including when dateFrom is also
                // set; dateFrom is used unchanged.
                dateTo = CityServer.Lawer.DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1));// 如果指定的年月日，则日期为<  指定时间的下一天
            }
            // End-time bounds form a half-open range: >= the start and strictly < the end computed
            // above.
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql += string.Format(" and s.结束时间>='{0}'", EscapeSql(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" and s.结束时间<'{0}'", EscapeSql(dateTo));
            }
            // Department, facility type, maintenance content and team are exact equality matches
            // on the escaped text.
            if (!string.IsNullOrWhiteSpace(department))
            {
                sql += string.Format(" and t.签证人部门= '{0}'", EscapeSql(department));
            }
            if (!string.IsNullOrWhiteSpace(equipType))
            {
                sql += string.Format(" and t.设施类别= '{0}'", EscapeSql(equipType));
            }
            if (!string.IsNullOrWhiteSpace(maintenanceType))
            {
                sql += string.Format(" and t.维护内容= '{0}'", EscapeSql(maintenanceType));
            }
            if (!string.IsNullOrWhiteSpace(team))
            {
                sql += string.Format(" and t.配属队伍= '{0}'", EscapeSql(team));
            }
            double pipeSize;
            // Size bounds that fail to parse under invariant culture are ignored without error, so
            // "abc" or "1,5" adds no condition at all.
            if (!string.IsNullOrWhiteSpace(pipeSizeMin) && double.TryParse(pipeSizeMin.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out pipeSize))
            {
                // Formatting with invariant culture writes the number with a dot, e.g. 1.5 is
                // written as 1.5, so the SQL text does not depend on the server's locale.
                sql += string.Format(CultureInfo.InvariantCulture, " and t.设施口径 >= {0} ", pipeSize);
            }
            if (!string.IsNullOrWhiteSpace(pipeSizeMax) && double.TryParse(pipeSizeMax.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out pipeSize))
            {
                sql += string.Format(CultureInfo.InvariantCulture, " and t.设施口径 <= {0}", pipeSize);
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The trimmed search text is matched as a substring of either the order number or
                // the fault address, and the same escaped value fills both LIKE patterns.
                sql += string.Format(" and (t.工单号 like '%{0}%' or t.设施故障地址 like '%{0}%') ", EscapeSql(eventInfo.Trim()));
            }
            return sql;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps the value inside its quoted SQL literal, e.g. a'b
            // becomes a''b; null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 判断排序字段是否为以逗号分隔的列名（可带表别名、方括号及 asc/desc）
        /// </summary>
        private static bool IsSortFieldList(string sortFields)
        {
            // Each comma-separated entry must pass every check; the first bad entry makes the
            // whole list invalid.
            foreach (string field in sortFields.Split(','))
            {
                // Any whitespace, including tabs and line breaks, separates a column from its
                // optional direction, so "t.ID   desc" yields two tokens.
                string[] tokens = field.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                // An empty entry, such as from a trailing comma in "a,", or an entry with more
                // than two words is rejected.
                if (tokens.Length == 0 || tokens.Length > 2)
                    return false;
                // The optional second word must be asc or desc in any letter case.
                if (tokens.Length == 2 && !tokens[1].Equals("asc", StringComparison.OrdinalIgnoreCase)
                    && !tokens[1].Equals("desc", StringComparison.OrdinalIgnoreCase))
                    return false;
                // A dotted name like t.[工单编号] is checked part by part, so alias and column must
                // each pass.
                foreach (string part in tokens[0].Split('.'))
                {
                    // Brackets are removed only when something lies between them, so "[]" is kept
                    // as it is and then fails the character check.
                    string name = part.Length > 2 && part.StartsWith("[") && part.EndsWith("]") ? part.Substring(1, part.Length - 2) : part;
                    // char.IsLetterOrDigit accepts CJK letters, so Chinese column names pass,
                    // while spaces, quotes and most symbols inside a name are rejected.
                    if (name.Length == 0 || !name.All(c => char.IsLetterOrDigit(c) || c == '_'))
                        return false;
                }
            }
            // A list is accepted only when every entry passed, e.g. "t.工单编号 desc, [ID]" passes and
            // "ID; drop" fails on the semicolon.
            return true;
        }
    }
}
