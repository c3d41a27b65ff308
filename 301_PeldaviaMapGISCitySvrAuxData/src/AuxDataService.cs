using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Activation;
using System.ServiceModel.Description;
using System.Collections.ObjectModel;
using System.Reflection;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Config;

namespace Peldavia.MapGISCitySvr.AuxData
{
    /// <summary>
    /// 注:服务名称除了引用dll文件名称外,不能有任何变动,因为目前使用的是反射机制
    /// 如果服务本身需要改变服务名称,可以在配置文件中进行更改,文件名称自动改,不需要名称做任何更改
    /// 另外增加新功能,也尽量不要进行重载,使用后缀-版本号区分,以兼容线上的现有系统,满足1.5的要求
    /// </summary>
    public class AuxDataService : IServiceLawer, IDisposable, IServiceBehavior
    {
        /// <summary>
        /// 获取本dll完整路径
        /// </summary>
        /// <returns></returns>
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }

        /// <summary>
        /// 获取当前插件的文件夹最后一级名称路径
        /// </summary>
        /// <returns></returns>
        public string GetServiceDic()
        {
            // No separator is inserted here, so ServicesPath has to end with one for the DLL name
            // to become a subfolder. For AuxData.dll the result is ServicesPath + "AuxData".
            string serviceName = Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath + serviceName;
        }

        /// <summary>
        /// 获取程序集运行时的XML文件路径
        /// </summary>
        /// <returns></returns>
        public string GetAssemblyFilePath()
        {
            // For AuxData.dll this gives ConfCenterCityInterface +
            // "\Assembly\AuxData\Assembly.xml". The path is rebuilt on every request through
            // InstanceAuxData.
            return EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\Assembly.xml";
        }

        /// <summary>
        /// 获取配置文件夹路径
        /// </summary>
        /// <returns></returns>
        public string GetConfigDic()
        {
            // Ends with a backslash, so a file name can be appended directly.
            return EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\";
        }
        #region 内部方法
        /// <summary>
        /// 新建辅助图层服务实例
        /// </summary>
        /// <param name="ServerName">服务器名称</param>
        /// <returns></returns>
        protected IAuxDataFactory InstanceAuxData(string ServerName)
        {
            // Lowercasing makes the validity check and the module lookup ignore the caller's
            // casing. Only this local copy changes, so module methods still receive the name as
            // the caller sent it. A null name throws NullReferenceException here, before the
            // validity check runs.
            ServerName = ServerName.ToLower();
            if (!SvrTool.IsSvrValidate(ServerName))
            {
                // FaultException reaches the client as a SOAP fault carrying this message, instead
                // of an unexplained server error.
                throw new FaultException("服务名" + ServerName + "无效");
            }
            // A module is obtained on every request from the Assembly.xml path, the "AuxData" key
            // and the lowercased name. This class keeps no reference to it between calls, so each
            // operation below starts with this lookup.
            return AssemblyTool.IPlugInstance<IAuxDataFactory>(GetAssemblyFilePath(), "AuxData", ServerName);
        }
        #endregion
        #region 服务接口
        #region  辅助图层/表/信息相关

        /// <summary>
        /// 获取有辅助属性数据的图层列表
        /// </summary>
        /// <param name="mapServerName">服务器名称</param>
        /// <returns>图层列表</returns>
        public GetAuxLayersResult _GetAuxLayerList(string mapServerName)
        {
            // The module receives mapServerName in its original casing, not the lowercased lookup
            // key.
            return InstanceAuxData(mapServerName)._GetAuxLayerList(mapServerName);
        }

        /// <summary>
        /// 获取某一图层的辅助属性数据列表接口
        /// </summary>
        /// <param name="info">输入参数</param>
        /// <returns>辅助属性列表接口</returns>
        public AuxDataList _GetAuxDataList(AuxDataInfo info)
        {
            // info must not be null; its ServerName picks the module, and the whole object is
            // forwarded unchanged.
            return InstanceAuxData(info.ServerName)._GetAuxDataList(info); ;
        }

        /// <summary>
        /// 获取某层下的所有图元的辅助属性数据列表接口
        /// </summary>
        /// <param name="info">输入参数</param>
        /// <returns>辅助属性列表接口</returns>
        public AuxDataResult _GetAuxData(AuxDataInfo info)
        {
            return InstanceAuxData(info.ServerName)._GetAuxData(info);
        }
        /// <summary>
        /// 按过滤条件获取辅助信息数据
        /// </summary>
        /// <param name="info">输入参数</param>
        /// <returns></returns>
        public AuxDataResult _GetAuxDataByCon(FILTER_CON info)
        {
            return InstanceAuxData(info.ServerName)._GetAuxDataByCon(info);
        }
        /// <summary>
        /// 多关系查询
        /// </summary>
        /// <param name="filterCon"></param>
        /// <returns></returns>
        public UnnFindResult _UnnConAsk(UNN_FILTER_CON filterCon)
        {
            return InstanceAuxData(filterCon.ServerName)._UnnConAsk(filterCon);
        }
       
