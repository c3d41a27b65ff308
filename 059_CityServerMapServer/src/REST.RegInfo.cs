using System.Data;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.MapServer.supportClasses;
using Newtonsoft.Json;

namespace CityServer.MapServer
{
    /// <summary>
    /// The patrol areas written into a layer of the map: the GIS server's EditRegInfo (the Lawer's
    /// LordaZoPlusClient) gives each feature of the layer inside an area the area's id in the layer's
    /// key field (an Int32 field).
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// The patrol areas in use (CIV_PATROL_AREA, as 030 reads them), each as its id, name and polygon
        /// (regID, regName, geomInfo), sent to the GIS server for the layer layerName and its key field.
        /// </summary>
        public Message EditRegInfo(string mapServerName, string layerName, string layerKeyFld)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            string err;
            DataTable dt = DataBaseHelper.ExecuteDataTable("select [ID], [NAME], [AREAPOLYGON] from [CIV_PATROL_AREA] where [ISEXIST] = 1 and AREATYPE = 0 order by [ID]", out err);
            var areas = dt.Rows.Cast<DataRow>().Select(dr => new { regID = System.Convert.ToInt64(dr["ID"]), regName = dr["NAME"].ToString(), geomInfo = dr["AREAPOLYGON"].ToString() }).ToList();
            new LordaZoPlusClient(msi, ClientInfo.GetClientIP()).EditRegInfo(msi, layerName, layerKeyFld, JsonConvert.SerializeObject(areas));
            return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONSuccess("更新成功"), "application/json; charset=utf-8");
        }
    }
}
