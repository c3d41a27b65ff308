/*
 * Declares the contract that every media plug-in implements. MediaService gets an instance for
 * each server name and forwards each REST operation to the matching method here. Besides these
 * members, the contract also inherits IServiceFactory and ICloneable.
 */
#region 引用

using System;
using System.ServiceModel;

#endregion

namespace Peldavia.MapGISCitySvr.Media
{
    /// <summary>
    /// 影像服务实例化接口
    /// </summary>
    public interface IMediaFactory : Peldavia.MapGISCitySvr.Lawer.Base.IServiceFactory, ICloneable
    {
        /// <summary>
        /// The listing operation and the download operation below take a MediaInfo that MediaREST
        /// builds from query values, rather than separate arguments.
        /// </summary>
        MediaList _GetMediafilelist(MediaInfo info);

        MediaPath _GetMediafile(MediaInfo info);

        UpLoadResultInfo UpLoadMedia(string mapServerName, string strLayerID, string strOID, string cityServerIp, string strUID, System.IO.Stream stream);

        /// <summary>
        /// strFiles holds several file names in one string, separated by the "|" character, as the
        /// REST contract describes.
        /// </summary>
        CommonRtnStru DeleteMediaFile(string mapServerName, string strLayerID, string strOID, string strFiles);

        CommonRtnStru UpdateMediaFile(string mapServerName, string strLayerID, string strOID, string strFileName, string strFileList, string strFileRemark);

        MediaDataList GetMediaDataList(string mapServerName, int layerID, string mediaKeyWord, string devCon, string geometryType, string geometry);

        MediaDataList QueryProjectMediaFile(string mapServerName, int layerID, int OID);

        /// <summary>
        /// isDelete and strBase64s have defaults. MediaService always passes isDelete as true and
        /// leaves strBase64s at its default.
        /// </summary>
        UpLoadResultInfo UpLoadMobileMediaFile(string mapServerName, string layerName, string fldName, string elemGuid, string cityServerIp, string path, string uploader, bool isDelete = true,string strBase64s="");

        /// <summary>
        /// Receives only the request body; the server name that selected this factory is not passed
        /// in.
        /// </summary>
        CityServer.Lawer.ResultWithoutData UpLoadDeviceMediaFile(MobileMediaData data);

        MediaPath DownMobileMediaFile(string mapServerName, string layerName, string fldName, string elemGuid, string fileNames, bool isproject, bool iszip);

        CityServer.Lawer.ResultData<string> QueryMobileMediaFile(string ServerName, string layerName, string fldName, string elemGuid);

        CityServer.Lawer.ResultWithoutData DeleteMobileMediaTempDir(string mapServerName, string dirPath);
    }
}