        /// <summary>
        /// 图层属性对应表格属性列表接口
        /// </summary>
        /// <param name="mapServerName">服务器名称</param>
        /// <param name="strLayerID">图层ID列表,如(1,2,3)</param>
        /// <param name="strAuxTabName">附属表名称列表</param>
        /// <returns>属性结构结果</returns>
        public AuxAttStru _GetAuxDataAttStru(string mapServerName, string strLayerID, string strAuxTabName)
        {
            // The module member has no leading underscore, unlike this wrapper, so a rename has to
            // touch both names.
            return InstanceAuxData(mapServerName).GetAuxDataAttStru(mapServerName, strLayerID, strAuxTabName);
        }
        /// <summary>
        ///辅助为条件查询设备图元
        /// </summary>
        /// <param name="filterCon"></param>
        /// <param name="strAuxTableName"></param>
        /// <param name="strCon"></param>
        /// <returns></returns>
        public AuxDataResult _AuxQueryByAuxCon(FILTER_CON filterCon, string strAuxTableName, string strCon)
        {
            return InstanceAuxData(filterCon.ServerName)._AuxQueryByAuxCon(filterCon, strAuxTableName, strCon);
        }
        /// <summary>
        /// 根据记录查询设备信息
        /// </summary>
        /// <param name="mapServerName">服务器名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="AuxTableName">表名</param>
        /// <param name="strOID">条件查询语句</param>
        /// <returns>查询结果</returns>
        public FindResult _DevQueryByAuxInfo(string mapServerName, string layerId, string AuxTableName, string strOID, short bRecord)
        {
            // bRecord is forwarded as is; its meaning is left to the module.
            return InstanceAuxData(mapServerName)._DevQueryByAuxInfo(mapServerName, layerId, AuxTableName, strOID, bRecord);
        }

        /// <summary>
        /// 查找指定层辅助表信息
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="layerId">设备层id</param>
        /// <returns>辅助表信息数组</returns>
        public AuxTablesInfo _GetAuxDataTablesInfo(string mapServerName, string layerId)
        {
            return InstanceAuxData(mapServerName)._GetAuxDataTablesInfo(mapServerName, layerId);
        }

