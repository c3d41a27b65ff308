using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer;

namespace Peldavia.MapGISCitySvr.Geometry
{
}
