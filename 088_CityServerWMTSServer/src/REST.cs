/*
 * Answers WMTS HTTP requests by sending GetTile to a map-server client and building
 * GetCapabilities XML in memory. GetWMTSMapInfo routes on the request value: names ending in
 * ".mut" load a stored XML file, and other names build the document from the map service's extent
 * and levels of detail. The builders concatenate XML fragments in a fixed order inside a
 * Capabilities root. Each path returns a Stream positioned at its start, or null when it produces
 * no document.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.MapServer;

namespace CityServer.WMTSServer
{
    // 注意: 使用“重构”菜单上的“重命名”命令，可以同时更改代码、svc 和配置文件中的类名“REST”。
    public class REST : IREST
    {
        /// <summary>
        /// Created once per REST instance and used only by the GetTile branch.
        /// </summary>
        private CityServer.MapServer.REST mapCLient = new MapServer.REST();
        public string GetData(int value)
        {
            return string.Format("You entered: {0}", value);
        }
        public CompositeType GetDataUsingDataContract(CompositeType composite)
        {
            if (composite == null)
            {
                throw new ArgumentNullException("composite");
            }
            // The suffix is appended only when BoolValue is true; otherwise the object is returned
            // unchanged.
            if (composite.BoolValue)
            {
                composite.StringValue += "Suffix";
            }
            return composite;
        }

        /// <summary>
        /// 获取能力文档
        /// </summary>
        public System.IO.Stream GetCapabilitiesMut(string mapServerName)
        {
            // The content type is set before any return, so the null results below still carry
            // this header.
            System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "text/xml;charset=utf-8";

            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                 // Only the part before the first dot is kept, e.g. "roads.mut" gives "roads".
                 string[] mutName=mapServerName.Split('.');
                 // With the example above the path is BaseDirectory\mut\roads.xml.
                 string path = AppHome.BaseDirectory + @"\mut\" + mutName[0]+".xml";
                 // A missing file returns null instead of throwing.
                 if (!System.IO.File.Exists(path))
                 {
                     return null;
                 }
                // Comments in the stored file are dropped on load, so they never reach the client.
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                using (XmlReader reader = XmlReader.Create(path, settings))
                {
                    xmlDoc.Load(reader);
                }
                
            }
            catch (Exception)
            {
                // Any read or parse failure is turned into a null result.
                return null; ;
            }
            // The document is reserialized into memory rather than streaming the file itself.
            System.IO.Stream stream = new System.IO.MemoryStream();
            xmlDoc.Save(stream);
            stream.Flush();
            // Rewinds so the caller reads from the first byte; otherwise it would start at the end
            // and get an empty body.
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// 获取能力文档
        /// </summary>
        public System.IO.Stream GetCapabilities(string mapServerName)
        {
            var endpoint = OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;

            string address = endpoint.Address;

            System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "text/xml;charset=utf-8";

            // The full extent supplies the layer bounding box and the right and bottom edges used
            // to size each matrix.
            MapServiceInfo serviceInfo = Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            double xmin = serviceInfo.fullExtent.xmin;
            double ymin = serviceInfo.fullExtent.ymin;
            double xmax = serviceInfo.fullExtent.xmax;
            double ymax = serviceInfo.fullExtent.ymax;

            string matrixList = "";

            // With no tile info, matrixList stays empty and the TileMatrixSet contains no
            // TileMatrix elements.
            if (serviceInfo.tileInfo != null)
            {
                double ox = serviceInfo.tileInfo.origin.x;
                double oy = serviceInfo.tileInfo.origin.y;
                // The cols and rows values of the tile info are used as the tile width and height.
                int tileWidth = serviceInfo.tileInfo.cols;
                int tileHeight = serviceInfo.tileInfo.rows;
                for (int index = 0; index < serviceInfo.tileInfo.lods.Count; index++)
                {
                    LOD lodItem = serviceInfo.tileInfo.lods[index];

                    int identifier = lodItem.level;
                    double resolution = lodItem.resolution;
                    double scale = lodItem.scale;
                    // Tile columns needed to reach xmax from the origin, rounded up so a partial
                    // tile counts; e.g. ox=-180, xmax=180, resolution 0.5, width 256 gives
                    // 360/0.5/256=2.8125, so 3.
                    int matrixWidth = (int)Math.Ceiling((xmax - ox) / resolution / tileWidth);
                    // Tile rows from the top origin down to ymin; e.g. oy=90, ymin=-90, resolution
                    // 0.5, height 256 gives 180/0.5/256=1.40625, so 2.
                    int matrixHeight = (int)Math.Ceiling((oy - ymin) / resolution / tileHeight);

                    string matrix = WMTSTileMatrix(
                        identifier,
                        scale,
                        ox,
                        oy,
                        tileWidth,
                        tileHeight,
                        matrixWidth,
                        matrixHeight);
                    // Matrices are appended in the same order as the lods list.
                    matrixList += matrix;
                }
            }
            //输出xml
            string nameSpace = WMTSNameSpace();
            string serviceIdentification = WMTSServiceIdentification();
            string serviceProvider = WMTSServiceProvider();
            string operationsMetadata = WMTSOperationsMetadata();
            string layer = WMTSLayer(mapServerName,
                                            xmin,
                                            ymin,
                                            xmax,
                                            ymax);
            // The set identifier is the service name, the same value WMTSLayer writes in
            // TileMatrixSetLink, so the layer refers to this set.
            string tileMatrixSet = WMTSTileMatrixSet(mapServerName, matrixList);

            // Element order is fixed: identification, provider, operations, then Contents holding
            // the layer before the tile matrix set.
            string capabilityStr = "<Capabilities " + nameSpace + ">" +
                                                serviceIdentification +
                                                serviceProvider +
                                                operationsMetadata +
                                                "<Contents>" + layer + tileMatrixSet + "</Contents>" +
                                            "</Capabilities>";

            // The string is UTF-8 encoded to match the declared charset; a new MemoryStream over a
            // byte array already starts at position 0.
            System.IO.Stream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(capabilityStr));
            return stream;
        }
        private string WMTSNameSpace()
        {
            // Returns attributes, not an element; the caller places them inside the opening
            // Capabilities tag.
            return @"xmlns=""http://www.opengis.net/wmts/1.0"" xmlns:ows=""http://www.opengis.net/ows/1.1"" xmlns:xlink=""http://www.w3.org/1999/xlink"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:gml=""http://www.opengis.net/gml"" xsi:schemaLocation=""http://www.opengis.net/wmts/1.0 http://schemas.opengis.net/wmts/1.0/wmtsGetCapabilities_response.xsd"" version=""1.0.0"""; ;
        }
        private string WMTSServiceIdentification()
        {
            return @"<ows:ServiceIdentification>
                        <ows:Title>数字城市动态瓦片服务</ows:Title>
                        <ows:Abstract>本服务由示例公司数字城市事业部提供</ows:Abstract>
                        <ows:Keywords>
                            <ows:Keyword>示例公司</ows:Keyword>
                            <ows:Keyword>数字城市</ows:Keyword>
                            <ows:Keyword>动态瓦片裁剪</ows:Keyword>
                        </ows:Keywords>
                        <ows:ServiceType>OGC WMTS</ows:ServiceType>
                        <ows:ServiceTypeVersion>1.0.0</ows:ServiceTypeVersion>
                        <ows:Fees>none</ows:Fees>
                        <ows:AccessConstraints>none</ows:AccessConstraints>
                    </ows:ServiceIdentification>";
        }
        private string WMTSServiceProvider()
        {
            return @"<ows:ServiceProvider><ows:ProviderName>数字城市事业部</ows:ProviderName><ows:ProviderSite xlink:href=""http://www.provider.example/civ""/><ows:ServiceContact><ows:IndividualName>张示例</ows:IndividualName><ows:PositionName>董事长</ows:PositionName><ows:ContactInfo><ows:Phone><ows:Voice>000-00000000</ows:Voice><ows:Facsimile>000-00000000</ows:Facsimile></ows:Phone><ows:Address><ows:DeliveryPoint>示例软件园</ows:DeliveryPoint><ows:City>武汉</ows:City><ows:AdministrativeArea>湖北</ows:AdministrativeArea><ows:PostalCode>00000</ows:PostalCode><ows:Country>中国</ows:Country><ows:ElectronicMailAddress>civ@provider.example</ows:ElectronicMailAddress></ows:Address></ows:ContactInfo></ows:ServiceContact></ows:ServiceProvider>";
        }
        private string WMTSOperationsMetadata()
        {
            // Lists only the two operation names, with no endpoint details inside them.
            return @"<ows:OperationsMetadata><ows:Operation name=""GetCapabilities""></ows:Operation><ows:Operation name=""GetTile""></ows:Operation></ows:OperationsMetadata>";
        }

        private string WMTSLayer(string mapServiceName,
                                        double xmin,
                                        double ymin,
                                        double xmax,
                                        double ymax)
        {
            // The WGS84 box is always the whole world, while the native BoundingBox uses the
            // extent passed in, rounded to 9 decimal places.
            return
            @"<Layer><ows:Title>" + mapServiceName + @"</ows:Title><ows:Abstract>" + mapServiceName + @"</ows:Abstract><ows:WGS84BoundingBox><ows:LowerCorner>-180 -90</ows:LowerCorner><ows:UpperCorner>180 90</ows:UpperCorner></ows:WGS84BoundingBox><ows:BoundingBox>" +
            string.Format(@"<ows:LowerCorner>{0} {1}</ows:LowerCorner>", Math.Round(xmin, 9), Math.Round(ymin, 9)) +
            string.Format(@"<ows:UpperCorner>{0} {1}</ows:UpperCorner>", Math.Round(xmax, 9), Math.Round(ymax, 9)) +
            @"<ows:CRS>EPSG:4490</ows:CRS></ows:BoundingBox><ows:Identifier>" + mapServiceName + @"</ows:Identifier><Style isDefault=""true""><ows:Title>Blue</ows:Title><ows:Identifier>Blue</ows:Identifier></Style><Format>image/png</Format><TileMatrixSetLink><TileMatrixSet>" + mapServiceName + @"</TileMatrixSet></TileMatrixSetLink></Layer>";
        }
        private string WMTSTileMatrixSet(string mapServiceName, string matrixList)
        {
            return
            @"<TileMatrixSet><ows:Identifier>" + mapServiceName + @"</ows:Identifier><ows:SupportedCRS>EPSG:4490</ows:SupportedCRS>" + matrixList + "</TileMatrixSet>";
        }
        private string WMTSTileMatrix(int identifier,
                                        double scaleDenominator,
                                        double ox,
                                        double oy,
                                        int tileWidth,
                                        int tileHeight,
                                        int matrixWidth,
                                        int matrixHeight)
        { 
            // The scale is rounded to 7 decimal places; the origin and sizes are written as given.
            return @"<TileMatrix>" +
            string.Format(@"<ows:Identifier>{0}</ows:Identifier>", identifier) +
            string.Format(@"<ScaleDenominator>{0}</ScaleDenominator>", Math.Round(scaleDenominator, 7)) +
            string.Format(@"<TopLeftCorner>{0} {1}</TopLeftCorner>", ox, oy) +
            string.Format(@"<TileWidth>{0}</TileWidth>", tileWidth) +
            string.Format(@"<TileHeight>{0}</TileHeight>", tileHeight) +
            string.Format(@"<MatrixWidth>{0}</MatrixWidth>", matrixWidth) +
            string.Format(@"<MatrixHeight>{0}</MatrixHeight>", matrixHeight) + "</TileMatrix>";
        }

        /// <summary>
        /// 获取地图信息
        /// </summary>
        public System.IO.Stream GetWMTSMapInfo(string mapServerName,
                                                    string request,
                                                    string version,
                                                    string layer,
                                                    string style,
                                                    string format,
                                                    string TILEMATRIXSET,
                                                    string TILEMATRIX,
                                                    string TILEROW,
                                                    string TILECOL)
        {
            // Matching ignores case, so "GetTile" and "GETTILE" both route here.
            if (request.ToLower() == "gettile")
            {
                return mapCLient.GetTileWMTS(mapServerName, layer, TILEROW, TILECOL,TILEMATRIXSET, TILEMATRIX);
            }
            else if (request.ToLower() == "getcapabilities")
            {
                // A ".mut" suffix in any case selects the stored file; blank names go to
                // GetCapabilities.
                if (!String.IsNullOrWhiteSpace(mapServerName)
                       && mapServerName.ToLower().EndsWith(".mut"))
                {
                    return GetCapabilitiesMut(mapServerName);
                }
                else
                {
                    return GetCapabilities(mapServerName); 
                }
            }
            // Any other request value produces a null result.
            return null;
        }

    }
}
