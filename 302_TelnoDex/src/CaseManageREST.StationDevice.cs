/*
 * Exposes station-device, GIS-gathering, pipe-crash and maintenance-task operations of
 * CaseManageREST as thin wrappers over data-layer classes. Almost every method builds a fresh
 * Results or Status envelope and turns string paging arguments into integers with int.TryParse. It
 * then creates a new EventManageOper, GisGatherOper, EquipmentMaintenance, LordaZoOper or
 * DeviceCareOper and copies the returned items, plus the statusCode and errMsg out parameters,
 * into the envelope. Each request gets its own data-layer object and no fields are shared, so the
 * methods can be called in any order. A few methods return the data layer's result object
 * unchanged. The maintenance-feedback methods turn exceptions into status code 2001.
 */
using Robot;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet;
using TelnoDex.DAL;
using TelnoDex.DAL.CaseEvent;
using TelnoDex.DAL.GIS;
using TelnoDex.DAL.LordaZo;
using TelnoDex.DAL.YangHuTask;
using TelnoDex.DAL.MobileTaskOper;
using System.Collections.Generic;
using System;

namespace TelnoDex
{
    public partial class CaseManageREST : ICaseManageREST
    {
        /// <summary>
        /// Returns one page of the user's in-progress box for the mobile GIS client, with the total
        /// record count and the requested page index. Filtering, sorting and counting are all done
        /// by EventManageOper.GetCurrentUserDoingBox; this method only converts the paging text and
        /// packs the results.
        /// </summary>
        public CityServer.Lawer.Results<CaseItem> GetStardEventDoingBoxForGISMobile(string userID, string pageSize, string pageIndex, string sortFields, string direction, string businessType, string operType, string eventState, string flowName, string nodeName, string eventInfo, string dateFrom, string dateTo, string isReaded)
        {
            CityServer.Lawer.Results<CaseItem> results = new Results<CaseItem>();
            string statusCode = "0000", errMsg = "";
            // The counters start at zero because int.TryParse writes 0 into its out argument on
            // failure. For example, pageSize "abc" with pageIndex "2" reaches the data layer as
            // size 0, page 2.
            int pSize = 0, pIndex = 0, totalCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);
            EventManageOper eventMO = new EventManageOper();
            // The literal empty strings fill GetCurrentUserDoingBox parameters that this mobile
            // endpoint does not take from its caller. Every argument is a string, so a shifted
            // position would still compile; keep the order aligned with that signature when adding
            // parameters.
            results.getMe = eventMO.GetCurrentUserDoingBox(userID, pSize, pIndex, sortFields, direction, "", businessType, operType, eventState, flowName, nodeName, eventInfo, dateFrom, dateTo, isReaded, "", out totalCount, out statusCode, out errMsg, "");
            // Unlike GetGISInfoList, the total and the page index are always copied here. An
            // unparsable pageIndex is therefore reported back as currentPageIndex 0, not left at
            // the envelope's initial value.
            results.totalRcdNum = totalCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// Asks GisGatherOper to export the records of one layer to a file and returns that file's
        /// path as the payload entry, with the status code and message from the export.
        /// </summary>
        public CityServer.Lawer.Results<string> ExportGISInfoList(string layerName)
        {
            CityServer.Lawer.Results<string> objResults = new Results<string>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            GisGatherOper objGisGatherOper = new GisGatherOper();
            // statusCode and errMsg are assigned by the callee through out parameters, so after
            // this call they hold whatever ExportGISInfoList reported, success or failure.
            string filePath = objGisGatherOper.ExportGISInfoList(layerName, out statusCode, out errMsg);

            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            // The path is appended even when statusCode reports a failure, so a client must check
            // say.statusCode before trying to use the path it receives.
            objResults.getMe.Add(filePath);
            return objResults;
        }

        /// <summary>
        /// Runs the GIS update for a single record id and reports only the status code and message
        /// from GisGatherOper. No record data comes back to the client.
        /// </summary>
        public CityServer.Lawer.Status UpdateGISInfo(string id)
        {
            CityServer.Lawer.Status objResult = new Status();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            GisGatherOper objGisGatherOper = new GisGatherOper();
            // Only the statusCode and errMsg out values of UpdateGISInfo are copied into the
            // Status that is returned.
            int iResult = objGisGatherOper.UpdateGISInfo(id, out statusCode, out errMsg);
            objResult.statusCode = statusCode;
            objResult.errMsg = errMsg;
            return objResult;
        }

        /// <summary>
        /// 导出指定条件的GISInfo列表 
        /// </summary>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> ExportGISInfoListByQuery(string layerName, string updateState, string operation, string dateFrom, string dateTo)
        {
            // Follows the same flow as ExportGISInfoList, but the layer name is combined with
            // update state, operation and a date range. All of these filters travel as raw
            // strings; any parsing of dateFrom and dateTo happens inside GisGatherOper.
            CityServer.Lawer.Results<string> objResults = new Results<string>();
            string statusCode, errMsg;
            statusCode = errMsg = "";

            GisGatherOper objGisGatherOper = new GisGatherOper();
            string filePath = objGisGatherOper.ExportGISInfoListByQuery(layerName, updateState, operation, dateFrom, dateTo, out statusCode, out errMsg);

            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            // The single payload entry is the exported file path. As with the unfiltered export,
            // it is added whatever status the export reports.
            objResults.getMe.Add(filePath);
            return objResults;
        }

