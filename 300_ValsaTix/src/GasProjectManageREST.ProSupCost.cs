/*
 * Handles project supervision cost: adding, a paged list, totals and updating, each through a
 * fresh SupCostOper. The list sets page metadata only when paging was requested. The update
 * reports only error text, and add and totals report no status.
 */
using System.ServiceModel.Activation;
using System.Collections.Generic;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        //工程督管费用增加
        public int SupCost(SupCostModel model)
        {
            SupCostOper adpter = new SupCostOper();
            // The operation's integer is returned bare.
            return adpter.SupCost(model);
        }
        //工程督管显示
        public Results<SupCostModel> GetProSupCost(string pageSize, string pageIndex, string sortFields, string direction, string projectID, string userID)
        {
            Results<SupCostModel> result = new Results<SupCostModel>();//返回结果
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;//总共有多少行
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);
            SupCostOper supCostModel = new SupCostOper();
            // projectID and userID follow the out parameters in the operation's signature.
            List<SupCostModel> supCost = supCostModel.GetProSupCost(intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo
                , projectID, userID);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe = supCost;

            // Metadata is set only for a positive size and index with a sort field named.
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = intPageIndex;
                result.totalRcdNum = totalRcdNum;
            }
            return result;
        }
        //工程督管统计费用展示
        public Results<SupCostModel> CountProSupCost(string projectID)
        {
            Results<SupCostModel> result = new Results<SupCostModel>();//返回结果
            SupCostOper supCostModel = new SupCostOper();
            // Totals for the project come back as a list, which replaces getMe.
            List<SupCostModel> supCost = supCostModel.CountProSupCost(projectID);
            result.getMe = supCost;
            return result;
        }
        //工程督管费用修改
        public Status UpdateSupCost(SupCostModel model)
        {
            Status result = new Status();//返回结果
            string outErr = "";
            SupCostOper adpter = new SupCostOper();
            // Only error text comes back, so statusCode keeps its default.
            adpter.UpdateSupCost(model, out outErr);
            result.errMsg = outErr;
            return result;
        }
    }
}
