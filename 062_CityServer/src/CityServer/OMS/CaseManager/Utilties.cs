/*
 * Provides a string comparison that accepts null, which the case manager types use for equality
 * checks and name sorting.
 */
namespace CityServer.OMS.CaseManager
{
    public static class Utilties
    {
        /// <summary>
        /// 比较两个字符串
        /// </summary>
        /// <param name="left">字符串1</param>
        /// <param name="right">字符串2</param>
        /// <param name="ignoreCase">是否忽略大小写(默认:false)</param>
        /// <returns>一个31位整数值，指示左右两个字符串排序位置的关系。若小于0，则left小于right；等于0，则left等于right；大于0，则left大于right</returns>
        public static int CompareString(string left, string right, bool ignoreCase = false)
        {
            // Null is treated as empty, so null and "" compare equal (result 0), and null sorts
            // before "a".
            if (left == null) left = "";
            if (right == null) right = "";
            // This overload compares using the current culture.
            return string.Compare(left, right, ignoreCase);
        }
    }
}
