/*
 * Records one payment on a contract, numbered by PAYTIMES. The quantity and money figures are all
 * strings, so any arithmetic needs parsing first: PAYNOW, the cumulative totals, final and
 * warranty costs, and CHANGEMONEY.
 */
namespace RalveNia.DAL.Model
{
    public class ContractPayRecord 
    {
        public int ID { get; set; }
        public string CONTRACTNAME { get; set; }
        public string CONTRACTNUM { get; set; }

        //第几次支付
        public int PAYTIMES { get; set; }

        //本次支付累计工程量
        public string PAYNOW { get; set; }


        //上期支付累计工程量
        public string PAYTOTALEARLIER { get; set; }

        //本期支付累计工程量
        public string PAYTOTAL { get; set; }
        //审计尾款金额
        public string FINALCOST { get; set; }
        //保修质保金
        public string KEEPCOST { get; set; }

        public int RECORDID { get; set; }
        public string RECORDNAME { get; set; }
        public string RECORDTIME { get; set; }
        public string PROJECTNUM { get; set; }
        public string CHANGEMONEY { get; set; }

        /// <summary>
        /// BagName and BagId come as a name-id pair, like RECORDNAME and RECORDID above.
        /// </summary>
        public string BagName { get; set; }
        public int BagId { get; set; }

        public string PayItemName { get; set; }
    }
}
