/*
 * Holds a string key, 设备ID, with an integer RepairNum count.
 */
namespace CityServer.CaseCenter
{
    public class EmentRepairInfo
    {
        public string 设备ID;
        public int RepairNum;
    }
}
