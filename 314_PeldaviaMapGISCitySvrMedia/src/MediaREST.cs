/*
 * Exposes the IMediaREST operations as a WCF service by turning each bound URI or body value into
 * a call on the inherited MediaService helpers. Each method forwards its arguments unchanged,
 * except the listing and download calls, which first pack their query values into a MediaInfo. The
 * class keeps no fields, so under ConcurrencyMode.Multiple, parallel requests share no state here,
 * and each request resolves its own factory through MediaService.
 */
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.IO;
using Peldavia.MapGISCitySvr.Media;

namespace Peldavia.MapGISCitySvr.Media
{
    /// <summary>
    /// The Allowed mode lets the service run whether or not the host enables ASP.NET compatibility.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class MediaREST : MediaService,IMediaREST
    {
        public MediaList GetMediafilelist(string ServerName, string layerid, string tag, string f)
        {
            // Uses the short constructor, so the file fields of the MediaInfo stay unset for the
            // listing call.
            MediaInfo info = new MediaInfo(ServerName, layerid, tag, f);
            return _GetMediafilelist(info);
        }

        public MediaPath GetMediafile(string ServerName, string layerid, string tag, string filename, string fileguid, string filepath, bool iszip, bool isproject,string f)
        {
            // This method and the MediaInfo constructor both take iszip before isproject, so the
            // two flags line up. Reordering either one alone would silently swap iszip and
            // isproject.
            MediaInfo info = new MediaInfo(ServerName, layerid, tag, filename, fileguid, filepath, iszip,isproject,f);
            return _GetMediafile(info);
        }


        public UpLoadResultInfo UpLoadMedia(string mapServerName, string strLayerID, string strOID, string cityServerIp, string strUID, Stream stream)
        {
            // The body stream is passed straight through; this method neither reads nor disposes
            // it.
            return _UpLoadMedia( mapServerName,  strLayerID,  strOID,  cityServerIp,  strUID,  stream);
        }

        public CommonRtnStru UpdateMediaFile(string mapServerName, string strLayerID, string strOID, string strFileName, string strFileList, string strFileRemark)
        {
            return _UpdateMediaFile(mapServerName, strLayerID, strOID, strFileName, strFileList, strFileRemark);
        }

        public CommonRtnStru DeleteMediaFile(string mapServerName, string strLayerID, string strOID, string strFiles)
        {
            return _DeleteMediaFile(mapServerName, strLayerID, strOID, strFiles);
        }

        public MediaDataList GetMediaDataList(string mapServerName, int layerID, string mediaKeyWord, string devCon, string geometryType, string geometry)
        {
            return _GetMediaDataList(mapServerName, layerID, mediaKeyWord, devCon, geometryType, geometry);
        }

        public MediaDataList QueryProjectMediaFile(string mapServerName, int layerID, int OID)
        {
            return _QueryProjectMediaFile(mapServerName, layerID, OID);
        }

        /// <summary>
        /// The REST contract has no isDelete or strBase64s parameters; MediaService supplies
        /// isDelete as true.
        /// </summary>
        public UpLoadResultInfo UpLoadMobileMediaFile(string mapServerName, string layerName, string fldName, string elemGuid, string cityServerIp, string path, string uploader)
        {
            return _UpLoadMobileMediaFile(mapServerName, layerName, fldName, elemGuid, cityServerIp, path, uploader);
        }


        /// <summary>
        /// mapServerName from the URI only selects the factory; only data reaches the factory call.
        /// </summary>
        public CityServer.Lawer.ResultWithoutData UpLoadDeviceMediaFile(string mapServerName, MobileMediaData data)
        {
            return _UpLoadDeviceMediaFile(mapServerName, data);
        }

        public MediaPath DownMobileMediaFile(string mapServerName, string layerName, string fldName, string elemGuid, string fileNames, bool isproject, bool iszip)
        {
            return _DownMobileMediaFile(mapServerName, layerName, fldName, elemGuid, fileNames, isproject, iszip);
        }

        public CityServer.Lawer.ResultData<string> QueryMobileMediaFile(string mapServerName, string layerName, string fldName, string elemGuid)
        {
            return _QueryMobileMediaFile(mapServerName, layerName, fldName, elemGuid);
        }


        public CityServer.Lawer.ResultWithoutData DeleteMobileMediaTempDir(string mapServerName, string dirPath)
        {
            return _DeleteMobileMediaTempDir(mapServerName, dirPath);
        }
    }
}
