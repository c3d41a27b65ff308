/*
 * Implements the press-line plugin service. Each method looks up the named map service and points
 * a GIS server client at its data source: the DSN, plus Aux1 parsed as an integer. It then fills a
 * serializable request with the map name, an operation name and the bounding box, and sends it.
 * _DrawPressLine also sends image size, field IDs and a connection string and SQL read from an XML
 * config, strips a header from the reply and streams the remaining bytes as an image.
 * _GetStreamInfo decodes the reply as text into a DataSet and turns point-list columns into
 * polylines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Peldavia.MapGISCitySvr.PressLine;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 承灾体服务
    /// </summary>
    public class PressLine : IPressLineFactory
    {
        #region IPressLineFactory 成员

        public object Clone()
        {
            //浅拷贝
            return this.MemberwiseClone();
        }

        public Stream _DrawPressLine(ExportInputCon exportinputcon, string strLayerIDs, string strFldIDs)
        {
            // An unknown service name fails the call with a fault rather than a null return.
            MapInfo map_info = SvrTool.GetMapInfo(exportinputcon.MapServer);
            if (map_info == null)
            {
                throw new FaultException("服务不存在");
            }

            GisSeverClient client = new GisSeverClient();
            // Aux1 must hold an integer, otherwise int.Parse throws before any request is sent.
            client.InitWebSvr(map_info.LayersInfo.MapDataSource.DSN,
                int.Parse(map_info.LayersInfo.MapDataSource.Aux1), "", false);

            PwPressLine pre = new PwPressLine();
            // The data source's Aux2 value serves as the server-side map name.
            pre.mapName = map_info.LayersInfo.MapDataSource.Aux2;
            pre.opName = "GVP_PressLine.DrawPressLine";
            pre.Rect.xmin = exportinputcon.Bbox.XMin;
            pre.Rect.ymin = exportinputcon.Bbox.YMin;
            pre.Rect.xmax = exportinputcon.Bbox.XMax; 
            pre.Rect.ymax = exportinputcon.Bbox.YMax;
            // The image width is taken from ImageFormat.Weight.
            pre.nWidth = exportinputcon.ImageFormat.Weight;
            pre.nHeight = exportinputcon.ImageFormat.Height;
            pre.strLayerIDs = strLayerIDs;
            pre.strFldIDs = strFldIDs;

            // Connection string and SQL both come from this one config file; nTransparent and nDpi
            // are never set here and stay zero.
            string strRelativePath = "PressLineDataSourceForZallaTo.xml";

            pre.strConnect = PressLineConf.GetInfoItem(strRelativePath, "ConnectionString");
            pre.strSQL = PressLineConf.GetInfoItem(strRelativePath, "SQLString");

            BaseResultInfo result = null;
            try
            {
                // Any exception from sending ends the method with null, not a fault.
                result = client.SendRequest(pre);
            }
            catch (System.Exception ex)
            {
                return null;
            }
            // Only ErrFlag 1 counts as success; every other value falls through to the null
            // return.
            if (result.ErrFlag == 1)
            {
                int iLen = result.rtnData.Length;
                // The reply starts with a header ended by the first byte equal to 35, and i scans
                // to it. Example: with 10 bytes and 35 at index 3, the loop stops at 3 and the
                // image starts at 4.
                int i = 0;
                //找头部数据边界
                while (i < iLen && result.rtnData[i] != 35)
                {
                    i++;
                }
                // Steps past the delimiter; if no 35 exists, i becomes iLen + 1 and the check
                // below fails.
                i++;
                //头部校验
                if (iLen > i + 2)
                {
                    // At least three bytes must follow the delimiter; in the example 10 > 6 holds
                    // and 6 bytes are copied.
                    int iImageLen = iLen - i;
                    byte[] imgbytes = new byte[iImageLen];
                    Array.Copy(result.rtnData, i, imgbytes, 0, iImageLen);
                    // The content type is set to image/jpeg whatever format was requested, before
                    // Tools.FileToStream handles the bytes with that format.
                    WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
                    return Tools.FileToStream(exportinputcon.ImageFormat, new MemoryStream(imgbytes));
                }
            }
            return null;
        }

        public StreamResult _GetStreamInfo(ExportInputCon exportinputcon, string strLayerIDs)
        {
            MapInfo map_info = SvrTool.GetMapInfo(exportinputcon.MapServer);
            if (map_info == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(map_info.LayersInfo.MapDataSource.DSN, 
                int.Parse(map_info.LayersInfo.MapDataSource.Aux1), "", false);

            PwStreamInfo pre = new PwStreamInfo();
            pre.mapName = map_info.LayersInfo.MapDataSource.Aux2;
            pre.opName = "GVP_PressLine.G_GetStreamInfo";
            pre.Rect.xmin = exportinputcon.Bbox.XMin;
            pre.Rect.ymin = exportinputcon.Bbox.YMin;
            pre.Rect.xmax = exportinputcon.Bbox.XMax;
            pre.Rect.ymax = exportinputcon.Bbox.YMax;
            pre.strLayerIDs = strLayerIDs;

             DataSet ds = new DataSet();
             BaseResultInfo result = null;
             try
             {
                 result = client.SendRequest(pre);
             }
             catch (System.Exception ex)
             {
                 return null;
             }
             if (result.ErrFlag == 1)
             {
                 // Reply bytes are decoded with the platform default encoding; only the first
                 // table of the parsed DataSet is used.
                 result.ResultStr = Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);
                 ds = Tools.getDSFromResult_end(result.ResultStr);
                 DataTable dt = ds.Tables[0].Copy();
                 List<StreamResultItem> lstResult = new List<StreamResultItem>();

                 for (int i = 0; i < dt.Rows.Count; i++)
                 {
                     // A row yields one item per point column present, so two when both
                     // xyPoints_Text and xyPoints exist; an empty value still adds an item without
                     // geometry.
                     if (dt.Columns.Contains("xyPoints_Text"))
                     {
                         StreamResultItem sri = new StreamResultItem();
                         string str1 = dt.Rows[i]["xyPoints_Text"].ToString();
                         // Semicolons become commas so the points form one comma-separated list
                         // for polyline parsing.
                         str1 = str1.Replace(";", ",");
                         if (!string.IsNullOrEmpty(str1))
                         {
                             sri.GeomTry = Filter_Con_Geom.StringToGeom("Polyline", str1, 1);
                         }
                         lstResult.Add(sri);
                     }
                     if (dt.Columns.Contains("xyPoints"))
                     {
                         StreamResultItem sri = new StreamResultItem();
                         string str1 = dt.Rows[i]["xyPoints"].ToString();
                         str1 = str1.Replace(";", ",");
                         if (!string.IsNullOrEmpty(str1))
                         {
                             sri.GeomTry = Filter_Con_Geom.StringToGeom("Polyline", str1, 1);
                         }
                         lstResult.Add(sri);
                     }
                 }
                 StreamResult sr = new StreamResult();
                 sr.results = lstResult.ToArray();
                 return sr;
             }
             else
                 return null;
        }
        #endregion
    }
}
