/*
 * Serializable carrier for auxiliary table input tied to one feature; every field, ids included,
 * is a string and defaults to null.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    [Serializable]
    public class PwAuxTblInfo : BaseSerialOper
    {
        public string nLayerID;	    // 附属表对应的输入要素类的ID
        public string nFeatureOID;       //与附属表对应的输入要素类的OID
        public string strAuxTblName;     // 输入的附属表名
        public string strAuxRecordOIDs;  //输入附属表记录的OIDs
        public string strAuxReocrd;      //附属表记录内容,多个记录之间以分号分隔
    }

}
