using System.Reflection;

namespace RalveNia.DAL.BRITENIX_DALFactory
{
    public sealed class DataAccess
    {
        /// <summary>
        /// Doubles as assembly name and namespace prefix.
        /// </summary>
        private static readonly string path = "MapgisCity.DAL.IxroVex";

        public static RalveNia.DAL.BRITENIX_IDAL.IEventManage CreateEventManage()
        {
            string ClassNamespace = DataAccess.path + ".EventManage";
            // CreateInstance returns null if the type is absent, so the cast yields null;
            // Assembly.Load throws if the assembly is missing.
            return (RalveNia.DAL.BRITENIX_IDAL.IEventManage)Assembly.Load("MapgisCity.DAL.IxroVex").CreateInstance(ClassNamespace);
        }
    }
}
