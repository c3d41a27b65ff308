using System;
using System.Xml.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace Peldavia.MapGISCitySvr.AuxData
{
    /// <summary>
    /// This is the contract each back-end module must fulfil; AuxDataService receives the module as
    /// this type and forwards every call with its arguments unchanged. Adding, removing or changing
    /// a member means rebuilding every module built against the old interface, since a class that
    /// lacks a member of its declared interface fails to load. GetAuxDataAttStru has no leading
    /// underscore, unlike its service wrapper _GetAuxDataAttStru, so keep the two paired when
    /// renaming. Server names arrive here in the caller's original casing, because only the lookup
    /// key is lowercased. ID lists are comma-separated strings such as "1,2,3". Layer IDs are
    /// strings in some members and long in others, so any parsing of them is left to the module.
    /// Modules must also provide the members of IServiceFactory and ICloneable.
    /// </summary>
    public interface IAuxDataFactory : IServiceFactory, ICloneable
    {
        #region  辅助属性数据操作命令

        /// <summary>
        /// 获取有辅助属性数据的图层列表
        /// </summary>
        /// <param name="mapServerName">服务器名称</param>
        /// <returns>图层列表</returns>
        GetAuxLayersResult _GetAuxLayerList(string mapServerName);

        /// <summary>
        /// 获取某一图层的辅助属性数据列表接口
        /// </summary>
        /// <param name="info">输入参数</param>
        /// <returns>辅助属性列表接口</returns>
        AuxDataList _GetAuxDataList(AuxDataInfo info);

        /// <summary>
        /// 获取某层下的所有图元的辅助属性数据列表接口
        /// </summary>
        /// <param name="info">输入参数</param>
        /// <returns>辅助属性列表接口</returns>
        AuxDataResult _GetAuxData(AuxDataInfo info);
        /// <summary>
        /// 多关系查询
        /// </summary>
        /// <param name="filterCon"></param>
        /// <returns></returns>
        UnnFindResult _UnnConAsk(UNN_FILTER_CON filterCon);
        /// <summary>
        /// 按过滤条件获取辅助信息数据
        /// </summary>
        /// <param name="filterCon">输入参数</param>
        /// <returns></returns>
        AuxDataResult _GetAuxDataByCon(FILTER_CON filterCon);
        /// <summary>
        /// 返回辅助属性表结构
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="layerId">属性图层id</param>
        /// <param name="auxTabName">辅助表名称</param>
        /// <returns>辅助表属性结构</returns>
        AuxTblAttStru _GetAuxTblAttStru(string ServerName, string layerId, string auxTabName);
        /// <summary>
        /// 辅助表记录编辑
        /// </summary>
        /// <param name="ServerName">服务名称</param>
        /// <param name="auxTblReocrdEdit">记录编辑结构对象</param>
        /// <returns></returns>
        AuxEditResult _AuxRecordEdit(string ServerName, auxTblRecordEdit auxTblReocrdEdit);
        /// <summary>
        /// 图层属性对应表格属性列表接口。
        /// </summary>
        /// <param name="mapServerName">服务器名称</param>
        /// <param name="strLayerID">图层ID列表,如(1,2,3)</param>
        /// <param name="strAuxTabName">附属表名称列表</param>
        /// <returns>属性结构结果</returns>
        AuxAttStru GetAuxDataAttStru(string mapServerName, string strLayerID, string strAuxTabName);
        /// <summary>
        ///辅助为条件查询设备图元
        /// </summary>
        /// <param name="filterCon"></param>
        /// <param name="strAuxTableName"></param>
        /// <param name="strCon"></param>
        /// <returns></returns>
        AuxDataResult _AuxQueryByAuxCon(FILTER_CON filterCon, string strAuxTableName, string strCon);
        /// <summary>
        /// 根据记录查询设备信息
        /// </summary>
        /// <param name="mapServerName">服务器名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="AuxTableName">表名</param>
        /// <param name="strOID">条件查询语句</param>
        /// <returns>查询结果</returns>
        FindResult _DevQueryByAuxInfo(string mapServerName, string layerId, string AuxTableName, string strOID, short bRecord);
        /// <summary>
        /// 查找指定层辅助表信息
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="layerId">设备层id</param>
        /// <returns>辅助表信息数组</returns>
        AuxTablesInfo _GetAuxDataTablesInfo(string mapServerName, string layerId);
        /// <summary>
        /// 按指定ID获取某一图层的辅助属性数据
        /// </summary>
        /// <param name="mapServerName">服务器名称</param>
        /// <param name="LayerId">图层ID</param>
        /// <param name="OIDs">实体ID 多个实体ID用逗号隔开,如:“1,2,3”,为空时获取全部</param>
        /// <param name="tableName">表名</param>
        /// <param name="paging">分页参数（isPaging:是否分页；pageNum:页码,从1开始；numPerPage：每页条数；startRow:起始行数,从0开始</param>
        /// <returns>返回查询结果</returns>
        GetAuxDataResult _GetAuxTableData(string mapServerName, string LayerId, string OIDs, string tableName, string paging);
        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="LayerId">图层ID</param>
        /// <param name="OIDs">实体ID 多个实体ID用逗号隔开,如:“1,2,3”,为空时获取全部</param>
        /// <param name="tableName">表名</param>
        /// <returns>导出结果</returns>
        ExportResult _ExportTableData(string mapServerName, string LayerId, string OIDs, string tableName);

        /// <summary>
        /// 辅助图层查询，得到条件查询前得到所有的辅助图层记录ID值，
        /// </summary>
        /// <param name="filterCon"></param>
        /// <param name="strAuxTableName"></param>
        /// <param name="strCon"></param>
        /// <returns></returns>
        GetAuxDataIDsResult _GetAuxDataIDs(FILTER_CON filterCon, string strAuxTableName, string strCon);
        /// <summary>
        /// 由辅助记录ID查询辅助属性信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="layerId">图层Id</param>
        /// <param name="strAuxTableName">辅助表名称</param>
        /// <param name="strAuxIDs">多个实体ID用逗号隔开,如:“1,2,3”</param>
        /// <returns>返回属性查询结果</returns>
        AuxDataResult _QueryAuxAttByIDs(string mapServerName, long layerId, string strAuxTableName, string strAuxIDs);
        /// <summary>
        /// 由辅助记录ID导出辅助属性信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="layerId">图层Id</param>
        /// <param name="strAuxTableName">辅助表名称</param>
        /// <param name="strAuxIDs">辅助记录ID列表</param>
        /// <returns>返回导出辅助属性信息结果</returns>
        ExportDataResult _ExportAuxAttByIDs(string mapServerName, long layerId, string strAuxTableName, string strAuxIDs);
        /// <summary>
        /// 由设备ID查询辅助属性信息
        /// 有些应用可以由设备ID查询辅助属性信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="layerId">图层Id</param>
        /// <param name="strAuxTableName">辅助表名</param>
        /// <param name="strOIDs">多个实体ID用逗号隔开,如:“1,2,3”</param>
        /// <returns>返回属性查询结果</returns>
        AuxDataResult _QueryAuxAttByDevIDs(string mapServerName, long layerId, string strAuxTableName, string strOIDs);
        /// <summary>
        ///  由设备ID导出辅助属性信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="layerId">图层Id</param>
        /// <param name="strAuxTableName">辅助表名</param>
        /// <param name="strOIDs">多个实体ID用逗号隔开,如:“1,2,3”</param>
        /// <returns>返回导出属性信息结果</returns>
        ExportDataResult _ExportAuxAttByDevIDs(string mapServerName, long layerId, string strAuxTableName, string strOIDs);
        /// <summary>
        /// 由点ID查询空间定位信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="layerId">图层Id</param>
        /// <param name="strDataIDs">多个实体ID用逗号隔开,如:“1,2,3”</param>
        /// <returns>返回查询结果</returns>
        SpaceInfoResult _QueryPntSpaceInfo(string mapServerName, long layerId, string strDataIDs);

        /// <summary>
        /// 由线ID查询定位信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="layerId">图层Id</param>
        /// <param name="strDataIDs">多个实体ID用逗号隔开,如:“1,2,3”</param>
        /// <returns>返回查询结果</returns>
        SpaceInfoResult _QueryLinSpaceInfo(string mapServerName, long layerId, string strDataIDs);
        /// <summary>
        /// 从条件中取得设备ID章 提供给下一步查询属性使用
        /// </summary>
        /// <param name="filterCon"></param>
        /// <returns></returns>
        GetAuxDataIDsResult _GetDataIDs(FILTER_CON filterCon);
        /// <summary>
        /// 通过ID得到图层属性
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="strOIDs"></param>
        /// <returns></returns>
        AuxDataResult _QueryDataAttByIDs(string mapServerName, long layerId, string strOIDs);
        /// <summary>
        ///由设备ID导出属性信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="layerId">图层Id</param>
        /// <param name="strOIDs">多个实体ID用逗号隔开,如:“1,2,3”</param>
        /// <returns>返回导出属性信息结果</returns>
        ExportDataResult _ExportDataAttByIDs(string mapServerName, long layerId, string strOIDs);
        /// <summary>
        /// 设备查询指定字段的属性列表
        /// </summary>
        /// <param name="filterCon"></param>
        /// <param name="fldName"></param>
        /// <returns></returns>
        FldValuesResult _GetDataFldValues(FILTER_CON filterCon, string fldName);
        /// <summary>
        /// 辅助记录查询指定字段的属性列表
        /// </summary>
        /// <param name="filterCon"></param>
        /// <param name="fldName"></param>
        /// <param name="auxTblName"></param>
        /// <returns></returns>
        FldValuesResult _GetAuxDataFldValues(FILTER_CON filterCon, string fldName, string auxTblName, string auxCon);

        /// <summary>
        /// 查询关联的辅助图层记录ID信息
        /// </summary>
        /// <param name="filterCon"></param>
        /// <returns></returns>
        GetAuxDataIDsResult _GetDevIDsLinkedAuxData(FILTER_CON filterCon, string auxTblName);

        /// <summary>
        /// 导出辅助表信息
        /// </summary>
        /// <param name="mapSvrName"></param>
        /// <param name="nLayerID"></param>
        /// <param name="auxTblName"></param>
        /// <param name="auxIDs"></param>
        string _ExportAuxDataByAuxIDs(string mapSvrName, long nLayerID, string auxTblName, string auxIDs);

        /// <summary>
        /// 查询附属表中与图层要素（参考图形ID）关联的记录OID
        /// </summary>
        GetAuxDataIDsResult _QueryAuxDataIDs(string mapServerName, string LayerId, string TableName, string ReferenceIDs);

        /// <summary>
        /// 按记录OID获取附属表的数据
        /// </summary>
        GetAuxDataResult _QueryAuxTableData(string mapServerName, string LayerId, string TableName, string OIDs);

        /// <summary>
        /// 按记录OID导出附属表的数据
        /// </summary>
        GetAuxDataResult _ExportAuxTableDataNew(string mapServerName, string LayerId, string TableName, string OIDs);

        #endregion
    }
}
