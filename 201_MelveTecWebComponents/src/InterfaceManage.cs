/*
 * Static entry points for interface text. Both lookups create a SysDataDictCtrl on the default
 * database and read the data dictionary's i18n entries: one fetches a single value by name, the
 * other fetches all of them as a Hashtable.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections;

namespace MelveTec.WebComponents
{
    public class InterfaceManage
    {
        public static string GetElementValueByName(string elementName)
        {
            return GetElementValueByName(elementName, LanguageType.Chinese);
        }

        public static string GetElementValueByName(string elementName, LanguageType languageType)
        {
            return (new SysDataDictCtrl()).GetNodeValueByNodeName(elementName, "i18n");
        }

        public static Hashtable GetInterfaceHashtable()
        {
            return ((new SysDataDictCtrl())).GetInterfaceHashtable();
        }
    }

    /// <summary>
    /// Chinese is the value the one-argument overload of GetElementValueByName supplies.
    /// </summary>
    public enum LanguageType
    {
        Chinese = 0,
        English = 1
    }
}
