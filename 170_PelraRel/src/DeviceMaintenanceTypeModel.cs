using System;

namespace PelraRel
{
    /// <summary>
    /// 设备维护类型的model
    /// </summary>
    public class DeviceMaintenanceTypeModel
    {
        /// <summary>
        /// Type starts empty and the count starts at 0.
        /// </summary>
        public DeviceMaintenanceTypeModel()
        {
            this.养护类型 = "";
            this.数目 = 0;
        }
        /// <summary>
        /// 养护类型
        /// </summary>
        public string 养护类型 { get; set; }
        /// <summary>
        /// 数目
        /// </summary>
        public Int32 数目 { get; set; }
    }
}
