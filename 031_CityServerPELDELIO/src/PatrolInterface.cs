/*
 * Subclass of CaseManagerInjection with no added members of its own.
 */
using TelnoDex;

namespace CityServer.PELDELIO
{
    public class PatrolInterface:CaseManagerInjection
    {


    }
}
