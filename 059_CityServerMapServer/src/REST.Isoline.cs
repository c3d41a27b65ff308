using System.IO;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.Lawer.GISServer10;

namespace CityServer.MapServer
{
    /// <summary>
    /// The isolines and isobands of the readings that the map service's contour settings name
    /// (ConfCenter/solution/MapServers/service.contour: the table, its coordinate, value and time fields,
    /// the isovalues and colours), drawn over the box by the Lawer's CivTableDataIsolineOper as a PNG.
    /// </summary>
    public partial class REST
    {
        public Stream ExportIsoband(string mapServerName, string mapExtent, int width, int height, string vtime)
        {
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
            return new CivTableDataIsolineOper(mapServerName).ExportIsoband(Extent.fromBoundingBox(mapExtent), width, height, vtime);
        }

        public Stream ExportIsobandForWeb4(string mapServerName, string bbox, string size, string vtime)
        {
            ScreenSize screenSize = ScreenSize.fromString(size);
            return ExportIsoband(mapServerName, bbox, screenSize.width, screenSize.height, vtime);
        }

        /// <summary>The isobands for other systems: their isovalues spread evenly from 0 to above the highest reading, a value a colour.</summary>
        public Stream ExportIsobandProduct(string mapServerName, string bbox, string size, string vtime)
        {
            ScreenSize screenSize = ScreenSize.fromString(size);
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
            return new CivTableDataIsolineOper(mapServerName).ExportIsobandProduct(Extent.fromBoundingBox(bbox), screenSize.width, screenSize.height, vtime);
        }

        public Stream ExportIsoline(string mapServerName, string mapExtent, int width, int height, string vtime)
        {
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
            return new CivTableDataIsolineOper(mapServerName).ExportIsoline(Extent.fromBoundingBox(mapExtent), width, height, vtime);
        }
    }
}
