using System.Collections.Generic;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using SyraTix.Entity;

namespace CityServer.OMS
{
    /// <summary>
    /// The operations of the OMS contract whose work is not yet written (062's jobs are brought
    /// in operation by operation); each answers 501 Not Implemented.
    /// </summary>
    public partial class REST
    {
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public System.ServiceModel.Channels.Message S_GetSolutionModuleTree() => throw Pending();
        public System.ServiceModel.Channels.Message S_GetSolutionList() => throw Pending();
        public System.ServiceModel.Channels.Message S_ChangeSolution(string solution) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetSQLServerConnString(string publicKey) => throw Pending();
        public System.ServiceModel.Channels.Message S_AddSQLServerConnString(string name, string ip, string dbName, string userName, string password, string keyID) => throw Pending();
        public System.ServiceModel.Channels.Message S_EditSQLServerConnString(string oldName, string name, string ip, string dbName, string userName, string password, string keyID) => throw Pending();
        public System.ServiceModel.Channels.Message S_DeleteConnString(string name) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetSQLServerConnectionTest(string name) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetOracleConnString() => throw Pending();
        public System.ServiceModel.Channels.Message S_AddOracleConnString(string name, string dbName, string userName, string password, string keyID) => throw Pending();
        public System.ServiceModel.Channels.Message S_EditOracleConnString(string oldName, string name, string dbName, string userName, string password, string keyID) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetOracleConnectionTest(string name) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetMongoDBConnString(string publicKey) => throw Pending();
        public System.ServiceModel.Channels.Message S_AddMongoDBConnString(string name, string ip, string port, string dbName, string type, string userName, string password, string replicaSet, string keyID) => throw Pending();
        public System.ServiceModel.Channels.Message S_EditMongoDBConnString(string oldName, string name, string ip, string port, string dbName, string type, string userName, string password, string replicaSet, string keyID) => throw Pending();
        public System.ServiceModel.Channels.Message S_MongoDBConnectionTest(string name) => throw Pending();
        public System.ServiceModel.Channels.Message S_TransferFilesToMongoDB(string localTransFilesCount) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetTransferLog() => throw Pending();
        public System.ServiceModel.Channels.Message S_GetTFCountFromLocal() => throw Pending();
        public System.ServiceModel.Channels.Message S_GetTFCountFromMongo() => throw Pending();
        public System.ServiceModel.Channels.Message S_DeleteTransferLogInfo() => throw Pending();
        public System.ServiceModel.Channels.Message S_GetUrlConnString() => throw Pending();
        public System.ServiceModel.Channels.Message S_GetUrlConnectionTest(string name) => throw Pending();
        public System.ServiceModel.Channels.Message S_AddUrlConnString(string name, string url) => throw Pending();
        public System.ServiceModel.Channels.Message S_EditUrlConnString(string oldName, string name, string url) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetOMSLoginConfig() => throw Pending();
        public System.ServiceModel.Channels.Message S_GetOMSAdmin() => throw Pending();
        public System.ServiceModel.Channels.Message S_SetOMSLoginConfig(string loginMode, string loginName, string password, string UserImge, string keyID) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetDataBaseList(string ip, string userName, string password, string keyID) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetDataBaseConfig(string publicKey) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetConnRecord(string publicKey) => throw Pending();
        public System.ServiceModel.Channels.Message S_SaveConnection(string ip, string dbName, string userName, string password, string keyID) => throw Pending();
        public System.ServiceModel.Channels.Message S_UpdateConnDesc(string ip, string dbName, string userName, string password, string desc, string keyID) => throw Pending();
        public System.ServiceModel.Channels.Message S_DeleteConn(int rowIndex) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetConnectionTest(string ip, string dbName, string userName, string password, string keyID) => throw Pending();
        public System.ServiceModel.Channels.Message S_InitDBv4(string ip, string dbName, string userName, string password, string keyID) => throw Pending();
        public System.ServiceModel.Channels.Message S_SetTableSQLDirName(string dirName) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetInitDBLog() => throw Pending();
        public System.ServiceModel.Channels.Message S_DeleteInitDBLog() => throw Pending();
        public System.ServiceModel.Channels.Message S_SetMaxConnectionRecordCount(string maxConnectionRecordCount) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetOMSLogInitTime(string logType, string itemLength) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetOMSLog(string logType, string startDate, string startTime, string endDate, string endTime, string IP, string function, string label) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetOMSLogDistinctFunction(string logType, string startDate, string startTime, string endDate, string endTime) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetOMSLogDistinctIP(string logType, string startDate, string startTime, string endDate, string endTime) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetOMSLogDistinctLabel(string logType, string startDate, string startTime, string endDate, string endTime) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetOMSOperationLogDetail(string ID) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetOMSErrorLogDetail(string ID) => throw Pending();
        public System.ServiceModel.Channels.Message S_DeleteOMSLog(string logType) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetOMSLogFileSize(string logType) => throw Pending();
        public System.IO.Stream S_GetOMSErrorLogFile() => throw Pending();
        public System.IO.Stream S_GetOMSOperationLogFile() => throw Pending();
        public string S_GetOperationLogState() => throw Pending();
        public System.ServiceModel.Channels.Message S_SetOperationLogState(string state) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetServiceLog(string queryDate, string startTime, string endTime, string logType, string IP, string module, string operation, int start, int limit, string description) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetServiceLogNew(string startTime, string endTime, string logType, string IP, string module, string operation, string description, int start, int limit) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetServiceLogCondition(string queryDate, string startTime, string endTime, string conditionType) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetServiceLogConditionNew(string startTime, string endTime, string conditionType) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetOMSLoginLogInitTime(string itemLength) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetLoginLog(string startDate, string startTime, string endDate, string endTime, string loginName, string userName, string systemType, string terminal, string IP, int start, int limit) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetOMSLoginDistinctItems(string columnName, string startDate, string startTime, string endDate, string endTime) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetVersionValidType() => throw Pending();
        public System.ServiceModel.Channels.Message S_SetVersionValidType(string validType) => throw Pending();
        public System.ServiceModel.Channels.Message S_GetVersionValid() => throw Pending();
        public System.ServiceModel.Channels.Message S_UploadPackage(System.IO.Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetWeb4ModuleTree(string userMode, string select) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetSolutionList() => throw Pending();
        public System.ServiceModel.Channels.Message W4_ChangeSolution(string solution) => throw Pending();
        public System.ServiceModel.Channels.Message W4_CheckSolution() => throw Pending();
        public System.ServiceModel.Channels.Message W4_InitDBv4(string ip, string dbName, string userName, string password, string keyID) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetAllImageForIcon() => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetAllImageForLogo() => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetAllImageForBg() => throw Pending();
        public System.IO.Stream W4_GetImage(string imagePath) => throw Pending();
        public System.IO.Stream W4_GetImage2(string imagePath) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetImageOrderByFile(float maxLength, string path) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetLoginPage() => throw Pending();
        public System.ServiceModel.Channels.Message W4_AddWebsite(System.IO.Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message W4_EditWebsite(System.IO.Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetWebsite(string title) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetInitConfig() => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetPointPath() => throw Pending();
        public System.ServiceModel.Channels.Message W4_SetPointPath(string newPath) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetPointPathFor3() => throw Pending();
        public System.ServiceModel.Channels.Message W4_SetPointPathFor3(string newPath, string oldPath) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetMapInit() => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetTileList(string token) => throw Pending();
        public System.ServiceModel.Channels.Message W4_SetBaseMapConfig(string oldLabel, string label, string servicename, string type, string visible, string alpha, string url, string proxyurl, string icon, string token) => throw Pending();
        public System.ServiceModel.Channels.Message W4_DeleteBaseMapLayer(string label, string token) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetBaseMapLayer(string token) => throw Pending();
        public System.ServiceModel.Channels.Message W4_ChangeBaseMapLayerOrder(string multiselect, string token) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetOperationalMapConfig(string token) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetVectorList(string token) => throw Pending();
        public System.ServiceModel.Channels.Message W4_SetOperationalMapConfig(string oldLabel, string label, string servicename, string type, string visible, string alpha, string url, string proxyurl, string icon, string token) => throw Pending();
        public System.ServiceModel.Channels.Message W4_DeleteOperationalMapLayer(string label, string token) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetOperationalMapLayer(string token) => throw Pending();
        public System.ServiceModel.Channels.Message W4_ChangeOperationalMapLayerOrder(string multiselect, string token) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetOperationalVector(string subSystemValue) => throw Pending();
        public System.ServiceModel.Channels.Message W4_ChangeAnnotation(string label, string annotation) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetMapExtent() => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetMapExtentByServiceName(string serviceName) => throw Pending();
        public System.ServiceModel.Channels.Message W4_SetMapExtent(string mapExtent, string city) => throw Pending();
        public System.ServiceModel.Channels.Message W4_SetPipeNetLayer(string label) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetAllImageForChildStationIcon() => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetChildStationLocation() => throw Pending();
        public System.ServiceModel.Channels.Message W4_DeleteWebsite(string client, string childIDs) => throw Pending();
        public System.ServiceModel.Channels.Message Web4_DragSingleWebsite(string client, string afterClient) => throw Pending();
        public System.ServiceModel.Channels.Message W4_ImportMenus(string path, string client, System.IO.Stream requestStream) => throw Pending();
        public System.IO.Stream W4_ExportMenus(string client) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetMenusImportModuleList() => throw Pending();
        public System.ServiceModel.Channels.Message W4_ImportMenusFromModule(string path, string client) => throw Pending();
        public System.ServiceModel.Channels.Message W4_ImportPageUI(string path, string client, System.IO.Stream requestStream) => throw Pending();
        public System.IO.Stream W4_ExportPageUI(string client) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetImportModuleList() => throw Pending();
        public System.ServiceModel.Channels.Message W4_ImportPageUIFromModule(string path, string client) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetAllConfigName() => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetConfigContent(string fileName) => throw Pending();
        public System.ServiceModel.Channels.Message W4_SaveConfigContent(string fileName, System.IO.Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message W4_GetThemes() => throw Pending();
        public System.ServiceModel.Channels.Message W4_InitMap() => throw Pending();
        public System.ServiceModel.Channels.Message W4_InitServerName(string siteCode) => throw Pending();
        public System.ServiceModel.Channels.Message W5_ImportMenus(string client, string type, System.IO.Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message W5_GetImageOrderByFile(float maxLength, string path) => throw Pending();
        public System.ServiceModel.Channels.Message S_DatabaseUpgrade(string ip, string dbName, string userName, string password, string keyID) => throw Pending();
        public System.ServiceModel.Channels.Message GARVEREN_SynUserInfo() => throw Pending();
        public System.ServiceModel.Channels.Message S_GetOMSLogNew(string logType, string startDate, string startTime, string endDate, string endTime, string IP, string function, string label, string start, string limit) => throw Pending();
    }
}
