using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;
using System.Runtime.Serialization.Json;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Media
{
    /// <summary>
    /// 影像服务接口
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisplatform.example/civ")]
    public interface IMediaREST
    {
        /// <summary>
        /// 影像服务列表测试接口目前包括审批图件，视频等，及其对应的各种操作
        /// </summary>
        /// <param name="ServerName">CitySvr服务名</param>
        /// <param name="layerid">图层ID</param>
        /// <param name="tag">标记</param>
        /// <param name="f">返回格式</param>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/MediaServer/?layerid={layerid}&tag={tag}&f={f}")]
        [CityOperationInterceptorAttribute(InterceptionType.JSON)]
        MediaList GetMediafilelist(string ServerName, string layerid, string tag, string f);

        /// <summary>
        /// 影像服务下载文件测试接口目前包括审批图件，视频等 
        /// </summary>
        /// <param name="ServerName">CitySvr服务名</param>
        /// <param name="layerid">图层ID</param>
        /// <param name="tag">标记</param>
        /// <param name="filename">文件名</param>
        /// <param name="fileguid">文件一个无序ID值</param>
        /// <param name="filepath">文件路径</param>
        /// <param name="iszip">将图片是否打包展示</param>
        /// <param name="isproject"></param>
        /// <param name="f">返回格式</param>
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/MediaServer/download?layerid={layerid}&tag={tag}&filename={filename}&fileguid={fileguid}&filepath={filepath}&iszip={iszip}&isproject={isproject}&f={f}")]
        [CityOperationInterceptorAttribute(InterceptionType.JSON)]
        MediaPath GetMediafile(string ServerName, string layerid, string tag, string filename, string fileguid, string filepath, bool iszip, bool isproject, string f);

        /// <summary>
        /// 上传影像文件
        /// </summary>
        /// <param name="mapServerName">MapGIS服务名</param>
        /// <param name="strLayerID">图层ID</param>
        /// <param name="strOID">要素ID(OID)</param>
        /// <param name="cityServerIp">城市服务器IP地址</param>
        /// <param name="strUID">上传者</param>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpLoadMedia?mapServerName={mapServerName}&strLayerID={strLayerID}&strOID={strOID}&cityServerIp={cityServerIp}&strUID={strUID}")]
        [CityOperationInterceptorAttribute(InterceptionType.JSON)]
        UpLoadResultInfo UpLoadMedia(string mapServerName, string strLayerID, string strOID, string cityServerIp, string strUID, Stream stream);


        /// <summary>
        /// 更新文件描述信息
        /// </summary>
        /// <param name="mapServerName">mapServerName</param>
        /// <param name="strLayerID">strLayerID</param>
        /// <param name="strOID">strOID</param>
        /// <param name="strFileName">strFileName</param>
        /// <param name="strFileList">strFileList</param>
        /// <param name="strFileRemark">strFileRemark</param>
        /// <returns>CommonRtnStru</returns>
        [OperationContract]
        [WebGet(UriTemplate = "UpdateMediaFile?mapServerName={mapServerName}&strLayerID={strLayerID}&strOID={strOID}&strFileName={strFileName}&strFileList={strFileList}&strFileRemark={strFileRemark}")]
        [CityOperationInterceptorAttribute(InterceptionType.ByPassClearMemory)]
        CommonRtnStru UpdateMediaFile(string mapServerName, string strLayerID, string strOID, string strFileName, string strFileList, string strFileRemark);

        /// <summary>
        /// 删除影像文件
        /// </summary>
        /// <param name="mapServerName">MapGIS服务名</param>
        /// <param name="strLayerID">图层ID</param>
        /// <param name="strOID">要素ID(OID)</param>
        /// <param name="strFiles">文件名列表，以英文符号"|"分隔</param>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteMediaFile?mapServerName={mapServerName}&strLayerID={strLayerID}&strOID={strOID}&strFiles={strFiles}")]
        [CityOperationInterceptorAttribute(InterceptionType.ByPassClearMemory)]
        CommonRtnStru DeleteMediaFile(string mapServerName, string strLayerID, string strOID, string strFiles);

        /// <summary>
        /// 获取影像文件列表
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="layerID">图层Id</param>
        /// <param name="mediaKeyWord">关键字</param>
        /// <param name="devCon">sql条件</param>
        /// <param name="geometryType">geometryType</param>
        /// <param name="geometry">geometry</param>
        /// <returns>影像文件列表</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MediaServer/GetMediaDataList?layerID={layerID}&mediaKeyWord={mediaKeyWord}&devCon={devCon}&geometryType={geometryType}&geometry={geometry}")]
        [CityOperationInterceptorAttribute(InterceptionType.JSON)]
        MediaDataList GetMediaDataList(string mapServerName, int layerID, string mediaKeyWord, string devCon, string geometryType, string geometry);

        /// <summary>
        /// 查询要素（对象）关联的影像文件
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="layerID">图层Id</param>
        /// <param name="OID">对象Id</param>
        /// <returns>影像文件列表</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MediaServer/QueryProjectMediaFile?layerID={layerID}&OID={OID}")]
        [CityOperationInterceptorAttribute(InterceptionType.JSON)]
        MediaDataList QueryProjectMediaFile(string mapServerName, int layerID, int OID);

        /// <summary>
        /// 上传移动设备图片至GISServer
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="layerName">图层名</param>
        /// <param name="fldName">字段名</param>
        /// <param name="elemGuid">文档ID</param>
        /// <param name="cityServerIp">城市服务器IP</param>
        /// <param name="path">文件路径</param>
        /// <param name="uploader">上传者</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MediaServer/UpLoadMobileMediaFile?layerName={layerName}&fldName={fldName}&elemGuid={elemGuid}&cityServerIp={cityServerIp}&path={path}&uploader={uploader}")]
        [CityOperationInterceptorAttribute(InterceptionType.JSON)]
        UpLoadResultInfo UpLoadMobileMediaFile(string mapServerName, string layerName, string fldName, string elemGuid, string cityServerIp, string path, string uploader);


        /// <summary>
        /// 上传移动设备端影像文件
        /// </summary>
        /// <param name="mapServerName">地图服务</param>
        /// <param name="data">前端拍照提交的图片对象</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/MediaServer/UpLoadDeviceMediaFile")]
        [CityOperationInterceptorAttribute(InterceptionType.JSON)]
        CityServer.Lawer.ResultWithoutData UpLoadDeviceMediaFile(string mapServerName, MobileMediaData data);

        /// <summary>
        /// 从GISServer下载移动设备图片至文件系统
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="layerName">图层名</param>
        /// <param name="fldName">字段名</param>
        /// <param name="elemGuid">文档ID</param>
        /// <param name="fileNames">文档名</param>
        /// <param name="isproject">是否从项目资料文件夹获取影像文件</param>
        /// <param name="iszip">是否加密压缩</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MediaServer/DownMobileMediaFile?layerName={layerName}&fldName={fldName}&elemGuid={elemGuid}&fileNames={fileNames}&isproject={isproject}&iszip={iszip}")]
        [CityOperationInterceptorAttribute(InterceptionType.JSON)]
        MediaPath DownMobileMediaFile(string mapServerName, string layerName, string fldName, string elemGuid, string fileNames, bool isproject, bool iszip);

        /// <summary>
        /// 查询移动设备图片在服务器磁盘的路径,
        /// 多个文件名之间以","号隔开      
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="layerName">图层名</param>
        /// <param name="fldName">字段名</param>
        /// <param name="elemGuid">文档ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MediaServer/QueryMobileMediaFile?layerName={layerName}&fldName={fldName}&elemGuid={elemGuid}")]
        [CityOperationInterceptorAttribute(InterceptionType.JSON)]
        CityServer.Lawer.ResultData<string> QueryMobileMediaFile(string mapServerName, string layerName, string fldName, string elemGuid);

        /// <summary>
        /// 删除移动设备产生的文件
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="dirPath">文件路径（网络路径）</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MediaServer/DeleteMobileMediaTempDir?dirPath={dirPath}")]
        [CityOperationInterceptorAttribute(InterceptionType.JSON)]
        CityServer.Lawer.ResultWithoutData DeleteMobileMediaTempDir(string mapServerName, string dirPath);
        
    }
}
