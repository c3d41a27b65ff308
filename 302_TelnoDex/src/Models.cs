using System;

namespace TelnoDex
{
    /// <summary>
    /// 材料表
    /// </summary>
    public class Material
    {
        public Int32 ID { get; set; }
        public string MType { get; set; }
        public string Name { get; set; }
        public string No { get; set; }
        public string Specifications { get; set; }
        public string Unit { get; set; }
        public double Price { get; set; }
        public string Firm { get; set; }
        /// <summary>
        /// Separate from Num; neither value updates the other.
        /// </summary>
        public double Stock { get; set; }
        public double Num { get; set; }
        public string AddMan { get; set; }
        /// <summary>
        /// Held as text rather than DateTime, so no format or ordering is enforced here.
        /// </summary>
        public string AddTime { get; set; }
        public string DeviceType { get; set; }
        public string DeviceTexture { get; set; }
        public string CostType { get; set; }
        /// <summary>
        /// Stored as set, not computed from Price and Num, so callers must keep it consistent
        /// themselves.
        /// </summary>
        public double TotalPrice { get; set; }
    }

    /// <summary>
    /// 管理站
    /// </summary>
    public class Station
    {
        public Int32 ID { get; set; }
        public string Name { get; set; }
        public string DeviceType { get; set; }
    }
}
