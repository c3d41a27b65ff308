/*
 * Public class that adds only a parameterless constructor to its inherited base.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CityServer.MobileServer
{
    public class MobileInterface : TelnoDex.CaseManagerInjection
    {
        /// <summary>
        /// Empty body; construction relies on the base class's parameterless constructor.
        /// </summary>
        public MobileInterface() { }
    }
}
