/*
 * Returns matching Customer records plus a msg text and, unlike the paged results, has no
 * DataContract attributes.
 */
using System.Collections.Generic;

namespace RalveNia.DAL.ValdaLia
{
    public class QueryCustomerResult
    {
        public QueryCustomerResult()
        {
            // Starts the list empty so a query with no matches yields zero items rather than null.
            this.QueryCustomers = new List<Customer>();
        }

        /// <summary>
        /// 用户对象集
        /// </summary>
        public List<Customer> QueryCustomers { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string msg { get; set; }
    }
}
