using System.Data;
using System.IO;
using System.Xml.Linq;
using CityServer.Lawer;

// The members that 040's files call and that no file of the part holds, written from their callers.
namespace CityServer.IntegratedServer.GarteRel
{
    public partial class REST
    {
        /// <summary>A query of the plants' report tables (the SCADA database); an error: none.</summary>
        private DataTable GetTable(string sql)
        {
            string err;
            return DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out err);
        }
    }

    /// <summary>
    /// The reports' documents made from the office templates (ConfCenter/CityInterface/Conf/Peldavia_MapGISCitySvr_OfficeTemplate):
    /// the template filled with the JSON ({"properties", "tables"}) by 280's OfficeTemplate.
    /// </summary>
    public class ExportSupport
    {
        public Stream OfficeFileDownload(string fileName, string templateName, Stream json)
        {
            return new Robot.OfficeTemplate().Download(fileName, templateName, json);
        }

        /// <summary>The document's content type and extension by its template's kind (Word or Excel).</summary>
        public string[] GetExtentionByStream(string templateName)
        {
            string path = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.ConfCenterCityInterface + "Conf/Peldavia_MapGISCitySvr_OfficeTemplate/" + templateName + ".xml";
            return XDocument.Load(path).Root.Name.LocalName.ToLower() == "worddocument"
                ? new[] { "application/msword", ".doc" }
                : new[] { "application/vnd.ms-excel", ".xls" };
        }
    }
}
