/*
 * Exposes feature editing, ID queries, deletion, moving and external pipe-data import for a map
 * service by building request objects for a remote GisSeverClient. Most public methods follow one
 * path: resolve MapInfo by service name, initialise the client from the map's data source, fill a
 * request with Aux2 as map name plus an opName, send it, and treat ErrFlag 1 as success. Where
 * data comes back, rtnData is decoded with the default encoding and the XML after the first "#" is
 * loaded into a DataSet. Import progress is shared through the static ExecuteState.stateList,
 * keyed by an execute ID that _OuterDataCheck creates, the import methods update and _QueryState
 * reads.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Peldavia.MapGISCitySvr.Edit;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 业务编辑服务管理
    /// </summary>
    public class Edit : IEditFactory, IServiceFactory, ICloneable
    {
        #region 系统字段名数组
        /// <summary>
        /// Passed as the third argument to Tools.DataTable2Dictionary whenever a feature table is
        /// turned into an attribute dictionary, in edits, ID queries and joins alike. Changing the
        /// list changes how these columns are treated in every result this class returns.
        /// </summary>
        private string[] systemFields = { "LayerID","OID","ElemID","MediaFlag","AuxFlag"};
        #endregion

        /// <summary>
        /// 创建新的服务实例
        /// </summary>
        /// <returns>服务实例</returns>
        public object Clone()
        {
            // A new instance is returned instead of a member-wise copy; the only instance state is
            // the systemFields initialiser, so the new object is equivalent to the old one.
            return new Edit();
        }

        #region IEditFactory 成员
        /// <summary>
        /// 获取地图服务信息
        /// </summary>
        /// <param name="ServerName">服务名称</param>
        /// <returns>地图对象</returns>
        public MapInfo _GetMapInfo(string ServerName)
        {
            // Every method except GetJoin resolves its map through this call. A null result means
            // the service name is unknown, and each caller then throws a FaultException before it
            // contacts the GIS server.
            return SvrTool.GetMapInfo(ServerName);
        }

        /// <summary>
        /// 获取图层字段扩展
        /// </summary>
        /// <param name="ServerName">地图服务名称</param>
        /// <param name="layerID">图层ID</param>
        /// <returns>字段扩展</returns>
        public FieldExt[] _FieldExt(string ServerName, string layerID)
        {
            // Fetches the field-extension table of one layer and turns each row into a FieldExt.
            // It returns null when the send throws, when ErrFlag is not 1, or when no table could
            // be parsed; only an unknown service name throws.
            MapInfo map = _GetMapInfo(ServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            // Aux1 must parse as an integer or int.Parse throws FormatException before any request
            // is built. The DSN, the parsed Aux1, an empty string and false are passed the same
            // way in every method of this class.
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwFieldExtOper fieldExt = new PwFieldExtOper();
            fieldExt.mapName = map.LayersInfo.MapDataSource.Aux2;
            fieldExt.opName = "GVP_EditOper.FieldExt";
            // Convert.ToInt32 throws FormatException for non-numeric text but turns a null layerID
            // into 0, so a missing ID silently targets layer 0.
            fieldExt.layerID = Convert.ToInt32(layerID);
            BaseResultInfo gstrretVal = null;
            try
            {
                gstrretVal = client.SendRequest(fieldExt);
            }
            catch
            {
                return null;
            }
            if (gstrretVal.ErrFlag != 1)
            {
                return null;
            }

            DataSet ds = new DataSet();
            // The reply is expected as a prefix, a "#", then XML. Example: "3#<...>" gives pos 1,
            // and the text from index 2 onward is parsed.
            gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);
            int pos = gstrretVal.ResultStr.IndexOf("#");
            // pos must be greater than 0, so a reply with no "#" or with "#" as its first
            // character leaves ds empty and the table-count check below returns null.
            if (pos > 0)
            {
                gstrretVal.ResultStr = gstrretVal.ResultStr.Substring(pos + 1);
                Tools.GetDSFromXML(gstrretVal.ResultStr, out ds);
            }
            if (ds.Tables.Count < 1) return null;
            //将DataSet转换成要素类型数组
            List<FieldExt> fieldList = new List<FieldExt>();
            // The loop starts at index 1, so row 0 of the returned table never becomes a FieldExt;
            // a one-row table yields an empty array.
            for (int i = 1; i < ds.Tables[0].Rows.Count; i++)
            {
                FieldExt fe = new FieldExt();
                fe.Field.ID = ds.Tables[0].Rows[i]["ID"].ToString();
                fe.Field.Name = ds.Tables[0].Rows[i]["Name"].ToString();
                fe.Field.Alias = ds.Tables[0].Rows[i]["Alias"].ToString();
                string tempStr = ds.Tables[0].Rows[i]["ValueEnum"].ToString();
                // The enum text is split on commas without trimming; an empty column gives a
                // one-element array holding an empty string.
                fe.ValueEnum = tempStr.Split(',');
                fieldList.Add(fe);
            }
            return fieldList.ToArray();
        }

        /// <summary>
        /// 添加或修改要素
        /// </summary>
        /// <param name="ServerName">地图服务名称</param>
        /// <param name="layerID">图层ID</param>
        /// <param name="addnew">新增或者修改标识</param>
        /// <param name="geomID">几何ID号</param>
        /// <param name="geometry">几何信息</param>
        /// <param name="inSR">几何SR</param>
        /// <param name="fieldkey">属性字段</param>
        /// <param name="fieldvalue">属性值</param>
        /// <returns>SnapResult对象</returns>
        public SnapResult _Edit(string ServerName, string layerID, bool addnew, string geomID, string geometry, int inSR, string fieldkey, string fieldvalue)
        {
            // Adds or updates a single feature through GVP_EditOper.AddEntity and wraps the
            // server's reply in a SnapResult with exactly one item. When geometry text is given it
            // is parsed against the layer's geometry type and flattened into a plain list of x/y
            // dots for the request.
            SnapResult result = new SnapResult();
            MapInfo map = _GetMapInfo(ServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwEditOper editOp = new PwEditOper();
            editOp.opName = "GVP_EditOper.AddEntity";
            editOp.mapName = map.LayersInfo.MapDataSource.Aux2;
            editOp.layerID = Convert.ToInt32(layerID);
            editOp.addnew = addnew;
            editOp.geomID = geomID;
            editOp.fieldkey = fieldkey;
            editOp.fieldvalue = fieldvalue;
            if (!string.IsNullOrEmpty(geometry))
            {
                // layerID is used here as a position in map.Layers, while GetFeatureLayerByID
                // further down looks the layer up by ID; both must name the same layer for the
                // geometry type and the reported layer name to match.
                Lawer.Base.Geometry stuGeom = Filter_Con_Geom.StringToGeom(map.Layers[int.Parse(layerID)].GeometryType, geometry, inSR);
                List<D_Dot> xys = new List<D_Dot>();
                // A point gives one dot; a polyline concatenates the points of all its paths and a
                // polygon those of all its rings, so path and ring boundaries are not sent.
                // Example: paths of 3 and 2 points give nXYLen 5. Any other type string adds
                // nothing and sends nXYLen 0.
                switch (map.Layers[int.Parse(layerID)].GeometryType)
                {
                    case "Point":
                        D_Dot pdot = new D_Dot();
                        pdot.x = (stuGeom as MapPoint).X;
                        pdot.y = (stuGeom as MapPoint).Y;
                        xys.Add(pdot);
                        break;
                    case "Polyline":
                        foreach (PointCollection pointCollection in (stuGeom as Polyline).Paths)
                        {
                            foreach (MapPoint mapPoint in pointCollection)
                            {
                                D_Dot dot = new D_Dot();
                                dot.x = mapPoint.X;
                                dot.y = mapPoint.Y;
                                xys.Add(dot);
                            }
                        }
                        break;
                    case "Polygon":
                        foreach (PointCollection pointCollection in (stuGeom as Polygon).Rings)
                        {
                            foreach (MapPoint mapPoint in pointCollection)
                            {
                                D_Dot dot = new D_Dot();
                                dot.x = mapPoint.X;
                                dot.y = mapPoint.Y;
                                xys.Add(dot);
                            }
                        }
                        break;
                }
                // nXYLen is kept equal to the length of pXY; both are set only when geometry text
                // was supplied, otherwise the request keeps its own defaults for them.
                editOp.nXYLen = xys.Count;
                editOp.pXY = xys.ToArray();
            }
            BaseResultInfo gstrretVal;
            try
            {
                gstrretVal = client.SendRequest(editOp);
            }
            catch
            {
                return null;
            }
            if (gstrretVal.ErrFlag != 1)
            {
                return null;
            }
            // Decoding happens only after ErrFlag 1 was confirmed, and rtnData must then be
            // non-null, since its Length is read here.
            gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);

            DataSet ds = new DataSet();
            // As in _FieldExt, only a reply with at least one character before the first "#" is
            // parsed; the prefix is cut off and the rest is loaded as XML.
            int pos = gstrretVal.ResultStr.IndexOf("#");
            if (pos > 0)
            {
                string temp = gstrretVal.ResultStr.Substring(0, pos);
                gstrretVal.ResultStr = gstrretVal.ResultStr.Substring(pos + 1);
                Tools.GetDSFromXML(gstrretVal.ResultStr, out ds);
            }
            List<SnapResultItem> snatRltIts = new List<SnapResultItem>();
            SnapResultItem snatRltIt = new SnapResultItem();
            FeatureLayer feat = map.GetFeatureLayerByID(Convert.ToInt32(layerID));
            snatRltIt.layerId = layerID;
            snatRltIt.layerName = feat.FeatureName;
            snatRltIt.displayFieldName = feat.DisplayField;
            snatRltIt.geometryType = feat.GeometryType;

            // Only the first table and, below, its first row are read, so the reply must carry at
            // least one table with one row for the result item to be built.
            DataTable fearrt = ds.Tables[0].Copy();
            // A copy is handed to DataTable2Dictionary so that fearrt stays untouched for the
            // display-value and xyPoints reads that follow.
            snatRltIt.attributes.Atts = Tools.DataTable2Dictionary(fearrt.Copy(),feat.Fields,systemFields);

            // Column names in the reply carry a fixed placeholder text wherever the display field
            // name has "$", "&" or "!", so the name is rewritten before the lookup and the cell
            // value is rewritten back. Example: display field "A$B" is looked up as "A" +
            // placeholder + "B", and a value containing that placeholder is returned with "$".
            // With no matching column, value stays unset.
            if (fearrt.Columns.Contains(snatRltIt.displayFieldName.Replace("$", "华丽的美元符号替换符").Replace("&", "华丽的邮件符号替换符").Replace("!", "华丽的惊叹号替换符")))
            {
                string tmpdisplayname = snatRltIt.displayFieldName.Replace("$", "华丽的美元符号替换符");
                tmpdisplayname = tmpdisplayname.Replace("&", "华丽的邮件符号替换符");
                tmpdisplayname = tmpdisplayname.Replace("!", "华丽的惊叹号替换符");
                snatRltIt.value = fearrt.Rows[0][tmpdisplayname].ToString().Replace("华丽的美元符号替换符", "$");
                snatRltIt.value = snatRltIt.value.Replace("华丽的邮件符号替换符", "&");
                snatRltIt.value = snatRltIt.value.Replace("华丽的惊叹号替换符", "!");
            }
            if (fearrt.Columns.Contains("xyPoints"))
            {
                // xyPoints separates coordinates with ";", which become commas for StringToGeom;
                // e.g. "1;2;3;4" turns into "1,2,3,4". The third argument here is the constant 1,
                // not the caller's inSR used when parsing the input geometry.
                string strXYPts = fearrt.Rows[0]["xyPoints"].ToString();
                strXYPts = strXYPts.Replace(";", ",");
                if (!string.IsNullOrEmpty(strXYPts))
                {
                    snatRltIt.GeomTry = Filter_Con_Geom.StringToGeom(snatRltIt.geometryType, strXYPts, 1);
                }
            }
            // layerName is overwritten from map.Layers by position, so the name taken from
            // GetFeatureLayerByID above is replaced by the positional one.
            snatRltIt.layerId = layerID;
            snatRltIt.layerName = map.Layers[int.Parse(layerID)].FeatureName;
            snatRltIts.Add(snatRltIt);
            result.results = snatRltIts.ToArray();

            return result;
        }

        /// <summary>
        /// 添加或修改要素
        /// </summary>
        /// <param name="ServerName">地图服务名称</param>
        /// <param name="layerID">图层ID</param>
        /// <param name="strFindVal">查找语句</param>
        /// <param name="addnew">新增或者修改标识</param>
        /// <param name="breakLine">打断线标识</param>
        /// <param name="geomID">几何ID号</param>
        /// <param name="geometry">几何信息</param>
        /// <param name="inSR">几何SR</param>
        /// <param name="fieldkey">属性字段</param>
        /// <param name="fieldvalue">属性值</param>
        /// <returns>SnapResult对象</returns>
        public SnapResult _Edit2(string ServerName, string layerID, string strFindVal, bool addnew, bool breakLine, string geomID, string geometry, int inSR, string fieldkey, string fieldvalue, string log = "")
        {
            // Forwards with an empty last-modify field name, which the overload below treats as
            // absent, so m_strLastModifyFld keeps the request's default.
            return _Edit2(ServerName, layerID, strFindVal, addnew, breakLine, geomID, geometry, inSR, fieldkey, fieldvalue, log, "");
        }
        public SnapResult _Edit2(string ServerName, string layerID, string strFindVal, bool addnew, bool breakLine, string geomID, string geometry, int inSR, string fieldkey, string fieldvalue, string log = "", string m_strLastModifyFld="")
        {
            // Works like _Edit but sends GVP_EditOper.AddMSEntity through PwMSEditOper, adding a
            // find expression, a break-line flag and optional log and last-modify field names.
            // When breakLine is set, the text after the last "#" of the reply is added to the
            // item's attributes under a fixed key.
            SnapResult result = new SnapResult();
            MapInfo map = _GetMapInfo(ServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwMSEditOper editOp = new PwMSEditOper();
            editOp.opName = "GVP_EditOper.AddMSEntity";
            editOp.mapName = map.LayersInfo.MapDataSource.Aux2;
            editOp.layerID = Convert.ToInt32(layerID);
            editOp.addnew = addnew;
            editOp.bBreakLin = breakLine;
            editOp.geomID = geomID;
            editOp.fieldkey = fieldkey;
            editOp.fieldvalue = fieldvalue;
            editOp.strFindVal = strFindVal;
            // log and m_strLastModifyFld are assigned only when they hold non-whitespace text, so
            // blank arguments leave the request object's own values in place.
            if (!string.IsNullOrWhiteSpace(log))
                editOp.log = log;
            if (!string.IsNullOrWhiteSpace(m_strLastModifyFld))
                editOp.m_strLastModifyFld = m_strLastModifyFld;
            if (!string.IsNullOrEmpty(geometry))
            {
                // Geometry flattening follows the same rules as in _Edit: points give one dot,
                // path and ring points are concatenated, and other types send nothing.
                Lawer.Base.Geometry stuGeom = Filter_Con_Geom.StringToGeom(map.Layers[int.Parse(layerID)].GeometryType, geometry, inSR);
                List<D_Dot> xys = new List<D_Dot>();
                switch (map.Layers[int.Parse(layerID)].GeometryType)
                {
                    case "Point":
                        D_Dot pdot = new D_Dot();
                        pdot.x = (stuGeom as MapPoint).X;
                        pdot.y = (stuGeom as MapPoint).Y;
                        xys.Add(pdot);
                        break;
                    case "Polyline":
                        foreach (PointCollection pointCollection in (stuGeom as Polyline).Paths)
                        {
                            foreach (MapPoint mapPoint in pointCollection)
                            {
                                D_Dot dot = new D_Dot();
                                dot.x = mapPoint.X;
                                dot.y = mapPoint.Y;
                                xys.Add(dot);
                            }
                        }
                        break;
                    case "Polygon":
                        foreach (PointCollection pointCollection in (stuGeom as Polygon).Rings)
                        {
                            foreach (MapPoint mapPoint in pointCollection)
                            {
                                D_Dot dot = new D_Dot();
                                dot.x = mapPoint.X;
                                dot.y = mapPoint.Y;
                                xys.Add(dot);
                            }
                        }
                        break;
                }
                editOp.nXYLen = xys.Count;
                editOp.pXY = xys.ToArray();
            }
            BaseResultInfo gstrretVal;
            try
            {
                gstrretVal = client.SendRequest(editOp);
            }
            catch
            {
                return null;
            }
            if (gstrretVal.ErrFlag != 1)
            {
                return null;
            }
            gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);

            DataSet ds = new DataSet();
            // The first "#" splits the count-like prefix from the XML; ResultStr keeps only the
            // part after it, which the break-line search below relies on.
            int pos = gstrretVal.ResultStr.IndexOf("#");
            if (pos > 0)
            {
                string temp = gstrretVal.ResultStr.Substring(0, pos);
                gstrretVal.ResultStr = gstrretVal.ResultStr.Substring(pos + 1);
                Tools.GetDSFromXML(gstrretVal.ResultStr, out ds);
            }
            string breakLineString = "";
            //如果是打断操作，取返回结果最后一个#之后的字符串
            if (breakLine == true)
            {
                // The search runs on ResultStr after its first prefix was removed, and the kept
                // text starts at the "#" itself. Example: "abc#12" gives lastPos 3, length 3 and
                // "#12". With no further "#", lastPos is -1 and Substring throws
                // ArgumentOutOfRangeException.
                int lastPos = gstrretVal.ResultStr.LastIndexOf("#");
                int lastLength = gstrretVal.ResultStr.Length - lastPos;
                breakLineString = gstrretVal.ResultStr.Substring(lastPos, lastLength);
            }
            List<SnapResultItem> snatRltIts = new List<SnapResultItem>();
            SnapResultItem snatRltIt = new SnapResultItem();
            FeatureLayer feat = map.GetFeatureLayerByID(Convert.ToInt32(layerID));
            snatRltIt.layerId = layerID;
            snatRltIt.layerName = feat.FeatureName;
            snatRltIt.displayFieldName = feat.DisplayField;
            snatRltIt.geometryType = feat.GeometryType;

            DataTable fearrt = ds.Tables[0].Copy();
            // The attribute dictionary is built before the break-line entry is added, so that
            // entry sits next to the returned columns and is not passed through
            // DataTable2Dictionary.
            snatRltIt.attributes.Atts = Tools.DataTable2Dictionary(fearrt.Copy(), feat.Fields, systemFields);

            if (fearrt.Columns.Contains(snatRltIt.displayFieldName.Replace("$", "华丽的美元符号替换符").Replace("&", "华丽的邮件符号替换符").Replace("!", "华丽的惊叹号替换符")))
            {
                string tmpdisplayname = snatRltIt.displayFieldName.Replace("$", "华丽的美元符号替换符");
                tmpdisplayname = tmpdisplayname.Replace("&", "华丽的邮件符号替换符");
                tmpdisplayname = tmpdisplayname.Replace("!", "华丽的惊叹号替换符");
                snatRltIt.value = fearrt.Rows[0][tmpdisplayname].ToString().Replace("华丽的美元符号替换符", "$");
                snatRltIt.value = snatRltIt.value.Replace("华丽的邮件符号替换符", "&");
                snatRltIt.value = snatRltIt.value.Replace("华丽的惊叹号替换符", "!");
            }
            if (breakLine == true)
            {
                // The break-line text is stored under a fixed key in the same dictionary as the
                // feature attributes, only when breakLine is true.
                snatRltIt.attributes.Atts.Add("打断返回", breakLineString);
            }
            if (fearrt.Columns.Contains("xyPoints"))
            {
                // The returned geometry is parsed with the layer's geometry type and the constant
                // third argument 1, as in _Edit.
                string strXYPts = fearrt.Rows[0]["xyPoints"].ToString();
                strXYPts = strXYPts.Replace(";", ",");
                if (!string.IsNullOrEmpty(strXYPts))
                {
                    snatRltIt.GeomTry = Filter_Con_Geom.StringToGeom(snatRltIt.geometryType, strXYPts, 1);
                }
            }
            snatRltIt.layerId = layerID;
            snatRltIt.layerName = map.Layers[int.Parse(layerID)].FeatureName;
            snatRltIts.Add(snatRltIt);
            result.results = snatRltIts.ToArray();

            return result;
        }

        /// <summary>
        /// 添加或修改要素
        /// </summary>
        /// <param name="ServerName">地图服务名称</param>
        /// <param name="layerID">图层ID</param>
        /// <param name="addnew">新增或者修改标识</param>
        /// <param name="bBreakLin">打断线标识</param>
        /// <param name="geomID">几何ID号</param>
        /// <param name="geometry">几何信息</param>
        /// <param name="inSR">几何SR</param>
        /// <param name="fieldkey">属性字段</param>
        /// <param name="fieldvalue">属性值</param>
        /// <param name="log">日志开关1打开0关闭</param>
        /// <returns>SnapResult对象</returns>
        public SnapResult _Edit3(string ServerName, string layerID, bool addnew, bool bBreakLin, string geomID, string geometry, int inSR, string fieldkey, string fieldvalue, string log)
        {
            // Follows the same path as _Edit with GVP_EditOper.AddEntity, but also sends the
            // break-line flag and always assigns log, even when it is empty. Unlike _Edit2, the
            // text after the last "#" is not added to the result.
            SnapResult result = new SnapResult();
            MapInfo map = _GetMapInfo(ServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwEditOper editOp = new PwEditOper();
            editOp.opName = "GVP_EditOper.AddEntity";
            editOp.mapName = map.LayersInfo.MapDataSource.Aux2;
            editOp.layerID = Convert.ToInt32(layerID);
            editOp.addnew = addnew;
            editOp.bBreakLin = bBreakLin;
            editOp.geomID = geomID;
            editOp.fieldkey = fieldkey;
            editOp.fieldvalue = fieldvalue;
            // log is documented as 1 for on and 0 for off; it is passed through as given.
            editOp.log = log;
            if (!string.IsNullOrEmpty(geometry))
            {
                // Geometry flattening and the positional use of layerID into map.Layers work
                // exactly as in _Edit.
                Lawer.Base.Geometry stuGeom = Filter_Con_Geom.StringToGeom(map.Layers[int.Parse(layerID)].GeometryType, geometry, inSR);
                List<D_Dot> xys = new List<D_Dot>();
                switch (map.Layers[int.Parse(layerID)].GeometryType)
                {
                    case "Point":
                        D_Dot pdot = new D_Dot();
                        pdot.x = (stuGeom as MapPoint).X;
                        pdot.y = (stuGeom as MapPoint).Y;
                        xys.Add(pdot);
                        break;
                    case "Polyline":
                        foreach (PointCollection pointCollection in (stuGeom as Polyline).Paths)
                        {
                            foreach (MapPoint mapPoint in pointCollection)
                            {
                                D_Dot dot = new D_Dot();
                                dot.x = mapPoint.X;
                                dot.y = mapPoint.Y;
                                xys.Add(dot);
                            }
                        }
                        break;
                    case "Polygon":
                        foreach (PointCollection pointCollection in (stuGeom as Polygon).Rings)
                        {
                            foreach (MapPoint mapPoint in pointCollection)
                            {
                                D_Dot dot = new D_Dot();
                                dot.x = mapPoint.X;
                                dot.y = mapPoint.Y;
                                xys.Add(dot);
                            }
                        }
                        break;
                }
                editOp.nXYLen = xys.Count;
                editOp.pXY = xys.ToArray();
            }
            BaseResultInfo gstrretVal;
            try
            {
                gstrretVal = client.SendRequest(editOp);
            }
            catch
            {
                return null;
            }
            if (gstrretVal.ErrFlag != 1)
            {
                return null;
            }
            gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);

            DataSet ds = new DataSet();
            // Only a reply with text before its first "#" fills ds; otherwise the Tables[0] read
            // below has no table to read.
            int pos = gstrretVal.ResultStr.IndexOf("#");
            if (pos > 0)
            {
                string temp = gstrretVal.ResultStr.Substring(0, pos);
                gstrretVal.ResultStr = gstrretVal.ResultStr.Substring(pos + 1);
                Tools.GetDSFromXML(gstrretVal.ResultStr, out ds);
            }
            List<SnapResultItem> snatRltIts = new List<SnapResultItem>();
            SnapResultItem snatRltIt = new SnapResultItem();
            FeatureLayer feat = map.GetFeatureLayerByID(Convert.ToInt32(layerID));
            snatRltIt.layerId = layerID;
            snatRltIt.layerName = feat.FeatureName;
            snatRltIt.displayFieldName = feat.DisplayField;
            snatRltIt.geometryType = feat.GeometryType;
            
            DataTable fearrt = ds.Tables[0].Copy();
            snatRltIt.attributes.Atts = Tools.DataTable2Dictionary(fearrt.Copy(),feat.Fields,systemFields);

            // The display value is read with the same placeholder rewriting of "$", "&" and "!" as
            // in _Edit.
            if (fearrt.Columns.Contains(snatRltIt.displayFieldName.Replace("$", "华丽的美元符号替换符").Replace("&", "华丽的邮件符号替换符").Replace("!", "华丽的惊叹号替换符")))
            {
                string tmpdisplayname = snatRltIt.displayFieldName.Replace("$", "华丽的美元符号替换符");
                tmpdisplayname = tmpdisplayname.Replace("&", "华丽的邮件符号替换符");
                tmpdisplayname = tmpdisplayname.Replace("!", "华丽的惊叹号替换符");
                snatRltIt.value = fearrt.Rows[0][tmpdisplayname].ToString().Replace("华丽的美元符号替换符", "$");
                snatRltIt.value = snatRltIt.value.Replace("华丽的邮件符号替换符", "&");
                snatRltIt.value = snatRltIt.value.Replace("华丽的惊叹号替换符", "!");

            }
            if (fearrt.Columns.Contains("xyPoints"))
            {
                string strXYPts = fearrt.Rows[0]["xyPoints"].ToString();
                strXYPts = strXYPts.Replace(";", ",");
                if (!string.IsNullOrEmpty(strXYPts))
                {
                    snatRltIt.GeomTry = Filter_Con_Geom.StringToGeom(snatRltIt.geometryType, strXYPts, 1);
                }
            }
            snatRltIt.layerId = layerID;
            // The positional layer name again overrides the one taken from GetFeatureLayerByID.
            snatRltIt.layerName = map.Layers[int.Parse(layerID)].FeatureName;
            snatRltIts.Add(snatRltIt);
            result.results = snatRltIts.ToArray();

            return result;
        }

        /// <summary>
        /// 删除要素
        /// </summary>
        /// <param name="ServerName">地图服务名称</param>
        /// <param name="delDataInfo">OID信息</param>
        /// <param name="bRemoveLine">是否移除线标识 0不移除，1移除</param>
        /// <returns>删除结果</returns>
        public bool _Del(string ServerName, string delDataInfo, int bRemoveLine)
        {
            // Deletes the features listed in delDataInfo through GVP_EditOper.BatchDel and returns
            // true only when the send succeeds with ErrFlag 1; a failed send or any other flag
            // gives false, and an unknown service throws.
            MapInfo map = _GetMapInfo(ServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwBatchDelOper del = new PwBatchDelOper();
            del.opName = "GVP_EditOper.BatchDel";
            del.mapName = map.LayersInfo.MapDataSource.Aux2;
            del.delDataInfo = delDataInfo;
            // bRemoveLine is documented as 0 to keep and 1 to remove lines; any int is passed
            // unchanged.
            del.bRemoveLine = bRemoveLine;
            BaseResultInfo gstrretVal;
            try
            {
                gstrretVal = client.SendRequest(del);
            }
            catch
            {
                return false;
            }
            if (gstrretVal.ErrFlag != 1)
            {
                return false;
            }
            else
            {
                // The decoded text is stored on the reply object only; the method's result is the
                // boolean alone. A null rtnData throws here, outside the try.
                gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);
            }
            return true;
        }

        /// <summary>
        /// 删除要素
        /// </summary>
        /// <param name="ServerName">地图服务名称</param>
        /// <param name="layerID">图层ID</param>
        /// <param name="strFindVal">OID信息</param>
        /// <returns>删除结果</returns>
        public bool _Del2(string ServerName, string layerID, string strFindVal)
        {
            // Deletes by layer and find expression through GVP_EditOper.DelMSEntity, reusing
            // PwMSEditOper with only layerID and strFindVal set; success and failure map to true
            // and false as in _Del.
            MapInfo map = _GetMapInfo(ServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwMSEditOper del = new PwMSEditOper();
            del.opName = "GVP_EditOper.DelMSEntity";
            del.mapName = map.LayersInfo.MapDataSource.Aux2;
            del.layerID = Convert.ToInt32(layerID);
            del.strFindVal = strFindVal;
            BaseResultInfo gstrretVal;
            try
            {
                gstrretVal = client.SendRequest(del);
            }
            catch
            {
                return false;
            }
            if (gstrretVal.ErrFlag != 1)
            {
                return false;
            }
            else
            {
                gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);
            }
            return true;
        }

        /// <summary>
        /// ID查询
        /// </summary>
        /// <param name="filterCon">按照ID查询的参数</param>
        /// <returns>ID查询的结果</returns>
        public FindResult _IDAsk(FILTER_CON filterCon)
        {
            // Runs an ID query on the first layer of filterCon.LayerCon.LayerLst and returns one
            // Feature per row, up to the total count given in the reply prefix. The prefix before
            // "#" must be a number, since it is parsed as both long and int.
            MapInfo map = _GetMapInfo(filterCon.ServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwIDAskOper idAsk = new PwIDAskOper();
            idAsk.opName = "GVP_EditOper.IDAsk";
            idAsk.mapName = map.LayersInfo.MapDataSource.Aux2;
            // Only LayerLst[0] is sent; other layers in the list are ignored by the request,
            // though rows may still name other layers in their LayerID column.
            idAsk.layerID = filterCon.LayerCon.LayerLst[0];
            idAsk.geomIDs = filterCon.IDsCon.IDs;
            idAsk.searchText = filterCon.FieldCon.StandardFieldCon;
            idAsk.searchFields = filterCon.ResultCon.OutFields;
            idAsk.returnGeometry = filterCon.ResultCon.ReturnGeometry;
            idAsk.outSR = filterCon.ResultCon.OutSR;
            BaseResultInfo gstrretVal;
            try
            {
                gstrretVal = client.SendRequest(idAsk);
            }
            catch
            {
                return null;
            }
            if (gstrretVal.ErrFlag != 1)
            {
                return null;
            }
            DataSet ds = new DataSet();
            string totalNum = string.Empty;
            if (gstrretVal.ErrFlag == 1)
            {
                gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);
                int pos = gstrretVal.ResultStr.IndexOf("#");
                if (pos > 0)
                {
                    totalNum = gstrretVal.ResultStr.Substring(0, pos);
                    gstrretVal.ResultStr = gstrretVal.ResultStr.Substring(pos + 1);
                    // Every "&" in the XML text becomes "," before parsing, so values holding "&"
                    // come back with commas.
                    gstrretVal.ResultStr = gstrretVal.ResultStr.Replace("&", ",");
                    Tools.GetDSFromXML(gstrretVal.ResultStr, out ds);
                }
                FindResult findRlt = new FindResult();
                // Example: reply "12#<...>" gives totalNum "12", totalRcdNum 12, and at most 12
                // rows are read below. Without a "#" after a first character, totalNum stays empty
                // and long.Parse throws FormatException.
                findRlt.totalRcdNum = long.Parse(totalNum);
                findRlt.displayFieldName = map.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]).DisplayField;
                findRlt.geometryType = map.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]).GeometryType;
                findRlt.spatialRef = map.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]).Spatialreference;
                int count = int.Parse(totalNum);
                List<Feature> feas = new List<Feature>();
                // The loop stops at the smaller of the reported total and the rows actually
                // returned, so a total larger than the page of rows does not overrun the table.
                for (int i = 0; i < count && i < ds.Tables[0].Rows.Count; i++)
                {
                    // Clone copies only the schema; ImportRow then adds the single current row,
                    // giving each feature its own one-row table to convert.
                    DataTable fearrt = ds.Tables[0].Clone();
                    Feature fea = new Feature();
                    //fea.Attributes应比findRlt.Features先赋值。
                    fearrt.ImportRow(ds.Tables[0].Rows[i]);
                    // Fields are looked up by each row's own LayerID column, so the row must carry
                    // a numeric LayerID of a layer known to the map.
                    fea.Attributes.Atts = Tools.DataTable2Dictionary(fearrt.Copy(),map.GetFeatureLayerByID(Convert.ToInt32(ds.Tables[0].Rows[i]["LayerID"].ToString())).Fields, systemFields);
                    if (fearrt.Columns.Contains("GeomType"))
                    {
                        // A GeomType of 点, 线 or 面 sets the result's geometry type to Point,
                        // Polyline or Polygon; any other value keeps whatever type was set before,
                        // starting from the first layer's type.
                        switch (ds.Tables[0].Rows[i]["GeomType"].ToString())
                        {
                            case "点":
                                findRlt.geometryType = GeometryTypeEnum.Point.ToString();
                                break;
                            case "线":
                                findRlt.geometryType = GeometryTypeEnum.Polyline.ToString();
                                break;
                            case "面":
                                findRlt.geometryType = GeometryTypeEnum.Polygon.ToString();
                                break;
                            default:
                                break;
                        }
                    }

                    // Geometry is parsed with findRlt.geometryType as set so far, which is this
                    // row's GeomType if present, else the last recognised one, and with OutSR as
                    // the third argument.
                    if (filterCon.ResultCon.ReturnGeometry && fearrt.Columns.Contains("xyPoints"))
                    {
                        string strXYPts = ds.Tables[0].Rows[i]["xyPoints"].ToString();
                        strXYPts = strXYPts.Replace(";", ",");
                        if (!string.IsNullOrEmpty(strXYPts))
                        {
                            //识别矢量数据的对象类型
                            fea.GeomTry = Filter_Con_Geom.StringToGeom(findRlt.geometryType, strXYPts, filterCon.ResultCon.OutSR);
                        }
                    }
                    else
                    {
                        fea.GeomTry = null;
                    }
                    feas.Add(fea);
                }
                // filterCon is registered in the shared Tools.QueryList under the new result's
                // GUID before the features are attached and returned.
                Tools.QueryList.Add(findRlt.GUID, filterCon);
                findRlt.Features = feas.ToArray();
                return findRlt;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 按OID移动要素
        /// </summary>
        /// <param name="ServerName">移动操作地图服务名称</param>
        /// <param name="moveDataInfo">移动操作的信息，eg："layerID#OID,layerID#OID"</param>
        /// <param name="dx">x方向偏移量</param>
        /// <param name="dy">y方向偏移量</param>
        /// <returns>返回移动后的要素集,字段"layerName","value","geometryType",GeomTry对象</returns>
        public SnapResult MoveClsByOID(string ServerName, string moveDataInfo, double dx, double dy)
        {
            // Moves the features listed in moveDataInfo by dx and dy through GVP_EditOper.SetMove
            // and returns one item per returned row with its new geometry. Layer name, value and
            // display field are left empty.
            SnapResult result = new SnapResult();
            MapInfo map = _GetMapInfo(ServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwMoveSetOper moveSet = new PwMoveSetOper();
            moveSet.mapName = map.LayersInfo.MapDataSource.Aux2;
            moveSet.opName = "GVP_EditOper.SetMove";
            moveSet.moveDataInfo = moveDataInfo;
            moveSet.dx = dx;
            moveSet.dy = dy;
            BaseResultInfo gstrretVal;
            try
            {
                gstrretVal = client.SendRequest(moveSet);
                gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);
                // The reply is wrapped in an XML declaration and an xmlDocument root so that
                // several sibling elements can load as one document.
                gstrretVal.ResultStr = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + gstrretVal.ResultStr + "</xmlDocument>";
                DataSet ds = new DataSet();
                Tools.GetDSFromXML(gstrretVal.ResultStr, out ds);
                List<SnapResultItem> snatRltIts = new List<SnapResultItem>();
                DataTable fearrt = ds.Tables[0].Copy();
                for (int i = 0; i < fearrt.Rows.Count; i++)
                {
                    SnapResultItem snatRltIt = new SnapResultItem();
                    // 点 maps to Point and 线 to Polyline; any other GeomType leaves geometryType
                    // unset, and that unset value is then passed to StringToGeom.
                    if (fearrt.Rows[i]["GeomType"].ToString() == "点")
                    {
                        snatRltIt.geometryType = "Point";
                    }
                    else if (fearrt.Rows[i]["GeomType"].ToString() == "线")
                    {
                        snatRltIt.geometryType = "Polyline";
                    }
                    snatRltIt.layerName = "";
                    snatRltIt.value = "";
                    snatRltIt.displayFieldName = "";
                    if (fearrt.Columns.Contains("xyPoints"))
                    {
                        string strXYPts = fearrt.Rows[i]["xyPoints"].ToString();
                        strXYPts = strXYPts.Replace(";", ",");
                        if (!string.IsNullOrEmpty(strXYPts))
                        {
                            // Moved geometry is parsed with the constant third argument 0.
                            snatRltIt.GeomTry = Filter_Con_Geom.StringToGeom(snatRltIt.geometryType, strXYPts, 0);
                        }
                    }
                    snatRltIts.Add(snatRltIt);
                }
                result.results = snatRltIts.ToArray();
            }
            catch
            {
                return null;
            }
            // The flag is checked only after parsing, and only 0 counts as failure here, unlike
            // the other methods which require exactly 1.
            if (gstrretVal.ErrFlag == 0)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// 获取连通城市部件数据
        /// </summary>
        /// <param name="ServerName">地图服务名称</param>
        /// <param name="layerID">待查找数据的LayerID</param>
        /// <param name="OID">待查找数据的OID</param>
        /// <returns>连通部件的字段集和几何对象集</returns>
        public SnapResult GetJoin(string ServerName, int  layerID, string OID)
        {
            // Returns the features joined to one feature given by layer ID and OID through
            // GVP_EditOper.GetJoin. It resolves the map through SvrTool directly, and OID must
            // parse as an integer before the request is sent.
            SnapResult result = new SnapResult();
            MapInfo map = SvrTool.GetMapInfo(ServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwJoinOper getJoin = new PwJoinOper();
            getJoin.mapName = map.LayersInfo.MapDataSource.Aux2;
            getJoin.opName = "GVP_EditOper.GetJoin";
            getJoin.layerID = layerID;
            getJoin.OID = int.Parse(OID);
            BaseResultInfo gstrretVal;
            try
            {
                gstrretVal = client.SendRequest(getJoin);
                if (gstrretVal.ErrFlag == 0)
                {
                    return null;
                }
                List<SnapResultItem> snatRltIts = new List<SnapResultItem>();
                // Every "#" in the reply becomes a space, so the separator itself never reaches
                // the XML parser.
                gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length).Replace('#', ' ');
                // The exact text UNKNOWN yields a result with an empty item array rather than
                // null.
                if (gstrretVal.ResultStr != "UNKNOWN")
                {
                    // The reply is a run of xmlRltStr documents; splitting on the closing tag,
                    // case-insensitively, removes that tag, so it is appended again before each
                    // piece is parsed. The empty piece after the last tag is skipped by the length
                    // check.
                    string[] strarr = Regex.Split(gstrretVal.ResultStr.Trim(), "</xmlRltStr>", RegexOptions.IgnoreCase);
                    for (int i = 0; i < strarr.Length; i++)
                    {
                        if (strarr[i].Length > 0)
                        {
                            DataSet ds = new DataSet();
                            strarr[i] = strarr[i] + "</xmlRltStr>";
                            MapGISCitySvr.Lawer.Base.Tools.GetDSFromXML(strarr[i], out ds);


                            #region
                            int sublaStartIndex = strarr[i].IndexOf("<LayerID>");
                            int sublaEndIndex = strarr[i].IndexOf("</LayerID>");
                            // The layer ID is cut from the raw text between the first LayerID
                            // tags. Example: "<LayerID>7</LayerID>" gives start s and end e, and
                            // the substring from s+9 of length e-s-9 is "7". A piece without both
                            // tags makes IndexOf return -1 and the parse throw, which the outer
                            // catch turns into null.
                            int newNum = int.Parse(strarr[i].Substring(sublaStartIndex + "<LayerID>".Length, sublaEndIndex - sublaStartIndex - "<LayerID>".Length));

                            SnapResultItem snatRltIt = new SnapResultItem();
                            // Each joined feature is described with its own layer's name, display
                            // field and geometry type, so one result can mix layers.
                            FeatureLayer feat = map.GetFeatureLayerByID(newNum);
                            snatRltIt.layerId = newNum.ToString();
                            snatRltIt.layerName = feat.FeatureName;
                            snatRltIt.displayFieldName = feat.DisplayField;
                            snatRltIt.geometryType = feat.GeometryType;

                            DataTable fearrt = ds.Tables[0].Copy();
                            snatRltIt.attributes.Atts = Tools.DataTable2Dictionary(fearrt.Copy(), feat.Fields, systemFields);

                            if (fearrt.Columns.Contains(snatRltIt.displayFieldName.Replace("$", "华丽的美元符号替换符").Replace("&", "华丽的邮件符号替换符").Replace("!", "华丽的惊叹号替换符")))
                            {
                                string tmpdisplayname = snatRltIt.displayFieldName.Replace("$", "华丽的美元符号替换符");
                                tmpdisplayname = tmpdisplayname.Replace("&", "华丽的邮件符号替换符");
                                tmpdisplayname = tmpdisplayname.Replace("!", "华丽的惊叹号替换符");
                                snatRltIt.value = fearrt.Rows[0][tmpdisplayname].ToString().Replace("华丽的美元符号替换符", "$");
                                snatRltIt.value = snatRltIt.value.Replace("华丽的邮件符号替换符", "&");
                                snatRltIt.value = snatRltIt.value.Replace("华丽的惊叹号替换符", "!");
                            }
                            if (fearrt.Columns.Contains("xyPoints"))
                            {
                                string strXYPts = fearrt.Rows[0]["xyPoints"].ToString();
                                strXYPts = strXYPts.Replace(";", ",");
                                if (!string.IsNullOrEmpty(strXYPts))
                                {
                                    // Joined geometry is parsed with the constant third argument
                                    // 0, as in MoveClsByOID.
                                    snatRltIt.GeomTry = Filter_Con_Geom.StringToGeom(snatRltIt.geometryType, strXYPts, 0);
                                }
                            }
                            snatRltIts.Add(snatRltIt);
                            #endregion
                        }
                    }
                }
                result.results = snatRltIts.ToArray();
            }
            catch
            {
                // Any failure anywhere in the loop discards all items built so far and returns
                // null.
                return null;
            }
            return result;
        }

        #region 外部数据导入
        /// <summary>
        /// 获取管网类名称列表
        /// </summary>
        /// <param name="mapServerName">供水GIS地图服务名称</param>
        /// <returns>管网类名称列表</returns>
        public GetNetDataResult _GetNetData(string mapServerName)
        {
            // Lists the pipe-network class names of a map through GVP_QueryOper.GetNetData. Unlike
            // the edit methods, failures are reported in the returned object, with the exception
            // message or the server's RtnCode, instead of as null.
            GetNetDataResult netDataResult = new GetNetDataResult();
            MapInfo map = _GetMapInfo(mapServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwGetNetData goupNetData = new PwGetNetData();
            goupNetData.opName = "GVP_QueryOper.GetNetData";
            goupNetData.mapName = map.LayersInfo.MapDataSource.Aux2;
            BaseResultInfo gstrretVal;
            try
            {
                gstrretVal = client.SendRequest(goupNetData);
            }
            catch (Exception ex)
            {
                netDataResult.success = false;
                netDataResult.message = ex.Message;
                return netDataResult;
            }
            if (gstrretVal.ErrFlag != 1)
            {
                netDataResult.success = false;
                netDataResult.message = gstrretVal.RtnCode;
                return netDataResult;
            }
            else
            {
                gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);
                // The reply is a comma-separated list of names; e.g. "A,B" gives ["A","B"], and an
                // empty reply gives a list with one empty name.
                netDataResult.netClassNameList = gstrretVal.ResultStr.Split(',').ToList();
                netDataResult.success = true;
                return netDataResult;
            }
        }

        /// <summary>
        /// 获取管网类信息
        /// </summary>
        /// <param name="mapServerName">供水GIS地图服务名称</param>
        /// <param name="pipeNetName">管网类名称</param>
        /// <returns>管网类包含图层及字段信息</returns>
        public GetNetInfoResult _GetNetInfo(string mapServerName, string pipeNetName)
        {
            // Returns the layers of one pipe network with their fields through
            // GVP_QueryOper.GetNetDataInfo, grouping the reply's flat rows by layer name.
            GetNetInfoResult netInfoResult = new GetNetInfoResult();
            MapInfo map = _GetMapInfo(mapServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwGetNetInfo netInfo = new PwGetNetInfo();
            netInfo.opName = "GVP_QueryOper.GetNetDataInfo";
            netInfo.mapName = map.LayersInfo.MapDataSource.Aux2;
            netInfo.strNetName = pipeNetName;
            BaseResultInfo gstrretVal;
            DataSet ds;
            try
            {
                gstrretVal = client.SendRequest(netInfo);
            }
            catch (Exception ex)
            {
                netInfoResult.success = false;
                netInfoResult.message = ex.Message;
                return netInfoResult;
            }
            if (gstrretVal.ErrFlag != 1)
            {
                netInfoResult.success = false;
                netInfoResult.message = gstrretVal.RtnCode;
                return netInfoResult;
            }
            else
            {
                gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);
                ds = new DataSet();
                Tools.GetDSFromXML(gstrretVal.ResultStr, out ds);
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // Columns are read by position: 0 layer name, 1 layer type, 2 field name, 3
                    // field alias; the reply's column names are not used.
                    string layerName = ds.Tables[0].Rows[i][0].ToString();
                    string layerType = ds.Tables[0].Rows[i][1].ToString();
                    string fieldName = ds.Tables[0].Rows[i][2].ToString();
                    string fieldAlias = ds.Tables[0].Rows[i][3].ToString();

                    bool isHaveLayer = false;
                    // Fields are grouped by layer name. Example: rows (A,t,f1), (A,t,f2), (B,u,g1)
                    // give layer A with f1 and f2 and layer B with g1. The type of later rows for
                    // an existing layer is ignored, and a layer is added only when no match was
                    // found.
                    foreach (Layer item in netInfoResult.layerList)
                    {
                        if (item.layerName == layerName)
                        {
                            item.fieldList.Add(new Field(fieldName, fieldAlias));
                            isHaveLayer = true;
                        }
                    }
                    if (!isHaveLayer)
                    {
                        Layer newLayer = new Layer();
                        newLayer.layerName = layerName;
                        newLayer.layerType = layerType;
                        newLayer.fieldList.Add(new Field(fieldName, fieldAlias));
                        netInfoResult.layerList.Add(newLayer);
                    }

                }
                netInfoResult.success = true;
            }
            return netInfoResult;
        }

        /// <summary>
        /// 获取外部数据本地文件结构
        /// </summary>
        /// <param name="mapServerName">供水GIS地图服务名称</param>
        /// <param name="dotFileName">点文件名称</param>
        /// <param name="lineFileName">线文件名称</param>
        /// <returns>外部数据本地文件结构</returns>
        public GetFileStructResult _GetFileStruct(string mapServerName, string dotFileName, string lineFileName)
        {
            // Reads the header lines of an uploaded point file and line file and collects the
            // distinct values of the point file's 组分类型 column. No GIS request is made; both files
            // are read from the PipeDataFile folder under the upload path.
            GetFileStructResult fileResult = new GetFileStructResult();
            // The upload path is joined by plain concatenation, so it must end with a directory
            // separator for PipeDataFile to land inside it.
            string pipeDataFolder = EnvironmentTool.OutFilesUploadPath + "PipeDataFile\\";
            string dotFilePath = pipeDataFolder + dotFileName;
            string lineFilePath = pipeDataFolder + lineFileName;
            // A name that resolves outside the PipeDataFile folder is reported the same way as a
            // missing file.
            if (!IsInsideFolder(pipeDataFolder, dotFilePath) || !File.Exists(dotFilePath))
            {
                fileResult.success = false;
                fileResult.message = "未找到点文件：" + dotFileName;
                return fileResult;
            }
            if (!IsInsideFolder(pipeDataFolder, lineFilePath) || !File.Exists(lineFilePath))
            {
                fileResult.success = false;
                fileResult.message = "未找到线文件：" + lineFileName;
                return fileResult;
            }
            // Lines are split on "\n" and each has a trailing "\r" trimmed, so files with either
            // line ending give the same fields.
            string[] dotData = System.IO.File.ReadAllText(dotFilePath, System.Text.Encoding.Default).Split('\n');
            string[] lineData = System.IO.File.ReadAllText(lineFilePath, System.Text.Encoding.Default).Split('\n');
            int dotTypeIndex = 0;
            fileResult.dotFieldList = dotData[0].TrimEnd('\r').Split(',').ToList();
            fileResult.lineFieldList = lineData[0].TrimEnd('\r').Split(',').ToList();

            // The loop does not stop at a match, so the last column named 组分类型 wins; if none
            // matches, index 0 is used and the first column's values are collected.
            for (int i = 0; i < fileResult.dotFieldList.Count; ++i)
            {
                if (fileResult.dotFieldList[i] == "组分类型")
                {
                    dotTypeIndex = i;
                }
            }
            // Row 0 is the header and is skipped; empty lines are skipped as well. Each other row
            // must have at least dotTypeIndex+1 comma-separated values or the index read throws.
            for (int i = 1; i < dotData.Length; ++i)
            {
                if (dotData[i].Length > 0)
                {
                    string[] rdata = dotData[i].TrimEnd('\r').Split(',');
                    string nowTypeValue = rdata[dotTypeIndex];
                    bool isHaveType = false;
                    // Distinct values are kept in first-seen order by a linear search of the list;
                    // e.g. values X, Y, X give [X, Y].
                    for (int j = 0; j < fileResult.dotTypeList.Count; ++j)
                    {
                        if (nowTypeValue == fileResult.dotTypeList[j])
                        {
                            isHaveType = true;
                        }
                    }
                    if (!isHaveType)
                    {
                        fileResult.dotTypeList.Add(nowTypeValue);
                    }
                }
            }
            fileResult.success = true;
            return fileResult;
        }

        /// <summary>
        /// 判断文件路径是否位于指定目录之内
        /// </summary>
        /// <param name="folder">目录</param>
        /// <param name="filePath">文件路径</param>
        /// <returns>是否位于目录之内</returns>
        private static bool IsInsideFolder(string folder, string filePath)
        {
            try
            {
                // Both paths are resolved with GetFullPath, and the folder gets exactly one
                // trailing separator so a sibling such as "PipeDataFileX" does not count as
                // inside. Example: folder "C:\Up\PipeDataFile" and file
                // "C:\Up\PipeDataFile\..\a.csv" resolve to "C:\Up\PipeDataFile\" and
                // "C:\Up\a.csv", giving false. An empty folder means the current directory.
                string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(filePath);
                // The prefix test ignores case, and any exception while resolving either path
                // gives false.
                return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 外部数据校验
        /// </summary>
        /// <param name="mapServerName">供水GIS地图服务名称</param>
        /// <param name="dotFileName">点文件名称</param>
        /// <param name="lineFileName">线文件名称</param>
        /// <returns>外部数据是否可导入</returns>
        public OuterDataCheckResult _OuterDataCheck(string mapServerName, string dotFileName, string lineFileName, string checkAll, string checkType)
        {
            // Asks the GIS server to check an uploaded point and line file, which it reaches
            // through HTTP URLs built from the IP app setting. A clean check returns a new execute
            // ID in message; a failed check returns the server's error lines.
            OuterDataCheckResult checkResult = new OuterDataCheckResult();
            MapInfo map = _GetMapInfo(mapServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwOuterDataCheck dataCheck = new PwOuterDataCheck();
            dataCheck.opName = "GVP_EditOper.G_OuterDataCheck";
            dataCheck.mapName = map.LayersInfo.MapDataSource.Aux2;
            // File names are appended to the fixed upload path as given, and the plain names are
            // also sent separately below.
            dataCheck.strDotUrl = @"http://" + ConfigurationManager.AppSettings["IP"] + @"/BufFile/OutFiles/UpLoadFiles/PipeDataFile/" + dotFileName;
            dataCheck.strLinUrl = @"http://" + ConfigurationManager.AppSettings["IP"] + @"/BufFile/OutFiles/UpLoadFiles/PipeDataFile/" + lineFileName;
            dataCheck.strDotFileName = dotFileName;
            dataCheck.strLinFileName = lineFileName;
            // checkAll must be an integer string; int.Parse throws before the request is sent.
            dataCheck.bCheckAll = int.Parse(checkAll);
            dataCheck.strCheckType = checkType;
            BaseResultInfo gstrretVal;
            try
            {
                gstrretVal = client.SendRequest(dataCheck);
            }
            catch (Exception ex)
            {
                checkResult.success = false;
                checkResult.message = ex.Message;
                return checkResult;
            }
            if (gstrretVal.ErrFlag != 1)
            {
                checkResult.success = false;
                checkResult.message = gstrretVal.RtnCode;
                return checkResult;
            }
            else
            {
                // No returned data means the check passed: a fresh GUID becomes the execute ID,
                // registered with state "0" so the later import call can find it.
                if (gstrretVal.rtnData == null)
                {
                    checkResult.success = true;
                    checkResult.checkResult = true;
                    checkResult.message = Guid.NewGuid().ToString();
                    ExecuteState.stateList.Add(checkResult.message, "0");
                }
                else
                {
                    gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);
                    checkResult.success = true;
                    checkResult.checkResult = false;
                    // Error text has "\r" replaced by spaces, trailing "\n" trimmed, then is split
                    // on "\n". Example: "e1\r\ne2\r\n" gives ["e1 ", "e2 "].
                    checkResult.checkErrList = gstrretVal.ResultStr.Replace('\r', ' ').TrimEnd('\n').Split('\n').ToList();
                }
            }
            return checkResult;
        }

        /// <summary>
        /// 外部数据导入
        /// </summary>
        /// <param name="mapServerName">供水GIS地图服务名称</param>
        /// <param name="dotFileName">点文件名称</param>
        /// <param name="lineFileName">线文件名称</param>
        /// <param name="dateType">日期类型</param>
        /// <param name="netName">管网类名称</param>
        /// <returns>外部数据导入结果</returns>
        public OuterDataImportResult _OuterDataImport(string mapServerName, string dotFileName, string lineFileName, string dateType, string netName, string layerMap, string executeID)
        {
            // Imports the checked files through GVP_EditOper.G_OuterDataImport and records
            // progress under executeID: "1" while running, then the exception message or RtnCode
            // on failure, or "2" on success.
            OuterDataImportResult importResult = new OuterDataImportResult();
            // The state is written before the map lookup, so an unknown service throws while the
            // ID still reads "1".
            ExecuteState.stateList[executeID] = "1";
            MapInfo map = _GetMapInfo(mapServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwOuterDataImportOper dataImport = new PwOuterDataImportOper();
            dataImport.opName = "GVP_EditOper.G_OuterDataImport";
            dataImport.mapName = map.LayersInfo.MapDataSource.Aux2;
            // Unlike the check, the plain file names are sent here rather than HTTP URLs.
            dataImport.strDotUrl = dotFileName;
            dataImport.strLinUrl = lineFileName;
            dataImport.nImportType = 1;
            dataImport.nDateFldType = int.Parse(dateType);
            dataImport.strNetName = netName;
            dataImport.strLayerMap = layerMap;
            BaseResultInfo gstrretVal;
            try
            {
                gstrretVal = client.SendRequest(dataImport);
            }
            catch (Exception ex)
            {
                ExecuteState.stateList[executeID] = ex.Message;
                importResult.success = false;
                importResult.message = ex.Message;
                return importResult;
            }
            if (gstrretVal.ErrFlag != 1)
            {
                ExecuteState.stateList[executeID] = gstrretVal.RtnCode;
                importResult.success = false;
                importResult.message = gstrretVal.RtnCode;
                return importResult;
            }
            else
            {
                // With no returned data, ResultStr keeps whatever the reply object already held,
                // and that value becomes the message.
                if (gstrretVal.rtnData != null)
                {
                    gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);
                }
                ExecuteState.stateList[executeID] = "2";//2 表示执行完成
                importResult.success = true;
                importResult.message = gstrretVal.ResultStr;

            }
            return importResult;
        }

        /// <summary>
        /// 增加字段名称用来判断某个字段是否更改过 在这次导入之前发生过变化的字段就不会导入
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="dotFileName"></param>
        /// <param name="lineFileName"></param>
        /// <param name="dateType"></param>
        /// <param name="netName"></param>
        /// <param name="layerMap"></param>
        /// <param name="executeID"></param>
        /// <param name="strLastModifyFlds"></param>
        /// <returns></returns>
        public OuterDataImportResult _OuterDataImport2(string mapServerName, string dotFileName, string lineFileName, string dateType, string netName, string layerMap, string executeID,string strLastModifyFlds)
        {
            // Same flow as _OuterDataImport, but sends GVP_EditOper.G_GatherDataImport and, when
            // given, a list of last-modify field names that the server compares before importing.
            OuterDataImportResult importResult = new OuterDataImportResult();
            ExecuteState.stateList[executeID] = "1";
            MapInfo map = _GetMapInfo(mapServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwOuterDataImportOper dataImport = new PwOuterDataImportOper();
            dataImport.opName = "GVP_EditOper.G_GatherDataImport";//搜集数据导入的接口函数
            dataImport.mapName = map.LayersInfo.MapDataSource.Aux2;
            dataImport.strDotUrl = dotFileName;
            dataImport.strLinUrl = lineFileName;
            dataImport.nImportType = 1;
            dataImport.nDateFldType = int.Parse(dateType);
            dataImport.strNetName = netName;
            dataImport.strLayerMap = layerMap;
            // The field list is sent only when it holds non-whitespace text; otherwise the request
            // keeps its default.
            if (!string.IsNullOrWhiteSpace(strLastModifyFlds))
                dataImport.strLastModifyFlds = strLastModifyFlds;
            BaseResultInfo gstrretVal;
            try
            {
                gstrretVal = client.SendRequest(dataImport);
            }
            catch (Exception ex)
            {
                ExecuteState.stateList[executeID] = ex.Message;
                importResult.success = false;
                importResult.message = ex.Message;
                return importResult;
            }
            if (gstrretVal.ErrFlag != 1)
            {
                ExecuteState.stateList[executeID] = gstrretVal.RtnCode;
                importResult.success = false;
                importResult.message = gstrretVal.RtnCode;
                return importResult;
            }
            else
            {
                if (gstrretVal.rtnData != null)
                {
                    gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);
                }
                ExecuteState.stateList[executeID] = "2";//2 表示执行完成
                importResult.success = true;
                importResult.message = gstrretVal.ResultStr;

            }
            return importResult;
        }
        #endregion


        /// <summary>
        /// 外部数据校验
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="dotFileName"></param>
        /// <param name="lineFileName"></param>
        /// <param name="checkAll"></param>
        /// <param name="checkType"></param>
        /// <returns></returns>
        public OuterDataCheckResult _OuterDataCheckNew(string mapServerName, string dotFileName, string lineFileName, string checkAll, string checkType)
        {
            // Same check as _OuterDataCheck, but the file server address comes from GetServerUrl
            // for the site named in the Civ-Site request header instead of the IP app setting.
            OuterDataCheckResult checkResult = new OuterDataCheckResult();
            // The header must be present: a missing Civ-Site header gives null, and ToString on it
            // throws before any work is done.
            string siteCode = WebOperationContext.Current.IncomingRequest.Headers["Civ-Site"].ToString();

            // The address is looked up before the map, so an unreachable main server fails the
            // call even for a valid service name.
            string ip = GetServerUrl(siteCode);

            MapInfo map = _GetMapInfo(mapServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwOuterDataCheck dataCheck = new PwOuterDataCheck();
            dataCheck.opName = "GVP_EditOper.G_OuterDataCheck";
            dataCheck.mapName = map.LayersInfo.MapDataSource.Aux2;
            dataCheck.strDotUrl = @"http://" + ip + @"/BufFile/OutFiles/UpLoadFiles/PipeDataFile/" + dotFileName;
            dataCheck.strLinUrl = @"http://" + ip + @"/BufFile/OutFiles/UpLoadFiles/PipeDataFile/" + lineFileName;
            dataCheck.strDotFileName = dotFileName;
            dataCheck.strLinFileName = lineFileName;
            dataCheck.bCheckAll = int.Parse(checkAll);
            dataCheck.strCheckType = checkType;
            BaseResultInfo gstrretVal;
            try
            {
                gstrretVal = client.SendRequest(dataCheck);
            }
            catch (Exception ex)
            {
                checkResult.success = false;
                checkResult.message = ex.Message;
                return checkResult;
            }
            if (gstrretVal.ErrFlag != 1)
            {
                checkResult.success = false;
                checkResult.message = gstrretVal.RtnCode;
                return checkResult;
            }
            else
            {
                if (gstrretVal.rtnData == null)
                {
                    checkResult.success = true;
                    checkResult.checkResult = true;
                    checkResult.message = Guid.NewGuid().ToString();
                    ExecuteState.stateList.Add(checkResult.message, "0");
                }
                else
                {
                    gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);
                    checkResult.success = true;
                    checkResult.checkResult = false;
                    checkResult.checkErrList = gstrretVal.ResultStr.Replace('\r', ' ').TrimEnd('\n').Split('\n').ToList();
                }
            }
            return checkResult;
        }

        /// <summary>
        /// 外部数据导入（新服务器）
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="dotFileName"></param>
        /// <param name="lineFileName"></param>
        /// <param name="dateType"></param>
        /// <param name="netName"></param>
        /// <param name="layerMap"></param>
        /// <param name="executeID"></param>
        /// <returns></returns>
        public OuterDataImportResult _OuterDataImportNew(string mapServerName, string dotFileName, string lineFileName, string dateType, string netName, string layerMap, string executeID)
        {

            // Imports through GVP_EditOper.G_OuterDataImportNew while guarding the site with its
            // shared GIS state. The call proceeds only when that state is "0", then marks both the
            // site and executeID "1", sets both to "3" on success and back to "0" on any failure.
            OuterDataImportResult importResult = new OuterDataImportResult();
            string siteCode = WebOperationContext.Current.IncomingRequest.Headers["Civ-Site"].ToString();

            try
            {
                RemoteEndpointMessageProperty remoteProperty = OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
                string ip = remoteProperty.Address;
                int port = remoteProperty.Port;

                string gisState = GetGisState(siteCode);
                string tempIP = GetServerUrl(siteCode);

                // A missing or non-"0" state rejects the call before executeID or the site state
                // is touched, and the message carries the state found.
                if (string.IsNullOrWhiteSpace(gisState) || gisState != "0")
                {
                    importResult.success = false;
                    importResult.message = "GIS状态为：" + gisState;
                    return importResult;
                }

                ExecuteState.stateList[executeID] = "1";
                SetGisState(siteCode, "1");

                MapInfo map = _GetMapInfo(mapServerName);
                if (map == null)
                {
                    // This FaultException is caught by the catch below, so an unknown service
                    // resets the states to "0" and is returned as a failure message instead of
                    // propagating.
                    throw new FaultException("服务不存在");
                }
                GisSeverClient client = new GisSeverClient();
                client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
                PwOuterDataImportOper dataImport = new PwOuterDataImportOper();
                dataImport.opName = "GVP_EditOper.G_OuterDataImportNew";
                dataImport.mapName = map.LayersInfo.MapDataSource.Aux2;
                // The import receives HTTP URLs on the site's file server, unlike _OuterDataImport
                // which sends the plain names.
                dataImport.strDotUrl = @"http://" + tempIP + @"/BufFile/OutFiles/UpLoadFiles/PipeDataFile/" + dotFileName;
                dataImport.strLinUrl = @"http://" + tempIP + @"/BufFile/OutFiles/UpLoadFiles/PipeDataFile/" + lineFileName;
                dataImport.nImportType = 1;
                dataImport.nDateFldType = int.Parse(dateType);
                dataImport.strNetName = netName;
                dataImport.strLayerMap = layerMap;
                BaseResultInfo gstrretVal;

                gstrretVal = client.SendRequest(dataImport);

                if (gstrretVal.ErrFlag != 1)
                {
                    // A server-side failure resets both states to "0", so the site can import
                    // again, and executeID reads "0" rather than an error text.
                    ExecuteState.stateList[executeID] = "0";
                    SetGisState(siteCode, "0");

                    importResult.success = false;
                    importResult.message = gstrretVal.RtnCode;
                    return importResult;
                }
                if (gstrretVal.rtnData != null)
                    gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);
                ExecuteState.stateList[executeID] = "3";
                SetGisState(siteCode, "3");
                 
                importResult.success = true;
                importResult.message = gstrretVal.ResultStr;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the state lookup or from GetServerUrl, resets
                // both states to "0"; if SetGisState itself throws here, that exception leaves the
                // method.
                ExecuteState.stateList[executeID] = "0";
                SetGisState(siteCode, "0");

                importResult.success = false;
                importResult.message = ex.Message;
                return importResult;
            }
            return importResult;
        }




        #region 访问地理库数据库外部数据的方法
        /// <summary>
        /// 获取主服务器的IP地址
        /// </summary>
        /// <param name="mainserver"></param>
        /// <param name="constr"></param>
        public void GetMainserver(ref string mainserver, ref string constr)
        {
            // The configuration root is the parent of the application base folder: BaseDirectory
            // ends with a separator, so the first GetParent only drops it. Example: base
            // "C:\site\bin\" gives "C:\site\bin", then "C:\site".
            string dllpath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
            string appXmlPath = dllpath + "\\ConfCenter\\app.xml";
            // The solution name from app.xml selects which ConfCenter subfolder holds
            // ConnectionString.xml.
            string solutionName = GetXmlValue(appXmlPath, "/configuration/solutionname");

            XDocument xdoc = XDocument.Load(dllpath + "\\ConfCenter\\" + solutionName + "\\ConnectionString.xml");
            // Only direct children of the root are read; a later duplicate element overwrites an
            // earlier one, and a missing element leaves the caller's value unchanged.
            foreach (var item in xdoc.Root.Elements())
            {
                if (item.Name.LocalName == "mainserver")
                {
                    mainserver = item.Value;
                }
                else if (item.Name.LocalName == "workflow")
                {
                    constr = item.Value;
                }
            }
        }

        /// <summary>
        /// 根据站点编号获取服务器地址
        /// </summary>
        /// <param name="site"></param>
        /// <returns></returns>
        public string GetServerUrl(string site)
        {
            // Returns the server address for a site as reported by the main server's GetServerUrl
            // endpoint, with the JSON string reply deserialised. With no main server configured,
            // it returns an empty string without any request.
            string mainserver = "";
            string constr = "";
            string result = "";

            try
            {
                GetMainserver(ref mainserver, ref constr);
                if (!string.IsNullOrEmpty(mainserver))
                {
                    WebClient wc = new WebClient();
                    // The site code is inserted into the query string as given, without URL
                    // encoding.
                    string url = string.Format("{0}/CityInterface/rest/services.svc/GetServerUrl?site={1}", mainserver, site);
                    Stream stream = wc.OpenRead(url);
                    StreamReader sr = new StreamReader(stream);
                    result = JsonConvert.DeserializeObject<string>(sr.ReadToEnd());
                    sr.Close();
                    stream.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 获取GIS状态
        /// </summary>
        /// <param name="site">站点编号</param>
        /// <returns></returns>
        public string GetGisState(string site)
        {
            // Reads a site's GIS state from the main server's GetGisState endpoint when one is
            // configured; otherwise it queries the site resource table over the workflow
            // connection string.
            string mainserver = "";
            string constr = "";
            string result = "";
            string url = "";

            try
            {
                GetMainserver(ref mainserver, ref constr);
                if (!string.IsNullOrEmpty(mainserver))
                {
                    WebClient wc = new WebClient();
                    url = string.Format("{0}/CityInterface/rest/services.svc/GetGisState?site={1}", mainserver, site);
                    Stream stream = wc.OpenRead(url);
                    StreamReader sr = new StreamReader(stream);
                    result = JsonConvert.DeserializeObject<string>(sr.ReadToEnd());
                    sr.Close();
                    stream.Close();
                }
                else
                {
                    using (SqlConnection conn = new SqlConnection(constr))
                    {
                        conn.Open();
                        using (SqlCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = "select GIS状态 from CIV_门户_站点资源表 where 站点代码 = @site";
                            // The site is passed as a parameter, with null sent as an empty
                            // string.
                            cmd.Parameters.AddWithValue("@site", site ?? "");
                            object oj = cmd.ExecuteScalar();
                            // No row gives an empty string, and a database NULL also becomes an
                            // empty string through ToString, which _OuterDataImportNew treats as a
                            // rejected state.
                            result = oj == null ? "" : oj.ToString();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 设置GIS状态
        /// </summary>
        /// <param name="site">站点编号</param>
        /// <param name="gisState">GIS状态</param>
        /// <returns>是否设置成功</returns>
        public bool SetGisState(string site, string gisState)
        {
            // Writes a site's GIS state through the main server's SetGisState endpoint when one is
            // configured, otherwise by updating the site resource table directly.
            bool result = false;
            string mainserver = "";
            string constr = "";
            string url = "";

            try
            {
                GetMainserver(ref mainserver, ref constr);
                if (!string.IsNullOrEmpty(mainserver))
                {
                    WebClient wc = new WebClient();
                    url = string.Format("{0}/CityInterface/rest/services.svc/SetGisState?site={1}&gisstate={2}", mainserver, site, gisState);
                    Stream stream = wc.OpenRead(url);
                    StreamReader sr = new StreamReader(stream);
                    // The endpoint's JSON boolean reply becomes the result unchanged.
                    result = JsonConvert.DeserializeObject<bool>(sr.ReadToEnd());
                    sr.Close();
                    stream.Close();
                }
                else
                {
                    using (SqlConnection conn = new SqlConnection(constr))
                    {
                        conn.Open();
                        using (SqlCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = "update CIV_门户_站点资源表 set GIS状态 = @gisState where 站点代码 = @site";
                            cmd.Parameters.AddWithValue("@gisState", gisState ?? "");
                            cmd.Parameters.AddWithValue("@site", site ?? "");

                            // Success means exactly one row changed. Example: no row for the site
                            // gives false, and two rows for the same site also give false even
                            // though both were updated.
                            result = cmd.ExecuteNonQuery() == 1;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
        /// <summary>
        /// 读取xml文件中指定节点的内容
        /// </summary>
        /// <param name="path"></param>
        /// <param name="xmlStr"></param>
        /// <returns></returns>
        public  string GetXmlValue(string path, string xmlStr)
        {
            // Loads the XML file, selects one node by the XPath in xmlStr and returns its inner
            // XML; a path that matches nothing makes SelectSingleNode return null and the InnerXml
            // read throw.
            XmlDocument xmldoc = new XmlDocument();
            XmlReaderSettings settings = new XmlReaderSettings();
            // Skipping comments keeps commented-out text out of the returned InnerXml, so a
            // commented line inside the node cannot change the value.
            settings.IgnoreComments = true;//忽略文档里面的注释
            XmlReader reader = XmlReader.Create(path, settings);
            xmldoc.Load(reader);
            return xmldoc.SelectSingleNode(xmlStr).InnerXml;
        }

        #endregion

        /// <summary>
        /// 查询外部数据导入的执行状态
        /// </summary>
        /// <param name="executeID"></param>
        /// <returns>方法执行情况</returns>
        public string _QueryState(string executeID)
        {
            // Returns the progress text for an execute ID: "0" after a passed check, "1" while
            // importing, "2" or "3" when an import finished, or an error text. If the lookup
            // throws, its exception message is returned in place of a state.
            try
            {
                return ExecuteState.stateList[executeID];
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 同步测试
        /// </summary>
        /// <param name="executeID"></param>
        /// <returns></returns>
        public int _StateTest(string executeID)
        {
            // Registers the ID as "start", blocks the calling thread for 20 seconds, then sets
            // "end", so _QueryState can be seen to change during the wait.
            ExecuteState.stateList.Add(executeID, "start");
            Thread.Sleep((20000));
            ExecuteState.stateList[executeID] = "end";
            return 1;
        }

        /// <summary>
        /// 在线路图层和线路上打断线
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="lineLayerID"></param>
        /// <param name="lineLayerOID"></param>
        /// <param name="pointLayerID"></param>
        /// <param name="pointLayerOID"></param>
        /// <returns></returns>
        public bool _interrupt(string ServerName, string lineLayerID, string lineLayerOID, string pointLayerID, string pointLayerOID)
        {
            // Cuts a line feature at a node feature through GVP_EditOper.CutLineByNod; the two
            // layer IDs and OIDs must be numeric text, and a parse failure throws before the
            // request is sent. The result maps to true or false as in _Del.
            MapInfo map = _GetMapInfo(ServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwCutLineByNodOper del = new PwCutLineByNodOper();
            del.opName = "GVP_EditOper.CutLineByNod";
            del.mapName = map.LayersInfo.MapDataSource.Aux2;
            del.nLinLayerID =(Int32) Convert.ToInt32(lineLayerID);
            del.nLinOID = int.Parse(lineLayerOID);
            del.nNodLayerID = Convert.ToInt32(pointLayerID);
            del.nNodOID = int.Parse(pointLayerOID);
            BaseResultInfo gstrretVal;
            try
            {
                gstrretVal = client.SendRequest(del);
            }
            catch
            {
                return false;
            }
            if (gstrretVal.ErrFlag != 1)
            {
                return false;
            }
            else
            {
                gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);
            }
            return true;
        }

        /// <summary>
        /// 修改图层要素颜色
        /// </summary>
        /// <param name="ServerName">地图服务名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="strNums">OID组</param>
        /// <param name="color">颜色</param>
        /// <returns>修改结果</returns>
        public bool EditLayerColor(string ServerName, int layerId, string strNums, int color)
        {
            // Sets the colour of the features named in strNums on one layer through
            // GVP_EditOper.EditColor; the OID list and colour value are passed through unchanged,
            // and the result is true only for a successful send with ErrFlag 1.
            MapInfo map = _GetMapInfo(ServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            PwEditColorOper edit = new PwEditColorOper();
            edit.opName = "GVP_EditOper.EditColor";
            edit.mapName = map.LayersInfo.MapDataSource.Aux2;
            edit.nLayerID = layerId;
            edit.strNums = strNums;
            edit.nColor = color;
            BaseResultInfo gstrretVal;
            try
            {
                gstrretVal = client.SendRequest(edit);
            }
            catch
            {
                return false;
            }
            if (gstrretVal.ErrFlag != 1)
            {
                return false;
            }
            else
            {
                gstrretVal.ResultStr = Encoding.Default.GetString(gstrretVal.rtnData, 0, gstrretVal.rtnData.Length);
            }
            return true;
        }

        #endregion
    }
}
