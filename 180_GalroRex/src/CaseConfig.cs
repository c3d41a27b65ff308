/*
 * Two plain data holders, a key/value pair and a menu entry with an ID, a name and a case count.
 * Each constructor fills every field with an empty string, or "0" for the count, so a fresh
 * instance reads no null text until a caller assigns one.
 */
namespace GalroRex
{
    public class CaseConfig
    {
        private string _key;
        private string _value;
        
        /// <summary>
        /// Both parts start as empty strings, so a pair created without values can be concatenated
        /// or compared without a null check.
        /// </summary>
        public CaseConfig()
        {
            Key = "";
            Value = "";
        }

        public string Key { get => _key; set => _key = value; }
        public string Value { get => _value; set => _value = value; }
    }
    /// <summary>
    /// 菜单信息
    /// </summary>
    public class MenuInfoReturns
    {
        private string _MenuId;      //菜单ID
        private string _flowName;      //菜单名称
        private string _Count;      //菜单案件
        
        public MenuInfoReturns()
        {
            MenuId = "";
            flowName = "";
            // The count is kept as the text "0" rather than a number, so callers that need
            // arithmetic must parse it.
            Count = "0";
        }
        /// <summary>
        /// 菜单ID
        /// </summary>
        public string MenuId { get => _MenuId; set => _MenuId = value; }

        /// <summary>
        /// 名称
        /// </summary>
        public string flowName { get => _flowName; set => _flowName = value; }

        /// <summary>
        /// 案件数量
        /// </summary>
        public string Count { get => _Count; set => _Count = value; }
    }
}
