/*
 * Exposes press-line drawing and stream queries as WCF GET endpoints whose URI templates map
 * query-string values to parameters. Each implementation lower-cases the server name, packs the
 * request into an ExportInputCon and hands it to the inherited PressLineService methods, which
 * pick the plug-in for that server.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Activation;
using System.Xml.Serialization;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace Peldavia.MapGISCitySvr.PressLine
{
    [ServiceContract]
    public interface IPressLineREST
    {
        #region 专题图
        /// <summary>
        /// Both operations carry the same before-interceptor, and the path segment in front of
        /// PressLineServer becomes ServerName.
        /// </summary>
        [CityOperationInterceptor(InterceptionType.Before)]
        [OperationContract]
        [WebGet(UriTemplate = "{ServerName}/PressLineServer/PressLine?bbox={bbox}&bboxSR={bboxSR}&layers={strLayerIDs}&flds={strFldIDs}&size={size}&imageSR={imageSR}&format={format}&transparent={transparent}&dpi={dpi}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        Stream DrawPressLine(string ServerName, string strLayerIDs, string strFldIDs, string bbox, string size, int dpi, 
            string format, bool transparent, string imageSR, string bboxSR, string f, string limitPolygon, string limitType, int limitSR);

        [CityOperationInterceptor(InterceptionType.Before)]
        [WebGet(UriTemplate = "{ServerName}/PressLineServer/Stream?bbox={bbox}&bboxSR={bboxSR}&layers={strLayerIDs}&f={f}&limitPolygon={limitPolygon}&limitType={limitType}&limitSR={limitSR}")]
        [OperationContract]
        StreamResult GetStreamInfo(string ServerName, string bbox, string strLayerIDs, string bboxSR, string f,
            string limitPolygon, string limitType, int limitSR);
        #endregion
    }

    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class PressLineREST : PressLineService, IPressLineREST
    {

        #region REST矢量瓦片

        public Stream DrawPressLine(string ServerName, string strLayerIDs, string strFldIDs, string bbox, string size,
            int dpi, string format, bool transparent, string imageSR, string bboxSR, string f, 
            string limitPolygon, string limitType, int limitSR)
        {
            // Whatever format and transparency the client sent are replaced, so every drawn image
            // is requested as a transparent png.
            format = "png";
            transparent = true;
            // Lower-casing here means a null ServerName throws NullReferenceException; the two
            // nulls fill constructor slots this endpoint has no values for.
            ExportInputCon exportinputcon = new ExportInputCon(ServerName.ToLower(), bbox, bboxSR,
                null, null, size, imageSR, format, transparent, dpi, f); ;
            Stream output = _DrawPressLine(exportinputcon, strLayerIDs, strFldIDs);
            // The drawn stream is not returned directly: it goes with the parsed Bbox and the
            // limit parameters to LimitTool.AreaLimitToImage, and that method's stream is what the
            // caller gets.
            return LimitTool.AreaLimitToImage(output, exportinputcon.Bbox, limitType, limitPolygon, limitSR);
        }

        #endregion

        public StreamResult GetStreamInfo(string ServerName, string bbox, string strLayerIDs, string bboxSR, string f, 
            string limitPolygon, string limitType, int limitSR)
        {
            // No image is drawn on this path, so size and format are null, imageSR is "0",
            // transparency is false and dpi is 0.
            ExportInputCon exportinputcon = new ExportInputCon(ServerName.ToLower(), bbox, bboxSR,
                null, null, null, "0", null, false, 0, f); ;
            return _GetStreamInfo(exportinputcon, strLayerIDs);
        }
    }
}
