/*
 * Exposes emergency command, pipe network statistics and data collection operations as WCF web
 * methods, each returning a JSON text Message. Nearly every method passes the shared _assmblyName
 * field first to CityServer.Lawer.Utils.Invoke, then its own parameters in declared order,
 * serializes whatever comes back with Newtonsoft.Json, and wraps that text with
 * WebOperationContext.Current.CreateTextResponse as application/json in UTF-8. AddEmergencyData
 * and EditDailyInLet depart from this path: the first deserializes a JSON body and calls
 * Product.AddEmergencyData, the second calls QuaviRo.EditDailyInLet directly. The methods keep no
 * state of their own beyond reading _assmblyName, catch no exceptions, and need no particular
 * order of calls among themselves.
 */
using System.IO;
using CityServer.Lawer;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Web;

namespace CityServer.IntegratedServer
{
    /// <summary>
    /// 整合服务
    /// </summary>
    public partial class REST : IREST
    {
        #region 应急指挥
        /// <summary> 添加应急数据 </summary>
        /// <param name="jsonAll"></param>
        /// <returns></returns>
        public Message AddEmergencyData(string jsonAll)
        {
            // The JSON is one emergency point (oid, guid, position, data, type), as AddEmergencyDataList takes
            // each of its list; a malformed text throws.
            EmergencyData item = Newtonsoft.Json.JsonConvert.DeserializeObject<EmergencyData>(jsonAll);
            // Calls Product.AddEmergencyData directly instead of going through Utils.Invoke,
            // passing the five members in the order oid, guid, position, data, type. If jsonAll is
            // the literal text null, DeserializeObject returns null and reading item.oid throws a
            // NullReferenceException. Members missing from the JSON keep whatever value a newly
            // built EmergencyData holds, and go on with that value.
            object execResult = Product.AddEmergencyData(item.oid, item.guid, item.position, item.data, item.type);
            // SerializeObject turns the returned object into JSON text. A null result becomes the
            // text null. A string result becomes a quoted JSON string, so a target that returns ok
            // sends "ok" with the quotes, and JSON text returned as a string arrives
            // double-encoded.
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            // WebOperationContext.Current is set only while WCF is serving a web operation, so
            // calling this method outside a request fails at this line. The content type is fixed,
            // whatever the shape of the serialized result.
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary> 编辑应急数据, data用数组，其中0：类型，1：点 （' '：null）</summary>
        /// <param name="ID"></param>
        /// <param name="oid"></param>
        /// <param name="guid"></param>
        /// <param name="position"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public Message EditEmergencyData(int ID, int oid, string guid, string position, string data)
        {
            // The values reach Utils.Invoke as plain positional arguments after _assmblyName: ID,
            // oid, guid, position, data. Reordering the parameter list would silently shift what
            // the target receives. data is forwarded as one raw string, and nothing here splits it
            // or checks the array layout the summary describes.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID, oid, guid, position, data);
            // Same serialization as in AddEmergencyData. Whatever Invoke returns, including null
            // or an error object, goes out as JSON with no check of its content.
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary> 删除应急数据 </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Message DeleteEmergencyData(int ID)
        {
            // Only the ID is forwarded. There is no range check, so 0, a negative number or an ID
            // that was already deleted reaches Invoke unchanged, and the reply is whatever it
            // returns.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary> 查询物资数据 </summary>
        /// <param name="ID">0:返回全部</param>
        /// <returns></returns>
        public Message GetEmergencyMaterialData(int ID)
        {
            // ID is forwarded unchanged, with no special case here. The result is serialized as it
            // comes back, so the JSON is an object or an array depending on its runtime type.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary> 添加物资数据 </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="count"></param>
        /// <param name="address"></param>
        /// <param name="person"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public Message AddEmergencyMaterialData(string name, string type, int count, string address, string person, string time)
        {
            // count is the only typed number: it is an int before this method runs. time stays a
            // string and is passed on without parsing, so no date format is enforced at this
            // layer. Arguments go in the order name, type, count, address, person, time.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, name, type, count, address, person, time);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary> 编辑应急物资数据 </summary>
        /// <param name="ID"></param>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="count"></param>
        /// <param name="address"></param>
        /// <param name="person"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public Message EditEmergencyMaterialData(int ID, string name, string type, int count, string address, string person, string time)
        {
            // Same six fields as AddEmergencyMaterialData with ID put first, seven values in all.
            // The order is the only thing tying each value to its meaning on the Invoke side,
            // because names are not passed.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID, name, type, count, address, person, time);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary> 删除应急物资数据 </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Message DeleteEmergencyMaterialData(int ID)
        {
            // Same shape as DeleteEmergencyData: one int, no validation, and the result serialized
            // as returned.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }


        /// <summary> 查询预案 </summary>
        /// <returns></returns>
        public Message GetEmgPlans(int ID)
        {
            // The plan ID goes through unchanged. Any meaning given to special values such as 0 is
            // not applied in this method.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary> 添加预案 </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="person"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public Message AddEmgPlan(string name, string type, string person, string time)
        {
            // Four strings, with no ID; whatever identifier is assigned to the new plan can only
            // be seen in the serialized result. person and time are free text here.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, name, type, person, time);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary> 编辑预案 </summary>
        /// <param name="ID"></param>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="person"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public Message EditEmgPlan(int ID, string name, string type, string person, string time)
        {
            // Five values in the order ID, name, type, person, time, which matches AddEmgPlan with
            // ID prepended.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID, name, type, person, time);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }


        /// <summary> 删除预案 </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Message DeleteEmgPlan(int ID)
        {
            // One int forwarded. Nothing here checks whether the plan is locked or solidified
            // before deletion.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }


        /// <summary> 添加现场指控数据 </summary>
        /// <param name="planId"></param>
        /// <param name="temperature"></param>
        /// <param name="isFlame"></param>
        /// <param name="isSmoke"></param>
        /// <param name="isAlarm"></param>
        /// <param name="time"></param>
        /// <param name="level"></param>
        /// <param name="type"></param>
        /// <param name="reduced"></param>
        /// <param name="stepname"></param>
        /// <param name="roamData"></param>
        /// <returns></returns>
        public Message AddSiteData(int planId, string temperature, string isFlame, string isSmoke, string isAlarm,
            string time, string level, string type, string reduced, string stepname, string roamData)
        {
            // Eleven values go through, with the int planId first and ten strings after it.
            // isFlame, isSmoke and isAlarm are strings, not bool, so text such as true, 1 or yes
            // passes through untouched. roamData is forwarded as one opaque string.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, planId, temperature, isFlame, isSmoke, isAlarm, time, level, type, reduced, stepname, roamData);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }
        /// <summary>
        /// A body-based variant of AddSiteData: the request body arrives as a Stream and goes to
        /// Utils.Invoke unread. This method neither reads, rewinds nor closes it, so any parsing of
        /// the body happens past this call.
        /// </summary>
        public Message AddSiteDataPost(Stream stream)
        {
            // Only the stream follows _assmblyName; no planId or other query value is passed next
            // to it.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, stream);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// Takes the int planId, the same type AddSiteData takes first, and returns the serialized
        /// result for it. An unknown ID is not rejected here.
        /// </summary>
        public Message GetSiteData(int planId)
        {
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, planId);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary> 锁定预案 </summary>
        /// <returns></returns>
        public Message LockEmgPlan(int ID)
        {
            // Only the ID is forwarded. Nothing in this method checks whether the plan is already
            // locked, so calling it twice reaches Invoke twice.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }


        /// <summary> 固化预案 </summary>
        /// <returns></returns>
        public Message SolidifyEmgPlan(int ID)
        {
            // Like LockEmgPlan, a single ID with no state check. Any ordering between locking and
            // solidifying is not enforced in this class.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }
        /// <summary>
        /// 路径分析
        /// </summary>
        /// <param name="startPnt">"[113.92447591,22.54081095]" startPnt是数组类型的数据</param>
        /// <param name="pointList">"[[113.92668943,22.53948227],[113.91838479,22.54159506]]" pointList是二维数组</param>
        /// <returns></returns>
        public Message RoutePlaningAnalyze(string startPnt, string pointList)
        {
            // Both arguments are JSON array text, as the parameter notes show, and are forwarded
            // unparsed. A malformed array or a mismatched nesting depth between startPnt and
            // pointList is not caught at this layer.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, startPnt, pointList);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }
        /// <summary> 添加应急数据 </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Message AddEmergencyDataList(Stream stream)
        {
            // The batch of emergency points arrives as the request body Stream and is handed to
            // Invoke unread. Unlike AddEmergencyData, nothing is deserialized here.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, stream);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }
        /// <summary>
        /// Same pattern as AddEmergencyDataList, for material records: the Stream goes on unread,
        /// and the serialized result is the only reply.
        /// </summary>
        public Message AddEmergencyMaterialDataList(Stream stream)
        {
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, stream);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// The int ID is forwarded as is, and the roaming data comes back as whatever object Invoke
        /// returns, serialized to JSON.
        /// </summary>
        public Message GetRoamData(int ID)
        {
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// Fourteen values in fixed order. isLoop is the only int after ID, and it sits ninth.
        /// angle, speed, pitch, heading and range are strings, so numeric text is not parsed or
        /// range-checked here. encryption and layerInfo pass through as opaque strings.
        /// </summary>
        public Message AddRoamData(int ID, string type, string planName, string model, string route, string isVisible, string angle, string speed, int isLoop, string pitch, string heading, string range, string layerInfo, string encryption)
        {
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID, type, planName, model, route, isVisible, angle, speed, isLoop, pitch, heading, range, layerInfo, encryption);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }
        
        /// <summary>
        /// A single int forwarded. Deleting an ID that does not exist is not detected here.
        /// </summary>
        public Message DeleteRoamData(int ID)
        {
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// Fence data is fetched by one int, with the same reply path as GetRoamData.
        /// </summary>
        public Message GetFenceData(int ID)
        {
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// Eight values: ID, type, planName, maxHeight, wallType, pointArr, minimumHeights, speed.
        /// Heights and speed are strings, and pointArr is forwarded as raw text without any check
        /// on its point count.
        /// </summary>
        public Message AddFenceData(int ID, string type, string planName, string maxHeight, string wallType, string pointArr, string minimumHeights, string speed)
        {
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID, type, planName ,maxHeight, wallType, pointArr, minimumHeights, speed);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// One int forwarded, and the result is serialized with no check.
        /// </summary>
        public Message DeleteFenceData(int ID)
        {
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// client and config are both plain strings taken from the request. A config too large for
        /// a query value is better sent through EditGlobalConfigPost.
        /// </summary>
        public Message EditGlobalConfig(string client, string config)
        {
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, client, config);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// Same operation with the config body as a Stream. client still comes as a separate
        /// string, and the stream goes on unread after it.
        /// </summary>
        public Message EditGlobalConfigPost(string client, Stream stream)
        {
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, client, stream);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        #endregion

        #region 管网数图
        /// <summary> 管网采集 </summary>
        /// <param name="saveSingle">是否保存单个管网</param>
        /// <returns></returns>
        public Message SaveCollectData(bool saveSingle)
        {
            // The bool is forwarded as is. This method does not branch on it; both true and false
            // take the same path here.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, saveSingle);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }
        /// <summary> 管网统计保存 </summary>
        /// <param name="saveSingle">是否保存单个管网</param>
        /// <param name="materialGroupField">材质字段</param>
        /// <param name="diameterGroupField">管径字段</param>
        /// <param name="ageGroupField">管龄字段</param>
        /// <param name="statisticField">统计字段</param>
        /// <param name="statisticType">统计方式</param>
        /// <returns></returns>
        public Message SaveCollectAllData(bool saveSingle,
            string materialGroupField="管材", string diameterGroupField="管径", string ageGroupField="管龄", string statisticField="管长", string statisticType="sum")
        {
            // The default values apply only when a C# caller omits those arguments, because
            // optional parameters are filled in at the call site. Whatever values are present are
            // forwarded in declared order with saveSingle first. statisticType defaults to sum and
            // the grouping fields default to the column names shown.
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, saveSingle, materialGroupField, diameterGroupField, ageGroupField, statisticField, statisticType);
            var deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// Nothing but _assmblyName is passed, so what is returned depends on the invoked side
        /// alone, not on any argument.
        /// </summary>
        public Message GetCollectData()
        {
            object execResult = CityServer.Lawer.Utils.Invoke(_assmblyName);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// The start and end times stay strings. A reversed or empty range is not rejected here.
        /// </summary>
        public Message EquipmentCollect(string startTime, string endTime)
        {
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, startTime, endTime);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary> 获取每日数据趋势 </summary>
        /// <param name="areaId">区域</param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Message GetDailyTrendData(string areaId, string startTime, string endTime)
        {
            // areaId, startTime and endTime are forwarded in that order as strings. The same
            // three-argument shape is used by GetNightMinFlowData and GetFlowHistoryData.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, areaId, startTime, endTime);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary> 获取夜间最小流量数据 </summary>
        /// <returns></returns>
        public Message GetNightMinFlowData(string areaId, string startTime, string endTime)
        {
            // Same argument order as GetDailyTrendData. Only the target of the call differs.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, areaId, startTime, endTime);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        public Message GetFlowHistoryData(string areaId, string startTime, string endTime)
        {
            // Same three strings in the same order as the two trend methods above.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, areaId, startTime, endTime);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        public Message GetPipeLineSorce(string mapServerName, string layerId, string sorces, string staType, string staField)
        {
            // Five strings in the order mapServerName, layerId, sorces, staType, staField. layerId
            // is text, not an int, so no numeric check happens.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, mapServerName, layerId, sorces, staType, staField);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        public Message GetFeatures(string layerName, string floorNo, string name, string featrueId, string buildNo)
        {
            // Five string filters in the order layerName, floorNo, name, featrueId, buildNo. Empty
            // or null filters pass through unchanged.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, layerName, floorNo, name, featrueId, buildNo);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        public Message GetPipePressure(string layerName)
        {
            // Only the layer name is forwarded.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, layerName);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        #endregion

        #region 数据采集模块
        /// <summary>
        /// 气源点管理列表
        /// </summary>
        /// <returns></returns>
        public Message GetSupplierList()
        {
            // No arguments beyond _assmblyName, so the list is not filtered by the caller. The
            // trailing extra semicolon is an empty statement with no effect.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName); ;
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 编辑气源点
        /// </summary>
        /// <returns></returns>
        public Message EditSupplier(string ID, string name, string gasType, string inAndOut, string remark, string director, string phone, string gasPipe, string gasline, string upFileList)
        {
            // Ten strings, ID first. upFileList carries the attachment list as one string, and its
            // format is not checked in this method.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID, name, gasType, inAndOut, remark, director, phone, gasPipe, gasline, upFileList); ;
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 删除气源点
        /// </summary>
        /// <returns></returns>
        public Message DeleteSupplier(string ID)
        {
            // ID here is a string, unlike the int IDs of the emergency command region, so any text
            // reaches Invoke.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 大客户管理列表
        /// </summary>
        /// <returns></returns>
        public Message GetLargeUserList(string type)
        {
            // The single type string selects what is listed. It is forwarded without checking
            // against known values.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, type);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 编辑大客户
        /// </summary>
        /// <returns></returns>
        public Message EditLargeUser(string type, string ID, string userNo, string contractNo, string openVolume, string flowMeterNo, string userName, string userType, string listNo, string gasType, string contacts, string phone, string wechart, string address, string openDate, string transferDate, string cancelDate, string area, string gisConnect, string upFileList, string heatStation, string useLine)
        {

            // Twenty-two strings with type first and ID second, an order unlike most edit methods
            // here, which start with ID. Dates such as openDate, transferDate and cancelDate
            // remain text, and the positional order must match the target exactly.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, type, ID, userNo, contractNo, openVolume, flowMeterNo, userName, userType, listNo, gasType, contacts, phone, wechart, address, openDate, transferDate, cancelDate, area, gisConnect, upFileList, heatStation, useLine);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 删除大客户
        /// </summary>
        /// <returns></returns>
        public Message DeleteLargeUser(string type, string ID)
        {
            // type comes before ID, as in EditLargeUser.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, type, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 供气商年度计划列表
        /// </summary>
        /// <returns></returns>
        public Message GetSuppilerPlanList()
        {
            // Takes no arguments, so the whole plan list comes back as Invoke returns it.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 编辑供气商年度计划
        /// </summary>
        /// <returns></returns>
        public Message EditSuppilerPlan(string ID, string supplierID, string fillingTime, string fillingManID, string annualPlan, string readme, string january, string february, string march, string april, string may, string june, string july, string august, string september, string october, string november, string december)
        {
            // Eighteen strings: ID, supplierID, fillingTime, fillingManID, annualPlan, readme,
            // then january through december in positions seven to eighteen. Monthly figures are
            // text, and no sum against annualPlan is checked here.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID, supplierID, fillingTime, fillingManID, annualPlan, readme, january, february, march, april, may, june, july, august, september, october, november, december);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 删除供气商年度计划
        /// </summary>
        /// <returns></returns>
        public Message DeleteSuppilerPlan(string ID)
        {
            // A string ID is forwarded with no check.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 大客户年度计划
        /// </summary>
        /// <returns></returns>
        public Message GetLargeUserPlanReport(string type)
        {
            // Takes the same type selector as GetLargeUserList.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, type);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 编辑大客户计划
        /// </summary>
        /// <returns></returns>
        public Message EditLargeUserPlanReport(string type, string ID, string LargeCustomerID, string fillingTime, string fillingManID, string annualPlan, string readme, string january, string february, string march, string april, string may, string june, string july, string august, string september, string october, string november, string december, string upFileList)
        {
            // Twenty strings: type and ID, then LargeCustomerID, filling details, annualPlan,
            // readme, the twelve months, and upFileList last after december. Adding a field means
            // keeping this order and the target's order in step.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, type, ID, LargeCustomerID, fillingTime, fillingManID, annualPlan, readme, january, february, march, april, may, june, july, august, september, october, november, december, upFileList);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 删除大客户年度计划
        /// </summary>
        /// <returns></returns>
        public Message DeleteLargeUserPlanReport(string type, string ID)
        {
            // type before ID, as in DeleteLargeUser.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, type, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }


        /// <summary>
        /// 气源每日进气量列表
        /// </summary>
        /// <returns></returns>
        public Message GetDailyInLet(string startTime, string endTime)
        {
            // Both bounds are strings passed unchanged. The extra semicolon is an empty statement.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, startTime, endTime); ;
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 保存每日进气量列表
        /// </summary>
        /// <returns></returns>
        public Message EditDailyInLetList(string datas)
        {
            // datas carries the whole batch as one string and is forwarded whole. It is not split
            // or parsed here.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, datas);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 编辑每日进气量
        /// </summary>
        /// <returns></returns>
        public Message EditDailyInLet(string ID, string supplierID, string fillingTime, string fillingMan, string yesterdayInlet, string tomorrowReply, string gasType, string readme)
        {
            // Eight fields go through by position. yesterdayInlet and tomorrowReply stay text; the name and gas
            // line, which the query does not carry, stay empty.
            var execResult = QuaviRo.EditDailyInLet(ID, supplierID, fillingTime, fillingMan, yesterdayInlet, tomorrowReply, gasType, readme, null, null);
            // QuaviRo.EditDailyInLet returns its result directly instead of through Utils.Invoke,
            // yet the reply is serialized and wrapped the same way as every other operation.
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 删除每日进气量
        /// </summary>
        /// <returns></returns>
        public Message DeleteDailyInLet(string ID)
        {
            // A string ID is forwarded.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 气源每周计划供气量列表
        /// </summary>
        /// <returns></returns>
        public Message GetWeeklyPredictGasPlan(string startTime, string endTime)
        {
            // Same two-bound shape as GetDailyInLet. Neither bound is parsed.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, startTime, endTime); ;
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 编辑每周计划供气
        /// </summary>
        /// <returns></returns>
        public Message EditWeeklyPredictGasPlan(string ID, string yesterdaySupply, string yesterdayInlet, string fillingTime, string fillingMan, string todayPlan, string day1Plan, string day2Plan, string day3Plan, string day4Plan, string day5Plan, string day6Plan, string readme, string yesterdayStoCNG, string yesterdayStoLNG, string yesterdayStoPIPE)
        {
            // Sixteen strings: ID, yesterdaySupply, yesterdayInlet, fillingTime, fillingMan,
            // todayPlan, day1Plan to day6Plan, readme, then the three storage values for CNG, LNG
            // and pipe. Together todayPlan and the six day values give seven daily plans, all as
            // unparsed text.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID, yesterdaySupply, yesterdayInlet, fillingTime, fillingMan, todayPlan, day1Plan, day2Plan, day3Plan, day4Plan, day5Plan, day6Plan, readme, yesterdayStoCNG, yesterdayStoLNG, yesterdayStoPIPE); ;
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 删除每周计划供气量
        /// </summary>
        /// <returns></returns>
        public Message DeleteWeeklyPredictGasPlan(string ID)
        {
            // One string ID forwarded, with the result serialized unchanged.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 应急资源管理列表
        /// </summary>
        /// <returns></returns>
        public Message GetEmergencyResourcesList()
        {
            // Takes no arguments, so the list is unfiltered from the caller's side.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName); ;
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }
        /// <summary>
        /// 编辑应急资源
        /// </summary>
        /// <returns></returns>
        public Message EditEmergencyResources(string ID, string name, string firstLevel, string secondaryLevel, string quantity, string site, string director, string phone)
        {
            // Eight strings. quantity is text here, unlike the int count of
            // AddEmergencyMaterialData, so no numeric conversion happens before Invoke.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID, name, firstLevel, secondaryLevel, quantity, site, director, phone);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 删除应急资源
        /// </summary>
        /// <returns></returns>
        public Message DeleteEmergencyResources(string ID)
        {
            // A string ID is forwarded.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 附件列表
        /// </summary>
        /// <returns></returns>
        public Message GetFlieList()
        {
            // Takes no arguments, so the attachment list is not filtered by the caller.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName); ;
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 编辑附件
        /// </summary>
        /// <returns></returns>
        public Message EditFlie(string ID, string name, string type, string summary, string enclosureUrl, string remark, string editTime, string Editor, string fileId)
        {
            // Nine strings: ID, name, type, summary, enclosureUrl, remark, editTime, Editor,
            // fileId. editTime is not parsed, and the URL is not checked here.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID, name, type, summary, enclosureUrl, remark, editTime, Editor, fileId);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <returns></returns>
        public Message DeleteFlie(string ID)
        {
            // One string ID forwarded. Nothing here touches any stored file content.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 抢险队伍列表
        /// </summary>
        /// <returns></returns>
        public Message GetEmergencyResponseTeamList()
        {
            // Takes no arguments.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName); ;
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 编辑抢险队伍
        /// </summary>
        /// <returns></returns>
        public Message EditEmergencyResponseTeam(string ID, string name, string content, string leader, string phone, string members)
        {
            // Six strings. members is a single string holding the whole member list, and it is not
            // split here.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID, name, content, leader, phone, members);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 删除抢险队伍
        /// </summary>
        /// <returns></returns>
        public Message DeleteEmergencyResponseTeam(string ID)
        {
            // One string ID forwarded.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 应急演练计划列表
        /// </summary>
        /// <returns></returns>
        public Message GetEmergencyDrillPlanList()
        {
            // Takes no arguments.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName); ;
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 编辑应急演练计划
        /// </summary>
        /// <returns></returns>
        public Message EditEmergencyDrillPlan(string ID, string name, string purpose, string principle, string requirement, string planCategory, string department, string drillType, string drillTime, string remarks, string drillsOrNot)
        {
            // Eleven strings with ID first. drillsOrNot is text, not bool, so values pass through
            // unchecked, and drillTime is not parsed.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID, name, purpose, principle, requirement, planCategory, department, drillType, drillTime, remarks, drillsOrNot);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 删除应急演练计划
        /// </summary>
        /// <returns></returns>
        public Message DeleteEmergencyDrillPlan(string ID)
        {
            // One string ID forwarded.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 应急演练计划名称列表
        /// </summary>
        /// <returns></returns>
        public Message GetEmergencyDrillPlanNameList()
        {
            // Takes no arguments; it returns the serialized name list as it comes back.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName); ;
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 应急演练过程列表
        /// </summary>
        /// <returns></returns>
        public Message GetEmergencyDrillProcessList()
        {
            // Takes no arguments.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName); ;
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 编辑应急演练过程
        /// </summary>
        /// <returns></returns>
        public Message EditEmergencyDrillProcess(string ID, string name, string principle, string alarmDisposal, string consoleDisposal, string emergencyResources, string headquartersDisposal, string emergencyManagement, string end)
        {
            // Nine strings in the order ID, name, principle, the four disposal and resource
            // stages, emergencyManagement, end. end is an ordinary parameter name here.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID, name, principle, alarmDisposal, consoleDisposal, emergencyResources, headquartersDisposal, emergencyManagement, end);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 删除应急演练过程
        /// </summary>
        /// <returns></returns>
        public Message DeleteEmergencyDrillProcess(string ID)
        {
            // One string ID forwarded.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName, ID);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 演练总结过程列表
        /// </summary>
        /// <returns></returns>
        public Message GetDrillSummaryList()
        {
            // Takes no arguments, so the caller chooses no filtering or paging. The reply goes
            // through the same serialization and response path as the rest of the class.
            var execResult = CityServer.Lawer.Utils.Invoke(_assmblyName);
            string deResult = Newtonsoft.Json.JsonConvert.SerializeObject(execResult);
            return WebOperationContext.Current.CreateTextResponse(deResult, "application/json; charset=utf-8");
        }

        #endregion
    }     
}
