using System.Reflection;

namespace RalveNia.DAL.BRITENIX_DALFactory
{
    public sealed class DataAccess
    {
        /// <summary>
        /// Namespace prefix of the created class (IxroVex's EventManage); the assembly is named in the call.
        /// </summary>
        private static readonly string path = "RalveNia.DAL.IxroVex";

        public static RalveNia.DAL.BRITENIX_IDAL.IEventManage CreateEventManage()
        {
            string ClassNamespace = DataAccess.path + ".EventManage";
            // CreateInstance returns null if the type is absent, so the cast yields null;
            // Assembly.Load throws if the assembly is missing.
            return (RalveNia.DAL.BRITENIX_IDAL.IEventManage)Assembly.Load("MapgisCity.DAL.IxroVex").CreateInstance(ClassNamespace);
        }
    }
}
