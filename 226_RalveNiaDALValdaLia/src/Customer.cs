/*
 * Carries one customer's number, name, address and phone as plain strings, serialized under
 * DataContract with Order fixing the element sequence; QueryCustomerResult collects these in its
 * QueryCustomers list.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.ValdaLia
{
    [DataContract]
    public class Customer
    {
        /// <summary>
        /// 用户编号
        /// </summary>
        [DataMember(Order = 1)]
        public string yhbh { get; set; }
        /// <summary>
        /// 用户名称
        /// </summary>
        [DataMember(Order = 2)]
        public string yhmc{get;set;}
         /// <summary>
        /// 报修地址
        /// </summary>
        [DataMember(Order = 3)]
         public string yhdz { get; set; }
        /// <summary>
        /// 联系电话
        /// </summary>
        [DataMember(Order = 4)]
         public string yhsj{get;set;}
        [DataMember(Order = 5)]
         public string chmc{get;set;}          
    }
}
