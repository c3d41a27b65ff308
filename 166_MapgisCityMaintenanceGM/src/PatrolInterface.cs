/*
 * Declares a CaseManagerInjection subclass that adds no members of its own.
 */
using Robot;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TelnoDex;

namespace MapgisCity_Maintenance_GM
{
    public class PatrolInterface:CaseManagerInjection
    {
    }
}
