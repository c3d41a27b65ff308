/*
 * Copies map coordinates from GIS layer tables onto water meters that lack X or Y, and back-fills
 * the reading period (抄表周期) from the revenue system into the local meter ledger and the yearly
 * reading tables. Both public methods build SQL text with values escaped by SqlText and run it
 * through DataBaseHelper, using the GIS connection and the "usercharge" connection. They report
 * their outcome as a string, which is empty on success and holds a message otherwise. Failures of
 * the individual update statements are not checked; their messages go into out variables that are
 * then overwritten.
 */
using CityServer.Lawer;
using System.Data;
using System;
using System.Linq;

namespace CityServer.SOLVEVEX.DAL
{
    public class DmaDataOper
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, for example
        /// a'b becomes a''b; null passes through as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Resolves the layer name(s) to feature class IDs, then for each class looks up every
        /// meter lacking X or Y in table MA{FCLSID} and writes the first match's coordinates back
        /// by OID. Returns an empty string on success, or a message on bad input, a failed lookup
        /// or an exception.
        /// </summary>
        public string UpdateUserXYByWaterNo(string layerName)
        {
            string retStr = "";
            string msg = "";
            //获取gis数据库链接
            string conn = ConnectionStringManager.GDBConnectionString;
            // Both the layer name and the GIS connection string are required; either one blank
            // ends the call with a message before any query runs.
            if (string.IsNullOrWhiteSpace(layerName) || string.IsNullOrWhiteSpace(conn))
            {
                retStr = "图层名不能为空,并且需配置gis数据库链接标签！";
                return retStr;
            }
            string ip = conn.Split('\'')[1];
            //根据图层名查表名
            string sql = string.Format(@"select [FCLSID] from [DLGW].[MPDB_FCLS] where Name='{0}'", SqlText(layerName));
            
            // A comma-separated list becomes an OR of name tests, for example "A,B" gives (Name =
            // 'A' or Name = 'B'); the parts are not trimmed, so spaces after commas stay in the
            // names.
            if(layerName.Contains(','))
            {
                int count = layerName.Split(',').Length;
                System.Collections.Generic.List<string> strList = new System.Collections.Generic.List<string>();
                for (int i = 0; i < count; i++)
                {
                    strList.Add("Name = '" + SqlText(layerName.Split(',')[i]) + "'");
                }

                sql = string.Format(@"select [FCLSID] from [DLGW].[MPDB_FCLS] where ({0})", string.Join(" or ", strList.ToArray()));
            }

            
            // A null table or zero rows means no layer matched, so the method stops before
            // touching the meter ledger.
            DataTable dt_fcls = DataBaseHelper.ExecuteDataTable(sql, conn, out msg);
            if (dt_fcls == null || dt_fcls.Rows.Count < 1)
            {
                retStr = "获取" + layerName + "对应的gis数据库表失败，请联系gis系统管理员！";
                return retStr;
            }

            try
            {
                string userConn = ConnectionStringManager.GetConnString("usercharge");
                // Loaded once before the loops, so a meter given coordinates from the first class
                // is still tried against every later class, and a later match overwrites the
                // earlier one.
                DataTable dt_WaterMeterInfo = DataBaseHelper.ExecuteDataTable("select * from WaterMeterInfo where (X is NULL or Y is NULL)", userConn, out msg);
                
                
                foreach (DataRow row in dt_fcls.Rows)
                {
                    string fclsID = DBTool.ToString(row["FCLSID"]);
                    foreach (DataRow waterInfo in dt_WaterMeterInfo.Rows)
                    {
                        string 水表号ID = DBTool.ToString(waterInfo["OID"]);
                        string 水表号 = DBTool.ToString(waterInfo["用户号"]);
                        // The class ID forms the table name, and the GIS 备注 column is matched
                        // against the meter's user number (用户号), not its meter number.
                        DataTable dt_XY = DataBaseHelper.ExecuteDataTable(@"select 横坐标,纵坐标 from [dbo].[MA" + fclsID + @"] where 备注 = '" + SqlText(水表号) + "'", conn, out msg);
                        if (dt_XY == null || dt_XY.Rows.Count < 1)
                        {
                            // Meters with no matching point are skipped and keep their empty
                            // coordinates.
                            continue;
                        }
                        //将数据更新到水表台账中
                        string X1 = DBTool.ToString(dt_XY.Rows[0]["横坐标"]);
                        string Y1 = DBTool.ToString(dt_XY.Rows[0]["纵坐标"]);
                        // Only the first matching point is used; the row is keyed by the ledger's
                        // OID identity value.
                        DataBaseHelper.ExecuteNonQuery(@"update WaterMeterInfo set X = '" + SqlText(X1) + @"',Y = '" + SqlText(Y1) + @"' where OID = '" + SqlText(水表号ID) + @"'", userConn, out msg);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception ends all remaining updates; rows already updated stay changed.
                retStr = "程序异常，错误消息为：" + ex.Message;
            }

            return retStr;

        }

        /// <summary>
        /// 获取营收中，某段时间内的抄表数据并赋值到本地抄表信息表（WaterUseInfo）
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public string UpdateLSData(string startTime, string endTime)
        {
            // A blank start or end replaces both, so the window runs from the first of the current
            // month at 00:00:00 to the current time.
            if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
            {
                startTime = DateTime.Now.ToString("yyyy-MM") + "-01 00:00:00";
                endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            string userConn = ConnectionStringManager.GetConnString("usercharge");
            try
            {
                string errMsg1 = "";

                // The dates sit inside a literal that is itself inside the OPENQUERY text, so each
                // quote is doubled twice: once for the inner query and once for the outer literal.
                // The left join keeps users with no reading in the window, with a null reading
                // date.
                string strOracle =
                   @"SELECT cast(户号 as varchar(50)) as  用户号,
                            户名 用户名,
                            用户类型,
                            用户状态,
                            用户地址,
                            联系人,
                            联系电话,
                            cast(表身号 as varchar(50)) as  水表号,
                            水表厂家,
                            水表状态,
                            cast(所属公司 as varchar(50)) as  所属公司,
                            所属营业所,
                            表册号,
                            本期抄表日 抄表日期,
                            上期行至 水表起度,
                            本期行至 水表止度,
                            抄表员,
                            抄表周期,
                            抄表周期2
                    FROM OPENQUERY(SQL_ORACLE ,'SELECT y.*,
                             s.本期抄表日,s.上期行至,
                             s.本期行至,s.抄表员 as 抄表员2,s.抄表周期 as 抄表周期2  FROM zd_yhxx y left join zd_cbxx s on y.户号 = s.户号 and y.所属公司 = s.所属公司 and s.本期抄表日 >= ''" + SqlText(SqlText(startTime)) + "'' and s.本期抄表日 <= ''" + SqlText(SqlText(endTime)) + "''')";

                DataTable dt_LSData = DataBaseHelper.ExecuteDataTable(strOracle, userConn, out errMsg1);

                // Each returned row drives up to two updates: the user's period in the ledger,
                // then the matching reading row in that year's table.
                foreach (DataRow LsDataRow in dt_LSData.Rows)
                {
                    string 用户号 = DBTool.ToString(LsDataRow["用户号"]);
                    string 水表号 = DBTool.ToString(LsDataRow["水表号"]);
                    string 抄表日期 = DBTool.ToString(LsDataRow["抄表日期"]);
                    string 抄表周期 = DBTool.ToString(LsDataRow["抄表周期"]);
                    string 抄表周期yx = DBTool.ToString(LsDataRow["抄表周期2"]);
                    // Rows without a reading date are users with no reading in the window and are
                    // skipped.
                    if (string.IsNullOrWhiteSpace(抄表日期))
                        continue;
                    // The ledger period comes from the user record (抄表周期), keyed by user number
                    // alone, so every meter row for that user is updated.
                    DataBaseHelper.ExecuteNonQuery("update WaterMeterInfo set 抄表周期 = '" + SqlText(抄表周期) + "' where 用户号 = '" + SqlText(用户号) + "'", userConn, out errMsg1);
                    
                    // The reading date selects the yearly table, for example a reading in year
                    // 2024 goes to WaterUseInfo2024; an unparseable date throws and the catch ends
                    // the loop.
                    string year = Convert.ToDateTime(抄表日期).ToString("yyyy");
                    string tabelName = "WaterUseInfo" + year;
                    // The reading record's own period (抄表周期2) is preferred, with the user's period
                    // as fallback when the record has none.
                    if (string.IsNullOrWhiteSpace(抄表周期yx))
                        抄表周期yx = 抄表周期;
                    DataBaseHelper.ExecuteNonQuery("update " + tabelName + " set 抄表周期 = '" + SqlText(抄表周期yx) + "' where UserNo = '" + SqlText(用户号) + "' and ReadTime = '" + SqlText(抄表日期) + "'", userConn, out errMsg1);
                }
            }
            catch (Exception ex)
            {
                // Returns the exception message in place of the empty success string; rows handled
                // before the failure keep their updates.
                return ex.Message;
            }
            return "";
        }
    }
}
