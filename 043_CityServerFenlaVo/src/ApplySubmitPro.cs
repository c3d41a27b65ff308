using CityServer.GISProject;
using CityServer.Lawer;
using CityServer.DataTypes;
using Newtonsoft.Json;
using System.Web;
using System.ServiceModel.Web;
using CityServer.MapServer;
using CityServer.Common;
using CityServer.LogManager;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;


namespace CityServer.FenlaVo
{
    /// <summary>
    /// 申请提交工程接口
    /// </summary>
    public class ApplySubmitPro
    { }
}