        /// <summary>
        /// 获取GISInfo列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="layerName"></param>
        /// <param name="updateState"></param>
        /// <param name="info"></param>
        /// <param name="operation"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<GisInfoModel> GetGISInfoList(string pageSize, string pageIndex, string sortFields, string direction, string layerName, string updateState, string info, string operation, string dateFrom, string dateTo, string userID)
        {
            // userID is passed last to GisGatherOper.GetGISInfoList, after all the filters, even
            // though most methods in this class take it first. Keep this order when changing
            // either signature, because every argument is a string and a swap would go unnoticed
            // by the compiler.
            Results<GisInfoModel> results = new Results<GisInfoModel>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int pSize = 0;
            int pIndex = 0;
            int retCount = 0;
            // Non-numeric or missing text leaves pSize or pIndex at 0. That value decides whether
            // paging metadata is reported below.
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);
            GisGatherOper pointEventMO = new GisGatherOper();
            // retCount receives the total number of matching records from the data layer,
            // independent of how many items come back in this page.
            List<GisInfoModel> items = pointEventMO.GetGISInfoList(pSize, pIndex, sortFields, direction, layerName, updateState, info, operation, dateFrom, dateTo, userID, out retCount, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // The returned list replaces whatever list the new Results envelope started with, so
            // getMe is exactly what the data layer produced.
            results.getMe = items;
            // Paging metadata is filled only for a real paged, sorted request. For example,
            // pageSize "20", pageIndex "3" and sortFields "ID" give currentPageIndex 3 and
            // totalRcdNum = retCount. The same call with a blank sortFields, or with a pageSize
            // that parses to 0, leaves both fields at the envelope's defaults.
            if (pSize > 0 && pIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = pIndex;
                results.totalRcdNum = retCount;
            }
            return results;
        }

