using System;
using System.ServiceModel.Web;

namespace CityServer.OMS
{
    public partial class REST
    {
        /// <summary>
        /// Writes the request being served (its operation and its address with the values it carries) to the console's
        /// operation log, as 064's case manager does before it changes a flow node's configuration.
        /// </summary>
        public void RecordInputString()
        {
            WebOperationContext context = WebOperationContext.Current;
            if (context == null || context.IncomingRequest.UriTemplateMatch == null) return;
            UriTemplateMatch match = context.IncomingRequest.UriTemplateMatch;
            string operation = match.Data == null ? "" : match.Data.ToString();
            OperationLoger.WriteLogMethod(Utility.GetClientIP(), operation, "输入", match.RequestUri.ToString());
        }
    }
}