        /// <summary>
        /// 按指定ID获取某一图层的辅助属性数据
        /// </summary>
        /// <param name="mapServerName">服务器名称</param>
        /// <param name="LayerId">图层ID</param>
        /// <param name="OIDs">实体ID 多个实体ID用逗号隔开,如:“1,2,3”,为空时获取全部</param>
        /// <param name="tableName">表名</param>
        /// <param name="paging">分页参数（isPaging:是否分页；pageNum:页码,从1开始；numPerPage：每页条数；startRow:起始行数,从0开始</param>
        /// <returns>返回查询结果</returns>
        public GetAuxDataResult _GetAuxTableData(string mapServerName, string LayerId, string OIDs, string tableName, string paging)
        {
            // The paging string is forwarded unparsed. Per the doc comment, pageNum starts at 1
            // and startRow at 0.
            return InstanceAuxData(mapServerName)._GetAuxTableData(mapServerName, LayerId, OIDs, tableName, paging);
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="LayerId">图层ID</param>
        /// <param name="OIDs">实体ID 多个实体ID用逗号隔开,如:“1,2,3”,为空时获取全部</param>
        /// <param name="tableName">表名</param>
        /// <returns>导出结果</returns>
        public ExportResult _ExportTableData(string mapServerName, string LayerId, string OIDs, string tableName)
        {
            return InstanceAuxData(mapServerName)._ExportTableData(mapServerName, LayerId, OIDs, tableName);
        }
        #endregion
        #endregion
        #region 服务操作
        /// <summary>
        /// No binding parameters are added; the body stays empty to satisfy IServiceBehavior.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
                                         Collection<ServiceEndpoint> endpoints,
                                         BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// Each channel dispatcher has its own ErrorHandlers collection, so the handler has to be
        /// added to every one, or faults on that endpoint bypass it. A single FaultErrorHandler
        /// instance is shared by all dispatchers of the host.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            IErrorHandler errorHandler = new FaultErrorHandler();
            foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers)
            {
                dispatcher.ErrorHandlers.Add(errorHandler);
            }
        }

        /// <summary>
        /// Nothing is validated; the empty body is required by IServiceBehavior.
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
        /// <summary>
        /// 获取辅助表属性结构定义
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="layerId">属性图层id</param>
        /// <param name="auxTabName">辅助表名称</param>
        /// <returns>辅助表属性结构</returns>
        public AuxTblAttStru _GetAuxTblAttStru(string ServerName, string layerId, string auxTabName)
        {
            return InstanceAuxData(ServerName)._GetAuxTblAttStru(ServerName, layerId, auxTabName);
        }
        /// <summary>
        /// 辅助表记录编辑
        /// </summary>
        /// <param name="ServerName">服务名称</param>
        /// <param name="auxTblReocrdEdit">记录编辑结构对象</param>
        /// <returns></returns>
        public AuxEditResult _AuxRecordEdit(string ServerName, auxTblRecordEdit auxTblReocrdEdit)
        {
            return InstanceAuxData(ServerName)._AuxRecordEdit(ServerName, auxTblReocrdEdit);
        }

        /// <summary>
        /// 辅助图层查询，得到条件查询前得到所有的辅助图层记录ID值，
        /// </summary>
        /// <param name="filterCon"></param>
        /// <param name="strAuxTableName"></param>
        /// <param name="strCon"></param>
        /// <returns></returns>
        public GetAuxDataIDsResult _GetAuxDataIDs(FILTER_CON filterCon, string strAuxTableName, string strCon)
        {
            // filterCon must not be null. As in every FILTER_CON operation, its ServerName alone
            // selects the module, while strAuxTableName and strCon are passed through.
            return InstanceAuxData(filterCon.ServerName)._GetAuxDataIDs(filterCon, strAuxTableName, strCon);
        }
        /// <summary>
        /// 由辅助记录ID查询辅助属性信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="layerId">图层Id</param>
        /// <param name="strAuxTableName">辅助表名称</param>
        /// <param name="strAuxIDs">多个实体ID用逗号隔开,如:“1,2,3”</param>
        /// <returns>返回属性查询结果</returns>
        public AuxDataResult _QueryAuxAttByIDs(string mapServerName, long layerId, string strAuxTableName, string strAuxIDs)
        {
            return InstanceAuxData(mapServerName)._QueryAuxAttByIDs(mapServerName, layerId, strAuxTableName, strAuxIDs);
        }
        /// <summary>
        /// 由辅助记录ID导出辅助属性信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="layerId">图层Id</param>
        /// <param name="strAuxTableName">辅助表名称</param>
        /// <param name="strAuxIDs">多个实体ID用逗号隔开,如:“1,2,3”</param>
        /// <returns>返回导出辅助属性信息结果</returns>
        public ExportDataResult _ExportAuxAttByIDs(string mapServerName, long layerId, string strAuxTableName, string strAuxIDs)
        {
            return InstanceAuxData(mapServerName)._ExportAuxAttByIDs(mapServerName, layerId, strAuxTableName, strAuxIDs);
        }
        /// <summary>
        /// 由设备ID查询辅助属性信息
        /// 有些应用可以由设备ID查询辅助属性信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="layerId">图层Id</param>
        /// <param name="strAuxTableName">辅助表名</param>
        /// <param name="strOIDs">多个实体ID用逗号隔开,如:“1,2,3”</param>
        /// <returns>返回属性查询结果</returns>
        public AuxDataResult _QueryAuxAttByDevIDs(string mapServerName, long layerId, string strAuxTableName, string strOIDs)
        {
            return InstanceAuxData(mapServerName)._QueryAuxAttByDevIDs(mapServerName, layerId, strAuxTableName, strOIDs);
        }
        /// <summary>
        /// 由设备ID导出辅助属性信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="layerId">图层Id</param>
        /// <param name="strAuxTableName">辅助表名</param>
        /// <param name="strOIDs">多个实体ID用逗号隔开,如:“1,2,3”</param>
        /// <returns>返回导出属性信息结果</returns>
        public ExportDataResult _ExportAuxAttByDevIDs(string mapServerName, long layerId, string strAuxTableName, string strOIDs)
        {
            return InstanceAuxData(mapServerName)._ExportAuxAttByDevIDs(mapServerName, layerId, strAuxTableName, strOIDs);
        }
        /// <summary>
        /// 由点ID查询空间定位信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="layerId">图层Id</param>
        /// <param name="strDataIDs">多个实体ID用逗号隔开,如:“1,2,3”</param>
        /// <returns>返回查询结果</returns>
        public SpaceInfoResult _QueryPntSpaceInfo(string mapServerName, long layerId, string strDataIDs)
        {
            return InstanceAuxData(mapServerName)._QueryPntSpaceInfo(mapServerName, layerId, strDataIDs);
        }
        
        /// <summary>
        /// 由线ID查询定位信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="layerId">图层Id</param>
        /// <param name="strDataIDs">多个实体ID用逗号隔开,如:“1,2,3”</param>
        /// <returns>返回查询结果</returns>
        public SpaceInfoResult _QueryLinSpaceInfo(string mapServerName, long layerId, string strDataIDs)
        {
            return InstanceAuxData(mapServerName)._QueryLinSpaceInfo(mapServerName, layerId, strDataIDs);
        }
        /// <summary>
        /// 从条件中取得设备ID章 提供给下一步查询属性使用
        /// </summary>
        /// <param name="filterCon"></param>
        /// <returns></returns>
        public GetAuxDataIDsResult _GetDataIDs(FILTER_CON filterCon)
        {
            return InstanceAuxData(filterCon.ServerName)._GetDataIDs(filterCon);
        }
        /// <summary>
        /// 通过ID得到图层属性
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="strOIDs"></param>
        /// <returns></returns>
        public AuxDataResult _QueryDataAttByIDs(string mapServerName, long layerId, string strOIDs)
        {
            return InstanceAuxData(mapServerName)._QueryDataAttByIDs(mapServerName, layerId, strOIDs);
        }
        /// <summary>
        ///由设备ID导出属性信息
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="layerId">图层Id</param>
        /// <param name="strOIDs">多个实体ID用逗号隔开,如:“1,2,3”</param>
        /// <returns>返回导出属性信息结果</returns>
        public ExportDataResult _ExportDataAttByIDs(string mapServerName, long layerId, string strOIDs)
        {
            return InstanceAuxData(mapServerName)._ExportDataAttByIDs(mapServerName, layerId, strOIDs);
        }

        /// <summary>
        /// 设备查询指定字段的属性列表
        /// </summary>
        /// <param name="filterCon"></param>
        /// <param name="fldName"></param>
        /// <returns></returns>
        public FldValuesResult _GetDataFldValues(FILTER_CON filterCon, string fldName)
        {
            return InstanceAuxData(filterCon.ServerName)._GetDataFldValues(filterCon, fldName);
        }
        /// <summary>
        /// 辅助记录查询指定字段的属性列表
        /// </summary>
        /// <param name="filterCon"></param>
        /// <param name="fldName"></param>
        /// <param name="auxTblName"></param>
        /// <returns></returns>
        public FldValuesResult _GetAuxDataFldValues(FILTER_CON filterCon, string fldName, string auxTblName, string auxCon)
        {
            return InstanceAuxData(filterCon.ServerName)._GetAuxDataFldValues(filterCon, fldName, auxTblName, auxCon);
        }

        /// <summary>
        /// 查询关联的辅助图层记录ID信息
        /// </summary>
        /// <param name="filterCon"></param>
        /// <returns></returns>
        public GetAuxDataIDsResult _GetDevIDsLinkedAuxData(FILTER_CON filterCon, string auxTblName)
        {
            return InstanceAuxData(filterCon.ServerName)._GetDevIDsLinkedAuxData(filterCon, auxTblName);
        }

        /// <summary>
        /// 导出辅助表信息
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="nLayerID"></param>
        /// <param name="auxTblName"></param>
        /// <param name="auxIDs"></param>
        public string _ExportAuxDataByAuxIDs(string mapServerName, long nLayerID, string auxTblName, string auxIDs)
        {
            // Returns the module's string unchanged, whereas the other export operations return
            // result objects.
            return InstanceAuxData(mapServerName)._ExportAuxDataByAuxIDs(mapServerName, nLayerID, auxTblName, auxIDs);
        }

        /// <summary>
        /// 查询附属表中与图层要素（参考图形ID）关联的记录OID
        /// </summary>
        public GetAuxDataIDsResult _QueryAuxDataIDs(string mapServerName, string LayerId, string TableName, string ReferenceIDs)
        {
            return InstanceAuxData(mapServerName)._QueryAuxDataIDs(mapServerName, LayerId, TableName, ReferenceIDs);
        }

        /// <summary>
        /// 按记录OID获取附属表的数据
        /// </summary>
        public GetAuxDataResult _QueryAuxTableData(string mapServerName, string LayerId, string TableName, string OIDs)
        {
            return InstanceAuxData(mapServerName)._QueryAuxTableData(mapServerName, LayerId, TableName, OIDs);
        }

        /// <summary>
        /// 按记录OID导出附属表的数据
        /// </summary>
        public GetAuxDataResult _ExportAuxTableDataNew(string mapServerName, string LayerId, string TableName, string OIDs)
        {
            return InstanceAuxData(mapServerName)._ExportAuxTableDataNew(mapServerName, LayerId, TableName, OIDs);
        }
        #endregion

        /// <summary>
        /// Implement IDispose
        /// </summary>
        public void Dispose()
        {
        }
    }
}
