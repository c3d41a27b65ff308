/*
 * Serves a fixed elevation map service over WCF web endpoints: GetMapInfo returns one constant
 * JSON description of the service, whatever name is passed. That description announces 256 by 256
 * LERC tiles with an error bound of 0.0999, and GetLERCTile answers every tile request with a
 * matching flat tile. GetTileMapInfo builds a JSON grid of ones for the requested window, and Test
 * echoes its argument as plain text. No state is shared between calls.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Web;
using System.ServiceModel.Channels;
using System.IO;
using System.Text;

namespace CityServer.ImageServer
{
    public partial class REST : IREST
    {
        public Message GetMapInfo(string mapServerName)
        {
            // The lods list runs from level 0 to 11, each level halving the previous resolution,
            // as in 156543.03 at level 0 and 78271.52 at level 1. Rows, cols and lercError here
            // must stay equal to the values GetLERCTile writes.
            string xBack = @"{""copyrightText"": ""Example Mapping Studio"",""description"": """",""documentInfo"": {""Title"": null,""Author"": null,""Comments"": null,""Subject"": null,""Category"": null,""Keywords"": null},""fullExtent"": {""spatialReference"": {""wkid"": 102100},""xmin"": 463627.482470252,""ymin"": 575866.115498923,""xmax"": 3287853.73372795,""ymax"": 3369635.33105511},""pixelType"": ""F32"",""hasVersionedData"": false,""hasAnnotation"": false,""initialExtent"": {""spatialReference"": {""wkid"": 102100},""xmin"": 463627.482470252,""ymin"": 575866.115498923,""xmax"": 3287853.73372795,""ymax"": 3369635.33105511},""layers"": null,""mapName"": ""zsgg_global"",""minScale"": 0,""maxScale"": 0,""serviceDescription"": null,""singleFusedMapCache"": false,""spatialReference"": {""wkid"": 102100},""supportsDynamicLayers"": false,""tileInfo"": {""dpi"": 96,""format"": ""LERC"",""lercError"":0.0999,""rows"": 256,""cols"": 256,""lods"": [{""level"": 0,""resolution"": 156543.033928,""scale"": 591657527.591555},{""level"": 1,""resolution"": 78271.5169639999,""scale"": 295828763.795777},{""level"": 2,""resolution"": 39135.7584820001,""scale"": 147914381.897889},{""level"": 3,""resolution"": 19567.8792409999,""scale"": 73957190.948944},{""level"": 4,""resolution"": 9783.93962049996,""scale"": 36978595.474472},{""level"": 5,""resolution"": 4891.96981024998,""scale"": 18489297.737236},{""level"": 6,""resolution"": 2445.98490512499,""scale"": 9244648.868618},{""level"": 7,""resolution"": 1222.99245256249,""scale"": 4622324.434309},{""level"": 8,""resolution"": 611.49622628138,""scale"": 2311162.217155},{""level"": 9,""resolution"": 305.748113140558,""scale"": 1155581.108577},{""level"": 10,""resolution"": 152.874056570411,""scale"": 577790.554289},{""level"": 11,""resolution"": 76.4370282850732,""scale"": 288895.277144}],""origin"": {""x"": -20037508.342787,""y"": 20037508.342787},""spatialReference"": {""wkid"": 102100},""initLevel"": 12},""cacheType"":""Elevation"",""units"": ""meters"",""currentVersion"": 10.3,""capabilities"": ""Image,Tilemap""}";
            WebOperationContext woc = WebOperationContext.Current;
            return woc.CreateTextResponse(xBack, "application/json; charset=utf-8");
        }
        public Message GetTileMapInfo(string mapServerName, string level, string row, string column, string width, string height)
        {
            // Column, row, width and height are pasted into the JSON as given, so they must be
            // numeric text for the reply to stay valid JSON.
            string xBack = @"{""valid"": true,""location"": {""left"": " + column + @",""top"": " + row + @",""width"": " + width + @",""height"": " + height + @"},""data"": [";
            string xdata = "";
            // Convert.ToInt32 throws on non-numeric text before any reply is built, and turns a
            // null string into 0. A width of 0 gives "data": [].
            int nwidth = Convert.ToInt32(width);
            for (int j = 0; j < nwidth; j++)
            {
                string xjdata = "";
                // Height is parsed again on every pass of the outer loop, so a bad height fails
                // only when width is at least 1.
                for (int i = 0; i < Convert.ToInt32(height); i++)
                {
                    xjdata += "1,";
                }
                // Each line keeps its trailing comma, which separates it from the next line. Only
                // the very last comma is removed. For width 2 and height 3 the data becomes
                // "\r\n1,1,1,\r\n1,1,1", which is six ones.
                xdata += "\r\n" + xjdata;
            }
            xdata = xdata.TrimEnd(',');
            xBack += xdata;
            xBack += @"]}";
            WebOperationContext woc = WebOperationContext.Current;
            return woc.CreateTextResponse(xBack, "application/json; charset=utf-8");
        }
        /// <summary>
        /// Flat ground: a LERC (version 1) elevation tile of the 256 x 256 cells and the error bound
        /// that GetMapInfo announces, every cell valid and every height 0.
        /// </summary>
        public Stream GetLERCTile(string mapServerName, string level, string row, string column)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            writer.Write(Encoding.ASCII.GetBytes("CntZImage "));
            // BinaryWriter writes these as little-endian 4-byte ints. The error bound is written
            // as an 8-byte double, and the values after it as 4-byte floats.
            writer.Write(11); writer.Write(8); writer.Write(256); writer.Write(256); writer.Write(0.0999);
            writer.Write(0); writer.Write(0); writer.Write(0); writer.Write(1f);    //mask: no bytes, all valid
            writer.Write(1); writer.Write(1); writer.Write(1); writer.Write(0f);    //heights: one block
            writer.Write((byte)2);                                                  //of constant 0
            writer.Flush();
            // The stream is rewound so that WCF reads the tile from its first byte, otherwise the
            // body would be empty. The writer is left undisposed, because disposing it would also
            // close the returned stream.
            ms.Position = 0;
            // A Stream result carries no media type of its own, so the type is set on the outgoing
            // response.
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/octet-stream";
            return ms;
        }
        public Stream Test(string type)
        {
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/plain; charset=utf-8";
            // A null argument is echoed as an empty body.
            return new MemoryStream(Encoding.UTF8.GetBytes(type ?? ""));
        }
    }
}
