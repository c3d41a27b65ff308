/*
 * Holds one device record as received when adding a device. Every property is a string, including
 * 启用时间 and 订购成本, so any parsing or validation is left to whoever reads it. 父设备ID holds another
 * record's ID as text.
 */
namespace CityServer.SelveLia.Device.DAL
{
    /// <summary>
    /// 添加设备类的时候用来接收json对象
    /// </summary>
    public class EquipModal
    {
        public string ID { get; set; }
        public string 设备编号 { get; set; }
        public string 设备类别 { get; set; }
        public string 所属部门 { get; set; }
        public string 责任人 { get; set; }
        public string 启用时间 { get; set; }
        public string 状态 { get; set; }
        public string 故障 { get; set; }
        public string 设备名称 { get; set; }
        public string 设备业务名称 { get; set; }
        public string 位置 { get; set; }
        public string 订购成本 { get; set; }
        public string 规格型号 { get; set; }
        public string 设备记录表 { get; set; }
        public string 父设备ID { get; set; }
    }
}
