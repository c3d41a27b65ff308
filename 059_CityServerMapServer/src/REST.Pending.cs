using System.Collections.Generic;
using System.IO;
using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.Lawer;

namespace CityServer.MapServer
{
    /// <summary>
    /// The operations of the map service contract that no file of the part holds and whose work
    /// is not yet written; each answers 501 Not Implemented.
    /// </summary>
    public partial class REST
    {
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public Message CreateOfflineTask(string mapServerName, string taskName) => throw Pending();
        public System.ServiceModel.Channels.Message DeletePathOperate(string mapServerName, string pathname) => throw Pending();
        public System.ServiceModel.Channels.Message DeletePathOperatePost(string mapServerName, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message DevCollectByNetComField(string mapServerName, string netNames, string fields, string geometry, string geometryType, string where) => throw Pending();
        public System.ServiceModel.Channels.Message DevCollectByNetComFieldPost(string mapServerName, Stream requestStream) => throw Pending();
        public Message DownloadOfflineTask(string mapServerName, string taskName) => throw Pending();
        public System.ServiceModel.Channels.Message EditRegInfo(string mapServerName, string layerName, string layerKeyFld) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollect2(string mapServerName, string layerId, string areaServerName, string areaLayerName, string areaNameField, string isPatrolArea) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollect2Post(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollect3(string mapServerName) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollect4(string mapServerName, string layerId, string startTime, string endTime, string geometryType, string geometry, string staDateField) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollect4Post(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public Stream ExportBaidu(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache) => throw Pending();
        public Stream ExportBaiduPost(string mapServerName, Stream requestStream) => throw Pending();
        public Stream ExportDynamicAnnotationBaidu(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string transparent, string time, string layerTimeOptions, string layers, string gdbVersion, string mapScale) => throw Pending();
        public Stream ExportDynamicAnnotationBaiduPost(string mapServerName, Stream requestStream) => throw Pending();
        public Stream ExportDynamicAnnotationGCJ02(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string transparent, string time, string layerTimeOptions, string layers, string gdbVersion, string mapScale) => throw Pending();
        public Stream ExportDynamicAnnotationGCJ02Post(string mapServerName, Stream requestStream) => throw Pending();
        public Stream ExportGCJ02(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache) => throw Pending();
        public Stream ExportGCJ02Post(string mapServerName, Stream requestStream) => throw Pending();
        public Stream ExportIsoband(string mapServerName, string mapExtent, int width, int height, string vtime) => throw Pending();
        public Stream ExportIsobandForWeb4(string mapServerName, string bbox, string size, string vtime) => throw Pending();
        public Stream ExportIsobandProduct(string mapServerName, string bbox, string size, string vtime) => throw Pending();
        public Stream ExportIsoline(string mapServerName, string mapExtent, int width, int height, string vtime) => throw Pending();
        public Stream ExportPatrolLinCover(string mapServerName, string startTime, string endTime, string mapExtent, int width, int height, string bCoverd, string projectName ) => throw Pending();
        public Stream ExportPatrolLinCoverForWeb4(string mapServerName, string startTime, string endTime, string bbox, string size, string bCoverd, string projectName) => throw Pending();
        public Stream ExportPipeNetHealth(string mapServerName, string mapExtent, int width, int height) => throw Pending();
        public Stream ExportPipeNetHealthForWeb4(string mapServerName, string bbox, string size) => throw Pending();
        public Stream ExportPipeNetHealthNew(string mapServerName, string mapExtent, int width, int height) => throw Pending();
        public Stream GetAttachment(string mapServerName, string layerId, string objectId, string attachmentId) => throw Pending();
        public Stream GetAttachmentPost(string mapServerName, string layerId, string objectId, string attachmentId, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message GetAttachmentsInfo(string mapServerName, string layerId, string objectId, string f) => throw Pending();
        public System.ServiceModel.Channels.Message GetAttachmentsInfoPost(string mapServerName, string layerId, string objectId, Stream requestStream) => throw Pending();
        public ContourInfo GetContourInfo(string mapServerName) => throw Pending();
        public ContourInfo GetContourInfoPost(string mapServerName, Stream requestStream) => throw Pending();
        public Stream GetMapInfoWMTS(string mapServerName) => throw Pending();
        public System.ServiceModel.Channels.Message GetPathList(string mapServerName) => throw Pending();
        public System.ServiceModel.Channels.Message GetPathListPost(string mapServerName, Stream requestStream) => throw Pending();
        public Stream GetTileSuperMap(string mapServerName, string level, string row, string col, string blankTile, string superIp, string superPort, string superRestName) => throw Pending();
        public Stream GetTileSuperWMTS(string mapServerName, string layer, string tileRow, string tileCol, string tileMatrixSet, string tileMatrix) => throw Pending();
        public Stream GetTileWMTS_MUT10(string mapServerName, string layer, string Format, string TileRow, string TileCol, string tileMatrixSet, string TileMatrix) => throw Pending();
        public Stream GetTileWMTS_MUVT10(string z, string y, string x, string mapServerName) => throw Pending();
        public Message QueryAdjoinLine(string mapServerName, string layerId, string where, string geometry, string geometryType) => throw Pending();
        public System.ServiceModel.Channels.Message QueryBy1LikeCondition(string mapServerName, string layerId, string geometry, string geometryType, string fieldName, string text, string exmatch) => throw Pending();
        public System.ServiceModel.Channels.Message QueryBy1LikeConditionPost(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message QueryFlow(string mapServerName, string layerId, string outFields, string where, bool unMerge, int encryption, string gdbName) => throw Pending();
        public System.ServiceModel.Channels.Message QueryFlowPost(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message QueryFollowLine(string mapServerName, string mapPoint0, string mapPoint1, string mapExtent, string imageDisplay) => throw Pending();
        public System.ServiceModel.Channels.Message QueryFollowLinePost(string mapServerName, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message QueryHydrant(string mapServerName, string geometryType, string geometry, string outFields, string returnIdsOnly) => throw Pending();
        public System.ServiceModel.Channels.Message QueryHydrantPost(string mapServerName, Stream requestStream) => throw Pending();
        public Message QueryMediaInfo(string mapServerName, string layerId, string geometry, string geometryType) => throw Pending();
        public Message QueryMediaInfoPost(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public Message QueryPointGeometrys(string mapServerName, string layerId, string geometry, string geometryType, string fields) => throw Pending();
        public Message QueryPublicFields(string mapServerName, string layerNames) => throw Pending();
        public Message RoamDeletePathOperate(string mapServerName, string pathname) => throw Pending();
        public Message RoamDeletePathOperatePost(string mapServerName, Stream requestStream) => throw Pending();
        public Message RoamGetPathList(string mapServerName) => throw Pending();
        public Message RoamGetPathListPost(string mapServerName, Stream requestStream) => throw Pending();
        public Message RoamSavePathOperate(string mapServerName, string pathname, string Speed, string model, string sightDirection, string pointInfo, string height, string distance) => throw Pending();
        public Message RoamSavePathOperatePost(string mapServerName, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message SavePathOperate(string mapServerName, string pathname, string strightSpeed, string angleSpeed, string leanAngle, string height, string heightlightPoint, string lineInfo) => throw Pending();
        public System.ServiceModel.Channels.Message SavePathOperatePost(string mapServerName, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message StatisticsPipenet(string mapServerName, string layerId, string type, string sections, string staDateField, string startTime, string endTime) => throw Pending();
        public Message StatisticsPipenetCount(string mapServerName, string layerId, string type, string staDateField, string startTime, string endTime) => throw Pending();
        public Status UpLoadMediaFile(string mapServerName, string layerName, string fldName, string elemGuid, string path, string uploader) => throw Pending();
        public System.ServiceModel.Channels.Message queryDamagePipeCoordinate(string mapServerName, string area) => throw Pending();
    }
}
