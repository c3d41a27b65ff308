/*
 * Declares the web service contract for three groups of operations: project budget and maintenance
 * materials, water meter lists and meter storage, and project material storage. Each operation is
 * reached by a URL: the user id is a path segment, and filters, paging and sort values come from
 * the query string. Most operations, including the inserts, deletes, imports and batch copies, are
 * GET requests that carry everything in the query string, while the updates, additions and returns
 * are POST requests with a body object. Results come back as Results<T> wrappers, plain string
 * lists, or int counts. The Excel imports send only a file name and path, never file content.
 */
using RalveNia.DAL.PRINOTO_Model;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapGisCity_PRINOTO_MeterListMaintenance.Code
{
    /// <summary>
    /// WCF binds each UriTemplate variable to the method parameter with the same name, not by
    /// position. So GainMaterialFieldValue still receives spec and priceTime correctly even though
    /// its parameter order differs from the template. Path variables such as {userID} and {id} must
    /// stay string parameters. Query values bound to int parameters (pageIndex and pageSize in
    /// GetBudgetMaterialList and QueryMaterialStorage, isRealDeleted in DeleteMaterial) are
    /// converted from text, so a non-numeric value fails before the method runs. Other paging
    /// values stay strings. ExportAllMeter is routed under the ProjectMaterialStorage prefix rather
    /// than MeterStorage, so clients must call it there.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gis-platform.example/civ")]
    public interface IMeterListMaintenanceREST
    {
        #region 工程材料预算与维护

        #region 查询合计值
        /// <summary>
        /// 工程材料预算和材料维护查询材料总价和总重
        /// </summary>
        /// <param name="acceptMan">领料人名</param>
        /// <param name="projectid">项目id</param>
        /// <param name="tableName">工程材料维护表</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BudgetMaterial/{userid}/GetSumBudgetOrMaintenanceMaterial?acceptMan={acceptMan}&projectid={projectid}&tableName={tableName}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        List<BudgetMaterial> GetSumBudgetOrMaintenanceMaterial(string acceptMan, string userid, string projectid, string tableName);
        #endregion

        #region 工程预算材料
        /// <summary>
        /// 查询工程的信息通过分页的方式
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="proApplyNo"></param>
        /// <param name="proAcceptNo"></param>
        /// <param name="ProjectName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BudgetMaterial/{userid}/MaintainBox?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&proApplyNo={proApplyNo}&proAcceptNo={proAcceptNo}&ProjectName={ProjectName}&activeName={activeName}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<MeterProjectCaseInfo> GetMaintainCaseInfoWithPaging(string userid, string pageSize, string pageIndex, string sortFields, string direction, string proApplyNo, string proAcceptNo, string ProjectName, string activeName);

        /// <summary>
        /// Excel数据导入预算材料
        /// </summary>
        /// <param name="userID">操作人userID</param>
        /// <param name="fileName">文件名</param>
        /// <param name="filePath">文件路径</param>
        /// <param name="projectID">项目ID</param>
        /// <param name="tableName">表名</param>
        /// <returns>大于0为成功</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BudgetMaterial/{userID}/ImportExcelDataBudgetMaterial?fileName={fileName}&filePath={filePath}&projectID={projectID}&tableName={tableName}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        int ImportExcelDataBudgetMaterial(string userID, string fileName, string filePath, string projectID, string tableName);

        /// <summary>
        /// 根据自动增长ID批量删除预算材料
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="tableName"></param>
        /// <param name="ids">格式,如“1,2,3,4”</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BudgetMaterial/{userID}/DeleteBudgetMaterialsWithBatch?tableName={tableName}&ids={ids}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        int DeleteBudgetMaterialsWithBatch(string userID, string tableName, string ids);

        /// <summary>
        /// 查询出材料预算的材料维护的材料-对应右侧那个材料维护
        /// </summary>
        /// <param name="acceptMan"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BudgetMaterial/{userID}/GetBudgetMaterialList?acceptMan={acceptMan}&tableName={tableName}&projectID={projectID}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<BudgetMaterial> GetBudgetMaterialList(string acceptMan, string userID, string tableName, string projectID, int pageIndex, int pageSize, string sortFields, string direction);

        /// <summary>
        /// 材料出库从数据库里查询出记录来
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="operatorName"></param>
        /// <param name="surePriceTime"></param>
        /// <param name="tableName"></param>
        /// <param name="materialName"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BudgetMaterial/{userID}/QueryMaterialStorage?operatorName={operatorName}&surePriceTime={surePriceTime}&tableName={tableName}&materialName={materialName}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<BudgetMaterial> QueryMaterialStorage(string userID, string operatorName, string surePriceTime, string tableName, string materialName, int pageIndex, int pageSize, string sortFields, string direction);

        /// <summary>
        /// 工程预算查询条件的方法
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BudgetMaterial/{userID}/QueryLibConditions?tableName={tableName}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        List<string> QueryLibConditions(string userID, string tableName);

        /// <summary>
        /// 新增材料维护接口
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="materialName"></param>
        /// <param name="projectid"></param>
        /// <param name="spec"></param>
        /// <param name="price"></param>
        /// <param name="count"></param>
        /// <param name="modifyman"></param>
        /// <param name="modifydate"></param>
        /// <param name="materialCode"></param>
        /// <param name="surePriceTime"></param>
        /// <param name="unit"></param>
        /// <param name="acceptman"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BudgetMaterial/{userID}/InsertMaterial?tableName={tableName}&materialName={materialName}&projectid={projectid}&spec={spec}&price={price}&count={count}&modifyman={modifyman}&modifydate={modifydate}&materialCode={materialCode}&surePriceTime={surePriceTime}&unit={unit}&acceptman={acceptman}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        int InsertMaterial(string userID, string tableName, string materialName, string projectid, string spec, string price, string count, string modifyman, string modifydate, string materialCode, string surePriceTime, string unit, string acceptman);
        
        /// <summary>
        /// 导入管网的管理阶段的管材
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <param name="modifydate"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BudgetMaterial/{userID}/BatchInsertMeterBudget?projectID={projectID}&modifydate={modifydate}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        int BatchInsertMeterBudget(string userID, string projectID, string modifydate);

        /// <summary>
        /// 导入工程预算表格与工程材料维护表格的接口
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <param name="fromTable"></param>
        /// <param name="toTable"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BudgetMaterial/{userID}/BatchCopyBudgets?projectID={projectID}&fromTable={fromTable}&toTable={toTable}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        int BatchCopyBudgets(string userID, string projectID, string fromTable, string toTable);

        /// <summary>
        /// 更改材料维护的信息
        /// </summary>
        /// <param name="bm"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "BudgetMaterial/{userID}/UpdateMaterial/{id}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        int UpdateMaterial(string userID, string id, BudgetMaterial bm);

        /// <summary>
        /// 获取维护表中的所有的领料人的名称
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BudgetMaterial/{userID}/GetMaintenanceAcceptMan?projectID={projectID}&tableName={tableName}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        [Description("材料维护-所有领料人")]
        Results<BudgetMaterial> GetMaintenanceAcceptMan(string userID, string projectID, string tableName);

        /// <summary>
        /// 导出材料维护表的信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BudgetMaterial/{userID}/ExportMaterialTable?projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<string> ExportMaterialTable(string userID, string projectID);

        /// <summary>
        /// 导出工程材料预算维护的信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BudgetMaterial/{userID}/ExportMaterialBugetTable?projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<string> ExportMaterialBugetTable(string userID, string projectID);

        /// <summary>
        /// Excel中的数据导入到材料维护中去
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BudgetMaterial/{userID}/ImportMaterialData?fileName={fileName}&filePath={filePath}&projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<int> ImportMaterialData(string userID, string fileName, string filePath, string projectID);

        #endregion

        #endregion

        #region 水表维护

        #region 水表列表维护

        /// <summary>
        /// 标段用户管理-水表维护
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="applyNumber"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterListMaintenance/{userID}/GetUsersList?projectName={projectName}&applyNumber={applyNumber}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<MeterProjectCaseInfo> GetMeterUsersList(string userID, string projectName, string applyNumber, string pageIndex, string pageSize, string sortFields, string direction);

        /// <summary>
        /// 查询出每个用户（项目）的用水表具的详情
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterListMaintenance/{userID}/GetUserMeters?projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<WaterMeterMaintenance> GetUserMetersRecord(string userID, string projectID);
        /// <summary>
        /// 查询出每个用户（项目）的用水表具的总计信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterListMaintenance/{userID}/GetUserMetersSum?projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<WaterMeterMaintenanceSum> GetUserMetersSumRecord(string userID, string projectID);
        /// <summary>
        /// 水表维护返还
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="waterMeterInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MeterListMaintenance/{userID}/ReturnMeter", RequestFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.UserID)]
        int InsertReturnMeterRecord(string userID, WaterMeterMaintenance waterMeterInfo);
        /// <summary>
        /// 删除用户表具信息，不包括入库和安装信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="waterMeterInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MeterListMaintenance/{userID}/DeleteMeter", RequestFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.UserID)]
        int DeleteUserMeterRecoed(string userID, WaterMeterMaintenance waterMeterInfo);
        /// <summary>
        /// 用于获取表具的换表信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="spec"></param>
        /// <param name="priceTime"></param>
        /// <param name="price"></param>
        /// <param name="typeCode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterListMaintenance/{userID}/GainFieldValue?spec={spec}&priceTime={priceTime}&price={price}&typeCode={typeCode}")]
        [CityOperationInterceptor(InterceptionType.UserID)]
        List<string> GetSelectFieldValue(string userID, string spec, string priceTime, string price, string typeCode);
        #endregion

        #region 水表库维护

        /// <summary>
        /// 查询出所有的表具记录信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="spec"></param>
        /// <param name="priceTime"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterStorage/{userID}/AllMeter?spec={spec}&priceTime={priceTime}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<WaterMeterStorsge> GetMeterStorageList(string userID, string spec, string priceTime, string pageIndex, string pageSize, string sortFields, string direction);

        /// <summary>
        /// 获取水表库条件查询的条件
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterStorage/{userID}/QueryCondition")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        List<string> GetMeterStorageQueryCon(string userID);

        /// <summary>
        /// 通过excel导入表具信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterStorage/{userID}/ImportExcel?fileName={fileName}&filePath={filePath}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        int ImportExcelData(string userID, string fileName, string filePath);

        /// <summary>
        /// 删除表具信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="idArray"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MeterStorage/{userID}/DeleteRecords?idArray={idArray}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        int DeleteMeterStorageRecords(string userID, string idArray);

        /// <summary>
        /// 导出水表库
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("导出材料库")]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectMaterialStorage/{userID}/ExportAllMeter?spec={spec}&priceTime={priceTime}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<string> ExportAllMeter(string userID, string spec, string priceTime, string sortFields, string direction);

        #endregion

        #endregion

        #region 材料库维护

        /// <summary>
        /// 材料维护
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="spec"></param>
        /// <param name="priceTime"></param>
        /// <param name="type"></param>
        /// <param name="person"></param>
        /// <param name="isExport"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectMaterialStorage/{userID}/AllProjectMaterial?spec={spec}&priceTime={priceTime}&type={type}&person={person}&isExport={isExport}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<ProjectMaterialStorage> GetProjectMaterialStorageList(string userID, string spec, string priceTime, string type, string person, string isExport, string pageIndex, string pageSize, string sortFields, string direction);

        /// <summary>
        /// 获取材料库条件查询条件
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectMaterialStorage/{userID}/QueryCondition")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        List<string> GetProjectMaterialStorageQueryCon(string userID);

        /// <summary>
        /// 材料库维护中导入excel
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectMaterialStorage/{userID}/ImportExcel?fileName={fileName}&filePath={filePath}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        int ImportExcelDataProjectMaterial(string userID, string fileName, string filePath);

        /// <summary>
        /// 删除材料库维护中的材料信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="idArray"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectMaterialStorage/{userID}/DeleteRecords?idArray={idArray}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        int DeleteProjectMaterialRecords(string userID, string idArray);

        /// <summary>
        /// 材料领用管理-标段标题查询和增删改操作
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="applyNumber"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MaterialListMaintenance/{userID}/GetMaterialUseList?projectName={projectName}&applyNumber={applyNumber}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<MaterialProjectCaseInfo> GetMaterialUseList(string userID, string projectName, string applyNumber, string pageIndex, string pageSize, string sortFields, string direction);
        /// <summary>
        /// 查询一个项目中的材料信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MaterialListMaintenance/{userID}/GetProjectMaterialList?projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<MaterialMaintenance> GetProjectMaterialList(string userID, string projectID);

        /// <summary>
        /// 查询一个项目中的材料信息总和
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MaterialListMaintenance/{userID}/GetProjectMaterialSumList?projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<MaterialMaintenanceSum> GetProjectMaterialSumList(string userID, string projectID);

        /// <summary>
        /// 用于材料使用过程中的方法-选择单位
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="type"></param>
        /// <param name="materialName"></param>
        /// <param name="spec"></param>
        /// <param name="priceTime"></param>
        /// <param name="price"></param>
        /// <param name="typeCode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MaterialListMaintenance/{userID}/GainMaterialFieldValue?type={type}&materialName={materialName}&spec={spec}&priceTime={priceTime}&price={price}&typeCode={typeCode}")]
        [CityOperationInterceptor(InterceptionType.UserID)]
        List<string> GainMaterialFieldValue(string userID, string type, string materialName, string priceTime, string spec, string price, string typeCode);

        /// <summary>
        /// 施工用材料使用
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="materialUseRecord"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "MaterialListMaintenance/{userID}/AddMaterialUseRecord", RequestFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.UserID)]
        int InsertProjectMaterialRecord(string userID, MaterialMaintenance materialUseRecord);

        /// <summary>
        /// 改为一键通过名字来查询
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="Name"></param>
        /// <param name="Spec"></param>
        /// <param name="SurePriceTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "ProjectMaterialStorage/{userID}/GetMaterialByLevel?Name={Name}&Spec={Spec}&SurePriceTime={SurePriceTime}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<ProjectMaterialStorage> GetMaterialByLevel(string userID, string Name, string Spec, string SurePriceTime);

        /// <summary>
        /// 新增材料库材料
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="ml"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectMaterialStorage/{userID}/AddMaterial")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<int> AddMaterial(string userID, ProjectMaterialStorage ml);

        /// <summary>
        /// 修改材料库
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="ml"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectMaterialStorage/{userID}/EditMaterial")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<int> EditMaterial(string userID, ProjectMaterialStorage ml);

        /// <summary>
        /// 根据ID删除材料
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="DeleteIds"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectMaterialStorage/{userID}/DeleteMaterial?isRealDeleted={isRealDeleted}&DeleteIds={DeleteIds}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<int> DeleteMaterial(string userID, int isRealDeleted, string DeleteIds);

      
        /// <summary>
        /// 新增材料库维护导入excel
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="userName"></param>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("新增材料库维护导入excel")]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectMaterialStorage/{userID}/ImportMaterial?userName={userName}&fileName={fileName}&filePath={filePath}")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<int> ImportMaterial(string userID, string userName, string fileName, string filePath);

        /// <summary>
        /// 导出材料库
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        [OperationContract]
        [Description("导出材料库")]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectMaterialStorage/{userID}/ExportAllMaterial")]
        [CityOperationInterceptor(InterceptionType.PersonalizedID)]
        Results<string> ExportAllMaterial(string userID);

        #endregion
    }
}
