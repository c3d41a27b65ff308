using System;
using System.IO;
using Peldavia.MapGISCitySvr.Map;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// What the Map plug-in uses and none of its files holds: the system fields its attribute tables leave out (as
    /// its sibling plug-ins 236, 237, 252 and 273 name them), and the members of 313's IMapFactory for labels,
    /// themes, dynamic annotations and isobars, which each answer that they are not yet written.
    /// </summary>
    public partial class Map
    {
        private string[] systemFields = { "LayerID", "OID", "ElemID", "MediaFlag", "AuxFlag" };

        public GetDispLabelOperResult _GetDispLabel(string mapServerName, string layerID, string bbox, string height, string width)
        {
            throw new NotImplementedException("Map._GetDispLabel is not yet written");
        }

        public GetThemeListOperResult _GetThemeList(string mapServerName, string userid = "")
        {
            throw new NotImplementedException("Map._GetThemeList is not yet written");
        }

        public GetDynamicAnnotationListOperResult _GetDynamicAnnotationList(string mapServerName, string userid = "")
        {
            throw new NotImplementedException("Map._GetDynamicAnnotationList is not yet written");
        }

        public Stream _DynamicAnnotationMapExport(Peldavia.MapGISCitySvr.Lawer.Map.ExportInputCon exportinputcon, string themeState)
        {
            throw new NotImplementedException("Map._DynamicAnnotationMapExport is not yet written");
        }

        public Stream _IsobarExport(string mapServerName, string bbox, string size, string layers, string fieldNames)
        {
            throw new NotImplementedException("Map._IsobarExport is not yet written");
        }
    }
}
