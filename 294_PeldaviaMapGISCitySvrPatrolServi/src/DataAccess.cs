/*
 * Creates data-access objects by reflection, picking the implementing assembly from the DBDAL app
 * setting, which is read once when the class is first used. Each factory method loads the assembly
 * named by the fixed prefix plus that setting and casts a new instance of a class in it to the
 * requested interface.
 */
using System.Reflection;
using System.Configuration;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DALFactory
{
    /// <summary>
    /// Only the static factory methods are meant to be used, since the private constructor blocks
    /// instances.
    /// </summary>
    public sealed class DataAccess
    {
        // 加载类库名称
        private static readonly string cstrPath = ConfigurationManager.AppSettings["DBDAL"];

        //声明构造函数为私有的
        private DataAccess()
        { }

        /// <summary>
        /// 创建Login实例
        /// </summary>
        public static Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL.ILogin CreateLogin()
        {
            string ClassName = "Peldavia.MapGISCitySvr.PatrolService." + cstrPath + ".Login";
            // The assembly is "Peldavia.MapGISCitySvr.PatrolService." plus DBDAL, and the class is
            // that name plus ".Login". If no such class exists, CreateInstance returns null.
            return (Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL.ILogin)Assembly.Load("Peldavia.MapGISCitySvr.PatrolService." + cstrPath).CreateInstance(ClassName);
        }

        public static Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL.IComOpr CreateComOpr()
        {
            Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL.IComOpr comOpr;
            // For example, DBDAL "Sql" gives the assembly
            // "Peldavia.MapGISCitySvr.PatrolService.Sql" and the class
            // "Peldavia.MapGISCitySvr.PatrolService.Sql.ComOpr".
            string ClassName = "Peldavia.MapGISCitySvr.PatrolService." + cstrPath + ".ComOpr";
            // Assembly.Load throws if the assembly cannot be found, and the cast throws
            // InvalidCastException if the class does not implement IComOpr.
            comOpr= (Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL.IComOpr)Assembly.Load("Peldavia.MapGISCitySvr.PatrolService." + cstrPath).CreateInstance(ClassName);
            return comOpr;
        }

    }
}
