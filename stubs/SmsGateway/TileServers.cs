// Routes of the HTTP stand-in for the outside tile servers that the tile plug-ins of 146's tile service read: a tile
// server that serves its tiles by path (<prefix><level>/<row>/<col>, with a token from its token page where it asks
// for one: 241's SelveLiaTile; another program's tile service: 238's DynamicTile) and a WMTS server (GetTile with
// LAYER, TILEMATRIXSET, TILEMATRIX, TILEROW, TILECOL: 272's WMTSTile, 242's and 271's TianDiTu plug-ins). Each answers
// the tiles the test gives it ("level/row/col" or "layer/set/matrix/row/col" to the picture's bytes); a tile it does
// not hold, or a request without the token it handed out, is a 404.
using System;
using System.Collections.Generic;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        /// <summary>Tiles by path under the prefix; with a token page (tokenPath), only to requests carrying its token.</summary>
        public SmsGateway PathTiles(string prefix, IDictionary<string, byte[]> tiles, string tokenPath = null)
        {
            string token = Guid.NewGuid().ToString("N");
            if (tokenPath != null)
                Route(tokenPath, (context, parameters, body) => token);
            return Route(prefix, (context, parameters, body) =>
                Tile(context, tokenPath == null || parameters["token"] == token ? tiles : null, context.Request.Url.AbsolutePath.Substring(prefix.Length)));
        }

        /// <summary>A WMTS server's GetTile at the path.</summary>
        public SmsGateway WmtsTiles(string path, IDictionary<string, byte[]> tiles)
        {
            return Route(path, (context, p, body) =>
                Tile(context, p["SERVICE"] == "WMTS" && p["REQUEST"] == "GetTile" ? tiles : null,
                    p["LAYER"] + "/" + p["TILEMATRIXSET"] + "/" + p["TILEMATRIX"] + "/" + p["TILEROW"] + "/" + p["TILECOL"]));
        }

        private static string Tile(System.Net.HttpListenerContext context, IDictionary<string, byte[]> tiles, string key)
        {
            byte[] tile;
            if (tiles == null || !tiles.TryGetValue(key, out tile))
            {
                context.Response.StatusCode = 404;
                return "";
            }
            context.Response.ContentType = "image/png";
            context.Response.OutputStream.Write(tile, 0, tile.Length);
            return "";
        }
    }
}
