/*
 * Pipe line of a contract: PIPEDIAMETER and CAIZHI as strings, length, unit price and total price
 * as floats, plus PAYRECORDBIAOSHI.
 */
namespace RalveNia.DAL.Model
{
    public class ContractMaterial
    {
        public int ID { get; set; }
        public string PIPEDIAMETER { get; set; }
        public string CAIZHI { get; set; }
        public float PIPELENGTH{ get; set; }
        public float SINGLEPRICE{ get; set; }
        public float TOTALPRICE { get; set; }
        public string PAYRECORDBIAOSHI { get; set; }
    } 
}
