/*
 * Serializable request for chosen display fields of auxiliary table records, given by
 * comma-separated OIDs within one layer.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    [Serializable]
    public class PwQueryAuxAttOpr : BaseSerialOper
    {
        public long nLayerID;
        public string strAuxTableName;      //附属表名
        public string strAuxIDs;            //附属表记录的OID集，以逗号分隔
        public string strDisplayFld;        //被显示的字段名集合，以逗号分隔

        /// <summary>
        /// strDisplayFld is not set here and stays null, while the other two strings start empty.
        /// </summary>
        public PwQueryAuxAttOpr() 
        {
            // Layer starts at -1, unlike the export request's 0.
            nLayerID = -1;
            strAuxIDs = "";
            strAuxTableName = "";
        }
    }
}
