/*
 * Declares the WCF web routes of the information exchange service. Query-string GET routes and
 * raw-body POST routes cover violation reports, project records, project attachments and
 * user-drawn graphics. Most routes begin with a server name segment, which the implementation
 * lowercases and uses to pick a plugin. The two attachment routes have no server segment and work
 * directly on files under the upload folder. Every POST route receives the request body as a
 * Stream, and the implementation parses that Stream itself instead of relying on WCF binding.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.InfoExchange
{
    /// <summary>
    /// GET routes bind each query variable to a string parameter, so all parsing happens in the
    /// implementation, such as turning inSR into an integer. InsertDynamicPainting,
    /// DeleteDynamicPainting and ProjectManager each exist as both a GET and a POST route that end
    /// in the same service call. Every operation is wrapped by CityOperationInterceptor on both
    /// sides, except ProjectManagerPost, which carries InterceptionType.None.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gis-platform.example/civ")]
    public interface IInfoExchangeREST
    {
        /// <summary>
        /// 违章上报信息交换接口
        /// </summary>
        /// <param name="ServerName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/InfoExchange/?sendname={sendname}&receivename={receivename}&datetime={datetime}&text={text}&geometryType={geometryType}&geometry={geometry}&inSR={inSR}&read={read}&complete={complete}&type={type}&media={media}&f={f}")]
        [CityOperationInterceptor(InterceptionType.Both)]//前后置都是
        InfoExchangeResult Infoexchange(string ServerName, string sendname,
            string receivename, string datetime, string text, string geometryType, string geometry, string inSR, string read, string complete, string type, string media, string f);


        /// <summary>
        /// 项目管理接口
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/ProjectManager/?guid={guid}&sendpersonname={sendpersonname}&sendpersontel={sendpersontel}&datetime={datetime}&projectno={projectno}&projectname={projectname}&projectstate={projectstate}&projectinfor={projectinfor}&projectnote={projectnote}&uploadfilename={uploadfilename}&deleteuploadfilename={deleteuploadfilename}&type={type}&projectarea={projectarea}&f={f}")]
        [CityOperationInterceptor(InterceptionType.Both)]//前后置都是
        ProjectManagerResult ProjectManager(string serverName, string guid,
            string sendPersonName, string sendPersonTel, string datetime, string projectNo,
            string projectName, string projectState, string projectInfor, string projectNote,
            string upLoadFileName, string deleteUpLoadFileName, string type, string projectarea, string f);

        /// <summary>
        /// 附件上传服务
        /// </summary>
        /// <param name="ProjectUID"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpLoad?ProjectUID={ProjectUID}&f={f}")]
        [CityOperationInterceptor(InterceptionType.Both)]//前后置都是
        OperationResult UpLoadPost(string ProjectUID, string f, System.IO.Stream stream);

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="ProjectUID"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteAccessory?ProjectUID={ProjectUID}&FileName={FileName}&f={f}")]
        [CityOperationInterceptor(InterceptionType.Both)]//前后置都是
        OperationResult DeleteAccessory(string ProjectUID, string FileName, string f);

        /// <summary>
        /// 插入项目管理接口
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{ServerName}/ProjectManager/?f={f}")]
        [CityOperationInterceptor(InterceptionType.None)]
        ProjectManagerResult ProjectManagerPost(string ServerName, string f, System.IO.Stream stream);

        /// <summary>
        /// 插入绘制的图形信息
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{ServerName}/InsertDynamicPainting")]
        [CityOperationInterceptor(InterceptionType.Both)]//前后置都是
        InsertDynamicDrawPainting InsertDynamicPaintingPost(string ServerName, System.IO.Stream stream);

        /// <summary>
        /// 插入绘制的图形信息
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="name"></param>
        /// <param name="graphics"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/InsertDynamicPainting?name={NAME}&graphics={GRAPHICS}&userID={userID}")]
        [CityOperationInterceptor(InterceptionType.Both)]//前后置都是
        InsertDynamicDrawPainting InsertDynamicPainting(string ServerName, string name, string graphics, string userID);

        /// <summary>
        /// 查询绘制的图形信息
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="userID">用户ID，为空查全部，有值则查这个用户绘制的</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/GetDynamicPaintings?userID={userID}")]
        [CityOperationInterceptor(InterceptionType.Both)]//前后置都是
        GetDynamicDrawPaintings GetDynamicPaintings(string ServerName, string userID);

        /// <summary>
        /// 删除绘制的图形信息
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/DeleteDynamicPainting?ids={IDS}")]
        [CityOperationInterceptor(InterceptionType.Both)]//前后置都是
        DeleteDynamicDrawPainting DeleteDynamicPainting(string ServerName, string ids);

        /// <summary>
        /// 删除绘制的图形信息
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{ServerName}/DeleteDynamicPainting")]
        [CityOperationInterceptor(InterceptionType.Both)]//前后置都是
        DeleteDynamicDrawPainting DeleteDynamicPaintingPost(string ServerName, System.IO.Stream stream);
    }
}
