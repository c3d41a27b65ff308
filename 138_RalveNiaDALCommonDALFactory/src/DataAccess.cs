using System.Reflection;
using RalveNia.DAL.Common_IDAL;

namespace RalveNia.DAL.Common_DALFactory
{
    /// <summary>
    /// Abstract Factory pattern to create the DAL.
    /// </summary>
    public sealed class DataAccess
    {
        /// <summary>
        /// Also the assembly name and type namespace; both must stay in step.
        /// </summary>
        private static readonly string path =  "RalveNia.DAL.Common_DatabaseDAL";

        /// <summary>
        /// 创建ISecurity接口的实例
        /// </summary>
        public static ISecurity CreateSecurity()
        {
            string classNamespace = path + ".Security";
            // The data layer is built into the program's one assembly (not an assembly of its own
            // name). CreateInstance returns null when the type name is not found, so the cast then yields null.
            object objType = typeof(DataAccess).Assembly.CreateInstance(classNamespace);
            return (ISecurity)objType;
        }
    }
}
