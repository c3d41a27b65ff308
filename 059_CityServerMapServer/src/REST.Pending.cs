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

        public System.ServiceModel.Channels.Message DevCollectByNetComField(string mapServerName, string netNames, string fields, string geometry, string geometryType, string where) => throw Pending();
        public System.ServiceModel.Channels.Message DevCollectByNetComFieldPost(string mapServerName, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message EditRegInfo(string mapServerName, string layerName, string layerKeyFld) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollect2(string mapServerName, string layerId, string areaServerName, string areaLayerName, string areaNameField, string isPatrolArea) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollect2Post(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollect3(string mapServerName) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollect4(string mapServerName, string layerId, string startTime, string endTime, string geometryType, string geometry, string staDateField) => throw Pending();
        public System.ServiceModel.Channels.Message EquipmentCollect4Post(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public Stream ExportIsoband(string mapServerName, string mapExtent, int width, int height, string vtime) => throw Pending();
        public Stream ExportIsobandForWeb4(string mapServerName, string bbox, string size, string vtime) => throw Pending();
        public Stream ExportIsobandProduct(string mapServerName, string bbox, string size, string vtime) => throw Pending();
        public Stream ExportIsoline(string mapServerName, string mapExtent, int width, int height, string vtime) => throw Pending();
        public Stream ExportPatrolLinCover(string mapServerName, string startTime, string endTime, string mapExtent, int width, int height, string bCoverd, string projectName ) => throw Pending();
        public Stream ExportPatrolLinCoverForWeb4(string mapServerName, string startTime, string endTime, string bbox, string size, string bCoverd, string projectName) => throw Pending();
        public Stream ExportPipeNetHealth(string mapServerName, string mapExtent, int width, int height) => throw Pending();
        public Stream ExportPipeNetHealthForWeb4(string mapServerName, string bbox, string size) => throw Pending();
        public Stream ExportPipeNetHealthNew(string mapServerName, string mapExtent, int width, int height) => throw Pending();
        public ContourInfo GetContourInfo(string mapServerName) => throw Pending();
        public ContourInfo GetContourInfoPost(string mapServerName, Stream requestStream) => throw Pending();
        public Stream GetMapInfoWMTS(string mapServerName) => throw Pending();
        public Stream GetTileSuperMap(string mapServerName, string level, string row, string col, string blankTile, string superIp, string superPort, string superRestName) => throw Pending();
        public Stream GetTileSuperWMTS(string mapServerName, string layer, string tileRow, string tileCol, string tileMatrixSet, string tileMatrix) => throw Pending();
        public Stream GetTileWMTS_MUT10(string mapServerName, string layer, string Format, string TileRow, string TileCol, string tileMatrixSet, string TileMatrix) => throw Pending();
        public Stream GetTileWMTS_MUVT10(string z, string y, string x, string mapServerName) => throw Pending();
        public Message QueryAdjoinLine(string mapServerName, string layerId, string where, string geometry, string geometryType) => throw Pending();
        public System.ServiceModel.Channels.Message QueryFlow(string mapServerName, string layerId, string outFields, string where, bool unMerge, int encryption, string gdbName) => throw Pending();
        public System.ServiceModel.Channels.Message QueryFlowPost(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message QueryFollowLine(string mapServerName, string mapPoint0, string mapPoint1, string mapExtent, string imageDisplay) => throw Pending();
        public System.ServiceModel.Channels.Message QueryFollowLinePost(string mapServerName, Stream requestStream) => throw Pending();
        public Message QueryMediaInfo(string mapServerName, string layerId, string geometry, string geometryType) => throw Pending();
        public Message QueryMediaInfoPost(string mapServerName, string layerId, Stream requestStream) => throw Pending();
        public System.ServiceModel.Channels.Message StatisticsPipenet(string mapServerName, string layerId, string type, string sections, string staDateField, string startTime, string endTime) => throw Pending();
        public Message StatisticsPipenetCount(string mapServerName, string layerId, string type, string staDateField, string startTime, string endTime) => throw Pending();
        public Status UpLoadMediaFile(string mapServerName, string layerName, string fldName, string elemGuid, string path, string uploader) => throw Pending();
        public System.ServiceModel.Channels.Message queryDamagePipeCoordinate(string mapServerName, string area) => throw Pending();
    }
}
