/*
 * Declares the operations a map-edit plugin must supply. EditService obtains an implementation
 * through AssemblyTool by service name and forwards each call to the member with the same
 * parameters. Implementations also carry IServiceFactory's members and a Clone method through
 * ICloneable.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Data.SqlTypes;

namespace Peldavia.MapGISCitySvr.Edit
{
    /// <summary>
    /// Implementations receive the service name in the caller's original casing, since EditService
    /// lowercases it only for its own check and lookup.
    /// </summary>
    public interface IEditFactory : IServiceFactory, ICloneable
    {
        MapInfo _GetMapInfo(string ServerName);
        FieldExt[] _FieldExt(string ServerName, string layerID);
        /// <summary>
        /// Takes none of the limitPolygon, limitType or limitSR values that the REST edit route
        /// binds.
        /// </summary>
        SnapResult _Edit(string ServerName, string layerID, bool addnew, string geomID, string geometry, int inSR, string fieldkey, string fieldvalue);
        SnapResult _Edit2(string ServerName, string layerID, string strFindVal, bool addnew, bool breakLine, string geomID, string geometry, int inSR, string fieldkey, string fieldvalue, string log);
        /// <summary>
        /// Same as the overload above plus m_strLastModifyFld; an implementation must provide both,
        /// as EditService calls each one.
        /// </summary>
        SnapResult _Edit2(string ServerName, string layerID, string strFindVal, bool addnew, bool breakLine, string geomID, string geometry, int inSR, string fieldkey, string fieldvalue, string log, string m_strLastModifyFld);
        SnapResult _Edit3(string ServerName, string layerID, bool addnew, bool bBreakLin, string geomID, string geometry, int inSR, string fieldkey, string fieldvalue, string log);
        /// <summary>
        /// bRemoveLine is an int and is passed straight through from the REST del query.
        /// </summary>
        bool _Del(string ServerName, string delDataInfo,int bRemoveLine);
        bool _Del2(string ServerName, string layerID, string strFindVal);
        /// <summary>
        /// All query options arrive packed in one FILTER_CON, and EditService used that object's
        /// ServerName to choose this factory.
        /// </summary>
        FindResult _IDAsk(FILTER_CON filterCon);

        /// <summary>
        /// 按图元OID移动图元，对特征点有偏移旋转控制
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="moveDataInfo"></param>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <returns></returns>
        SnapResult MoveClsByOID(string ServerName, string moveDataInfo, double dx, double dy);

        /// <summary>
        /// 得到关联属性
        /// </summary>
        /// <param name="ServerName">服务名</param>
        /// <param name="layerID">图层id</param>
        /// <param name="OID">对象id</param>
        /// <returns></returns>
        SnapResult GetJoin(string ServerName, int layerID, string OID);

        GetFileStructResult _GetFileStruct(string mapServerName, string dotFileName, string lineFileName);

        GetNetDataResult _GetNetData(string mapServerName);

        GetNetInfoResult _GetNetInfo(string mapServerName,string pipeNetName);

        OuterDataCheckResult _OuterDataCheck(string mapServerName, string dotFileName, string lineFileName,string checkAll,string checkType);

        OuterDataCheckResult _OuterDataCheckNew(string mapServerName, string dotFileName, string lineFileName, string checkAll, string checkType);

        /// <summary>
        /// The import methods take executeID, the same value the state queries below accept as
        /// their only argument.
        /// </summary>
        OuterDataImportResult _OuterDataImport(string mapServerName, string dotFileName, string lineFileName, string dateType, string netName,string layerMap,string executeID);
        OuterDataImportResult _OuterDataImport2(string mapServerName, string dotFileName, string lineFileName, string dateType, string netName, string layerMap, string executeID, string strLastModifyFlds);

        OuterDataImportResult _OuterDataImportNew(string mapServerName, string dotFileName, string lineFileName, string dateType, string netName, string layerMap, string executeID);

        /// <summary>
        /// Only executeID arrives; which service's factory answers is decided by EditService before
        /// the call.
        /// </summary>
        string _QueryState(string executeID);

        int _StateTest(string executeID);

        /// <summary>
        /// 线打点
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="lineLayerID">线图层ID</param>
        /// <param name="lineLayerOID">线ID</param>
        /// <param name="pointLayerID">点图层ID</param>
        /// <param name="pointLayerOID">点ID</param>
        /// <returns></returns>
        bool _interrupt(string ServerName, string lineLayerID, string lineLayerOID, string pointLayerID, string pointLayerOID);

    }
}