        /// <summary>
        /// Returns counts grouped as EventItemState entries rather than GIS records. It takes the
        /// same filter strings as GetGISInfoList plus editType, but no paging or sorting arguments.
        /// </summary>
        public CityServer.Lawer.Results<EventItemState> GetGISInfoListNum(string updateState, string info, string operation, string dateFrom, string dateTo, string userID, string editType)
        {
            Results<EventItemState> results = new Results<EventItemState>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            GisGatherOper pointEventMO = new GisGatherOper();
            // Status and message are copied after the list is obtained, so a failed query can
            // still return whatever list GetGISInfoListNum produced alongside a failure code.
            List<EventItemState> items = pointEventMO.GetGISInfoListNum(updateState, info, operation, dateFrom, dateTo, userID, editType, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = items;
            return results;
        }

        /// <summary>
        /// 获取入库设备配置点列表
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<GisDeviceConfig> GetGISDeviceConfigList(string userId)
        {
            // Returns the configured collection points for one user as GisDeviceConfig entries.
            // The list is taken straight from GisGatherOper, with no paging.
            CityServer.Lawer.Results<GisDeviceConfig> objResults = new Results<GisDeviceConfig>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            GisGatherOper objGisGatherOper = new GisGatherOper();
            // The list is assigned before the status fields are copied. Callers should read
            // say.statusCode first, because getMe is set from the data layer's return value
            // regardless of status.
            objResults.getMe = objGisGatherOper.GetGISDeviceConfigList(userId, out statusCode, out errMsg);
            objResults.say.errMsg = errMsg;
            objResults.say.statusCode = statusCode;
            return objResults;
        }

        /// <summary>
        /// 获取设备信息列表
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<DeviceModel> GetSpecialDeviceCollection(string userID, string deviceName, string parentDevice, string bizName,string level)
        {
            // Forwards deviceName, parentDevice, bizName and level in the same order to
            // GetSpecialDeviceModelList. level arrives as a string and is not checked here, so any
            // parsing or range rule for it lives in EquipmentMaintenance.
            CityServer.Lawer.Results<DeviceModel> objResults = new Results<DeviceModel>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance objEqumentM = new EquipmentMaintenance();
            objResults.getMe = objEqumentM.GetSpecialDeviceModelList(userID, deviceName, parentDevice, bizName, level, out statusCode, out errMsg);
            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            return objResults;
        }

        /// <summary>
        /// 根据设备类型获取设备属性名
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceName"></param>
        /// <param name="parentDevice"></param>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<FlowTableInfo> GetDevicePropertyCollection(string userID, string deviceName, string parentDevice, string deviceID, string bizName, string level)
        {
            // Returns property descriptions as FlowTableInfo entries rather than device rows.
            // deviceID sits between parentDevice and bizName, unlike GetSpecialDeviceCollection,
            // so check the argument order when copying calls between these methods.
            CityServer.Lawer.Results<FlowTableInfo> objResults = new Results<FlowTableInfo>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance objEqumentM = new EquipmentMaintenance();
            objResults.getMe = objEqumentM.GetDeviceModelProperties(userID, deviceName, parentDevice, deviceID, bizName, level, out statusCode, out errMsg);
            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            return objResults;
        }

        /// <summary>
        /// 设备中间表删除指定设备
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceTable"></param>
        /// <param name="deviceID"></param>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> DeleteDeviceItems(string userID, string deviceTable, string deviceID, string deviceType)
        {
            // Targets a single row identified by deviceTable, deviceID and deviceType. The payload
            // is the list of strings that RemoveDeviceItemByID returns, and say.statusCode is the
            // only success signal set here.
            CityServer.Lawer.Results<string> objResults = new Results<string>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance objEqumentM = new EquipmentMaintenance();
            objResults.getMe = objEqumentM.RemoveDeviceItemByID(userID, deviceTable, deviceID, deviceType, out statusCode, out errMsg);
            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            return objResults;
        }

        /// <summary>
        /// 设备中间表批量删除指定设备
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceName"></param>
        /// <param name="equipName"></param>
        /// <param name="stationName"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> BatchDeleteDeviceItems(string userID, string deviceName, string equipName, string stationName)
        {
            // Unlike DeleteDeviceItems, this selects rows by device, equipment and station names
            // instead of by id. Which rows match those names is decided entirely by
            // EquipmentMaintenance.BatchDeleteDeviceItems.
            CityServer.Lawer.Results<string> objResults = new Results<string>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance objEqumentM = new EquipmentMaintenance();
            objResults.getMe = objEqumentM.BatchDeleteDeviceItems(userID, deviceName, equipName, stationName, out statusCode, out errMsg);
            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            return objResults;
        }

        /// <summary>
        /// 保存设备信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="dpi"></param>
        /// <returns></returns>
        public CityServer.Lawer.Status SaveDeviceInfo(string userID, DevicePostInfo dpi)
        {
            // The Status from MergeDeviceInfo is returned as it is. This method adds no status
            // code of its own, so failure reporting, including for a null dpi, depends on that
            // method.
            EquipmentMaintenance emTemp = new EquipmentMaintenance();
            CityServer.Lawer.Status objResults = emTemp.MergeDeviceInfo(userID, dpi);
            return objResults;
        }

        /// <summary>
        /// 获取站点巡检任务属性信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="taskCode"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<FlowNodeMeta> GetStationTaskTableInfo(string userID, string bizName, string taskCode)
        {
            // Returns the field metadata of a station inspection task as FlowNodeMeta entries,
            // selected by bizName and taskCode for the given user.
            CityServer.Lawer.Results<FlowNodeMeta> objResults = new Results<FlowNodeMeta>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance objEqumentM = new EquipmentMaintenance();
            objResults.getMe = objEqumentM.GetStationTaskTableInfo(userID, bizName, taskCode, out statusCode, out errMsg);
            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            return objResults;
        }

        /// <summary>
        /// 返回某种设备类型的设备名称
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="parentDevice"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> GetDeviceNamesByType(string userID, string bizName, string parentDevice, string level)
        {
            // Returns device names of one kind as plain strings, filtered by bizName, parentDevice
            // and level. The list comes from GetKindDeviceNames.
            CityServer.Lawer.Results<string> objResults = new Results<string>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance objEqumentM = new EquipmentMaintenance();
            objResults.getMe = objEqumentM.GetKindDeviceNames(userID, bizName, parentDevice, level, out statusCode, out errMsg);
            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            return objResults;
        }

        /// <summary>
        /// 返回某种设备类型的关系列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="parentDevice"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<DeviceRelationModel> GetDeviceRelationByType(string userID, string bizName, string parentDevice, string level)
        {
            // Same filter arguments as GetDeviceNamesByType, but routed to GetDeviceRelations so
            // the payload is DeviceRelationModel entries instead of names.
            CityServer.Lawer.Results<DeviceRelationModel> objResults = new Results<DeviceRelationModel>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance objEqumentM = new EquipmentMaintenance();
            objResults.getMe = objEqumentM.GetDeviceRelations(userID, bizName, parentDevice, level, out statusCode, out errMsg);
            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            return objResults;
        }

        /// <summary>
        /// 获取某种设备类型的场站名称
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> GetStationNamesByBizName(string userID, string bizName, string level)
        {
            // Returns station names for a business name and level as strings. No device or parent
            // filter is applied at this layer.
            CityServer.Lawer.Results<string> objResults = new Results<string>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance objEqumentM = new EquipmentMaintenance();
            objResults.getMe = objEqumentM.GetBizNameStationNameList(userID, bizName, level, out statusCode, out errMsg);
            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            return objResults;
        }

        /// <summary>
        /// 获取场站列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceName"></param>
        /// <param name="parentDevice"></param>
        /// <param name="bizName"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<DeviceModel> GetSpecialStationCollection(string userID, string deviceName, string parentDevice, string bizName, string level)
        {
            // Takes the same argument list as GetSpecialDeviceCollection but calls
            // GetStationRecordCollection, so the same filters yield station records instead of
            // device records.
            CityServer.Lawer.Results<DeviceModel> objResults = new Results<DeviceModel>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance objEqumentM = new EquipmentMaintenance();
            objResults.getMe = objEqumentM.GetStationRecordCollection(userID, deviceName, parentDevice, bizName, level, out statusCode, out errMsg);
            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            return objResults;
        }

        /// <summary>
        /// 获取指定场站的设备列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceName"></param>
        /// <param name="parentDevice"></param>
        /// <param name="deviceID"></param>
        /// <param name="bizName"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<DeviceModel> GetStationEquipmentsCollection(string userID, string deviceName, string parentDevice, string deviceID, string bizName, string level)
        {
            // Lists the equipment of the station chosen by deviceName, parentDevice and deviceID,
            // further narrowed by bizName and level inside GetStationAllEquipments.
            CityServer.Lawer.Results<DeviceModel> objResults = new Results<DeviceModel>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance objEqumentM = new EquipmentMaintenance();
            objResults.getMe = objEqumentM.GetStationAllEquipments(userID, deviceName, parentDevice, deviceID, bizName,level, out statusCode, out errMsg);
            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            return objResults;
        }

        /// <summary>
        /// 导出场站设备列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceName"></param>
        /// <param name="parentDevice"></param>
        /// <param name="deviceID"></param>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> ExportStationEquipmentsCollection(string userID, string deviceName, string parentDevice, string deviceID, string deviceType)
        {
            // This export takes deviceType but no bizName or level, unlike the matching list
            // method GetStationEquipmentsCollection. The payload strings are whatever
            // ExportStationEquipmentsList returns.
            CityServer.Lawer.Results<string> objResults = new Results<string>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance objEqumentM = new EquipmentMaintenance();
            objResults.getMe = objEqumentM.ExportStationEquipmentsList(userID, deviceName, parentDevice, deviceID, deviceType, out statusCode, out errMsg);
            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            return objResults;
        }

        /// <summary>
        /// 导入场站设备列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceName"></param>
        /// <param name="parentDevice"></param>
        /// <param name="deviceID"></param>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> ImportStationEquipmentsList(string userID, string deviceName, string parentDevice, string deviceID, string deviceType, string filePath)
        {
            // filePath is passed through unchanged. Reading the file and reporting per-row results
            // is left to EquipmentMaintenance.ImportStationEquipmentsList, whose returned strings
            // become the payload.
            CityServer.Lawer.Results<string> objResults = new Results<string>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance objEqumentM = new EquipmentMaintenance();
            objResults.getMe = objEqumentM.ImportStationEquipmentsList(userID, deviceName, parentDevice, deviceID, deviceType, filePath, out statusCode, out errMsg);
            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            return objResults;
        }

        /// <summary>
        /// 创建场站类养护任务
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public CityServer.Lawer.Status CreateStationTasks(string userID, string bizName, List<StationTaskInfo> list)
        {
            // The Status returned to the caller is the one produced by CreateStationYHTasks. The
            // whole list is handed over in one call, so how an empty or null list is treated is
            // decided there.
            CityServer.Lawer.Status objResults = new Status();
            EquipmentMaintenance emTemp = new EquipmentMaintenance();
            objResults = emTemp.CreateStationYHTasks(userID, bizName, list);
            return objResults;
        }

        /// <summary>
        /// 创建场站类临时养护任务
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public CityServer.Lawer.Status CreateStationTempTasks(string userID, string bizName, List<StationTaskInfo> list)
        {
            // Same contract as CreateStationTasks, routed to CreateStationTempYHTasks. The caller
            // receives that method's Status.
            CityServer.Lawer.Status objResults = new Status();
            EquipmentMaintenance emTemp = new EquipmentMaintenance();
            objResults = emTemp.CreateStationTempYHTasks(userID, bizName, list);
            return objResults;
        }

        /// <summary>
        /// 场站类养护任务列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="stationType"></param>
        /// <param name="isFeedback"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<StationTaskInfo> GetStationCureTasksList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string stationType, string equipmentType, string taskCode, string isFeedback, string dateFrom, string dateTo, string bizName)
        {
            // Returns one page of station maintenance tasks together with the total count. The
            // status fields are preset here, and the out parameters of the data-layer call
            // overwrite them.
            Results<StationTaskInfo> results = new Results<StationTaskInfo>();
            string statusCode = "0000", errMsg = "";
            int pSize = 0, pIndex = 0, totalCount = 0;
            // Unparsable page text becomes 0 and is passed on as such. Here it is also echoed back
            // as currentPageIndex.
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);
            EquipmentMaintenance emTemp = new EquipmentMaintenance();

            // The filters stationType, equipmentType, taskCode and isFeedback, then the date range
            // and bizName, follow the order of GetStationYHTasks. isFeedback stays a string and is
            // interpreted by the data layer.
            results.getMe = emTemp.GetStationYHTasks(userID, pSize, pIndex, sortFields, direction, stationType, equipmentType, taskCode, isFeedback, dateFrom, dateTo, bizName, out totalCount, out statusCode, out errMsg);
            // totalRcdNum and currentPageIndex are set on every call, without the sortFields check
            // used by GetGISInfoList.
            results.totalRcdNum = totalCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 场站类养护工单列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="stationType"></param>
        /// <param name="equipmentName"></param>
        /// <param name="equipmentType"></param>
        /// <param name="equipmentID"></param>
        /// <param name="taskCode"></param>
        /// <param name="isFeedback"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<StationTaskInfo> GetStationCureHistoryList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string stationName, string stationType, string equipmentName, string equipmentType, string equipmentID, string taskCode, string isFeedback, string dateFrom, string dateTo, string bizName)
        {
            // Differs from GetStationCureTasksList by adding stationName, equipmentName and
            // equipmentID filters and calling GetStationCureHistoryLists. Paging metadata is
            // likewise always copied.
            Results<StationTaskInfo> results = new Results<StationTaskInfo>();
            string statusCode = "0000", errMsg = "";
            int pSize = 0, pIndex = 0, totalCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);
            EquipmentMaintenance emTemp = new EquipmentMaintenance();

            // There are fifteen string-like arguments before the out parameters. Keep this order
            // in step with GetStationCureHistoryLists, because a misplaced filter would compile
            // without error.
            results.getMe = emTemp.GetStationCureHistoryLists(userID, pSize, pIndex, sortFields, direction, stationName, stationType, equipmentName, equipmentType, equipmentID, taskCode, isFeedback, dateFrom, dateTo, bizName, out totalCount, out statusCode, out errMsg);
            results.totalRcdNum = totalCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 场站类反馈信息保存
        /// </summary>
        public CityServer.Lawer.Results<string> UpdateStationTaskFeedBackID(string userID, string taskCode, string feedBackID,string feedBackType,string feedBackTable,string bizName,string configDeviceName)
        {
            // Stores the feedback record reference for a station task. The feedback type, table
            // and configured device name tell EquipmentMaintenance where the feedback lives; the
            // strings it returns become the payload.
            Results<string> results = new Results<string>();
            string statusCode = "0000", errMsg = "";
            EquipmentMaintenance objEqumentM = new EquipmentMaintenance();
            results.getMe = objEqumentM.UpdateStationTaskFeedBackInfo(userID, taskCode, feedBackID, feedBackType,feedBackTable,bizName,configDeviceName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取场站类反馈信息配置表数据
        /// </summary>
        public CityServer.Lawer.Results<FlowNodeMeta> GetStationTaskFeedBackDetail(string userID, string bizName, string configDeviceName, string configPartName, string feedBackType,string taskCode)
        {
            // Returns the configured feedback fields as FlowNodeMeta entries. It selects them by
            // device name, part name and feedback type, and taskCode lets the data layer relate
            // them to one task.
            CityServer.Lawer.Results<FlowNodeMeta> objResults = new Results<FlowNodeMeta>();
            string statusCode = "0000", errMsg = "";
            EquipmentMaintenance objEqumentM = new EquipmentMaintenance();
            objResults.getMe = objEqumentM.GetStationTaskFeedBackDetail(userID, bizName, configDeviceName, configPartName, feedBackType, taskCode,out statusCode, out errMsg);
            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            return objResults;
        }

        /// <summary>
        /// 获取场站设备类统计信息
        /// </summary>
        public CityServer.Lawer.Results<DeviceModel> GetStationAccountList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string stationType, string equipmentType, string partType, string dateFrom, string dateTo, string bizName,string stationName,string periodTypes)
        {
            // Returns one page of station account statistics as DeviceModel entries. periodTypes
            // is passed as one raw string; GetPeriodTypesByBizName lists the values the data layer
            // knows.
            Results<DeviceModel> results = new Results<DeviceModel>();
            string statusCode = "0000", errMsg = "";
            int pSize = 0, pIndex = 0, totalCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);
            EquipmentMaintenance emTemp = new EquipmentMaintenance();
            // totalCount receives the number of matching statistic rows, which is copied to
            // totalRcdNum below together with the parsed page index.
            results.getMe = emTemp.GetStationAccountInfoList(userID, pSize, pIndex, sortFields, direction, stationType, equipmentType, partType, dateFrom, dateTo, bizName, stationName, periodTypes, out totalCount, out statusCode, out errMsg);
            results.totalRcdNum = totalCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 导出场站设备统计列表表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="stationType"></param>
        /// <param name="equipmentType"></param>
        /// <param name="partType"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="bizName"></param>
        /// <param name="stationName"></param>
        /// <param name="periodTypes"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> ExportCureContentViaDynamicColumn(string userID, string pageSize, string pageIndex, string sortFields, string direction, string stationType, string equipmentType, string partType, string dateFrom, string dateTo, string bizName, string stationName, string periodTypes)
        {
            // Takes exactly the same arguments as GetStationAccountList, paging included. Whether
            // the export is limited to one page depends on ExportStationContentAccountInfoList.
            // The total count is echoed back as for the list.
            Results<string> results = new Results<string>();
            string statusCode = "0000", errMsg = "";
            int pSize = 0, pIndex = 0, totalCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);
            EquipmentMaintenance emTemp = new EquipmentMaintenance();
            // The export yields strings, the same payload type as the other export methods here,
            // instead of DeviceModel rows.
            results.getMe = emTemp.ExportStationContentAccountInfoList(userID, pSize, pIndex, sortFields, direction, stationType, equipmentType, partType, dateFrom, dateTo, bizName, stationName, periodTypes, out totalCount, out statusCode, out errMsg);
            results.totalRcdNum = totalCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取标准养护内容里存在的养护周期类型
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> GetPeriodTypesByBizName(string userID, string bizName)
        {
            // Returns the maintenance period types present in the standard content for one
            // bizName. These strings can be passed back as periodTypes to the account list and
            // export.
            Results<string> results = new Results<string>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance emTemp = new EquipmentMaintenance();
            results.getMe = emTemp.GetPeriodTypesByBizNameList(userID, bizName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取场站类设备详情信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceName"></param>
        /// <param name="deviceID"></param>
        /// <param name="deviceType"></param>
        /// <param name="parentDevice"></param>
        /// <param name="parentDeviceType"></param>
        /// <param name="partType"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<DeviceModel> GetGasStationEquipmentsList(string userID, string deviceName, string deviceID, string deviceType, string parentDevice, string parentDeviceType, string partType)
        {
            // Returns detailed station equipment entries selected by device and parent identifiers
            // plus partType, without paging.
            Results<DeviceModel> results = new Results<DeviceModel>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance emTemp = new EquipmentMaintenance();

            results.getMe = emTemp.GetGasStationEquipmentsList(userID, deviceName, deviceID, deviceType, parentDevice, parentDeviceType, partType, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        //获取站点设备配件字典表
        public CityServer.Lawer.Results<string> GetDevicePartDictionary(string userID, string deviceName)
        {
            // Returns the part names recorded for one station device as strings, read through
            // EquipmentMaintenance.GetDevicePartDictionary.
            Results<string> results = new Results<string>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance emTemp = new EquipmentMaintenance();
            results.getMe = emTemp.GetDevicePartDictionary(userID, deviceName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 机动车类配件使用明细导出
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceName"></param>
        /// <param name="deviceType"></param>
        /// <param name="parentDevice"></param>
        /// <param name="parentDeviceType"></param>
        /// <param name="PID"></param>
        /// <param name="partType"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> GetExportCarUsePartsList(string userID, string deviceName, string deviceType, string parentDevice, string parentDeviceType, string PID, string partType)
        {
            // Despite its Get prefix, this runs the vehicle part-usage export. The payload is the
            // strings returned by ExportCarUseEquipsPart, narrowed by PID and partType.
            Results<string> results = new Results<string>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance emTemp = new EquipmentMaintenance();
            results.getMe = emTemp.ExportCarUseEquipsPart(userID, deviceName, deviceType, parentDevice, parentDeviceType, PID, partType, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 机动车类配件使用明细导入
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceName"></param>
        /// <param name="parentDevice"></param>
        /// <param name="deviceType"></param>
        /// <param name="PID"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> ImportCarUseParts(string userID, string deviceName, string parentDevice, string deviceType, string PID, string filePath)
        {
            // The argument order differs from the export: parentDevice comes before deviceType
            // here, matching ImportCarUseEquipsPart. Every argument is a string, so swapping them
            // would compile silently.
            Results<string> results = new Results<string>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            EquipmentMaintenance emTemp = new EquipmentMaintenance();
            results.getMe = emTemp.ImportCarUseEquipsPart(userID, deviceName, parentDevice, deviceType, PID, filePath, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 创建机动车类配件使用保养任务
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public CityServer.Lawer.Status CreateCarUseTasks(string userID, List<CarUseTaskInfo> list)
        {
            // Creates vehicle part maintenance tasks from the list in one call and returns the
            // Status from CreateCarUseYHTasks unchanged. No bizName is passed, unlike the station
            // task creators.
            EquipmentMaintenance emTemp = new EquipmentMaintenance();
            CityServer.Lawer.Status objResults = emTemp.CreateCarUseYHTasks(userID, list);
            return objResults;
        }

        /// <summary>
        /// 获取机动车类养护任务列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="stationName"></param>
        /// <param name="equipmentType"></param>
        /// <param name="partType"></param>
        /// <param name="taskCode"></param>
        /// <param name="isFeedback"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="partID"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<CarUseTaskInfo> GetCarUseTaskLists(string userID, string pageSize, string pageIndex, string sortFields, string direction, string stationName, string equipmentType, string partType, string taskCode, string isFeedback, string dateFrom, string dateTo, string partID)
        {
            // Returns one page of vehicle maintenance tasks with the total count. partID is the
            // last filter and is forwarded as text.
            Results<CarUseTaskInfo> results = new Results<CarUseTaskInfo>();
            string statusCode = "0000", errMsg = "";
            int pSize = 0, pIndex = 0, totalCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);
            EquipmentMaintenance emTemp = new EquipmentMaintenance();
            // stationName, equipmentType, partType, taskCode and isFeedback are passed in this
            // order before the date range and partID. This differs from the station task list, so
            // don't copy argument lists between the two.
            results.getMe = emTemp.GetCarUseYHTasks(userID, pSize, pIndex, sortFields, direction, stationName, equipmentType, partType, taskCode, isFeedback, dateFrom, dateTo, partID, out totalCount, out statusCode, out errMsg);
            results.totalRcdNum = totalCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 机动车类反馈信息保存
        /// </summary>
        public CityServer.Lawer.Results<string> UpdateCarUseTaskFeedBackID(string userID, string taskCode, string feedBackID, string bizName)
        {
            // Vehicle counterpart of UpdateStationTaskFeedBackID. Only taskCode, feedBackID and
            // bizName are needed, with no feedback type, table or device name.
            Results<string> results = new Results<string>();
            string statusCode = "0000", errMsg = "";
            EquipmentMaintenance objEqumentM = new EquipmentMaintenance();
            results.getMe = objEqumentM.UpdateCarUseTaskFeedBackInfo(userID, taskCode, feedBackID, bizName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// Initializes station device items for a business name and always reports status "0000".
        /// </summary>
        public CityServer.Lawer.Status InitStationDeviceItem(string bizName)
        {
            CityServer.Lawer.Status results = new Status();
            EquipmentMaintenance eqTemp = new EquipmentMaintenance();
            results.statusCode = "0000";
            // Whatever string InitStationDeviceItem returns becomes errMsg. Because the code is
            // fixed, callers must read the message, not the code, to learn the outcome.
            results.errMsg = eqTemp.InitStationDeviceItem(bizName);
            return results;
        }

        /// <summary>
        /// 延迟停气
        /// </summary>
        /// <param name="caseNO"></param>
        /// <param name="applyEndTime"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        public CityServer.Lawer.Status DelayStopGas(string caseNO, string applyEndTime, string reason)
        {
            // Sends a delayed gas-stop request for a case, with the requested end time and reason
            // as raw strings, and reports LordaZoOper's status code and message.
            CityServer.Lawer.Status objResult = new Status();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            LordaZoOper objLordaZoOper = new LordaZoOper();
            int iResult = objLordaZoOper.DelayStopGas(caseNO, applyEndTime, reason, out statusCode, out errMsg);
            objResult.statusCode = statusCode;
            objResult.errMsg = errMsg;
            return objResult;
        }

        /// <summary>
        /// 更新管道破坏事件位置
        /// </summary>
        /// <param name="caseNO"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public CityServer.Lawer.ResultWithoutData UpdateCrashPointEventPosition(string caseNO, string pos)
        {
            // Calls UpdateCrashPointEventPosition on the LordaZoOper type itself and returns its
            // ResultWithoutData unchanged. pos is passed as text, so its format is checked there,
            // if anywhere.
            return LordaZoOper.UpdateCrashPointEventPosition(caseNO, pos);
        }

        /// <summary>
        /// 获取管道破坏记录
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="caseNO"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<CrashPointRecord> GetCrashPointWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string caseNO)
        {
            // Returns one page of crash-point records for a case. Paging metadata follows the same
            // conditional rule as GetGISInfoList.
            Results<CrashPointRecord> results = new Results<CrashPointRecord>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int pSize = 0;
            int pIndex = 0;
            int retCount = 0;
            // Text that fails to parse gives 0, which disables the paging metadata below.
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);
            LordaZoOper objLordaZoOper = new LordaZoOper();
            List<CrashPointRecord> items = objLordaZoOper.GetCrashPointWithPaging(pSize, pIndex, sortFields, direction, caseNO, out retCount, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = items;
            // For example, pageSize "10", pageIndex "1" and sortFields "CreateTime" report page 1
            // with totalRcdNum = retCount. With pageIndex "0", the items are still returned but no
            // page index or total is set.
            if (pSize > 0 && pIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = pIndex;
                results.totalRcdNum = retCount;
            }
            return results;
        }

        /// <summary>
        /// 获取管道破坏步骤列表
        /// </summary>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<FlowNodeMeta> GetCrashPointList(string eventCode)
        {
            // Returns the crash handling steps for an event code as FlowNodeMeta entries.
            Results<FlowNodeMeta> results = new Results<FlowNodeMeta>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            LordaZoOper objLordaZoOper = new LordaZoOper();
            results.getMe = objLordaZoOper.GetCrashPointList(eventCode, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取管道破坏记录
        /// </summary>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<CrashPointRecord> GetCrashPointByEventCode(string eventCode)
        {
            // Returns the crash-point records of one event code with no paging, unlike
            // GetCrashPointWithPaging, which selects by case number.
            Results<CrashPointRecord> results = new Results<CrashPointRecord>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            LordaZoOper objLordaZoOper = new LordaZoOper();
            results.getMe = objLordaZoOper.GetCrashPointByEventCode(eventCode, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 删除管道破坏点
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public CityServer.Lawer.Status DeleteCrashPoint(string ID)
        {
            // Deletes a crash point by ID. The Status carries only the code and message from
            // LordaZoOper.DeleteCrashPoint.
            CityServer.Lawer.Status objResult = new Status();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            LordaZoOper objLordaZoOper = new LordaZoOper();
            int iResult = objLordaZoOper.DeleteCrashPoint(ID, out statusCode, out errMsg);
            objResult.statusCode = statusCode;
            objResult.errMsg = errMsg;
            return objResult;
        }

        /// <summary>
        /// 分页查询管道破坏换管计划数据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="crashState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<CrashReplaceProject> GetCrashReplaceProjectWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string crashState, string eventInfo,string station, string dateFrom, string dateTo)
        {
            // Returns one page of pipe-replacement plans filtered by crash state, event text,
            // station and date range. Paging metadata is reported only under the same conditions
            // as GetCrashPointWithPaging.
            Results<CrashReplaceProject> results = new Results<CrashReplaceProject>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            int pSize = 0;
            int pIndex = 0;
            int retCount = 0;
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);
            LordaZoOper objLordaZoOper = new LordaZoOper();
            List<CrashReplaceProject> items = objLordaZoOper.GetCrashReplaceProjectWithPaging(pSize, pIndex, sortFields, direction, crashState, eventInfo,station, dateFrom, dateTo, out retCount, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = items;
            // All three conditions must hold. For example, a positive size and index with a blank
            // sortFields returns the rows but leaves currentPageIndex and totalRcdNum unset.
            if (pSize > 0 && pIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = pIndex;
                results.totalRcdNum = retCount;
            }
            return results;
        }

        /// <summary>
        /// 导出管道破坏换管计划记录报表（营配）
        /// </summary>
        /// <param name="crashState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> ExportCrashReplaceProjectListForDG(string crashState, string eventInfo,string station, string dateFrom, string dateTo)
        {
            // Uses the same five filters as the paged plan list, without paging. The payload comes
            // from the DG variant of the export in LordaZoOper.
            CityServer.Lawer.Results<string> objResults = new Results<string>();
            string statusCode, errMsg;
            statusCode = errMsg = "";

            LordaZoOper objLordaZoOper = new LordaZoOper();
            objResults.getMe = objLordaZoOper.ExportCrashReplaceProjectListForDG( crashState, eventInfo , station, dateFrom, dateTo, out statusCode, out errMsg);

            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            return objResults;
        }

        /// <summary>
        /// 导出管道破坏换管计划记录报表
        /// </summary>
        /// <param name="crashState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> ExportCrashReplaceProjectList(string crashState, string eventInfo, string station, string dateFrom, string dateTo)
        {
            // Same filters and flow as ExportCrashReplaceProjectListForDG, but calls the general
            // ExportCrashReplaceProjectList.
            CityServer.Lawer.Results<string> objResults = new Results<string>();
            string statusCode, errMsg;
            statusCode = errMsg = "";

            LordaZoOper objLordaZoOper = new LordaZoOper();
            objResults.getMe = objLordaZoOper.ExportCrashReplaceProjectList( crashState, eventInfo, station,dateFrom, dateTo, out statusCode, out errMsg);

            objResults.say.statusCode = statusCode;
            objResults.say.errMsg = errMsg;
            return objResults;
        }

        /// <summary>
        /// 获取管道换管记录工单计划的站点列表
        /// </summary>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> GetCrashReplaceProjectStation()
        {
            // Returns the station names used by replacement plans. It takes no filters, so the
            // list covers whatever LordaZoOper selects.
            string statusCode, errMsg;
            statusCode = errMsg = "";
            CityServer.Lawer.Results<string> results = new Results<string>();
            LordaZoOper objLordaZoOper = new LordaZoOper();
            List<string> items = objLordaZoOper.GetCrashReplaceProjectStation(out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = items;
            return results;
        }

        /// <summary>
        /// 统计管道破坏事件状态项的数量
        /// </summary>
        /// <param name="crashState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<EventItemState> GetCrashProjectStateNum(string crashState, string eventInfo, string station,string dateFrom, string dateTo)
        {
            // Counts plans per state as EventItemState entries using the same filters as the paged
            // plan list. This lets a client show state totals beside the filtered page.
            Results<EventItemState> results = new Results<EventItemState>();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            LordaZoOper objLordaZoOper = new LordaZoOper();
            List<EventItemState> items = objLordaZoOper.GetCrashProjectStateNum(crashState, eventInfo, station, dateFrom, dateTo, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = items;
            return results;
        }

        /// <summary>
        /// 申请换管
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="startEndPoint"></param>
        /// <param name="replaceMeida"></param>
        /// <param name="replaceNum"></param>
        /// <returns></returns>
        public CityServer.Lawer.Status ApplyReplace(string ID, string startEndPoint, string replaceMeida, string replaceNum)
        {
            // Submits a pipe-replacement request for a crash point. The start and end point,
            // medium and quantity are passed as raw strings.
            CityServer.Lawer.Status objResult = new Status();
            string statusCode, errMsg;
            statusCode = errMsg = "";
            LordaZoOper objLordaZoOper = new LordaZoOper();
            int iResult = objLordaZoOper.ApplyReplace(ID, startEndPoint, replaceMeida, replaceNum, out statusCode, out errMsg);
            objResult.statusCode = statusCode;
            objResult.errMsg = errMsg;
            return objResult;
        }

        /// <summary>
        /// 更新管道破坏点的破坏编号
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public CityServer.Lawer.ResultWithoutData UpdateCrashPointNO(string ID)
        {
            // Unlike UpdateCrashPointEventPosition, this is called on a new LordaZoOper instance.
            // Its ResultWithoutData is returned directly, with no status copying here.
            LordaZoOper objLordaZoOper = new LordaZoOper();
            return objLordaZoOper.UpdateCrashPointNO(ID);
        }

        /// <summary>
        /// 获取管理位置列表信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="configName"></param>
        /// <param name="parentConfigName"></param>
        /// <param name="configType"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<DeviceModel> GetDeviceAccountLists(string userID, string pageSize, string pageIndex, string sortFields, string direction, string configName, string parentConfigName, string configType, string level, string filter,string callWay)
        {
            // Returns one page of device account records. filter and callWay are forwarded as text
            // after the config name, parent, type and level filters.
            CityServer.Lawer.Results<DeviceModel> results = new Results<DeviceModel>();
            string statusCode = "0000", errMsg = "";
            int pSize = 0, pIndex = 0, totalCount = 0;
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);
            EquipmentMaintenance emTemp = new EquipmentMaintenance();
            // The paging metadata below is always copied, so an unparsable pageIndex is reported
            // as page 0.
            results.getMe = emTemp.GetDeviceAccountLists(userID, pSize, pIndex, sortFields, direction, configName, parentConfigName, configType, level, filter, callWay, out totalCount, out statusCode, out errMsg);
            results.totalRcdNum = totalCount;
            results.currentPageIndex = pIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 按条件取数据库表里的记录数
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public CityServer.Lawer.ResultData<TableValue> GetTableValuesByFilter(string tableName, string filter)
        {
            // Passes tableName and filter to PlatfromGisLinkOper unchanged and returns its
            // ResultData directly. Any checking of these strings happens in that class.
            return PlatfromGisLinkOper.GetTableValuesByFilter(tableName, filter);
        }

        /// <summary>
        /// Links a platform record, identified by table and task key, to GIS information and
        /// returns the ResultWithoutData produced by PlatfromGisLinkOper.PlatfromLinkGis.
        /// </summary>
        public CityServer.Lawer.ResultWithoutData PlatfromLinkGis(string tableName, string taskKey, GisLinkInfo gisLinkInfo)
        {
            return PlatfromGisLinkOper.PlatfromLinkGis(tableName, taskKey, gisLinkInfo);
        }

        /// <summary>
        /// 获取WorkFlow后台触发事件数据
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="eventName"></param>
        /// <param name="eventFieldGroup"></param>
        /// <returns></returns>
        public Results<TriggerEventData> GetTiggerEventData(string userID, string eventName, string eventFieldGroup)
        {
            // Returns the trigger event data for one event name and field group. The status fields
            // are filled from the out parameters of GetTiggerEventData.
            Results<TriggerEventData> results = new Results<TriggerEventData>();
            string statusCode = "", errMsg = "";

            TiggerEventManageOper tiggerEventMO = new TiggerEventManageOper();
            // The list is assigned after the status is copied, so a failure code can come with
            // whatever list the data layer returned.
            List<TriggerEventData> items = tiggerEventMO.GetTiggerEventData(userID, eventName, eventFieldGroup, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = items;
            return results;
        }

        #region 养护任务
        /// <summary>
        /// 获取养护或维修反馈表的字段和类型
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="taskCode"></param>
        /// <param name="feedbackType">5个反馈要填的其中一个 B_GSMaintain_Back</param>
        /// <returns></returns>
        public Results<FlowNodeMeta> GetFeedbackTableSchema(string bizName, string taskCode, string feedbackType)
        {
            // Reads the field names and types of one feedback table. It is the first of three
            // methods that build a DeviceCareOper per call and turn any exception into status 2001
            // with the exception message.
            CityServer.Lawer.Results<FlowNodeMeta> results = new Results<FlowNodeMeta>();
            string statusCode = "", errMsg = "";
            try
            {
                // newInstance receives the feedback type both here and in the schema call below.
                // An exception from either call skips the status copy and lands in the catch
                // block.
                DeviceCareOper duo = DeviceCareOper.newInstance(bizName, taskCode, feedbackType);
                results.getMe = duo.GetFeedbackTableSchema(feedbackType, out statusCode, out errMsg);
                results.say.statusCode = statusCode;
                results.say.errMsg = errMsg;
            }
            catch (Exception ex)
            {
                // When newInstance or the schema call throws, getMe is never assigned, so the
                // client receives the envelope's initial list together with code 2001.
                results.say.statusCode = "2001";
                results.say.errMsg = ex.Message;
            }
            return results;
        }

        /// <summary>
        /// (暂弃用)保存或更新营配养护反馈信息(温压检漆绝测)
        /// </summary>
        /// <param name="data"> 反馈表信息</param>
        /// <param name="bizName">固定参数  maintenAlvic_clone</param>
        /// <param name="taskCode"> 养护执行任务</param>
        /// <returns> 保存成功返回1, 失败返回0</returns>
        public Results<int> SaveOrUpdateFeedbackData(FeedbackData data, string bizName, string taskCode)
        {
            // Saves feedback data for a task without changing the task state and returns the save
            // result as the single payload entry.
            Results<int> results = new Results<int>();
            string statusCode = "", errMsg = "";
            try
            {
                // An empty feedback type is passed because the data object carries the feedback
                // itself. Only bizName and taskCode select the DeviceCareOper instance.
                DeviceCareOper duo = DeviceCareOper.newInstance(bizName, taskCode, "");
                int saveResult = duo.SaveFeedbackData(data, out statusCode, out errMsg, true); // true代表不改变任务状态
                results.getMe.Add(saveResult);
                results.say.statusCode = statusCode;
                results.say.errMsg = errMsg;
            }
            catch (Exception ex)
            {
                // On an exception, the success result was never added, so the payload holds only
                // -1. Callers can therefore test the first entry for -1 as well as the status
                // code.
                results.getMe.Add(-1);
                results.say.statusCode = "2001";
                results.say.errMsg = ex.Message;
            }
            return results;
        }

        /// <summary>
        /// 保存或更新营配养护反馈信息(泄漏检测/流砂、防汛)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bizName"></param>
        /// <param name="taskCode"></param>
        /// <returns></returns>
        public Results<int> DoneFeedback(FeedbackData data, string bizName, string taskCode, string carePersonID, string carePersonName)
        {
            // Completes maintenance feedback for a task, recording the care person's ID and name,
            // and returns the completion result as the single payload entry.
            CityServer.Lawer.Results<int> results = new CityServer.Lawer.Results<int>();
            string statusCode = "", errMsg = "";
            try
            {
                DeviceCareOper duo = DeviceCareOper.newInstance(bizName, taskCode, "");
                // Unlike SaveOrUpdateFeedbackData, this goes through DoneFeedback, which also
                // receives the care person.
                int doneResult = duo.DoneFeedback(data, carePersonID, carePersonName, out statusCode, out errMsg);

                results.getMe.Add(doneResult);
                results.say.statusCode = statusCode;
                results.say.errMsg = errMsg;
            }
            catch (Exception ex)
            {
                // An exception from newInstance or DoneFeedback leaves exactly one entry, -1, with
                // status 2001 and the exception message.
                results.getMe.Add(-1);
                results.say.statusCode = "2001";
                results.say.errMsg = ex.Message;
            }
            return results;
        }
        #endregion

        /// <summary>
        /// Returns the result of YangHuTaskOper.FetchYangHuTaskOpers for one bizName directly, with
        /// no envelope built here.
        /// </summary>
        public CityServer.Lawer.ResultData<int> FetchYangHuTaskOpers(string bizName)
        {
            return YangHuTaskOper.FetchYangHuTaskOpers(bizName);
        }

        /// <summary>
        /// The YangHuTaskOper actions below all take the same five strings, namely bizName, case
        /// number, time, reason and operator. Their results pass through unchanged, so any parsing
        /// of time happens in YangHuTaskOper.
        /// </summary>
        public CityServer.Lawer.ResultWithoutData DelayStopGasForTask(string bizName, string caseNo, string time, string reason,string man)
        {
            return YangHuTaskOper.DelayStopGasForTask(bizName, caseNo, time, reason, man);
        }
        /// <summary>
        /// Same arguments as DelayStopGasForTask, routed to YangHuTaskOper.DelayTask.
        /// </summary>
        public CityServer.Lawer.ResultWithoutData DelayTask(string bizName, string caseNo, string time, string reason,string man)
        {
            return YangHuTaskOper.DelayTask(bizName, caseNo, time, reason, man);
        }
        /// <summary>
        /// Same arguments again, routed to YangHuTaskOper.RollbackTask. The caller gets that
        /// method's ResultWithoutData as it is.
        /// </summary>
        public CityServer.Lawer.ResultWithoutData RollbackTask(string bizName, string caseNo, string time, string reason,string man)
        {
            return YangHuTaskOper.RollbackTask(bizName, caseNo, time, reason, man);
        }
    }
}
