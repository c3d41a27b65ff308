/*
 * Serves the fund-management REST operations: contract payment and receipt records, material rows,
 * account bags and contract money totals. Simple reads and the material writes build SQL text
 * here, pass each value through SqlEscape, run it on the business database and map each returned
 * row to an entity. The other calls pass straight to a business-layer or data-layer object held in
 * fields. Paged queries pair one page of rows with a separate total count under the same filter.
 * ProjectService, the base class, works out plug-in paths from the assembly location and adds a
 * shared error handler to every channel dispatcher when the host applies behaviours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Data;
using RalveNia.DAL.TableInfo;
using RalveNia.BLL.FundManage;
using RalveNia.DAL.Model;
using Peldavia.MapGISCitySvr.Lawer.Base;
using RalveNia.DAL.DBUtility;
using RalveNia.DAL.DatabaseDAL;

namespace Peldavia.MapGISCitySvr.CityServer_FundManage
{
    /// <summary>
    /// ConcurrencyMode.Multiple lets calls run at the same time on one instance, so the fm and
    /// fmDal fields may be used by several requests at once.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class FundManageREST : ProjectService, IFundManage
    {
        /// <summary>
        /// Business-layer object used by the inserts, the lookup by id and the paged payment,
        /// receipt and bag queries.
        /// </summary>
        RalveNia.BLL.FundManage.FundManage fm = new RalveNia.BLL.FundManage.FundManage();
        /// <summary>
        /// Data-layer object behind the receipt and payment updates and the delete operations.
        /// </summary>
        RalveNia.DAL.DatabaseDAL.FundManage fmDal = new RalveNia.DAL.DatabaseDAL.FundManage();

        /// <summary>
        /// Doubles each single quote so a value stays inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null becomes an empty string, so a missing value is written or matched
        /// as ''.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        public List<ContractRelatedProject> GetContractRelatedProjects(string contractnum, string contractid)
        {
            // Joins the contract to the project-bag rows that share its ITEMID and then to their
            // project base info; the left join keeps bag rows with no matching project, which then
            // give a null PROJECTNUM.
            String sql = String.Format(@"select c.CONTRACTNUM,c.CONTRACTPRICE,b.PROJECTNUM from CONTRACTBASCINFO c, 
                                            dbo.PROJECTRELATEBAG p
                                            left join dbo.PROJECTBASEINFO b on p.projectnum = b.id
                                            where c.ID='{0}' and c.ITEMID=p.ITEMNAME", SqlEscape(contractid));
            DataTable data = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            List<ContractRelatedProject> ret = new List<ContractRelatedProject>();
            foreach(DataRow dr in data.Rows)
            {
                // Mapper.ToEnity builds one entity per row from its columns, and the cast fixes
                // the element type of the list; no rows gives an empty list.
                ret.Add((ContractRelatedProject)Mapper.ToEnity(dr,typeof(ContractRelatedProject)));
            }
            return ret;
        }

        public int UpdateReceipt(ContractReceiptRecord cr)
        {
            return fmDal.batchUpdateRecept(cr);
        }

        public int UpdatePayment(ContractPayRecord cr)
        {
            return fmDal.batchUpdatePayment(cr);
        }

        public int DeletePayment(string id)
        {
            return fmDal.DeletePayment(id);
        }

        public int DeleteSpecifiedRecord(string type, int BagId, int id)
        {
            return fmDal.DeleteSpecifiedRecord(type,BagId,id);
        }

        public int InsertContractMaterial(ContractMaterial cr)
        {
            // Every value goes through Convert.ToString, where a null object gives an empty
            // string, then through SqlEscape, and is written as quoted text; PAYRECORDBIAOSHI ties
            // the row to the pay record that QueryContractMaterialByBiaoshi later looks up.
            string sql = String.Format("insert into CONTRACTMATERIAL (PIPEDIAMETER,CAIZHI,PIPELENGTH,SINGLEPRICE,TOTALPRICE,PAYRECORDBIAOSHI) values('{0}','{1}','{2}','{3}','{4}','{5}')",
                SqlEscape(Convert.ToString(cr.PIPEDIAMETER)),SqlEscape(Convert.ToString(cr.CAIZHI)),SqlEscape(Convert.ToString(cr.PIPELENGTH)),
                SqlEscape(Convert.ToString(cr.SINGLEPRICE)),SqlEscape(Convert.ToString(cr.TOTALPRICE)),SqlEscape(Convert.ToString(cr.PAYRECORDBIAOSHI)));
            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }

        public int UpdateContractMaterial(ContractMaterial cr)
        {
            // Rewrites the five material values of the row whose ID matches; PAYRECORDBIAOSHI is
            // left as it is, so the row stays linked to its original pay record.
            string sql = string.Format(@"update CONTRACTMATERIAL
            set [PIPEDIAMETER]='{0}'
              ,[CAIZHI]='{1}'
              ,[PIPELENGTH]='{2}'
              ,[SINGLEPRICE]='{3}'
              ,[TOTALPRICE] ='{4}'
               where ID='{5}'",SqlEscape(Convert.ToString(cr.PIPEDIAMETER)),SqlEscape(Convert.ToString(cr.CAIZHI)),SqlEscape(Convert.ToString(cr.PIPELENGTH)),
               SqlEscape(Convert.ToString(cr.SINGLEPRICE)),SqlEscape(Convert.ToString(cr.TOTALPRICE)),SqlEscape(Convert.ToString(cr.ID)));
            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }

        public List<ContractMaterial> QueryContractMaterialByBiaoshi(string payrecordbiaoshi)
        {
            // Returns every material row stored under the given tag, or an empty list if none
            // match; a null tag matches rows whose tag is ''.
            string sql = String.Format("select * from CONTRACTMATERIAL where payrecordbiaoshi = '{0}'",SqlEscape(payrecordbiaoshi));
            DataTable data = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            List<ContractMaterial> ret = new List<ContractMaterial>();
            foreach (DataRow dr in data.Rows)
            {
                ret.Add((ContractMaterial)Mapper.ToEnity(dr,typeof(ContractMaterial)));
            }
            return ret;
        }

        public PrjBagBox GetProjectBags(int ItemID, string prjBagName, string pageSize, string pageIndex, string sortFields, string direction)
        {
            RalveNia.BLL.FundManage.FundManage fundManage = new RalveNia.BLL.FundManage.FundManage();
            PrjBagBox prjs = new PrjBagBox();
            // Convert.ToInt32 turns a null string into 0 and throws FormatException on non-numeric
            // text.
            int prjsPageSize = Convert.ToInt32(pageSize);
            int prjsPageIndex = Convert.ToInt32(pageIndex);
            // Null sort inputs become empty strings, so the business layer receives text rather
            // than null.
            if (sortFields == null)
                sortFields = "";
            if (direction == null)
                direction = "";
            // The requested index is echoed back so the client can tell which page the rows belong
            // to.
            prjs.currentPageIndex = prjsPageIndex;
            prjs.PrjBags =  fundManage.GetProjectBags(ItemID, prjBagName, Convert.ToInt32(pageSize)
                , Convert.ToInt32(pageIndex), sortFields, direction);
            // The total uses the same name and ItemID filter as the page, so the client can count
            // pages: 45 bags at page size 10 give 5 pages.
            prjs.PrjBagsBoxTotalNum = fundManage.GetPrjBagsCount(prjBagName,ItemID);

            return prjs;
        }

        /// <summary>
        /// 根据合同ID查询合同
        /// </summary>
        /// <param name="id">合同ID</param>
        /// <returns>合同实体列表，里面只有一个实体</returns>
        public List<ContractInfo> GetContractsById(string id)
        {
            return fm.GetContractsById(id);
        }

        public int InsertReceipt(ContractReceiptRecord cr)
        {
            return fm.InsertReceipt(cr);
        }

        public int InsertPayment(ContractPayRecord fr)
        {
            return fm.InsertPayment(fr);
        }

        public QueryPaysBox GetPayments(string contractnum, string pageSize, string pageIndex, string sortFields, string direction)
        {
            QueryPaysBox queryPays = new QueryPaysBox();
            int queryPaysPageSize = Convert.ToInt32(pageSize);
            int queryPaysPageIndex = Convert.ToInt32(pageIndex);
            if (sortFields == null)
                sortFields = "";
            if (direction == null)
                direction = "";
            queryPays.currentPageIndex = queryPaysPageIndex;
            // One page of the contract's payment records; the total below counts all of them, e.g.
            // 23 records at size 10 give 3 pages.
            queryPays.QueryPays = fm.GetPayments(contractnum, Convert.ToInt32(pageSize)
                , Convert.ToInt32(pageIndex), sortFields, direction);
            queryPays.QueryPaysBoxTotalNum = fm.GetQueryPaysCount(contractnum);

            return queryPays;
        }

        public QueryReceptsBox GetRecipts(string contractnum, string pageSize, string pageIndex, string sortFields, string direction)
        {
            QueryReceptsBox queryRecepts = new QueryReceptsBox();
            int queryReceptsPageSize = Convert.ToInt32(pageSize);
            int queryReceptsPageIndex = Convert.ToInt32(pageIndex);
            if (sortFields == null)
                sortFields = "";
            if (direction == null)
                direction = "";
            queryRecepts.currentPageIndex = queryReceptsPageIndex;
            // Same paging as GetPayments, over the contract's receipt records.
            queryRecepts.QueryRecepts = fm.GetRecipts(contractnum, Convert.ToInt32(pageSize)
                , Convert.ToInt32(pageIndex), sortFields, direction);
            queryRecepts.QueryReceptsBoxTotalNum = fm.GetQueryReceptsCount(contractnum);

            return queryRecepts;
        }

        public QueryBagsBox GetAllBags(string bag, string pageSize, string pageIndex, string sortFields, string direction)
        {
            QueryBagsBox queryBags = new QueryBagsBox();
            int queryBagsPageSize = Convert.ToInt32(pageSize);
            int queryBagsPageIndex = Convert.ToInt32(pageIndex);
            if (sortFields == null)
                sortFields = "";
            if (direction == null)
                direction = "";
            queryBags.currentPageIndex = queryBagsPageIndex;
            // Same paging, over the bags matching the bag filter, with the count taken under that
            // filter.
            queryBags.QueryBags = fm.GetAllBags(bag, Convert.ToInt32(pageSize)
                , Convert.ToInt32(pageIndex), sortFields, direction);
            queryBags.QueryBagsBoxTotalNum = fm.GetQueryBagsCount(bag);

            return queryBags;
        }

        public List<ContractPayRecord> GetMaxPay(string contractnum)
        {
            // top 1 with order by recordtime desc keeps only the most recent payment, so the list
            // holds zero or one record.
            string sql = String.Format("select top 1 * from PROJECTPAYRECORD where contractnum = '{0}' order by recordtime desc",SqlEscape(contractnum));
            DataTable data = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            List<ContractPayRecord> ret = new List<ContractPayRecord>();
            foreach (DataRow dr in data.Rows)
            {
                ret.Add((ContractPayRecord)Mapper.ToEnity(dr, typeof(ContractPayRecord)));
            }
            return ret;
        }

        public List<ContractReceiptRecord> GetMaxRecept(string contractnum)
        {
            // Same as GetMaxPay, for the most recent receipt of the contract.
            string sql = String.Format("select top 1 * from PROJECTRECEIPTRECORD where contractnum = '{0}' order by recordtime desc", SqlEscape(contractnum));
            DataTable data = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            List<ContractReceiptRecord> ret = new List<ContractReceiptRecord>();
            foreach (DataRow dr in data.Rows)
            {
                ret.Add((ContractReceiptRecord)Mapper.ToEnity(dr, typeof(ContractReceiptRecord)));
            }
            return ret;
        }

        public string GetChangeMoney(string contractid)
        {
            try
            {
                // Follows each change row through its project and the project-contract link to the
                // contract, and sums CHANGEAMOUNT cast to float for the given contract id.
                string sql = String.Format(@"select 
                            sum(cast(CHANGEAMOUNT as float)) as 变更金额
                            from PROJECTCHANGEINFORMATION  change
                            left join PROJECTBASEINFO main on change.projectnum = main.PROJECTNUM
                            left join PROJECTCONTRACTRELATION relate on relate.projectid = main.id
                            left join CONTRACTBASCINFO c on c.id = relate.contractid
                            where c.id = '{0}'", SqlEscape(contractid));
                object ret = DatabaseHelper.BusinessDBInstance.ExecuteScalar(sql);
                // A result whose text is empty is reported as "0"; any exception, including a null
                // result, drops to the catch and yields "", so callers can tell a failed call from
                // a zero total.
                if (ret.ToString() == "")
                    return "0";
                return ret.ToString();
            }
            catch(Exception ex)
            {
                return "";
            }

        }

        public string GetAuditMoney(string contractid)
        {
            try
            {
                // Reads the external and internal audited amounts recorded against the contract.
                string sql = String.Format(@"select AudiMoney 外审审定金额,ApprovalMoney 内审审定金额 
                                    from RENRILINBAGAUDIT audit
                                    where audit.contractid = '{0}'", SqlEscape(contractid));
                DataTable ret = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                // No audit row gives "0"; with several rows only the first is read.
                if (ret.Rows.Count < 1)
                    return "0";
                DataRow dr = ret.Rows[0];
                string ORG_TYPE1 = dr["外审审定金额"].ToString();
                string ORG_TYPE2 = dr["内审审定金额"].ToString();
                // The external amount wins unless its text is exactly "0": external "0" with
                // internal "1500" returns "1500", while external "2000" returns "2000" whatever
                // the internal value.
                if (ORG_TYPE1 != "0")
                    return ORG_TYPE1;
                return ORG_TYPE2;
            }
            catch(Exception ex)
            {
                // Any failure, such as a database error, returns an empty string instead of an
                // amount.
                return "";
            }
        }
    }

    /// <summary>
    /// 功能　: 初始化服务
    /// </summary>
    public class ProjectService :
    IServiceLawer,
    IDisposable,
    System.ServiceModel.Description.IServiceBehavior
    {
        public string GetDllFullName()
        {
            String codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            return codeBase.Replace("file:///", "");
        }

        public string GetServiceDic()
        {
            //插件服务的目录为dll的目录-扩展名
            String dllFileNameSansExt = System.IO.Path.GetFileNameWithoutExtension(this.GetDllFullName());
            // Plain concatenation, so ServicesPath needs its own trailing separator; for Fund.dll
            // the result is ServicesPath followed by Fund.
            String servicesPath = EnvironmentTool.ServicesPath + dllFileNameSansExt;
            return servicesPath;
        }

        public string GetAssemblyFilePath()
        {
            //插件的主程序集类型信息文件在配置中心的位置
            String dllFileNameSansExt = System.IO.Path.GetFileNameWithoutExtension(this.GetDllFullName());
            // For Fund.dll this gives ConfCenterCityInterface\Assembly\Fund\Assembly.xml.
            String assemblyFilePath = EnvironmentTool.ConfCenterCityInterface
                + "\\Assembly\\" + dllFileNameSansExt + "\\Assembly.xml";
            return assemblyFilePath;
        }

        public string GetConfigDic()
        {
            //插件的配置文件的目录是配置中心的对应插件服务名资源目录
            String dllFileNameSansExt = System.IO.Path.GetFileNameWithoutExtension(this.GetDllFullName());
            // Ends with a backslash so file names can be appended directly.
            String configDic = EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + dllFileNameSansExt + "\\";
            return configDic;
        }

        protected IProjectFactory InstanceSmallProjectBox()
        {
            // Creates an IProjectFactory through AssemblyTool, reading the type information file
            // named by GetAssemblyFilePath.
            IProjectFactory box =
                AssemblyTool.IPlugInstance<IProjectFactory>(this.GetAssemblyFilePath(), "Project", "");
            return box;

        }
        /// <summary>
        /// No binding parameters are added; the method exists to satisfy IServiceBehavior.
        /// </summary>
        public void AddBindingParameters(System.ServiceModel.Description.ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<System.ServiceModel.Description.ServiceEndpoint> endpoints, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {

        }

        /// <summary>
        /// WCF calls this while the host opens; one shared handler instance is added to every
        /// channel dispatcher, so errors from all endpoints go through FaultErrorHandler.
        /// </summary>
        public void ApplyDispatchBehavior(System.ServiceModel.Description.ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {
            //添加报错服务行为
            System.ServiceModel.Dispatcher.IErrorHandler errH = new FaultErrorHandler();
            foreach (System.ServiceModel.Dispatcher.ChannelDispatcherBase cdb in serviceHostBase.ChannelDispatchers)
            {
                // The cast assumes each dispatcher is a ChannelDispatcher; any other kind throws
                // InvalidCastException and the host fails to open.
                System.ServiceModel.Dispatcher.ChannelDispatcher cd =
                    (System.ServiceModel.Dispatcher.ChannelDispatcher)cdb;
                cd.ErrorHandlers.Add(errH);
            }
        }

        /// <summary>
        /// No validation is done, so any service description is accepted.
        /// </summary>
        public void Validate(System.ServiceModel.Description.ServiceDescription serviceDescription, System.ServiceModel.ServiceHostBase serviceHostBase)
        {

        }

        #region IDisposable 成员

        /// <summary>
        /// Nothing to release; present to satisfy IDisposable.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
