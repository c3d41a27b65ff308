/*
 * Records one receipt of funds on a contract, numbered by RECEIVEDTIMES, with source, amount
 * received, appointment, date and running total. Money values are strings. The record, project,
 * change, bag and item fields mirror those of ContractPayRecord.
 */
namespace RalveNia.DAL.Model
{
    public class ContractReceiptRecord
    {
        public int ID { get; set; }
        public string CONTRACTNAME { get; set; }
        public string CONTRACTNUM{ get; set; }

        public string FINSOURCE { get; set; }

        public string RECEIVED { get; set; }

        public string PAYAPPOINT { get; set; }

        public string RECEIVEDDATE { get; set; }

        public int RECEIVEDTIMES { get; set; }

        public string GRANDMONEY { get; set; }

        public int RECORDID { get; set; }
        public string RECORDNAME { get; set; }
        public string RECORDTIME { get; set; }
        public string PROJECTNUM { get; set; }
        public string CHANGEMONEY { get; set; }
        public string BagName { get; set; }
        public int BagId { get; set; }
        public string ReceiveItemName { get; set; }
    }
}
