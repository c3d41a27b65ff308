/*
 * Upserts batches of welding-machine records into two tables, 焊机热熔数据记录表 and 焊机电熔数据记录表, with one
 * MERGE statement per record. Both sync methods follow the same path. They read the connection
 * string once and walk the list in order. Each field becomes a quoted literal through SqlValue,
 * and the statement runs before the next item is touched. Records are keyed on machine number plus
 * weld sequence number, so sending a record again updates its row instead of adding one. The
 * methods share no state, and the returned Status only leaves 0000 when an exception escapes the
 * loop.
 */
using CityServer.Lawer;
using CityServer.IxreDex.Model;
using System.Collections.Generic;

namespace CityServer.IxreDex.DAL
{
    /// <summary>
    /// Holds no fields: every call builds its own Status and connection string, so one instance can
    /// serve any number of calls. The two sync methods differ only in the target table and the
    /// columns they carry.
    /// </summary>
    public class HanJieOper
    {
      
        /// <summary>
        /// Sends one statement and one database round trip per item, in list order, with no
        /// transaction around the loop. If item 3 of 5 throws, items 1 and 2 are already written,
        /// items 4 and 5 are never sent, and the caller sees only 1004 with the exception text.
        /// </summary>
        public Status SyncWeldingMchineForHot(List<WeldingMchineModal> data)
        {
            // Starts as success, with code 0000 and an empty message; only the catch block below
            // changes these values.
            Status status = new Status();
            status.statusCode = "0000";
            status.errMsg = "";
            string msg= "";
            string dbName = ConnectionStringManager.GetConnString("SxgcProjectDB");//使用主数据库 
            // Everything from reading data.Count to executing each statement sits inside this try.
            // Any exception, including one from a null list, is turned into the returned status
            // instead of reaching the caller.
            try
            {
                // An empty list skips the loop and returns 0000 with nothing written. A null list
                // throws on data.Count, and the catch reports that as 1004.
                if (data.Count > 0)
                {
                    // Items are applied strictly in order, so duplicates in one list resolve to
                    // the last one. For example, two items with hjbh H1 and hjxh 7: the first
                    // inserts the row and the second updates it with its own values.
                    for (int i = 0; i < data.Count; i++)
                    {
                        WeldingMchineModal item = data[i];
                        // The USING clause turns the item into a one-row source B, which matches A
                        // when both 焊机编号 (item.hjbh) and 焊接序号 (item.hjxh) are equal. On a match
                        // every column is overwritten from the item, the key columns included;
                        // otherwise a row is inserted. The INSERT values are matched to the column
                        // list by position, so adding a field means adding it to all three parts
                        // in the same order. Every value goes in as a quoted text literal, so a
                        // null field is stored as an empty string, not NULL, and any conversion to
                        // a column's type is left to the database.
                        string sql = "merge into 焊机热熔数据记录表 A using (select '" + SqlValue(item.xmhkh) + "' [项目焊口号],'" + SqlValue(item.hkbh) + "' [焊口编号],'" + SqlValue(item.hjxh) + "' [焊接序号]\r\n" +
                                                "                                ,'" + SqlValue(item.xmbh) + "' [项目编号] ,'" + SqlValue(item.xmmc) + "' [项目名称],'" + SqlValue(item.hjbh) + "' [焊机编号],'" + SqlValue(item.hjlx) + "' [焊机类型]\r\n" +
                                                "                                ,'" + SqlValue(item.hjsj) + "' [焊接时间],'" + SqlValue(item.bhhjbh) + "' [补焊焊机编号],'" + SqlValue(item.hjjg) + "' [焊机结果],'" + SqlValue(item.hjbz) + "' [焊接标准],'" + SqlValue(item.ccb) + "' [[尺寸比(SDR)]\r\n" +
                                                "                                ,'" + SqlValue(item.cz) + "' [材质] ,'" + SqlValue(item.gj) + "' [管径(DN)],'" + SqlValue(item.gcys) + "' [管材颜色], '" + SqlValue(item.gcpc) + "' [管材批次], '" + SqlValue(item.gccj) + "' [管材厂家]\r\n" +
                                                "                                ,'" + SqlValue(item.hjwd) + "' [环境温度(℃)], '" + SqlValue(item.sdhjwd) + "' [设定焊接温度(℃)], '" + SqlValue(item.sjhjwd) + "' [实际焊接温度(℃)], '" + SqlValue(item.tdy) + "' [拖动压(Mpa)]\r\n" +
                                                "                                ,'" + SqlValue(item.hjzyl) + "' [焊接总压力(Mpa)],'" + SqlValue(item.sdhjyl) + "' [设定焊接压力(Mpa)],'" + SqlValue(item.jbwy) + "' [卷边位移(mm)],'" + SqlValue(item.sdjbsj) + "' [设定卷边时间(S)]\r\n" +
                                                "                                ,'" + SqlValue(item.jbsj) + "' [卷边时间(S)],'" + SqlValue(item.sdjbyl) + "' [设定卷边压力(Mpa)],'" + SqlValue(item.sjjbyl) + "' [实际卷边压力(Mpa)],'" + SqlValue(item.sdxrsj) + "' [设定吸热时间(S)],'" + SqlValue(item.sjxrsj) + "' [实际吸热时间(S)]\r\n" +
                                                "                                ,'" + SqlValue(item.sdxryl) + "' [设定吸热压力(Mpa)],'" + SqlValue(item.sjxryl) + "'[实际吸热压力(Mpa)],'" + SqlValue(item.qhsj) + "' [切换时间(S)],'" + SqlValue(item.sysj) + "' [升压时间(S)]\r\n" +
                                                "                                ,'" + SqlValue(item.sdlqsj) + "' [设定冷却时间(S)],'" + SqlValue(item.sjlqsj) + "' [实际冷却时间(S)],'" + SqlValue(item.wgjc) + "' [外观检查],'" + SqlValue(item.hjwz) + "' [焊接位置(La,Lo)]\r\n" +
                                                "                                ,'" + SqlValue(item.mgwz) + "' [埋管位置(La,Lo)],'" + SqlValue(item.wdfx) + "' [纬度方向],'" + SqlValue(item.jdfx) + "' [经度方向],'" + SqlValue(item.fztdy) + "' [峰值拖动压(Mpa)]) B\r\n" +

                                                "                                on(A.焊机编号 = B.焊机编号 and A.焊接序号 = B.焊接序号) when matched then update set [项目焊口号] = '" + SqlValue(item.xmhkh) + "',[焊口编号] = '" + SqlValue(item.hkbh) + "'\r\n" +
                                                "                                ,[焊接序号] = '" + SqlValue(item.hjxh) + "',[项目编号] = '" + SqlValue(item.xmbh) + "',[项目名称] = '" + SqlValue(item.xmmc) + "'\r\n" +
                                                "                                ,[焊机编号] = '" + SqlValue(item.hjbh) + "',[焊机类型] = '" + SqlValue(item.hjlx) + "',[焊接时间] = '" + SqlValue(item.hjsj) + "',[补焊焊机编号] ='" + SqlValue(item.bhhjbh) + "'\r\n" +
                                                "                                ,[焊机结果] = '" + SqlValue(item.hjjg) + "',[焊接标准] = '" + SqlValue(item.hjbz) + "',[[尺寸比(SDR)] = '" + SqlValue(item.ccb) + "',[材质] = '" + SqlValue(item.cz) + "'\r\n" +
                                                "                                ,[管径(DN)] = '" + SqlValue(item.gj) + "',[管材颜色] = '" + SqlValue(item.gcys) + "',[管材批次] = '" + SqlValue(item.gcpc) + "',[管材厂家] = '" + SqlValue(item.gccj) + "' \r\n" +
                                                "                                ,[环境温度(℃)] = '" + SqlValue(item.hjwd) + "',[设定焊接温度(℃)] = '" + SqlValue(item.sdhjwd) + "',[实际焊接温度(℃)] = '" + SqlValue(item.sjhjwd) + "'\r\n" +
                                                "                                ,[拖动压(Mpa)] = '" + SqlValue(item.tdy) + "',[焊接总压力(Mpa)] = '" + SqlValue(item.hjzyl) + "',[设定焊接压力(Mpa)] = '" + SqlValue(item.sdhjyl) + "'\r\n" +
                                                "                                ,[卷边位移(mm)] = '" + SqlValue(item.jbwy) + "',[设定卷边时间(S)] = '" + SqlValue(item.sdjbsj) + "',[卷边时间(S)] = '" + SqlValue(item.jbsj) + "'\r\n" +
                                                "                                ,[设定卷边压力(Mpa)] = '" + SqlValue(item.sdjbyl) + "',[实际卷边压力(Mpa)] = '" + SqlValue(item.sjjbyl) + "',[设定吸热时间(S)] = '" + SqlValue(item.sdxrsj) + "',[实际吸热时间(S)] = '" + SqlValue(item.sjxrsj) + "' \r\n" +
                                                "                                ,[设定吸热压力(Mpa)] = '" + SqlValue(item.sdxryl) + "',[实际吸热压力(Mpa)] = '" + SqlValue(item.sjxryl) + "',[切换时间(S)] = '" + SqlValue(item.qhsj) + "'\r\n" +
                                                "                                ,[升压时间(S)] = '" + SqlValue(item.sysj) + "',[设定冷却时间(S)] = '" + SqlValue(item.sdlqsj) + "',[实际冷却时间(S)] = '" + SqlValue(item.sjlqsj) + "'\r\n" +
                                                "                                ,[外观检查] = '" + SqlValue(item.wgjc) + "',[焊接位置(La,Lo)] = '" + SqlValue(item.hjwz) + "',[埋管位置(La,Lo)] = '" + SqlValue(item.mgwz) + "'\r\n" +
                                                "                                ,[纬度方向] = '" + SqlValue(item.wdfx) + "',[经度方向] = '" + SqlValue(item.jdfx) + "',[峰值拖动压(Mpa)] = '" + SqlValue(item.fztdy) + "'  \r\n" +
                                                "                                when not matched then insert([项目焊口号],[焊口编号],[焊接序号],[项目编号],[项目名称],[焊机编号],[焊机类型],[焊接时间],\r\n" +
                                                "                                [补焊焊机编号],[焊机结果],[焊接标准],[[尺寸比(SDR)],[材质],[管径(DN)],[管材颜色]\r\n" +
                                                "                                ,[管材批次],[管材厂家],[环境温度(℃)],[设定焊接温度(℃)] ,[实际焊接温度(℃)]\r\n" +
                                                "                                ,[拖动压(Mpa)],[焊接总压力(Mpa)],[设定焊接压力(Mpa)],[卷边位移(mm)],[设定卷边时间(S)]\r\n" +
                                                "                                ,[卷边时间(S)] ,[设定卷边压力(Mpa)],[实际卷边压力(Mpa)],[设定吸热时间(S)],[实际吸热时间(S)] ,[设定吸热压力(Mpa)]\r\n" +
                                                "                                ,[实际吸热压力(Mpa)],[切换时间(S)],[升压时间(S)] ,[设定冷却时间(S)] ,[实际冷却时间(S)] ,[外观检查] ,[焊接位置(La,Lo)]\r\n" +
                                                "                                ,[埋管位置(La,Lo)] ,[纬度方向],[经度方向] ,[峰值拖动压(Mpa)]) values('"

                                                + SqlValue(item.xmhkh) + "','" + SqlValue(item.hkbh) + "','" + SqlValue(item.hjxh) + "','" + SqlValue(item.xmbh) + "'\r\n" +
                                                "                                ,'" + SqlValue(item.xmmc) + "','" + SqlValue(item.hjbh) + "','" + SqlValue(item.hjlx) + "','" + SqlValue(item.hjsj) + "','" + SqlValue(item.bhhjbh) + "','" + SqlValue(item.hjjg) + "','" + SqlValue(item.hjbz) + "','" + SqlValue(item.ccb) + "','" + SqlValue(item.cz) + "'\r\n" +
                                                "                                ,'" + SqlValue(item.gj) + "','" + SqlValue(item.gcys) + "', '" + SqlValue(item.gcpc) + "', '" + SqlValue(item.gccj) + "', '" + SqlValue(item.hjwd) + "', '" + SqlValue(item.sdhjwd) + "', '" + SqlValue(item.sjhjwd) + "', '" + SqlValue(item.tdy) + "'\r\n" +
                                                "                                ,'" + SqlValue(item.hjzyl) + "','" + SqlValue(item.sdhjyl) + "','" + SqlValue(item.jbwy) + "','" + SqlValue(item.sdjbsj) + "','" + SqlValue(item.jbsj) + "','" + SqlValue(item.sdjbyl) + "','" + SqlValue(item.sjjbyl) + "','" + SqlValue(item.sdxrsj) + "','" + SqlValue(item.sjxrsj) + "'\r\n" +
                                                "                                ,'" + SqlValue(item.sdxryl) + "','" + SqlValue(item.sjxryl) + "','" + SqlValue(item.qhsj) + "','" + SqlValue(item.sysj) + "','" + SqlValue(item.sdlqsj) + "','" + SqlValue(item.sjlqsj) + "','" + SqlValue(item.wgjc) + "','" + SqlValue(item.hjwz) + "'\r\n" +
                                                "                                ,'" + SqlValue(item.mgwz) + "','" + SqlValue(item.wdfx) + "','" + SqlValue(item.jdfx) + "','" + SqlValue(item.fztdy) + "'\r\n" +
                                                
                                                "                                );";
                        // Runs this item's statement before the next item's SQL is built, so the
                        // database sees the records one at a time in list order.
                        int num = DataBaseHelper.ExecuteNonQuery(sql, dbName, out msg);
                    }
                }

                
               
            
            }
            catch (System.Exception ex)
            {
                // 1004 covers any exception from building or running a statement. The message is
                // the exception text prefixed with 异常：, and statements already executed for
                // earlier items are not undone here.
                status.statusCode = "1004";
                status.errMsg = "异常：" + ex.Message;
            }
            // Reached on every path, because the catch above turns exceptions into this status
            // instead of rethrowing them.
            return status;
        }

