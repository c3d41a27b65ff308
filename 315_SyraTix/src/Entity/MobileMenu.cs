using System.Collections.Generic;
using CityServer.OMS;

namespace SyraTix.Entity
{
    /// <summary>
    /// A mobile menu: its title and its main menus, map tool bar and map "more" menu.
    /// </summary>
    public class MobileMenu
    {
        public string Title;
        public List<MobileMenuItem> MainMenus = new List<MobileMenuItem>();
        public List<MobileMenuItem> MapToolBars = new List<MobileMenuItem>();
        public List<MobileMenuItem> MapMoreMenus = new List<MobileMenuItem>();
    }
}
