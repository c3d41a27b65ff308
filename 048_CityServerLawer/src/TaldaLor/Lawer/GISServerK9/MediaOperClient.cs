/*
 * Client for media operations on the GIS server. Each working method fills a request object with
 * an operation name, the caller's client IP, a map name and query fields, and sends it over a
 * socket to m_ip and m_port. The reply becomes a DataSet or raw file bytes. Replies that carry a
 * status prefix are split at '#' bytes: the first segment is an XML PwReturn whose flag must be 1,
 * and the rest is the payload. All XML payloads pass through GetDSFromXML, which rewrites the text
 * and infers a DataSet schema, yielding null on a parse failure instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CityServer.Lawer.GISServerK9.supportClasses;

using CityServer.Lawer.GISServerK9.supportClasses.MediaOper;
using CityServer.DataTypes;
using System.Data;

namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// GIS_多媒_多媒控制部分
    /// </summary>
    public class MediaOperClient : BaseClient
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serverIP"></param>
        /// <param name="port"></param>
        public MediaOperClient(string serverIP, int port)
            : base(serverIP, port)
        {

        }
        /// <summary>
        /// GIS_多媒_多媒控制部分
        /// </summary>
        /// <param name="serverIP"></param>
        /// <param name="port"></param>
        /// <param name="clientIP"></param>
        public MediaOperClient(string serverIP, int port, string clientIP)
            : base(serverIP, port, clientIP)
        {

        }
        /// <summary>
        /// 获取图形的多媒体文件
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerID"></param>
        /// <param name="OID"></param>
        /// <returns></returns>
        public DataSet MediaLst(string mapServerName, int layerID, int OID)
        {
            // Lists the media files attached to one feature, identified by layer ID and object ID,
            // on the map resolved from mapServerName.
            PwProjectMediaQueryOpr qry = new PwProjectMediaQueryOpr();
            qry.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            qry.IP = m_clientIP;
            qry.opName = "GVP_MediaOpr.QueryMediaFileByDevOID";
            qry.nLayerId = layerID;
            qry.nOid = OID;
            byte[] data = SocketOper2.Send(qry, m_ip, m_port, 1, 1800000, 1800000);
            // A null reply gives an empty DataSet, but a reply that fails to parse makes
            // GetDSFromXML set ds to null, so callers can receive either.
            if (data == null)
                return new DataSet();
            string xmlstr = Encoding.Default.GetString(data);
            DataSet ds = new DataSet();
            GetDSFromXML(xmlstr, out ds);
            return ds;
        }

        /// <summary>
        /// 按图元查找多媒体文件
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerID"></param>
        /// <param name="geometryType"></param>
        /// <param name="geometry"></param>
        /// <param name="MediaKeyWord">多媒体关键词</param>
        /// <param name="strDevCon">设备查询条件</param>
        /// <returns></returns>
        public DataSet MediaLstByGeom(string mapServerName, int layerID, string geometryType, string geometry, string MediaKeyWord, string strDevCon)
        {
            PwMediaSelectOpr qry = new PwMediaSelectOpr();
            qry.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            qry.IP = m_clientIP;
            qry.opName = "GVP_MediaOpr.SelectMediaFile";
            qry.nLayerID = layerID;
            qry.strDevCon = strDevCon;
            qry.strMediaKeyWord = MediaKeyWord;
            // The query type is derived from the geometry type string and decides which shape
            // fields are filled. The geometry parsed from JSON must be of the matching class,
            // because each case casts with as and then reads its members, which throws on a null
            // result.
            qry.nType = GISServerK9ClientUtils.GeometryType2QueryType(geometryType);
            CityServer.DataTypes.Geometry geom = GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType);
            switch (qry.nType)
            {
                case 1:
                    {
                        CityServer.DataTypes.Extent rect = geom as CityServer.DataTypes.Extent;
                        qry.rect = new D_Rect()
                        {
                            xmin = rect.xmin,
                            ymin = rect.ymin,
                            xmax = rect.xmax,
                            ymax = rect.ymax
                        };
                    }
                    break;
                case 4:
                    {
                        qry.pPolyXY = new List<D_Dot>();
                        CityServer.DataTypes.Polygon pg = geom as CityServer.DataTypes.Polygon;
                        // Only the outer ring, rings[0], is sent. The first two entries of each
                        // point list are taken as x and y, and nPolyLen mirrors the point count,
                        // so a ring of five points gives nPolyLen 5.
                        foreach (List<double> pt in pg.rings[0])
                        {
                            qry.pPolyXY.Add(new D_Dot()
                            {
                                x = pt[0],
                                y = pt[1]
                            });
                        }
                        qry.nPolyLen = qry.pPolyXY.Count;
                    }
                    break;
                // Types 0 and 16 go to the server with no shape fields set.
                case 0:
                case 16:
                    break;
                // Type 8 and any unlisted type end the call with null before a request is sent,
                // unlike a failed send, which gives an empty DataSet.
                case 8:
                    return null;
                case 2:
                    {
                        CityServer.DataTypes.Circle cc = geom as CityServer.DataTypes.Circle;
                        qry.center = new D_Dot()
                        {
                            x = cc.x,
                            y = cc.y
                        };
                        qry.dRad = cc.radius;
                    }
                    break;
                default:
                    return null;
            }
            byte[] data = SocketOper2.Send(qry, m_ip, m_port, 1, 1800000, 1800000);
            if (data == null)
                return new DataSet();
            string xmlstr = Encoding.Default.GetString(data);
            DataSet ds = new DataSet();
            // The reply is wrapped in one result element so that it has a single root before it is
            // parsed.
            xmlstr = "<result>" + xmlstr + "</result>";
            GetDSFromXML(xmlstr, out ds);
            return ds;
        }


        /// <summary>
        /// 多媒体下载
        /// </summary>
        public void MediaDownLoad()
        {

        }
        /// <summary>
        /// 多媒体上传
        /// </summary>
        public void MediaUpLoad()
        {

        }
        /// <summary>
        /// 多媒体删除
        /// </summary>
        public void MediaDelete()
        {

        }
        /// <summary>
        /// 多媒体更新
        /// </summary>
        public void MediaUpdate()
        {
        }
        /// <summary>
        /// 查询多媒体文件
        /// </summary>
        public void SelectMediaFile()
        {
        }
        /// <summary>
        /// 项目多媒体查询
        /// </summary>
        public void QueryProjectMediaFile()
        {
        }

        /// <summary>
        /// 根据路段属性ID查询多媒体文件清单 
        /// </summary>
        /// <param name="pwProjectMediaQueryOpr"></param>
        public DataSet QueryMediaFileByDevOID(PwProjectMediaQueryOpr pwProjectMediaQueryOpr)
        {
            // Takes a caller-built query, overwrites its operation name and IP, and sends it as
            // serialized XML. The reply is a PwReturn status header, a '#' byte, then the media
            // list XML.
            if (pwProjectMediaQueryOpr == null)
            {
                throw new Exception("GIS服务器传入查询对象为空");
            }
            pwProjectMediaQueryOpr.opName = "GVP_MediaOpr.QueryMediaFileByDevOID";
            pwProjectMediaQueryOpr.IP = m_clientIP;
            SocketOper socket = new SocketOper();
            byte[] byteRet = socket.Send(XmlSerialization.SerializerXml(pwProjectMediaQueryOpr), m_ip, m_port);
            // Replies shorter than 10 bytes count as failures and raise an exception rather than
            // returning null.
            if (byteRet == null || byteRet.Length < 10)
            {
                throw new Exception("GIS服务器查询返回对象为空");
            }
            int nIndex = 0;//查询数据长度
            int byteLeng = byteRet.Length;
            // A trailing zero byte is dropped from the working length so that it does not end up
            // in the decoded XML.
            if (byteRet[byteLeng - 1] == 0)//截取时去掉\0
            {
                byteLeng--;
            }
            //#符号表示查询返回结果结束
            while (nIndex < byteLeng)
            {
                if (byteRet[nIndex] == '#')
                {
                    break;
                }
                nIndex++;
            }
            // If no '#' is found, nIndex equals byteLeng and the whole reply is parsed as the
            // header. Example: 50 bytes ending in zero give byteLeng 49, and a '#' at index 12
            // makes a 12-byte header. Then nIndex becomes 13 and byteLeng 36, so the payload is
            // bytes 13 to 48.
            Byte[] byteQryRet = new Byte[nIndex];
            Array.Copy(byteRet, 0, byteQryRet, 0, nIndex);
            object objRet = XmlSerialization.DeserializerXml(byteQryRet, typeof(PwReturn));
            // A header that does not deserialize, or whose flag is not 1, gives null.
            if (objRet == null)
            {
                return null;
            }
            else if ((objRet as PwReturn).flag != 1)
            {
                return null;
            }
            nIndex++;
            byteLeng -= nIndex;
            // Fewer than three payload bytes after the '#' are treated as no result.
            if (byteLeng < 3)
            {
                return null;
            }
            string xmlstr = Encoding.Default.GetString(byteRet, nIndex, byteLeng);
            DataSet ds = new DataSet();
            GetDSFromXML(xmlstr, out ds);
            return ds;
        }

        /// <summary>
        /// 多媒体下载
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerID"></param>
        /// <param name="OID"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public byte[] MediaDownLoad(string mapServerName, int layerID, int OID, string fileName)
        {
            // Downloads one media file. The reply has three parts split by '#' bytes: a PwReturn
            // status header, an XML row describing the file, then the file bytes.
            PwMdiOpr mediaDownLoad = new PwMdiOpr();
            mediaDownLoad.opName = "GVP_MediaOper.MediaDownLoad";
            mediaDownLoad.IP = m_clientIP;
            mediaDownLoad.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            mediaDownLoad.nLayerID = layerID;
            mediaDownLoad.nOID = OID;
            mediaDownLoad.strFile = fileName;
            SocketOper socket = new SocketOper();
            byte[] byteRet = socket.Send(XmlSerialization.SerializerXml(mediaDownLoad), m_ip, m_port);
            // As in QueryMediaFileByDevOID, a reply under 10 bytes throws. No trailing zero is
            // stripped here, so the length covers the whole buffer.
            if (byteRet == null || byteRet.Length < 10)
            {
                throw new Exception("GIS服务器查询返回对象为空");
            }
            int nIndex = 0;//查询数据长度
            int byteLeng = byteRet.Length;
            //#符号表示查询返回结果结束
            while (nIndex < byteLeng)
            {
                if (byteRet[nIndex] == '#')
                {
                    break;
                }
                nIndex++;
            }
            Byte[] byteQryRet = new Byte[nIndex];
            Array.Copy(byteRet, 0, byteQryRet, 0, nIndex);
            object objRet = XmlSerialization.DeserializerXml(byteQryRet, typeof(PwReturn));
            if (objRet == null)
            {
                return null;
            }
            else if ((objRet as PwReturn).flag != 1)
            {
                return null;
            }
            nIndex++;
            byteLeng -= nIndex;
            if (byteLeng < 3)
            {
                return null;
            }
            // byteFileRet holds everything after the first '#'. The next scan finds the '#' that
            // ends the file description, and fileIndex keeps that position.
            Byte[] byteFileRet = new Byte[byteLeng];
            Array.Copy(byteRet, nIndex, byteFileRet, 0, byteLeng);
            nIndex = 0;
            int fileIndex = 0;
            int fileleng = 0;
            int code = -1;
            string retarrar = string.Empty;
            while (nIndex < byteLeng)
            {
                if (byteFileRet[nIndex] == '#')
                {
                    break;
                }
                nIndex++;
            }
            fileIndex = nIndex;
            Byte[] byteFileName = new Byte[nIndex];
            Array.Copy(byteFileRet, 0, byteFileName, 0, nIndex);
            string xmlname = string.Empty;
            try
            {
                xmlname = Encoding.Default.GetString(byteFileName);
                // The description is wrapped in an xmlDocument root with a declaration;
                // GetDSFromXML removes that declaration and adds its own.
                xmlname = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + xmlname + "</xmlDocument>";
                DataSet ds = new DataSet();
                GetDSFromXML(xmlname, out ds);
                if (ds.Tables.Count > 0)
                {
                    // Columns are read by position from the first row. Index 8 is parsed into
                    // fileleng, which only has to be positive for bytes to be returned, and index
                    // 10 into code. A missing row, a short row or non-numeric text throws and
                    // lands in the catch, giving null.
                    retarrar = ds.Tables[0].Rows[0][7].ToString();
                    fileleng = Int32.Parse(ds.Tables[0].Rows[0][8].ToString());
                    code = Int32.Parse(ds.Tables[0].Rows[0][10].ToString());
                }
                if (fileleng > 0)
                {
                    nIndex++;
                    // tleng is the count of bytes after the second '#'. Example: 100 bytes with
                    // the first '#' at 20 give byteLeng 79, and a second '#' at 30 in byteFileRet
                    // gives tleng 79 - 30 - 1 = 48, copied from index 31.
                    int tleng = byteLeng - fileIndex - 1;
                    Byte[] byteRetfile;
                    // With code 1 the returned array is one byte longer than the data copied into
                    // it, so its last byte stays zero.
                    if (code == 1)
                        byteRetfile = new Byte[tleng + 1];
                    else
                        byteRetfile = new Byte[tleng];
                    Array.Copy(byteFileRet, nIndex, byteRetfile, 0, tleng);
                    return byteRetfile;
                }
            }
            catch { }
            // Any parse or conversion exception, an empty table set or a non-positive length ends
            // here with null.
            return null;
        }
        /// <summary>
        /// 获取DataSet
        /// </summary>
        /// <param name="xmlstr"></param>
        /// <returns></returns>
        public void GetDSFromXML(string xmlstr, out DataSet ds)
        {
            // Normalizes the reply text before parsing. $, & and ! are swapped for fixed
            // placeholder strings, and these are not turned back, so parsed values carry the
            // placeholders. Any existing declaration of this exact form is removed and one is put
            // at the front, and double quotes become single quotes.
            try
            {
                xmlstr = xmlstr.Replace("$", "华丽的美元符号替换符");
                xmlstr = xmlstr.Replace("&", "华丽的邮件符号替换符");
                xmlstr = xmlstr.Replace("!", "华丽的惊叹号替换符");
                xmlstr = xmlstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "");
                xmlstr = xmlstr.Replace("\"", "'");
                xmlstr = "<?xml version=\"1.0\" standalone=\"yes\"?>" + xmlstr;
                // The text is read as an element fragment with no XML resolver, and ReadXml infers
                // tables and columns from the elements, so the DataSet's shape follows whatever
                // the server sends.
                System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(xmlstr, System.Xml.XmlNodeType.Element, null);
                xmlReader.XmlResolver = null;
                ds = new DataSet("xmlString");
                ds.ReadXml(xmlReader, System.Data.XmlReadMode.InferSchema);
                xmlReader.Close();
            }
            catch
            {
                // Any failure, from the reader or from ReadXml, leaves ds null instead of
                // throwing, so callers must test for null.
                ds = null;
            }
        }
    }
}
