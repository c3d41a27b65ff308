/*
 * Declares the WCF web-HTTP contract for the OMS administration service. Each operation is bound
 * to an HTTP verb and a URI by WebGet or WebInvoke, and the service host sends each matching
 * request to the class that implements this interface. Operations come in three shapes by return
 * type. Typed results such as Results<T>, Status, string or int are serialized as JSON where
 * ResponseFormat asks for it. Raw System.ServiceModel.Channels.Message results carry a body the
 * implementation builds itself, and a Stream result sends raw bytes back. Free-form request data
 * arrives as a Stream that the implementation must read and parse, while scalar arguments are
 * bound from the URI query string; the interface keeps no state and requires no call order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CityServer.OMSNew.Model.FeedBackInfo;

namespace CityServer.OMSNew
{
    /// <summary>
    /// IREST 操作契约
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example/civ")]
    public interface IREST
    {

        /// <summary>
        /// Answers GET at CaseManage/test, where WebInvoke with Method "GET" behaves like WebGet.
        /// The string result is written as a JSON string literal, so the caller receives the text
        /// wrapped in quotes. Operations below that carry a bare WebGet or WebInvoke with no
        /// UriTemplate take their URI from the operation name and read each scalar parameter from a
        /// query entry of the same name, for example
        /// CM_Table_CreateTable?tableType=a&amp;tableName=b&amp;alias=c. A query entry that is
        /// absent gives null for a string parameter and the default value for a value type.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test",
            ResponseFormat = WebMessageFormat.Json, Method = "GET")]
        string test();
        #region 2.0
        /// <summary>
        /// 功能描述：获取表列表
        /// </summary>
        /// <param name="filter">过滤条件</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_LoadTable(string filter);

        /// <summary>
        /// 创建新表
        /// </summary>
        /// <param name="tableType">表类型</param>
        /// <param name="tableName">表名</param>
        /// <param name="alias">别名</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_CreateTable(string tableType, string tableName, string alias);

        /// <summary>
        /// 获取所有报表
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_LoadReports();

        /// <summary>
        /// 获得报表模型
        /// </summary>
        /// <param name="reportId">报表模型</param>
        /// <param name="vf">viewfilter</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Table_GetReport(string reportId, string vf);

        /// <summary>
        /// 保存报表模型
        /// </summary>
        /// <param name="requestStream">报表的所有信息有，统计图、统计表的单位个数等信息</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke]
        System.ServiceModel.Channels.Message CM_Table_ReloadClauses(System.IO.Stream requestStream);

        /// <summary>
        /// 获取指定服务中指定图层所有定义信息
        /// </summary>
        /// <param name="serviceName">服务英文名</param>
        /// <param name="layerID">图层ID</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_GetLayerMetaData(string serviceName, int layerID, bool expandAll);

        /// <summary>
        /// 功能描述：添加图斑信息反馈、解除缓存
        /// </summary>
        /// <param name="requestStream">反馈属性列表</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(UriTemplate = "CM_AddGisFeedBackTable?tableName={tableName}")]
        System.ServiceModel.Channels.Message CM_AddGisFeedBackTable(string tableName, Stream requestStream);

        /// <summary>
        /// 解除流程缓存
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message CM_Flow_ReloadFlows();

        /// <summary>
        /// 功能描述：获取服务指定图层的目录列表(GetDirList)
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message D_GetLayerListNew(string serviceName, bool expandAll);
        #endregion 2.0

        #region 自定义设备告警反馈
        /// <summary>
        /// 获取所有数据
        /// </summary>

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EquipAllConfigInfo", ResponseFormat = WebMessageFormat.Json)]
        Results<EquipFeedBackInfo> EquipAllConfigInfo();
        /// <summary>
        /// 删除设备配置树信息
        /// </summary>
        /// <param name="id">配置ID</param>
        /// <param name="name">配置名称</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteEquipAllConfigInfo?id={id}&name={name}", ResponseFormat = WebMessageFormat.Json)]
        Status DeleteEquipAllConfigInfo(Int32 id, string name);
        /// <summary>
        /// 添加巡检维护措施
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AddMaintainanceConfigure", ResponseFormat = WebMessageFormat.Json)]
        Status AddMaintainanceConfigure(Stream requestStream);
        /// <summary>
        /// 查询巡检维护措施
        /// </summary>
        /// <param name="id">配置ID</param>
        /// <param name="yhID">记录关联的图斑</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SearchMaintainanceConfigure?id={id}&yhID={yhID}", ResponseFormat = WebMessageFormat.Json)]
        Results<MConfigureInfo> SearchMaintainanceConfigure(string id, string yhID);
        /// <summary>
        /// 修改仪表盘信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EditBroadHeading", ResponseFormat = WebMessageFormat.Json)]
        Status EditBroadHeading(Stream requestStream);
        /// <summary>
        /// 修改子表类型
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CM_EditChildrenType", ResponseFormat = WebMessageFormat.Json)]
        Status CM_EditChildrenType(Stream requestStream);

        /// <summary>
        /// 新增或编辑子表类型
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CM_AddorEditChildrenType", ResponseFormat = WebMessageFormat.Json)]
        Status CM_AddorEditChildrenType(Stream requestStream); 
        /// <summary>
        /// 查询SQL索引信息
        /// </summary>
        /// <param name="labelName">表名前缀</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CM_SelectSQLIndexes?labelName={labelName}", ResponseFormat = WebMessageFormat.Json)]
        Results<SqlIndexesConfigure> CM_SelectSQLIndexes(string labelName);

        /// <summary>
        /// 执行SQL索引创建
        /// </summary>
        /// <param name="sqlCreate">sql语句</param>
        /// <param name="labelName">
        /// ==1 专题表
        /// ==“”  系统表
        /// ==其他 常规空间几种地图标识</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CM_ImplementSqlIndexes?sqlCreate={sqlCreate}&labelName={labelName}", ResponseFormat = WebMessageFormat.Json)]
        Status CM_ImplementSqlIndexes(string sqlCreate, string labelName);
        /// <summary>
        /// 编辑流程节点的节点扩展信息（针对用户选择）
        /// </summary>
        /// <param name="flowNodeId">流程节点的编号</param>
        /// <param name="nodeExtend">流程节点扩展字段</param>
        /// 返回值：成功|失败
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CM_Event_EditFlowNodeExtend?flowNodeId={flowNodeId}&flowID={flowID}&nodeId={nodeId}&nodeExtend={nodeExtend}", ResponseFormat = WebMessageFormat.Json)]
        Status CM_Event_EditFlowNodeExtend(int flowNodeId, int flowID, int nodeId, string nodeExtend);
        /// <summary>
        /// 获取上个节点流转用户列表
        /// 返回上一个节点的指派人
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CM_WMGetFlowUser?NodeID={NodeID}&flowID={flowID}&isCC={isCC}", ResponseFormat = WebMessageFormat.Json)]
        Results<CityWorkFlow.Entity.FlowCheckUser> CM_WMGetFlowUser(string NodeID, string flowID, string isCC);
        /// <summary>
        /// 获取流程节点的描述
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// 返回值：ArrayOfConfigNodesInfo
        /// 示例值：\
        /// <?xml version="1.0" encoding="utf-8" ?> 
        /// <ArrayOfConfigNodesInfo xmlns:xsi="http://www.w3.org/dut/XMLSchema-instance" xmlns:xsd="http://www.w3c.org/TR/xmlschema-1">   
        ///   <ConfigNodesInfo>     
        ///   <Index>1</Index>     
        ///   <NodeID>2</NodeID>     
        ///   <NodeName>**</NodeName>     
        ///   <NodeExpression>    **   </NodeExpression>    
        ///    <NodeNameExpression>    **   </NodeNameExpression>   
        ///    </ConfigNodesInfo> </ArrayOfConfigNodesInfo>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CM_Event_ReloadFlowNodes?flowName={flowName}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message CM_Event_ReloadFlowNodes(string flowName);
        /// <summary>
        /// 获取流程节点的描述
        /// </summary>
        /// <param name="flowNodeId">流程节点的编号</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CM_Event_GetFlowNode?flowNodeId={flowNodeId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message CM_Event_GetFlowNode(int flowNodeId);
        /// <summary>
        /// 获取不同角色的菜单权限
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message M_GetMenuByRole(string roleID, string roleName, string subSystemValue);
        #endregion

        #region 2.0版本新增接口

        /// <summary>
        /// 获取所有数据
        /// </summary>

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EquipAllConfigInfoNew", ResponseFormat = WebMessageFormat.Json)]
        Results<EquiptQueryItem> EquipAllConfigInfoNew();
        /// <summary>
        /// 添加或修改设备配置树信息
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AddOrEditEquipContent?id={id}&Name={Name}&parentName={parentName}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Status AddOrEditEquipContent(string id, string Name, string parentName, string type);
        /// <summary>
        /// 删除设备配置
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteEquipConfig?id={id}", ResponseFormat = WebMessageFormat.Json)]
        Status DeleteEquipConfig(string id);
        #region 表与表关系配置
        /// <summary>
        /// 添加、修改、删除 表与表关系配置
        /// </summary>
        /// <param name="request">配置参数</param>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "StandBookConfig", ResponseFormat = WebMessageFormat.Json)]
        Status StandBookConfig(Stream request);
        #region 预案托拽方法
        /// <summary>
        /// 修改预案二级菜单的排序
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "YH_DragAndDrop", ResponseFormat = WebMessageFormat.Json)]
        Status YH_DragAndDrop(Stream requestStream);
        #endregion
        #endregion


        #region 设置资源权限查询区域
        /// <summary>
        /// 设置图层的回显
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveSourceDataFieldFilter", ResponseFormat = WebMessageFormat.Json)]
        Status SaveSourceDataFieldFilter(OMSNew.Model.FieldDisplayModal data);

        /// <summary>
        /// 获得图层的隐藏字段
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GETSourceDataFieldFilter?serviceName={serviceName}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GETSourceDataFieldFilter(string serviceName);
        /// <summary>
        /// 刷新视图文件
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "RefreshLayerHideFields", ResponseFormat = WebMessageFormat.Json)]
        Status RefreshLayerHideFields();
        /// <summary>
        /// 根据地图名获取树形结构（WEB）
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetLayerGroupRoleByMapName?mapName={mapName}",
            ResponseFormat = WebMessageFormat.Json, Method = "GET")]
        List<OMSNew.Model.UserLayerModal> GetLayerGroupRoleByMapName(string mapName);
        /// <summary>
        /// 获取图层角色树（WEB）
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "W_GetLayerByLayerRole?roleID={roleID}&subSystemValue={subSystemValue}", ResponseFormat = WebMessageFormat.Json)]
        OMS.WebGISGetLayerByLayerRoleResult W_GetLayerByLayerRole(string roleID, string subSystemValue);
        /// <summary>
        /// 获取部门和人员树
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetGroupsAndStaffUserTree?type={type}", ResponseFormat = WebMessageFormat.Json)]
        Results<CityWorkFlow.Entity.GroupsAndStaffUser> GetGroupsAndStaffUserTree(string type);
        #endregion

        #region 登录密码复杂程度参数管理区域
        /// <summary>
        /// 获取登录密码复杂程度参数
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetLoginPwdParams", ResponseFormat = WebMessageFormat.Json)]
        Results<OMSNew.Model.LoginPwdParams> GetLoginPwdParams();
        /// <summary>
        /// 更改json参数值
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ChangeJsonValue?jsonKey={jsonKey}&jsonValue={jsonValue}", ResponseFormat = WebMessageFormat.Json)]
        Status ChangeJsonValue(string jsonKey, string jsonValue);
        #endregion

        #region 流程更新
        /// <summary>
        /// 流程更新用户
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "WorkFlow/WMUpdateFlowUser?nodeID={nodeID}&flowID={flowID}&isCC={isCC}")]
        string WMUpdateFlowUser(Int32 NodeID, Int32 flowID, string isCC, List<OMSNEW.WorkFlow.NodeInfo.RoleLists> rolelist);
        #endregion

        #region 数据库升级
        /// <summary>
        /// 数据库升级
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet(UriTemplate = "UpgradeDatabase?stepID={stepID}&patrol={patrol}", ResponseFormat = WebMessageFormat.Json)]
        string UpgradeDatabase(Int32 stepID, string patrol);
        /// <summary>
        /// Answers GET ModifyPath?path=..., binding path straight from the query string. Characters
        /// such as &amp;, # or + in a path must be percent-encoded by the caller, or the template
        /// splits, cuts or changes the value before it reaches the implementation. The
        /// Results&lt;string&gt; reply is serialized as JSON. Like UpgradeDatabase above, whose
        /// stepID must parse as Int32 or the request is rejected before dispatch, this operation
        /// carries ParameOperatorBehavior.
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet(UriTemplate = "ModifyPath?path={path}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ModifyPath(string path);
        /// <summary>
        /// Answers GET GetIsNeedUpgrade?path=..., binding path the same way as ModifyPath, so the
        /// same percent-encoding rule applies. The plain string result goes out as a quoted JSON
        /// string, so callers comparing the reply must strip the quotes or parse it as JSON. A null
        /// return is written as JSON null.
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet(UriTemplate = "GetIsNeedUpgrade?path={path}", ResponseFormat = WebMessageFormat.Json)]
        string GetIsNeedUpgrade(string path);
        /// <summary>
        /// 获取通用工单配置信息
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet(UriTemplate = "GetGeneralWebList", ResponseFormat = WebMessageFormat.Json)]
        Results<OMSNEW.WorkFlow.NodeInfo.GeneralModal> GetGeneralWebList();
        #endregion
        #region 权限配图
        /// <summary>
        /// 创建用户角色树
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet(UriTemplate = "W_GetUserByLayerRole?roleID={roleID}", ResponseFormat = WebMessageFormat.Json)]
        List<OMSNew.Model.UserByLayerRoleModal> W_GetUserByLayerRole(string roleID);
        /// <summary>
        /// With Method "POST" and no UriTemplate, this operation is reached at W5_AddPageUI under
        /// the service base address. The Stream parameter receives the whole request body unparsed,
        /// which is why it can be the only parameter and no other value can come from the body.
        /// Because the return type is Message, no serializer runs on the reply, so the
        /// ResponseFormat setting shapes nothing and the content type and body are whatever the
        /// implementation puts into the message.
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message W5_AddPageUI(Stream stream);
        /// <summary>
        /// Answers GET GetNodeValue?key=..., and the int result is written as a bare JSON number,
        /// for example 5, with no Status or Results wrapper around it. The key reaches the
        /// implementation exactly as decoded from the query string, so case and whitespace are kept
        /// as sent.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetNodeValue?key={key}", ResponseFormat = WebMessageFormat.Json)]
        int GetNodeValue(string key);
        /// <summary>
        /// Answers GET EditNodeValue?key=...&amp;value=..., with both arguments bound as strings
        /// from the query string. Any conversion or checking of value is left to the
        /// implementation. Since the change travels on a GET, callers must percent-encode both
        /// values and should expect proxies or browsers to treat the URL like any other GET. The
        /// outcome comes back as a JSON-serialized Status.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EditNodeValue?key={key}&value={value}", ResponseFormat = WebMessageFormat.Json)]
        Status EditNodeValue(string key, string value);
        #endregion
        #region 锁配置
        /// <summary>
        /// 获取锁时间配置信息
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetLockInfo", ResponseFormat = WebMessageFormat.Json)]
        string GetLockInfo();
        /// <summary>
        /// Answers GET GetauIDCheck with no parameters. The string result is JSON-encoded, so the
        /// caller gets a quoted string, or JSON null if the implementation returns null.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetauIDCheck", ResponseFormat = WebMessageFormat.Json)]
        string GetauIDCheck();
        /// <summary>
        /// 获取cookie
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetcookieVerification", ResponseFormat = WebMessageFormat.Json)]
        string GetcookieVerification();
        /// <summary>
        /// 更改LOCK配置文件
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ChangeLockInfo?jsonKey={jsonKey}&jsonValue={jsonValue}&loginName={loginName}",
            ResponseFormat = WebMessageFormat.Json, Method = "GET")]
        Status ChangeLockInfo(string jsonKey, string jsonValue, string loginName);
        #endregion

        #region SQL迁移
        /// <summary>
        /// Answers GET UserRoleDataMigrate?oldDb=...&amp;newDb=..., passing both values to the
        /// implementation as plain strings with no conversion. The continuation line's indentation
        /// has no effect on the attribute. The string result goes out as a quoted JSON string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UserRoleDataMigrate?oldDb={oldDb}&newDb={newDb}",
    ResponseFormat = WebMessageFormat.Json, Method = "GET")]
        string UserRoleDataMigrate(string oldDb, string newDb);
        #endregion
        #region 外网密码校验
        /// <summary>
        /// 获取加密后数据库密码
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetDBPwd?adminPwd={adminPwd}&dbPwd={dbPwd}&keyID={keyID}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetDBPwd(string adminPwd, string dbPwd, string keyID);
        #endregion
        #region 地图操作-分区管理
        #region 区域分类
        /// <summary>
        /// 添加区域分类
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AddMapRegion?mapPlan={mapPlan}&regionName={regionName}&regionRange={regionRange}", ResponseFormat = WebMessageFormat.Json)]
        Status AddMapRegion(string mapPlan, string regionName, string regionRange);
        /// <summary>
        /// 删除区域分类
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DelMapRegion?id={id}", ResponseFormat = WebMessageFormat.Json)]
        Status DelMapRegion(string id);
        /// <summary>
        /// 查询区域分类
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryMapRegion?mapPlan={mapPlan}", ResponseFormat = WebMessageFormat.Json)]
        Results<OMSNew.Model.MapRegion> QueryMapRegion(string mapPlan);
        #endregion

        #region 区域方案
        /// <summary>
        /// 添加区域方案
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AddMapRegionPlan?mapPlan={mapPlan}&mapName={mapName}&regionName={regionName}&systemType={systemType}&sRegionName={sRegionName}&regionRange={regionRange}&creator={creator}&createTime={createTime}", ResponseFormat = WebMessageFormat.Json)]
        Status AddMapRegionPlan(string mapPlan, string mapName, string regionName, string systemType, string sRegionName, string regionRange, string creator, string createTime);
        /// <summary>
        /// 删除区域方案
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DelMapRegionPlan?planID={planID}", ResponseFormat = WebMessageFormat.Json)]
        Status DelMapRegionPlan(string planID);
        /// <summary>
        /// 查询区域方案
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryMapRegionPlan?mapPlan={mapPlan}", ResponseFormat = WebMessageFormat.Json)]
        Results<OMSNew.Model.MapRegionPlan> QueryMapRegionPlan(string mapPlan);
        #endregion

        #region 区域和用户关系
        /// <summary>
        /// 添加区域和用户关系
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AddUserRegionRelation?planID={planID}&userIDs={userIDs}", ResponseFormat = WebMessageFormat.Json)]
        Status AddUserRegionRelation(string planID, string userIDs);
        /// <summary>
        /// 删除区域和用户关系
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DelUserRegionRelation?planID={planID}&userIDs={userIDs}", ResponseFormat = WebMessageFormat.Json)]
        Status DelUserRegionRelation(string planID, string userIDs);
        /// <summary>
        /// 查询关联用户
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryRegionJoinUser?planID={planID}", ResponseFormat = WebMessageFormat.Json)]
        Results<OMSNew.Model.UserInfo> QueryRegionJoinUser(string planID);
        #endregion

        #region 单图同步辖区属性
        /// <summary>
        /// 单图批量同步辖区数据（供定时器调用，定时器一个图的辖区执行完，要等相关图的辖区执行完，再继续执行）
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SyncUpdateAttBatch?mapName={mapName}", ResponseFormat = WebMessageFormat.Json)]
        Status SyncUpdateAttBatch(string mapName);
        /// <summary>
        /// Answers GET GetIntersectArea?ID=...&amp;mapPlan=..., binding the template variables ID
        /// and mapPlan to the parameters of the same names. WCF pairs template variables with
        /// parameters regardless of letter case, which also lets nodeID in the WMUpdateFlowUser
        /// template bind to its NodeID parameter. The reply is a JSON-serialized
        /// Results&lt;string&gt;.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetIntersectArea?ID={ID}&mapPlan={mapPlan}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetIntersectArea(string ID, string mapPlan);
        /// <summary>
        /// 自动同步辖区属性
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SyncPatrolArea", ResponseFormat = WebMessageFormat.Json)]
        Status SyncPatrolArea();
        #endregion

        #region 单个同步辖区属性
       
        /// <summary>
        /// 单个图斑辖区属性更新（外网地图上页面功能）
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateAreaAttr?ID={ID}&mapPlan={mapPlan}&mapName={mapName}&layerIDs={layerIDs}&geometry={geometry}&areaName={areaName}&creator={creator}", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateAreaAttr(string ID, string mapPlan, string mapName, string layerIDs, string geometry, string areaName, string creator);
        /// <summary>
        /// 单个图斑辖区属性更新（移动APP调用）
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UpdateAreaAttrToPost", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateAreaAttrToPost(Stream requestStream);
        #endregion

        #region 登录分析
        /// <summary>
        /// 获取登录分析结果
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "LoginAnalysis?modal={modal}&startTime={startTime}&endTime={endTime}", ResponseFormat = WebMessageFormat.Json)]
        Results<OMSNew.Model.LoginAnalysisModal> LoginAnalysis(string modal, string startTime, string endTime);
        #endregion
        #endregion
        #region 数据字典相关接口
        /// <summary>
        /// 导入二级层次数据字典
        /// </summary>
        /// <param name="requestStream">数据字典二级层次信息</param>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "D_ImportSecondLevelDataDictionary?nodeID={nodeID}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message D_ImportSecondLevelDataDictionary(Stream requestStream,string nodeID);
        #endregion
        #region 一张图库创建
        /// <summary>
        /// sql语句生成
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message S_CreateSqlScript(Stream stream);
        /// <summary>
        /// 获取初始化日志
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_GetInitDBLog(string label);
        /// <summary>
        /// 删除初始化日志
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_DeleteInitDBLog(string label);
        /// <summary>
        /// 创建菜单
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message S_CreateMenu();
        #endregion
        #region 地图配置导入导出功能

        /// <summary>
        /// Carries a bare WebGet, so it is reached at ExportMapConfig?solutionId=... with
        /// solutionId read from the query string, or null when the entry is absent. The Message
        /// return type lets the implementation set the content type, headers and body of the reply
        /// directly, without any WCF serializer.
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet]
        System.ServiceModel.Channels.Message ExportMapConfig(string solutionId);

        /// <summary>
        /// Answers POST ImportMapConfig?solutionId=..., where solutionId must come from the
        /// UriTemplate because the Stream parameter takes the entire request body. WCF binds by
        /// name and template, so listing the Stream first in the signature does not change which
        /// value each parameter receives. The reply is a Message built by the implementation, so
        /// ResponseFormat does not serialize it.
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ImportMapConfig?solutionId={solutionId}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message ImportMapConfig(Stream stream,string solutionId);

        #endregion
        #region APP远程升级相关接口

        #region 远程升级
        /// <summary>
        /// 上传APK
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(UriTemplate = "UploadAPK?userName={userName}&fileName={fileName}",
            ResponseFormat = WebMessageFormat.Json)]
         System.ServiceModel.Channels.Message UploadAPK(string userName,string fileName,Stream stream);
        /// <summary>
        /// 获取APK升级数据
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAPKDatas?uploadStart={uploadStart}&uploadEnd={uploadEnd}&startTime={startTime}&endTime={endTime}&query={query}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetAPKDatas(string uploadStart, string uploadEnd, string startTime, string endTime, string query);
        /// <summary>
        /// 下载APK
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DownAPK?id={id}", 
            ResponseFormat = WebMessageFormat.Json,
            Method = "GET")]
        Stream DownAPK(string id);
        /// <summary>
        /// 更改APK升级状态
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateAPK?status={status}&id={id}", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message UpdateAPK(int status, string id);
        /// <summary>
        /// 获取APK下载的地址
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAPKUrl", ResponseFormat = WebMessageFormat.Json)]
        System.ServiceModel.Channels.Message GetAPKUrl();
        #endregion

        #region 检测升级
        /// <summary>
        /// 节点托拽功能排序
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateDragUser?dragIndex={dragIndex}&hoverIndex={hoverIndex}", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateDragUser(int dragIndex, int hoverIndex);
        #endregion
        #endregion
        #endregion

    }
}
