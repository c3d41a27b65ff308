/*
 * Exposes the DMA water-balance operations declared by IREST as a web service class. Nearly every
 * method creates a new helper object for the call and returns that helper's result, so requests
 * share no state except the static connection string. Area, sensor and user edits go to DMAOper,
 * and batch update jobs go to OnTimeRequestOper. Cycle and parameter settings go to CommonOper,
 * and queries go to DMAQuery, HomeOper, EvaluationOper and MonitorAlarm. Many wrappers copy the
 * helper's error text and count, received through out parameters, into a Result, Result2, Result3
 * or Results envelope. Only test and GetDMA2WaterBalance query the database directly, and a few
 * operations serialize a JObject themselves into a JSON text reply.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CityServer.DMA2.SupportClasses;
using DMABalance = CityServer.DMA2.SupportClasses.DMABalance;
using DayTimeRange = CityServer.DMA2.SupportClasses.DayTimeRange;
using MnfTimeRange = CityServer.DMA2.SupportClasses.MnfTimeRange;
using MonthSupplyCycle = CityServer.DMA2.SupportClasses.MonthSupplyCycle;
using MonthSaleCycle = CityServer.DMA2.SupportClasses.MonthSaleCycle;
using LeakEvalParam = CityServer.DMA2.SupportClasses.LeakEvalParam;
using System.Data;
using CityServer.DMA.SupportClasses;
using CityServer.DMA2.Model;
using CityServer.DMA2.DAL;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CityWorkFlow;

namespace CityServer.DMA2
{
    /// <summary>
    /// The class has no instance fields, so no operation depends on another. Each helper object is
    /// created inside one call and dropped when that call returns, which means the same REST
    /// instance can serve calls in any order.
    /// </summary>
    public class REST : IREST
    {    
        /// <summary>
        /// Connection string for the DMA database. It is read once by the static initializer when
        /// the class is first used, and every instance shares it. GetDMA2WaterBalance passes it
        /// explicitly to ExecuteDataTable, while test calls ExecuteScalar without a connection
        /// string argument.
        /// </summary>
        public static string DMA = ConnectionStringManager.GetConnString("dma");

        /// <summary>
        /// 测试数据库连接
        /// </summary>
        /// <returns></returns>
        public string test()
        {
            // ExecuteScalar fills this through its out parameter. An empty string after the call
            // is taken to mean the query succeeded.
            string errMsg = "";
            // Reads the 名称 column of a single FLOW_USERS row as a connectivity check.
            // DBTool.ToString turns the scalar object into the string that is returned.
            string name = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out errMsg));
            // The error text takes precedence over the name. Both outcomes come back as a plain
            // string, so a caller can tell a failure from a user name only by its content.
            if (errMsg != "")
                return errMsg;
            return name;
        }

        #region DMA平均水平衡表接口
        /// <summary>
        ///  获取所有DMA分区的平均水平衡
        /// </summary>
        /// <param name="dmaid">分区ID</param>
        /// <param name="queryMonth">查询月</param>
        /// <param name="type">查询月/年</param>
        /// <returns></returns>
        public Results<DMABalance> GetDMA2WaterBalance(string dmaid, string queryMonth, string type)
        {
            // The envelope is created first so that every exit path returns the same Results
            // object with its say part filled in. That includes the invalid-ID, database-error and
            // exception branches.
            Results<DMABalance> results = new Results<DMABalance>();
            // For yearly queries the date is normalized to the first day of its year, so
            // "2016-05-20" becomes "2016-01-01 00:00:00" and the 年月 match targets the yearly row.
            // This parse runs before the try block. A null or unparsable queryMonth therefore
            // throws out of the method instead of producing status -1002.
            if (type == "year")
                queryMonth = DateTime.Parse(queryMonth).ToString("yyyy") + "-01-01 00:00:00";
            // ExecuteDataTable fills this below, and it is checked immediately after the query.
            string errMsg = "";          
            try
            {
                long areaId;
                // The area ID must parse as a 64-bit integer. areaId is used only for this check.
                // The SQL below is formatted with the original dmaid string, which sits unquoted
                // in the WHERE clause as a number.
                if (!long.TryParse(dmaid, out areaId))
                {
                    // An invalid ID ends the call with status -1001 and an empty getMe list,
                    // before any database access.
                    results.say.errMsg = "分区ID无效";
                    results.say.statusCode = "-1001";
                    return results;
                }
                // The base query selects one area and one 年月 value, with the month embedded as a
                // quoted literal.
                string sql = @"select * from CIV_DMA2_AREA_WATER_BALANCE
                             where AreaID={0} and 年月='{1}'";
                // Single quotes in queryMonth are doubled so the value stays inside its SQL
                // literal, and a null month becomes an empty literal. For example, dmaid "12" and
                // month "2016-03" give AreaID=12 and 年月='2016-03'.
                sql = string.Format(sql, dmaid, (queryMonth ?? "").Replace("'", "''"));
                // Monthly rows are those marked 月表, plus rows whose dataType is empty or null.
                // Rows stored without a type are therefore treated as monthly.
                if (type == "month")
                    sql += " and (dataType='月表' or dataType='' or dataType is null)";
                // Yearly rows must be marked 年表. A type other than "month" or "year" adds no
                // dataType filter, so monthly and yearly rows for that area and month can both
                // match.
                if (type == "year")
                    sql += " and dataType='年表'";
               
                // The query runs on the DMA connection string, not on the connection that test
                // uses.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql,DMA, out errMsg);
                // A database error is reported as status -1001, the same code used for an invalid
                // ID, with the helper's message as errMsg.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.say.errMsg = errMsg;
                    results.say.statusCode = "-1001";
                    return results;
                }
                // Only the first returned row is used, even when several rows share the same area,
                // month and type.
                if (dt.Rows.Count > 0)
                {
                    // Maps the row's columns onto DMABalance fields. dmaid and month echo the
                    // request rather than coming from the row, and for yearly queries month holds
                    // the normalized first-of-year value.
                    DMABalance balanceTable = new DMABalance();                    
                    balanceTable.dmaid = dmaid;
                    balanceTable.month = queryMonth;
                    // Each column passes through a DBTool converter that takes the raw column
                    // object and returns the typed field value.
                    balanceTable.describe = DBTool.ToString(dt.Rows[0]["描述"]);
                    balanceTable.selfSupportWater = DBTool.ToDouble(dt.Rows[0]["自供产水量"]);
                    balanceTable.otherSupportWater = DBTool.ToDouble(dt.Rows[0]["外购供水量"]);
                    balanceTable.allSupportWater = DBTool.ToDouble(dt.Rows[0]["供水总量"]);
                    balanceTable.registerWater = DBTool.ToDouble(dt.Rows[0]["注册总量"]);
                    balanceTable.targetLeakRatio = DBTool.ToDouble(dt.Rows[0]["目标漏损率"]);
                    balanceTable.meteringBillingWater = DBTool.ToDouble(dt.Rows[0]["计费计量用水量"]);
                    balanceTable.unMeteringBillingWater = DBTool.ToDouble(dt.Rows[0]["计费未计量用水量"]);
                    balanceTable.meteringUnBillingWater = DBTool.ToDouble(dt.Rows[0]["免费计量用水量"]);
                    balanceTable.unMeteringUnBillingWater = DBTool.ToDouble(dt.Rows[0]["免费未计量用水量"]);
                    balanceTable.exposedLossWater = DBTool.ToDouble(dt.Rows[0]["明漏水量"]);
                    balanceTable.unExposedLossWater = DBTool.ToDouble(dt.Rows[0]["暗漏水量"]);
                    balanceTable.backgroundLossWater = DBTool.ToDouble(dt.Rows[0]["背景漏失"]);
                    balanceTable.containerLossWater = DBTool.ToDouble(dt.Rows[0]["水箱水池渗漏水量"]);
                    balanceTable.residentWatchError = DBTool.ToDouble(dt.Rows[0]["居民用户总分表差损失水量"]);
                    balanceTable.unResidentWatchError = DBTool.ToDouble(dt.Rows[0]["非居民用户表具误差损失水量"]);
                    balanceTable.xFactorLossWater = DBTool.ToDouble(dt.Rows[0]["未知因素损失水量"]);
                    balanceTable.creator = DBTool.ToString(dt.Rows[0]["创建人"]);
                    // Creation and modification dates are formatted as yyyy-MM-dd, so any
                    // time-of-day part is dropped from the reply.
                    balanceTable.createDate = DBTool.ToDateString(dt.Rows[0]["创建日期"], "yyyy-MM-dd");
                    balanceTable.modifier = DBTool.ToString(dt.Rows[0]["最近修改人"]);
                    balanceTable.modifyDate = DBTool.ToDateString(dt.Rows[0]["最近修改日期"], "yyyy-MM-dd");
                    balanceTable.diffSupplyAlarm = DBTool.ToDouble(dt.Rows[0]["产销差警戒值"]);
                    // The two alarm thresholds complete the mapping. If the table lacked one of
                    // these columns, the DataRow indexer would throw, and the catch below would
                    // turn that into status -1002.
                    balanceTable.leakdownAlarm = DBTool.ToDouble(dt.Rows[0]["可降漏空间警戒值"]);                    
                    // On success getMe holds exactly one item.
                    results.getMe.Add(balanceTable);
                }
                else
                {
                    //如果没查到，则report为空
                    DMABalance balanceTable = new DMABalance();
                    // When no row matches, a default DMABalance is still added, so getMe holds one
                    // item in this case too. Unlike the found case, dmaid and month are not copied
                    // into it.
                    results.getMe.Add(balanceTable);
                }                
            }
            catch (Exception ex)
            {
                // Any exception inside the try, including a failed column conversion, becomes
                // status -1002 carrying the exception message. The Add is the last step in the
                // try, so getMe stays empty in this case.
                results.say.statusCode = "-1002";
                results.say.errMsg = ex.Message;
            }
            return results;
        }

        /// <summary>
        /// 保存DMA分区的水平衡表
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Status SaveDMA2BalancePost(Stream stream)
        {
            DMAOper obj = new DMAOper();
            // The raw POST body stream is handed to DMAOper without being read here. The Status
            // that DMAOper builds is returned unchanged.
            return obj.SaveDMA2BalancePost(stream);
        }

        /// <summary>
        /// Deletes an area through DMAOper.DeleteDMA. The ID string is passed as received, because
        /// this method performs no parsing or checks of its own.
        /// </summary>
        public Status DeleteDMA2(string dmaid)
        {
            DMAOper obj = new DMAOper();
            return obj.DeleteDMA(dmaid);
        }


        /// <summary>
        /// 新增DMA方案
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Status AddDMA2Post(Stream stream)
        {
            DMAOper obj = new DMAOper();
            // Adding an area takes the request body as a stream, passed on unread, so reading and
            // parsing it happen entirely in DMAOper.
            return obj.AddDMA2Post(stream);
        }

        /// <summary>
        /// 修改方案信息
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Status EditDMA2Post(Stream stream)
        {
            DMAOper obj = new DMAOper();
            // Uses the same pass-through as AddDMA2Post, but goes to EditDMA2Post.
            return obj.EditDMA2Post(stream);
        }
        /// <summary>
        /// 挂接传感设备
        /// </summary>
        /// <returns></returns>
        public Status MountSensor(string areaID, string stationID, string man, string manID, string stationType, string meterPosition, string sensorID, string sensorType)
        {
            DMAOper obj = new DMAOper();
            // All eight mounting values are strings passed by position. Their order must match
            // DMAOper.MountSensor's parameters, because swapping two string arguments would still
            // compile.
            return obj.MountSensor(areaID, stationID, man, manID, stationType, meterPosition, sensorID, sensorType);
        }
        /// <summary>
        /// 拆卸传感设备
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="stationID"></param>
        /// <returns></returns>
        public Status UnMountSensor(string areaID, string stationID)
        {
            DMAOper obj = new DMAOper();
            // Unmounting needs only the area and station IDs. What is detached is decided by
            // DMAOper.UnMountSensor.
            return obj.UnMountSensor(areaID, stationID);
        }
        /// <summary>
        /// 挂接用户
        /// </summary>
        /// <returns></returns>
        public Status MountUser(string areaID, string stationID, string man, string manID, string LinkId, string info, bool isAll)
        {
            DMAOper obj = new DMAOper();
            // LinkId, info and isAll are forwarded untouched together with the station and
            // operator. How they combine is decided by DMAOper.MountUser.
            return obj.MountUser(areaID, stationID, man, manID, LinkId, info, isAll);
        }
        /// <summary>
        /// 拆卸用户
        /// </summary>
        /// <returns></returns>
        public Status UnMountUser(string areaID, string userNo, string LinkId, string info, bool isAll)
        {
            DMAOper obj = new DMAOper();
            // Unlike MountUser, no station or operator is passed. The user is given by userNo
            // alongside LinkId, info and isAll.
            return obj.UnMountUser(areaID, userNo, LinkId, info, isAll);
        }
        /// <summary>
        /// 最小流量规则法
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="target"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public Status SiteMNF(string areaID, string target, string max)
        {
            DMAOper obj = new DMAOper();
            // target and max arrive as strings and are passed on unconverted, so parsing them into
            // numbers is left to DMAOper.SiteMNF.
            return obj.SiteMNF(areaID, target, max);
        }
        /// <summary>
        /// 方案拖拽分区
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="newParentID"></param>
        /// <param name="dropIds"></param>
        /// <returns></returns>
        public Status DragDmaTree(string dmaid, string newParentID, string dropIds,string newLevel)
        {
            DMAOper obj = new DMAOper();
            // The area ID, its new parent, the dropped IDs and the new level all go to DMAOper as
            // strings, in that order.
            return obj.DragDmaTree(dmaid, newParentID, dropIds, newLevel);
        }

        /// <summary>
        /// 获得模型分区树数据
        /// </summary>
        /// <param name="roles"></param>
        /// <param name="noDMA"></param>
        /// <returns></returns>
        public Results<DMAreaItem> GetDMA2AreasTree(string roles, bool noDMA)
        {
            DMAQuery obj = new DMAQuery();
            // Read operations from here on are forwarded to DMAQuery. roles and the noDMA flag are
            // handed over exactly as received.
            return obj.GetDMA2AreasTree(roles,noDMA);
        }
        /// <summary>
        /// 获得站点类型
        /// </summary>
        /// <returns></returns>
        public Results<string> GetStationType()
        {
            DMAQuery obj = new DMAQuery();
            // Takes no parameters and returns the station types as a Results of strings built by
            // DMAQuery.
            return obj.GetStationType();
        }

        /// <summary>
        /// 获得指定模型分区的站点树
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="diff">1:未挂传感设备的站点</param>
        /// <param name="stationType"></param>
        /// <returns></returns>
        public Results<StationData> GetStationTree(string areaID, int diff, string stationType)
        {
            DMAQuery obj = new DMAQuery();
            // diff and stationType are passed unchanged, and DMAQuery decides how to read any diff
            // value.
            return obj.GetStationTree(areaID, diff, stationType);
        }
        /// <summary>
        /// 获取指定模型分区的挂接了传感设备的站点
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="stationType"></param>
        /// <returns></returns>
        public Results<SensorDataMount> GetStationMount(string areaID, string stationType)
        {
            DMAQuery obj = new DMAQuery();
            // Counterpart of GetStationTree for stations that already carry a sensor. The reply
            // items are SensorDataMount rather than StationData.
            return obj.GetStationMount(areaID, stationType);
        }
        /// <summary>
        /// 获得传感设备的实时数据
        /// </summary>
        /// <param name="sensorID"></param>
        /// <returns></returns>
        public Results<string> GetSensorRealTimeValue(string sensorID)
        {
            DMAQuery obj = new DMAQuery();
            // The live value comes back as strings inside a Results envelope, so callers convert
            // it to a number themselves.
            return obj.GetSensorRealTimeValue(sensorID);
        }
        /// <summary>
        /// 获得用户树
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public Results<UserData> GetUsersTree(string areaID, string pageIndex, string pageSize, string info)
        {
            DMAQuery obj = new DMAQuery();
            // pageIndex and pageSize arrive as strings and are forwarded unparsed, leaving their
            // conversion to DMAQuery.
            return obj.GetUsersTree(areaID, pageIndex, pageSize, info);
        }
        /// <summary>
        /// 获得挂接的用户
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public Results<UserData> GetUsersMount(string areaID, string pageIndex, string pageSize, string info)
        {
            DMAQuery obj = new DMAQuery();
            // Takes the same four parameters as GetUsersTree, but lists the users already mounted
            // to the area.
            return obj.GetUsersMount(areaID, pageIndex, pageSize, info);
        }
        /// <summary>
        /// 获得方案信息方法
        /// </summary>
        /// <param name="dmaid"></param>
        /// <returns></returns>
        public Results<DMAreaItem> GetAreaData(string dmaid)
        {
            DMAQuery obj = new DMAQuery();
            // The single dmaid string is forwarded, and the result is returned in the same
            // DMAreaItem envelope used by the area tree.
            return obj.GetAreaData(dmaid);
        }
        /// <summary>
        /// 获得指定级别和父节点的分区数据
        /// 方案层级2016已废弃
        /// </summary>
        /// <param name="level"></param>
        /// <param name="parentid"></param>
        /// <param name="roles"></param>
        /// <returns></returns>
        public Results<DMAreaItem> GetAreaDataOnLevel(string level, string parentid, string roles)
        {
            DMAQuery obj = new DMAQuery();
            // level, parentid and roles go to DMAQuery as strings, in that order.
            return obj.GetAreaDataOnLevel(level, parentid, roles);
        }
        /// <summary>
        /// 获得反馈层列表
        /// 方案层级2016已废弃
        /// </summary>
        /// <param name="roles"></param>
        /// <returns></returns>
        public Results<DMAreaItem> GetISDMAAreaData(string roles)
        {
            DMAQuery obj = new DMAQuery();
            // Only the roles string filters this list, and it reaches DMAQuery unchanged.
            return obj.GetISDMAAreaData(roles);
        }
        /// <summary>
        /// 查询DMA分区的站点，用于数据回放、趋势分析、异常分析等模拟显示
        /// IDs为DMA分区ID集合，以“,”分隔
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public Results<StationDataMount> QueryDMAMonitorPoint(string IDs)
        {
            DMAQuery obj = new DMAQuery();
            // The comma-separated ID list travels as one string, and DMAQuery does the splitting.
            return obj.QueryDMAMonitorPoint(IDs);
        }


        /// <summary>
        /// Returns the deepest area level as strings in a Results envelope built by DMAQuery.
        /// </summary>
        public Results<string> GetAreaMaxLevel()
        {
            DMAQuery obj = new DMAQuery();
            return obj.GetAreaMaxLevel();
        }

        /// <summary>
        /// 获得指定区域的24小时流量数据
        /// </summary>
        /// <param name="areaID">区域ID</param>
        /// <param name="dayFrom">开始日期</param>
        /// <param name="dayTo">结束日期</param>
        /// <returns></returns>
        public Dictionary<string, Dictionary<string, double>> GetAreaFlowData(string areaID, string dayFrom,string dayTo,string SensorId,string index,string showDate)
        {
            DMAQuery obj = new DMAQuery();
            // The result is a two-level dictionary with no error envelope. The six strings,
            // including SensorId, index and showDate, are forwarded in the same order they arrive.
            return obj.GetAreaFlowData(areaID, dayFrom,dayTo,SensorId,index,showDate);
        }

        /// <summary>
        /// 获取管线长度
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Dictionary<string, double> GetAreaLineLen(Stream stream)
        {
            DMAQuery obj = new DMAQuery();
            // Reads a POST body and returns a flat dictionary of string keys to lengths. There is
            // no envelope or error field here, so any error reporting is left to DMAQuery.
            return obj.GetAreaLineLen(stream);
        }

        /// <summary>
        /// 获得所有DMA分区的实时流量数据
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, Dictionary<string, double>> GetAreaNowFlow(string areas)
        {
            DMAQuery obj = new DMAQuery();
            // areas is forwarded as one string, and the two-level dictionary from DMAQuery becomes
            // the reply body.
            return obj.GetAreaNowFlow( areas);
        }

        /// <summary>
        /// 查询模型分区下的所有传感器在地球上的位置信息
        /// 若申请ID，则返回此ID对应的所有传感器
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="areaID"></param>
        /// <returns></returns>
        public Results<StationData> GetSensorList(string ID, string areaID)
        {
            DMAQuery obj = new DMAQuery();
            // Both ID and areaID are forwarded. Which of them drives the lookup is decided by
            // DMAQuery.
            return obj.GetSensorList(ID,areaID);
        }

        /// <summary>
        /// 获取每日用水量，并区分大用户,返回值类型由Double修正为Dictionary<string,double>之key为托收期份，值为用水量
        /// </summary>
        /// <param name="dayFrom">开始日期</param>
        /// <param name="dayTo">结束日期</param>
        /// <param name="type">大用户类型(传入大用户GIS类型（例如：WW%）)</param>
        /// <returns></returns>
        public Dictionary<string, double> GetAllAreaDailyUseFlow(string dayFrom, string dayTo, string type)
        {
            DMAQuery obj = new DMAQuery();
            // type is forwarded unchanged as a pattern string. The dictionary from DMAQuery is the
            // reply body, with no error field.
            return obj.GetAllAreaDailyUseFlow(dayFrom,dayTo,type);
        }

        /// <summary>
        /// 更新区域基础信息
        /// </summary>
        /// <param name="mapName"></param>
        /// <param name="layerNames"></param>
        /// <returns></returns>
        public Status UpdateAreaBaseInfo(string mapName, string layerNames)
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // Batch recalculation and synchronization jobs are sent to OnTimeRequestOper, and each
            // one returns a Status.
            return obj.UpdateAreaBaseInfo(mapName,layerNames);
        }

        /// <summary>
        /// 更新水平衡表信息
        /// </summary>
        /// <param name="month"></param>
        /// <param name="areaName"></param>
        /// <returns></returns>
        public Status UpdateWaterBalanceInfo(string month, string areaName,bool updateSell)
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // updateSell is forwarded together with the month and area name. This wrapper does not
            // interpret any of them.
            return obj.UpdateWaterBalanceInfo(month, areaName,updateSell);
        }

        /// <summary>
        /// 计算区域最小流量的上限
        /// </summary>
        /// <returns></returns>
        public Status CalAreaMNFLimit()
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // No parameters are passed, so OnTimeRequestOper alone fixes the scope of this
            // recalculation.
            return obj.CalAreaMNFLimit();
        }

        /// <summary>
        /// 更新节点DAY_HIS
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="isAll">指定区域还是全部分区</param>
        /// <returns></returns>
        public Status UpdateDayHIS(string startTime, string endTime,bool isAll)
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // isAll is forwarded with the two time strings, which are not parsed here.
            return obj.UpdateDayHIS(startTime,endTime,isAll);
        }

        /// <summary>
        /// 插入单日的日统计数据，已弃用
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        public Status InsertDayHIS(string day)
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // Still exposed as an operation and still forwards the day string to
            // OnTimeRequestOper.
            return obj.InsertDayHIS(day);
        }

        /// <summary>
        /// 生成相应数据库中的异常状态（报警状态）信息
        /// </summary>
        /// <returns></returns>
        public Status UpdateAlarmInfo()
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // Takes no parameters. The helper reports the outcome of writing the alarm states
            // through the returned Status.
            return obj.UpdateAlarmInfo();
        }

        /// <summary>
        /// 查询首页明漏损失水量和暗漏损失水量
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Result<LeakageModal> GetLeakageList(string startTime, string endTime, string areaName, string isDMA, string onlyHasSon)
        {
            // Home-page queries go to HomeOper. Its methods return a list and report error text
            // and a total count through out parameters, and each wrapper copies these into a
            // Result.
            HomeOper obj = new HomeOper();
            Result<LeakageModal> re = new Result<LeakageModal>();
            string errMsg = "";
            // No initial value is needed here, because the callee must assign an out argument
            // before returning.
            int totalNum;
            // isDMA and onlyHasSon stay strings, and HomeOper interprets them.
            re.list = obj.GetLeakageList(startTime, endTime, areaName, isDMA, onlyHasSon, out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 查询首页区域月均漏损率分析对比表
        /// </summary>
        /// <param name="areaName">区域名称（为空时查询所有区域）</param>
        /// <param name="onlyOneMonth">1.只查询某年的某月（areaName不能为空）；2.不查询年份，查询时间小于9的月份（areaName不能为空）；3.不查询年份，时间大于等于9的月份（areaName不能为空）；4.查询某地区每月（areaName不能为空）5.查询所有区域在某个月（areaName为空）</param>
        /// <returns></returns>
        public Result<MonthlyAverageLeakageModal> GetMonthlyAverageLeakagList(string areaName, string onlyOneMonth)
        {
            HomeOper obj = new HomeOper();
            Result<MonthlyAverageLeakageModal> re = new Result<MonthlyAverageLeakageModal>();
            string errMsg = "";
            int totalNum;
            // onlyOneMonth is passed as a string code. HomeOper selects the query mode from it,
            // not this method.
            re.list = obj.GetMonthlyAverageLeakagList(areaName, onlyOneMonth, out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 查询首页用水量分析饼图规格数量占比
        /// </summary>
        /// <param name="areaName">区域名称（为空时查询所有区域）</param>
        /// <returns></returns>
        public Result<UserProportionModal> GetUserProportionList(string areaName)
        {
            HomeOper obj = new HomeOper();
            Result<UserProportionModal> re = new Result<UserProportionModal>();
            string errMsg = "";
            int totalNum = 0;
            // GetUserProportionList returns no count, so totalNum in the reply stays 0 whatever
            // the list length.
            re.list = obj.GetUserProportionList(areaName, out errMsg);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 查询首页施工进度表格
        /// </summary>
        /// <param name="areaName">区域名称（为空时查询所有区域）</param>
        /// <returns></returns>
        public Result<BuildStatusModal> GetBuildStatusList(string areaName)
        {
            HomeOper obj = new HomeOper();
            Result<BuildStatusModal> re = new Result<BuildStatusModal>();
            string errMsg = "";
            int totalNum = 0;
            // As with the proportion list, no count comes back, so the reply's totalNum is always
            // 0.
            re.list = obj.GetBuildStatusList(areaName, out errMsg);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 查询首页区域基本信息表格
        /// </summary>
        /// <param name="areaName">区域名称（为空时查询所有区域）</param>
        /// <returns></returns>
        public Result3<AreaBaseInfoModal> GetAreaBaseInfoList(string areaName)
        {
            HomeOper obj = new HomeOper();
            Result3<AreaBaseInfoModal> re = new Result3<AreaBaseInfoModal>();
            string errMsg = "";
            int totalNum = 0;
            double totalLL = 0, totalMNF = 0;
            // HomeOper returns two totals, totalLL and totalMNF, alongside the list, and the
            // overall ratio below is derived from them. totalNum stays 0.
            re.list = obj.GetAreaBaseInfoList(areaName, out errMsg, out totalLL, out totalMNF);
            re.errMsg = errMsg;
            re.totalNum = totalNum;

            // The overall value is (totalLL - totalMNF) / totalLL as a percentage, rounded to two
            // decimals with Math.Round's default to-even midpoint rule. For example, totalLL 200
            // and totalMNF 50 give 75. A zero or negative totalLL yields 0 rather than a division
            // by zero, and a totalMNF larger than totalLL yields a negative value.
            if (totalLL > 0)
                re.totalLeakageEfficiency = Math.Round((totalLL - totalMNF) / totalLL * 100, 2);
            else
                re.totalLeakageEfficiency = 0;

            return re;
        }

        /// <summary>
        /// 查询首页DMA分区统计表格
        /// </summary>
        /// <param name="areaName">区域名称（为空时查询所有区域）</param>
        /// <param name="level">查询的级别</param>
        /// <param name="date">查询月份</param>
        /// <returns></returns>
        public Result<IndexStatisticsModal> GetIndexStatisticsList(string areaName, string level, string date)
        {
            HomeOper obj = new HomeOper();
            Result<IndexStatisticsModal> re = new Result<IndexStatisticsModal>();
            string errMsg = "";
            int totalNum = 0;
            // Here totalNum does come from the helper. level and date are forwarded as strings.
            re.list = obj.GetIndexStatisticsList(areaName, level, date, out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 查询首页方法传出在用数量
        /// </summary>
        /// <param name="areaName">区域名称（为空时查询所有区域）</param>
        /// <returns></returns>
        public Result2<SensorCountModal> GetSensorGJNum(string areaName)
        {
            HomeOper obj = new HomeOper();
            Result2<SensorCountModal> re = new Result2<SensorCountModal>();
            string errMsg = "";
            int totalNum = 0;
            // Result2 carries one data object instead of a list, so the counts arrive as a single
            // SensorCountModal.
            re.data = obj.GetSensorGJNum(areaName, out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 查询首页漏点数和漏损量占比
        /// </summary>
        /// <param name="areaName">区域名称（为空时查询所有区域）</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Result<LDAndLLModal> GetLDAndLSL(string areaName, string startTime, string endTime)
        {
            HomeOper obj = new HomeOper();
            Result<LDAndLLModal> re = new Result<LDAndLLModal>();
            string errMsg = "";
            int totalNum = 0;
            // The time strings go to HomeOper unparsed, and the count and error come back through
            // out parameters.
            re.list = obj.GetLDAndLSL(areaName, startTime, endTime, out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 查询区域和站点数据
        /// </summary>
        /// <param name="level">区域级别</param>
        /// <param name="isDMA">是否DMA分区（为true时不传表，false时传表）</param>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        public Result<AreaAndStationModal> GetAreaList(string level, bool isDMA = false, string userId = "")
        {
            // Evaluation queries go to EvaluationOper. When a caller omits the optional
            // parameters, isDMA defaults to false and userId to an empty string, and both are
            // placed before the out arguments in the helper call.
            EvaluationOper obj = new EvaluationOper();
            Result<AreaAndStationModal> re = new Result<AreaAndStationModal>();
            string errMsg = "";
            int totalNum = 0;
            re.list = obj.GetAreaList(level, isDMA, userId,out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 查询DMA小区报表
        /// </summary>
        /// <param name="areaName">区域名，只用传区域名末尾的数字，例如传1、2、3</param>
        /// <param name="startTime">开始月份</param>
        /// <param name="endTime">结束月份</param>
        public Result<StockLeakageModal> GetStockLeakageList(string areaName, string startTime, string endTime)
        {
            EvaluationOper obj = new EvaluationOper();
            Result<StockLeakageModal> re = new Result<StockLeakageModal>();
            string errMsg = "";
            int totalNum = 0;
            // The area name and the two month strings are forwarded as given. Format checks, if
            // any, belong to EvaluationOper.
            re.list = obj.GetStockLeakageList(areaName, startTime, endTime, out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 查询区域供销差表格数据
        /// </summary>
        /// <param name="areaName">区域名</param>
        /// <param name="startTime">开始月份：yyyy-MM</param>
        /// <param name="endTime">结束月份：yyyy-MM</param>
        /// <returns></returns>
        public Result<WaterSupplyAndSaleModal> GetWaterSupplyAndSaleList(string areaName, string startTime, string endTime)
        {
            EvaluationOper obj = new EvaluationOper();
            Result<WaterSupplyAndSaleModal> re = new Result<WaterSupplyAndSaleModal>();
            string errMsg = "";
            int totalNum = 0;
            // Returns one row per item. GetWaterSupplyAndSaleByAreaList below takes the same
            // arguments but returns a single Result2 object.
            re.list = obj.GetWaterSupplyAndSaleList(areaName, startTime, endTime, out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 查询区域流量（最小、最大、平均）表格数据
        /// </summary>
        /// <param name="areaName">区域名</param>
        /// <param name="startTime">开始月份：yyyy-MM</param>
        /// <param name="endTime">结束月份：yyyy-MM</param>
        /// <returns></returns>
        public Result<FlowDataModal> GetFlowDataList(string areaName, string startTime, string endTime)
        {
            EvaluationOper obj = new EvaluationOper();
            Result<FlowDataModal> re = new Result<FlowDataModal>();
            string errMsg = "";
            int totalNum = 0;
            // The flow rows are built by EvaluationOper. This wrapper only repackages the list,
            // the error and the count.
            re.list = obj.GetFlowDataList(areaName, startTime, endTime, out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 查询区域供销差表格数据
        /// </summary>
        /// <param name="areaName">区域名</param>
        /// <param name="startTime">开始月份：yyyy-MM</param>
        /// <param name="endTime">结束月份：yyyy-MM</param>
        /// <returns></returns>
        public Result2<WaterSupplyAndSaleModal2> GetWaterSupplyAndSaleByAreaList(string areaName, string startTime, string endTime)
        {
            EvaluationOper obj = new EvaluationOper();
            Result2<WaterSupplyAndSaleModal2> re = new Result2<WaterSupplyAndSaleModal2>();
            string errMsg = "";
            int totalNum = 0;
            // Result2.data holds one WaterSupplyAndSaleModal2 instead of a list.
            re.data = obj.GetWaterSupplyAndSaleByAreaList(areaName, startTime, endTime, out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 查询区域的状态信息表格数据
        /// </summary>
        /// <param name="areaName">区域名</param>
        /// <param name="startTime">开始月份：yyyy-MM</param>
        /// <param name="endTime">结束月份：yyyy-MM</param>
        /// <returns></returns>
        public Result2<AlarmDataModal> GetAlarmDataByArea(string areaName, string startTime, string endTime)
        {
            EvaluationOper obj = new EvaluationOper();
            Result2<AlarmDataModal> re = new Result2<AlarmDataModal>();
            string errMsg = "";
            int totalNum = 0;
            // Follows the same single-object pattern, with an AlarmDataModal as data.
            re.data = obj.GetAlarmDataByArea(areaName, startTime, endTime, out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 漏损记录查询
        /// </summary>
        /// <param name="station">位置：分区名/站点名</param>
        /// <param name="type">类型</param>
        /// <param name="startTime">开始日期时间yyyy-MM-dd hh:mm:ss</param>
        /// <param name="endTime">结束日期时间yyyy-MM-dd hh:mm:ss</param>
        /// <returns></returns>
        public Results<LeakRecord> GetleakageTable(string station, string type, string startTime, string endTime)
        {
            // Leak and repair records use the Results envelope instead of Result. The list goes in
            // getMe, the count in totalRcdNum, and both info and errMsg in say, so these two
            // endpoints reply in a different shape from the Result-based ones.
            EvaluationOper obj = new EvaluationOper();
            Results<LeakRecord> re = new Results<LeakRecord>();
            string errMsg = "";
            // info is a third out value, returned in say.info next to the error text.
            string info = "";
            int totalNum = 0;
            re.getMe = obj.GetleakageTable(station, type, startTime, endTime, out errMsg, out totalNum, out info);
            re.totalRcdNum = totalNum;
            re.say.info = info;
            re.say.errMsg = errMsg;
            return re;
        }

        /// <summary>
        /// 漏损维修记录查询
        /// </summary>
        /// <param name="station">位置：分区名/站点名</param>
        /// <param name="type">类型</param>
        /// <param name="startTime">开始日期时间yyyy-MM-dd hh:mm:ss</param>
        /// <param name="endTime">结束日期时间yyyy-MM-dd hh:mm:ss</param>
        /// <returns></returns>
        public Results<RepairRecord> GetRepairTable(string station, string type, string startTime, string endTime)
        {
            EvaluationOper obj = new EvaluationOper();
            Results<RepairRecord> re = new Results<RepairRecord>();
            string errMsg = "";
            string info = "";
            int totalNum = 0;
            // Mirrors GetleakageTable, with RepairRecord rows and the same three out parameters.
            re.getMe = obj.GetRepairTable(station, type, startTime, endTime, out errMsg, out totalNum, out info);
            re.totalRcdNum = totalNum;
            re.say.info = info;
            re.say.errMsg = errMsg;
            return re;
        }

        /// <summary>
        /// 巡检记录查询
        /// </summary>
        /// <param name="station">位置：分区名/站点名</param>
        /// <param name="table">类型</param>
        /// <param name="startTime">开始月份：yyyy-MM</param>
        /// <param name="endTime">结束月份：yyyy-MM</param>
        /// <returns></returns>
        public Result<PartolRecord> GetPartolTable(string station, string table, string startTime, string endTime)
        {
            EvaluationOper obj = new EvaluationOper();
            Result<PartolRecord> re = new Result<PartolRecord>();
            string errMsg = "";
            int totalNum = 0;
            // table is forwarded as a string, and the reply uses the Result envelope like the
            // other evaluation queries.
            re.list = obj.GetPartolTable(station, table, startTime, endTime, out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 更新CIV_DMA2_AREA_STOCKLEAKAGE数据表
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        public Status UpdateSTOCKLEAKAGEWithDay(string day)
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // The single day string is forwarded unparsed.
            return obj.UpdateSTOCKLEAKAGEWithDay(day);
        }

        /// <summary>
        /// 生成区域供销差的实时数据
        /// </summary>
        /// <returns></returns>
        public Status UpdateAreaLeakageInfo()
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // No parameters are passed, so OnTimeRequestOper alone fixes which areas are
            // processed.
            return obj.UpdateAreaLeakageInfo();
        }

        /// <summary>
        /// 计算最小流量报警
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        public Status UpdateMinFlowAlarmInfo(string day)
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // The day string is forwarded unparsed to the minimum-flow alarm job.
            return obj.UpdateMinFlowAlarmInfo(day);
        }

        /// <summary>
        /// 查询每日时间统计范围
        /// </summary>
        /// <returns></returns>
        public DayTimeRange QueryDayTimeRange()
        {
            CommonOper obj = new CommonOper();
            // Setting reads go to CommonOper, which returns typed objects such as DayTimeRange
            // directly, with no Status or envelope.
            return obj.QueryDayTimeRange();
        }

        /// <summary>
        /// 取得早期与时段最小流量示数
        /// </summary>
        /// <returns></returns>
        public MnfTimeRange QueryMnfTimeRange()
        {
            CommonOper obj = new CommonOper();
            // The MnfTimeRange object from CommonOper is returned as the reply body.
            return obj.QueryMnfTimeRange();
        }

        /// <summary>
        /// 查询配水每月的起始日期
        /// </summary>
        /// <returns></returns>
        public MonthSupplyCycle QueryMonthSupplyCycle()
        {
            CommonOper obj = new CommonOper();
            // The supply-cycle setting is returned as the MonthSupplyCycle object that CommonOper
            // builds.
            return obj.QueryMonthSupplyCycle();
        }

        /// <summary>
        /// 查询每月的抄表周期
        /// </summary>
        /// <returns></returns>
        public MonthSaleCycle QueryMonthSaleCycle()
        {
            CommonOper obj = new CommonOper();
            // The sale-cycle setting is returned as the MonthSaleCycle object that CommonOper
            // builds.
            return obj.QueryMonthSaleCycle();
        }

        /// <summary>
        /// 获取指定年份的用于漏损评估的平均单耗、压力和报漏系数参数
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public LeakEvalParam QueryLeakEvalParam(string year)
        {
            CommonOper obj = new CommonOper();
            // year is forwarded as a string, and the LeakEvalParam from CommonOper is returned as
            // is.
            return obj.QueryLeakEvalParam(year);
        }

        /// <summary>
        /// 每日时间统计范围设定
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Status DayTimeRangeSetPost(Stream stream)
        {
            CommonOper obj = new CommonOper();
            // Each setting write takes a POST body stream and hands it unread to the matching
            // CommonOper method, whose Status is returned.
            return obj.DayTimeRangeSetPost(stream);
        }

        /// <summary>
        /// 夜间最小流量统计时段设置
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Status MnfTimeRangeSetPost(Stream stream)
        {
            CommonOper obj = new CommonOper();
            // The night time-range body goes to CommonOper.MnfTimeRangeSetPost without being read
            // here.
            return obj.MnfTimeRangeSetPost(stream);
        }

        /// <summary>
        /// 月份配水计算起始周期
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Status MonthSupplyCycleSetPost(Stream stream)
        {
            CommonOper obj = new CommonOper();
            // The supply-cycle body goes to CommonOper.MonthSupplyCycleSetPost without being read
            // here.
            return obj.MonthSupplyCycleSetPost(stream);
        }

        /// <summary>
        /// 月份销售计算起始周期
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Status MonthSaleCycleSetPost(Stream stream)
        {
            CommonOper obj = new CommonOper();
            // The sale-cycle body goes to CommonOper.MonthSaleCycleSetPost without being read
            // here.
            return obj.MonthSaleCycleSetPost(stream);
        }

        /// <summary>
        /// 漏损评估参数设置
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Status LeakEvalParamSetPost(Stream stream)
        {
            CommonOper obj = new CommonOper();
            // The evaluation-parameter body goes to CommonOper.LeakEvalParamSetPost without being
            // read here.
            return obj.LeakEvalParamSetPost(stream);
        }

        /// <summary>
        /// 计算指定接收面图层的管线长度
        /// </summary>
        /// <param name="mapName"></param>
        /// <param name="layerNames"></param>
        /// <returns></returns>
        public Result2<double> GetPipLength(string mapName, string layerNames) 
        {
            // Result2 carries the length as data, totalNum is fixed at 0, and errMsg comes from
            // DMAOper's out parameter.
            Result2<double> re = new Result2<double>(); ;
            DMAOper obj = new DMAOper();
            string errMsg="";
            // The length is stored even when errMsg is set, so callers check errMsg before relying
            // on data.
            double length = obj.GetPipLength(mapName,layerNames,out errMsg);
            re.errMsg = errMsg;
            re.totalNum = 0;
            re.data = length;
            return re;
        }

        /// <summary>
        /// 获取区域情期活动状态
        /// </summary>
        /// <param name="type"></param>
        /// <param name="areaId"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Result<Stockleakage> GetStockleakage(int type, string areaId, string startTime, string endTime)
        {
            MonitorAlarm obj = new MonitorAlarm();
            Result<Stockleakage> re = new Result<Stockleakage>();
            string errMsg = "";
            int totalNum = 0;
            // Monitoring queries go to MonitorAlarm. type is an int here, and the list, error and
            // count are copied into a Result.
            re.list = obj.GetStockleakage(type, areaId, startTime, endTime, out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 获取超最小流量
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Result<MinFlow> GetMinFlow(string areaId, string startTime, string endTime)
        {
            MonitorAlarm obj = new MonitorAlarm();
            Result<MinFlow> re = new Result<MinFlow>();
            string errMsg = "";
            int totalNum = 0;
            // Uses the same shape, with MinFlow rows for the area and time range.
            re.list = obj.GetMinFlow(areaId, startTime, endTime, out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 获取传感设备已开报警列表
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Result<EquipmentInfo> GetEquipment(string areaId, string startTime, string endTime)
        {
            MonitorAlarm obj = new MonitorAlarm();
            Result<EquipmentInfo> re = new Result<EquipmentInfo>();
            string errMsg = "";
            int totalNum = 0;
            // Uses the same shape, with EquipmentInfo rows for the area and time range.
            re.list = obj.GetEquipment(areaId, startTime, endTime, out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 关闭报警信息
        /// </summary>
        /// <param name="type"></param>
        /// <param name="ID"></param>
        /// <param name="startTime"></param>
        /// <returns></returns>
        public Status CloseAlarm(int type, string ID, string startTime)
        {
            MonitorAlarm obj = new MonitorAlarm();
            // type, ID and startTime are forwarded together, and the Status from MonitorAlarm is
            // returned as is.
            return obj.CloseAlarm(type, ID, startTime);
        }

        /// <summary>
        /// 更新用户数据到区域表中
        /// </summary>
        /// <param name="areaName">区域名</param>
        /// <returns></returns>
        public Status UpdateUserToArea(string areaName)
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // areaName is forwarded unchanged to OnTimeRequestOper.
            return obj.UpdateUserToArea(areaName);
        }

        /// <summary>
        /// 查询首页明漏损失水量和暗漏损失水量
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Result<LeakageModal> GetLeakageListNew(string startTime, string endTime, string areaName, string isDMA, string onlyHasSon)
        {
            EvaluationOper obj = new EvaluationOper();
            Result<LeakageModal> re = new Result<LeakageModal>();
            string errMsg = "";
            int totalNum;
            // Takes the same parameters and envelope as GetLeakageList, but the list comes from
            // EvaluationOper.GetLeakageList instead of HomeOper's.
            re.list = obj.GetLeakageList(startTime, endTime, areaName, isDMA, onlyHasSon, out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 国换站点应挂表速率查询
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public Result<EquipmentInfo> GetRealTimeEquipment(string areaId)
        {
            MonitorAlarm obj = new MonitorAlarm();
            Result<EquipmentInfo> re = new Result<EquipmentInfo>();
            string errMsg = "";
            int totalNum = 0;
            // Only areaId is passed, yet the helper still returns error text and a count through
            // out parameters.
            re.list = obj.GetRealTimeEquipment(areaId, out errMsg, out totalNum);
            re.errMsg = errMsg;
            re.totalNum = totalNum;
            return re;
        }

        /// <summary>
        /// 获得站点列表
        /// </summary>
        /// <returns></returns>
        public Results<StationData> GetStationList()
        {
            DMAQuery obj = new DMAQuery();
            // No filter is passed, so the station list is whatever DMAQuery.GetStationList
            // returns.
            return obj.GetStationList();
        }

        /// <summary>
        /// 绑定唯一标识信息
        /// </summary>
        /// <param name="stationID"></param>
        /// <param name="gisNum"></param>
        /// <param name="layerName"></param>
        /// <param name="OID"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <returns></returns>
        public Status BindDeviceToStation(string stationID, string gisNum, string layerName, string OID, string X, string Y)
        {
            DMAOper obj = new DMAOper();
            // The OID and the X and Y coordinates arrive as strings and are forwarded without
            // conversion, in the helper's parameter order.
            return obj.BindDeviceToStation(stationID,gisNum,layerName,OID,X,Y);
        }

        /// <summary>
        /// 解绑唯一标识信息
        /// </summary>
        /// <param name="stationID"></param>
        /// <returns></returns>
        public Status UnbindDeviceToStation(string stationID)
        {
            DMAOper obj = new DMAOper();
            // Unbinding needs only the station ID, and the Status from DMAOper is returned
            // unchanged.
            return obj.UnbindDeviceToStation(stationID);
        }

        /// <summary>
        /// 查询区域下未绑定的站点编号
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="stationType"></param>
        /// <param name="diff">1：未挂传感设备</param>
        /// <returns></returns>
        public Results<string> GetUnbindStationInArea(string areaID, string stationType, int diff)
        {
            DMAQuery obj = new DMAQuery();
            // The argument order differs from GetStationTree. Here stationType comes before diff,
            // both in the endpoint and in the helper call.
            return obj.GetUnbindStationInArea(areaID,stationType,diff);
        }

        /// <summary>
        /// 绑定传感器信息
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="stationID"></param>
        /// <param name="man"></param>
        /// <param name="manID"></param>
        /// <param name="stationType"></param>
        /// <param name="meterPosition"></param>
        /// <param name="sensorID"></param>
        /// <param name="sensorType"></param>
        /// <param name="DMASensorType"></param>
        /// <returns></returns>
        public Status BindSensorData(string areaID, string stationID, string man, string manID, string stationType, string meterPosition, string sensorID, string sensorType,string DMASensorType)
        {
            DMAOper obj = new DMAOper();
            // Adds DMASensorType as a ninth value to MountSensor's eight. All nine go to
            // DMAOper.BindSensorData by position.
            return obj.BindSensorData(areaID,stationID,man,manID,stationType,meterPosition,sensorID,sensorType,DMASensorType);
        }

        /// <summary>
        /// 绑定传感设备post提交的xml
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Status BindSensorDataPost(Stream stream)
        {
            DMAOper obj = new DMAOper();
            // The POST body is passed on as a stream, without being read here.
            return obj.BindSensorDataPost(stream);
        }

        /// <summary>
        /// 查询区域下未绑定的户表底码
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="diff"></param>
        /// <returns></returns>
        public Results<string> GetUserNoInArea(string areaID, int diff)
        {
            DMAQuery obj = new DMAQuery();
            // areaID and diff are forwarded, and DMAQuery returns the matching codes as strings.
            return obj.GetUserNoInArea(areaID,diff);
        }

        /// <summary>
        /// 更新用户的位置信息，需配合后台定时任务进行每晚更新
        /// </summary>
        /// <param name="mapName"></param>
        /// <param name="layerNames"></param>
        /// <returns></returns>
        public Status UpdateUserPosition(string mapName, string layerNames, string forceUpdatePos)
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // forceUpdatePos is a string, not a bool, and it is forwarded with the map and layer
            // names.
            return obj.UpdateUserPosition(mapName,layerNames,forceUpdatePos);
        }

        /// <summary>
        /// 测试
        /// </summary>
        /// <param name="dbName"></param>
        /// <param name="layerName"></param>
        /// <param name="gisNumField"></param>
        /// <returns></returns>
        public Status SyncStationBindInfo(string dbName, string layerName, string gisNumField)
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // dbName, layerName and gisNumField go to the sync job in that order.
            return obj.SyncStationBindInfo(dbName, layerName, gisNumField);
        }
        /// <summary>
        /// 更新用户位置以响应用户GIS编号变更
        /// </summary>
        /// <param name="mapName"></param>
        /// <param name="layerNames"></param>
        /// <returns></returns>
        public Status UpdateUserPositionForGisNumberChange(string mapName, string layerNames)
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // Takes the same map and layer parameters as UpdateUserPosition, but without
            // forceUpdatePos.
            return obj.UpdateUserPositionForGisNumberChange(mapName, layerNames);
        }

         /// <summary>
        /// 更新区域每日的站点邦定信息
        /// </summary>
        /// <returns></returns>
        public Status UpdateBindStationInfo()
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // No parameters are passed, and the Status from OnTimeRequestOper is returned
            // unchanged.
            return obj.UpdateBindStationInfo();
        }

        /// <summary>
        /// 复制向导五大报表
        /// </summary>
        /// <returns></returns>
        public Status UpdateNrwFormsData(string year)
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // year is forwarded as a string to the job that copies the reports.
            return obj.UpdateNrwFormsData(year);
        }

        /// <summary>
        /// 查询供销差报表信息
        /// </summary>
        /// <param name="name">单位名称</param>
        /// <param name="year">年份，格式为2016</param>
        /// <returns></returns>
        public Results<string> GetSaleFormsInfo(string name, string year)
        {
            DMAQuery obj = new DMAQuery();
            // name and year are forwarded, and the reply is a Results of strings.
            return obj.GetSaleFormsInfo(name, year);
        }

        /// <summary>
        /// 查询所有一级分区的区域名
        /// </summary>
        /// <returns></returns>
        public Results<string> GetFisrtLevelAreaName()
        {
            DMAQuery obj = new DMAQuery();
            // Takes no parameters, and the area names come back as strings.
            return obj.GetFisrtLevelAreaName();
        }

        /// <summary>
        /// 查询计量化管理系统-销售的最下层单位和其上级单位的名称
        /// </summary>
        /// <param name="name"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public Results<saleDepartModal> GetSaleDepartment(string name, string year)
        {
            DMAQuery obj = new DMAQuery();
            // name and year are forwarded, and DMAQuery returns saleDepartModal items.
            return obj.GetSaleDepartment(name, year);
        }

        /// <summary>
        /// 查询计量化管理系统的营业单位的6年来的全部数据
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Results<saleDepartModal> GetSaleDepartmentOfJingZhou(string name, string year)
        {
            DMAQuery obj = new DMAQuery();
            // The endpoint name and the helper method name differ. Both arguments go unchanged to
            // GetSaleDepartmentOfSelmeNix.
            return obj.GetSaleDepartmentOfSelmeNix(name, year);
        }

        /// <summary>
        /// 查询报警报表
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<AlarmForm> GetAlarmFormsInfo(string areaID, string dateFrom, string dateTo)
        {
            DMAQuery obj = new DMAQuery();
            // areaID and the two date strings are forwarded unparsed.
            return obj.GetAlarmFormsInfo(areaID, dateFrom, dateTo);
        }

        /// <summary>
        /// 获取分区经理分析方案的进度表单数据
        /// </summary>
        /// <param name="name">分区名</param>
        /// <returns></returns>
        public Results<PlanFormModal> GetPlanForms(string name)
        {
            DMAQuery obj = new DMAQuery();
            // Only the area name is passed, and DMAQuery returns PlanFormModal items.
            return obj.GetPlanForms(name);
        }

        /// <summary>
        /// 批量获取区域下管理单元的流量数据
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="dayFrom"></param>
        /// <param name="dayTo"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public Dictionary<string, Dictionary<string, double>> GetWaterFlows(string areaID, string dayFrom, string dayTo, string index)
        {
            DMAQuery obj = new DMAQuery();
            // index is forwarded with the day range. The two-level dictionary from DMAQuery
            // becomes the reply body, with no error field.
            return obj.GetWaterFlows(areaID, dayFrom, dayTo, index);
        }

        /// <summary>
        /// 施工进度报表汇总查询
        /// </summary>
        /// <param name="level">查询级别：1-市  2-区/县  3-片区  4-地区  5-街道  6-小区（分区） 7-转输（监测区 未实现）</param>
        /// <param name="buildStatus">查询状态：0:全部 1:未开始 2:未完工 3:运行中  4:未开始+未完工</param>
        /// <param name="searchValue">查询所有下属单位的数据</param>
        /// <param name="userOption">查询匹配方式0:大于  1:小于  2:大于等于  3:等于 4:小于等于 5:不等于</param>
        /// <param name="userNum">用户数值</param>
        /// <param name="pipeOption">漏损查询匹配方式[0-大于  1-小于 2-大于等于 3-等于 4-小于等于 5-不等于]</param>
        /// <param name="pipeLength">管线长度</param>
        /// <param name="filterOffice">是否查询下代区域</param>
        /// <returns></returns>
        public List<ConstructItem> QueryConstructReport(string level, string buildStatus, string searchValue, string userOption, string userNum, string pipeOption, string pipeLength, string filterOffice)
        {
            DMAQuery obj = new DMAQuery();
            // All eight filters, including the comparison option codes and their numbers, stay
            // strings here. DMAQuery applies them, and filterOffice is last in both calls.
            return obj.QueryConstructReport(level, buildStatus, searchValue, userOption, userNum, pipeOption, pipeLength,filterOffice);
        }

        /// <summary>
        /// 设定指定模型分区的流量总表和各支线总表
        /// </summary>
        /// <param name="areaID">模型分区ID，如果为空则处理所有模型分区</param>
        /// <returns></returns>
        public Status SyncAreaTotalData(string areaID)
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // areaID is forwarded unchanged, including when it is empty.
            return obj.SyncAreaTotalData(areaID);
        }

        /// <summary>
        /// 查询区域分析首页的水量信息
        /// </summary>
        /// <param name="areaName">区域分区名</param>
        /// <param name="type">年 月 日分析</param>
        /// <param name="time">时间</param>
        /// <returns></returns>
        public Results<AreaWaterAnalysisForm> GetAreaWaterAnalysisForms(string areaName, string type, string time)
        {
            DMAQuery obj = new DMAQuery();
            // type and time are forwarded as text together with the area name.
            return obj.GetAreaWaterAnalysisForms(areaName, type, time);
        }

        /// <summary>
        /// 同步模型分区的传感设备信息
        /// </summary>
        /// <returns></returns>
        public Status SyncAreaToSensor()
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // Takes no parameters, and the Status from OnTimeRequestOper is returned unchanged.
            return obj.SyncAreaToSensor();
        }

        /// <summary>
        /// 更新区域传感配置历史表,传感器、管线总长
        /// </summary>
        /// <returns></returns>
        public Status UpdateSysConfigHIS()
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // Takes no parameters, and the Status from OnTimeRequestOper is returned unchanged.
            return obj.UpdateSysConfigHIS();
        }

        /// <summary>
        /// 取得区域漏损率目标值
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="type">年 月 日分析</param>
        /// <returns></returns>
        public System.ServiceModel.Channels.Message GetAreaLeakageRate(string areaID, string startTime, string endTime, string type)
        {
            DMAQuery obj = new DMAQuery();
            // DMAQuery builds a JObject. It is serialized with Json.NET and written as a raw text
            // reply with a UTF-8 JSON content type, so the reply is exactly the JSON the JObject
            // holds. WebOperationContext.Current is available only while a web request is being
            // served.
            JObject response=obj.GetAreaLeakageRate(areaID,startTime,endTime,type);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(response), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Follows the same JObject-to-text reply pattern as GetAreaLeakageRate, for a single time
        /// value.
        /// </summary>
        public Message GetAreaLeakageRateAndParameter(string areaID, string time, string type)
        {
            DMAQuery obj = new DMAQuery();
            JObject response = obj.GetAreaLeakageRateAndParameter(areaID, time, type);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(response), "application/json; charset=utf-8");
        }

        public Status UpdateAreaLeakageRateAndParameter(string areaID, string time, string type,string avgPress ,string supply ,string register,
            string maxDepth, string jmSupply, string DN75)
        {
            DMAQuery obj = new DMAQuery();
            // Nine strings go to DMAQuery unconverted, in the order they arrive. This write goes
            // through DMAQuery rather than DMAOper or OnTimeRequestOper.
            return obj.UpdateAreaLeakageRateAndParameter(areaID, time, type, avgPress, supply, register,
                maxDepth,jmSupply,DN75);
        }

        /// <summary>
        /// 更新区域历月统计表的年用水量数据，由于在区域表的中实时拆单位属性，已弃用
        /// </summary>
        /// <param name="year"></param>
        /// <param name="areaName"></param>
        /// <returns></returns>
        public Status UpdateWaterBalanceInfoOfYear(string year, string areaName)
        {
            OnTimeRequestOper obj = new OnTimeRequestOper();
            // year and areaName are forwarded unchanged to OnTimeRequestOper.
            return obj.UpdateWaterBalanceInfoOfYear(year, areaName);

        }


        /// <summary>
        /// 日趋势和年趋势分析
        /// </summary>
        /// <param name="IDs">传感器ID</param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Message GetSensorValueCurve(string IDs, string startTime, string endTime)
        {
            DMAQuery obj = new DMAQuery();
            // IDs travels as one string, and the JObject reply is serialized the same way as the
            // other Message operations.
            JObject response = obj.GetSensorValueCurve(IDs,startTime,endTime);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(response), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获取户表信息
        /// </summary>
        /// <param name="IDs"></param>
        /// <param name="sensorTypes"></param>
        /// <param name="DMASensorTypes"></param>
        /// <returns></returns>
        public Results<StationData> GetSensorListOfStationID(string IDs,string sensorTypes,string DMASensorTypes)
        {
            DMAQuery obj = new DMAQuery();
            // IDs, sensorTypes and DMASensorTypes are forwarded as single strings, and DMAQuery
            // returns StationData items.
            return obj.GetSensorListOfStationID(IDs,sensorTypes,DMASensorTypes);
        }

        /// <summary>
        /// 查询指定传感器的趋势分析（2015-12-28更新）
        /// 前端需要引用jQuery包，代码：<script type="text/javascript" src="/CityServer.DMA2/Plugins/jQuery/jquery2.0/jquery-2.0.3.min.js"></script>
        /// 其中type参数包括
        /// 1 运转状态（累加、读值）「sql中AOUT、特殊值表AINValue）：趋势分析 ：预估累加，CIVIL_DMA_SENSOR_TREND表
        /// 2 流量
        /// 3 压力
        /// 4 电池电压
        /// 5 信号强度
        /// 6 通讯面积
        /// 7 累加计数写值
        /// 8 周期
        /// 9 测量时间
        /// 10 传输时间
        /// 11 上传频率
        /// 12 通讯方式
        /// 13 压力最小值
        /// 14 流量最小值
        /// 
        /// 以上类型未指定在结果中返回此传感器的所有趋势数据
        /// </summary>
        /// <param name="IDs"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public Message GetSensorValueCurveOfTrend(string IDs, string startTime, string endTime,string type)
        {
            DMAQuery obj = new DMAQuery();
            // type is forwarded as a string, and DMAQuery decides which trend series to include.
            // The JObject is serialized like the other Message replies.
            JObject response = obj.GetSensorValueCurveOfTrend(IDs, startTime, endTime, type);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(response), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 查询计量化管理系统的日报和月报统计数据
        /// </summary>
        /// <param name="level"></param>
        /// <param name="queryDate"></param>
        /// <param name="buildStatus"></param>
        /// <param name="filterOffice"></param>
        /// <returns></returns>
        public List<DailySupplyWaterStaData> QuerySummaryDailyReport(string level, string queryDate, string buildStatus, string filterOffice)
        {
            DMAQuery obj = new DMAQuery();
            // Daily summary rows come back as a plain List with no error envelope, so any error
            // reporting is left to DMAQuery.
            return obj.QuerySummaryDailyReport(level,queryDate,buildStatus,filterOffice);
        }

        /// <summary>
        /// 当月整月的配水量、售水量、供销差和供销差率
        /// </summary>
        /// <param name="level"></param>
        /// <param name="queryMonth"></param>
        /// <param name="buildStatus"></param>
        /// <param name="filterOffice"></param>
        /// <returns></returns>
        public List<SupplyAnalysisStaData> QuerySummaryMonthReport(string level, string queryMonth, string buildStatus, string filterOffice)
        {
            DMAQuery obj = new DMAQuery();
            // Covers a single month. The four strings are forwarded in the same order as the daily
            // report.
            return obj.QuerySummaryMonthReport(level, queryMonth, buildStatus, filterOffice);
        }
        /// <summary>
        /// 累月整月的配水量、售水量、供销差和供销差率
        /// </summary>
        /// <param name="level"></param>
        /// <param name="fromMonth"></param>
        /// <param name="toMonth"></param>
        /// <param name="buildStatus"></param>
        /// <param name="filterOffice"></param>
        /// <returns></returns>
        public List<SupplyAnalysisStaData> QuerySummaryMultiMonthReport(string level, string fromMonth, string toMonth, string buildStatus, string filterOffice)
        {
            DMAQuery obj = new DMAQuery();
            // Takes a month range, with fromMonth and toMonth between level and buildStatus.
            return obj.QuerySummaryMultiMonthReport(level, fromMonth, toMonth, buildStatus, filterOffice);
        }

        /// <summary>
        /// 当年整月的配水量、售水量、供销差和供销差率
        /// </summary>
        /// <param name="level"></param>
        /// <param name="queryYear"></param>
        /// <param name="buildStatus"></param>
        /// <param name="filterOffice"></param>
        /// <returns></returns>
        public List<SupplyAnalysisStaData> QuerySummaryYearReport(string level, string queryYear, string buildStatus, string filterOffice)
        {
            DMAQuery obj = new DMAQuery();
            // Covers a whole year, using the same argument order as the monthly report.
            return obj.QuerySummaryYearReport(level,queryYear,buildStatus,filterOffice);
        }
        /// <summary>
        /// 更新DMA2+传感设备设置设备递增值
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Status SaveDMA2SensorOffsetValuePost(Stream stream)
        {
            DMAOper obj = new DMAOper();
            // The POST body goes to DMAOper unread, and its Status is returned unchanged.
            Status st = obj.SaveDMA2SensorOffsetValuePost(stream);
            return st;
        }

        #endregion
    }
}
