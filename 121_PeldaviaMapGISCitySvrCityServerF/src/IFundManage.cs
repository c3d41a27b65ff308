using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using RalveNia.DAL.Model;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.CityServer_FundManage
{
    // 注意: 如果更改此处的接口名称“IFundManage”，则也必须更新 Web.config 中对“IFundManage”的引用。
    [ServiceContract(Namespace = "http://www.citysvr.example/civ")]
    public interface IFundManage
    {

        #region
        /// <summary>
        /// 删除记账本、收付款记录、合作单位记录
        /// 功能：删除记账本、收付款记录、合作单位记录的指定记录
        /// 输入变量为删除操作的类型、目标记录的关键字和编号
        /// </summary>
        /// <param name="type"></param>
        /// <param name="BagId"></param>
        /// <param name="id"></param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FundManage/DeleteSpecifiedRecord/?type={type}&BagId={BagId}&id={id}")]
        [CityOperationInterceptor(InterceptionType.Default)]
        int DeleteSpecifiedRecord(string type, int BagId, int id);

        /// <summary>
        /// 获取合同关联工程的工程编号和合同金额
        /// </summary>
        /// <param name="contractnum"></param>
        /// <param name="contractid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FundManage/GetContractRelatedProjects/?contractnum={contractnum}&contractid={contractid}")]
        [CityOperationInterceptor(InterceptionType.Default)]
        List<ContractRelatedProject> GetContractRelatedProjects(string contractnum,string contractid);

        /// <summary>
        /// 编辑收款记录
        /// 功能：编辑收款记录的指定记录
        /// </summary> 
        /// <param name="cr"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "FundManage/UpdateReceipt/")]
        [CityOperationInterceptor(InterceptionType.Default)]
        int UpdateReceipt(ContractReceiptRecord cr);

        /// <summary>
        /// 编辑付款记录
        /// 功能：编辑付款记录的指定记录
        /// </summary> 
        /// <param name="cr"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "FundManage/UpdatePayment/")]
        [CityOperationInterceptor(InterceptionType.Default)]
        int UpdatePayment(ContractPayRecord cr);

        /// <summary>
        /// 根据id删除付款记录
        /// </summary>
        /// <param name="id">付款记录id</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FundManage/DeletePayment?id={id}")]
        [CityOperationInterceptor(InterceptionType.Default)]
        int DeletePayment(string id);

        /// <summary>
        /// 新增材料记录
        /// 功能：新增材料记录的指定记录
        /// </summary> 
        /// <param name="cr"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "FundManage/InsertContractMaterial/")]
        [CityOperationInterceptor(InterceptionType.Default)]
        int InsertContractMaterial(ContractMaterial cr);

        /// <summary>
        /// 编辑材料记录
        /// 功能：编辑材料记录的指定记录
        /// </summary> 
        /// <param name="cr"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "FundManage/UpdateContractMaterial/")]
        [CityOperationInterceptor(InterceptionType.Default)]
        int UpdateContractMaterial(ContractMaterial cr);

        /// <summary>
        /// 根据材料表标识查询付款记录材料信息
        /// </summary>
        /// <param name="payrecordbiaoshi"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FundManage/QueryContractMaterialByBiaoshi/?payrecordbiaoshi={payrecordbiaoshi}")]
        [CityOperationInterceptor(InterceptionType.Default)]
        List<ContractMaterial> QueryContractMaterialByBiaoshi(string payrecordbiaoshi);
        #endregion

        #region

        /// <summary>
        /// 查询合同记账本,绑定在数据网格
        /// </summary>
        /// <param name="ItemID"></param>
        /// <param name="prjBagName"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FundManage/GetProjectBags/?ItemID={ItemID}&prjBagName={prjBagName}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Default)]
        PrjBagBox GetProjectBags(int ItemID, string prjBagName, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 根据合同ID查询合同
        /// </summary>
        /// <param name="id">合同ID</param>
        /// <returns>合同实体列表，里面只有一个实体</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FundManage/GetContractsById?id={id}")]
        [CityOperationInterceptor(InterceptionType.Console)]
        List<ContractInfo> GetContractsById(string id);

        /// <summary>
        /// 添加合同收款记录
        /// </summary>
        /// <param name="cr"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "FundManage/InsertReceipt")]
        [CityOperationInterceptor(InterceptionType.Console)]
        int InsertReceipt(ContractReceiptRecord cr);

        /// <summary>
        /// 添加合同付款记录
        /// </summary>
        /// <param name="fr"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "FundManage/InsertPayment")]
        [CityOperationInterceptor(InterceptionType.Console)]
        int InsertPayment(ContractPayRecord fr);

        /// <summary>
        /// 查询合同付款记录,绑定在数据网格
        /// </summary>
        /// <param name="contractnum"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FundManage/GetPayments/?contractnum={contractnum}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Default)]
        QueryPaysBox GetPayments(string contractnum, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 查询合同收款记录,绑定在数据网格
        /// </summary>
        /// <param name="contractnum"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FundManage/GetRecipts/?contractnum={contractnum}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Default)]
        QueryReceptsBox GetRecipts(string contractnum, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 查询合同记账本,绑定在数据网格
        /// </summary>
        /// <param name="bag"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FundManage/GetAllBags/?bag={bag}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Default)]
        QueryBagsBox GetAllBags(string bag, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 查询合同最近一次付款记录
        /// </summary>
        /// <param name="contractnum"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FundManage/GetMaxPay?contractnum={contractnum}")]
        [CityOperationInterceptor(InterceptionType.Default)]
        List<ContractPayRecord> GetMaxPay(string contractnum);

        /// <summary>
        /// 查询合同最近一次收款记录
        /// </summary>
        /// <param name="contractnum"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FundManage/GetMaxRecept?contractnum={contractnum}")]
        [CityOperationInterceptor(InterceptionType.Default)]
        List<ContractReceiptRecord> GetMaxRecept(string contractnum);

        /// <summary>
        /// 获取合同变更金额
        /// </summary>
        /// <param name="contractid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FundManage/GetChangeMoney/?contractid={contractid}")]
        [CityOperationInterceptor(InterceptionType.Default)]
        string GetChangeMoney(string contractid);

        /// <summary>
        /// 获取审定金额
        /// </summary>
        /// <param name="contractid"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "FundManage/GetAuditMoney/?contractid={contractid}")]
        [CityOperationInterceptor(InterceptionType.Default)]
        string GetAuditMoney(string contractid);
        #endregion

    }
}
