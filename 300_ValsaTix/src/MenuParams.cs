namespace ValsaTix
{
    /// <summary>
    /// 用于存储菜单的参数
    /// </summary>
    public class MenuParams
    {
        /// <summary>
        /// All six fields start as empty strings rather than null.
        /// </summary>
        public MenuParams()
        {
            MenuName = ""; ;
            MenuID = "";
            TopMenuName = "";
            TopMenuID = "";
            // The menu number is held as a string. If menus are sorted by it, the order is
            // textual, so "10" comes before "9".
            MenuNum = "";
            UserID = "";
        }
        /// <summary>
        /// 菜单名称
        /// </summary>
        public string MenuName{get;set;}

        /// <summary>
        /// 菜单编号
        /// </summary>
        public string MenuID { get; set; }

        /// <summary>
        /// 一级菜单名称
        /// </summary>
        public string TopMenuName { get; set; }

        /// <summary>
        /// 一级菜单编号
        /// </summary>
        public string TopMenuID { get; set; }

        /// <summary>
        /// 菜单序号
        /// </summary>
        public string MenuNum { get; set; }

        /// <summary>
        /// 用户编号
        /// </summary>
        public string UserID { get; set; }
                           

    }
}
