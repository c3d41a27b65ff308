/*
 * Declares PatrolInterface, an empty class that adds nothing to CaseManagerInjection.
 */
using TelnoDex;
using CityServer.Lawer.GIS;
using CityServer.GISProject;
using CityServer.Lawer;

namespace CityServer.CalneRo
{
    public class PatrolInterface : CaseManagerInjection
    {
    
    }
}
