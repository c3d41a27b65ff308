using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer;
using Newtonsoft.Json;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// The maintenance areas written into the GIS data of the MapServerName map, with the part's own requests (PlanInfoEx.cs's
    /// PwEditRegInfoOper, PwEditLayerAttOper): each feature of a layer inside an area gets the area's ID in the layer's key
    /// field (the GIS server's EditRegInfo, as 059's patrol areas), or the area's name (ChangeFldVal, as 305 and 310 send it,
    /// in the area's outline). Nothing in the tree shows which layer holds the units' lines (DWXSynchronizationXJ names the map,
    /// a key field and a station only), where the administrative regions' names are kept (GetXZName) or the form of the regions
    /// posted (XZSynchronizationXJ): these answer 501 (README).
    /// </summary>
    public partial class MaintainTaskMng
    {
        public bool UpdateGisRegInfo(string layerName, string layerKeyFld)
        {
            PwEditRegInfoOper oper = new PwEditRegInfoOper { opName = "GVP_LordaZoPlus.EditRegInfo", strLayerName = layerName, strKeyFldName = layerKeyFld };
            oper.strRegGeomInfo = JsonConvert.SerializeObject(GetPlanAreaInfo());
            return SendToGis(oper);
        }

        public bool UpdateGisDataFldVal(string layerName, string layerKeyFld, string regName)
        {
            DevMaintainRegInfo region = GetPlanAreaInfo().FirstOrDefault(r => r.regName == regName);
            if (region == null)
            {
                lastError = "区域不存在:" + regName;
                return false;
            }
            D_Dot[] outline = Polygon(region.geomInfo).Select(p => new D_Dot { x = p.X, y = p.Y }).ToArray();
            PwEditLayerAttOper oper = new PwEditLayerAttOper
            {
                opName = "GVP_LordaZoPlus.ChangeFldVal", strLayerName = layerName, strFldName = layerKeyFld, strFldVal = regName, strAttCon = "",
                nGeomType = 4, nPolyLen = outline.Length, pPolyXY = outline
            };
            return SendToGis(oper);
        }

        /// <summary>The request to the GIS server of the MapServerName map; its refusal is the last error.</summary>
        bool SendToGis(Peldavia.MapgisK9.GisSever.Client.SerialDefine.BaseSerialOper oper)
        {
            try
            {
                Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapInfo = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(ConfigurationManager.AppSettings["MapServerName"]);
                GisSeverClient client = new GisSeverClient();
                client.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
                oper.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
                BaseResultInfo result = client.SendRequest(oper);
                if (result.ErrFlag != 1)
                {
                    lastError = result.ErrDisc;
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                lastError = e.Message;
                return false;
            }
        }

        public ResultWithoutData DWXSynchronizationXJ(string mapServerName, string keyfield, string station) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public ResultWithoutData GetXZName(string keyword) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
        public ResultWithoutData XZSynchronizationXJ(Stream stream) { throw new WebFaultException(HttpStatusCode.NotImplemented); }
    }
}
