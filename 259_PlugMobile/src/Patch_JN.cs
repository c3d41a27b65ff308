/*
 * Reads and updates two kinds of maintenance work orders (the JINANFIXINFO and JINANANLOUINFO
 * tables), stores locator geometry for an order, and handles water-meter reading plans, by
 * building SQL text that runs through DatabaseDAL.DatabaseHelper.PatrolDBInstance. Callers reach
 * the methods through the lazily created Instance. GetAllMaintainInfo calls GetMaintainInfo once
 * per table and bundles both results. PassMaintainInfo and RollbackMaintainInfo move one order,
 * keyed by 热线工单号, to an approved or returned state and record the approver's display name from
 * FLOW_USERS. Free-text values are passed through EscapeSqlValue before being concatenated, except
 * the meter media, which is bound as a binary parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using MelveTec.Security;

namespace Plug.Mobile
{
    public class Patch_JN
    {
        private static Patch_JN instance;
        /// <summary>
        /// Creates the single Patch_JN on first read and returns that same object on every later
        /// read.
        /// </summary>
        public static Patch_JN Instance
        {
            get{
                if (instance == null)
                {
                    instance = new Patch_JN();
                }
                return instance;
            }
        }

        /// <summary>
        /// 查询检修记录(两种工单)
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <returns></returns>
        public DataSet GetAllMaintainInfo(int userID)
        {
            try
            {
                DataSet result = new DataSet("MaintainInfo");
                DataTable tableFix = null;
                // Copy detaches the table from dsFix, because a DataTable that already belongs to
                // one DataSet cannot be added to another.
                DataSet dsFix = GetMaintainInfo(userID, "JINANFIXINFO");
                if (dsFix != null && dsFix.Tables.Count > 0)
                {
                    tableFix = dsFix.Tables[0].Copy();
                }
                else
                {
                    // An empty table keeps the result shape fixed, so a successful call returns
                    // two tables even when a query yields nothing.
                    tableFix = new DataTable();
                }
                // Tables are renamed so callers can find each result by its source table name
                // rather than by position.
                tableFix.TableName = "JINANFIXINFO";
                result.Tables.Add(tableFix);
                DataTable tableAnlou = null;
                DataSet dsAnlou = GetMaintainInfo(userID, "JINANANLOUINFO");
                if (dsAnlou != null && dsAnlou.Tables.Count > 0)
                {
                    tableAnlou = dsAnlou.Tables[0].Copy();
                }
                else
                {
                    tableAnlou = new DataTable();
                }
                tableAnlou.TableName = "JINANANLOUINFO";
                result.Tables.Add(tableAnlou);
                return result;
            }
            catch
            {
                // Any exception from either query, or from building the set, makes the whole call
                // return null instead of a partial result.
                return null;
            }
        }

        /// <summary>
        /// 查询检修记录
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="tableName">表名--暗漏工单表、检修工单表</param>
        /// <returns></returns>
        public DataSet GetMaintainInfo(int userID, string tableName)
        {
            string sqlStr="";
            switch (tableName)
            {
                case "JINANFIXINFO":
                    // Fix orders are filtered to 是否审核通过=1; PassMaintainInfo later sets this to 2
                    // and RollbackMaintainInfo sets it to -1.
                    sqlStr += Plug.Mobile.Properties.Resources.JINANFIXINFOSQL + " WHERE";
                    sqlStr += " 是否审核通过=1";
                    break;
                case "JINANANLOUINFO":
                    sqlStr += Plug.Mobile.Properties.Resources.JINANANLOUINFOSQL + " WHERE";
                    sqlStr += " 工单状态='已填写工单'";
                    break;
            }
            // Only the first department name is used. Without one, no region filter is added and
            // no ordering is applied.
            string[] arrName = MemberQuery.GetUserDepartmentName(userID);
            if (arrName.Length>0)
            {
                string partion = arrName[0];
                // A trailing 签证 is cut off so the name matches the region value, e.g. "东区签证"
                // becomes "东区".
                if (partion.EndsWith("签证"))
                {
                    partion = partion.Substring(0, partion.Length - 2);
                }
                sqlStr += " AND 漏水区域='"+EscapeSqlValue(partion)+"' order by 派工时间 desc";
            }
            return DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataSet(sqlStr);
        }

        /// <summary>
        /// 甲方审核检修信息;通过新增和通过\通过
        /// </summary>
        /// <param name="tableName">表名--暗漏工单表、检修工单表</param>
        /// <param name="infoNo">工单编号</param>
        /// <param name="deviceNo">管点编号</param>
        /// <param name="deviceType">管线规则</param>
        /// <returns></returns>
        public bool PassMaintainInfo(string tableName, string infoNo, long deviceNo, long deviceType,
            string checkDate, string userName)
        {
            string setStr = "";
            // An unknown table name returns false before any database call is made.
            switch (tableName)
            {
                case "JINANFIXINFO":
                    setStr = "是否审核通过=2";
                    break;
                case "JINANANLOUINFO":
                    setStr = "工单状态='已签证'";
                    break;
                default:
                    return false;
            }
            DataTable dsCheckTime = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(
                "select 签证时间,签证通过时间 from " + tableName + " where 热线工单号 ='" + EscapeSqlValue(infoNo) + "'");
            // Visa times are only added when they are still blank, so approving twice keeps the
            // first stamps. If no order row is found, neither time is set.
            if (dsCheckTime != null && dsCheckTime.Rows.Count > 0)
            {
                if (string.IsNullOrWhiteSpace(dsCheckTime.Rows[0]["签证时间"].ToString()))
                {
                    setStr += ",签证时间=" + "to_date('" + EscapeSqlValue(checkDate) + "','yyyy-mm-dd hh24:mi:ss')";
                }
                if (string.IsNullOrWhiteSpace(dsCheckTime.Rows[0]["签证通过时间"].ToString()))
                {
                    setStr += ",签证通过时间=" + "to_date('" + EscapeSqlValue(checkDate) + "','yyyy-mm-dd hh24:mi:ss')";
                }
            }
            // Swaps the passed staff number for the display name stored in FLOW_USERS; when no row
            // matches, the raw value is written as the approver.
            dsCheckTime = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable("select 名称 from FLOW_USERS where 工号 = '" + EscapeSqlValue(userName) + "'");
            if (dsCheckTime != null && dsCheckTime.Rows.Count > 0)
            {
                userName = dsCheckTime.Rows[0]["名称"].ToString();
            }
            string sqlStr = "";
            // -1 in either device argument means no device link, and the device columns are left
            // unchanged.
            if (deviceNo != -1 && deviceType != -1)
            {
                sqlStr = string.Format("UPDATE {0} SET {1}, 关联设备类型={2}, 关联设备编号={3},甲方审核人='{4}' WHERE 热线工单号='{5}'", tableName, setStr, deviceType, deviceNo, EscapeSqlValue(userName), EscapeSqlValue(infoNo));
            }
            else
            {
                sqlStr = string.Format("UPDATE {0} SET {1},甲方审核人='{2}' WHERE 热线工单号='{3}'", tableName, setStr, EscapeSqlValue(userName), EscapeSqlValue(infoNo));
            }
            // Returns true when at least one row was updated.
            return DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sqlStr) > 0;
        }

        /// <summary>
        /// Rebuilds a JSON-like string from att and inserts it with xy and type as a new JN_LOCATOR
        /// row. Example: {"attributes":{"A":1},"geometry":{"x":10,"y":20}} yields
        /// {"A":1,"geometry":{"x":10,"y":20},"geometryType":"esriGeometryPoint","inSR":"1"}.
        /// </summary>
        public string JoinLocationInfo(string infoNo, string att, string xy, string type)
        {
            try
            {
                StringBuilder attNew = new StringBuilder();
                attNew.Append("{");
                // The lazy pattern stops at the first "}," after "attributes":{, so nested objects
                // inside attributes are cut short. A failed match adds an empty string.
                System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(att, "\"attributes\"\\:\\{(.*?)\\},");
                attNew.Append(match.Groups[1].Value);
                attNew.Append(",");
                // Point geometry is tried first; if no x/y pair is found, the first "paths" array
                // is taken as a polyline with spatial reference wkid 1.
                match = System.Text.RegularExpressions.Regex.Match(att, "(\"x\":.*?,\"y\":.*?)}");
                if (match.Success)
                {
                    attNew.Append("\"geometry\":{" + match.Groups[1].Value + "},\"geometryType\":\"esriGeometryPoint\",\"inSR\":\"1\"}");
                }
                else
                {
                    match = System.Text.RegularExpressions.Regex.Match(att, "(\"paths\":\\[.*?])\\}");
                    attNew.Append("\"geometry\":{\"spatialReference\":{\"wkid\":1}," + match.Groups[1].Value + "},\"geometryType\":\"esriGeometryPolyline\",\"inSR\":\"1\"}");
                }

                // The next ID is taken as MAX(ID)+1. When the result does not parse as an int, for
                // example on an empty table, 0 is used.
                string id = Convert.ToString(DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteScalar("SELECT MAX(ID)+1 FROM JN_LOCATOR"));
                int intId = 0;
                if (!int.TryParse(id, out intId))
                {
                    intId = 0;
                }

                // The positional VALUES list depends on the JN_LOCATOR column order: id, order
                // number, geometry text, xy, type.
                string sqlStr = "INSERT INTO JN_LOCATOR VALUES(" + intId + ",'" + EscapeSqlValue(infoNo) + "','" + EscapeSqlValue(attNew) + "','" + EscapeSqlValue(xy) + "','" + EscapeSqlValue(type) + "')";
                intId = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sqlStr);
                return intId > 0 ? "挂接位置信息成功" : "挂接位置信息失败";

            }
            catch (Exception ex)
            {
                // Errors are returned as message text rather than thrown, so callers must check
                // the returned string.
                return "挂接失败，可能原因:\n" + ex.Message;
            }
        }

        /// <summary>
        /// 甲方审核检修信息，回退
        /// </summary>
        /// <param name="tableName">表名--暗漏工单表、检修工单表</param>
        /// <param name="infoNo">工单编号</param>
        /// <param name="rollbackInfo">回退原因</param>
        /// <returns></returns>
        public bool RollbackMaintainInfo(string tableName, string infoNo, string rollbackInfo, string userName, string checkDate)
        {
            string setStr = "";
            string strRz = "insert into ";
            string checkTime = "";
            string field = "";
            // Each table has its own log table and its own name column for the log entry: 审核人 for
            // fix orders and 签证人 for leak orders.
            switch (tableName)
            {
                case "JINANFIXINFO":
                    setStr = "是否审核通过=-1";
                    strRz += " JINANFIXRZ";
                    field = "审核人";
                    break;
                case "JINANANLOUINFO":
                    setStr = "工单状态='签证退回'";
                    strRz += " JN_ANLOURZ";
                    field = "签证人";
                    break;
                default:
                    return false;
            }
            DataTable dsCheckTime = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(
                "select 签证时间 from " + tableName + " where 热线工单号 ='" + EscapeSqlValue(infoNo) + "'");
            // Unlike PassMaintainInfo, the visa time is always overwritten with checkDate.
            setStr += ",签证时间 = " + "to_date('" + EscapeSqlValue(checkDate) + "','yyyy-mm-dd hh24:mi:ss')";
            checkTime = checkDate;
            DataTable dtName = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable("select 名称 from FLOW_USERS where 工号 = '" + EscapeSqlValue(userName) + "'");
            // Both branches write 甲方审核人; a matched FLOW_USERS row only swaps the staff number for
            // the display name.
            if (dtName != null && dtName.Rows.Count > 0)
            {
                userName = dtName.Rows[0]["名称"].ToString();
                setStr += ",甲方审核人 = '" + EscapeSqlValue(userName) + "'";
            }
            else
            {
                setStr += ",甲方审核人 = '" + EscapeSqlValue(userName) + "'";
            }
            // The log row records the order number, approver name, reason and the same checkDate
            // as the update.
            strRz += "(热线工单号," + field + ",驳回原因,签证时间) values('" + EscapeSqlValue(infoNo) + "','" + EscapeSqlValue(userName) + "','" + EscapeSqlValue(rollbackInfo) + "',to_date('" + EscapeSqlValue(checkTime) + "','yyyy-mm-dd hh24:mi:ss'))";
            int setRow = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery("UPDATE " + tableName + " SET " + setStr + " WHERE 热线工单号='" + EscapeSqlValue(infoNo) + "'");
            // The log insert runs even when the update matched no row. The method returns true
            // only when both statements affect a row.
            int insertRow = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strRz);
            return setRow > 0 && insertRow > 0;
        }

        #region   1.2、抄表任务

        /// <summary>
        /// 查询抄表计划
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        public DataSet GetWaterMeterPlans(int userID)
        {
            // Returns the inspector's plans that are neither read nor deferred and whose
            // start-to-end window contains the current database time.
            string sqlStr = "select * from 抄表计划 where 巡检员编号=" + userID + " and 是否抄表='0' and 是否缓抄='0' and 开始时间<=sysdate and 结束时间>=sysdate";
            return DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataSet(sqlStr);
        }

        /// <summary>
        /// 缓抄水表
        /// </summary>
        /// <param name="meter">水表信息</param>
        /// <returns></returns>
        public bool DeferWaterMeterPlan(WaterMeter meter)
        {
            // Marks the plan as deferred and stamps the feedback time. Success means at least one
            // plan row matched PlanID.
            string sqlStr = "update 抄表计划 set 是否缓抄='1', 反馈时间={0} where ID={1}";
            sqlStr = string.Format(sqlStr, convertToOracleDate(meter.RecordTime), meter.PlanID);
            return DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sqlStr) > 0;
        }

        /// <summary>
        /// 记录水表信息
        /// </summary>
        /// <param name="meter">水表信息</param>
        /// <returns></returns>
        public bool RecordWaterMeter(WaterMeter meter)
        {
            try
            {
                string strPath = ms.GetServiceDic() + @"\gis\UploadFiles\" + Guid.NewGuid() + @"\";

                // The plan is marked as read before the feedback insert, so a later failure
                // returns false while this update stays applied.
                DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery("update 抄表计划 set 是否抄表='1', 反馈时间=" + convertToOracleDate(meter.RecordTime) + " where ID=" + meter.PlanID);
                // The MEDIA placeholder text comes from GetDbParameter so that it matches the
                // parameter object added below. MeterValue is inserted unquoted as a number.
                string sqlStr = "INSERT INTO 抄表反馈(给水号,水表读数,备注,抄表时间,多媒体) VALUES('{0}',{1},'{2}',{3},"
                + DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("MEDIA") + ")";
                sqlStr = string.Format(sqlStr, EscapeSqlValue(meter.MeterNo), meter.MeterValue, EscapeSqlValue(meter.Remark), convertToOracleDate(meter.RecordTime));

                List<DbParameter> paras = new List<DbParameter>();
                paras.Add(DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetImageDbParameter("MEDIA"));
                if (meter.Media != null)
                {
                    paras[0].Value = meter.Media;
                }
                else
                {
                    // A missing photo is stored as database NULL instead of binding a null
                    // reference.
                    paras[0].Value = DBNull.Value;
                }
                return DatabaseDAL.DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(sqlStr, paras, System.Data.CommandType.Text) > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Relies on the current culture's default DateTime text matching the YYYY-MM-DD HH24:MI:SS
        /// mask that TO_DATE is given.
        /// </summary>
        private string convertToOracleDate(DateTime time)
        {
            return "TO_DATE('" + time.ToString() + "','YYYY-MM-DD HH24:MI:SS')";
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted literal, e.g. a'b becomes
        /// a''b. A null value becomes an empty string.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 查询以前抄表记录
        /// </summary>
        /// <param name="waterNo">给水号</param>
        /// <param name="month">月数</param>
        /// <returns></returns>
        public DataSet GetHistoryWaterMeters(string waterNo,int month)
        {
            // The month count is negated inside ADD_MONTHS, e.g. 3 gives rows read within the last
            // three months.
            return DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataSet("SELECT 水表读数,备注,抄表时间 FROM 抄表反馈 WHERE 给水号='" + EscapeSqlValue(waterNo) + "' and 抄表时间>=ADD_MONTHS(SYSDATE,-" + month+")");
        }
        #endregion       

        public bool Atest(int id)
        {
            // Reads the media blob of one feedback row by id and writes it to a new GUID-named
            // .GZIP file. It returns true whether or not a blob was found.
            byte[] buffer = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteScalar("select 多媒体 from 抄表反馈 t where id=" + id) as byte[];
            string filepath = ms.GetServiceDic() + @"\DownLoadFiles\wwj\";
            if (buffer != null)
            {
                if (!System.IO.Directory.Exists(filepath))
                {
                    System.IO.Directory.CreateDirectory(filepath);
                }
                else
                {
                    // An existing folder is deleted with all its contents and recreated, so only
                    // the newest file remains.
                    System.IO.Directory.Delete(filepath, true);
                    System.IO.Directory.CreateDirectory(filepath);
                }
                string fileName = Guid.NewGuid().ToString() + ".GZIP";
                string filepathname = filepath + fileName;

                System.IO.MemoryStream m = new System.IO.MemoryStream(buffer);//写文件

                System.IO.FileStream fileAccess = new System.IO.FileStream(filepathname, System.IO.FileMode.Create);

                m.WriteTo(fileAccess);
                m.Close();
                fileAccess.Close();
                m = null; fileAccess = null;
            }
            return true;
        }

        /// <summary>
        /// ms is created with each Patch_JN. Its GetServiceDic result is the base of the upload and
        /// download paths built above.
        /// </summary>
        Peldavia_MapGISCitySvr_Mobile.MobileService ms = new Peldavia_MapGISCitySvr_Mobile.MobileService();
    }
}
