using System.Collections.Generic;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using SyraTix.Entity;

namespace CityServer.OMS
{
    /// <summary>
    /// The operations of the OMS contract whose work is not yet written (062's jobs are brought
    /// in operation by operation); each answers 501 Not Implemented.
    /// </summary>
    public partial class REST
    {
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public System.ServiceModel.Channels.Message GARVEREN_SynUserInfo() => throw Pending();
    }
}
