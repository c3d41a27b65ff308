using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using DbPara = Robot.DbPara;
using DBTool = CityServer.Lawer.DBTool;
using TelnoDex.Model.EventManage;
using TelnoDex.Model.WorkFlow.FlowMark;

namespace TelnoDex
{
    public class GisGatherOper
    {
        public static ResultWithoutData EditGISAttrs(string caseNO, string xy, TableValue[] attrs) => throw Pending.Of("GisGatherOper.EditGISAttrs");
        public static List<CaseItem> GetCurrentUserDoingBoxByEventID(string userID, string flowName, string flowNode, string eventID, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.GetCurrentUserDoingBoxByEventID");
        public static GisProjectWithGisData GetGisProjectWithGisData(string caseNo, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.GetGisProjectWithGisData");
        public static GisProjectWithGisData GetGisProjectWithGisDataByEventCode(string eventCode, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.GetGisProjectWithGisDataByEventCode");
        public static ResultWithoutData SetPoj2Finished(string iD, string boundRect) => throw Pending.Of("GisGatherOper.SetPoj2Finished");
        public static ResultWithoutData UpdateGISData(GisData gisData) => throw Pending.Of("GisGatherOper.UpdateGISData");
        public static Results<GisData> ChangePipeLineDirection(string recordId) => throw Pending.Of("GisGatherOper.ChangePipeLineDirection");
        public static ResultWithoutData DeleteGISData(string iD) => throw Pending.Of("GisGatherOper.DeleteGISData");
        public static ResultWithoutData DeleteGisPoj(string caseno, string pojID, string from) => throw Pending.Of("GisGatherOper.DeleteGisPoj");
        public static ResultWithoutData SetGisPojHasExported(string caseno) => throw Pending.Of("GisGatherOper.SetGisPojHasExported");
        public static ResultWithoutData DelPojAllGisData(string caseno, string pojID) => throw Pending.Of("GisGatherOper.DelPojAllGisData");
        public static ResultData<string> ExportCSV(string caseno, string dotFileName, string lineFileName, string dotTemplate, string lineTemplate) => throw Pending.Of("GisGatherOper.ExportCSV");
        public GisData PostSingleGISData(string projectID, GisData gisData, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.PostSingleGISData");
        public void PostGISDatas(string projectID, List<GisData> gisData, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.PostGISDatas");
        public string GetNativeNoExistGISData(string mapUpdateTime, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.GetNativeNoExistGISData");
        public List<GisProject> GetGisProjectWithoutGisData(string pageSize, string pageIndex, string reporter, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.GetGisProjectWithoutGisData");
        public string ExportGISInfoList(string layerName, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.ExportGISInfoList");
        public int UpdateGISInfo(string id, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.UpdateGISInfo");
        public string ExportGISInfoListByQuery(string layerName, string updateState, string operation, string dateFrom, string dateTo, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.ExportGISInfoListByQuery");
        public List<GisInfoModel> GetGISInfoList(int pSize, int pIndex, string sortFields, string direction, string layerName, string updateState, string info, string operation, string dateFrom, string dateTo, string userID, out int retCount, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.GetGISInfoList");
        public List<EventItemState> GetGISInfoListNum(string updateState, string info, string operation, string dateFrom, string dateTo, string userID, string editType, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.GetGISInfoListNum");
        public List<GisDeviceConfig> GetGISDeviceConfigList(string userId, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.GetGISDeviceConfigList");
    }
}
