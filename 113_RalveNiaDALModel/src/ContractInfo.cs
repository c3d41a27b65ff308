/*
 * Holds one contract's fields: name, number, type, construction unit, attachment, price, fund
 * type, signing time, cost rate, remark, handle and sender. Only ID and ITEMID are ints, and only
 * the price is a float.
 */
namespace RalveNia.DAL.Model
{
    public class ContractInfo
    {
        public int ID { get; set; }
        public string CONTRACTNAME { get; set; }
        public string CONTRACTNUM { get; set; }        
        public string CONTRACTTYPE { get; set; }
        public string CONSUNIT { get; set; }        
        public string CONTRACTATTACH { get; set; }        
        public float CONTRACTPRICE { get; set; }
        public string CONTRACTFUNDTYPE { get; set; }        
        public string SIGNTIME { get; set; }        
        public string COSTRATE { get; set; }
        public string REMARK { get; set; }
        /// <summary>
        /// Keeps all related projects in a single string field rather than a collection.
        /// </summary>
        public string PROJECTIDLIST { get; set; }
        public int ITEMID { get; set; }
        public string HANDLE { get; set; }
        public string SENDER { get; set; }
    }
}
