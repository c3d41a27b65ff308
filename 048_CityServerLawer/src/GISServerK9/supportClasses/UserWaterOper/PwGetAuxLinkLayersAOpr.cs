/*
 * Holds auxiliary data requests. Where one identifies a spatial layer, it does so by name
 * (strDevName) rather than by numeric ID, and several carry no layer at all. Several types share
 * their names with classes in the AuxDataOper namespace; the namespace decides which one a caller
 * gets, and the field sets differ.
 */
using System;

namespace CityServer.Lawer.GISServerK9.supportClasses.UserWaterOper
{
    //获取附属数据能链到的图层
    [Serializable]
    public class PwGetAuxLinkLayersAOpr : BaseSerialOper
    {
        public string strAuxName;         //附属数据名称
    }

    [Serializable]
    public class PwGetNotLinkAuxDataOpr : BaseSerialOper
    {
        public string strDevName;            //图层名称
        public string strAuxTblName;         //附属数据表名称
        public string strAuxCon;             //查询条件
        
    }

    [Serializable]
    public class PwGetOneDevAuxInfoOpr : BaseSerialOper
    {
        public string strDevName;          //空间图层名称
        public string strAuxTblName;       //附属数据名称
        public string strAuxCon;           //查询条件
        /// <summary>
        /// The feature OID is a string here, whereas the link requests below use long.
        /// </summary>
        public string nDevOID;            //对应的空间图层要素的OID
        public string strAuxDataFlds;      //要显示的附属数据字段名，用','分隔
    }

    [Serializable]
    public class PwGetAuxAttByAuxIDsOpr : BaseSerialOper
    {
        public string strAuxTblName;         //附属数据表名称
        public string strAuxIDs;             //附属数据的id
        public string strAuxDataFlds;        //要显示的附属数据字段名，用','分隔
    }

    /// <summary>
    /// Holds only the table name; the AuxDataOper class of the same name also carries a layer ID.
    /// </summary>
    public class PwGetAuxTblStructOpr:BaseSerialOper
    {
        public string strAuxName;              //附属数据名称
    }

    [Serializable]
    public class PwGetAuxFldValuesOpr : BaseSerialOper
    {
        public string strAuxTblName;         //附属数据表名称
        public string strFldName;            //查询的附属数据表的字段
        public string strCon;                //查询条件
    }

    [Serializable]
    public class PwAddAuxLinkInfoOpr : BaseSerialOper
    {
        public string strDevName;       //空间图层名称
        public long nDevOID;           //要链接的设备OID
        public string strAuxTblName;    //附属数据名称
        public string strAuxIDs;        //要链接的附属数据ID，用','分隔
    }

    /// <summary>
    /// Matches PwAddAuxLinkInfoOpr field for field, so only the class type tells the two requests
    /// apart.
    /// </summary>
    [Serializable]
    public class PwRemoveAuxLinkOpr : BaseSerialOper
    {
        public string strDevName;       //空间图层名称
        public long nDevOID;           //要链接的设备OID
        public string strAuxTblName;    //附属数据名称
        public string strAuxIDs;        //要链接的附属数据ID，用','分隔
    }
}
