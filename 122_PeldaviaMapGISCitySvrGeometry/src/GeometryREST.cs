/*
 * REST endpoint whose operations each forward to the matching GeometryService helper, which gets
 * an IGeometryFactory from AssemblyTool.IPlugInstance on every call. The POST variants read the
 * whole body as UTF-8 and split it into fields with Tools.FillFromString. They then take sr, the
 * geometry list and f, and call the same helper as the GET route.
 */
using System;
using System.Management;
using System.Text;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.GeoMethod;
using System.IO;
using System.Configuration;  //ConfigurationManager命名空间还要using上System.Configuration
using System.ServiceModel.Web;
using System.ServiceModel.Description;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using LBase;
using System.Collections.Specialized;
using System.ServiceModel.Activation;

namespace Peldavia.MapGISCitySvr.Geometry
{
    /// <summary>
    /// ConcurrencyMode.Multiple lets calls run in parallel on one instance; neither this class nor
    /// GeometryService declares fields that calls would share.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class GeometryREST : GeometryService, IGeometryREST
    {
        public string Trancoordinator_path(string inputwkid, string outputwkid, string pathpoints, ExportEnum type)
        {
            return _Trancoordinator_path(inputwkid, outputwkid, pathpoints, type);
        }
        public Length Calculatelength(string inputwkid, string pathpoints, ExportEnum type)
        {
            return _Calculatelength(inputwkid, pathpoints, type);
        }
        public AreasAndLengths Calcuateareaandlength(string inputwkid, string pathpoints, ExportEnum type)
        {
            return _Calcuateareaandlength(inputwkid, pathpoints, type);
        }
        public Length CalculatelengthPost(Stream stream)
        {
            string sr = "", polylines = "", f = "";
            NameValueCollection mm = Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());
            sr = mm["sr"];
            // The polylines field must be present: a missing key gives null, and ToString then
            // throws. Its value goes through Uri.UnescapeDataString, so "%5B" becomes "[" before
            // the plugin sees it.
            polylines = Uri.UnescapeDataString(mm["polylines"].ToString());
            f = mm["f"];
            // f defaults to json. A missing or non-numeric f such as "json" or "" makes int.Parse
            // throw, and the empty catch keeps json. "1" is cast to the ExportEnum with value 1
            // without checking that such a member exists.
            ExportEnum type = ExportEnum.json;
            try
            {
                type = (ExportEnum)(int.Parse(f));
            }
            catch { }
            return _Calculatelength(sr, polylines, type);
        }
        public AreasAndLengths CalcuateareaandlengthPost(Stream stream)
        {
            string sr = "", polygons = "", f = "";
            NameValueCollection mm = Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());
            sr = mm["sr"];
            // polygons is passed on exactly as Tools.FillFromString returns it, with no further
            // unescaping and no null check in this method.
            polygons = mm["polygons"];
            f = mm["f"];
            ExportEnum type = ExportEnum.json;
            try
            {
                type = (ExportEnum)(int.Parse(f));
            }
            catch { }
            return _Calcuateareaandlength(sr, polygons, type);
        }

        public BufferResult BufferCalculate(string ServerName, string strDotsInfo, string strLineInfo, string strRegInfo, double dradius)
        {
            return _BufferCalculate(ServerName, strDotsInfo, strLineInfo, strRegInfo, dradius);
        }

    }
}
