/*
 * Wraps one page of ContractInfo results with the total record count and the current page index;
 * the constructor starts the list empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace RalveNia.DAL.Model
{
    public class QueryContractResult
    {
        public QueryContractResult()
        {
            // Starting with an empty list lets callers Add or iterate without a null check.
            this.contractList = new List<ContractInfo>();
        }
        [DataMember(Order = 1)]
        public int totalRcdNum { get; set; }
        [DataMember(Order = 2)]
        public int currentPageIndex { get; set; }
        [DataMember(Order = 3)]
        public List<ContractInfo> contractList { get; set; }
    }
}
