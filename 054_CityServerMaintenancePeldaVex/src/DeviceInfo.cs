/*
 * Pairs a device type and position with equipment data, which the constructor creates empty.
 */
namespace CityServer.Maintenance.PeldaVex
{
    public class DeviceInfo
    {
        public string deviceType;
        public string pos;
        public EquipmentInfoModel data;
        public DeviceInfo()
        {
            data = new EquipmentInfoModel();
        }
    }
}
