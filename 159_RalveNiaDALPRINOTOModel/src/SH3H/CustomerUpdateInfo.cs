/*
 * Pairs S_CID with the CustomerKeyValue changes meant for that customer.
 */
using System.Collections.Generic;

namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// 客户信息更新对象
    /// </summary>
    public class CustomerUpdateInfo
    {
        public CustomerUpdateInfo()
        {
            S_CID = "";
            // The list is created here, so callers can Add to it without a null check.
            UpdateValue = new List<CustomerKeyValue>();
        }

        public string S_CID { get; set; }
        public List<CustomerKeyValue> UpdateValue { get; set; }
    }
}
