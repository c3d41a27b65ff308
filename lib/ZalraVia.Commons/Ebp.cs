/*
 * Stores process-wide values by name in one synchronized Hashtable; setting a name again replaces
 * its value, and GetProperty returns null for a name never set.
 */
using System.Collections;

namespace ZalraVia.Commons
{
    /// <summary>The framework's process-wide named properties (e.g. "user.dir", "_WORK_PATH_").</summary>
    public class Ebp
    {
        private static readonly Hashtable s_properties = Hashtable.Synchronized(new Hashtable());

        public static void SetProperty(string name, object value)
        {
            s_properties[name] = value;
        }

        public static object GetProperty(string name)
        {
            return s_properties[name];
        }
    }
}
