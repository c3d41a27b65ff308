using System.Collections.Generic;

namespace RalveNia.DAL.Common_Model.Security
{
    /// <summary>
    /// Request for the count of a single menu, identified by Id, with the key/value pairs that are
    /// spliced into its statement.
    /// </summary>
    public class OneMenuCountParameter
    {
        /// <summary>
        /// 菜单ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 语句需要拼接的参数
        /// </summary>
        public List<ProjectDictionary> Params { get; set; }

        /// <summary>
        /// 语句的类型
        /// </summary>
        public string SelectType { get; set; }
    }
}
