/*
 * Saves a batch of valve records against an event and reads them back by the event's code.
 * AddValveWithEvent looks up the event's 事件编号 by ID in the named event table, then looks up the
 * case's 工单编号 in 工单流程状态表. It then inserts one 阀门开关信息表 row per ValveModel carrying both values.
 * GetValveOrderInfo selects the rows by 事件编号. Failures report statusCode "1004" with an EX1004
 * message.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using CityServer.Lawer;

namespace CityServer.Maintenance.Zallato.DAL
{
    /// <summary>
    /// The valves of an event (AddValveOrderInfo, AttachValveWithEvent, GetValveOrderInfo), as 026's operations of
    /// the same names keep them: rows of 阀门开关信息表 (011's) with the event's 事件编号 and the 工单编号 of its case,
    /// their columns the members of ValveModel.
    /// </summary>
    public static class ValveOper
    {
        /// <summary>
        /// The column names also serve as parameter names (the column prefixed with @). They must
        /// stay in the same order as the values array built in AddValveWithEvent.
        /// </summary>
        static readonly string[] Columns = { "编号", "GIS图层", "坐标", "口径", "地理位置", "阀门状态", "最新阀门状态", "关阀人", "关阀时间", "关阀图片", "关阀描述",
            "开阀人", "开阀时间", "开阀图片", "开阀描述", "开关圈数", "最新开关圈数", "开关度数", "最新开关度数" };

        public static Status AddValveWithEvent(string eventTable, string eventId, List<ValveModel> items)
        {
            Status status = new Status();
            // A blank eventId, or a null or empty list, fails before any query runs.
            if (string.IsNullOrWhiteSpace(eventId) || items == null || items.Count == 0)
            {
                status.statusCode = "1004";
                status.errMsg = "EX1004：事件ID和阀门列表不能为空";
                return status;
            }
            string errMsg;
            // A table name cannot be a parameter, so it is bracketed and any ] is doubled. A null
            // eventTable becomes the empty name [].
            string eventCode = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 事件编号 from [" + (eventTable ?? "").Replace("]", "]]") + "] where ID = @id",
                new[] { new SqlParameter("@id", eventId) }, out errMsg));
            // No code means no row, a null code, or a failed lookup. In any of these cases nothing
            // is inserted.
            if (string.IsNullOrEmpty(eventCode))
            {
                status.statusCode = "1004";
                status.errMsg = "EX1004：阀门信息上报失败" + errMsg;
                return status;
            }
            // caseNo is empty when no workflow row has this event code. The rows are then still
            // inserted, with NULL in 工单编号. The errMsg from this lookup is overwritten by the
            // inserts.
            string caseNo = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 工单编号 from 工单流程状态表 where 事件编号 = @code",
                new[] { new SqlParameter("@code", eventCode) }, out errMsg));
            // The resulting statement ends with "values (@事件编号, @工单编号, @编号, @GIS图层, …)", one
            // placeholder per column.
            string sql = "insert into 阀门开关信息表 (事件编号, 工单编号, " + string.Join(", ", Columns) + ") values (@事件编号, @工单编号, @" + string.Join(", @", Columns) + ")";
            foreach (ValveModel item in items)
            {
                // The values must line up with Columns by position. Moving one without the other
                // stores fields in the wrong columns.
                string[] values = { item.编号, item.GIS图层, item.坐标, item.口径, item.地理位置, item.阀门状态, item.最新阀门状态, item.关阀人, item.关阀时间, item.关阀图片,
                    item.关阀描述, item.开阀人, item.开阀时间, item.开阀图片, item.开阀描述, item.开关圈数, item.最新开关圈数, item.开关度数, item.最新开关度数 };
                // New SqlParameter objects are built for each row, because one parameter cannot be
                // attached to two commands' collections.
                List<SqlParameter> paras = new List<SqlParameter> { Para("@事件编号", eventCode), Para("@工单编号", caseNo) };
                for (int i = 0; i < Columns.Length; i++)
                {
                    paras.Add(Para("@" + Columns[i], values[i]));
                }
                // The method returns at the first insert that affects no row. Rows inserted by
                // earlier iterations are not removed here.
                if (DataBaseHelper.ExecuteNonQuery(sql, paras.ToArray(), out errMsg) < 1)
                {
                    status.statusCode = "1004";
                    status.errMsg = "EX1004：阀门信息上报失败" + errMsg;
                    return status;
                }
            }
            return status;
        }

        public static List<ValveModel> GetValveOrderInfo(string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // A blank code returns null rather than an empty list, as does a failed query, so
            // callers must check for null.
            if (string.IsNullOrWhiteSpace(eventCode))
            {
                statusCode = "1004";
                errMsg = "EX1004：事件编号不能为空";
                return null;
            }
            // Rows come back ordered by ID.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select ID, 事件编号, 工单编号, " + string.Join(", ", Columns) + " from 阀门开关信息表 where 事件编号 = @code order by ID",
                new[] { new SqlParameter("@code", eventCode) }, out errMsg);
            if (dt == null || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                return null;
            }
            List<ValveModel> list = new List<ValveModel>();
            foreach (DataRow dr in dt.Rows)
            {
                // ID goes through DBTool.ToInt, and the two time columns go through
                // DBTool.ToDateString. Everything else is read as a string.
                list.Add(new ValveModel
                {
                    ID = DBTool.ToInt(dr["ID"]), 事件编号 = DBTool.ToString(dr["事件编号"]), 工单编号 = DBTool.ToString(dr["工单编号"]), 编号 = DBTool.ToString(dr["编号"]),
                    GIS图层 = DBTool.ToString(dr["GIS图层"]), 坐标 = DBTool.ToString(dr["坐标"]), 口径 = DBTool.ToString(dr["口径"]), 地理位置 = DBTool.ToString(dr["地理位置"]),
                    阀门状态 = DBTool.ToString(dr["阀门状态"]), 最新阀门状态 = DBTool.ToString(dr["最新阀门状态"]), 关阀人 = DBTool.ToString(dr["关阀人"]),
                    关阀时间 = DBTool.ToDateString(dr["关阀时间"]), 关阀图片 = DBTool.ToString(dr["关阀图片"]), 关阀描述 = DBTool.ToString(dr["关阀描述"]),
                    开阀人 = DBTool.ToString(dr["开阀人"]), 开阀时间 = DBTool.ToDateString(dr["开阀时间"]), 开阀图片 = DBTool.ToString(dr["开阀图片"]),
                    开阀描述 = DBTool.ToString(dr["开阀描述"]), 开关圈数 = DBTool.ToString(dr["开关圈数"]), 最新开关圈数 = DBTool.ToString(dr["最新开关圈数"]),
                    开关度数 = DBTool.ToString(dr["开关度数"]), 最新开关度数 = DBTool.ToString(dr["最新开关度数"])
                });
            }
            return list;
        }

        static SqlParameter Para(string name, string value)
        {
            // Null and "" become DBNull, so blank valve fields are stored as NULL.
            return new SqlParameter(name, string.IsNullOrEmpty(value) ? (object)System.DBNull.Value : value);
        }
    }
}
