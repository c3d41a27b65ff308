using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// The writes of a project's customers with their fee rows (CIV_GCGL_METERPRO_CUSTOMER_INFO, and
    /// CIV_GCGL_METERPRO_FEE_DETAIL and CIV_GCGL_METERPRO_CUSTOMER_WATERINFO beside each) that 158's
    /// MeterExploreMgr calls; they hand on to its own saving and cascading deletion.
    /// </summary>
    public class CustomerInfoAndProjectFeeLogic
    {
        private readonly MeterExploreMgr customers = new MeterExploreMgr();

        /// <summary>Saves the customer: its row where its ID is one of its project's, a new one (with its fee rows) otherwise.</summary>
        public int UpdateOrInsertCustomerInfo(CustomerInfo customerInfo, out string statusCode, out string errMsg)
        {
            if (customerInfo == null || customerInfo.ProjectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的客户或工程";
                return -1;
            }
            return customers.InsertCustomerInfos(customerInfo.ProjectID.ToString(), new List<CustomerInfo> { customerInfo }, out statusCode, out errMsg);
        }

        /// <summary>Saves the project's customers in their order (ORDERID), as UpdateOrInsertCustomerInfo each.</summary>
        public int UpdateCustomerInfoMulti(string projectID, List<CustomerInfo> infos, out string statusCode, out string errMsg)
        {
            return customers.InsertCustomerInfos(projectID, infos, out statusCode, out errMsg);
        }

        /// <summary>Deletes the customer of its project with its fee rows.</summary>
        public int DeleteOneCustomerInfo(CustomerInfo customer, out string statusCode, out string errMsg)
        {
            return customers.DeleteCustomerInfo(customer.ID.ToString(), customer.ProjectID.ToString(), out statusCode, out errMsg);
        }
    }
}
