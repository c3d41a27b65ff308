/*
 * Meter usage line with price, count and operator fields; numbers start at 0 and strings empty.
 */
namespace CityServer.Maintenance.LORROVEX
{
    /// <summary>
    /// 用户水表详细信息
    /// </summary>
    public class UsedMeterModel
    {
        public int ID;
        public string meterName;
        public string caliber;
        public double unitPrice;
        public int num;
        /// <summary>
        /// totalPrice is stored, not computed: unitPrice 80.5 with num 2 leaves it at 0.0 until
        /// assigned.
        /// </summary>
        public double totalPrice;
        public string operMan;
        public string operTime;
        public string maker;
        public string materialcode;
        public UsedMeterModel()
        {
            ID = 0;
            meterName = "";
            caliber = "";
            unitPrice = 0.0;
            num = 0;
            totalPrice = 0.0;
            operMan = "";
            operTime = "";
            maker = "";
            materialcode = "";
        }
    }
}
