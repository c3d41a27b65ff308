using Newtonsoft.Json;

namespace CityServer.Maintenance.Zallato
{
    /// <summary>
    /// 建维跟进设备
    /// </summary>
    public class FollowEquipmentModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 设备编码"number"
        /// </summary>
        public string number { get; set; }

        /// <summary>
        /// 操作人"userName"
        /// </summary>
        public string userName { get; set; }

        /// <summary>
        /// 管网服务"pipeNetworkService"
        /// </summary>
        public string pipeNetworkService { get; set; }

        /// <summary>
        /// 图层名称"layerName"
        /// </summary>
        public string layerName { get; set; }

        /// <summary>
        /// 设备编码"equipmentOID"
        /// </summary>
        public string equipmentOID { get; set; }

        /// <summary>
        /// 图层ID"layerID"
        /// </summary>
        public string layerID { get; set; }

    }
}
