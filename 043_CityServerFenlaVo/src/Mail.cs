/*
 * Declares an empty, public Mail class in the FenlaVo namespace, inside the census-module region,
 * with no members or behavior.
 */
using CityServer.MapServer;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Edit;
using CityServer.Common;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.DataTypes.CityWorkFlow;
using Newtonsoft.Json;
using System.Web;
using System.Data.SqlClient;

namespace CityServer.FenlaVo
{
    #region 普查模块
    public class Mail
    {

    }
    #endregion
}
