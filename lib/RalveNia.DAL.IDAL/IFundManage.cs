/*
 * Declares paged reads and inserts for project bags, contracts, payments and receipts. Each paged
 * list has a count method that takes its filter without the paging arguments, so a pager makes two
 * calls. The pairs are GetAllBags with GetQueryBagsCount, GetPayments with GetQueryPaysCount,
 * GetRecipts with GetQueryReceptsCount, and GetProjectBags with GetPrjBagsCount.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.IDAL
{
    /// <summary>
    /// The data access of the BLL's FundManage calls (made by DataAccess from the DatabaseDAL class FundManage).
    /// </summary>
    public interface IFundManage
    {
        List<ProjectBagBaseInfo> GetAllBags(string bag, int pageSize, int pageIndex, string sortFields, string direction);
        List<ContractInfo> GetContractsById(string id);
        List<ContractPayRecord> GetPayments(string contractnum, int pageSize, int pageIndex, string sortFields, string direction);
        /// <summary>
        /// Its arguments come as name then id, the reverse of GetProjectBags.
        /// </summary>
        int GetPrjBagsCount(string prjBagName, int itemID);
        List<ProjectBagBaseInfo> GetProjectBags(int ItemID, string prjBagName, int pageSize, int pageIndex, string sortFields, string direction);
        int GetQueryBagsCount(string bag);
        int GetQueryPaysCount(string contractnum);
        int GetQueryReceptsCount(string contractnum);
        List<ContractReceiptRecord> GetRecipts(string contractnum, int pageSize, int pageIndex, string sortFields, string direction);
        int InsertPayment(ContractPayRecord cr);
        int InsertReceipt(ContractReceiptRecord cr);
    }
}
