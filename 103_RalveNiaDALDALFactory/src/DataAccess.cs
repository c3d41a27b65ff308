/*
 * Hands out data-access objects typed only by their interfaces, so callers never reference the
 * concrete classes. Each static method joins a shared namespace prefix to a class name, loads a
 * fixed assembly by name, creates that type through its public parameterless constructor and casts
 * it to the matching interface. Nothing is cached: every call repeats the load and builds a new
 * object.
 */
using System.Reflection;
using RalveNia.DAL.IDAL;

namespace RalveNia.DAL.DALFactory
{
    public sealed class DataAccess
    {
        // 构造函数
        private DataAccess()
        {
        }

        /// <summary>
        /// Namespace prefix shared by every type name below; for example CreateProject asks for
        /// RalveNia.DAL.DatabaseDAL.Project.
        /// </summary>
        private static readonly string path = "RalveNia.DAL.DatabaseDAL";

        public static IProject CreateProject()
        {
            string className = path + ".Project";
            // CreateInstance returns null when the named type is not in the assembly, so the
            // caller gets null rather than an exception. A missing assembly makes Assembly.Load
            // throw instead, and a type that does not implement IProject fails the cast.
            return (IProject)Assembly.Load("CALDEMEX.DatabaseDAL").CreateInstance(className);
        }

        public static IDesignChart CreateDesignChart()
        {
            string className = path + ".DesignChart";
            return (IDesignChart)Assembly.Load("CALDEMEX.DatabaseDAL").CreateInstance(className);
        }

        public static IMaterialItem CreateMaterialItem()
        {
            // The class name carries an Info suffix the interface name lacks, so this string must
            // track the concrete class, not the interface.
            string className = path + ".MaterialItemInfo";
            return (IMaterialItem)Assembly.Load("CALDEMEX.DatabaseDAL").CreateInstance(className);
        }

        public static IWorkFlow CreateWorkFlow()
        {
            string className = path + ".WorkFlow";
            return (IWorkFlow)Assembly.Load("CALDEMEX.DatabaseDAL").CreateInstance(className);
        }

        public static IProjectPlan CreateProjectPlan()
        {
            string className = path + ".ProjectPlan";
            return (IProjectPlan)Assembly.Load("CALDEMEX.DatabaseDAL").CreateInstance(className);
        }

        public static IProjectBagBaseInfo CreateProjectBagBaseInfo()
        {
            string className = path + ".ProjectBagBaseInfo";
            return (IProjectBagBaseInfo)Assembly.Load("CALDEMEX.DatabaseDAL").CreateInstance(className);
        }

        public static IProjectComptroller CreateProjectComptroller()
        {
            // Here too the class name differs from the interface name, with a BaseInfo suffix.
            string className = path + ".ProjectComptrollerBaseInfo";
            return (IProjectComptroller)Assembly.Load("CALDEMEX.DatabaseDAL").CreateInstance(className);
        }

        public static IProjectConstruction CreateConstruction()
        {
            string className = path + ".ProjectConstruction";
            return (IProjectConstruction)Assembly.Load("CALDEMEX.DatabaseDAL").CreateInstance(className);
        }

        public static IFundManage CreateFundManage()
        {
            string className = path + ".FundManage";
            return (IFundManage)Assembly.Load("CALDEMEX.DatabaseDAL").CreateInstance(className);
        }
        public static IProjectPatrolAndConstruction CreateProjectPatrolAndConstruction()
        {
            string className = path + ".ProjectPatrolAndConstruction";
            return (IProjectPatrolAndConstruction)Assembly.Load("CALDEMEX.DatabaseDAL").CreateInstance(className);
        }

        public static ISecurity CreateSecurity()
        {
            // The lookup is case-sensitive, so the suffix must match the class name exactly.
            string className = path + ".Security";
            return (ISecurity)Assembly.Load("CALDEMEX.DatabaseDAL").CreateInstance(className);
        }
    }


}
