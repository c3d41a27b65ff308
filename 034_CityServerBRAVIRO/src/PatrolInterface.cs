/*
 * Inherits everything from CaseManagerInjection and adds no members of its own.
 */
using TelnoDex;
using CityServer.Lawer;

namespace CityServer.BRAVIRO
{
    public class PatrolInterface : CaseManagerInjection
    {
    }
}
