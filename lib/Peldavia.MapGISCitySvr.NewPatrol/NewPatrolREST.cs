using System.Net;
using System.ServiceModel.Web;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// The new patrol service of 319 (its contract INewPatrolREST), which no file holds and which is not yet
    /// brought in: only the member that 076's patrol workload calls, a patroller's trace of a time span
    /// (319's NewPatrolService._GetPerHisPosition on the patrol plug's factory). It answers 501 until 319 is
    /// joined (README).
    /// </summary>
    public class NewPatrolREST
    {
        public PatrolerHisPosition GetPerHisPosition(string ID, string STTime, string ENDTime, string xmin, string xmax, string ymin, string ymax, bool OnlyWorkTime, bool OptimizeTrace, bool NoPoint)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }
    }
}
