using System;

namespace PelraRel
{
    /// <summary>
    /// 设备维护详细的model
    /// </summary>
    public class DeviceMaintenanceDetailModel
    {
        /// <summary>
        /// Name starts empty and all maintenance counters start at 0.
        /// </summary>
        public DeviceMaintenanceDetailModel()
        {
            this.设备名 = "";
            this.设备完好 = 0;
            this.设备不完好 = 0;
            this.转动 = 0;
            this.加油 = 0;
            this.换螺丝 = 0;
            this.加填料 = 0;
            this.更换配件 = 0;
        }
        /// <summary>
        /// 设备名
        /// </summary>
        public string 设备名 { get; set; }
        /// <summary>
        /// 设备完好
        /// </summary>
        public Int32 设备完好 { get; set; }
        /// <summary>
        /// 设备不完好
        /// </summary>
        public Int32 设备不完好 { get; set; }
        /// <summary>
        /// 转动
        /// </summary>
        public Int32 转动 { get; set; }
        /// <summary>
        /// 加油
        /// </summary>
        public Int32 加油 { get; set; }
        /// <summary>
        /// 换螺丝
        /// </summary>
        public Int32 换螺丝 { get; set; }
        /// <summary>
        /// 加填料
        /// </summary>
        public Int32 加填料 { get; set; }
        /// <summary>
        /// 更换配件
        /// </summary>
        public Int32 更换配件 { get; set; }
    }
}
