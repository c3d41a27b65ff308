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
        public System.ServiceModel.Channels.Message S_DatabaseUpgrade(string ip, string dbName, string userName, string password, string keyID) => throw Pending();
        public System.ServiceModel.Channels.Message GARVEREN_SynUserInfo() => throw Pending();
        public System.ServiceModel.Channels.Message S_GetOMSLogNew(string logType, string startDate, string startTime, string endDate, string endTime, string IP, string function, string label, string start, string limit) => throw Pending();
    }
}
