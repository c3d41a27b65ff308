/*
 * Finds water meter records on a GIS map service. It first locates the water meter layer by a
 * configured name, then sends a PwSelveLiaOper request through GisSeverClient. The returned bytes
 * are decoded into a DataSet, and getResultFromDataSet turns every row into a BookResult. A
 * missing service, a missing layer or an empty meter number raises a FaultException, while a
 * failed request comes back with isSuccess false.
 */
using System;
using System.Linq;
using System.Text;
using RalveNia.DAL.PRINOTO_IDAL;
using System.ServiceModel;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using RalveNia.DAL.PRINOTO_Model;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapGISCitySvr.Lawer.WebInterface.GlobalEm;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using System.Data;
using System.Configuration;

namespace RalveNia.DAL.SoldeNex
{
    public class VelteFen : IVelteFen
    {

        /// <summary>
        /// 获取水表的查找结果
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="strWaterMeterNo"></param>
        /// <returns></returns>
        public WaterMeterBookResult GetWaterMeterBookInfo(string mapServerName, string strWaterMeterNo)
        {

            WaterMeterBookResult result = new WaterMeterBookResult();

            //1.获取地图服务
            MapInfo mapInfo = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(mapServerName);
            if (mapInfo == null)
            {
                throw new System.ServiceModel.FaultException("服务不存在");
            }

            #region 根据配置的图层名称获取水表图层
            // layerID stays -1 unless some layer's FeatureName equals the configured name exactly.
            long layerID = -1;
            foreach (FeatureLayer pTemp in mapInfo.Layers)
            {
                
                    // The app setting is checked first, and the workflow data dictionary is used
                    // only when the setting is blank. Both are re-read for every layer in the
                    // loop.
                    string strWaterMeterLayerName = ConfigurationManager.AppSettings["WaterMeterLayerName"];
                    if (string.IsNullOrWhiteSpace(strWaterMeterLayerName))
                        strWaterMeterLayerName = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("WaterMeterLayerName");
                    if (!string.IsNullOrWhiteSpace(strWaterMeterLayerName) && strWaterMeterLayerName == pTemp.FeatureName)
                    {
                        layerID = Convert.ToInt32(pTemp.ID);
                        break;
                    }
            
            }
            #endregion 

            GisSeverClient client = new GisSeverClient();
            // The map data source's Aux1 must hold an integer, because int.Parse throws otherwise.
            client.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);           
            // A missing layer or an empty meter number ends the call with a FaultException that
            // has an empty message.
            if (layerID < 0 || string.IsNullOrEmpty(strWaterMeterNo) || client == null)
            {
                throw new System.ServiceModel.FaultException("");
            }
      
            PwSelveLiaOper oper = new PwSelveLiaOper();
            oper.nLayerID = layerID;
            oper.strWaterMeterNo = strWaterMeterNo;
            
            // opName names the server-side operation to run, and mapName is taken from the data
            // source's Aux2.
            oper.opName = "GVP_SelveLiaOper.QueryWaterGridArea";
            oper.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            Envelope val = new Envelope();
            BaseResultInfo resultInfo;
            try
            {
                // Any exception from the request is caught, and the caller gets only isSuccess
                // false, with no error detail.
                resultInfo = client.SendRequest(oper as BaseSerialOper);
            }
            catch (Exception ex)
            {
                result.isSuccess = false;
                return result;
            }
                       
            // Only an ErrFlag of 1 counts as success.
            if (resultInfo.ErrFlag != 1)
            {
                result.isSuccess = false;
                return result;
            }
            int dataSize = resultInfo.rtnData.Length;
            // The returned bytes are decoded with the system's default encoding before they are
            // parsed into a DataSet.
            string strValues = System.Text.Encoding.Default.GetString(resultInfo.rtnData, 0, dataSize);
            DataSet ds = new DataSet();
            ds = Peldavia.MapGISCitySvr.Lawer.Base.Tools.getDSFromResult_end(strValues);

            // The result built from the DataSet replaces the earlier object, and isSuccess is set
            // here because getResultFromDataSet leaves it false.
            result = this.getResultFromDataSet(ds);
            result.isSuccess = true;
            return result;
        }

        private WaterMeterBookResult getResultFromDataSet(DataSet ds)
        {
            WaterMeterBookResult result = new WaterMeterBookResult();
            result.isSuccess = false;
            // A null DataSet gives an empty result list with isSuccess false.
            if (ds == null)
            {
                return result;
            }

            for (int i = 0; i < ds.Tables.Count; i++)
            {
                for (int j = 0; j < ds.Tables[i].Rows.Count; j++)
                {
                   BookResult model = new BookResult();
                   // The clone is used only to check which columns exist; each value is read from
                   // the original row.
                   DataTable table = ds.Tables[i].Clone();
                   if (table != null)
                   {
                       if (table.Columns.Contains("OID"))
                       {
                           model.oid = ds.Tables[i].Rows[j]["OID"].ToString();
                       }
                       if (table.Columns.Contains("设备编码"))
                       {
                           model.devCode = ds.Tables[i].Rows[j]["设备编码"].ToString();
                       }
                       if (table.Columns.Contains("表册号"))
                       {
                           model.bookNo = ds.Tables[i].Rows[j]["表册号"].ToString();
                       }
                       if (table.Columns.Contains("横坐标"))
                       {
                           // double.Parse throws on an empty or non-numeric coordinate, and
                           // nothing here catches it, so the exception leaves
                           // GetWaterMeterBookInfo.
                           model.dot.X = double.Parse(ds.Tables[i].Rows[j]["横坐标"].ToString());
                       }
                       if (table.Columns.Contains("纵坐标"))
                       {
                           model.dot.Y = double.Parse(ds.Tables[i].Rows[j]["纵坐标"].ToString());
                       }
                       // A BookResult is added for every row, even when none of the expected
                       // columns is present.
                       result.result.Add(model);
                   }
                }
            }
            return result;
        }
    }
}
