/*
 * Serves the pump station pages of the REST service: each public method builds SQL text against
 * the SCADA database, or the GDB database for map layers, turns the rows into objects, and returns
 * them as a JSON web response. Most read methods wrap their data in Results<T> and record a status
 * code and message when an exception occurs. A few instead rethrow. Add and edit write the station
 * row and both staff mapping tables on one dedicated connection inside a single transaction. The
 * Post variants only unpack a form-encoded body and call them. User strings placed inside quoted
 * SQL literals go through EscapeSqlValue first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel.Web;
using Newtonsoft.Json;
using System.ServiceModel.Activation;
using System.ServiceModel;
using System.ServiceModel.Channels;


using CityWorkFlow.SDK;
using CityWorkFlow.SDK.QueryLib;
using System.Data;


using CityServer.DataTypes;
using CityServer.Lawer;
using System.IO;
using System.Xml;
using System.Data.SqlClient;
using NetServ.Net.Json;
using System.Collections.Specialized;
using System.Web;
using CityServer.SCADAServer.supportClasses;

namespace CityServer.SCADAServer
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
    public partial class REST : IREST
    {
        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Doubles every single quote so the text can sit between quotes in a SQL literal: a'b
            // becomes a''b. A null input comes back as null, and string.Format then renders it as
            // an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 首页监控
        /// <summary>
        /// 获取泵站基础信息列表
        /// </summary>
        public Message GetMainPumpStationInfo(string dtuCode)
        {
            // Collects one MainPumpStation per DTU code. The status fields in say are only changed
            // here when an exception occurs.
            var myResult = new Results<MainPumpStation>();

            try
            {
                string error = "";
                // Each left join against a mapping table multiplies the rows. A station with 2
                // repair staff and 3 contacts comes back as 6 rows, each holding one (用户ID1,
                // 用户ID2) pair. A station with no staff still yields one row, with nulls in those
                // columns. The comma join to PandaDTU acts as an inner join, so a station whose
                // code has no matching 终端登录号码 returns nothing.
                string sql = @" select a.*,b.是否在线,x.用户ID 用户ID1,x.名称 名称1,
                            x.工号 工号1,x.PHONE PHONE1,y.用户ID 用户ID2,y.名称 名称2,y.工号 工号2,
                            y.PHONE PHONE2 from 泵站信息表 a left join (select k1.*,k2.名称,k2.工号,k2.PHONE 
                            from 泵站维修人员对应表 k1,FLOW_USERS k2 where k1.用户ID=k2.用户ID) x on 
                            a.DTU编号=x.泵站编号 left join (select k3.*,k4.名称,k4.工号,k4.PHONE from 
                            泵站联系人员对应表 k3,FLOW_USERS k4 where k3.用户ID=k4.用户ID) y on a.DTU编号=y.泵站编号,
                            PandaDTU b with(nolock) where a.DTU编号=b.终端登录号码 and a.DTU编号='{0}'";
                // The DTU code is quote-escaped before it is placed inside the '{0}' literal.
                sql = string.Format(sql, EscapeSqlValue(dtuCode));
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out error);
                foreach (DataRow dr in dt.Rows)
                {
                    // isNew becomes true when a station with this row's DTU code is already in the
                    // result. In that case the row only contributes its staff. For the first row
                    // of a code it stays false and the station is built below.
                    bool isNew = false;
                    foreach (var mainPump in myResult.getMe)
                    {
                        // Linear search over the stations built so far, matched on the DTU code
                        // string.
                        if (mainPump.dtuCode == DBTool.ToString(dr["DTU编号"]))
                        {
                            isNew = true;

                            bool isExist = false;
                            // A blank 用户ID1 comes from a row where the repair join found no match.
                            // It is never looked up or added.
                            if (!string.IsNullOrWhiteSpace(DBTool.ToString(dr["用户ID1"])))
                            {
                                foreach (var repairMan in mainPump.repairMan)
                                {
                                    if (repairMan.userID == DBTool.ToString(dr["用户ID1"]))
                                    {
                                        isExist = true;
                                        break;
                                    }
                                }
                            }
                            // Adds the repair user only if that userID is not yet listed. In the
                            // 2×3 example, the six rows leave exactly 2 repairMan entries.
                            if (!isExist && !string.IsNullOrWhiteSpace(DBTool.ToString(dr["用户ID1"])))
                            {
                                mainPump.repairMan.Add(new PumpUser
                                {
                                    userID = DBTool.ToString(dr["用户ID1"]),
                                    userName = DBTool.ToString(dr["名称1"]),
                                    userPhone = DBTool.ToString(dr["PHONE1"])
                                });
                            }

                            // Reset before the same duplicate check runs for the contact user.
                            // Otherwise a repair match would block a new contact.
                            isExist = false;
                            if (!string.IsNullOrWhiteSpace(DBTool.ToString(dr["用户ID2"])))
                            {
                                foreach (var messageMan in mainPump.messageMan)
                                {
                                    if (messageMan.userID == DBTool.ToString(dr["用户ID2"]))
                                    {
                                        isExist = true;
                                        break;
                                    }
                                }
                            }
                            // Same rule for contacts: in the 2×3 example, the six rows leave
                            // exactly 3 messageMan entries.
                            if (!isExist && !string.IsNullOrWhiteSpace(DBTool.ToString(dr["用户ID2"])))
                            {
                                mainPump.messageMan.Add(new PumpUser
                                {
                                    userID = DBTool.ToString(dr["用户ID2"]),
                                    userName = DBTool.ToString(dr["名称2"]),
                                    userPhone = DBTool.ToString(dr["PHONE2"])
                                });
                            }

                            // Stops scanning once the matching station has been merged. This also
                            // keeps isNew true so no duplicate station is created.
                            break;
                        }
                    }
                    if (!isNew)
                    {
                        // The first row for a code fills every station column once. Later rows for
                        // that code only add staff.
                        var mainPump = new MainPumpStation();
                        mainPump.isOnLine = DBTool.ToString(dr["是否在线"]);
                        mainPump.dtuCode = DBTool.ToString(dr["DTU编号"]);
                        mainPump.pumpName = DBTool.ToString(dr["泵站名称"]);
                        mainPump.zdyName = DBTool.ToString(dr["自定义泵站名"]);
                        mainPump.collectFreq = DBTool.ToString(dr["采集频率"]);
                        mainPump.phoneNumber = DBTool.ToString(dr["手机号码"]);
                        mainPump.dataLength = DBTool.ToString(dr["数据长度"]);
                        mainPump.equipType = DBTool.ToString(dr["设备类型"]);
                        mainPump.runPumpNumber = DBTool.ToString(dr["运行泵数"]);
                        mainPump.auxPumpNumber = DBTool.ToString(dr["辅泵数量"]);
                        mainPump.drainPumpNumber = DBTool.ToString(dr["排水泵数"]);
                        mainPump.readMode = DBTool.ToString(dr["读取模式"]);
                        mainPump.keyMonitor = DBTool.ToString(dr["重点监控"]);
                        mainPump.customerName = DBTool.ToString(dr["客户名称"]);
                        mainPump.province = DBTool.ToString(dr["省份"]);
                        mainPump.city = DBTool.ToString(dr["城市"]);
                        mainPump.address = DBTool.ToString(dr["地址"]);
                        mainPump.limitPersonNumber = DBTool.ToString(dr["限制人数"]);
                        mainPump.messageRemind = DBTool.ToString(dr["短信提醒"]);
                        mainPump.createTime = DBTool.ToString(dr["创建时间"]);
                        mainPump.reserve1 = DBTool.ToString(dr["预留1"]);
                        mainPump.reserve2 = DBTool.ToString(dr["预留2"]);
                        mainPump.reserve3 = DBTool.ToString(dr["预留3"]);
                        mainPump.reserve4 = DBTool.ToString(dr["预留4"]);
                        // The first row's own repair and contact user are recorded here, because
                        // the merge branch above is skipped for it.
                        if (!string.IsNullOrWhiteSpace(DBTool.ToString(dr["用户ID1"])))
                        {
                            mainPump.repairMan.Add(new PumpUser
                            {
                                userID = DBTool.ToString(dr["用户ID1"]),
                                userName = DBTool.ToString(dr["名称1"]),
                                userPhone = DBTool.ToString(dr["PHONE1"])
                            });
                        }
                        if (!string.IsNullOrWhiteSpace(DBTool.ToString(dr["用户ID2"])))
                        {
                            mainPump.messageMan.Add(new PumpUser
                            {
                                userID = DBTool.ToString(dr["用户ID2"]),
                                userName = DBTool.ToString(dr["名称2"]),
                                userPhone = DBTool.ToString(dr["PHONE2"])
                            });
                        }

                        myResult.getMe.Add(mainPump);
                    }
                }

            }
            catch (Exception ex)
            {
                // Stations already built before the exception stay in getMe and are serialized
                // together with the -1001 status.
                myResult.say.statusCode = "-1001";
                myResult.say.errMsg = ex.Message;
            }

            // Serialized with Newtonsoft and sent as JSON text in UTF-8.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(myResult), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获取泵站运行参数统计
        /// </summary>
        public Message GetPumpStationRunByCode(string dtuCode)
        {
            var item = new PumpStationRunBaseInfoData();

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(item), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获取泵站出入口压力表图
        /// </summary>
        public Message GetPumpStationPressChartData(string dtuCode, string dateFrom, string dateTo)
        {
            var list = new List<PumpOutAndInPressHistoryItem>();

            try
            {
                // Convert.ToDateTime parses using the current culture. Text it cannot read throws,
                // and the catch rethrows it.
                DateTime start = Convert.ToDateTime(dateFrom);
                DateTime end = Convert.ToDateTime(dateTo);
                Random random = new Random();
                // Produces one point per minute from dateFrom up to but not including dateTo. For
                // 10:00 to 11:00 that is 60 points, 10:00 through 10:59. If dateTo is not after
                // dateFrom, the list is empty.
                while (start < end)
                {
                    var item = new PumpOutAndInPressHistoryItem();
                    item.pt = start.ToString("yyyy-MM-dd HH:mm");
                    // random.Next(1, 200) returns 1 to 199, so the sum runs from 0.5601 to 0.5799.
                    // Rounding to two places gives values from 0.56 to 0.58.
                    item.outPv = Math.Round(0.56 + random.Next(1, 200) * 0.0001,2);
                    // Next(1, 400) returns 1 to 399, so the sum runs from 0.2001 to 0.2399.
                    // Rounding gives values from 0.20 to 0.24.
                    item.inPv = Math.Round(0.2 + random.Next(1, 400) * 0.0001,2);
                    list.Add(item);
                    start = start.AddMinutes(1);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(list), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获取泵站采集数据列表
        /// </summary>
        public Message GetPumpCollectDataList(string dtuCode, string dateFrom, string dateTo, int pageSize, int pageIndex)
        {
            var myResult = new Results<PumpSensorTableRow>();

            try
            {
                string error = "";
                string sql = "";


                // FOR XML PATH('') joins the visible sensor names, in PointTabID order, into one
                // string such as A,B,. LEFT(..., LEN - 1) then removes the trailing comma, giving
                // A,B.
                sql = "select LEFT(sensorlist,LEN(sensorlist)-1) from " +
                            @"(select (SELECT name+',' FROM sensor WHERE StationID={0} and (TipVisible<>0 or TipVisible is null) order by 
                            PointTabID FOR XML PATH('')) as sensorlist) t";
                sql = string.Format(sql, "115");   //数据采集的站点ID都是115
                // The joined names become the IN list of the PIVOT below. Each visible sensor
                // therefore turns into one result column, in the same order.
                string myPivot = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out error));

                // Takes history for station {0} with PT inside the window, both ends included. A
                // reading is replaced by its SensorValDis display text when one matches on PV and
                // Name, and otherwise the PV is cast to text. PIVOT then gives one row per 采集时间
                // with one column per sensor, using max(value) when a sensor has several readings
                // at the same time. Rows without a time are dropped.
                sql = @"select * from (select x.Name,x.PT 采集时间,case when Dis is null 
                    then CAST(x.PV as varchar(50)) else Dis end as value  from (select a.Name,a.ValDis,b.* 
                    from Sensor a with(nolock) left join SensorHistory b with(nolock) on a.ID=b.SensorID,station c  
                    with(nolock) where a.StationID=c.ID and c.ID={0} and b.PT>='{1}' and b.PT<='{2}' and  (a.TipVisible<>0 or a.TipVisible is null)) x 
                    left join SensorValDis d with(nolock) on x.PV=d.PV and x.Name=d.Name) y PIVOT (max(value) for 
                    name in ({3})) as z where 采集时间 is not null";
                sql = string.Format(sql, "115", EscapeSqlValue(dateFrom), EscapeSqlValue(dateTo), myPivot);
                // The count is taken on the unpaged query, so totalRcdNum reports every matching
                // row, not just the current page.
                int myCount = DataBaseHelper.GetRecordCount(sql, ConnectionStringManager.SCADAConnectionString, out error);

                DataTable dt;
                // Paging applies only when both values are positive. Zero or negative values
                // return the whole result.
                if (pageSize > 0 && pageIndex > 0)
                {
                    // Page indexes start at 1. With pageSize 20 and pageIndex 3, this gives 41 and
                    // 61.
                    int firstRecordIndex = pageSize * (pageIndex - 1) + 1;
                    int lastRecordIndex = pageSize * pageIndex + 1;
                    // The paging helper wraps the pivot query and sorts by 采集时间.
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, "采集时间", firstRecordIndex, lastRecordIndex, true);
                }
                dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out error);
                foreach (DataRow dr in dt.Rows)
                {
                    var item = new PumpSensorTableRow();
                    // Each column becomes a name/value cell in the pivot column order, so every
                    // row carries its own field names.
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // A column named r is left out, so it never appears as a field.
                        if (dc.ColumnName == "r")
                            continue;

                        var myCell = new PumpSensorTableColumn();
                        myCell.fieldName = dc.ColumnName;
                        myCell.fieldValue = DBTool.ToString(dr[dc.ColumnName]);
                        // The time cell is reformatted to minute precision, for example 2000-01-01
                        // 08:05.
                        if (dc.ColumnName == "采集时间")
                            myCell.fieldValue = Convert.ToDateTime(dr[dc.ColumnName]).ToString("yyyy-MM-dd HH:mm");

                        item.tRow.Add(myCell);
                    }

                    myResult.getMe.Add(item);
                }

                // Set only after every row has been mapped. On an exception the count stays at its
                // initial value.
                myResult.totalRcdNum = myCount;
            }
            catch (Exception ex)
            {
                myResult.say.statusCode = "-1001";
                myResult.say.errMsg = ex.Message;
            }

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(myResult), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 添加泵站 post
        /// </summary>
        public Message AddPumpStationPost(Stream requestStream)
        {
            // The body is decoded with the system default ANSI code page and parsed as URL-encoded
            // form data. The str field carries the station as JSON.
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection coll = HttpUtility.ParseQueryString(reader.ReadToEnd());
                string str = coll["str"];
                return AddPumpStation(str);
            }
        }

        /// <summary>
        /// 添加泵站
        /// </summary>
        public Message AddPumpStation(string str)
        {
            var myResult = new Results<string>();
            // The connection is opened and the transaction started before the try, so exceptions
            // at these steps leave the method without a Results response. The transaction groups
            // the station insert and both mapping inserts, so they commit or roll back together.
            SqlConnection connection = new SqlConnection(ConnectionStringManager.SCADAConnectionString);
            connection.Open();
            SqlCommand myCommand = connection.CreateCommand();
            SqlTransaction myTran = connection.BeginTransaction(IsolationLevel.ReadUncommitted);
            myCommand.Transaction = myTran;

            try
            {
                // The JSON must match MainPumpStation, including its repairMan and messageMan
                // lists.
                var item = JsonConvert.DeserializeObject<MainPumpStation>(str);
                // Only these 19 columns are written. 创建时间 comes from the server clock as
                // yyyy-MM-dd HH:mm:ss, and the reserve fields are not set.
                string sql = "insert into 泵站信息表(DTU编号,泵站名称,自定义泵站名,"
                            + @"采集频率,手机号码,数据长度,设备类型,运行泵数,辅泵数量,排水泵数,读取模式,
                            重点监控,客户名称,省份,城市,地址,限制人数,短信提醒,创建时间) values('{0}',
                            '{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}','{13}',
                            '{14}','{15}','{16}','{17}','{18}')";
                sql = string.Format(sql, EscapeSqlValue(item.dtuCode), EscapeSqlValue(item.pumpName), EscapeSqlValue(item.zdyName), EscapeSqlValue(item.collectFreq), EscapeSqlValue(item.phoneNumber),
                    EscapeSqlValue(item.dataLength), EscapeSqlValue(item.equipType), EscapeSqlValue(item.runPumpNumber), EscapeSqlValue(item.auxPumpNumber), EscapeSqlValue(item.drainPumpNumber),
                    EscapeSqlValue(item.readMode), EscapeSqlValue(item.keyMonitor), EscapeSqlValue(item.customerName), EscapeSqlValue(item.province), EscapeSqlValue(item.city), EscapeSqlValue(item.address),
                    EscapeSqlValue(item.limitPersonNumber), EscapeSqlValue(item.messageRemind), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                myCommand.CommandText = sql;

                // Mapping rows are inserted only after the station row actually went in.
                if (myCommand.ExecuteNonQuery() > 0)
                {
                    if (item.repairMan.Count > 0)
                    {
                        // Builds one multi-row insert with no column list, writing the DTU code
                        // and then the user ID. Two repair users give values
                        // ('D1','u1'),('D1','u2').
                        sql = "insert into 泵站维修人员对应表 values ";
                        foreach (PumpUser user in item.repairMan)
                        {
                            sql = sql + "('" + EscapeSqlValue(item.dtuCode) + "','" + EscapeSqlValue(user.userID) + "'),";
                        }
                        // Removes the trailing comma. The list is non-empty here, so at least one
                        // tuple remains.
                        sql = sql.Substring(0, sql.Length - 1);
                        myCommand.CommandText = sql;
                        myCommand.ExecuteNonQuery();
                    }

                    if (item.messageMan.Count > 0)
                    {
                        // Same multi-row insert pattern for contact staff, keyed by the same DTU
                        // code.
                        sql = "insert into 泵站联系人员对应表 values ";
                        foreach (PumpUser user in item.messageMan)
                        {
                            sql = sql + "('" + EscapeSqlValue(item.dtuCode) + "','" + EscapeSqlValue(user.userID) + "'),";
                        }
                        sql = sql.Substring(0, sql.Length - 1);
                        myCommand.CommandText = sql;
                        myCommand.ExecuteNonQuery();
                    }
                }
                else
                {
                    // The zero-row case is reported as -1001 with the SQL text in errMsg. The
                    // transaction is still committed, with nothing written.
                    myResult.say.statusCode = "-1001";
                    myResult.say.errMsg = "插入失败：" + sql;
                }
                
                // Reached after a successful or a zero-row insert. Both mapping inserts must have
                // succeeded to get here.
                myTran.Commit();
            }
            catch (Exception ex)
            {
                // Rollback undoes a station row that went in before a later mapping insert failed.
                // -2001 separates exceptions from the zero-row -1001 case.
                myTran.Rollback();
                myResult.say.statusCode = "-2001";
                myResult.say.errMsg = ex.Message;
            }
            finally
            {
                // Runs on every path, so the connection is closed whether the transaction
                // committed or rolled back.
                connection.Close();
                connection.Dispose();
                myTran.Dispose();
                myCommand.Dispose();
            }

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(myResult), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 编辑泵站 post
        /// </summary>
        public Message EditPumpStationPost(Stream requestStream)
        {
            // The form carries the new station JSON in str and the code of the station to change
            // in dtuCode.
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection coll = HttpUtility.ParseQueryString(reader.ReadToEnd());
                string str = coll["str"];
                string dtuCode = coll["dtuCode"];
                return EditPumpStation(str,dtuCode);
            }
        }

        /// <summary>
        /// 编辑泵站
        /// </summary>
        public Message EditPumpStation(string str,string dtuCode)
        {
            var myResult = new Results<string>();
            // Same dedicated connection and single transaction as AddPumpStation, covering the
            // update, both deletes and both reinserts.
            SqlConnection connection = new SqlConnection(ConnectionStringManager.SCADAConnectionString);
            connection.Open();
            SqlCommand myCommand = connection.CreateCommand();
            SqlTransaction myTran = connection.BeginTransaction(IsolationLevel.ReadUncommitted);
            myCommand.Transaction = myTran;

            try
            {
                var item = JsonConvert.DeserializeObject<MainPumpStation>(str);
                string sql = "";
                // The row is found by the dtuCode argument, but DTU编号 is overwritten with
                // item.dtuCode, so an edit can rename the station's code. 创建时间 and the reserve
                // fields are left unchanged.
                sql = "update 泵站信息表 set DTU编号='{0}',泵站名称='{1}',自定义泵站名='{2}',"
                            + @"采集频率='{3}',手机号码='{4}',数据长度='{5}',设备类型='{6}',运行泵数='{7}',辅泵数量='{8}',排水泵数='{9}',读取模式='{10}',
                            重点监控='{11}',客户名称='{12}',省份='{13}',城市='{14}',地址='{15}',限制人数='{16}',短信提醒='{17}' where DTU编号='{18}'";
                sql = string.Format(sql, EscapeSqlValue(item.dtuCode), EscapeSqlValue(item.pumpName), EscapeSqlValue(item.zdyName), EscapeSqlValue(item.collectFreq), EscapeSqlValue(item.phoneNumber),
                    EscapeSqlValue(item.dataLength), EscapeSqlValue(item.equipType), EscapeSqlValue(item.runPumpNumber), EscapeSqlValue(item.auxPumpNumber), EscapeSqlValue(item.drainPumpNumber),
                    EscapeSqlValue(item.readMode), EscapeSqlValue(item.keyMonitor), EscapeSqlValue(item.customerName), EscapeSqlValue(item.province), EscapeSqlValue(item.city), EscapeSqlValue(item.address),
                    EscapeSqlValue(item.limitPersonNumber), EscapeSqlValue(item.messageRemind), EscapeSqlValue(dtuCode));
                myCommand.CommandText = sql;

                // Staff mappings are only rewritten when the update matched a station row.
                if (myCommand.ExecuteNonQuery() > 0)
                {
                    // Staff mappings are replaced as a whole. Old rows are deleted by the previous
                    // code and reinserted under item.dtuCode, so they follow a renamed station.
                    // Sending empty lists clears all staff.
                    sql = string.Format("delete from 泵站维修人员对应表 where 泵站编号='{0}'", EscapeSqlValue(dtuCode));
                    myCommand.CommandText = sql;
                    myCommand.ExecuteNonQuery();
                    sql = string.Format("delete from 泵站联系人员对应表 where 泵站编号='{0}'", EscapeSqlValue(dtuCode));
                    myCommand.CommandText = sql;
                    myCommand.ExecuteNonQuery();

                    // Reinserts repair staff using the same multi-row insert as AddPumpStation,
                    // trailing comma removed.
                    if (item.repairMan.Count > 0)
                    {
                        sql = "insert into 泵站维修人员对应表 values ";
                        foreach (PumpUser user in item.repairMan)
                        {
                            sql = sql + "('" + EscapeSqlValue(item.dtuCode) + "','" + EscapeSqlValue(user.userID) + "'),";
                        }
                        sql = sql.Substring(0, sql.Length - 1);
                        myCommand.CommandText = sql;
                        myCommand.ExecuteNonQuery();
                    }

                    // Reinserts contact staff in the same way.
                    if (item.messageMan.Count > 0)
                    {
                        sql = "insert into 泵站联系人员对应表 values ";
                        foreach (PumpUser user in item.messageMan)
                        {
                            sql = sql + "('" + EscapeSqlValue(item.dtuCode) + "','" + EscapeSqlValue(user.userID) + "'),";
                        }
                        sql = sql.Substring(0, sql.Length - 1);
                        myCommand.CommandText = sql;
                        myCommand.ExecuteNonQuery();
                    }
                }
                else
                {
                    // No station had the given dtuCode. The status is -1001 with the SQL text, and
                    // the commit below writes nothing.
                    myResult.say.statusCode = "-1001";
                    myResult.say.errMsg = "更新失败：" + sql;
                }

                myTran.Commit();
            }
            catch (Exception ex)
            {
                // Rolls back the update and any deletes or inserts already run, so a station is
                // never left without its staff mappings.
                myTran.Rollback();
                myResult.say.statusCode = "-2001";
                myResult.say.errMsg = ex.Message;
            }
            finally
            {
                connection.Close();
                connection.Dispose();
                myTran.Dispose();
                myCommand.Dispose();
            }

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(myResult), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获取泵站相关DTU列表
        /// </summary>
        public Message GetAvailableDtuList()
        {
            var list = new List<DTUEntity>();

            try
            {
                string error = "";
                // Lists DTUs marked as in use (是否使用=1) that are not yet bound to any station,
                // which are the codes a new station can take.
                string sql = string.Format(@"select 终端登录号码,DTU厂家,DTU型号,DTU工作方式,是否在线 from PandaDTU
                            where 是否使用=1 and 终端登录号码 not in (select DTU编号 from 泵站信息表)");
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out error);
                foreach (DataRow dr in dt.Rows)
                {
                    var dtu = new DTUEntity
                    {
                        dtuCode = DBTool.ToString(dr["终端登录号码"]),
                        factor = DBTool.ToString(dr["DTU厂家"]),
                        model = DBTool.ToString(dr["DTU型号"]),
                        workWay = DBTool.ToString(dr["DTU工作方式"]),
                        isOnLine = DBTool.ToString(dr["是否在线"])
                    };
                    list.Add(dtu);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(list), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获取泵站相关人员列表
        /// </summary>
        public Message GetPumpUserList()
        {
            var list = new List<PumpUser>();

            try
            {
                string error = "";
                // The group name is aliased apart from the user's 名称 because both tables have that
                // column. A user with roles in several type-1 groups appears once per group.
                string sql = string.Format(@"select a.用户ID,a.名称 姓名,a.工号,a.PHONE,c.名称 from FLOW_USERS a,FLOW_USER_ROLE b,FLOW_GROUPS c
                            where a.用户ID=b.用户ID and b.机构ID=c.机构ID and c.类型=1");
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out error);
                foreach (DataRow dr in dt.Rows)
                {
                    var myuser = new PumpUser
                    {
                        userID = DBTool.ToString(dr["用户ID"]),
                        userName = DBTool.ToString(dr["姓名"]),
                        userDepart = DBTool.ToString(dr["名称"]),
                        userPhone = DBTool.ToString(dr["PHONE"])
                    };
                    list.Add(myuser);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(list), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 删除泵站
        /// </summary>
        public Message DeletePumpStation(string dtuCode)
        {
            var myResult = new Results<string>();

            try
            {
                // The station row is deleted first. The mapping deletes below run as separate
                // helper calls, not in a shared transaction.
                string sql = string.Format("delete from 泵站信息表 where DTU编号='{0}'", EscapeSqlValue(dtuCode));
                string error = "";
                int count = DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out error);
                // Mappings are only cleared when a station row was actually removed.
                if (count > 0)
                {
                    sql = string.Format("delete from 泵站维修人员对应表 where 泵站编号='{0}'", EscapeSqlValue(dtuCode));
                    DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out error);
                    sql = string.Format("delete from 泵站联系人员对应表 where 泵站编号='{0}'", EscapeSqlValue(dtuCode));
                    DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out error);
                }
                else
                {
                    // -1002 means no station had this code, which is different from -1001 for an
                    // exception.
                    myResult.say.statusCode = "-1002";
                    myResult.say.errMsg = "删除失败";
                }
            }
            catch (Exception ex)
            {
                myResult.say.statusCode = "-1001";
                myResult.say.errMsg = ex.Message;
            }

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(myResult), "application/json; charset=utf-8");
        }
        #endregion

        #region "Scada控制"
        public Message ScadaLayers(string password)
        {
            JsonArray json_result = new JsonArray();
            try
            {
                XmlDocument xml_doc = new XmlDocument();
                // ScadaLayer.xml is read from the solution's folder under the config center.
                string strAppPath = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName;
                xml_doc.Load(strAppPath + "\\ScadaLayer.xml");

                string strDBConnectionString = ConnectionStringManager.GDBConnectionString;
                // Takes the text after the lowercase key database= up to the next semicolon. For
                // ...;database='GIS';... the result is 'GIS', and the Trim below removes the
                // quotes. The key must appear in lowercase, and a semicolon must follow the value.
                int index = strDBConnectionString.IndexOf("database");
                string strDBName = strDBConnectionString.Substring(index + 9, strDBConnectionString.IndexOf(";", index + 9) - (index + 9));
                strDBName = strDBName.Trim('\'');

                XmlNodeList layers = xml_doc.SelectNodes("configuration/scada/layers/layer");

                // One connection is shared by every layer query in the loop.
                using (SqlConnection conn = new SqlConnection(strDBConnectionString))
                {
                    conn.Open();
                    foreach (XmlNode xml_node in layers)
                    {
                        JsonObject json_layer = new JsonObject();
                        string strLayerName = xml_node.SelectSingleNode("layerName").InnerText;
                        json_layer.Add("layerName", strLayerName);
                        JsonArray json_scadaPoints = new JsonArray();
                        using (SqlCommand cmd = conn.CreateCommand())
                        {
                            // Looks up the layer's class ID by its configured name. If no row
                            // matches, ExecuteScalar returns null, ToString throws, and the catch
                            // below reports it.
                            cmd.CommandText = "select FCLSID from " + strDBName + ".MPDB_FCLS where Name = '" + EscapeSqlValue(strLayerName) + "'";
                            string strFCLSID = cmd.ExecuteScalar().ToString();
                            json_layer.Add("classId", int.Parse(strFCLSID));

                            // Point tables are named MA plus the class ID. Only rows with a
                            // non-empty 站点编号 become SCADA points.
                            cmd.CommandText = "select 站点编号, 位置, 横坐标, 纵坐标 from MA" + strFCLSID + " where 站点编号 is not null and LEN(站点编号) > 0";
                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    JsonObject json_point = new JsonObject();
                                    json_point.Add("scadaCode", reader["站点编号"].ToString());
                                    json_point.Add("name", reader["位置"].ToString());
                                    JsonObject json_point_loc = new JsonObject();
                                    // Coordinates are parsed with the current culture. A null or
                                    // non-numeric value throws and ends the whole request.
                                    json_point_loc.Add("x", double.Parse(reader["横坐标"].ToString()));
                                    json_point_loc.Add("y", double.Parse(reader["纵坐标"].ToString()));
                                    json_point.Add("position", json_point_loc);
                                    json_scadaPoints.Add(json_point);
                                }
                            }
                        }

                        json_layer.Add("scadaPoints", json_scadaPoints);
                        json_result.Add(json_layer);
                    }
                }
            }
            catch
            {
                // Any failure in loading, lookup or parsing is replaced by this one generic
                // exception, and the original detail is not kept.
                throw new Exception("获取SCADA图层信息失败");
            }

            // This response is written with the NetServ JsonWriter instead of Newtonsoft and
            // returned as a UTF-8 stream.
            NetServ.Net.Json.JsonWriter jw = new NetServ.Net.Json.JsonWriter();
            json_result.Write(jw);
            byte[] resultBytes = Encoding.UTF8.GetBytes(jw.ToString());
            MemoryStream stream1 = new MemoryStream(resultBytes);
            return WebOperationContext.Current.CreateStreamResponse(stream1, "application/json; charset=utf-8");
        }
        #endregion
    }
}
