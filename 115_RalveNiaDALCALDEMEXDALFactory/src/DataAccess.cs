/*
 * Creates the data-layer object behind IFundsConfirm at run time, loading an assembly by name and
 * instantiating a class from it through reflection.
 */
using System.Reflection;
using RalveNia.DAL.CALDEMEX.IDAL;

namespace RalveNia.DAL.CALDEMEX.DALFactory
{
    /// <summary>
    /// 数据访问抽象工厂，用于创建具体的对象实例
    /// </summary>
    public class DataAccess
    {
        private DataAccess()
        { }

        private readonly static string path = "RalveNia.DAL.CALDEMEX.DatabaseDAL";

        /// <summary>
        /// 创建专业出图任务资金拨付申请数据层接口。
        /// </summary>
        public static IFundsConfirm CreateProjectAuditConfirm()
        {
            string ClassNamespace = path + ".FundsConfirm";
            // Assembly.Load throws if the assembly cannot be found, while CreateInstance returns
            // null when the full type name is absent.
            return (IFundsConfirm)Assembly.Load("CALDEMEX.DatabaseDAL").CreateInstance(ClassNamespace);
        }
    }
}
