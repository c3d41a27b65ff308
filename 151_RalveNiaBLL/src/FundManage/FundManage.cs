/*
 * Passes every business-layer call straight through to one IFundManage data-access object that
 * DataAccess.CreateFundManage builds, adding no logic of its own. Queries come in pairs. One
 * method returns a page of project bags, payments or receipts, and a matching count method returns
 * the total for the same filter arguments. Sort fields, direction, page size and index go through
 * unchanged. Insert methods return the int that the data layer gives back.
 */
using System.Collections.Generic;

using RalveNia.DAL.DALFactory;
using RalveNia.DAL.Model;
using RalveNia.DAL.IDAL;

namespace RalveNia.BLL.FundManage
{
    public class FundManage
    {
        /// <summary>
        /// Created once, when the class is first used, and shared by all instances. If the factory
        /// throws, the error surfaces as a TypeInitializationException.
        /// </summary>
        private static readonly IFundManage dal = DataAccess.CreateFundManage();        
        
        public List<RalveNia.DAL.Model.ProjectBagBaseInfo> GetProjectBags(int ItemID, string prjBagName, int pageSize, int pageIndex, string sortFields, string direction)
        {
            return dal.GetProjectBags(ItemID, prjBagName, pageSize, pageIndex, sortFields, direction);
        }

        /// <summary>
        /// Takes the name before the item ID, the reverse of GetProjectBags, so swap the arguments
        /// when pairing the two calls.
        /// </summary>
        public int GetPrjBagsCount(string prjBagName, int itemID)
        {
            return dal.GetPrjBagsCount(prjBagName, itemID);
        }

        public List<ContractInfo> GetContractsById(string id)
        {
            return dal.GetContractsById(id);
        }

        /// <summary>
        /// Passes the record on with no checks here, so the data layer handles any validation.
        /// </summary>
        public int InsertReceipt(ContractReceiptRecord cr)
        {
            return dal.InsertReceipt(cr);
        }

        public int InsertPayment(ContractPayRecord cr)
        {
            return dal.InsertPayment(cr);
        }

        public List<ContractPayRecord> GetPayments(string contractnum, int pageSize, int pageIndex, string sortFields, string direction)
        {
            return dal.GetPayments(contractnum, pageSize, pageIndex, sortFields, direction);
        }

        public int GetQueryPaysCount(string contractnum)
        {
            return dal.GetQueryPaysCount(contractnum);
        }

        public List<ContractReceiptRecord> GetRecipts(string contractnum, int pageSize, int pageIndex, string sortFields, string direction)
        {
            return dal.GetRecipts(contractnum, pageSize, pageIndex, sortFields, direction);
        }

        public int GetQueryReceptsCount(string contractnum)
        {
            return dal.GetQueryReceptsCount(contractnum);
        }

        public List<RalveNia.DAL.Model.ProjectBagBaseInfo> GetAllBags(string bag,int pageSize, int pageIndex, string sortFields, string direction)
        {
            return dal.GetAllBags(bag,pageSize, pageIndex, sortFields, direction);
        }

        public int GetQueryBagsCount(string bag)
        {
            return dal.GetQueryBagsCount(bag);
        }

    }
}
