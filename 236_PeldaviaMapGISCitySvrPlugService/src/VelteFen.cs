/*
 * Answers water meter book queries for a named map service. GetWaterMeterBookInfo looks up the
 * service's data source and initialises a GIS server client from it. It then sends a serialized
 * PwSelveLiaOper request and decodes the returned bytes into a DataSet, which getResultFromDataSet
 * flattens into BookResult entries. The client must be initialised before SendRequest is called.
 */
using System;
using System.Data;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.VelteFen;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public class VelteFen : IVelteFenFactory
    {
        #region IServiceFactory 成员

        //加载代码，必须存在
        public string _GetLoadCode()
        {
            return "MAPGISVelteFen";
        }

        #endregion IServiceFactory 成员

        #region ICloneable 成员

        //必须存在
        public object Clone()
        {
            // MemberwiseClone makes a shallow copy, so a clone shares the same systemFields array
            // instance.
            return this.MemberwiseClone();
        }

        #endregion ICloneable 成员

        #region VelteFen 成员

        /// <summary>
        /// 系统保留字段
        /// </summary>
        private string[] systemFields = new string[] { "LayerID", "OID", "ElemID", "MediaFlag", "AuxFlag" };

        /// <summary>
        /// 根据水表号查询其水表本信息
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="nLayerID">水表图层ID</param>
        /// <param name="strWaterMeterNo">水表号</param>
        /// <returns></returns>
        public WaterMeterBookResult GetWaterMeterBookInfo(string mapServerName, long nLayerID, string strWaterMeterNo)
        {
            WaterMeterBookResult rtn = new WaterMeterBookResult();
            MapInfo map = SvrTool.GetMapInfo(mapServerName);
            if (null == map)
            {
                // An unknown service name reaches the WCF caller as a fault rather than as an
                // unsuccessful result.
                throw new System.ServiceModel.FaultException("服务不存在");
            }
            GisSeverClient gisClient = new GisSeverClient();

            // Aux1 must hold integer text, or int.Parse throws a FormatException before any
            // request is built.
            gisClient.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);

            // A negative layer ID or an empty meter number raises a fault with an empty message.
            if (nLayerID < 0 || string.IsNullOrEmpty(strWaterMeterNo) || null == gisClient)
            {
                throw new System.ServiceModel.FaultException("");
            }
            PwSelveLiaOper oper = new PwSelveLiaOper();

            oper.nLayerID = nLayerID;
            oper.strWaterMeterNo = strWaterMeterNo;
            // opName selects the server-side operation, and mapName comes from the data source's
            // Aux2 value.
            oper.opName = "GVP_SelveLiaOper.QueryWaterGridArea";
            oper.mapName = map.LayersInfo.MapDataSource.Aux2;
            Envelope envelop = new Envelope();
            BaseResultInfo bri;
            // Any exception from SendRequest, including a failed cast to BaseResultInfo, becomes
            // isSuccess false instead of a fault.
            try
            {
                bri = (BaseResultInfo)gisClient.SendRequest(oper);
            }
            catch
            {
                rtn.isSuccess = false;
                return rtn;
            }
            // Only ErrFlag 1 counts as success.
            if (bri.ErrFlag != 1)
            {
                rtn.isSuccess = false;
                return rtn;
            }
            int num = bri.rtnData.Length;
            // The bytes are decoded with Encoding.Default, so the server text must use that
            // encoding to parse correctly.
            string txt = System.Text.Encoding.Default.GetString(bri.rtnData, 0, num);
            DataSet ds = new DataSet();
            ds = Tools.getDSFromResult_end(txt);
            rtn = getResultFromDataSet(ds);
            // The result is reported as successful even when no rows came back and the list is
            // empty.
            rtn.isSuccess = true;
            return rtn;
        }

        /// <summary>
        /// 从表册数据集中转换成BookResult
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        private WaterMeterBookResult getResultFromDataSet(DataSet ds)
        {
            WaterMeterBookResult wmbr = new WaterMeterBookResult();
            wmbr.isSuccess = false;
            if (null == ds) return wmbr;

            // Every row of every table becomes one BookResult; for example, tables with 3 and 2
            // rows give 5 entries. Columns that are absent leave the matching fields unset.
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                for (int j = 0; j < ds.Tables[i].Rows.Count; j++)
                {
                    BookResult bookresult = new BookResult();
                    // Clone copies only the schema, and it is used here just for the column
                    // checks.
                    DataTable dt = ds.Tables[i].Clone();
                    if (null == dt) continue;
                    if (dt.Columns.Contains("OID")) bookresult.oid = ds.Tables[i].Rows[j]["OID"].ToString();
                    if (dt.Columns.Contains("设备编码")) bookresult.devCode = ds.Tables[i].Rows[j]["设备编码"].ToString();
                    if (dt.Columns.Contains("表册号")) bookresult.bookNo = ds.Tables[i].Rows[j]["表册号"].ToString();
                    // double.Parse runs outside any try and uses the current culture, so empty or
                    // non-numeric coordinate text throws out of GetWaterMeterBookInfo.
                    if (dt.Columns.Contains("横坐标")) bookresult.dot.X = double.Parse(ds.Tables[i].Rows[j]["横坐标"].ToString());
                    if (dt.Columns.Contains("纵坐标")) bookresult.dot.Y = double.Parse(ds.Tables[i].Rows[j]["纵坐标"].ToString());
                    wmbr.result.Add(bookresult);

                }
            }

            return wmbr;
        }
        #endregion VelteFen 成员
    }
    /// <summary>
    /// 水表本查询请求类
    /// </summary>
    [Serializable]
    public class PwSelveLiaOper : BaseSerialOper
    {
        public string strWaterMeterNo;
        public long nLayerID;
        /// <summary>
        /// The defaults of empty text and -1 would be rejected by GetWaterMeterBookInfo, which sets
        /// both fields before sending.
        /// </summary>
        public PwSelveLiaOper()
        {
            strWaterMeterNo = string.Empty;
            nLayerID = -1;
        }

    }
}
