/*
 * Exposes project records to callers by forwarding each static call, with its arguments and result
 * unchanged, to one data-access object built once by the factory. The class adds no checks or
 * logic of its own, so the calls can be made in any order.
 */
using System.Collections.Generic;
using RalveNia.DAL.Model;
using RalveNia.DAL.DALFactory;
using RalveNia.DAL.IDAL;

namespace RalveNia.BLL.ProjectComptroller
{
    public class ProjectComptroller
    {
        /// <summary>
        /// Set once when the class is first used and shared by every method. If the factory throws
        /// here, each later use of the class fails with a type initialization error.
        /// </summary>
        private static readonly IProjectComptroller dal=DataAccess.CreateProjectComptroller();
        /// <summary>
        /// 创建或更新工程
        /// </summary>
        /// <param name="pcbi"> </param>
        /// <returns></returns>
        public static Rnt CreateOrUpdateProjectComptroller(ProjectComptrollerBaseInfo pcbi)
        {
             return dal.CreateOrUpdateProjectComptroller(pcbi);
        }

        /// <summary>
        /// 已知项目编号创建工程时查询项目信息
        /// </summary>
        /// <param name="ItemId"></param>
        /// <returns></returns>
        public static ProjectComptrollerBaseInfo QueryProjectComptroller(string ItemId,string ContractId)
        {
            // Both identifiers are passed through in the same order they were given.
            return dal.QueryProjectComptroller(ItemId,ContractId);
        }
        /// <summary>
        /// 获得工程变更情况列表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static List<ProjectComptrollerLog> GetProjectComptrollerLogList(string id)
        {
            return dal.GetProjectComptrollerLogList(id);
        }

        /// <summary>
        /// 获得工程状态列表
        /// </summary>
        /// <param name="contractID"></param>
        /// <returns></returns>
        public static List<ProjectRelatedState> GetProjectStateList(string contractID)
        {
            return dal.GetProjectStateList(contractID);
        }

        /// <summary>
        /// 获得合同下未完成的工程个数
        /// </summary>
        /// <param name="contractID"></param>
        /// <returns></returns>
        public static int GetContractUndoneProjectNum(string contractID)
        {
            // The count comes straight from the data layer with no adjustment.
            return dal.GetContractUndoneProjectNum(contractID);
        }
    }
}
