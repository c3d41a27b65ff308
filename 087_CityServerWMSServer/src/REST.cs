/*
 * Serves a WMS-style HTTP front end over an internal map service. GetCapabilities builds a WMS
 * 1.3.0 capabilities document from fixed XML fragments, a per-client database lookup and the map's
 * extent and layer list, while GetMap and GetMapNote translate the requested CRS and bounding box
 * and pass the export to a MapServer.REST client. WMS picks one of these from its request value.
 * Transform settings come from a static dictionary filled at type initialization from
 * Web4Config.xml, and GetCoorTransConfig maps a service name to one of them through a database
 * title lookup, caching each hit in a shared, locked dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Xml;

using CityServer.MapServer;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.DataTypes;
using CityServer.Lawer.CivCoorTrans;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using CityServer.Lawer;
namespace CityServer.WMSServer
{
    // 注意: 使用“重构”菜单上的“重命名”命令，可以同时更改代码和配置文件中的类名“REST”。
    public class REST : IREST
    {
        /// <summary>
        /// One export client per service instance; every GetMap and GetMapNote branch hands image
        /// generation to it.
        /// </summary>
        MapServer.REST mapCLient = new MapServer.REST();
        public string GetData(int value)
        {
            return string.Format("You entered: {0}", value);
        }

        /// <summary>
        /// Changes the instance it receives and returns that same instance; Suffix is appended only
        /// while BoolValue is true.
        /// </summary>
        public CompositeType GetDataUsingDataContract(CompositeType composite)
        {
            if (composite == null)
            {
                throw new ArgumentNullException("composite");
            }
            if (composite.BoolValue)
            {
                composite.StringValue += "Suffix";
            }
            return composite;
        }

        #region GetCapabilities

        /// <summary>
        /// Builds capabilities without a CRS, so WMSLayers takes its blank default and reports the
        /// extent through its first branch. The fragments are joined in the order WMS 1.3.0
        /// expects: Service, then Capability holding Request, Exception and Layer.
        /// </summary>
        public Stream GetCapabilities(string mapServerName, string wms, string GetCapabilities, string version, string format)
        {
            RemoteEndpointMessageProperty endpoint = OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
            var ipAdress = endpoint.Address;

            // Set before the body is built; the stream returned below carries no content type of
            // its own.
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/xml;charset=utf-8";

            // Supplies the full extent and the layer list that WMSLayers reads.
            var smapServiceInfo = Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            var sXML_WMSNameSpace = WMSNameSpace();
            var sXML_WMSServiceIdentification = WMSServiceIdentification();
            var sWMSReques = WMSRequest(mapServerName);
            var sWMSException = WMSException();
            var sWMSLayers = WMSLayers(smapServiceInfo, mapServerName);
            string sXML = @"<WMS_Capabilities  " + sXML_WMSNameSpace + @">" +
                        sXML_WMSServiceIdentification + @"<Capability>" +
                        sWMSReques +
                        sWMSException +
                        sWMSLayers +
                        @"</Capability></WMS_Capabilities >";
            // Encoded as UTF-8 to match the declared charset; a new MemoryStream starts at
            // position 0, so the whole document is sent.
            return new MemoryStream(Encoding.UTF8.GetBytes(sXML));
        }
        /// <summary>
        /// Overload that WMS reaches when the request is getcapabilities; it is the same as the one
        /// above except that the requested crs reaches WMSLayers and controls which coordinates are
        /// reported.
        /// </summary>
        public Stream GetCapabilities(string mapServerName, string wms, string GetCapabilities, string version, string format, string crs="")
        {
            RemoteEndpointMessageProperty endpoint = OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
            var ipAdress = endpoint.Address;

            WebOperationContext.Current.OutgoingResponse.ContentType = "text/xml;charset=utf-8";

            var smapServiceInfo = Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            var sXML_WMSNameSpace = WMSNameSpace();
            var sXML_WMSServiceIdentification = WMSServiceIdentification();
            var sWMSReques = WMSRequest(mapServerName);
            var sWMSException = WMSException();
            var sWMSLayers = WMSLayers(smapServiceInfo, mapServerName, crs);
            string sXML = @"<WMS_Capabilities  " + sXML_WMSNameSpace + @">" +
                        sXML_WMSServiceIdentification + @"<Capability>" +
                        sWMSReques +
                        sWMSException +
                        sWMSLayers +
                        @"</Capability></WMS_Capabilities >";
            return new MemoryStream(Encoding.UTF8.GetBytes(sXML));
        }
        /// <summary>
        /// Returns only attributes, which are placed inside the WMS_Capabilities start tag, so it
        /// must not contain any element markup.
        /// </summary>
        public string WMSNameSpace()
        {
            return @"xmlns=""http://www.opengis.net/wms"" xmlns:sld=""http://www.opengis.net/sld"" xmlns:ms=""http://mapserver.gis.umn.edu/mapserver"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xsi:schemaLocation=""http://www.opengis.net/wms http://schemas.opengis.net/wms/1.3.0/capabilities_1_3_0.xsd"" version=""1.3.0""";
        }
        /// <summary>
        /// Fixed Service block; nothing in it depends on the request.
        /// </summary>
        public string WMSServiceIdentification()
        {            
            return @"<Service>
                        <Name>WMS</Name>
                        <Title>数字城市管网服务</Title>
                        <Abstract>本服务由示例公司数字城市事业部提供</Abstract>
                        <KeywordList>
                            <Keyword>示例公司</Keyword>
                            <Keyword>数字城市</Keyword>
                            <Keyword>管网服务</Keyword>
                        </KeywordList><OnlineResource xmlns:xlink=""http://www.w3.org/1999/xlink"" xlink:href=""http://www.ideandalucia.es/wms/ortofoto1998?""/><ContactInformation>
                                <ContactPersonPrimary>
                                    <ContactPerson>数字城市事业部</ContactPerson>
                                    <ContactOrganization>示例科技</ContactOrganization>
                                </ContactPersonPrimary>
                                <ContactAddress>
                                    <AddressType></AddressType>
                                    <Address>示例园区</Address>
                                    <City>示例市</City>
                                    <StateOrProvince>示例省</StateOrProvince>
                                    <PostCode>08193</PostCode>
                                    <Country>中国</Country>
                                </ContactAddress>
                                <ContactVoiceTelephone>000-00000000</ContactVoiceTelephone>
                                <ContactFacsimileTelephone>000-00000000</ContactFacsimileTelephone>
                            </ContactInformation>
                            <Fees>none</Fees>
                            <AccessConstraints>none</AccessConstraints>
                    </Service>";
        }
        /// <summary>
        /// Builds the Request section, where GetCapabilities and GetMap share one online resource
        /// URL for both GET and POST. The URL depends on the caller: the first child of the 'WMS配置'
        /// dictionary node whose name contains the client IP supplies a base value, and
        /// mapServerName is appended to it. For example, a row value ending in "/wms/" with map
        /// "pipes" gives ".../wms/pipes". If no row matches, the fixed default stays.
        /// </summary>
        public string WMSRequest(string mapServerName)
        {           
            string userIP = Lawer.Utils.GetClientIP();
            // Every capabilities request is logged with the client IP before the lookup.
            LogManager.Logger.Append(DateTime.Now, "WMSRequest", "WMSRequest", 1, "WMSRequest", "ip:" + userIP, Lawer.DBTool.GetClientIP());

            // The IP is placed inside a quoted SQL literal, so single quotes are doubled; a null
            // IP becomes empty, and like '%%' then matches every child row.
            string safeUserIP = (userIP ?? "").Replace("'", "''");
            var dtCache = DataBaseHelper.ExecuteDataTable(@"select NODEID,NODENAME,NODEVALUE,PARENTID,ORDERID 
                    from SYSDATADICTIONARY 
                    WHERE PARENTID = (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = 'WMS配置' and PARENTID='-1' ) and NODENAME like '%" + safeUserIP + @"%'
                    order by ORDERID,NODEID", new Lawer.DbPara[] { });
            string service = "http://www.ideandalucia.es/wms/ortofoto1998?";
            // Only the first row counts, in ORDERID then NODEID order, so with several matching
            // rows the order decides which URL is used.
            if (dtCache != null && dtCache.Rows.Count > 0)
            {
                 service = DBTool.ToString(dtCache.Rows[0]["NODEVALUE"])  + mapServerName;
            } 
            // The URL is placed inside attribute values, so &, <, > and quotes are turned into
            // entities first.
            service = System.Security.SecurityElement.Escape(service);
            return @"<Request>
                        <GetCapabilities>
                            <Format>text/xml</Format>
                            <DCPType>
                                <HTTP>
                                    <Get><OnlineResource xmlns:xlink=""http://www.w3.org/1999/xlink"" xlink:href=""" + service + @"""/></Get>
                                     <Post><OnlineResource xmlns:xlink=""http://www.w3.org/1999/xlink"" xlink:href=""" + service + @"""/></Post>
                                </HTTP>
                            </DCPType>
                        </GetCapabilities>
                        <GetMap>
                            <Format>image/png</Format>
                            <DCPType>
                                <HTTP>
                                    <Get><OnlineResource xmlns:xlink=""http://www.w3.org/1999/xlink"" xlink:href=""" + service + @"""/></Get>
                                    <Post><OnlineResource xmlns:xlink=""http://www.w3.org/1999/xlink"" xlink:href=""" + service + @"""/></Post>
                                </HTTP>
                            </DCPType>
                        </GetMap>
                    </Request>";
        }
        /// <summary>
        /// Fixed Exception formats plus the SLD symbolization flags; these follow the Request
        /// section inside Capability.
        /// </summary>
        public string WMSException()
        {
            return @"<Exception>
                        <Format>XML</Format>
                        <Format>INIMAGE</Format>
                        <Format>BLANK</Format>
                     </Exception>
                    <sld:UserDefinedSymbolization SupportSLD=""1"" UserLayer=""0"" UserStyle=""1"" RemoteWFS=""0"" InlineFeature=""0"" RemoteWCS=""0""/>";
        }
        /// <summary>
        /// Builds the outer Layer: the map's extent in degrees in EX_GeographicBoundingBox and in
        /// projected values in BoundingBox, followed by one nested Layer for each service layer.
        /// The full extent is first transformed back to latitude and longitude with CoorTrans. The
        /// map's transform config is used when GetCoorTransConfig finds one; otherwise the default
        /// transform is used.
        /// </summary>
        public string WMSLayers(MapServiceInfo mapServerInfo, string mapServiceName, string crs = "")
        {
            double minx = mapServerInfo.fullExtent.xmin, miny = mapServerInfo.fullExtent.ymin, maxx = mapServerInfo.fullExtent.xmax, maxy = mapServerInfo.fullExtent.ymax;

            double minwx = 0, minwy = 0;
            double maxwx = 0, maxwy = 0;
            double minMx = 0, minMy = 0, maxMx = 0, maxMy = 0;
            var config = this.GetCoorTransConfig(mapServiceName);

            double sminLat, sminLon, smaxLat, smaxLon;
            if (config != null)
            {
                // Arguments are passed y before x, and results come back latitude first, so the
                // names below hold the swapped order.
                CoorTrans.CoorTransBackward(miny, minx,out sminLat, out sminLon, config);
                CoorTrans.CoorTransBackward(maxy, maxx, out smaxLat, out smaxLon, config);
            }
            else
            {
                CoorTrans.CoorTransBackward(miny, minx, out sminLat, out sminLon);
                CoorTrans.CoorTransBackward(maxy, maxx, out smaxLat, out smaxLon);
            }
            // Blank, EPSG:4326 and EPSG:900913 use the back-transformed degrees as they are and
            // project them to mercator for BoundingBox. crs_result takes crs, so a blank crs takes
            // this branch and leaves the CRS element blank.
            string crs_result = "EPSG:3857";
            if (string.IsNullOrWhiteSpace(crs) || crs == "EPSG:4326"  || crs == "EPSG:900913")
            {
                minwx = sminLon;
                minwy = sminLat;
                maxwx = smaxLon;
                maxwy = smaxLat;
                crs_result = crs;
                WGS84Convert.ToMercator(minwx, minwy, out minMx, out minMy);
                WGS84Convert.ToMercator(maxwx, maxwy, out maxMx, out maxMy);
             
            }
            else if (crs == "EPSG:3857")
            {
                // The degrees are shifted to GCJ-02 before projection, so both boxes describe
                // GCJ-02 positions and not raw WGS84 ones.
                WGS84Convert.ToGCJ02(sminLon, sminLat, out minwx, out minwy);
                WGS84Convert.ToGCJ02(smaxLon, smaxLat, out maxwx, out maxwy);
                WGS84Convert.ToMercator(minwx, minwy, out minMx, out minMy);
                WGS84Convert.ToMercator(maxwx, maxwy, out maxMx, out maxMy);
                crs_result = crs;
            }
            else if (crs == "EPSG:900914" || crs == "EPSG:900915")
            {
                // Degrees go to BD-09 first, and BD09Mercator2 then gives the projected corners
                // from the BD-09 values.
                WGS84Convert.ToBaidu09(sminLon, sminLat, out minwx, out minwy);
                WGS84Convert.ToBaidu09(smaxLon, smaxLat, out maxwx, out maxwy);
                // BD09Mercator2 returns x at index 0 and y at index 1.
                double[] latlon1 = BaiduConver.BD09Mercator2(minwx, minwy);
                double[] latlon2 = BaiduConver.BD09Mercator2(maxwx, maxwy);

                minMy = latlon1[1];
                minMx = latlon1[0];
                maxMy = latlon2[1];
                maxMx = latlon2[0];
                crs_result = crs;
            }        
            else
            {
                // Any other CRS reports the service's native extent unchanged as the projected
                // box, labelled with the requested CRS name, while the geographic box still uses
                // the back-transformed degrees.
                crs_result = string.IsNullOrWhiteSpace(crs) ? "EPSG:4526" : crs;
                minMy = miny;
                maxMy = maxy;
                minMx = minx;
                maxMx = maxx;
                minwx = sminLon;
                minwy = sminLat;
                maxwx = smaxLon;
                maxwy = smaxLat;
            }
            // Name and CRS are placed in element text and attributes, so they are escaped once
            // here and reused below.
            string nameText = System.Security.SecurityElement.Escape(mapServiceName);
            crs_result = System.Security.SecurityElement.Escape(crs_result);
            // The service name fills Name, Title and Abstract; placeholders 4 to 7 put the degree
            // corners in west, east, south, north order.
            string skernel = string.Format(@"<Layer>
                        <Name>{0}</Name>
                        <Title>{1}</Title>
                        <Abstract>{2}</Abstract>
                        <KeywordList>
                            <Keyword>WMS</Keyword>
                        </KeywordList>
                        <CRS>{3}</CRS>
                        <EX_GeographicBoundingBox>
                            <westBoundLongitude>{4}</westBoundLongitude>
                            <eastBoundLongitude>{5}</eastBoundLongitude>
                            <southBoundLatitude>{6}</southBoundLatitude>
                            <northBoundLatitude>{7}</northBoundLatitude>
                        </EX_GeographicBoundingBox>", nameText, nameText, nameText, crs_result, minwx, maxwx, minwy, maxwy);
            // BoundingBox carries the projected corners picked by the branch above, under the same
            // CRS label.
            skernel += "<BoundingBox CRS=\"" + crs_result + "\" minx=\"" + minMx + "\" miny=\"" + minMy + "\" maxx=\"" + maxMx + "\" maxy=\"" + maxMy + "\"/>";

            // Each service layer becomes a child Layer. Its keywords carry the id, parent id,
            // default visibility, comma-joined sub-layer ids and icon data, its CRS repeats
            // crs_result, and its own bounding boxes are left empty.
            for (int i = 0; i < mapServerInfo.layers.Count; i++)
            {
                skernel += @"<Layer queryable=""1"" opaque=""0"" cascaded=""0"">" +
                    string.Format(@"<Name>{0}</Name>
                        <Title>{1}</Title>
                        <Abstract>{2}</Abstract>
                        <KeywordList>
                            <Keyword>{3}</Keyword>
                            <Keyword>parentLayerId={4}</Keyword>
                            <Keyword>defaultVisibility={5}</Keyword>
                            <Keyword>subLayerIds={6}</Keyword>
                            <Keyword>base64IconData={7}</Keyword>
                            <Keyword>largeBase64IconData={8}</Keyword>
                        </KeywordList> 
                        <CRS>{9}</CRS>
                        <EX_GeographicBoundingBox>
                            <westBoundLongitude></westBoundLongitude>
                            <eastBoundLongitude></eastBoundLongitude>
                            <southBoundLatitude></southBoundLatitude>
                            <northBoundLatitude></northBoundLatitude>
                        </EX_GeographicBoundingBox>", mapServerInfo.layers[i].name, mapServerInfo.layers[i].name, mapServerInfo.layers[i].civFeatureType, mapServerInfo.layers[i].id, mapServerInfo.layers[i].parentLayerId, mapServerInfo.layers[i].defaultVisibility, string.Join(",", mapServerInfo.layers[i].subLayerIds), mapServerInfo.layers[i].base64IconData, mapServerInfo.layers[i].largeBase64IconData, crs_result)
                            + @"<BoundingBox CRS=""" + @""" minx=""" + @""" miny=""" + @""" maxx=""" + @""" maxy=""" + @"""/>" + @"<Style>
                            <Name>default</Name>
                            <Title>default</Title><LegendURL width="""" height=""""></LegendURL >
                            </Style> </Layer>";
            }
            // Closes the outer Layer opened by the first format string; the child layers must be
            // appended before this line.
            skernel += "</Layer>";
            return skernel;
        }
        #endregion GetCapabilities
        #region GetMap
        /// <summary>
        /// Picks an export by crs and passes width and height together as one "w,h" string. bbox is
        /// split into four corner strings first, so a null bbox, or one with fewer than four
        /// comma-separated parts, throws before any export. Only the Baidu branches use the
        /// corners.
        /// </summary>
        public Stream GetMap(string mapServerName, string GetMap, string version, string format, string layers, string styles, string bbox, string crs, string width, string height, string transparent, string bgcolor, string time, string elevation, string size, string layerDefs)
        {
            string minx = bbox.Split(',')[0];
            string miny = bbox.Split(',')[1];
            string maxx = bbox.Split(',')[2];
            string maxy = bbox.Split(',')[3];
            #region 解析
            // layerDefs arrives as base64 of UTF-8 text and is decoded before any export; input
            // that is not valid base64 makes Convert throw a FormatException.
            if (!string.IsNullOrWhiteSpace(layerDefs))
            {
                byte[] bytes = Convert.FromBase64String(layerDefs);
                layerDefs = Encoding.UTF8.GetString(bytes);
            }
            #endregion

            // Looked up on every call, though only the two mercator exports below receive it.
            var config = this.GetCoorTransConfig(mapServerName);
            if (crs == "EPSG:4326")
            {
                // For EPSG:4326 the bbox is passed unchanged, and this export also receives the
                // time value.
                return mapCLient.ExportWGS84(mapServerName, "image", bbox, width + "," + height, "96", "4526", "4526", "png24", layerDefs, layers, transparent, time, "", "", "", "", "", "");
            }
            else if (crs == "EPSG:3857")
            {
                return mapCLient.ExportWebMercator(config, mapServerName, "image", bbox, width + "," + height, "96", "4490", "4490", "png24", layerDefs, layers, transparent, "", "", "", "", "", "", "");
            }
            else if (crs == "EPSG:900913")
            {
                return mapCLient.ExportWGS84WebMercator(config, mapServerName, "image", bbox, width + "," + height, "96", "900913", "900913", "png24", layerDefs, layers, transparent, "", "", "", "", "", "", "");
            }
            else if (crs == "EPSG:900914")
            {
                // EPSG:900914 corners are read as BD-09 longitude and latitude and converted with
                // Bd2wgs, which takes latitude first. For each result, element 1 is written before
                // element 0, following the minx,miny,maxx,maxy order of the rebuilt bbox.
                double minLon = DBTool.ToDouble(minx);
                double minLat = DBTool.ToDouble(miny);
                double maxLon = DBTool.ToDouble(maxx);
                double maxLat = DBTool.ToDouble(maxy);
                double[] latlon1 = WGS84Convert.Bd2wgs(minLat, minLon);
                double[] latlon2 = WGS84Convert.Bd2wgs(maxLat, maxLon);

                bbox = latlon1[1] + "," + latlon1[0] + "," + latlon2[1] + "," + latlon2[0];

                return mapCLient.ExportWGS84(mapServerName, "image", bbox, width + "," + height, "96", "4526", "4526", "png24", layerDefs, layers, transparent, time, "", "", "", "", "", "");
            }
            else if (crs == "EPSG:900915")
            {
                // EPSG:900915 corners are Baidu mercator values. Mercator2BD09 turns them into
                // BD-09 degrees, their two elements go to Bd2wgs in swapped order, and the bbox is
                // then rebuilt in the same way as the branch above.
                double minLon = DBTool.ToDouble(minx);
                double minLat = DBTool.ToDouble(miny);
                double maxLon = DBTool.ToDouble(maxx);
                double maxLat = DBTool.ToDouble(maxy);
                double[] latlon1 = BaiduConver.Mercator2BD09(minLon, minLat);
                double[] latlon2 = BaiduConver.Mercator2BD09(maxLon, maxLat);

                double[] latlon3 = WGS84Convert.Bd2wgs(latlon1[1], latlon1[0]);
                double[] latlon4 = WGS84Convert.Bd2wgs(latlon2[1], latlon2[0]);

                bbox = latlon3[1] + "," + latlon3[0] + "," + latlon4[1] + "," + latlon4[0];

                return mapCLient.ExportWGS84(mapServerName, "image", bbox, width + "," + height, "96", "4526", "4526", "png24", layerDefs, layers, transparent, time, "", "", "", "", "", "");
            }
            else
            {
                // Any other crs, including null, goes to the generic Export with the bbox
                // unchanged.
                return mapCLient.Export(mapServerName, "image", bbox, width + "," + height, "96", "4490", "4490", "png24", layerDefs, layers, transparent, "", "", "", "", "", "", "", "");
            }
        }
        /// <summary>
        /// Routes like GetMap, but layerDefs is always empty and "1" is passed in one trailing
        /// argument slot. There are no Baidu branches, so EPSG:900914 and EPSG:900915 reach the
        /// generic Export untranslated. bbox is still split first, so it must have four
        /// comma-separated parts.
        /// </summary>
        public Stream GetMapNote(string mapServerName, string version, string format, string layers, string styles, string bbox, string crs, string width, string height, string transparent, string bgcolor, string time, string elevation, string size)
        {
            string minx = bbox.Split(',')[0];
            string miny = bbox.Split(',')[1];
            string maxx = bbox.Split(',')[2];
            string maxy = bbox.Split(',')[3];

            var config = this.GetCoorTransConfig(mapServerName);
            if (crs == "EPSG:4326")
            {
                return mapCLient.ExportWGS84(mapServerName, "image", bbox, width + "," + height, "96", "4526", "4526", "png24", "", layers, transparent, time, "", "", "", "", "1", "");
            }
            else if (crs == "EPSG:3857")
            {
                return mapCLient.ExportWebMercator(config, mapServerName, "image", bbox, width + "," + height, "96", "4490", "4490", "png24", "", layers, transparent, "", "", "", "", "", "1", "");
            }
            else if (crs == "EPSG:900913")
            {
                return mapCLient.ExportWGS84WebMercator(config, mapServerName, "image", bbox, width + "," + height, "96", "900913", "900913", "png24", "", layers, transparent, "", "", "", "", "", "1", "");
            }
            else
            {
                return mapCLient.Export(mapServerName, "image", bbox, width + "," + height, "96", "4490", "4490", "png24", "", layers, transparent, "", "", "", "", "", "1", "", "");
            }
        }
        #endregion GetMap
        #region wms
        /// <summary>
        /// Dispatches on request compared in lower case, so "GetMap" and "GETMAP" both match. A
        /// blank or unrecognized request returns a null stream. For getcapabilities, crs is passed
        /// so the overload that forwards it to WMSLayers is chosen.
        /// </summary>
        public Stream WMS(string mapServerName, string wms, string request, string version, string format, string layers, string styles, string bbox, string crs, string width, string height, string transparent, string bgcolor, string time, string elevation, string size,string layerDefs)
        {
            if (string.IsNullOrWhiteSpace(request))
            {
                return null;
            }
            if (request.ToLower() == "getmap")
            {
                return GetMap(mapServerName, request, version, format, layers, styles, bbox, crs, width, height, transparent, bgcolor, time, elevation, size, layerDefs);
            }
            else if (request.ToLower() == "getcapabilities")
            {
                return GetCapabilities(mapServerName, wms, request, version , format,crs);
            }
           else if (request.ToLower() == "getmapnote")
            {
                return GetMapNote(mapServerName, version, format, layers, styles, bbox, crs, width, height, transparent, bgcolor, time, elevation, size);
            }
            return null;
        }
        #endregion wms

        #region 配置文件处理

        /// <summary>
        /// 视图转地图投影变换参数
        /// </summary>
        public static Dictionary<string, CoorTransConfig> map_trans_dic = ReLoadDic();
        /// <summary>
        /// 视图转地图投影变换参数
        /// </summary>
        public static Dictionary<string, CoorTransConfig> coorTransConfigDic = new Dictionary<string, CoorTransConfig>();
        /// <summary>
        /// 投影变换参数
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, CoorTransConfig> ReLoadDic()
        {
            // Runs once, from map_trans_dic's static initializer, the first time REST is used. A
            // missing or unreadable config file throws there, which surfaces as a
            // TypeInitializationException.
            Dictionary<string, CoorTransConfig> dic = new Dictionary<string, CoorTransConfig>();
            string file = Lawer.AppHome.ConfigCenter + @"\" + Lawer.AppConfigXml.SolutionName + @"\Web4Config.xml";

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            var settings = new System.Xml.XmlReaderSettings();
            settings.IgnoreComments = true;//忽略文档里面的注释
            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(file, settings))
            {
                doc.Load(reader);
            }
            // Each website node maps its mapSelect text to the config named by transParams; a
            // later duplicate name overwrites an earlier one. A node missing either child throws,
            // is caught and skipped. A params file that is not found stores null under that name.
            var systemNodes = doc.SelectNodes("/configuration/website");
            foreach (System.Xml.XmlNode node in systemNodes)
            {
                try
                {
                    var selectMapName = node.SelectSingleNode("mapSelect");
                    string mapName = selectMapName.InnerText.Trim();
                    var selectValue = node.SelectSingleNode("transParams");
                    string transParamsName = selectValue.InnerText.Trim();
                    CoorTransConfig config = ReLoad(transParamsName);
                    dic[mapName] = config;
                }
                catch { }
            }
            return dic;
        }
        /// <summary>
        /// Resolves a service name to a transform config in two steps: it asks the database for the
        /// title of a map config that mentions the name, then looks that title up in map_trans_dic.
        /// It returns null when either step finds nothing.
        /// </summary>
        public CoorTransConfig GetCoorTransConfig(string mapServerName)
        {
            // Shared static cache used by concurrent service instances. The lock is released
            // during the database query, so two callers can both query and both store the same
            // value.
            lock (coorTransConfigDic)
            {
                if (coorTransConfigDic.ContainsKey(mapServerName))
                {
                    return coorTransConfigDic[mapServerName];
                }
            }
            // Parameterized LIKE matching the name anywhere in ConfigJSON; ExecuteScalar takes the
            // Title of the first matching row.
            string sql = "SELECT [Title] FROM [CIV_MAPCONFIGS]  where [ConfigJSON] like '%'+@mapServerName+'%' ";
            var sqlPara = new System.Data.SqlClient.SqlParameter[1];
            sqlPara[0] = new System.Data.SqlClient.SqlParameter("@mapServerName", mapServerName);
            string errString;
            var mapName = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, sqlPara, out errString));
            // Only hits are cached, so a name with no config queries the database again on every
            // request.
            if (map_trans_dic != null && map_trans_dic.ContainsKey(mapName))
            {
                var trans_info = map_trans_dic[mapName];
                lock (coorTransConfigDic)
                {
                    coorTransConfigDic[mapServerName] = trans_info;
                }
                return trans_info;
            }

            return null;
        }
        /// <summary>
        /// 从投影参数文件
        /// </summary>
        /// <param name="trans_params_name"></param>
        /// <returns></returns>
        public static CoorTransConfig ReLoad(string trans_params_name)
        {
            // Resolves trans_params\<name>.json under the solution's config folder and returns
            // null when the file is not found or loading throws.
            try
            {
                string file = Lawer.AppHome.ConfigCenter + @"\" + Lawer.AppConfigXml.SolutionName + @"\trans_params\" + trans_params_name + @".json";
                if (File.Exists(file))
                {
                    return CoorTrans.ReLoad(file, 3);
                }
            }
            catch { }
            return null;
        }
        #endregion
    }
}
