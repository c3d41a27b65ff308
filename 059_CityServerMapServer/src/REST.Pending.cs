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
        public System.ServiceModel.Channels.Message DevCollect(string mapServerName, string layerIds, string geometry) => throw Pending();
        public System.ServiceModel.Channels.Message DevCollectByNetComField(string mapServerName, string netNames, string fields, string geometry, string geometryType, string where) => throw Pending();
        public System.ServiceModel.Channels.Message DevCollectByNetComFieldPost(string mapServerName, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message DevCollectPost(string mapServerName, Stream requestStream) => throw Pending();
        public Message DownloadOfflineTask(string mapServerName, string taskName) => throw Pending();
        public System.ServiceModel.Channels.Message EditRegInfo(string mapServerName, string layerName, string layerKeyFld) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollect(string mapServerName, string layerId, string geometryType, string geometry) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollect2(string mapServerName, string layerId, string areaServerName, string areaLayerName, string areaNameField, string isPatrolArea) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollect2Post(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollect3(string mapServerName) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollect4(string mapServerName, string layerId, string startTime, string endTime, string geometryType, string geometry, string staDateField) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollect4Post(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollectPost(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public Stream ExportBaidu(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache) => throw Pending();
        public Stream ExportBaiduPost(string mapServerName, Stream requestStream) => throw Pending();
        public Stream ExportDynamicAnnotationBaidu(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string transparent, string time, string layerTimeOptions, string layers, string gdbVersion, string mapScale) => throw Pending();
        public Stream ExportDynamicAnnotationBaiduPost(string mapServerName, Stream requestStream) => throw Pending();
        public Stream ExportDynamicAnnotationGCJ02(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string transparent, string time, string layerTimeOptions, string layers, string gdbVersion, string mapScale) => throw Pending();
        public Stream ExportDynamicAnnotationGCJ02Post(string mapServerName, Stream requestStream) => throw Pending();
        public Stream ExportDynamicAnnotationPost(string mapServerName, Stream requestStream) => throw Pending();
        public Stream ExportEx(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string token) => throw Pending();
        public Stream ExportExPost(string mapServerName, Stream requestStream) => throw Pending();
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
        public Stream ExportPost(string mapServerName, Stream requestStream) => throw Pending();
        public Stream ExportforOpenLayers(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache) => throw Pending();
        public Stream GetAttachment(string mapServerName, string layerId, string objectId, string attachmentId) => throw Pending();
        public Stream GetAttachmentPost(string mapServerName, string layerId, string objectId, string attachmentId, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message GetAttachmentsInfo(string mapServerName, string layerId, string objectId, string f) => throw Pending();
        public System.ServiceModel.Channels.Message GetAttachmentsInfoPost(string mapServerName, string layerId, string objectId, Stream requestStream) => throw Pending();
        public ContourInfo GetContourInfo(string mapServerName) => throw Pending();
        public ContourInfo GetContourInfoPost(string mapServerName, Stream requestStream) => throw Pending();
        public List<LayerInfo> GetDynamicAnnotationList(string mapServerName, string client, string token, string f) => throw Pending();
        public System.ServiceModel.Channels.Message GetDynamicAnnotationListPost(string mapServerName, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message GetFieldLimit(string mapServerName, string layerId, string geometry, string geometryType, string fields) => throw Pending();
        public System.ServiceModel.Channels.Message GetFieldLimitPost(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public LayerDetails GetLayerDetails(string mapServerName, string layerId, string f) => throw Pending();
        public LayerDetails GetLayerDetailsPost(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message GetMapInfo(string mapServerName, string callback, string client, string token, string f, string annotation) => throw Pending();
        public System.ServiceModel.Channels.Message GetMapInfo2(string mapServerName, string callback, string client, string token, string f, string annotation) => throw Pending();
        public System.ServiceModel.Channels.Message GetMapInfoPost(string mapServerName, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message GetMapInfoSuperMap(string mapServerName, string callback, string client, string token, string f, string annotation, string superIp, string superPort, string superRestName) => throw Pending();
        public Stream GetMapInfoWMTS(string mapServerName) => throw Pending();
        public System.ServiceModel.Channels.Message GetMapInfoforOpenLayers(string mapServerName) => throw Pending();
        public System.ServiceModel.Channels.Message GetPathList(string mapServerName) => throw Pending();
        public System.ServiceModel.Channels.Message GetPathListPost(string mapServerName, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message GetStatFieldInfo(string mapServerName, string layerId, string geometry, string field) => throw Pending();
        public System.ServiceModel.Channels.Message GetStatFieldInfoPost(string mapServerName, Stream requestStream) => throw Pending();
        public Stream GetTile(string mapServerName, string level, string row, string col, string blankTile) => throw Pending();
        public Stream GetTile2(string mapServerName, string level, string row, string col, string blankTile) => throw Pending();
        public Stream GetTilePost(string mapServerName, string level, string row, string col) => throw Pending();
        public Stream GetTileSuperMap(string mapServerName, string level, string row, string col, string blankTile, string superIp, string superPort, string superRestName) => throw Pending();
        public Stream GetTileSuperWMTS(string mapServerName, string layer, string tileRow, string tileCol, string tileMatrixSet, string tileMatrix) => throw Pending();
        public Stream GetTileWMTS_MUT10(string mapServerName, string layer, string Format, string TileRow, string TileCol, string tileMatrixSet, string TileMatrix) => throw Pending();
        public Stream GetTileWMTS_MUVT10(string z, string y, string x, string mapServerName) => throw Pending();
        public System.ServiceModel.Channels.Message Identify(string mapServerName, string f, string geometry, string geometryType, int sr, string layerDefs, string time, string layerTimeOptions, string layers, int tolerance, string mapExtent, string imageDisplay, string returnGeometry, string dynamicLayers, string returnZ, string returnM, string gdbVersion, string callback) => throw Pending();
        public System.ServiceModel.Channels.Message Identify2(string mapServerName, string x, string y) => throw Pending();
        public System.ServiceModel.Channels.Message IdentifyPost(string mapServerName, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message Legend(string mapServerName, string f) => throw Pending();
        public System.ServiceModel.Channels.Message MulitStatistics(string mapServerName, string linLayerIds, string linStatFlds, string pntLayerIds, string pntStatFlds, string geometry, string geometryType, string where, string outStatistics) => throw Pending();
        public System.ServiceModel.Channels.Message MulitStatisticsPost(string mapServerName, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message MutiLayerQuery(string mapServerName, string layerIds, string where, string outFields, string returnIdsOnly, string elementIds) => throw Pending();
        public System.ServiceModel.Channels.Message MutiLayerQueryPost(string mapServerName, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message Query(string mapServerName, string layerId, string f, string text, string geometry, string geometryType, string inSR, string spatialRel, string relationParam, string where, string objectIds, string time, string outFields, string returnGeometry, string maxAllowableOffset, string geometryPrecision, string outSR, string returnIdsOnly, string returnCountOnly, string orderByFields, string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics, string returnZ, string returnM, string gdbVersion, string returnDistinctValues, string encryption, string getAll, string sortType) => throw Pending();
        public Message QueryAdjoinLine(string mapServerName, string layerId, string where, string geometry, string geometryType) => throw Pending();
        public System.ServiceModel.Channels.Message QueryAll(string mapServerName, string layerId, string f, string text, string geometry, string geometryType, string inSR, string spatialRel, string relationParam, string where, string objectIds, string time, string outFields, string returnGeometry, string maxAllowableOffset, string geometryPrecision, string outSR, string returnIdsOnly, string returnCountOnly, string orderByFields, string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics, string returnZ, string returnM, string gdbVersion, string returnDistinctValues, string encryption, int pageIndex, int pageSize, string dataSource) => throw Pending();
        public System.ServiceModel.Channels.Message QueryBy1LikeCondition(string mapServerName, string layerId, string geometry, string geometryType, string fieldName, string text, string exmatch) => throw Pending();
        public System.ServiceModel.Channels.Message QueryBy1LikeConditionPost(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message QueryFlow(string mapServerName, string layerId, string outFields, string where, bool unMerge, int encryption, string gdbName) => throw Pending();
        public System.ServiceModel.Channels.Message QueryFlowPost(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message QueryFollowLine(string mapServerName, string mapPoint0, string mapPoint1, string mapExtent, string imageDisplay) => throw Pending();
        public System.ServiceModel.Channels.Message QueryFollowLinePost(string mapServerName, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message QueryHydrant(string mapServerName, string geometryType, string geometry, string outFields, string returnIdsOnly) => throw Pending();
        public System.ServiceModel.Channels.Message QueryHydrantPost(string mapServerName, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message QueryIdsOnlyHasAux(string mapServerName, string layerId, string f, string text, string geometry, string geometryType, string inSR, string spatialRel, string relationParam, string where) => throw Pending();
        public Message QueryMediaInfo(string mapServerName, string layerId, string geometry, string geometryType) => throw Pending();
        public Message QueryMediaInfoPost(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public Message QueryPointGeometrys(string mapServerName, string layerId, string geometry, string geometryType, string fields) => throw Pending();
        public System.ServiceModel.Channels.Message QueryPost(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public Message QueryPublicFields(string mapServerName, string layerNames) => throw Pending();
        public Message RoamDeletePathOperate(string mapServerName, string pathname) => throw Pending();
        public Message RoamDeletePathOperatePost(string mapServerName, Stream requestStream) => throw Pending();
        public Message RoamGetPathList(string mapServerName) => throw Pending();
        public Message RoamGetPathListPost(string mapServerName, Stream requestStream) => throw Pending();
        public Message RoamSavePathOperate(string mapServerName, string pathname, string Speed, string model, string sightDirection, string pointInfo, string height, string distance) => throw Pending();
        public Message RoamSavePathOperatePost(string mapServerName, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message SavePathOperate(string mapServerName, string pathname, string strightSpeed, string angleSpeed, string leanAngle, string height, string heightlightPoint, string lineInfo) => throw Pending();
        public System.ServiceModel.Channels.Message SavePathOperatePost(string mapServerName, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message SimpleStatistics(string mapServerName, string layerId, string statisticField, string statisticType, string groupField, string geometry, string geometryType, string where) => throw Pending();
        public System.ServiceModel.Channels.Message SimpleStatisticsPost(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message StatisticsPipenet(string mapServerName, string layerId, string type, string sections, string staDateField, string startTime, string endTime) => throw Pending();
        public Message StatisticsPipenetCount(string mapServerName, string layerId, string type, string staDateField, string startTime, string endTime) => throw Pending();
        public Status UpLoadMediaFile(string mapServerName, string layerName, string fldName, string elemGuid, string path, string uploader) => throw Pending();
        public System.ServiceModel.Channels.Message queryDamagePipeCoordinate(string mapServerName, string area) => throw Pending();
    }
}
