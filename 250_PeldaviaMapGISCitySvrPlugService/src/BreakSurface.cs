/*
 * Serves pipe-network profile and connectivity requests for a named map service. Each method looks
 * up the service's map info, builds a serializable operation object and sends it through a
 * GisSeverClient set up from the map's data source, then turns the byte reply into result objects.
 * The profile reply is split on '#' into a line XML section, a point XML section and trailing
 * image bytes. The first connection check builds tolerance boxes around two points from the map
 * extent and screen size, and the second sends two layer:OID pairs. Feature results are built by
 * getResultFromDataSet, which reads layer 0 of the same map service.
 */
using Peldavia.MapGISCitySvr.BreakSurface;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.BreakFaultAnalys;

using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

using Peldavia.MapGISCitySvr.Lawer.Resource;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.Data;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 剖面出图与连接判断业务类
    /// </summary>
    public class BreakSurface : IBreakSurfaceFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// 获取GISServer对应k9或者Sdk的服务操作对象标识，服务管理器需要读取该标识创建对应的服务操作实例
        /// </summary>
        /// <returns></returns>
        public string _GetLoadCode()
        {
            // A fixed literal, so every instance and every clone reports the same key.
            return @"MapGISBreakSurface";
        }

        private string[] systemFields = { "LayerID", "OID", "ElemID", "MediaFlag", "AuxFlag" };
        /// <summary>
        /// Passed to Tools.DataTable2Dictionary for every feature's attributes in
        /// getResultFromDataSet; "xyPoints" is in this list and is read separately there as the
        /// geometry text.
        /// </summary>
        private string[] shieldFields = { "xyPoints", "FCLS", "TCLS", "OCLS", "LAYER", "FTN", "TTN", "NETT", "MediaFlg" };

        /// <summary>
        /// Sends a profile request for the segment from geo1 to geo2. Returns null if sending
        /// throws, an empty result if ErrFlag is not 1, and otherwise fills the pipeline, pipe
        /// point and image fields from the reply.
        /// </summary>
        public BreakSurfaceResult _BreakSurfaceProduce(BreakSurfaceInfo breaksurfaceinfo)
        {
            Lawer.Map.MapInfo mapInfo = SvrTool.GetMapInfo(breaksurfaceinfo.MapServerName);
            if (mapInfo == null)
            {
                throw new FaultException("服务不存在");
            }

            GisSeverClient gisSeverClient = new GisSeverClient();
            // int.Parse throws FormatException when Aux1 is not an integer, so a misconfigured
            // data source fails here rather than with a FaultException.
            gisSeverClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);


            if (gisSeverClient == null)
            {
                throw new FaultException("");
            }
            PwBreakSurfaceOpr op = new PwBreakSurfaceOpr();
            op.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            op.opName = "GVP_ProfileMap.ProfileMapAnly";
            op.breaksurfaceType = breaksurfaceinfo.breaksurfacetype;//剖面出图还是进行剖面分析（挖方填方、平均坡度等）
            // geo1 and geo2 are cast with "as", so a non-MapPoint input gives null and reading X
            // throws NullReferenceException; both inputs must be points.
            op.pntDot0.x = (breaksurfaceinfo.geo1 as MapPoint).X;
            op.pntDot0.y = (breaksurfaceinfo.geo1 as MapPoint).Y;
            op.pntDot1.x = (breaksurfaceinfo.geo2 as MapPoint).X;
            op.pntDot1.y = (breaksurfaceinfo.geo2 as MapPoint).Y;
            op.nObjIDs = breaksurfaceinfo.nObjIDs;//被搜索过的管线id
            op.lineSFName = breaksurfaceinfo.lineSFName;//被搜索过的管线id所属的专题图名称
            BaseResultInfo brInfo = new global::Peldavia.MapgisK9.GisSever.Client.BasDefine.BaseResultInfo();
            try
            {
                brInfo = gisSeverClient.SendRequest(op);
            }
            catch (Exception ex)
            {
                return null;
            }

            global::Peldavia.MapGISCitySvr.BreakSurface.BreakSurfaceResult breakSurfaceresult = new global::Peldavia.MapGISCitySvr.BreakSurface.BreakSurfaceResult();
            //整个没有try,catch 处理
            if (brInfo.ErrFlag == 1)
            {
                DataSet ds = new DataSet();
                DataSet ds1 = new DataSet();

                // The reply is laid out as [line XML]#[point XML]#[image bytes], and each loop
                // scans forward to the next '#' or the end. Example: bytes "AB#CD#xyz" (length 9)
                // give a line section of bytes 0..1, a point section of 3..4, and an image of
                // bytes 6..8.
                int rtnDataLength = brInfo.rtnData.Length;
                int pStrStart = 0;
                for (; pStrStart < rtnDataLength && brInfo.rtnData[pStrStart] != Convert.ToChar("#"); pStrStart++)
                { }
                // Decoded with Encoding.Default, so non-ASCII text in the reply has to match the
                // host's default encoding.
                string sLineString = System.Text.Encoding.Default.GetString(brInfo.rtnData, 0, pStrStart);
                //<SFEleArray><Element type='21' fsubtype='1'><Line type='14' points='1:7 109:7 120:7'/></Element></SFEleArray>
                //<SFEleArray><Element type='21' fsubtype='1'><Line type='14' points='1:7 109:7 120:7'/></Element></SFEleArray>
                sLineString = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + sLineString + "</xmlDocument>";
                // The fragment is wrapped in a single xmlDocument root so it parses as one
                // document into ds.
                Lawer.Base.Tools.GetDSFromXML(sLineString, out ds);
                // Layer "0" and kind "2" make these features polylines, with the spatial reference
                // taken from geo1.
                breakSurfaceresult.PipelineResult = getResultFromDataSet(ds, breaksurfaceinfo.MapServerName, "0", breaksurfaceinfo.geo1.SpatialReference.ReferenceID, "2");
                // Steps past the '#' separator so the point section starts on its first byte.
                pStrStart++;

                int pointStart = pStrStart;
                for (; pStrStart < rtnDataLength && brInfo.rtnData[pStrStart] != Convert.ToChar("#"); pStrStart++)
                { }
                string sPointString = System.Text.Encoding.Default.GetString(brInfo.rtnData, pointStart, pStrStart - pointStart);
                sPointString = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + sPointString + "</xmlDocument>";
                Lawer.Base.Tools.GetDSFromXML(sPointString, out ds1);
                // Kind "1" marks the point section's features as points.
                breakSurfaceresult.PipepointResult = getResultFromDataSet(ds1, breaksurfaceinfo.MapServerName, "0", breaksurfaceinfo.geo1.SpatialReference.ReferenceID, "1");
                pStrStart++;
                string temp = System.Text.Encoding.Default.GetString(brInfo.rtnData, pStrStart, brInfo.rtnData.Length - pStrStart);
                // The image is copied only when more than two bytes follow the second '#'; with
                // two or fewer, PipeimageInfo stays unset.
                if (rtnDataLength > pStrStart + 2)
                {
                    int imageByteLength = rtnDataLength - pStrStart;
                    byte[] imageBytes = new byte[imageByteLength];

                    Array.Copy(brInfo.rtnData, pStrStart, imageBytes, 0, imageByteLength);
                    // The raw bytes are wrapped in a MemoryStream, passed through
                    // Tools.GetFileStream and Base64-encoded into a string.
                    breakSurfaceresult.PipeimageInfo = Convert.ToBase64String(Tools.GetFileStream(new System.IO.MemoryStream(imageBytes)));
                }
            }
            return breakSurfaceresult;
        }

        /// <summary>
        /// Asks the server whether pipes near two points connect. The points are parsed from
        /// strings using geometryType and inSR, and each gets a square search box whose half-width
        /// is the map resolution times tolerance pixels.
        /// </summary>
        public ConnectedPipeResult _ConnectionJudge(string mapServerName, string geometryType, string geometry1, string geometry2, int inSR, string imageDisplay, string mapExtent, int tolerance)
        {
            Lawer.Map.MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);
            if (mapInfo == null)
            {
                throw new FaultException("服务不存在");
            }

            GisSeverClient gisSeverClient = new GisSeverClient();
            gisSeverClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);

            MapGISCitySvr.Lawer.Base.Geometry geometry_one = Filter_Con_Geom.StringToGeom(geometryType, geometry1, inSR);
            MapGISCitySvr.Lawer.Base.Geometry geometry_two = Filter_Con_Geom.StringToGeom(geometryType, geometry2, inSR);

            PwConnectionJudgeOpr op = new PwConnectionJudgeOpr();
            op.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            op.opName = "GVP_ProfileMap.ConnectionJudge";
            op.pntDot0.x = (geometry_one as MapPoint).X;
            op.pntDot0.y = (geometry_one as MapPoint).Y;
            op.pntDot1.x = (geometry_two as MapPoint).X;
            op.pntDot1.y = (geometry_two as MapPoint).Y;


            MapGISCitySvr.Lawer.Base.Envelope env = new MapGISCitySvr.Lawer.Base.Envelope();
            // mapExtent is "xmin,ymin,xmax,ymax"; with fewer than four parts the envelope keeps
            // its default values.
            if (!string.IsNullOrEmpty(mapExtent))
            {
                string[] envTemp = mapExtent.Split(',');
                if (envTemp.Length >= 4)
                {
                    env.XMin = double.Parse(envTemp[0]);
                    env.YMin = double.Parse(envTemp[1]);
                    env.XMax = double.Parse(envTemp[2]);
                    env.YMax = double.Parse(envTemp[3]);
                }
            }

            Screen _screen = new Screen();
            // imageDisplay is "width,height" in pixels; with fewer than two parts the screen keeps
            // its default size.
            if (!string.IsNullOrEmpty(imageDisplay))
            {
                string[] imgTemp = imageDisplay.Split(',');
                if (imgTemp.Length >= 2)
                {
                    _screen.Width = int.Parse(imgTemp[0]);
                    _screen.Height = int.Parse(imgTemp[1]);
                }
            }

            // Map units per pixel, taking the larger of the x and y ratios. Example: extent
            // 0,0,1000,500 and image 800,400 give 1.25 both ways. With tolerance 5 the half-width
            // is 6.25, so a point at (100,200) gets the box 93.75..106.25 by 193.75..206.25.
            double resolution = Math.Max((env.XMax - env.XMin) / _screen.Width, (env.YMax - env.YMin) / _screen.Height);

            D_Rect drect = new D_Rect();
            // The product is formatted and parsed back with the current culture both times, so it
            // equals the product up to the digits that ToString keeps.
            drect.xmin = op.pntDot0.x - double.Parse((resolution * tolerance).ToString());
            drect.xmax = op.pntDot0.x + double.Parse((resolution * tolerance).ToString());
            drect.ymin = op.pntDot0.y - double.Parse((resolution * tolerance).ToString());
            drect.ymax = op.pntDot0.y + double.Parse((resolution * tolerance).ToString());
            op.dRect1 = drect;
            D_Rect drect1 = new D_Rect();
            drect1.xmin = op.pntDot1.x - double.Parse((resolution * tolerance).ToString());
            drect1.xmax = op.pntDot1.x + double.Parse((resolution * tolerance).ToString());
            drect1.ymin = op.pntDot1.y - double.Parse((resolution * tolerance).ToString());
            drect1.ymax = op.pntDot1.y + double.Parse((resolution * tolerance).ToString());
            op.dRect2 = drect1;

            BaseResultInfo brInfo = new global::Peldavia.MapgisK9.GisSever.Client.BasDefine.BaseResultInfo();
            try
            {
                brInfo = gisSeverClient.SendRequest(op);
            }
            catch (Exception ex)
            {
                return null;
            }

            if (brInfo.ErrFlag == 1)
            {
                global::Peldavia.MapGISCitySvr.BreakSurface.ConnectedPipeResult connectedPipeResult = new global::Peldavia.MapGISCitySvr.BreakSurface.ConnectedPipeResult();
                // The whole reply is decoded and stored back on brInfo.ResultStr before it is
                // parsed.
                brInfo.ResultStr = System.Text.Encoding.Default.GetString(brInfo.rtnData, 0, brInfo.rtnData.Length);
                // Expects "bool#ids#sfname#xml". IndexOf > 0 needs a '#' that is not the first
                // character, and the indexing below needs at least four '#'-separated parts.
                // Without a '#', an object with default fields is returned.
                if (brInfo.ResultStr.IndexOf("#") > 0)
                {
                    string[] retStr = brInfo.ResultStr.Split('#');
                    // Convert.ToBoolean accepts "True" or "False" in any letter case and throws
                    // FormatException on anything else.
                    connectedPipeResult.IsConnected = Convert.ToBoolean(retStr[0]);
                    connectedPipeResult.nObjIDs = Convert.ToString(retStr[1]);
                    connectedPipeResult.lineSFName = Convert.ToString(retStr[2]);

                    // The '#' removed by Split is appended again before getDSFromResult reads the
                    // fourth part; features are polylines from layer 0 in the caller's inSR.
                    connectedPipeResult.ValidProperty = getResultFromDataSet(Peldavia.MapGISCitySvr.Lawer.Base.Tools.getDSFromResult(retStr[3] + "#"), mapServerName, "0", inSR, "2");
                }
                return connectedPipeResult;
            }
            else
            {
                // A server-side failure flag yields null, the same as a send exception, while a
                // reply without '#' yields an empty object.
                return null;
            }
        }

        /// <summary>
        /// GDB管线服务连接分析,使用DBBC stool数据
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="equipOne">起始要素，格式为 图层ID:OID</param>
        /// <param name="equipTwo">终止要素，格式为 图层ID:OID</param>
        /// <returns>判断两个要素是否直接相连结果</returns>
        public ConnectionJudgeResult _judgeConnectionNew(string mapServerName, string equipOne, string equipTwo)
        {
            // Unlike the other two methods, a missing service or bad arguments are reported
            // through result.msg instead of a fault; a send failure still returns null.
            ConnectionJudgeResult result = new ConnectionJudgeResult();
            Lawer.Map.MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);
            if (mapInfo == null)
            {
                result.msg = "服务不存在";
                return result;
            }

            GisSeverClient gisSeverClient = new GisSeverClient();
            gisSeverClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwConnectionJudgeNewOpr op = new PwConnectionJudgeNewOpr();

            op.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            op.opName = "GVP_ProfileMap.ConnectionJudgeNew";
            try
            {
                // "12:345" gives layer 12 and OID 345, and extra ':' parts are ignored. A missing
                // colon, non-numeric text or a null argument throws inside this try and becomes
                // the parameter error message.
                op.nBeginLayerID = long.Parse(equipOne.Split(':')[0]);
                op.nBeginOID = long.Parse(equipOne.Split(':')[1]);
                op.nEndLayerID = long.Parse(equipTwo.Split(':')[0]);
                op.nEndOID = long.Parse(equipTwo.Split(':')[1]);
            }
            catch(Exception e)
            {
                result.msg = "参数错误,请确认传入参数正确";
                return result;
            }
           
            BaseResultInfo brInfo = new global::Peldavia.MapgisK9.GisSever.Client.BasDefine.BaseResultInfo();
            try
            {
                brInfo = gisSeverClient.SendRequest(op);
            }
            catch (Exception ex)
            {
                return null;
            }

            if (brInfo.ErrFlag == 1)
            {

                //-1#结点坐标表不存在
                brInfo.ResultStr = System.Text.Encoding.Default.GetString(brInfo.rtnData, 0, brInfo.rtnData.Length);
                // Expects "bool#xml". bool.Parse sits outside any try, so a first part that is not
                // "True" or "False" throws to the caller.
                int index = brInfo.ResultStr.IndexOf("#");
                if (index > 0)
                {
                    result.isSuccess = bool.Parse(brInfo.ResultStr.Substring(0,index));
                    string ResultXML = brInfo.ResultStr.Substring(index + 1);

                    DataSet ds = new DataSet();
                    // Unlike the profile reply, this XML is parsed as received, without an added
                    // root element.
                    Tools.GetDSFromXML(ResultXML, out ds);
                    if (ds.Tables.Count > 0)
                    {
                        for(int i=0;i<ds.Tables[0].Rows.Count;i++)
                        {
                            // Each row's xyPoints text is added as one line string, in table row
                            // order.
                            result.lines.Add(ds.Tables[0].Rows[i]["xyPoints"].ToString());
                        }
                    }
                }

            }
            // When ErrFlag is not 1, the result comes back with isSuccess at its default and no
            // lines.
            return result;
        }

        public object Clone()
        {
            // A shallow copy, so clones share the same systemFields and shieldFields arrays.
            return MemberwiseClone();
        }

        //转换结果集
        private Lawer.Map.FindResult getResultFromDataSet(System.Data.DataSet ds,
            string serverName, string layerId, int inSR, string num)
        {
            // Reads only the first table of ds; a null DataSet or one without tables yields an
            // empty FindResult. The map info is looked up again by name, and layerId must parse as
            // an Int32.
            Lawer.Map.FindResult fResult = new Lawer.Map.FindResult();
            if (ds != null && ds.Tables.Count > 0)
            {
                MapInfo mapInfo = SvrTool.GetMapInfo(serverName);
                //图层信息
                Int32 layerID = Convert.ToInt32(layerId);

                fResult.totalRcdNum = ds.Tables[0].Rows.Count;
                fResult.displayFieldName = mapInfo.GetFeatureLayerByID(layerID).DisplayField;

                // "1" gives Point and "2" gives Polyline; any other value leaves geometryType
                // unset, and that unset value is what StringToGeom receives below.
                switch (num)
                {
                    case "1":
                        fResult.geometryType = "Point";
                        break;
                    case "2":
                        fResult.geometryType = "Polyline";
                        break;
                }
                fResult.spatialRef = mapInfo.GetFeatureLayerByID(layerID).Spatialreference;


                List<Feature> fList = new List<Feature>();

                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DataTable dt = new DataTable();
                    // Cloning the schema and importing one row gives DataTable2Dictionary a
                    // single-row table, so each feature gets only its own row's attributes.
                    dt = ds.Tables[0].Clone();
                    //要素
                    Feature feature = new Feature();
                    dt.ImportRow(ds.Tables[0].Rows[i]);
                    feature.Attributes.Atts = Tools.DataTable2Dictionary(dt.Copy(), shieldFields);
                    if (dt.Columns.Contains("xyPoints"))
                    {
                        string sGeom = ds.Tables[0].Rows[i]["xyPoints"].ToString();//geom是表取出来的一个字段
                        // Semicolons become commas before parsing, so "1,2;3,4" becomes "1,2,3,4";
                        // an empty string leaves GeomTry unset.
                        sGeom = sGeom.Replace(';', ',');
                        if (!string.IsNullOrEmpty(sGeom))
                        {
                            feature.GeomTry = Filter_Con_Geom.StringToGeom(fResult.geometryType, sGeom, inSR);
                        }
                    }
                    else
                    {
                        feature.GeomTry = null;
                    }
                    fList.Add(feature);
                }

                fResult.Features = fList.ToArray();
                if (fList.Count > 0)
                {
                    string displayFieldList = "";
                    // Field names come from the first feature's attribute keys joined by commas,
                    // with the trailing comma trimmed; keys OID and Name give "OID,Name".
                    foreach (string keyTemp in fList[0].Attributes.Atts.Keys)
                    {
                        displayFieldList += keyTemp + ",";
                    }
                    fResult.displayFieldList = displayFieldList.TrimEnd(new char[] { ',' });
                }
            }
            return fResult;
        }
    }

    /// <summary>
    /// Request payload for _BreakSurfaceProduce, marked Serializable like the other two payloads
    /// and passed to SendRequest. The constructor sets the strings to empty.
    /// </summary>
    [Serializable]
    public class PwBreakSurfaceOpr : BaseSerialOper
    {
        public string breaksurfaceType;//剖面出图还是进行剖面分析（挖方填方、平均坡度等）
        public global::Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot pntDot0;
        public global::Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot pntDot1;
        public string nObjIDs;//被搜索过的管线id
        public string lineSFName;//被搜索过的管线id所属的专题图名称
        public PwBreakSurfaceOpr()
        {
            breaksurfaceType = string.Empty;
            // Both dots are created here so the producer can write their x and y fields directly.
            pntDot0 = new global::Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot();
            pntDot1 = new global::Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot();
            nObjIDs = string.Empty;
            lineSFName = string.Empty;
        }
    }

    [Serializable]
    public class PwConnectionJudgeOpr : BaseSerialOper
    {
        public global::Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot pntDot0;
        /// <summary>
        /// dRect1 and dRect2 are the tolerance boxes that _ConnectionJudge builds around pntDot0
        /// and pntDot1.
        /// </summary>
        public global::Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Rect dRect1;
        public global::Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot pntDot1;
        public global::Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Rect dRect2;

        public PwConnectionJudgeOpr()
        {
            pntDot0 = new global::Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot();
            pntDot1 = new global::Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot();
            dRect1 = new global::Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Rect();
            dRect2 = new global::Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Rect();
        }
    }


    /// <summary>
    /// Has no constructor, so all four IDs stay 0 until _judgeConnectionNew fills them from the
    /// layer:OID strings.
    /// </summary>
    [Serializable]
    public class PwConnectionJudgeNewOpr : BaseSerialOper
    {
        public long nBeginLayerID;
        public long nBeginOID;
        public long nEndLayerID;
        public long nEndOID; 
    }
}
