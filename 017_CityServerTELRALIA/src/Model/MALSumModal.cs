using System.Collections.Generic;

namespace CityServer.TELRALIA.Model
{
    /// <summary>
    /// 累积案件漏量统计模型
    /// </summary>
    public class MALSumModal
    {
        /// <summary>
        /// 总漏量
        /// </summary>
        public double lsl;
        /// <summary>
        /// 案件数
        /// </summary>
        public int count;
        /// <summary>
        /// 类型列表
        /// </summary>
        public List<KeyValue> typeList;
        /// <summary>
        /// 其他服务器连接失败信息
        /// </summary>
        public string message = "";
    }
    /// <summary>
    /// One name and count pair in MALSumModal.typeList.
    /// </summary>
    public class KeyValue
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string name;
        /// <summary>
        /// 数量
        /// </summary>
        public int value;
    }
}
