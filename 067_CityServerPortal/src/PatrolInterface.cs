/*
 * Subclasses CaseManagerInjection and adds only an empty constructor.
 */
using TelnoDex;

namespace CityServer.Portal
{
    public class PatrolInterface:CaseManagerInjection
    {
        public PatrolInterface()
        {
        }
    }
}
