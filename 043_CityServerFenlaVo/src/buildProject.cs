using CityServer.GISProject;
using CityServer.Lawer;
using CityServer.DataTypes;
using CityServer.DataTypes.CityWorkFlow;
using System.ServiceModel.Web;
using System.Web;
using Newtonsoft.Json;
using System.Data.SqlClient;
using CityServer.MapServer;
using CityServer.Common;
using Peldavia.MapGISCitySvr.Edit;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using CityServer.GeocodeServer;


namespace CityServer.FenlaVo
{
    /// <summary>
    /// 待做项目接口
    /// </summary>
    public class buildProject
    {
    }
}
