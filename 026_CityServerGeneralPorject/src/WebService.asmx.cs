/*
 * Declares an ASP.NET ASMX web service class that derives from System.Web.Services.WebService but,
 * as shown, defines no members, so it exposes no web methods of its own.
 */
using System.Web;
using System.Linq.Expressions;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web.Services;
using CityServer.DataTypes;
using CityServer.Lawer.BLL;
using CityServer.Lawer.Const;
using CityServer.MAP.Edit;
using CityServer.Media;
using CityServer.Patrol;
using CityWorkFlow.LogManager;
using CityWorkFlow.WorkFlowBLL;
using CityWorkFlow.WorkFlowEntity;
using Exector;
using Game;
using Newtonsoft.Json;
using Peldavia.MapGISCitySvr.ArcGISAPI;
using Peldavia.MapGisCitySvr.EditTable;
using Peldavia_CITYSVR_FUNC.MapGISAPI;
using CityServer.MapAPI;
using CityServer.FileDownload;
using CityServer.CaseCenter.Main;
using System.ServiceModel;
using Plug.Edit.Common;
using Plug.Edit.GIS;
using Plug.Edit.Model;
using CityServer.GeneralPorject.ServiceReferenceOfEldeTor;
using Newtonsoft.Json;

namespace CityServer.GeneralPorject
{
    /// <summary>
    /// The XML namespace is the ASMX default tempuri.org URI, and the binding claims WS-I Basic
    /// Profile 1.1 conformance, which ASP.NET checks when building the service description.
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class WebService : System.Web.Services.WebService
    {

    }
}