        /// <summary>
        /// Same upsert flow as the method above: the same 焊机编号 plus 焊接序号 key, one statement per
        /// item, and no transaction. Only the target table and the column set differ, with
        /// pipe-fitting, voltage, current and temperature-compensation fields in place of the
        /// pressure and timing ones.
        /// </summary>
        public Status SyncWeldingMchineForElectricity(List<WeldingMchineModalForElectricity> data)
        {
            Status status = new Status();
            status.statusCode = "0000";
            status.errMsg = "";
            string msg = "";
            // Resolved once per call; every MERGE in the loop below runs against this same
            // connection string.
            string dbName = ConnectionStringManager.GetConnString("SxgcProjectDB");//使用主数据库 
            try
            {
                // An empty list returns 0000 without touching the database, and a null list is
                // reported as 1004 through the catch below.
                if (data.Count > 0)
                {
                    for (int i = 0; i < data.Count; i++)
                    {
                        WeldingMchineModalForElectricity item = data[i];
                        // The USING select, the UPDATE SET list and the INSERT column and value
                        // lists must stay in step. Values are placed by position, so a field added
                        // to one part but not the others shifts or drops data. wdbc feeds the 温度补偿
                        // column for below 20℃ and wdbc2 the one for 20℃ and above. As in the
                        // hot-melt method, null fields are stored as empty strings.
                        string sql = "merge into 焊机电熔数据记录表 A using (select '" + SqlValue(item.xmhkh) + "' [项目焊口号],'" + SqlValue(item.hkbh) + "' [焊口编号],'" + SqlValue(item.hjxh) + "' [焊接序号]\r\n" +
                                                "                                ,'" + SqlValue(item.xmbh) + "' [项目编号] ,'" + SqlValue(item.xmmc) + "' [项目名称],'" + SqlValue(item.hjbh) + "' [焊机编号],'" + SqlValue(item.hjlx) + "' [焊机类型]\r\n" +
                                                "                                ,'" + SqlValue(item.hjsj) + "' [焊接时间],'" + SqlValue(item.bhhjbh) + "' [补焊焊机编号],'" + SqlValue(item.hjjg) + "' [焊接结果],'" + SqlValue(item.gjlx) + "' [管件类型],'" + SqlValue(item.gjtm) + "' [管件条码] \r\n" +
                                                "                                ,'" + SqlValue(item.sdhjdy) + "' [设定焊接电压(V)],'" + SqlValue(item.sjhjdy) + "' [实际焊接电压(V)],'" + SqlValue(item.sjhjdl) + "' [实际焊接电流(A)],'" + SqlValue(item.sdhjsj) + "' [设定焊接时间(S)]\r\n" +
                                                "                                ,'" + SqlValue(item.sjhjsj) + "'[实际焊接时间(S)] ,'" + SqlValue(item.hjwd) + "' [环境温度(℃)],'" + SqlValue(item.wdbc) + "' [温度补偿(<20℃],'" + SqlValue(item.wdbc2) + "' [温度补偿(≥20℃)]\r\n" +
                                                "                                ,'" + SqlValue(item.hjwz) + "' [焊接位置(La,Lo)] ,'" + SqlValue(item.mgwz) + "' [埋管位置(La,Lo)],'" + SqlValue(item.wdfx) + "' [纬度方向],'" + SqlValue(item.jdfx) + "' [经度方向],'" + SqlValue(item.hjbz) + "' \r\n" +
                                                "                                [焊接标准]) B on(A.焊机编号 = B.焊机编号 and A.焊接序号 = B.焊接序号) when matched then update set [项目焊口号] = '" + SqlValue(item.xmhkh) + "'\r\n" +
                                                "                                ,[焊口编号] = '" + SqlValue(item.hkbh) + "',[焊接序号] = '" + SqlValue(item.hjxh) + "',[项目编号] ='" + SqlValue(item.xmbh) + "'   \r\n" +
                                                "                                ,[项目名称] = '" + SqlValue(item.xmmc) + "',[焊机编号] = '" + SqlValue(item.hjbh) + "',[焊机类型] = '" + SqlValue(item.hjlx) + "',[焊接时间] = '" + SqlValue(item.hjsj) + "'\r\n" +
                                                "                                ,[补焊焊机编号] = '" + SqlValue(item.bhhjbh) + "',[焊接结果] = '" + SqlValue(item.hjjg) + "',[管件类型] = '" + SqlValue(item.gjlx) + "',[管件条码] = '" + SqlValue(item.gjtm) + "'  \r\n" +
                                                "                                ,[设定焊接电压(V)] = '" + SqlValue(item.sdhjdy) + "',[实际焊接电压(V)] = '" + SqlValue(item.sjhjdy) + "',[实际焊接电流(A)] = '" + SqlValue(item.sjhjdl) + "' \r\n" +
                                                "                                ,[设定焊接时间(S)] = '" + SqlValue(item.sdhjsj) + "',[实际焊接时间(S)] = '" + SqlValue(item.sjhjsj) + "',[环境温度(℃)] = '" + SqlValue(item.hjwd) + "'\r\n" +
                                                "                                ,[温度补偿(<20℃] = '" + SqlValue(item.wdbc) + "',[温度补偿(≥20℃)] = '" + SqlValue(item.wdbc2) + "',[焊接位置(La,Lo)] = '" + SqlValue(item.hjwz) + "' \r\n" +
                                                "                                ,[埋管位置(La,Lo)] = '" + SqlValue(item.mgwz) + "',[纬度方向] = '" + SqlValue(item.wdfx) + "',[经度方向] = '" + SqlValue(item.jdfx) + "',[焊接标准] = '" + SqlValue(item.hjbz) + "' \r\n" +
                                                "                                when not matched then insert([项目焊口号],[焊口编号],[焊接序号],[项目编号],[项目名称],[焊机编号],[焊机类型],[焊接时间],\r\n" +
                                                "                                [补焊焊机编号],[焊接结果],[管件类型] ,[管件条码] ,[设定焊接电压(V)],[实际焊接电压(V)],[实际焊接电流(A)],[设定焊接时间(S)]\r\n" +
                                                "                                ,[实际焊接时间(S)] ,[环境温度(℃)],[温度补偿(<20℃],[温度补偿(≥20℃)] ,[焊接位置(La,Lo)]\r\n" +
                                                "                                ,[埋管位置(La,Lo)] ,[纬度方向],[经度方向],[焊接标准]) values('"

                                                + SqlValue(item.xmhkh) + "','" + SqlValue(item.hkbh) + "','" + SqlValue(item.hjxh) + "','" + SqlValue(item.xmbh) + "'\r\n" +
                                                "                                ,'" + SqlValue(item.xmmc) + "','" + SqlValue(item.hjbh) + "','" + SqlValue(item.hjlx) + "','" + SqlValue(item.hjsj) + "','" + SqlValue(item.bhhjbh) + "','" + SqlValue(item.hjjg) + "','" + SqlValue(item.gjlx) + "','" + SqlValue(item.gjtm) + "','" + SqlValue(item.sdhjdy) + "'\r\n" +
                                                "                                ,'" + SqlValue(item.sjhjdy) + "','" + SqlValue(item.sjhjdl) + "','" + SqlValue(item.sdhjsj) + "','" + SqlValue(item.sjhjsj) + "','" + SqlValue(item.hjwd) + "','" + SqlValue(item.wdbc) + "','" + SqlValue(item.wdbc2) + "'\r\n" +
                                                "                                ,'" + SqlValue(item.hjwz) + "','" + SqlValue(item.mgwz) + "','" + SqlValue(item.wdfx) + "','" + SqlValue(item.jdfx) + "','" + SqlValue(item.hjbz) + "'\r\n" +

                                                "                                );";
                        // Executed per item as above, so an exception partway through leaves the
                        // earlier records of this list already in the table.
                        int num = DataBaseHelper.ExecuteNonQuery(sql, dbName, out msg);
                    }
                }



            }
            catch (System.Exception ex)
            {
                // Same failure contract as the hot-melt method: code 1004, with the exception
                // message after 异常：.
                status.statusCode = "1004";
                status.errMsg = "异常：" + ex.Message;
            }
            return status;
        }

        /// <summary>
        /// Prepares any value for a single-quoted SQL literal: null becomes an empty string and
        /// each ' is doubled. For example, a'b becomes a''b, so the literal reads 'a''b'.
        /// Non-string values go through ToString(), whose output for numbers and dates depends on
        /// the current culture.
        /// </summary>
        private static string SqlValue(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
