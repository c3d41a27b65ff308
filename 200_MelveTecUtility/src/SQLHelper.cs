/*
 * Declares an empty class that has only a parameterless constructor and no members.
 */
using System.Data.SqlClient;
using System.Data.Common;

namespace MelveTec.Utility
{
    /// <summary>
    /// SQLHelper 的摘要说明
    /// </summary>
    public class SQLHelper
    {
        public SQLHelper()
        {
        }
    }
}
