/*
 * Provides a client for network analyses on a GIS server: profile and vertical-section drawings,
 * connectivity between two features, connectivity and end-node queries inside a region, patrol
 * statistics and health-table upkeep. Most operations come in pairs. A high-level method fills a
 * request object from a MapServiceInfo and plain arguments, then hands it to a low-level overload
 * that stamps the operation name and client IP, sends it over a socket and returns the raw reply
 * bytes. The high-level method then splits the reply on '#', '|', ':' and ',' separators, parses
 * XML fragments into FeatureSet lists using layer metadata from the same MapServiceInfo, writes
 * any trailing image to disk, or decodes the reply as text. The server address, port and client IP
 * live in inherited fields that a constructor must set before any call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Serialization.Configuration;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.DataTypes;
using System.Data;
using System.Drawing;
using System.Text.RegularExpressions;
using CityServer.Lawer.GISServerK9.supportClasses.ProfileMap;
using ProfileMap = CityServer.Lawer.GISServerK9.supportClasses.ProfileMap;


namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// Adds no fields of its own; every request goes to the inherited m_ip and m_port and carries
    /// m_clientIP, so each call is built entirely from its arguments.
    /// </summary>
    public class ProfileMapClient : BaseClient
    {
        public ProfileMapClient(String serverIP, int port)
            : base(serverIP, port)
        {
        }

        public ProfileMapClient(String serverIP, int port, string clientIP)
            : base(serverIP, port, clientIP)
        {
        }
        /// <summary>
        /// Reads the server address and port from the map service description rather than from
        /// arguments, and sends the given client IP with every request this instance makes.
        /// </summary>
        public ProfileMapClient(MapServiceInfo server, string clientIP)
            : base()
        {
            m_ip = server.GetGISServerIP();
            // A null IP is rejected at once, so later Send calls never get a missing host; the
            // port is not checked.
            if (m_ip == null)
            {
                // The single argument is the exception's message, so ParamName on this
                // ArgumentException is null.
                throw new System.ArgumentException("serverName");
            }

            m_port = server.GetGISServerPort();
            m_clientIP = clientIP;
        }

        /// <summary>
        /// Works like the constructor above, except the client IP comes from Utils.GetClientIP() at
        /// construction time.
        /// </summary>
        public ProfileMapClient(MapServiceInfo server)
            : base()
        {
            m_ip = server.GetGISServerIP();
            if (m_ip == null)
            {
                throw new System.ArgumentException("serverName");
            }

            m_port = server.GetGISServerPort();
            m_clientIP = Utils.GetClientIP();
        }

        /// <summary>
        /// Runs a profile analysis between two map points, saves the returned drawing to imgPath
        /// and returns one FeatureSet per layer found in the reply. The reply is expected as XML
        /// block, '#', XML block, '#', image bytes. For example, the bytes "A#B#IMG" give the XML
        /// text "A B" and an image made of the three bytes "IMG".
        /// </summary>
        public List<FeatureSet> ProfileMapAnly(MapServiceInfo server, MapPoint pntDot0, MapPoint pntDot1, string imgPath)
        {
            // Filled as layers are discovered in the reply; it stays empty when no row has a
            // LayerID.
            List<FeatureSet> datasetList = new List<FeatureSet>();
            // The overload builds and sends the request and returns the reply bytes unchanged.
            Byte[] dataBytes = ProfileMapAnly(server, pntDot0, pntDot1);
            // The first '#' separates the two XML blocks. Overwriting it with a space joins them
            // into one XML text, so the next '#' marks where all XML ends. A reply with no '#' is
            // rejected; a '#' at index 0 is left in place.
            int pos = Array.IndexOf<Byte>(dataBytes, Convert.ToByte('#'));
            if (pos > 0)
                dataBytes[pos] = Encoding.Default.GetBytes(" ")[0];
            else if (pos == -1)
                throw new System.Exception("GIS服务器返回的结构不是预期格式，预期格式应该是 线属性列表#点属性列表#断面图数据流");

            // The search resumes one byte past the first separator so that it finds the second
            // one.
            pos++;
            pos = Array.IndexOf<Byte>(dataBytes, Convert.ToByte('#'), pos);
            if (pos > 0)
            {
                // Only bytes before the second '#' are XML. They are decoded with
                // Encoding.Default, so non-ASCII values survive only when the server writes text
                // in the process's default encoding.
                string sXML = System.Text.Encoding.Default.GetString(dataBytes, 0, pos);
                sXML = ReplaceHexadecimalSymbols(sXML);
                XmlDocument xmlDoc = new XmlDocument();
                // The text holds several top-level xmlRltStr elements, which LoadXml would refuse
                // on their own; the wrapping element makes it one document and gives the XPath
                // queries below a fixed /root prefix.
                xmlDoc.LoadXml("<root>" + sXML + "</root>");

                // First pass: every result row carries a LayerID child, and this loop collects the
                // distinct layers in the order they first appear.
                XmlNodeList layerIdNodes = xmlDoc.SelectNodes("/root/xmlRltStr/LayerID");
                foreach (XmlNode layerIdNode in layerIdNodes)
                {
                    // Int32.Parse throws on a non-numeric LayerID, which aborts the whole call
                    // before any image is written.
                    int layerId = Int32.Parse(layerIdNode.InnerText);
                    // Rows of one layer repeat its id. Only the first occurrence creates a
                    // FeatureSet, so GetLayerDetails runs once per layer.
                    if (datasetList.Exists(fs => (fs.layerId == layerId)))
                        continue;
                    // Fields, aliases, relationships and geometry type come from the client-side
                    // layer description, not from the reply, so rows are read against that schema.
                    LayerDetails layerDetail = server.GetLayerDetails(layerId);
                    FeatureSet set = new FeatureSet();
                    set.layerId = layerId;
                    set.layerName = layerDetail.name;
                    set.fields = layerDetail.fields;
                    set.fieldAliases = layerDetail.GetFieldAliases();
                    // Every set uses OID as its display field, the same attribute
                    // ConnectionJudge3D reads to find its start feature.
                    set.displayFieldName = "OID";
                    set.relationships = layerDetail.relationships;
                    set.geometryType = layerDetail.geometryType;
                    datasetList.Add(set);
                }

                // Second pass: all rows of one layer are selected together and converted to
                // features, using the fields and geometry type stored on the set during the first
                // pass.
                foreach (FeatureSet set in datasetList)
                {
                    // The layer id is an int formatted by ToString, so the quoted XPath literal
                    // cannot be broken by its value.
                    XmlNodeList datasetNode = xmlDoc.SelectNodes("/root/xmlRltStr[LayerID='" + set.layerId.ToString() + "']");
                    DataTable table = GISServerK9ClientUtils.XmlNodeList2DataTable(datasetNode);
                    set.features = GISServerK9ClientUtils.DataTable2Features(table, set.fields, set.geometryType);
                }
            }
            else if (pos == -1)
                throw new System.Exception("GIS服务器返回的结构不是预期格式，预期格式应该是 线属性列表#点属性列表#断面图数据流");
            // The image begins right after the second '#'. If that separator is the last byte,
            // there is no image and the reply is rejected.
            pos++;
            if (pos < dataBytes.Length)
            {
                // Copying into a fresh array gives Image.FromStream a stream that holds only the
                // picture bytes.
                Byte[] imgBytes = new Byte[dataBytes.Length - pos];
                Array.Copy(dataBytes, pos, imgBytes, 0, imgBytes.Length);

                Stream s = new MemoryStream(imgBytes);
                s.Flush();
                // Image.FromStream throws ArgumentException when the bytes are not a recognised
                // image, and then nothing is written to imgPath.
                Image photo = Image.FromStream(s);
                photo.Save(imgPath);
            }
            else
                throw new System.Exception("GIS服务器返回的结构不是预期格式，预期格式应该是 线属性列表#点属性列表#断面图数据流");

            // The returned sets already hold their features; the drawing exists only as the file
            // at imgPath.
            return datasetList;
        }

        /// <summary>
        /// Builds a profile request between the two points on the server's named map, with
        /// breaksurfaceType fixed at 1, and returns the raw reply for the parsing overload.
        /// </summary>
        public Byte[] ProfileMapAnly(MapServiceInfo server, MapPoint pntDot0, MapPoint pntDot1)
        {
            ProfileMap.PwBreakSurfaceOpr progProfileMap = new ProfileMap.PwBreakSurfaceOpr();
            progProfileMap.mapName = server.mapName;
            progProfileMap.breaksurfaceType = 1;
            // The MapPoints are converted to the request's D_Dot type for serialisation.
            progProfileMap.pntDot0 = D_Dot.fromMapPoint(pntDot0);
            progProfileMap.pntDot1 = D_Dot.fromMapPoint(pntDot1);
            return ProfileMapAnly(progProfileMap);
        }

        /// <summary>
        /// Lowest layer of the profile call. It overwrites whatever opName and IP the caller set,
        /// then sends the request through SocketOper2 and returns the reply bytes as received.
        /// </summary>
        public Byte[] ProfileMapAnly(ProfileMap.PwBreakSurfaceOpr pwBreakSurfaceOpr)
        {
            pwBreakSurfaceOpr.opName = "GVP_ProfileMap.ProfileMapAnly";
            pwBreakSurfaceOpr.IP = m_clientIP;
            return SocketOper2.Send(pwBreakSurfaceOpr, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// Runs a vertical-section analysis for the layers described in strLayerInfos, which is
        /// sent as given without parsing here. The reply layout, XML handling and image saving
        /// match the profile method above.
        /// </summary>
        public List<FeatureSet> VertSurfaceAnly(MapServiceInfo server, string strLayerInfos, string imgPath)
        {
            List<FeatureSet> datasetList = new List<FeatureSet>();
            ProfileMap.PwVertSurfaceOpr pwVertSurfaceOpr = new ProfileMap.PwVertSurfaceOpr();
            pwVertSurfaceOpr.mapName = server.mapName;
            pwVertSurfaceOpr.strLayerInfos = strLayerInfos;
            Byte[] dataBytes = VertSurfaceAnly(pwVertSurfaceOpr);
            // Same separator rules as the profile method: the first '#' is blanked, the second '#'
            // ends the XML, and the rest is the image.
            int pos = Array.IndexOf<Byte>(dataBytes, Convert.ToByte('#'));
            if (pos > 0)
                dataBytes[pos] = Encoding.Default.GetBytes(" ")[0];
            else if (pos == -1)
                throw new System.Exception("GIS服务器返回的结构不是预期格式，预期格式应该是 线属性列表#点属性列表#断面图数据流");

            pos++;
            pos = Array.IndexOf<Byte>(dataBytes, Convert.ToByte('#'), pos);
            if (pos > 0)
            {
                string sXML = System.Text.Encoding.Default.GetString(dataBytes, 0, pos);
                sXML = ReplaceHexadecimalSymbols(sXML);
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml("<root>" + sXML + "</root>");

                XmlNodeList layerIdNodes = xmlDoc.SelectNodes("/root/xmlRltStr/LayerID");
                foreach (XmlNode layerIdNode in layerIdNodes)
                {
                    int layerId = Int32.Parse(layerIdNode.InnerText);
                    if (datasetList.Exists(fs => (fs.layerId == layerId)))
                        continue;
                    LayerDetails layerDetail = server.GetLayerDetails(layerId);
                    FeatureSet set = new FeatureSet();
                    set.layerId = layerId;
                    set.layerName = layerDetail.name;
                    set.fields = layerDetail.fields;
                    set.fieldAliases = layerDetail.GetFieldAliases();
                    set.displayFieldName = "OID";
                    set.relationships = layerDetail.relationships;
                    set.geometryType = layerDetail.geometryType;
                    datasetList.Add(set);
                }

                foreach (FeatureSet set in datasetList)
                {
                    XmlNodeList datasetNode = xmlDoc.SelectNodes("/root/xmlRltStr[LayerID='" + set.layerId.ToString() + "']");
                    DataTable table = GISServerK9ClientUtils.XmlNodeList2DataTable(datasetNode);
                    set.features = GISServerK9ClientUtils.DataTable2Features(table, set.fields, set.geometryType);
                }
            }
            else if (pos == -1)
                throw new System.Exception("GIS服务器返回的结构不是预期格式，预期格式应该是 线属性列表#点属性列表#断面图数据流");

            pos++;
            if (pos < dataBytes.Length)
            {
                Byte[] imgBytes = new Byte[dataBytes.Length - pos];
                Array.Copy(dataBytes, pos, imgBytes, 0, imgBytes.Length);

                // The using blocks release the stream and the GDI+ image once the file is saved.
                using (Stream s = new MemoryStream(imgBytes))
                {
                    s.Flush();
                    using (Image photo = Image.FromStream(s))
                    {
                        photo.Save(imgPath);
                    }
                }
            }
            else
                throw new System.Exception("GIS服务器返回的结构不是预期格式，预期格式应该是 线属性列表#点属性列表#断面图数据流");

            return datasetList;
        }
        /// <summary>
        /// Overwrites the caller's opName and IP, then sends the vertical-section request and
        /// returns the reply bytes untouched.
        /// </summary>
        public Byte[] VertSurfaceAnly(ProfileMap.PwVertSurfaceOpr pwVertSurfaceOpr)
        {
            pwVertSurfaceOpr.opName = "GVP_ProfileMap.VertSurfaceAnly";
            pwVertSurfaceOpr.IP = m_clientIP;
            return SocketOper2.Send(pwVertSurfaceOpr, m_ip, m_port, 1, 1800000, 1800000);
        }
        /// <summary>
        /// Sends the same request shape as VertSurfaceAnly under a different operation name and
        /// parses the reply the same way.
        /// </summary>
        public List<FeatureSet> DrainVertSurfaceAnly(MapServiceInfo server, string strLayerInfos, string imgPath)
        {
            List<FeatureSet> datasetList = new List<FeatureSet>();
            ProfileMap.PwVertSurfaceOpr pwVertSurfaceOpr = new ProfileMap.PwVertSurfaceOpr();
            pwVertSurfaceOpr.mapName = server.mapName;
            pwVertSurfaceOpr.strLayerInfos = strLayerInfos;
            Byte[] dataBytes = DrainVertSurfaceAnly(pwVertSurfaceOpr);
            int pos = Array.IndexOf<Byte>(dataBytes, Convert.ToByte('#'));
            if (pos > 0)
                dataBytes[pos] = Encoding.Default.GetBytes(" ")[0];
            else if (pos == -1)
                throw new System.Exception("GIS服务器返回的结构不是预期格式，预期格式应该是 线属性列表#点属性列表#断面图数据流");

            pos++;
            pos = Array.IndexOf<Byte>(dataBytes, Convert.ToByte('#'), pos);
            if (pos > 0)
            {
                // The decoded text goes to LoadXml directly here, without the
                // ReplaceHexadecimalSymbols call that the two methods above make first.
                string sXML = System.Text.Encoding.Default.GetString(dataBytes, 0, pos);
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml("<root>" + sXML + "</root>");

                XmlNodeList layerIdNodes = xmlDoc.SelectNodes("/root/xmlRltStr/LayerID");
                foreach (XmlNode layerIdNode in layerIdNodes)
                {
                    int layerId = Int32.Parse(layerIdNode.InnerText);
                    if (datasetList.Exists(fs => (fs.layerId == layerId)))
                        continue;
                    LayerDetails layerDetail = server.GetLayerDetails(layerId);
                    FeatureSet set = new FeatureSet();
                    set.layerId = layerId;
                    set.layerName = layerDetail.name;
                    set.fields = layerDetail.fields;
                    set.fieldAliases = layerDetail.GetFieldAliases();
                    set.displayFieldName = "OID";
                    set.relationships = layerDetail.relationships;
                    set.geometryType = layerDetail.geometryType;
                    datasetList.Add(set);
                }

                foreach (FeatureSet set in datasetList)
                {
                    XmlNodeList datasetNode = xmlDoc.SelectNodes("/root/xmlRltStr[LayerID='" + set.layerId.ToString() + "']");
                    DataTable table = GISServerK9ClientUtils.XmlNodeList2DataTable(datasetNode);
                    set.features = GISServerK9ClientUtils.DataTable2Features(table, set.fields, set.geometryType);
                }
            }
            else if (pos == -1)
                throw new System.Exception("GIS服务器返回的结构不是预期格式，预期格式应该是 线属性列表#点属性列表#断面图数据流");

            pos++;
            if (pos < dataBytes.Length)
            {
                Byte[] imgBytes = new Byte[dataBytes.Length - pos];
                Array.Copy(dataBytes, pos, imgBytes, 0, imgBytes.Length);

                using (Stream s = new MemoryStream(imgBytes))
                {
                    s.Flush();
                    using (Image photo = Image.FromStream(s))
                    {
                        photo.Save(imgPath);
                    }
                }
            }
            else
                throw new System.Exception("GIS服务器返回的结构不是预期格式，预期格式应该是 线属性列表#点属性列表#断面图数据流");

            return datasetList;
        }
        /// <summary>
        /// Overwrites opName and IP, then sends the request and returns the raw reply for
        /// DrainVertSurfaceAnly to split.
        /// </summary>
        public Byte[] DrainVertSurfaceAnly(ProfileMap.PwVertSurfaceOpr pwVertSurfaceOpr)
        {
            pwVertSurfaceOpr.opName = "GVP_ProfileMap.DrainVertSurfaceAnly";
            pwVertSurfaceOpr.IP = m_clientIP;
            return SocketOper2.Send(pwVertSurfaceOpr, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// Checks connectivity with a request serialised here and sent through SocketOper. The
        /// reply is a PwReturn status in XML, then '#', then the text result. Every failure yields
        /// null instead of an exception: a null request, a reply under 10 bytes, a status that does
        /// not deserialise, a flag other than 1, or fewer than 3 payload bytes.
        /// </summary>
        public string ConnectionJudge(ProfileMap.PwConnectionJudgeOpr pwConnectionJudgeOpr)
        {
            if (pwConnectionJudgeOpr == null)
                return null;
            pwConnectionJudgeOpr.opName = "GVP_ProfileMap.ConnectionJudge";
            pwConnectionJudgeOpr.IP = m_clientIP;
            // Serialising to XML text here is required because SocketOper.Send takes a string,
            // while the SocketOper2 calls elsewhere take the request object.
            string opXml = XmlSerialization.SerializerXml(pwConnectionJudgeOpr);
            SocketOper oper = new SocketOper();
            Byte[] backBytes = oper.Send(opXml, m_ip, m_port, 1800000, 1800000);
            if (backBytes == null || backBytes.Length<10)
                return null;
            int start = 0;
            int length = backBytes.Length;
            // A single trailing zero byte is left out of the payload length.
            if (backBytes[length - 1] == 0)
                length--;
            // Scans for the first '#'. If there is none, start ends equal to length, the whole
            // reply is treated as status XML, and the payload length below becomes -1, which
            // returns null.
            while (start < length)
            {
                if (backBytes[start] == Convert.ToByte('#'))
                {
                    break;
                }
                start++;
            }
            byte[] retBytes = new byte[start];
            Array.Copy(backBytes, 0, retBytes, 0, start);
            object retObj = XmlSerialization.DeserializerXml(retBytes, typeof(PwReturn));
            if (retObj == null)
                return null;

            if ((retObj as PwReturn).flag != 1)
            {
                return null;
            }
            // Worked example: a 20-byte reply ending in 0 gives length 19. A '#' at index 12 makes
            // a 12-byte status; start then becomes 13 and length 6, so the result is bytes 13 to
            // 18.
            start++;
            length -= start;
            if (length < 3)
                return null;

            // Decoded with Encoding.Default, like the other text replies in this class.
            return System.Text.Encoding.Default.GetString(backBytes, start, length);
        }

        /// <summary>
        /// Asks for the path between a begin feature (layerId0, objectId0) and an end feature
        /// (layerId1, objectId1) and returns the features on that path grouped per layer. The whole
        /// reply is XML, with no '#' split and no image.
        /// </summary>
        public List<FeatureSet> ConnectionJudgeNew(MapServiceInfo server,int layerId0, int objectId0, int layerId1, int objectId1)
        {
            List<FeatureSet> datasetList = new List<FeatureSet>();
            ProfileMap.PwConnectionJudgeNewOpr pwConnectionJudgeNewOpr = new ProfileMap.PwConnectionJudgeNewOpr();
            pwConnectionJudgeNewOpr.nBeginLayerID = layerId0;
            pwConnectionJudgeNewOpr.nBeginOID = objectId0;
            pwConnectionJudgeNewOpr.nEndLayerID = layerId1;
            pwConnectionJudgeNewOpr.nEndOID = objectId1;
            pwConnectionJudgeNewOpr.mapName = server.mapName;

            Byte[] dataBytes = ConnectionJudgeNew(pwConnectionJudgeNewOpr);
            // The entire reply is decoded and then wrapped in a root element for the same reason
            // as in the section methods.
            string sXML = System.Text.Encoding.Default.GetString(dataBytes, 0, dataBytes.Length);
            sXML = ReplaceHexadecimalSymbols(sXML);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<root>" + sXML + "</root>");

            XmlNodeList layerIdNodes = xmlDoc.SelectNodes("/root/xmlRltStr/LayerID");
            foreach (XmlNode layerIdNode in layerIdNodes)
            {
                int layerId = Int32.Parse(layerIdNode.InnerText);
                // Rows with a negative LayerID get no FeatureSet, so the second pass never selects
                // them and they are left out of the result.
                if (layerId < 0)
                {
                }
                else
                {
                    if (datasetList.Exists(fs => (fs.layerId == layerId)))
                        continue;
                    LayerDetails layerDetail = server.GetLayerDetails(layerId);
                    FeatureSet set = new FeatureSet();
                    set.layerId = layerId;
                    set.layerName = layerDetail.name;
                    set.fields = layerDetail.fields;
                    set.fieldAliases = layerDetail.GetFieldAliases();
                    set.displayFieldName = "OID";
                    set.relationships = layerDetail.relationships;
                    set.geometryType = layerDetail.geometryType;
                    datasetList.Add(set);
                }
            }
            // Fills each set with all rows carrying its layer id, in the same way as the section
            // methods.
            foreach (FeatureSet set in datasetList)
            {
                XmlNodeList datasetNode = xmlDoc.SelectNodes("/root/xmlRltStr[LayerID='" + set.layerId.ToString() + "']");
                DataTable table = GISServerK9ClientUtils.XmlNodeList2DataTable(datasetNode);
                set.features = GISServerK9ClientUtils.DataTable2Features(table, set.fields, set.geometryType);
            }
            return datasetList;
        }

        /// <summary>
        /// Sends the same request as ConnectionJudgeNew, then orders the returned polylines into
        /// one continuous chain that starts at the begin feature. On failure the result carries a
        /// code and a message; on success it carries the feature sets and the chain of vertex lists
        /// in travel order. No code is assigned on success.
        /// </summary>
        public ConnectionJudge3DPath ConnectionJudge3D(MapServiceInfo server, int layerId0, int objectId0, int layerId1, int objectId1)
        {
            // Returned on failure too, with code and strErr set and path left unset.
            ConnectionJudge3DPath path = new ConnectionJudge3DPath();
            List<FeatureSet> datasetList = new List<FeatureSet>();
            ProfileMap.PwConnectionJudgeNewOpr pwConnectionJudgeNewOpr = new ProfileMap.PwConnectionJudgeNewOpr();
            pwConnectionJudgeNewOpr.nBeginLayerID = layerId0;
            pwConnectionJudgeNewOpr.nBeginOID = objectId0;
            pwConnectionJudgeNewOpr.nEndLayerID = layerId1;
            pwConnectionJudgeNewOpr.nEndOID = objectId1;
            pwConnectionJudgeNewOpr.mapName = server.mapName;

            Byte[] dataBytes = ConnectionJudgeNew(pwConnectionJudgeNewOpr);
            string sXML = System.Text.Encoding.Default.GetString(dataBytes, 0, dataBytes.Length);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<root>" + sXML + "</root>");

            XmlNodeList layerIdNodes = xmlDoc.SelectNodes("/root/xmlRltStr/LayerID");

            foreach (XmlNode layerIdNode in layerIdNodes)
            {
                int layerId = Int32.Parse(layerIdNode.InnerText);

                if (datasetList.Exists(fs => (fs.layerId == layerId)))
                    continue;
                LayerDetails layerDetail = server.GetLayerDetails(layerId);
                FeatureSet set = new FeatureSet();
                set.layerId = layerId;
                set.layerName = layerDetail.name;
                set.fields = layerDetail.fields;
                set.fieldAliases = layerDetail.GetFieldAliases();
                set.displayFieldName = "OID";
                set.relationships = layerDetail.relationships;
                set.geometryType = layerDetail.geometryType;
                datasetList.Add(set);
            }
            foreach (FeatureSet set in datasetList)
            {
                XmlNodeList datasetNode = xmlDoc.SelectNodes("/root/xmlRltStr[LayerID='" + set.layerId.ToString() + "']");
                DataTable table = GISServerK9ClientUtils.XmlNodeList2DataTable(datasetNode);
                set.features = GISServerK9ClientUtils.DataTable2Features(table, set.fields, set.geometryType);
            }
            // Vertex list of the begin feature. It stays an empty list if no feature in layerId0
            // has an OID equal to objectId0.
            List<List<double>> startLine = new List<List<double>>();

            List<List<List<double>>> lines = new List<List<List<double>>>();
            // lines keeps every polyline and linesBak is the working list for the first ordering
            // pass. Both hold the same vertex-list objects, so removing an entry from one leaves
            // the other complete.
            List<List<List<double>>> linesBak = new List<List<List<double>>>();
            datasetList.ForEach(fs =>
            {
                // Only polyline layers take part in the ordering; features of other geometry types
                // are still returned through featureSets.
                if (fs.geometryType!="civGeometryPolyline")
                    return;
                if (fs.layerId == layerId0)
                {
                    fs.features.ForEach(fsItem =>
                        {
                            if (!fsItem.attributes.ContainsKey("OID"))
                                return;
                            Object objVal;
                            if (fsItem.attributes.TryGetValue("OID", out objVal))
                            {
                                // OIDs are compared as Int64, so a boxed int, a boxed long or a
                                // numeric string attribute can all match objectId0.
                                if (Convert.ToInt64(objVal) == objectId0)
                                {
                                    var polyline = fsItem.geometry as Polyline;
                                    // Only the first path of a multipart polyline is used, here
                                    // and for every other line below.
                                    startLine = polyline.paths[0];
                                    for (int i = 0; i < startLine.Count; i++)
                                    {
                                        // Appends 10 as a third value to each vertex of the start
                                        // line. These vertex lists are shared with the feature's
                                        // geometry and with lines, so the feature returned in
                                        // featureSets carries the extra value too.
                                        startLine[i].Add(10);
                                    }
                                }
                            }
                        });
                }
                // Every feature of each polyline layer is added, the start feature included, so
                // totalLines also counts the start line.
                fs.features.ForEach(fsItem =>
                {
                    var polyline = fsItem.geometry as Polyline;
                    lines.Add(polyline.paths[0]);
                    linesBak.Add(polyline.paths[0]);
                });
            });

            // With no polyline at all, the two features are reported as not connected under code
            // 0001.
            int totalLines = lines.Count;
            if (totalLines < 1)
            {
                path.code = "0001";
                path.strErr = "两点不连通!";
                return path;
            }

            // Assigned before the ordering, so a 0010 failure still returns the features.
            path.featureSets = datasetList;
            // The chain always begins with the start line; TrakLineSequence appends the other
            // lines.
            List<List<List<double>>> newPath = new List<List<List<double>>>();
            newPath.Add(startLine);
            // Remove matches by reference, so exactly the start feature's vertex list is taken
            // out.
            linesBak.Remove(startLine);
            TrakLineSequence(startLine, linesBak, newPath,true);
            // A complete chain has one entry per line. If the forward attempt stops early, the
            // start line is reversed and the walk retried from its other end against the full list
            // minus the start. Example with two-point lines, start A-B and one other line D-A:
            // going forward from B matches nothing, giving 1 of 2. Reversed to B-A, the walk from
            // A matches D-A by its end and appends it flipped as A-D, giving 2 of 2.
            if (newPath.Count != totalLines)
            {
                lines.Remove(startLine);
                // Reverse flips the shared vertex list itself, so the start feature's geometry is
                // reversed as well.
                startLine.Reverse();
                newPath.Clear();
                newPath.Add(startLine);
                TrakLineSequence(startLine, lines, newPath, false);
            }
            // A chain that is still short means some line could not be joined; code 0010 asks the
            // user to check the pipe topology.
            if (newPath.Count != totalLines)
            {
                path.code = "0010";
                path.strErr = "无法构造正确顺序点序,请检查该管段之间拓扑链接是否正确。";
                return path;
            }

            // Each appended line's first vertex lies within 0.00015 of the previous line's second
            // vertex in both x and y.
            path.path = newPath;
            return path;
        }

        /// <summary>
        /// Extends path greedily from startLine. It takes the first remaining line whose first
        /// vertex lies within 0.00015 in x and y of startLine's second vertex, or whose second
        /// vertex does, and in that case flips it. The matched line is removed from lines and the
        /// search recurses from it. Recursion depth therefore grows with the chain length, and the
        /// walk stops at the first vertex with no match.
        /// </summary>
        public void TrakLineSequence(List<List<double>> startLine, List<List<List<double>>> lines, List<List<List<double>>> path,bool bReverse=false)
        {
            if (lines.Count < 1)
                return;

            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                // The second half of the test rejects a candidate whose other end coincides with
                // startLine's first vertex, so the current segment traced backwards is never taken
                // as the next step.
                if (Math.Abs(startLine[1][0] - line[0][0]) < 0.00015 && Math.Abs(startLine[1][1] - line[0][1]) < 0.00015
                    &&(Math.Abs(startLine[0][0] - line[1][0]) >0.00015 || Math.Abs(startLine[0][1] - line[1][1]) >0.00015))
                {
                    path.Add(line);
                    // The method returns straight after this removal, so the loop never continues
                    // over the shortened list.
                    lines.Remove(line);
                    TrakLineSequence(line, lines, path);
                    return;
                }
                // End-to-end match: the candidate runs the opposite way. A new reversed list is
                // built for the path, so the feature's own vertex order stays as it was.
                if (Math.Abs(startLine[1][0] - line[1][0]) < 0.00015 && Math.Abs(startLine[1][1] - line[1][1]) < 0.00015
                    && (Math.Abs(startLine[0][0] - line[0][0]) > 0.00015 || Math.Abs(startLine[0][1] - line[0][1]) > 0.00015))
                {
                    var direReverse = new List<List<double>>();
                    for (int j = line.Count - 1; j > -1; j--)
                    {
                        direReverse.Add(line[j]);
                    }
                    path.Add(direReverse);
                    lines.Remove(line);
                    TrakLineSequence(direReverse, lines, path);
                    return;
                }
            }
        }

        /// <summary>
        /// Overwrites opName and IP, sends the begin/end request and returns the raw XML reply used
        /// by both ConnectionJudgeNew and ConnectionJudge3D.
        /// </summary>
        public Byte[] ConnectionJudgeNew(ProfileMap.PwConnectionJudgeNewOpr pwConnectionJudgeNewOpr)
        {
            pwConnectionJudgeNewOpr.opName = "GVP_ProfileMap.ConnectionJudgeNew";
            pwConnectionJudgeNewOpr.IP = m_clientIP;
            return SocketOper2.Send(pwConnectionJudgeNewOpr, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// Profile call through SocketOper that returns only the bytes after the PwReturn status
        /// and its '#'. Framing and short-reply handling match ConnectionJudge, except that a
        /// status flag other than 1 throws, using the server's errmsg with "(GIS服务器)" appended,
        /// instead of returning null.
        /// </summary>
        public byte[] ProfileMapAnly2(ProfileMap.PwBreakSurfaceOpr pwBreakSurfaceOpr)
        {
            if (pwBreakSurfaceOpr == null)
                return null;
            pwBreakSurfaceOpr.opName = "GVP_ProfileMap.ProfileMapAnly";
            pwBreakSurfaceOpr.IP = m_clientIP;
            string opXml = XmlSerialization.SerializerXml(pwBreakSurfaceOpr);
            SocketOper oper = new SocketOper();
            Byte[] backBytes = oper.Send(opXml, m_ip, m_port, 1800000, 1800000);
            if (backBytes == null || backBytes.Length < 10)
                return null;
            int start = 0;
            int length = backBytes.Length;
            if (backBytes[length - 1] == 0)
                length--;
            while (start < length)
            {
                if (backBytes[start] == Convert.ToByte('#'))
                {
                    break;
                }
                start++;
            }
            byte[] retBytes = new byte[start];
            Array.Copy(backBytes, 0, retBytes, 0, start);
            object retObj = XmlSerialization.DeserializerXml(retBytes, typeof(PwReturn));
            if (retObj == null)
                return null;
            if ((retObj as PwReturn).flag != 1)
            {
                throw new System.Exception((retObj as PwReturn).errmsg + "(GIS服务器)");
            }
            start++;
            length -= start;
            if (length < 3)
                return null;

            // The payload is copied into a new array, so the caller gets only the part after the
            // '#', without the trailing zero byte.
            byte[] identifyBytes = new byte[length];
            Array.Copy(backBytes, start, identifyBytes, 0, length);
            return identifyBytes;
        }

        /// <summary>
        /// Runs a connectivity analysis inside a region from one start feature and sorts the reply
        /// into connected, unconnected and end-node id lists per layer. The region must be an
        /// Extent or a Polygon; nEndNod is always sent as 1.
        /// </summary>
        public SelRegConnectionAnlyResult SelRegConnectionAnly(MapServiceInfo server, int layerId, int objectId, Geometry geometry, bool bUseValveState)
        {
            SelRegConnectionAnlyResult selRegConnectionAnlyResult = new SelRegConnectionAnlyResult();
            // The request's geometry type comes only from this helper; no fixed value overrides it
            // here.
            int nGeomType = GISServerK9ClientUtils.GetQueryTypeFromGeometry(geometry);

            ProfileMap.PwSelRegConnectionAnlyOpr pwSelRegConnectionAnlyOpr = new ProfileMap.PwSelRegConnectionAnlyOpr();
            pwSelRegConnectionAnlyOpr.nLayerID = layerId;
            pwSelRegConnectionAnlyOpr.nPointID = objectId;
            pwSelRegConnectionAnlyOpr.nEndNod = 1;
            pwSelRegConnectionAnlyOpr.nGeomType = nGeomType;
            pwSelRegConnectionAnlyOpr.mapName = server.mapName;
            // The request field is an int, so the flag is sent as 1 or 0.
            pwSelRegConnectionAnlyOpr.bUseValveState = bUseValveState?1:0;
            if (geometry is Extent)
            {
                pwSelRegConnectionAnlyOpr.rect = D_Rect.fromExtent(geometry as Extent);
            }
            else if (geometry is CityServer.DataTypes.Polygon)
            {
                pwSelRegConnectionAnlyOpr.pPolyXY = new List<D_Dot>();
                CityServer.DataTypes.Polygon polygon = geometry as CityServer.DataTypes.Polygon;
                // Only the outer ring, rings[0], is sent; any further rings are ignored.
                foreach (List<double> dot in polygon.rings[0])
                {
                    pwSelRegConnectionAnlyOpr.pPolyXY.Add(new D_Dot { x = dot[0], y = dot[1] });
                }
                // nPolyLen is taken from the built list, so it always equals the number of points
                // sent.
                pwSelRegConnectionAnlyOpr.nPolyLen = pwSelRegConnectionAnlyOpr.pPolyXY.Count;
            }
            else
            {
                // Any other geometry, null included, is refused with a "region type not supported
                // yet" message before anything is sent.
                throw new System.Exception("该功能暂时不支持这类区域的查询分析");
            }

            Byte[] dataBytes = SelRegConnectionAnly(pwSelRegConnectionAnlyOpr);
            string retStr = System.Text.Encoding.Default.GetString(dataBytes, 0, dataBytes.Length);
            // The reply must contain exactly two '#'. Example: "3:1,2|5:7##4:9" splits into three
            // items: layer 3 ids 1 and 2 plus layer 5 id 7 as connected, nothing as unconnected,
            // and layer 4 id 9 as an end node.
            string[] retItems = retStr.Split('#');
            if (retItems.Length != 3)
                throw new System.Exception("GIS服务器返回的结构超出预期，应该返回 连通的管线设备#不连通的管线设备#末端设备");

            // An empty section leaves its list null rather than empty, so callers must test
            // regCon, regNotCon and endnodes for null.
            if (!string.IsNullOrEmpty(retItems[0]))
            {
                selRegConnectionAnlyResult.regCon = new List<QueryIdsResult>();
                string[] regCons = retItems[0].Split('|');
                foreach (string regCon in regCons)
                {
                    // Each entry has the form layerId:id,id,... An entry without the ':' part
                    // throws from the array index, and a non-numeric value throws from
                    // Int32.Parse.
                    string[] layerVsObjectIds = regCon.Split(':');
                    QueryIdsResult queryIdsResult = new QueryIdsResult();
                    queryIdsResult.layerId = Int32.Parse(layerVsObjectIds[0]);
                    LayerDetails layerDetails = server.GetLayerDetails(queryIdsResult.layerId);
                    // Layers for which IsNetLinLayer is false are dropped from the connected list,
                    // after GetLayerDetails has already been called for them.
                    if ( !server.IsNetLinLayer(queryIdsResult.layerId))
                        continue;
                    queryIdsResult.layerName = layerDetails.name;
                    queryIdsResult.objectIds = new List<int>();
                    string[] objIds = layerVsObjectIds[1].Split(',');
                    foreach (string strObjId in objIds)
                    {
                        queryIdsResult.objectIds.Add(Int32.Parse(strObjId));
                    }
                    selRegConnectionAnlyResult.regCon.Add(queryIdsResult);
                }
            }
            if (!string.IsNullOrEmpty(retItems[1]))
            {
                selRegConnectionAnlyResult.regNotCon = new List<QueryIdsResult>();
                string[] regCons = retItems[1].Split('|');
                foreach (string regCon in regCons)
                {
                    string[] layerVsObjectIds = regCon.Split(':');
                    QueryIdsResult queryIdsResult = new QueryIdsResult();
                    queryIdsResult.layerId = Int32.Parse(layerVsObjectIds[0]);
                    LayerDetails layerDetails = server.GetLayerDetails(queryIdsResult.layerId);
                    // The same network-layer filter applies to the unconnected list.
                    if (!server.IsNetLinLayer(queryIdsResult.layerId))
                        continue;
                    queryIdsResult.layerName = layerDetails.name;
                    queryIdsResult.objectIds = new List<int>();
                    string[] objIds = layerVsObjectIds[1].Split(',');
                    foreach (string strObjId in objIds)
                    {
                        queryIdsResult.objectIds.Add(Int32.Parse(strObjId));
                    }
                    selRegConnectionAnlyResult.regNotCon.Add(queryIdsResult);
                }
            }
            // End nodes are kept for every layer; this section has no IsNetLinLayer filter.
            if (!string.IsNullOrEmpty(retItems[2]))
            {
                selRegConnectionAnlyResult.endnodes = new List<QueryIdsResult>();
                string[] endnodes = retItems[2].Split('|');
                foreach (string endnod in endnodes)
                {
                    string[] layerVsObjectIds = endnod.Split(':');
                    QueryIdsResult queryIdsResult = new QueryIdsResult();
                    queryIdsResult.layerId = Int32.Parse(layerVsObjectIds[0]);
                    queryIdsResult.layerName = server.GetLayerDetails(queryIdsResult.layerId).name;
                    queryIdsResult.objectIds = new List<int>();
                    string[] objIds = layerVsObjectIds[1].Split(',');
                    foreach (string strObjId in objIds)
                    {
                        queryIdsResult.objectIds.Add(Int32.Parse(strObjId));
                    }
                    selRegConnectionAnlyResult.endnodes.Add(queryIdsResult);
                }
            }

            return selRegConnectionAnlyResult;
        }

        /// <summary>
        /// Overwrites opName and IP, sends the region request and returns the '#'-separated reply
        /// text as bytes.
        /// </summary>
        public Byte[] SelRegConnectionAnly(ProfileMap.PwSelRegConnectionAnlyOpr pwSelRegConnectionAnlyOpr)
        {
            pwSelRegConnectionAnlyOpr.opName = "GVP_ProfileMap.SelRegConnectionAnly";
            pwSelRegConnectionAnlyOpr.IP = m_clientIP;
            return SocketOper2.Send(pwSelRegConnectionAnlyOpr, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// Finds end nodes and acnodes of the network layers, optionally limited to a region and a
        /// where filter, and returns them per layer. Both result lists start empty, so they are
        /// never null, even when nothing is found.
        /// </summary>
        public NetEndNodQueryResult NetEndNodQuery(MapServiceInfo server, Geometry geometry, string where, string orderBy)
        {
            NetEndNodQueryResult netEndNodQueryResult = new NetEndNodQueryResult();
            netEndNodQueryResult.endnodes = new List<QueryIdsResult>();
            netEndNodQueryResult.acnodes = new List<QueryIdsResult>();
            // Layer ids come from GetJSLayerIds, or from GetRQLayerIds only when that is null or
            // empty; the string goes to the server unparsed.
            string strLayerIDs = server.GetJSLayerIds();
            if (string.IsNullOrEmpty(strLayerIDs))
            {
                strLayerIDs = server.GetRQLayerIds();
            }
            ProfileMap.PwNetEndNodQueryOpr pwNetEndNodQueryOpr = new ProfileMap.PwNetEndNodQueryOpr();
            pwNetEndNodQueryOpr.strLayerIDs = strLayerIDs;
            pwNetEndNodQueryOpr.nEndNod = 1;
            pwNetEndNodQueryOpr.nIsolatedNod = 1;
            // The helper's value is replaced below in every accepted case: 0 for no region, 1 for
            // an Extent, 4 for a Polygon.
            pwNetEndNodQueryOpr.nGeomType = GISServerK9ClientUtils.GetQueryTypeFromGeometry(geometry);
            pwNetEndNodQueryOpr.mapName = server.mapName;
            pwNetEndNodQueryOpr.strCon = where;
            pwNetEndNodQueryOpr.strOrderFld = orderBy;
            // With bExport at 0 the reply is the id listing parsed below; NetEndNodQuery_ExportXls
            // sends 1 instead.
            pwNetEndNodQueryOpr.bExport = 0;
            if (geometry == null)
            {
                pwNetEndNodQueryOpr.nGeomType = 0;
            }
            else
            if (geometry is Extent)
            {
                pwNetEndNodQueryOpr.rect = D_Rect.fromExtent(geometry as Extent);
                pwNetEndNodQueryOpr.nGeomType = 1;
            }
            else if (geometry is CityServer.DataTypes.Polygon)
            {
                pwNetEndNodQueryOpr.nGeomType = 4;
                pwNetEndNodQueryOpr.pPolyXY = new List<D_Dot>();
                CityServer.DataTypes.Polygon polygon = geometry as CityServer.DataTypes.Polygon;
                foreach (List<double> dot in polygon.rings[0])
                {
                    pwNetEndNodQueryOpr.pPolyXY.Add(new D_Dot { x = dot[0], y = dot[1] });
                }
                pwNetEndNodQueryOpr.nPolyLen = pwNetEndNodQueryOpr.pPolyXY.Count;
            }
            else
            {
                throw new System.Exception("该功能暂时不支持这类区域的查询分析");
            }

            Byte[] dataBytes = NetEndNodQuery(pwNetEndNodQueryOpr);
            string retStr = System.Text.Encoding.Default.GetString(dataBytes, 0, dataBytes.Length);
            // The reply may come wrapped in this exact declaration and xmlDocument element. Both
            // are removed by literal match, so any other spacing or attributes would stay in the
            // text and break the split below.
            retStr = retStr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>","").Replace("</xmlDocument>", "");
            // Example: "12:4,5;9|" yields layer 12 with end nodes 4 and 5 and acnode 9; the empty
            // trailing item is skipped.
            string[] retItems = retStr.Split('|');
            foreach (string endnod in retItems)
            {
                if (string.IsNullOrEmpty(endnod))
                    continue;
                string[] ids = endnod.Split(':');
                if (ids.Length != 2)
                {
                    throw new System.Exception("GIS服务器返回的数据结构超出预期");
                }
                int layerId = Int32.Parse(ids[0]);
                string layerName = server.GetLayerDetails(layerId).name;
                // Each layer entry needs exactly one ';' between end-node ids and acnode ids.
                // Either side may be empty, in which case no entry of that kind is added for the
                // layer.
                string[] pointids = ids[1].Split(';');
                if (pointids.Length != 2)
                {
                    throw new System.Exception("GIS服务器返回的数据结构超出预期");
                }
                if (!string.IsNullOrEmpty(pointids[0]))
                {
                    var endNodesVls = new QueryIdsResult();
                    endNodesVls.layerId = layerId;
                    endNodesVls.layerName = layerName;
                    endNodesVls.objectIds = new List<int>();
                    string[] endnodeIds = pointids[0].Split(',');
                    foreach (string strId in endnodeIds)
                    {
                        endNodesVls.objectIds.Add(Int32.Parse(strId));
                    }
                    netEndNodQueryResult.endnodes.Add(endNodesVls);
                }
                if (!string.IsNullOrEmpty(pointids[1]))
                {
                    var acNodesVls = new QueryIdsResult();
                    acNodesVls.layerId = layerId;
                    acNodesVls.layerName = layerName;
                    acNodesVls.objectIds = new List<int>();
                    string[] acnodeIds = pointids[1].Split(',');
                    foreach (string strId in acnodeIds)
                    {
                        acNodesVls.objectIds.Add(Int32.Parse(strId));
                    }
                    netEndNodQueryResult.acnodes.Add(acNodesVls);
                }
            }
            
            return netEndNodQueryResult;
        }

        /// <summary>
        /// Builds the same request as NetEndNodQuery with bExport set to 1 and returns the reply
        /// bytes unparsed, so the caller can store or forward them as they are.
        /// </summary>
        public Byte[] NetEndNodQuery_ExportXls(MapServiceInfo server, Geometry geometry, string where, string orderBy)
        {
            string strLayerIDs = server.GetJSLayerIds();
            if (string.IsNullOrEmpty(strLayerIDs))
            {
                strLayerIDs = server.GetRQLayerIds();
            }
            ProfileMap.PwNetEndNodQueryOpr pwNetEndNodQueryOpr = new ProfileMap.PwNetEndNodQueryOpr();
            pwNetEndNodQueryOpr.strLayerIDs = strLayerIDs;
            pwNetEndNodQueryOpr.nEndNod = 1;
            pwNetEndNodQueryOpr.nIsolatedNod = 1;
            pwNetEndNodQueryOpr.nGeomType = GISServerK9ClientUtils.GetQueryTypeFromGeometry(geometry);
            pwNetEndNodQueryOpr.mapName = server.mapName;
            pwNetEndNodQueryOpr.strCon = where;
            pwNetEndNodQueryOpr.strOrderFld = orderBy;
            // The only field that differs from NetEndNodQuery's request.
            pwNetEndNodQueryOpr.bExport = 1;
            if (geometry == null)
            {
                pwNetEndNodQueryOpr.nGeomType = 0;
            }
            else
            if (geometry is Extent)
            {
                pwNetEndNodQueryOpr.rect = D_Rect.fromExtent(geometry as Extent);
                pwNetEndNodQueryOpr.nGeomType = 1;
            }
            else if (geometry is CityServer.DataTypes.Polygon)
            {
                pwNetEndNodQueryOpr.nGeomType = 4;
                pwNetEndNodQueryOpr.pPolyXY = new List<D_Dot>();
                CityServer.DataTypes.Polygon polygon = geometry as CityServer.DataTypes.Polygon;
                foreach (List<double> dot in polygon.rings[0])
                {
                    pwNetEndNodQueryOpr.pPolyXY.Add(new D_Dot { x = dot[0], y = dot[1] });
                }
                pwNetEndNodQueryOpr.nPolyLen = pwNetEndNodQueryOpr.pPolyXY.Count;
            }
            else
            {
                throw new System.Exception("该功能暂时不支持这类区域的查询分析");
            }

            Byte[] dataBytes = NetEndNodQuery(pwNetEndNodQueryOpr);
            return dataBytes;
        }
        /// <summary>
        /// Overwrites opName and IP and sends the request; both the listing and the export path go
        /// through here.
        /// </summary>
        public Byte[] NetEndNodQuery(ProfileMap.PwNetEndNodQueryOpr pwNetEndNodQueryOpr)
        {
            pwNetEndNodQueryOpr.opName = "GVP_ProfileMap.NetEndNodQuery";
            pwNetEndNodQueryOpr.IP = m_clientIP;
            return SocketOper2.Send(pwNetEndNodQueryOpr, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// Forwards a patrol path, radius, day, month, year and where filter for one layer, and
        /// returns the reply decoded as text. patrolPathXYs is sent exactly as given.
        /// </summary>
        public string PatrolAnly(MapServiceInfo server, int layerId, string patrolPathXYs, double radius, int day, int month, int year, string where)
        {
            ProfileMap.PwPatrolPathAnlyOper pwPatrolPathAnlyOper = new ProfileMap.PwPatrolPathAnlyOper();
            pwPatrolPathAnlyOper.mapName = server.mapName;
            pwPatrolPathAnlyOper.strPathDot = patrolPathXYs;
            pwPatrolPathAnlyOper.dRadius = radius;
            pwPatrolPathAnlyOper.nLayerID = layerId;
            pwPatrolPathAnlyOper.nDay = day;
            pwPatrolPathAnlyOper.nMonth = month;
            pwPatrolPathAnlyOper.nYear = year;
            pwPatrolPathAnlyOper.strCon = where;

            // No framing or status check is applied; whatever the server sends becomes the
            // returned string.
            Byte[] dataBytes = PatrolAnly(pwPatrolPathAnlyOper);
            return System.Text.Encoding.Default.GetString(dataBytes);
        }

        /// <summary>
        /// Overwrites opName and IP, sends the patrol request and returns the reply bytes.
        /// </summary>
        public Byte[] PatrolAnly(ProfileMap.PwPatrolPathAnlyOper pwPatrolPathAnlyOper)
        {
            pwPatrolPathAnlyOper.opName = "GVP_ProfileMap.PatrolAnly";
            pwPatrolPathAnlyOper.IP = m_clientIP;
            return SocketOper2.Send(pwPatrolPathAnlyOper, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// Asks for the patrolled pipe length of a layer between two date strings, optionally
        /// limited to a polygon, and returns the reply text as it arrives.
        /// </summary>
        public string TotalPatrolPipeLen(MapServiceInfo server, int layerId, CityServer.DataTypes.Polygon polygon, string sDate, string eDate)
        {
            ProfileMap.PwTotalPatrolPipeLenOper pwTotalPatrolPipeLenOper = new ProfileMap.PwTotalPatrolPipeLenOper();
            pwTotalPatrolPipeLenOper.mapName = server.mapName;
            pwTotalPatrolPipeLenOper.nLayerID = layerId;
            pwTotalPatrolPipeLenOper.strBeginTime = sDate;
            pwTotalPatrolPipeLenOper.strEndTime = eDate;
            // No polygon means nGeomType 0 and no point list; otherwise nGeomType is 4 and only
            // the outer ring is sent.
            if (polygon == null)
            {
                pwTotalPatrolPipeLenOper.nGeomType = 0;
            }
            else
            {
                pwTotalPatrolPipeLenOper.nGeomType = 4;
                pwTotalPatrolPipeLenOper.pPolyXY = new List<D_Dot>();
                foreach (List<double> dot in polygon.rings[0])
                {
                    pwTotalPatrolPipeLenOper.pPolyXY.Add(new D_Dot { x = dot[0], y = dot[1] });
                }
                pwTotalPatrolPipeLenOper.nPolyLen = pwTotalPatrolPipeLenOper.pPolyXY.Count;
            }

            Byte[] dataBytes = TotalPatrolPipeLen(pwTotalPatrolPipeLenOper);
            return System.Text.Encoding.Default.GetString(dataBytes);
        }

        public Byte[] TotalPatrolPipeLen(ProfileMap.PwTotalPatrolPipeLenOper pwTotalPatrolPipeLenOper)
        {
            pwTotalPatrolPipeLenOper.opName = "GVP_ProfileMap.TotalPatrolPipeLen";
            pwTotalPatrolPipeLenOper.IP = m_clientIP;
            return SocketOper2.Send(pwTotalPatrolPipeLenOper, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// Sends the year, month and region name for a layer, with the same optional-polygon
        /// handling as TotalPatrolPipeLen, and returns the reply as text.
        /// </summary>
        public string UpdatePatrolRegInfo(MapServiceInfo server, int layerId, CityServer.DataTypes.Polygon polygon, int nYear, int nMonth, string strRegName)
        {
            ProfileMap.PwUpdatePatrolRegInfoOper pwUpdatePatrolRegInfoOper = new ProfileMap.PwUpdatePatrolRegInfoOper();
            pwUpdatePatrolRegInfoOper.mapName = server.mapName;
            pwUpdatePatrolRegInfoOper.nLayerID = layerId;
            pwUpdatePatrolRegInfoOper.nMonth = nMonth;
            pwUpdatePatrolRegInfoOper.nYear = nYear;
            pwUpdatePatrolRegInfoOper.strRegName = strRegName;
            // A null polygon leaves pPolyXY and nPolyLen unset and sends nGeomType 0.
            if (polygon == null)
            {
                pwUpdatePatrolRegInfoOper.nGeomType = 0;
            }
            else
            {
                pwUpdatePatrolRegInfoOper.nGeomType = 4;
                pwUpdatePatrolRegInfoOper.pPolyXY = new List<D_Dot>();
                foreach (List<double> dot in polygon.rings[0])
                {
                    pwUpdatePatrolRegInfoOper.pPolyXY.Add(new D_Dot { x = dot[0], y = dot[1] });
                }
                pwUpdatePatrolRegInfoOper.nPolyLen = pwUpdatePatrolRegInfoOper.pPolyXY.Count;
            }

            Byte[] dataBytes = UpdatePatrolRegInfo(pwUpdatePatrolRegInfoOper);
            return System.Text.Encoding.Default.GetString(dataBytes);
        }

        /// <summary>
        /// Overwrites opName and IP and sends the patrol-region update.
        /// </summary>
        public Byte[] UpdatePatrolRegInfo(ProfileMap.PwUpdatePatrolRegInfoOper pwUpdatePatrolRegInfoOper)
        {
            pwUpdatePatrolRegInfoOper.opName = "GVP_ProfileMap.UpdatePatrolRegInfo";
            pwUpdatePatrolRegInfoOper.IP = m_clientIP;
            return SocketOper2.Send(pwUpdatePatrolRegInfoOper, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// Sends only the map name and layer id, and returns the server's reply decoded as text.
        /// </summary>
        public string CreateHealthTbl(MapServiceInfo server, int layerId)
        {
            ProfileMap.PwCreateHealthTblOper pwCreateHealthTblOper = new ProfileMap.PwCreateHealthTblOper();
            pwCreateHealthTblOper.mapName = server.mapName;
            pwCreateHealthTblOper.nLayerID = layerId;
            Byte[] dataBytes = CreateHealthTbl(pwCreateHealthTblOper);
            return System.Text.Encoding.Default.GetString(dataBytes);
        }

        /// <summary>
        /// Overwrites opName and IP and sends the health-table creation request.
        /// </summary>
        public Byte[] CreateHealthTbl(ProfileMap.PwCreateHealthTblOper pwCreateHealthTblOper)
        {
            pwCreateHealthTblOper.opName = "GVP_ProfileMap.CreateHealthTbl";
            pwCreateHealthTblOper.IP = m_clientIP;
            return SocketOper2.Send(pwCreateHealthTblOper, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// nType and the field-name string are passed to the server unchanged; the reply text is
        /// returned without checks.
        /// </summary>
        public string UpdateHealthTblStru(MapServiceInfo server, int layerId, int nType, string fields)
        {
            ProfileMap.PwUpdateHealthTblStruOper pwUpdateHealthTblStruOper = new ProfileMap.PwUpdateHealthTblStruOper();
            pwUpdateHealthTblStruOper.nLayerID = layerId;
            pwUpdateHealthTblStruOper.mapName = server.mapName;
            pwUpdateHealthTblStruOper.nType = nType;
            pwUpdateHealthTblStruOper.strFldName = fields;
            Byte[] dataBytes = UpdateHealthTblStru(pwUpdateHealthTblStruOper);
            return System.Text.Encoding.Default.GetString(dataBytes);
        }

        /// <summary>
        /// Overwrites opName and IP and sends the structure update.
        /// </summary>
        public Byte[] UpdateHealthTblStru(ProfileMap.PwUpdateHealthTblStruOper pwUpdateHealthTblStruOper)
        {
            pwUpdateHealthTblStruOper.opName = "GVP_ProfileMap.UpdateHealthTblStru";
            pwUpdateHealthTblStruOper.IP = m_clientIP;
            return SocketOper2.Send(pwUpdateHealthTblStruOper, m_ip, m_port, 1, 1800000, 1800000);
        }
        /// <summary>
        /// Accepts no region, an Extent or a Polygon, and throws for any other geometry before
        /// sending. Unlike NetEndNodQuery, nGeomType is taken from GetQueryTypeFromGeometry in
        /// every case, null included.
        /// </summary>
        public string UpdateHealthTblRcd(MapServiceInfo server, int layerId, string fldValInfo,Geometry geometry, string where)
        {
            ProfileMap.PwUpdateHealthTblRcdOper pwUpdateHealthTblRcdOper = new ProfileMap.PwUpdateHealthTblRcdOper();
            pwUpdateHealthTblRcdOper.mapName = server.mapName;
            pwUpdateHealthTblRcdOper.nLayerID = layerId;
            pwUpdateHealthTblRcdOper.strFldValInfo = fldValInfo;
            pwUpdateHealthTblRcdOper.strCon = where;
            if (geometry is Extent)
            {
                pwUpdateHealthTblRcdOper.rect = D_Rect.fromExtent(geometry as Extent);
            }
            else if (geometry is CityServer.DataTypes.Polygon)
            {
                pwUpdateHealthTblRcdOper.pPolyXY = new List<D_Dot>();
                CityServer.DataTypes.Polygon polygon = geometry as CityServer.DataTypes.Polygon;
                foreach (List<double> dot in polygon.rings[0])
                {
                    pwUpdateHealthTblRcdOper.pPolyXY.Add(new D_Dot { x = dot[0], y = dot[1] });
                }
                pwUpdateHealthTblRcdOper.nPolyLen = pwUpdateHealthTblRcdOper.pPolyXY.Count;
            }
            else if (geometry == null)
            {

            }
            else
            {
                throw new System.Exception("该功能暂时不支持这类区域的查询分析");
            }

            // Assigned after the shape data, so the sent value is always the helper's mapping of
            // the given geometry.
            pwUpdateHealthTblRcdOper.nGeomType = GISServerK9ClientUtils.GetQueryTypeFromGeometry(geometry);
            Byte[] dataBytes = UpdateHealthTblRcd(pwUpdateHealthTblRcdOper);
            return System.Text.Encoding.Default.GetString(dataBytes);
        }

        public Byte[] UpdateHealthTblRcd(ProfileMap.PwUpdateHealthTblRcdOper pwUpdateHealthTblRcdOper)
        {
            pwUpdateHealthTblRcdOper.opName = "GVP_ProfileMap.UpdateHealthTblRcd";
            pwUpdateHealthTblRcdOper.IP = m_clientIP;
            return SocketOper2.Send(pwUpdateHealthTblRcdOper, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// Splits the reply on '#' into groups and each group on '|' into per-layer id lists,
        /// returning one inner list per group in reply order. Example: "2:1,3#2:8" gives two
        /// groups, the first with layer 2 ids 1 and 3 and the second with layer 2 id 8.
        /// </summary>
        public List<List<QueryIdsResult>> PipeRegConnectionAnly(MapServiceInfo server, Geometry geometry)
        {
            List<List<QueryIdsResult>> pipeRegConnectionAnlyResults = new List<List<QueryIdsResult>>();

            ProfileMap.PwPipeRegConnectionAnlyOpr pwPipeRegConnectionAnlyOpr = new ProfileMap.PwPipeRegConnectionAnlyOpr();
            pwPipeRegConnectionAnlyOpr.mapName = server.mapName;
            // Extents are sent as a rectangle with type 1 and polygons as their outer ring with
            // type 4; anything else, null included, throws.
            if (geometry is Extent)
            {
                pwPipeRegConnectionAnlyOpr.rect = D_Rect.fromExtent(geometry as Extent);
                pwPipeRegConnectionAnlyOpr.nGeomType = 1;
            }
            else if (geometry is CityServer.DataTypes.Polygon)
            {
                pwPipeRegConnectionAnlyOpr.pPolyXY = new List<D_Dot>();
                CityServer.DataTypes.Polygon polygon = geometry as CityServer.DataTypes.Polygon;
                foreach (List<double> dot in polygon.rings[0])
                {
                    pwPipeRegConnectionAnlyOpr.pPolyXY.Add(new D_Dot { x = dot[0], y = dot[1] });
                }
                pwPipeRegConnectionAnlyOpr.nPolyLen = pwPipeRegConnectionAnlyOpr.pPolyXY.Count;
                pwPipeRegConnectionAnlyOpr.nGeomType = 4;
            }
            else
            {
                throw new System.Exception("该功能暂时不支持这类区域的查询分析");
            }

            Byte[] dataBytes = PipeRegConnectionAnly(pwPipeRegConnectionAnlyOpr);
            string retStr = System.Text.Encoding.Default.GetString(dataBytes, 0, dataBytes.Length);
            // Groups are not checked for emptiness, so the number of groups in the result equals
            // the number of '#'-separated items in the reply.
            string[] retItems = retStr.Split('#');
            foreach (string retItem in retItems)
            {
                List<QueryIdsResult> pipeRegConResult = new List<QueryIdsResult>();
                string[] regCons = retItem.Split('|');
                foreach (string regCon in regCons)
                {
                    string[] layerVsObjectIds = regCon.Split(':');
                    QueryIdsResult queryIdsResult = new QueryIdsResult();
                    queryIdsResult.layerId = Int32.Parse(layerVsObjectIds[0]);
                    // Every layer is kept; this method has no network-layer filter.
                    queryIdsResult.layerName = server.GetLayerDetails(queryIdsResult.layerId).name;
                    queryIdsResult.objectIds = new List<int>();
                    string[] objIds = layerVsObjectIds[1].Split(',');
                    foreach (string strObjId in objIds)
                    {
                        queryIdsResult.objectIds.Add(Int32.Parse(strObjId));
                    }
                    pipeRegConResult.Add(queryIdsResult);
                }
                pipeRegConnectionAnlyResults.Add(pipeRegConResult);
            }
            
            return pipeRegConnectionAnlyResults;
        }

        /// <summary>
        /// Overwrites opName and IP, sends the region request and returns the reply bytes for the
        /// group parser.
        /// </summary>
        public Byte[] PipeRegConnectionAnly(ProfileMap.PwPipeRegConnectionAnlyOpr pwPipeRegConnectionAnlyOpr)
        {
            pwPipeRegConnectionAnlyOpr.opName = "GVP_ProfileMap.PipeRegConnectionAnly";
            pwPipeRegConnectionAnlyOpr.IP = m_clientIP;
            return SocketOper2.Send(pwPipeRegConnectionAnlyOpr, m_ip, m_port, 1, 1800000, 1800000);
        }

        //出现转义字符的控制权限,否则删除会报错  
        //需要注意的是:正则表达式是影响效率的。  
        private string ReplaceHexadecimalSymbols(string txt)
        {
            string r = "";
            return Regex.Replace(txt, r, "", RegexOptions.Compiled);
        }
    }
}
