/*
 * Supplies the parameterless constructor for the partial REST class implementing IREST.
 */
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;

namespace CityServer.ImageServer
{
    public partial class REST : IREST
    {
        public REST()
        {
        }
    }
}
