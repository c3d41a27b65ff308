using System.Collections.Generic;

namespace CityServer.RenmeVex
{
    /// <summary>
    /// 搜集的故障台账需要的数据（在台账维度满足的字段，不满足的字段为空）
    /// </summary>
    public class FaultAccountModel
    {
        /// <summary>
        /// 台账表的列名
        /// </summary>
        public List<string> columnNames = new List<string>();
        /// <summary>
        /// 台账列对应的值
        /// </summary>
        public List<string> values = new List<string>();
    }
}
