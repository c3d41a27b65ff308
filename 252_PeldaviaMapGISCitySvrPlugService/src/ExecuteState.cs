/*
 * Keeps one static string-to-string dictionary that any code can reach without an instance.
 */
using System.Collections.Generic;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 执行当前
    /// </summary>
    public static class ExecuteState
    {
        /// <summary>
        /// Each key holds one value; Add with an existing key throws.
        /// </summary>
        public static Dictionary<string, string> stateList = new Dictionary<string, string>();
    }
}
