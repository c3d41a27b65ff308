/*
 * A serializable GIS server request that carries a water meter number and a layer ID, defaulting
 * to an empty number and layer -1.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;


namespace  RalveNia.DAL.SoldeNex
{
    [Serializable]
    public class PwSelveLiaOper : BaseSerialOper
    {
        #region 参数

        public string strWaterMeterNo;
        public long nLayerID;

        #endregion

        public PwSelveLiaOper()
        {
            this.strWaterMeterNo = string.Empty;
            this.nLayerID = -1;
        }
    }
}
