/*
 * Declares the contract for a water-analysis service factory. Its methods cover station realtime
 * and history readings, binding users to equipment and its log, user and meter lookups, water-use
 * totals, SCADA data and meter-project records. Each returns a string, a DataSet, or a result
 * object. Implementations must also satisfy IServiceFactory and ICloneable.
 */
using System;
using System.Data;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.WaterAnalysis
{
    /// <summary>
    /// Because this extends ICloneable, every implementation must supply Clone, which returns
    /// object, so callers cast the result back to this interface.
    /// </summary>
    public interface IWaterAnalysisFactory : IServiceFactory, ICloneable
    {
        /// <summary>
        /// Every parameter is a string, so timestamps, counts and flags arrive as text and any
        /// parsing or validation falls to the implementing class.
        /// </summary>
        string GetRealtimeDataByStationName(string mapServerName, string stationName, string tag);
        string GetHistoryByNameAndTimespan(string mapServerName, string stationName, string start, string end, string tag);
        string GetYYHistoryByNameAndTimespan(string mapServerName, string stationName, string start, string end);
        DataSet GetRealtimeDataAll(string mapServerName, string fields, string xy, string tag);
        /// <summary>
        /// Even the row count top is passed as a string rather than a number.
        /// </summary>
        DataSet GetHistoryTop(string mapServerName, string field, string top, string sortfield, string stationfield, string station, string tag);
        SingleUserWaterUseHistory GetUserWaterUseHistory(string mapServerName, string UserNo, string StartDate, string EndDate);
        /// <summary>
        /// UserIDs is one string that can name several users; the separator format is left to the
        /// implementation.
        /// </summary>
        Rnt BindUserToEquip(string UserIDs, string LayerName, string EquipID, string operatorID, string operatorName);
        Rnt UnbindUserToEquip(string UserIDs, string operatorID, string operatorName);
        BindLogResult QueryBindLog(string startDate, string endDate);
        QueryUserResult QueryUserInfo(string IsBinded, string Paging, string MeterBook, string Address, string UserName, string UserID, string MeterNum, string WhereStr, string OrderBy, string SortType);
        /// <summary>
        /// Unlike QueryUserInfo, this takes a map server and a geometry with its type and input
        /// spatial reference, so the result can depend on a spatial filter.
        /// </summary>
        QueryUserIDResult QueryUserIDs(string mapServerName, string IsBinded, string MeterBook, string Address, string UserName, string UserID, string MeterNum, string Geometry, string GeometryType, string InSR, string Where, string LayerNames, string GisFields, string MeterLocation);
        QueryUserResult QueryUserInfoByUserIDs(string UserIDs);
        /// <summary>
        /// Export returns the same QueryUserResult type as QueryUserInfoByUserIDs.
        /// </summary>
        QueryUserResult ExportUserInfoByUserIDs(string UserIDs);
        GetTableFieldInfoResult GetTableFieldInfo(string TableName);
        GetMatchingResult GetMatching(string TableName, string FieldName, string InputValue, string TopNum);

        QueryWaterUseResult QueryWaterUseInfo(string startTime, string endTime, string userId);
        QueryMetersTotalWaterUseResult QueryMetersTotalWaterUse(string startTime, string endTime, string userIds);
        QueryScadaRealDataResult QueryScadaRealtimeData(string siteIds, string layerNames, string policeIsAllShow);
        QueryScadaHistorySingleDataResult QueryScadaHistorySingleData(string siteId, string sName, string startTime, string endTime);
        StatisticsTotalWaterUseByMonthResult StatisticsTotalWaterUseByMonth(string userIds, string startDate, string endDate);
        GetScadaInfoResult GetScadaInfo();
        /// <summary>
        /// The meter-project methods take a ConnectionString on each call, so the caller chooses
        /// the database every time.
        /// </summary>
        QueryMeterProjectResult QueryMeterProject(string ConnectionString, string Name, string Type, string UserNum, string BoxNum, string Paging);
        Rnt AddMeterProject(string ConnectionString, string Name, string Type, string UserNum, string BoxNum, string Area, string Schedule);
        Rnt EditMeterProject(string ConnectionString, string ID, string Name, string Type, string UserNum, string BoxNum, string Area, string Schedule);
        Rnt DeleteMeterProjects(string ConnectionString, string IDs);
        MeterInfoListResult QueryMeterState(string mapServerName, string Geometry, string GeometryType, string LayerName, string InSR);
        UserStateInforesult QueryUserStateInfo(string LayerName, string MeterId);
        Rnt ModifyUserState(string UserId, string Oper);
        ValidEquipResult ValidEquip(string layerName, string equipIDs);
    }
}
