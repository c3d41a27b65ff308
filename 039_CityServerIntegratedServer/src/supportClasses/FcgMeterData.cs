/*
 * One meter reading: user name, numeric reading, read time kept as text, and address.
 */
using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    /// <summary>
    /// 气表数据
    /// </summary>
   public class FCGMeterData
    {
        public string  userName;
        public double meterNumber;
        public string  readTime;
       public string address;
    }
}
