using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Xml.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Map;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using PwMapDispOpr = Peldavia.MapGISCitySvr.OGC.PwMapDispOpr;
using Maps = Peldavia.MapGISCitySvr.Lawer.Map;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// What the Map plug-in uses and none of its files holds: the system fields its attribute tables leave out (as
    /// its sibling plug-ins 236, 237, 252 and 273 name them), and the members of 313's IMapFactory for dynamic
    /// annotations and isobars, written from the requests that the Lawer's map client sends for the same work
    /// (GVP_MapServer.GetDynamicAnnotationListEx, GetDynamicAnnotationMapEx) and from the plug-in's own request for
    /// isobars (PwXianNingPressLine, drawn as 264's pressure lines are: GVP_PressLine.DrawPressLine) and labels
    /// (PwDispLabelInfo, which no part sends: its operation is named here GVP_MapServer.GetDispLabel, after the
    /// service's own). The theme list answers that it is not yet written: the Lawer's map client's GetThemeLst is empty
    /// and no file tells what a map's themes are.
    /// </summary>
    public partial class Map
    {
        private string[] systemFields = { "LayerID", "OID", "ElemID", "MediaFlag", "AuxFlag" };

        /// <summary>
        /// The labels of the layer in the box (xmin,ymin,xmax,ymax) for a picture of width by height pixels, asked of
        /// the GIS server with the plug-in's own label request (PwDispLabelInfo): each label's text, place, box and angle.
        /// </summary>
        public GetDispLabelOperResult _GetDispLabel(string mapServerName, string layerID, string bbox, string height, string width)
        {
            GetDispLabelOperResult result = new GetDispLabelOperResult();
            Maps.MapInfo svr = SvrTool.GetMapInfo(mapServerName);
            if (svr == null)
            {
                result.Message = "服务不存在";
                return result;
            }
            string[] box = (bbox ?? "").Split(',');
            if (box.Length != 4)
            {
                result.Message = "范围参数非法";
                return result;
            }
            PwDispLabelInfo request = new PwDispLabelInfo { opName = "GVP_MapServer.GetDispLabel", strLayerID = layerID, nHeight = height, nWidth = width };
            request.rect.xmin = box[0];
            request.rect.ymin = box[1];
            request.rect.xmax = box[2];
            request.rect.ymax = box[3];
            BaseResultInfo reply = SendToGisServer(svr, request);
            if (reply == null || reply.ErrFlag != 1)
            {
                result.Message = reply == null ? "获取GisServer信息错误" : reply.ErrDisc;
                return result;
            }
            string text = Encoding.Default.GetString(reply.rtnData, 0, reply.rtnData.Length);
            LayerLabelInfo layer = new LayerLabelInfo { LayerID = layerID };
            foreach (XElement row in XElement.Parse(text.Substring(text.IndexOf('#') + 1)).Elements())
            {
                layer.LabelInfoData.Add(new LabelInfo
                {
                    Text = (string)row.Element("Text"),
                    X = (string)row.Element("X"),
                    Y = (string)row.Element("Y"),
                    XMin = (string)row.Element("XMin"),
                    XMax = (string)row.Element("XMax"),
                    YMin = (string)row.Element("YMin"),
                    YMax = (string)row.Element("YMax"),
                    Angle = (string)row.Element("Angle")
                });
            }
            result.LayerInfoData.Add(layer);
            result.Success = "true";
            return result;
        }

        public GetThemeListOperResult _GetThemeList(string mapServerName, string userid = "")
        {
            throw new NotImplementedException("Map._GetThemeList is not yet written");
        }

        /// <summary>The map's layers that the GIS server gives dynamic annotations, among those the user may see.</summary>
        public GetDynamicAnnotationListOperResult _GetDynamicAnnotationList(string mapServerName, string userid = "")
        {
            GetDynamicAnnotationListOperResult result = new GetDynamicAnnotationListOperResult { mapServerName = mapServerName };
            Maps.MapInfo mapInfo = _GetMapInfo(mapServerName, userid);
            if (mapInfo == null)
            {
                result.message = "服务不存在";
                return result;
            }
            BaseResultInfo reply = SendToGisServer(mapInfo, new BaseSerialOper { opName = "GVP_MapServer.GetDynamicAnnotationListEx" });
            if (reply == null || reply.ErrFlag != 1)
            {
                result.message = reply == null ? "获取GisServer信息错误" : reply.ErrDisc;
                return result;
            }
            XElement rows = XElement.Parse("<xmlDocument>" + Encoding.Default.GetString(reply.rtnData, 0, reply.rtnData.Length) + "</xmlDocument>");
            foreach (XElement row in rows.Elements())
            {
                string id = (string)row.Element("LayerID");
                if (mapInfo.Layers.Exists(l => l.ID == id))
                {
                    result.dynamicAnnotationLayers.Add(new DynamicAnnotationLayer { layerID = id, layerName = (string)row.Element("LayerName") });
                }
            }
            result.success = true;
            return result;
        }

        /// <summary>The map of the box with the dynamic annotations of its layers drawn.</summary>
        public Stream _DynamicAnnotationMapExport(Maps.ExportInputCon exportinputcon, string themeState)
        {
            Maps.MapInfo svr = SvrTool.GetMapInfo(exportinputcon.MapServer);
            if (svr == null)
            {
                throw new FaultException("服务不存在");
            }
            PwMapDispOpr layerOpr = new PwMapDispOpr();
            layerOpr.opName = "GVP_MapServer.GetDynamicAnnotationMapEx";
            layerOpr.rcBox.xmin = exportinputcon.Bbox.XMin;
            layerOpr.rcBox.ymin = exportinputcon.Bbox.YMin;
            layerOpr.rcBox.xmax = exportinputcon.Bbox.XMax;
            layerOpr.rcBox.ymax = exportinputcon.Bbox.YMax;
            layerOpr.nHeight = exportinputcon.ImageFormat.Height;
            layerOpr.nWidth = exportinputcon.ImageFormat.Weight;
            layerOpr.strThemeState = themeState;
            layerOpr.bDynDispLabel = 1;
            layerOpr.strAnnotation = "all";
            layerOpr.strImgType = exportinputcon.ImageFormat.Format.ToUpper();
            List<int> shown = new List<int>(exportinputcon.Layers.GetLayerIDs(svr.LayersInfo));
            layerOpr.strLayerState = string.Concat(svr.Layers.Select((l, i) => shown.Contains(i) ? "1," : "0,"));
            return MapPicture(SendToGisServer(svr, layerOpr), exportinputcon.ImageFormat);
        }

        /// <summary>
        /// The isobar map of the box: the layers named (comma-separated) drawn by the values of their fields
        /// (fieldNames, in the same order). size is "width,height" (a single value keeps the default size).
        /// </summary>
        public Stream _IsobarExport(string mapServerName, string bbox, string size, string layers, string fieldNames)
        {
            Maps.MapInfo svr = SvrTool.GetMapInfo(mapServerName);
            if (svr == null)
            {
                throw new FaultException("服务不存在");
            }
            Maps.ExportInputCon con = new Maps.ExportInputCon(mapServerName, bbox, "", "", "", size, "", "png", false, 96, "image");
            string[] names = (layers ?? "").Split(',');
            List<Maps.FeatureLayer> isobarLayers = svr.Layers.Where(l => names.Contains(l.FeatureName)).ToList();
            if (isobarLayers.Count == 0)
            {
                throw new FaultException("等值线图层不存在");
            }
            PwXianNingPressLine request = new PwXianNingPressLine();
            request.opName = "GVP_PressLine.DrawPressLine";
            request.dRect.xmin = con.Bbox.XMin;
            request.dRect.ymin = con.Bbox.YMin;
            request.dRect.xmax = con.Bbox.XMax;
            request.dRect.ymax = con.Bbox.YMax;
            request.nWidth = con.ImageFormat.Weight;
            request.nHeight = con.ImageFormat.Height;
            request.strLayerIDs = string.Join(",", isobarLayers.Select(l => l.ID));
            request.strFldNames = fieldNames;
            return MapPicture(SendToGisServer(svr, request), con.ImageFormat);
        }

        /// <summary>Sends the request to the map's GIS server for its map: the reply, or null when it could not be sent.</summary>
        private static BaseResultInfo SendToGisServer(Maps.MapInfo mapInfo, BaseSerialOper request)
        {
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            request.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            try
            {
                return client.SendRequest(request);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>The picture after the reply's header ('#'), as the map exports read it; null for a failed reply.</summary>
        private static Stream MapPicture(BaseResultInfo reply, Maps.ImageFormat format)
        {
            if (reply == null || reply.ErrFlag != 1)
            {
                return null;
            }
            int head = Array.IndexOf(reply.rtnData, (byte)'#') + 1;
            if (head == 0 || reply.rtnData.Length <= head + 2)
            {
                return null;
            }
            string type = format.Format.ToLower();
            WebOperationContext.Current.OutgoingResponse.ContentType = type == "gif" ? "image/gif" : type == "jpg" || type == "jpeg" ? "image/jpeg" : "image/png";
            return Tools.FileToStream(format, new MemoryStream(reply.rtnData, head, reply.rtnData.Length - head));
        }
    }
}
