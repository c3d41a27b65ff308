using Newtonsoft.Json;
using System;
namespace PelraRel
{
    /// <summary>
    /// 动态阀门类
    /// </summary>
    public class ValveModel
    {
        /// <summary>
        /// Row key of the valve record.
        /// </summary>
        public Int32 ID
        {
            get; set;
        }
        /// <summary>
        /// 事件编号
        /// </summary>
        public string 事件编号
        {
            // Event and work order numbers that link the valve to its case.
            get; set;
        }
        /// <summary>
        /// 工单编号
        /// </summary>
        public string 工单编号
        {
            get; set;
        }
        /// <summary>
        /// 编号
        /// </summary>
        public string 编号
        {
            get; set;
        }
        /// <summary>
        /// GIS图层
        /// </summary>
        public string GIS图层
        {
            // GIS layer the valve belongs to.
            get; set;
        }
        /// <summary>
        /// 坐标
        /// </summary>
        public string 坐标
        {
            // Coordinates kept as text.
            get; set;
        }
        /// <summary>
        /// 设备规格
        /// </summary>
        public string 设备规格
        {
            get; set;
        }
        /// <summary>
        /// 位置
        /// </summary>
        public string 位置
        {
            get; set;
        }
        /// <summary>
        /// 开关状态
        /// </summary>
        public string 开关状态
        {
            // Open or closed state, held as free text.
            get; set;
        }
        /// <summary>
        /// 关阀人
        /// </summary>
        public string 关阀人
        {
            get; set;
        }
        /// <summary>
        /// 关阀时间
        /// </summary>
        public string 关阀时间
        {
            // Closing time kept as a string.
            get; set;
        }
        /// <summary>
        /// 关阀图片
        ///  图片key
        /// </summary>
        public string 关阀图片
        {
            // Holds an image key for the closing photo, not the image itself.
            get; set;
        }
        /// <summary>
        /// 关阀描述
        /// </summary>
        public string 关阀描述
        {
            get; set;
        }
        /// <summary>
        /// 开阀人
        /// </summary>
        public string 开阀人
        {
            get; set;
        }
        /// <summary>
        /// 开阀时间
        /// </summary>
        public string 开阀时间
        {
            // Opening time kept as a string.
            get; set;
        }
        /// <summary>
        /// 开阀图片
        ///  图片key
        /// </summary>
        public string 开阀图片
        {
            // Holds an image key for the opening photo.
            get; set;
        }
        /// <summary>
        /// 开阀描述
        /// </summary>
        public string 开阀描述
        {
            get; set;
        }
    }

}
