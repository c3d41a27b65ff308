/*
 * Groups the inputs for an automatic topology analysis: a CGdbInfo, a layer name and the polygon
 * dots as one unparsed string. The properties store and return values without checks.
 */
using Mapgis7.WebService.BasLib;

namespace DORVANIA.EnterpriseLib
{
    public class CAutoTopoAnalyse
    {
        private CGdbInfo gdbInfo;
       
        private string layername;
        
        private string polygonDots;

        public CGdbInfo GdbInfo
        {
            get { return gdbInfo; }
            set { gdbInfo = value; }
        }

        public string Layername
        {
            get { return layername; }
            set { layername = value; }
        }
        public string PolygonDots
        {
            get { return polygonDots; }
            set { polygonDots = value; }
        }
    }
}
