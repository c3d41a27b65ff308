using System.Collections.Generic;
using System.Web;
using System.Data;

namespace CitySvr_Biz_MiveLor.Util
{
    /// <summary>
    /// 启动过程中，比对数据库中的数据和系统中的数据是否有差异，若有差异，更新数据库的任务;  
    /// [1]判断数据的差异;
    /// [2]对差异数据进行处理;
    /// </summary>
    public class DataTableRowCompare : IEqualityComparer<DataRow>
    {
        /// <summary>
        /// 判断两个ROW是否一致; 只要ID0相同表示这条数据是一样的;
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool Equals(DataRow x, DataRow y)
        {
            // Rows count as equal when their ID0 values match. Field<int> throws if either ID0 is
            // DBNull.
            return x.Field<int>("ID0") == y.Field<int>("ID0");
        }

        /// <summary>
        /// Row数据转换为Hash值;
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int GetHashCode(DataRow obj)
        {
            return obj.ToString().GetHashCode();
        }
    }
}
