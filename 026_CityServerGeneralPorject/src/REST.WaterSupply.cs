/*
 * Serves REST endpoints for water-supply work: burst-pipe boxes and colour-band settings, supply
 * notices, work-order boxes, statistics, token exchange, planned water cuts, patrol cars, video
 * settings, device upkeep, ledger lists, same-event lookup, and meter and valve edits. Most
 * methods parse text paging arguments, build a DAL object for each call, and copy its result,
 * count, out status code and message into a Results or Status envelope. A few build SQL
 * themselves, either by joining literals passed through EscapeSqlLiteral or by using SqlParameter,
 * and run it through DataBaseHelper. No state is kept between calls, so calls may come in any
 * order.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Linq;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using System.Web;
using CityServer.Lawer;
using CityServer.Maintenance.Model.maintenanceInfo;
using TelnoDex;
using Peldavia.MapGISCitySvr.NewPatrol;
using Status = CityServer.Lawer.Status;

#endregion

namespace CityServer.GeneralPorject
{
    public partial class REST : IREST
    {
        #region 爆管接口

        /// <summary>
        ///     获取爆管爆管显示表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="reporDateFrom"></param>
        /// <param name="reporDateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Results<Model.CaseItemBG> GetBGexportBox(string pageSize, string pageIndex, string sortFields,
            string direction, string sysType, string eventType, string businessType, string operType, string station,
            string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom,
            string reporDateTo, string flowName, string flowNodeName, string caseState, string userId)
        {
            // A failed TryParse leaves the page size or index at 0, and the DAL is still called.
            // The DAL call takes reporDateFrom and reporDateTo after userId, not in this method's
            // parameter order, so keep the two lists aligned when adding a filter.
            var results = new Results<Model.CaseItemBG>();
            // "0000" is only a starting value, because the DAL call's out argument overwrites it.
            var statusCode = "0000";
            var errMsg = "";
            var pageSizeInt = 0;
            var pageIndexInt = 0;
            var totalRcdNum = 0;
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);
            var op = new DAL.nortetec.telroLor();
            results.getMe = op.GetBGexportBox(pageSizeInt, pageIndexInt, sortFields, direction, sysType, eventType,
                businessType, operType,  station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName,
                caseState, userId, reporDateFrom, reporDateTo,out totalRcdNum,out statusCode, out errMsg);
            // currentPageIndex echoes the parsed index, even when a failed parse made it 0.
            results.totalRcdNum = totalRcdNum;
            results.currentPageIndex = pageIndexInt;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        ///     获取爆管色块表配置表
        /// </summary>
        /// <returns></returns>
        public Results<Model.BurstShowBG> GetBurstShowList()
        {
            // Reads every colour-band row. The DAL's out count becomes totalRcdNum, and the text
            // goes to say.message rather than to say.errMsg as in the paged methods.
            var results = new Results<Model.BurstShowBG>();
            string statusCode = "0000", message = "";
            var CountInt = 0;
            var op = new DAL.nortetec.telroLor();
            results.getMe = op.GetBurstShowList(out CountInt, out statusCode, out message);
            results.totalRcdNum = CountInt;
            results.say.statusCode = statusCode;
            results.say.message = message;
            return results;
        }
        /// <summary>
        ///     添加爆管色块表配置选项
        /// </summary>
        /// <param name="burstmax"></param>
        /// <param name="burstmin"></param>
        /// <param name="color"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public Results<Model.BurstShowBG> AddBurstShowItem(string burstmax, string burstmin, string color,
            string remark)
        {
            var results = new Results<Model.BurstShowBG>();
            string statusCode = "0", message = "", ID = "";
            var op = new DAL.nortetec.telroLor();
            // The new ID that the DAL reports through its last out argument is not put into the
            // response, so clients get only getMe and the status.
            results.getMe = op.AddBurstShowItem(burstmax, burstmin, color, remark, out statusCode, out message, out ID);
            results.say.statusCode = statusCode;
            results.say.message = message;
            return results;
        }
        /// <summary>
        ///     删除爆管色块表配置选项
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Results<Model.BurstShowBG> DeleteBurstShowItem(string ID)
        {
            var results = new Results<Model.BurstShowBG>();
            string statusCode = "0", message = "";
            var op = new DAL.nortetec.telroLor();
            // ID is passed on as raw text, and any check of its format is left to the DAL.
            results.getMe = op.DeleteBurstShowItem(ID, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.message = message;
            return results;
        }

        /// <summary>
        /// 修改爆管色块表配置选项ID
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="color"></param>
        /// <param name="burstmax"></param>
        /// <param name="burstmin"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public Results<Model.BurstShowBG> UpdateBurstShowItem(string ID, string color, string burstmax, string burstmin,
            string remark)
        {
            var results = new Results<Model.BurstShowBG>();
            string statusCode = "0", message = "";
            var op = new DAL.nortetec.telroLor();
            // The parameter order here (ID, color, burstmax, burstmin) differs from
            // AddBurstShowItem (burstmax, burstmin, color), so match arguments by name when
            // changing either method.
            results.getMe = op.UpdateBurstShowItem(ID, color, burstmax, burstmin, remark, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.message = message;
            return results;
        }

        #endregion

        #region 供水通知接口

        public Results<EventItem> GetNotifyMessage(string pageSize, string pageIndex, string sortFields,
            string direction, string userID, string businessType, string eventState, string eventName, string eventInfo,
            string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType,
            string timeType)
        {
            // Runs a paged search of supply notices, and fills in paging metadata only when the
            // request really pages.
            var results = new Results<EventItem>();
            
            var statusCode = "";
            var errMsg = "";
            var totalRcdNum = 0;
            var pageSizeTemp = 0;
            var pageIndexTemp = 0;
            int.TryParse(pageSize, out pageSizeTemp);
            int.TryParse(pageIndex, out pageIndexTemp);
            var op = new DAL.nortetec.xyNotify();
            var temp = op.GetNotifyMessage(pageSizeTemp, pageIndexTemp, sortFields, direction, userID, businessType, eventState, eventName, eventInfo,station, reportDepart, reporter,  dateFrom, dateTo, area, sysType,
                 timeType, out totalRcdNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = temp;
            // Paging fields are set only when size and index are both positive and sortFields is
            // given. For example, pageSize "20", pageIndex "1" and sortFields "" leave
            // currentPageIndex and totalRcdNum unset, although the DAL's count was read.
            if(pageSizeTemp > 0 && pageIndexTemp > 0 && !string.IsNullOrWhiteSpace(sortFields)){
                results.currentPageIndex = pageIndexTemp;
                results.totalRcdNum = totalRcdNum;
            }
            
            return results;
        }

        /// <summary>
        ///     更改事件状态为关闭
        /// </summary>
        /// <param name="EventCode"></param>
        /// <param name="EventMainTable"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public Status SaveCloseMan(string EventCode, string EventMainTable, string userName)
        {
            // Delegates entirely and returns the DAL's Status unchanged.
            var op = new DAL.nortetec.xyNotify();
            return op.SaveCloseMan(EventCode, EventMainTable, userName);
        }

        /********** 通知页面获取数据 开始***************/

        //获取事件状态后再获取相应的事件概览
        public Results<Model.EventItemXY> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields,
            string direction, string userID, string station, string businessType, string eventState, string eventName,
            string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation,string sysType)
        {
            // Has the same shape and paging rule as GetNotifyMessage, but also filters by
            // sameStation and takes station before businessType.
            var results = new Results<Model.EventItemXY>();
            var statusCode = "";
            var errMsg = "";
            var totalRcdNum = 0;
            var pageSizeTemp = 0;
            var pageIndexTemp = 0;
            int.TryParse(pageSize, out pageSizeTemp);
            int.TryParse(pageIndex, out pageIndexTemp);
            var op = new DAL.nortetec.xyNotify();
            var temp = op.GetEventOverviewWithPaging(pageSizeTemp, pageIndexTemp, sortFields, direction, userID, station,
                businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sysType,
               out totalRcdNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = temp;
            if (pageSizeTemp > 0 && pageIndexTemp > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = pageIndexTemp;
                results.totalRcdNum = totalRcdNum;
            }
            return results;
        }

        //获取上报人最新的爆管上报事件编号
        public string GetEventCodeForBGEvent(string report)
        {
            // Finds the reporter's latest report. Rows whose delete flag is NULL or anything but
            // '1' count as live, and ordering by ID descending with top 1 picks the highest ID.
            // The name is matched exactly after quote doubling.
            var sql = "select top 1 事件编号 from 爆管上报事件表 where (是否删除 is NULL or 是否删除 <> '1') and 上报人名称 = '" +
                      EscapeSqlLiteral(report) + "' order by ID desc";
            return DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
        }

        /********** 通知页面获取数据 结束***************/

        #endregion
        #region 供水工单接口

        //获取客户投诉的工单箱数据
        public Results<Model.CaseItemFM> GetFMexportBox(string pageSize, string pageIndex, string sortFields,
            string direction, string sysType, string eventType, string businessType, string operType, string station,
            string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom,
            string reporDateTo, string flowName, string flowNodeName, string caseState, string userId)
        {
            // Follows the same flow as GetBGexportBox against the complaint work-order query, and
            // again moves the two report-date filters to the end of the DAL call.
            var results = new Results<Model.CaseItemFM>();
            var statusCode = "0000";
            var errMsg = "";
            var pageSizeInt = 0;
            var pageIndexInt = 0;
            var totalRcdNum = 0;
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);
            var op = new DAL.nortetec.telroLor();
            results.getMe = op.GetFMexportBox(pageSizeInt, pageIndexInt, sortFields, direction, sysType, eventType,
                businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName,
                caseState, userId, reporDateFrom, reporDateTo, out totalRcdNum, out statusCode, out errMsg);
            results.totalRcdNum = totalRcdNum;
            results.currentPageIndex = pageIndexInt;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        //根据工单名称和工单节点名称获取对应的移交方式
        public string GetHandOverType(string flowName, string nodeName)
        {
            // Looks up one node's hand-over mode by exact flow and node name. If several rows
            // match, ExecuteScalar returns the first column of the first row the database yields.
            var sql = "select 移交方式 from 工单流程节点配置表 where 流程名称 = '" + EscapeSqlLiteral(flowName) + "' and 节点名称 = '" + EscapeSqlLiteral(nodeName) +
                      "'";
            return DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
        }

        #endregion

        #region 统计模块接口

        /********* 热点统计概览 开始********/

        //获取事件和案件的统计信息
        public Results<EventCaseStatModel> GetEventAndCaseStatisticForXy(string userID, string sysType, string reporter)
        {
            // No paging is done here: the DAL fills statusCode and errMsg and returns the
            // statistics object as getMe.
            var results = new Results<EventCaseStatModel>();
            var statusCode = "";
            var errMsg = "";
            var temp = new DAL.nortetec.XYEventManageOper();
            var info = temp.GetEventAndCaseStatistic(userID, sysType, reporter, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = info;
            return results;
        }

        //获取事件不同状态的概览统计数
        public Results<EventItemState> GetEventStatesOverviewNumForXy(string userID, string eventName, string dateFrom,
            string dateTo, string sysType, string station)
        {
            var results = new Results<EventItemState>();
            var statusCode = "";
            var errMsg = "";
            var temp = new DAL.nortetec.XYEventManageOper();
            // Wraps the DAL's counts by state, and both the GET and the POST entry points end
            // here.
            var info = temp.GetEventStatesOverviewNum(userID, eventName, dateFrom, dateTo, sysType, station, out statusCode,
                out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = info;
            return results;
        }

        public Results<EventItemState> GetEventStatesOverviewNumPostForXy(Stream stream)
        {
            // The body is decoded with Encoding.Default, the server's ANSI code page, not
            // necessarily UTF-8. Disposing the reader also closes the request stream.
            using (var reader = new StreamReader(stream, Encoding.Default))
            {
                // ParseQueryString URL-decodes a form body such as "userID=5&sysType=1". A key
                // missing from the body gives null, which is passed on as that filter.
                var args = HttpUtility.ParseQueryString(reader.ReadToEnd());
                return GetEventStatesOverviewNumForXy(args["userID"], args["eventName"], args["dateFrom"],
                    args["dateTo"], args["sysType"], args["station"]);
            }
        }

        /********* 热点统计概览 结束********/

        #endregion          

        #region 获取token 统一使用
        public Message GetTokenByThreeTokenForXY(UserModalXY user)
        {
            // res becomes the response only on failure; on success the Message from GenerateToken
            // is returned directly.
            var res = new JObject();
            res["message"] = "";
            try
            {
                var decodePssStr = "";
                // The key bytes are the UTF-8 encoding of this constant. AES accepts only 16, 24
                // or 32 bytes, and any other length makes the Key assignment throw into the catch
                // below.
                var tokenStr = "YOUR_AES_KEY_16B";
                var key = Encoding.UTF8.GetBytes(tokenStr);
                // user.password arrives as Base64 cipher text, and bad Base64 throws a
                // FormatException that is caught below.
                var inputByteArray = Convert.FromBase64String(user.password);
                // With ECB and PaddingMode.None, the cipher text length must be a whole number of
                // 16-byte blocks and no padding is stripped, so the sender must pad the plain text
                // itself.
                var decryptor = new RijndaelManaged
                {
                    Key = key,
                    Mode = CipherMode.ECB,
                    Padding = PaddingMode.None
                };
                var decryptorFin = decryptor.CreateDecryptor();
                var xBuff = decryptorFin.TransformFinalBlock(inputByteArray, 0, inputByteArray.Length);
                decodePssStr = Encoding.UTF8.GetString(xBuff);
                // Removing every NUL char drops the zero bytes that fill the last block. For
                // example, a 5-char password arrives as 16 bytes and leaves 5 chars here.
                decodePssStr = decodePssStr.Replace("\0", "");
                var rest = new CityServer.Services.REST();
                // Only the user name and the decrypted password are passed, and the six other
                // arguments are empty strings.
                return rest.GenerateToken(user.userName, decodePssStr, "", "", "", "", "", "");
            }
            catch (Exception ex)
            {
                // Any failure along the way is reported as a JSON body with the exception text
                // under "message".
                res["message"] = ex.Message;
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(res),
                "application/json; charset=utf-8");
        }
        #endregion
        #region 项目运维
        /// <summary>
        /// 下泵调度获取项目下所有电子巡检的数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Results<string> DownProjectDoingData(List<string> data)
        {
            // The status is fixed at "0000" and there is no catch, so an exception from the DAL
            // propagates instead of being reported in say.
            var result = new Results<string>();
            result.say.errMsg = "";
            result.say.statusCode = "0000";
            var op = new DAL.nortetec.telroLor();
            var infoStatedByte = op.DownProjectDoingData(data);
            // The DAL's single string becomes the only element of getMe.
            result.getMe.Add(infoStatedByte);
            return result;
        }
        #endregion

        #region 计划停水接口

        /// <summary>
        ///     生成计划停水范围数据 存在投诉服务图层批量更新
        /// </summary>
        /// <param name="lat">纬度</param>
        /// <param name="lng">经度</param>
        /// <param name="level">停表级别的服务器图层名称</param>
        /// <param name="mapServerName">mapserver服务名称</param>
        /// <returns></returns>
        public Message CreateCutReportWater(double lat, double lng, string level, string mapServerName)
        {
            // On success the DAL's Message is returned as is and res is discarded; res is
            // serialized only when the DAL throws.
            var res = new JObject();
            res["success"] = true;
            res["errMsg"] = "";
            try
            {
                var op = new DAL.lanvirio.bjOper();
                return op.CreateCutReportWater(lat, lng,level,mapServerName);
            }
            catch (Exception ex)
            {
                res["success"] = false;
                res["errMsg"] = "程序异常！消息：" + ex.Message;
                // The same error text goes into both errMsg and message, with success false, so
                // clients reading either key see it.
                res["message"] = "程序异常！消息：" + ex.Message;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(res),
                    "application/json; charset=utf-8");
            }
        }
        #endregion

        #region 浙里办接口

        /// <summary>
        ///     浙里办 传递巡检任务信息接口
        /// </summary>
        /// <returns></returns>
        public Message SendPatrolTaskInfo()
        {
            // Takes no input, and all the work and the response body come from the DAL.
            var op = new DAL.浙里办.ZlbOper();
            return op.SendPatrolTaskInfo();
        }
        #endregion
        #region 巡检车辆接口
        public CarInfoResult GetAllPatrolCarInfo()
        {
            var op = new DAL.诸暨.CarPatrolOper();
            // Delegates and returns the DAL's result unchanged.
            return op.GetAllPatrolCarInfo();
        }
        #endregion

        #region 巡检车辆接口
        public CarHistoryResult GetSingleCarTrace(string carCode, string startTime, string endTime)
        {
            var op = new DAL.诸暨.CarPatrolOper();
            // The fourth argument is always passed as an empty string.
            return op.GetSingleCarTrace(carCode, startTime, endTime, "");
        }
        #endregion

        #region 用户同步接口
        public Status SyncUserData()
        {
            // statusCode starts at "0000", but the DAL's out argument replaces it, and only the
            // two status fields are returned.
            var statusCode = "0000";
            var errMsg = "";
            var results = new Status();
            var op = new DAL.诸暨.CarPatrolOper();
            op.SyncUserData(out statusCode, out errMsg);
            results.statusCode = statusCode;
            results.errMsg = errMsg;
            return results;
        }
        #endregion

        #region 数据上传接口
        /// <summary>
        /// 上传城镇GIS数据
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public string UploadCLData( string filePath)
        {
            var op = new DAL.诸暨.DataOper();
            // filePath is handed to the DAL as given, and the string it returns is the whole
            // response.
            return op.UploadCLData(filePath);
        }
        #endregion

        #region 视频配置接口

        /// <summary>
        /// 获取流媒体视频配置列表
        /// </summary>
        /// <param name="info">查询关键字</param>
        /// <param name="pageIndex">页码 从1开始 小于1则不分页</param>
        /// <param name="pageSize">页面容量 小于1则不分页</param>
        /// <returns></returns>
        public Message GetVideoList(string info, int pageIndex, int pageSize)
        {
            // res starts with an empty data array so the response shape is fixed, and the filled
            // array replaces it before returning.
            var res = new JObject();
            res["errMsg"] = "";
            res["data"] = new JArray();
            // Video entries are the children of the dictionary node with that name and PARENTID
            // '-1'. If the subquery finds no such node, the outer query returns no rows.
            var sql = @"select NODEID,NODENAME,NODEVALUE,PARENTID,ORDERID 
                    from SYSDATADICTIONARY 
                    WHERE PARENTID = (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = '海康视频配置信息' and PARENTID='-1' )";
            if (!string.IsNullOrWhiteSpace(info))
            {
                sql += " and NODENAME like '%"+EscapeSqlLiteral(info)+"%'";
            }
            // Paging is used only when both values are positive; otherwise all rows are returned,
            // sorted by ORDERID and then NODEID.
            if (pageIndex > 0 && pageSize > 0)
            {
                // For pageIndex 2 and pageSize 10 this gives start 11 and end 21. Whether row 21
                // is included depends on how GetPagedQuerySql2 treats the end bound.
                int start = (pageSize) * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                // The paged SQL takes its sort from the column list passed here, so no ORDER BY is
                // appended in this branch.
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "ORDERID,NODEID", start, end, false);

            }
            else
            {
                sql +=" order by ORDERID,NODEID";
            }
            var dt = DataBaseHelper.ExecuteDataTable(sql);
            var arr = new JArray();

            foreach(DataRow dr in dt.Rows){
                var temp = new JObject();
                temp["name"] = DBTool.ToString(dr["NODENAME"]);
                var nodeValue = DBTool.ToString(dr["NODEVALUE"]);

                // NODEVALUE holds a path and a coordinate text joined by a full-width semicolon
                // '；'. For example, "p；x,y" yields path "p" and xy "x,y", parts after a second
                // separator are dropped, and a value without the separator gives xy "".
                if (nodeValue.Contains("；")){
                    temp["path"] = nodeValue.Split('；')[0];
                    temp["xy"] = nodeValue.Split('；')[1];
                }
                else{
                    temp["path"] = nodeValue;
                    temp["xy"] = "";
                }
                arr.Add(temp);
            }
            res["data"] = arr;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(res),
                "application/json; charset=utf-8");
        }

        #endregion
        #region 设备养护接口

        public string CreateCZTask()
        {
            // Delegates, and the DAL's string is the response.
            var op = new DAL.诸暨.EquipOper();
            return op.CreateCZTask();
        }
        #endregion
        #region 设备养护接口

        public Status DeviceFeedback(FlowNodeMeta flowNodeMeta, string userID, string taskNo)
        {
            var op = new DAL.诸暨.EquipOper();
            // Delegates with the meta, user and task number as received.
            return op.DeviceFeedback(flowNodeMeta, userID, taskNo);
            
        }
        #endregion

        #region 设备养护接口

        /// <summary>
        ///     获取该任务的巡检反馈信息的数据节点
        /// </summary>
        /// <param name="taskNo"></param>
        /// <returns></returns>
        public Results<FlowNodeMeta> GetFeedbackSchemaByDeviceId(string taskNo)
        {
            // Looks up the task's device first, because the feedback schema is built per device.
            var results = new Results<FlowNodeMeta>();
            var statusCode = "";
            var errMsg = "";
            try
            {
                // Joins task points to tasks by task ID and takes the first device of the task
                // with this number. With several devices, there is no ORDER BY, so the database
                // decides which comes first.
                var sqldeviceId = "select top 1 A.设备ID from 设备管理_养护任务设备点表 A join 设备管理_养护任务表 B on A.任务ID = B.ID where B.任务编号 = '" + EscapeSqlLiteral(taskNo) + "'";
                var deviceId = DBTool.ToString(DataBaseHelper.ExecuteScalar(sqldeviceId));
                if (string.IsNullOrWhiteSpace(deviceId))
                {
                    // A task with no device stops here with 1007 and an empty getMe, before any
                    // care object is built.
                    results.say.statusCode = "1007";
                    results.say.errMsg = "该任务未查询到设备！";
                    return results;
                }
                else
                {
                    // The care object is bound to both the device and the task, and reports its
                    // own status through the out arguments.
                    var op = Maintenance.DAL.CareOper.CreateByDeviceId(deviceId, taskNo);
                    results.getMe = op.GetFeedbackTableSchema( out statusCode, out errMsg);
                    results.say.statusCode = statusCode;
                    results.say.errMsg = errMsg;

                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from the SQL or from the care object, becomes 1005 with
                // the exception text.
                results.say.statusCode = "1005";
                results.say.errMsg = ex.Message;
            }
            return results;
        }
        #endregion
        #region 工单箱接口

        public Results<CaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields,
            string direction, string sysType, string eventType, string businessType, string operType, string station,
            string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom,
            string reporDateTo, string flowName, string flowNodeName, string caseState, string userId)
        {
            // Follows the same flow as GetBGexportBox against the DAL.诸暨 case query, and again
            // puts the report dates last.
            var results = new Results<CaseItem>();
            var statusCode = "0000";
            var errMsg = "";
            var pageSizeInt = 0;
            var pageIndexInt = 0;
            var totalRcdNum = 0;
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);
            var op = new DAL.诸暨.CaseOper();
            results.getMe = op.GetCaseOverviewBoxWithPaging(pageSizeInt, pageIndexInt, sortFields, direction, sysType,
                eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName,
                flowNodeName, caseState, userId, reporDateFrom, reporDateTo, out totalRcdNum, out statusCode, out errMsg);
            results.totalRcdNum = totalRcdNum;
            results.currentPageIndex = pageIndexInt;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }

        public Results<string> ExportCaseOverViewData(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId)
        {
            // In this export variant pageSize and pageIndex are parsed, but the DAL receives empty
            // strings in those two positions, and the report dates keep their order.
            var results = new Results<string>();
            var statusCode = "0000";
            var errMsg = "";
            var pageSizeInt = 0;
            var pageIndexInt = 0;
            var totalRcdNum = 0;
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);
            var op = new DAL.诸暨.CaseOper();
            results.getMe = op.ExportCaseOverViewData("", "", sortFields, direction, sysType,
                eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, reporDateFrom, reporDateTo, flowName,
                flowNodeName, caseState, userId, out statusCode, out errMsg);
            // Nothing writes totalRcdNum, so it is always 0, and currentPageIndex only echoes the
            // parsed index.
            results.totalRcdNum = totalRcdNum;
            results.currentPageIndex = pageIndexInt;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }
        #endregion
        #region 设备台账接口

        /// <summary>
        /// 获取设备管理 账户列表
        /// </summary>
        /// <param name="fault">是否故障</param>
        /// <param name="sys">所属系统</param>
        /// <param name="all">是否包含下级</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="startTimeBF">开始保养时间</param>
        /// <param name="endTimeBF">结束保养时间</param>
        /// <param name="status">状态</param>
        /// <param name="param">权限相关参数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">页面容量</param>
        /// <param name="info">查询关键字</param>
        /// <returns></returns>
        public Results<string> GetAccountListZJ(string fault, string sys, bool all, string startTime, string endTime, string startTimeBF, string endTimeBF, string status, string info, AccountParams param, string pageIndex, string pageSize,string fj,string userName,string sortFields, string direction)
        {
            // The DAL returns one string, which is added as the only element of getMe.
            var results = new Results<string>();
            string statusCode = "", errMsg = "";
            int totalRcdNum = 0;
            var pageSizeInt = 0;
            var pageIndexInt = 0;
            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);
            var op = new DAL.诸暨.EquipOper();
            // param is dereferenced for station, dept and groupValue, so a null param throws here.
            // Note that the DAL takes pageIndex before pageSize.
            results.getMe.Add(op.GetAccountListZJ(fault, sys, all, startTime, endTime, startTimeBF, endTimeBF, status, param.station, param.dept, info, param.groupValue, pageIndexInt, pageSizeInt,fj,userName, sortFields, direction, out totalRcdNum,  out statusCode, out errMsg));
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // Unlike the other paged methods, this one does not set currentPageIndex.
            results.totalRcdNum = totalRcdNum;
            return results;
        }
        #endregion
       #region 同类事件接口

        //判断地址或用户电话是否存在同类事件 存在则返回事件编号 不存在则返回""
        public string GetSameEventByInfo(string address, string phone)
        {
            // When neither value is given it returns "" at once, so a blank request never matches
            // every event.
            if (string.IsNullOrWhiteSpace(address) && string.IsNullOrWhiteSpace(phone))
            {
                return "";
            }
            var sql = "select 事件编号 from 巡检维修事件表 where (是否删除 is NULl or 是否删除 <> '1')";
            // With both values an event matches on either field; with only one value, only that
            // field is compared.
            if (!string.IsNullOrWhiteSpace(address) && !string.IsNullOrWhiteSpace(phone))
            {
                sql += " and (事发地址 = '" + EscapeSqlLiteral(address) + "' or 用户电话 = '" + EscapeSqlLiteral(phone) + "')";
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(address)) sql += " and 事发地址 = '" + EscapeSqlLiteral(address) + "'";

                if (!string.IsNullOrWhiteSpace(phone)) sql += " and 用户电话 = '" + EscapeSqlLiteral(phone) + "'";
            }
            // There is no ORDER BY, so when several events match, the one returned is whichever
            // row the database yields first.
            return DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
        }

        #endregion

        #region

        /// <summary>
        /// Gives the simple name of the assembly holding this code, and is evaluated again on every
        /// read.
        /// </summary>
        private static string _assmblyName => Assembly.GetExecutingAssembly().GetName().Name;

        /// <summary>
        /// Doubles each single quote so a value stays inside a '...' literal, for example O'Neil
        /// becomes O''Neil. A null value stays null, and concatenating null adds nothing to the
        /// SQL.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
        #region 水表接口
        /// <summary>
        /// 水表接口  更新数据
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userId"></param>
        /// <param name="flowNodeMeta"></param>
        /// <returns></returns>
        public Status EditGisUpdateData(string id, string userId, FlowNodeMeta flowNodeMeta)
        {
            // The finally block copies statusCode and errMsg into result on every return path, so
            // the early returns only need to set the locals.
            var result = new Status();
            var statusCode = "0000";
            var errMsg = "";
            try
            {
                int resID;
                //id转换
                if (!int.TryParse(id, out resID) || resID < 1)
                {
                    statusCode = "1001";
                    errMsg = "参数为误";
                    return result;
                }

                //校验业务编码修改
                string bizNo, keyId;
                // The business code is checked for uniqueness only when the values change it, and
                // only among rows whose IsBizNoStale is "0". A duplicate gives 1001 and nothing is
                // written.
                if (IsBizNoModified(flowNodeMeta.Values, out bizNo, out keyId))
                {
                    var isKeyExist =
                        DataBaseHelper.CheckColumnValueExist("CIV_PATROL_ATT_REPORT", "业务编码", bizNo,
                            new KeyValuePair<string, string>("IsBizNoStale", "0"));
                    if (isKeyExist)
                    {
                        statusCode = "1001";
                        errMsg = "[unique key violation] 业务编码与现有数据重复";
                        return result;
                    }
                }
                //更新属性
                var flowConfigOper = new TelnoDex.FlowConfigOper();
                // The statuses come from the DAL's out arguments, and a non-empty errMsg ends the
                // call before the geometry is saved.
                flowConfigOper.EditTableDataInfo("CIV_PATROL_ATT_REPORT", "ID", resID.ToString(), flowNodeMeta, out statusCode, out errMsg, userId);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return result;
                }
                // The geometry is saved last, from the same values and keyed by the record ID.
                // There is no catch, so an exception here propagates after finally has filled
                // result.
                SaveGeometry(flowNodeMeta.Values, resID.ToString(), false);
            }
            finally
            {
                result.statusCode = statusCode;
                result.errMsg = errMsg;
            }
            return result;
        }
        #endregion

        #region 水表接口
        /// <summary>
        /// 水表接口  根据业务编码删除数据
        /// </summary>
        /// <param name="bizNo"></param>
        /// <returns></returns>
        public Status DeleteWaterMeterDevice(string bizNo)
        {
            // Uses the same finally pattern, so result always carries the latest statusCode and
            // errMsg.
            var result = new Status();
            var statusCode = "0000";
            var errMsg = "";
            try
            {
                // A blank code gives 1001 before any SQL runs.
                if (string.IsNullOrWhiteSpace(bizNo))
                {
                    statusCode = "1001";
                    errMsg = "参数为空";
                    return result;
                }
                var parm = new SqlParameter[] { new SqlParameter("bizNo", bizNo) };
                const string sql = "DELETE FROM 表箱内水表属性信息 WHERE 业务编码 = @bizNo";
                // The code is bound as a parameter. An errMsg from the helper means a database
                // error (1003), and zero rows deleted means there is no meter with that code
                // (1004); in both cases the valves are left alone.
                var i = DataBaseHelper.ExecuteNonQuery(sql, parm, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1003";
                    return result;
                }
                if (i < 1)
                {
                    statusCode = "1004";
                    errMsg = "删除失败";
                    return result;
                }
                // A fresh parameter array is built for the second command, because a SqlParameter
                // already held by another command's collection cannot be added again.
                parm = new SqlParameter[] { new SqlParameter("bizNo", bizNo) };
                const string sqlv = "DELETE FROM 表箱内阀门属性信息 WHERE 水表业务编码 = @bizNo";
                // Removes the valves linked to the deleted meter. Their count is not checked, so a
                // meter without valves still returns 0000, and any error text from this step is
                // still returned in errMsg.
                DataBaseHelper.ExecuteNonQuery(sqlv, parm,out errMsg);
            }
            catch (Exception ex)
            {
                // Exceptions become 1003 with their message, so callers get a Status instead of an
                // exception.
                statusCode = "1003";
                errMsg = ex.Message;
            }
            finally
            {
                result.statusCode = statusCode;
                result.errMsg = errMsg;
            }
            return result;
        }
        #endregion

        #region 阀门接口

        /// <summary>
        /// 阀门接口 删除数据
        /// </summary>
        /// <param name="bizNo"></param>
        /// <returns></returns>
        public Status DeleteValveDevice(string bizNo)
        {
            // Mirrors DeleteWaterMeterDevice, but deletes only the valve row with this business
            // code and touches no meter.
            var result = new Status();
            var statusCode = "0000";
            var errMsg = "";
            try
            {
                if (string.IsNullOrWhiteSpace(bizNo))
                {
                    statusCode = "1001";
                    errMsg = "参数为空";
                    return result;
                }
                var parm = new SqlParameter[] { new SqlParameter("bizNo", bizNo) };
                const string sql = "DELETE FROM 表箱内阀门属性信息 WHERE 业务编码 = @bizNo";
                // Returns 1003 when the helper reports a database error text, and 1004 when no row
                // had the code.
                var i = DataBaseHelper.ExecuteNonQuery(sql, parm, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1003";
                    return result;
                }
                if (i < 1)
                {
                    statusCode = "1004";
                    errMsg = "删除失败";
                    return result;
                }
            }
            catch (Exception ex)
            {
                statusCode = "1003";
                errMsg = ex.Message;
            }
            finally
            {
                result.statusCode = statusCode;
                result.errMsg = errMsg;
            }
            return result;
        }

        #endregion
    }
}
