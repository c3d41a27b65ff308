using System;
using System.Collections.Generic;
using System.Data;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.IDAL
{
    /// <summary>
    /// The data access of the BLL's WorkFlow calls (made by DataAccess from the DatabaseDAL class WorkFlow).
    /// </summary>
    public interface IWorkFlow
    {
        Dictionary<string,string> getActiveIdMapWithName();
        DataTable getWorkFlowDataTable(string tableName, string selectFields = "", string orderFields = "", bool isDesc = false, string where = "");
        int sendNewCaseMessage(string sender,string receiver,string content);
        // 106's workflow service (through RalveNia.BLL.CityWorkFlowDLL.WorkFlowSupport): the data dictionary, a case's new undertaker.
        List<DataDict> getDataDict(string name = "");
        string EditUndertakeMan(string userID, string caseNum, string opinionMsgs);
    }
}
