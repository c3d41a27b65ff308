using System;
using System.IO;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.MapServer.supportClasses;

namespace CityServer.MapServer
{
    /// <summary>
    /// The map's tiles by the service's kind: a combined service's from the service each level
    /// names, a cut tile service's from its tile service or folder, an ArcGIS cache's from its
    /// bundles, Baidu's and Google's through the server proxy, and a GIS server map's drawn by the
    /// GIS server in the tile's box of the service's tile scheme (tileInfo: origin, tile size,
    /// each level's resolution).
    /// </summary>
    public partial class REST
    {
        public Stream GetTile(string mapServerName, string level, string row, string col, string blankTile)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            string serverType = (msi.GetServerType() ?? "").ToLower();
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
            switch (serverType)
            {
                case "combined":
                    return CombinedTile.GetTile(msi, level, row, col);
                case "civtiled":
                    string etag;
                    Stream tile = CivTileService.GetTile(msi.mapName, msi.GetGISServerIP(), msi.GetGISServerPort(), level, row, col, out etag);
                    return tile ?? (blankTile == "false" ? null : GISServerK9ClientUtils.BlankImg());
                case "arcgistiled":
                    return ArcGISTille.GetTile(msi.GetGISServerIP(), level, row, col);
                case "baidu":
                    return BaiduTileService.GetTile(mapServerName, int.Parse(level), int.Parse(row), int.Parse(col));
                case "google":
                    return GoogleTileService.GetTile(msi.mapName, int.Parse(level), int.Parse(row), int.Parse(col));
            }
            if (msi.tileInfo == null || msi.tileInfo.lods == null)
                throw new WebFaultException(System.Net.HttpStatusCode.NotFound);
            int z = int.Parse(level), y = int.Parse(row), x = int.Parse(col);
            LOD lod = msi.tileInfo.lods.Find(l => l.level == z);
            if (lod == null || y < 0 || x < 0)
                return blankTile == "false" ? null : GISServerK9ClientUtils.BlankImg();
            int width = msi.tileInfo.cols > 0 ? msi.tileInfo.cols : 256, height = msi.tileInfo.rows > 0 ? msi.tileInfo.rows : 256;
            double xmin = msi.tileInfo.origin.x + x * width * lod.resolution;
            double ymax = msi.tileInfo.origin.y - y * height * lod.resolution;
            MapServerClient stub = new MapServerClient(mapServerName, ClientInfo.GetClientIP());
            byte[] image = stub.GetMap(mapServerName, xmin, ymax - height * lod.resolution, xmin + width * lod.resolution, ymax, width, height,
                1, "", 1, 96, "PNG", "", "false");
            return ImageStream(image) ?? (blankTile == "false" ? null : GISServerK9ClientUtils.BlankImg());
        }

        public Stream GetTile2(string mapServerName, string level, string row, string col, string blankTile)
        {
            return GetTile(mapServerName, level, row, col, blankTile);
        }

        public Stream GetTilePost(string mapServerName, string level, string row, string col)
        {
            return GetTile(mapServerName, level, row, col, null);
        }

        /// <summary>A tile asked the SuperMap way: the map service's own tile, as GetMapInfoSuperMap gives its map info.</summary>
        public Stream GetTileSuperMap(string mapServerName, string level, string row, string col, string blankTile, string superIp, string superPort, string superRestName)
        {
            return GetTile(mapServerName, level, row, col, blankTile);
        }

        /// <summary>A tile asked the SuperMap WMTS way: as GetTileWMTS.</summary>
        public Stream GetTileSuperWMTS(string mapServerName, string layer, string tileRow, string tileCol, string tileMatrixSet, string tileMatrix)
        {
            return GetTileWMTS(mapServerName, layer, tileRow, tileCol, tileMatrixSet, tileMatrix);
        }

        /// <summary>
        /// A vector tile of a ".mut" service (whose capabilities the WMTS service reads from mut\&lt;name&gt;.xml):
        /// the file mut\&lt;name&gt;\&lt;matrix&gt;\&lt;row&gt;\&lt;col&gt;.&lt;format's subtype&gt;, in the format asked; nothing for a tile the folder lacks.
        /// </summary>
        public Stream GetTileWMTS_MUT10(string mapServerName, string layer, string Format, string TileRow, string TileCol, string tileMatrixSet, string TileMatrix)
        {
            if (mapgis10MutPath == "")
                mapgis10MutPath = Lawer.AppHome.BaseDirectory + @"\mut\";
            string format = Format ?? "";
            string level = (TileMatrix ?? "").Substring((TileMatrix ?? "").LastIndexOf(':') + 1);
            string path = mapgis10MutPath + mapServerName.Split('.')[0] + "\\" + level + "\\" + TileRow + "\\" + TileCol + "." + format.Substring(format.LastIndexOf('/') + 1);
            if (!File.Exists(path))
                return null;
            WebOperationContext.Current.OutgoingResponse.ContentType = format;
            return new MemoryStream(File.ReadAllBytes(path));
        }

        /// <summary>A vector tile by z/y/x: the file muvt\&lt;name&gt;\&lt;z&gt;\&lt;y&gt;\&lt;x&gt;.pbf as it is; nothing for a tile the folder lacks.</summary>
        public Stream GetTileWMTS_MUVT10(string z, string y, string x, string mapServerName)
        {
            if (mapgis10MuvtPath == "")
                mapgis10MuvtPath = Lawer.AppHome.BaseDirectory + @"\muvt\";
            string path = mapgis10MuvtPath + mapServerName.Split('.')[0] + "\\" + z + "\\" + y + "\\" + x + ".pbf";
            if (!File.Exists(path))
                return null;
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/x-protobuf";
            return new MemoryStream(File.ReadAllBytes(path));
        }

        /// <summary>A tile asked in WMTS's terms: its matrix (the level, the last part of an "EPSG:...:level" name), row and column;
        /// a level the service's tiles lack is refused.</summary>
        public Stream GetTileWMTS(string mapServerName, string layer, string tileRow, string tileCol, string tileMatrixSet, string tileMatrix)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            string level = (tileMatrix ?? "").Substring((tileMatrix ?? "").LastIndexOf(':') + 1);
            if (msi.tileInfo != null && msi.tileInfo.lods != null && !msi.tileInfo.lods.Exists(l => l.level.ToString() == level))
            {
                throw new Exception("地图服务" + mapServerName + "没有该级切片：" + tileMatrix);
            }
            return GetTile(mapServerName, level, tileRow, tileCol, null);
        }

        /// <summary>The WMTS capabilities of the map service's tiles, as the WMTS service (088) writes them.</summary>
        public Stream GetMapInfoWMTS(string mapServerName)
        {
            return new CityServer.WMTSServer.REST().GetCapabilities(mapServerName);
        }
    }
}
