/*
 * Opens a per-user registry key at Software\<company>\<product> on first use and keeps it for all
 * later calls.
 */
using System.Windows.Forms;
using Microsoft.Win32;

namespace CityServer.OMS.CaseManager
{
    public static class AppRegistry
    {
        private static RegistryKey _root;
        public static RegistryKey Root
        {
            get
            {
                if (null == _root)
                {
                    string root = string.Format(@"Software\{0}\{1}", Application.CompanyName, Application.ProductName);
                    // CreateSubKey opens the key if it already exists and creates it otherwise.
                    _root = Registry.CurrentUser.CreateSubKey(root);
                }
                return _root;
            }
        }
    }
}
