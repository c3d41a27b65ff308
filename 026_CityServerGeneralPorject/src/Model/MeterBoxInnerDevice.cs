using System.Collections.Generic;

namespace CityServer.GeneralPorject.Model
{
    /// <summary>
    /// 类名：MeterBoxInnerDevice
    /// 唯一标识管网外关联的设备对应属性
    /// </summary>
    public class MeterBoxInnerDevice
    {
        /// <summary>
        /// 属性标识
        /// </summary>
        public long id;
        /// <summary>
        /// 设备编号
        /// </summary>
        public string bizNo;
        /// <summary>
        /// 设备属性对应表唯一编号
        /// </summary>
        public string parentBizNo;
        /// <summary>
        /// 属性键值
        /// </summary>
        public Dictionary<string, string> attributes;
        /// <summary>
        /// attributes is created here so it is never null after construction; keys follow normal
        /// Dictionary rules, so adding a duplicate key with Add throws.
        /// </summary>
        public MeterBoxInnerDevice() 
        {
            attributes = new Dictionary<string, string>();
        }
    }
}
