/*
 * Builds a WMTS GetTile request for a named tile service. The constructor fixes the service,
 * version, request, format and style. It then looks the service up through SvrTool.GetMapInfo and
 * takes the layer and tile matrix set from its map path. TileMatrix, TileRow and TileCol are left
 * for the caller to set through the properties, which read and write the base builder's
 * parameters.
 */
using System;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public class WMTSTileRequestBuilder : RequestBuilder
    {
        public WMTSTileRequestBuilder(string tileName)
            : base(tileName)
        {
            initializeParams(tileName);
        }

        private void initializeParams(string tileName)
        {
            queryParameters["SERVICE"] = "WMTS";
            queryParameters["VERSION"] = "1.0.0";
            queryParameters["REQUEST"] = "GetTile";
            queryParameters["FORMAT"] = "image/png";
            queryParameters["Style"] = "default";
            //查询得到瓦片包相关属性

            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapInfoResult = null;
            mapInfoResult = SvrTool.GetMapInfo(tileName);

            // The map path holds the layer and tile matrix set separated by '|': for roads|grid,
            // Layer becomes roads and TileMatrixSet becomes grid; a path without '|' makes ss[1]
            // throw.
            string[] ss = mapInfoResult.MapTileInfo.TileDataSource.MapPath.Split(new char[] { '|'});
            string layerName = ss[0];
            string tileset = ss[1];
            this.Layer = layerName;
            this.TileMatrixSet = tileset;

            if(mapInfoResult.MapTileInfo.Format.Trim() != ""  )//天地图format与Layer相同，为区分地图后缀tiles进行修改
            {
                // The test runs on the builder's text form, so FORMAT becomes tiles only when that
                // text contains the Tianditu host.
                if(this.ToString().Contains("http://t0.tianditu.com/"))
                   queryParameters["FORMAT"] = "tiles";
            }
            
        }

        public string Layer
        {
            get { return GetParam("Layer"); }
            set { SetParam("Layer", value); }
        }

        public string TileMatrixSet
        {
            get { return GetParam("TileMatrixSet"); }
            set { SetParam("TileMatrixSet", value); }
        }

        public string TileMatrix
        {
            get { return GetParam("TileMatrix"); }
            set { SetParam("TileMatrix", value); }
        }

        public string TileRow
        {
            get { return GetParam("TileRow"); }
            set { SetParam("TileRow", value); }
        }

        public string TileCol
        {
            get { return GetParam("TileCol"); }
            set { SetParam("TileCol", value); }
        }

        public string Style
        {
            get { return GetParam("Style"); }
            set { SetParam("Style", value); }
        }
    }
}
