/*
 * Declares two contracts for the offline field-task editing service. IDefaultOperation gathers
 * database-dialect helpers: factories for ADO.NET connections, commands, adapters and typed
 * parameters, plus methods that return SQL text fragments, so callers can build queries without
 * hard-coding one database's syntax. IOfflineTaskEditREST is the WCF REST surface. Most task
 * operations come as a pair: a WebGet that takes query-string arguments and a WebInvoke POST that
 * takes the raw request body as a Stream, both returning a JSON Message. The remaining endpoints
 * cover task boundaries, map clipping per map server, file transfer and the user tree of a flow.
 */
#region

using System;
using System.Data.Common;
using System.Drawing;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using MelveTec.EgovGlobalization;
using MelveTec.EgovInterface;
using MelveTec.EgovInterface.Model;
using MelveTec.EgovLawerController;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Flow;
using MelveTec.WorkFlowDotNet.Utility;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.UGCMap;
using Encoding = System.Text.Encoding;
using FileStream = System.IO.FileStream;
using Image = System.Drawing.Image;
using XmlDocument = System.Xml.XmlDocument;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
#endregion

namespace Peldavia.MapGISCitySvr.OfflineTaskEdit
{   
    /// <summary>
    /// Implemented once per database. Each member either creates a provider object or returns a
    /// string meant to be spliced into SQL, so strings from one implementation should only be used
    /// with connections and commands from that same implementation.
    /// </summary>
    public interface IDefaultOperation
    {
        /// <summary>
        /// There are two adapter overloads. This one starts from raw SQL and a connection string;
        /// the command overload below wraps a command the caller has already built, for example one
        /// with parameters attached.
        /// </summary>
        DbDataAdapter GetDefaultDataAdapter(string sql, string connString);
        DbConnection GetDefaultConnection(string connString);
        /// <summary>
        /// Binds the SQL to a connection the caller supplies, so the connection should come from
        /// the same implementation to keep one provider throughout.
        /// </summary>
        DbCommand GetDefaultCommand(string sql, DbConnection conn);
        DbDataAdapter GetDefaultDataAdapter(DbCommand command);
        /// <summary>
        /// The parameter factories take only a name, plus a size for strings. Values are assigned
        /// by the caller after creation, before the command runs.
        /// </summary>
        DbParameter GetStringDbParameter(string name, int size);
        DbParameter GetIntDbParameter(string name);
        DbParameter GetImageDbParameter(string name);
        DbParameter GetDatetimeDbParameter(string name);

        /// <summary>
        /// These return text rather than DbParameter objects, so their output is concatenated into
        /// statements instead of being bound as parameters.
        /// </summary>
        string ConvertDate(DateTime time);
        string GetDbSystemDate();
        string GetDbParameter(string arg);

        /// <summary>
        /// There are two paging variants. The first takes a key field and two counts, and the
        /// second a start and end number. Neither signature says whether the bounds are inclusive,
        /// so callers must follow what the implementation does with them. IsDesc flips the sort on
        /// the order field in both.
        /// </summary>
        string GetPagedQuerySql(string Sql, string KeyField, string OrderField, int InNum, int NotInNum, bool IsDesc);
        string GetPagedQuerySql2(string Sql, string OrderField, int StartNum, int EndNum, bool IsDesc);
        /// <summary>
        /// IsNull, FieldAs and the string helpers below wrap their arguments into an expression and
        /// return it as text. Arguments are inserted as given, so they must already be valid SQL,
        /// such as column names or quoted literals.
        /// </summary>
        string IsNull(string Field, string Value);

        string FieldAs(string Field, string Alias);
        string ConvertToNumber(string Field);
        /// <summary>
        /// This overload adds two lengths to the plain conversion; how they shape the number is
        /// defined by each implementation.
        /// </summary>
        string ConvertToNumber(string Field, int NumberLength, int Length);
        string Len(string Field);
        string IndexOf(string Des, string Src, int StartIndex);

        /// <summary>
        /// These return queries, not answers. The caller runs the returned SQL and reads its result
        /// to learn whether the table or column exists.
        /// </summary>
        string GetExistTableSql(string TableName);
        string GetExistColumnSql(string TableName, string ColumnName);
        string SubStr(string SrcStr, string StartIndex, string Length);
        /// <summary>
        /// Returns the dialect's string concatenation operator, so a joined expression is built as
        /// left + operator + right in C# text.
        /// </summary>
        string JoinStrOper();
    }   

