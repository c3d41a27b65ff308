/*
 * One request object for the home page carries a menu ID, a select type and a list of key/value
 * parameters.
 */
using System.Collections.Generic;

namespace GalroRex
{
    /// <summary>
    /// 首页，点击首页时，返回WXYH定义的案件列表等数据信息
    /// </summary>
    public class HomePage
    {
        private string _MenuId;
        private string _SelectType;
        private List<CaseConfig> _MenuParams;
        
        public HomePage()
        {
            MenuId = "";
            SelectType = "";
            // The list starts empty rather than null, so parameters can be added without creating
            // it first.
            MenuParams = new List<CaseConfig>();
        }

        public string MenuId { get => _MenuId; set => _MenuId = value; }
        public string SelectType { get => _SelectType; set => _SelectType = value; }
        public List<CaseConfig> MenuParams { get => _MenuParams; set => _MenuParams = value; }
    }
}
