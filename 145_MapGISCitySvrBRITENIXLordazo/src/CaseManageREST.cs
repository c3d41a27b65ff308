/*
 * Implements the case-management service contract; its only operation answers a GET to
 * CaseManage/test with the fixed text "success", whatever the request carries.
 */
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using System.ServiceModel;
using Peldavia.Json;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Attributes;
using Peldavia.MapGISCitySvr.Lawer.Model;
using Peldavia.MapGISCitySvr.Lawer.Util;

namespace MapGISCitySvr_BRITENIX_Lordazo
{
    public class CaseManageREST:ICaseManageREST
    {
        public string test()
        {
            return "success";
        }
    }
}