    /// <summary>
    /// 离线编辑Service
    /// </summary>  
    [ServiceContract]
    public interface IOfflineTaskEditREST
    {
        /// <summary>
        /// 测试
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "test?a={a}")]
        string test(string a);

        /// <summary>
        /// 创建外业任务
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "createOfflineEditTask?userId={userId}&taskName={taskName}&taskState={taskState}&option={option}&quyu={quyu}", ResponseFormat = WebMessageFormat.Json)]
        Message CreateOfflineEditTask(int userId, string taskName, string taskState, string option, string quyu);
        /// <summary>
        /// 创建外业任务
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "createOfflineEditTask", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message CreateOfflineEditTaskPost(Stream requestStream);

        /// <summary>
        /// 删除外业任务
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "deleteOfflineEditTask?caseNO={caseNO}", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteOfflineEditTask(string caseNO);

        /// <summary>
        /// 删除外业任务
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "deleteOfflineEditTask", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteOfflineEditTaskPost(Stream requestStream);
        /// <summary>
        /// Takes id0 from the query string. WCF must convert it to int before the method runs, so a
        /// non-numeric value is rejected without reaching the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getFlowNodeUsers?id0={id0}", ResponseFormat = WebMessageFormat.Json)]
        Message GetFlowNodeUsers(int id0);

        /// <summary>
        /// This is the POST twin of the call above. The id arrives inside the request body, so the
        /// implementation parses it from the stream instead of having WCF bind it.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "getFlowNodeUsers", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetFlowNodeUsersPost(Stream requestStream);

        /// <summary>
        /// 回退外业任务
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "handBackOfflineEditTask?id0={id0}&option={option}", ResponseFormat = WebMessageFormat.Json)]
        Message HandBackOfflineEditTask(int id0, string option);

        /// <summary>
        /// 回退外业任务
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "handBackOfflineEditTask", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message HandBackOfflineEditTaskPost(Stream requestStream);

        /// <summary>
        /// 移交外业任务
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "handOverOfflineEditTask?id0={id0}&activeId={activeId}&userId={userId}&caseNo={caseNo}&option={option}", ResponseFormat = WebMessageFormat.Json)]
        Message HandOverOfflineEditTask(int id0, int activeId, string userId, string caseNo, string option);

        /// <summary>
        /// 移交外业任务
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "handOverOfflineEditTask", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message HandOverOfflineEditTaskPost(Stream requestStream);

        /// <summary>
        /// 插入task_civ表中数据
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "insertCivTaskInfo?userId={userId}&caseNO={caseNO}&prjguid={prjguid}&geometry={geometry}&geometryType={geometryType}&quyu={quyu}", ResponseFormat = WebMessageFormat.Json)]
        Message InsertCivTaskInfo(string userId, string caseNO, string prjguid, string geometry, string geometryType, string quyu);

        /// <summary>
        /// 插入task_civ表中数据
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "insertCivTaskInfo", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message InsertCivTaskInfoPost(Stream requestStream);

        /// <summary>
        /// 获取所有正在执行中的任务
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getDoingCaseList?userId={userId}", ResponseFormat = WebMessageFormat.Json)]
        Message GetDoingCaseList(string userId);

        /// <summary>
        /// 获取所有正在执行中的任务
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "getDoingCaseList", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetDoingCaseListPost(Stream requestStream);

        /// <summary>
        /// 根据当前节点的ActiveID获取该节点对应的button列表
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getFunCodeLibByHDID?activeId={activeId}", ResponseFormat = WebMessageFormat.Json)]
        Message GetFunCodeLibByHDID(string activeId);

        /// <summary>
        /// 根据当前节点的ActiveID获取该节点对应的button列表
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "getFunCodeLibByHDID", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetFunCodeLibByHDIDPost(Stream requestStream);

        /// <summary>
        /// 获取所有未完成的任务的任务边界
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "getAllTaskEdge", ResponseFormat = WebMessageFormat.Json)]
        Message GetAllTaskEdge();

        /// <summary>
        /// 当前任务边界裁切基础地图数据到当前任务的civ数据库中
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/clipMap2Civproj?userName={userName}&geometry={geometry}&geometryType={geometryType}&caseNO={caseNO}&taskName={taskName}&quyu={quyu}", ResponseFormat = WebMessageFormat.Json)]
        Message ClipMap2Civproj(string mapServerName, string userName, string geometry, string geometryType, string caseNO, string taskName, string quyu);

        /// <summary>
        /// 当前任务边界裁切基础地图数据到当前任务的civ数据库中
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/clipMap2Civproj", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message ClipMap2CivprojPost(String mapServerName, Stream requestStream);

        /// <summary>
        /// 文件上传服务
        /// </summary>
        /// <param name="fileName"> 文件名 </param>
        /// <param name="subFolder"> 文件存放的子目录名称 </param>
        /// <param name="stream"> 文件内容 </param>
        [OperationContract]
        [WebInvoke(UriTemplate = "fileUpload?fileName={fileName}&subFolder={subFolder}")]
        Message FileUpload(string fileName, string subFolder, Stream stream);

        /// <summary>
        /// 文件下载服务
        /// </summary>
        /// <param name="subFolder"> 文件存放的子目录名称 </param>
        /// <param name="fileName"> 文件名 </param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/fileDownload/{subFolder}/{fileName}")]
        Stream FileDownload(string mapServerName, string fileName, string subFolder);


        /// <summary>
        /// Unlike the other operations, this one returns a serializable tree object instead of a
        /// Message and sets no ResponseFormat. WCF therefore uses its default response format, XML,
        /// unless the endpoint behavior overrides it.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate="getFlowUsers?flowName={flowName}")]
        TreeNodeSerializable GetFlowUsers(string flowName);
    }

}
