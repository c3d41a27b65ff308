/*
 * Declares a service class that adds nothing to its inherited base.
 */
using TelnoDex;

namespace CityServer.SOLVEVEX
{
    public class PatrolInterface:CaseManagerInjection
    {
    }
}
