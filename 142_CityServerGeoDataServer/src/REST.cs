/*
 * Declares REST as an implementation of IREST, holding no state and only an empty constructor.
 */
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Serialization;

namespace CityServer.GeoDataServer {
    public class REST : IREST {

        public REST() {
        }
    }
}
