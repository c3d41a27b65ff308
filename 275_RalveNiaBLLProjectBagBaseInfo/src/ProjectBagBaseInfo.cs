/*
 * Passes project-bag, mark, contract and material requests through to one data-access object, and
 * picks the create or update call from the HANDLE string carried on the passed model. A single
 * static data-access instance, made once by DataAccess.CreateProjectBagBaseInfo, backs both the
 * static and the instance methods. Most data-layer results come back unchanged. Only the three
 * HANDLE dispatchers can build an Rnt of their own, from a message string, when no data-layer call
 * is chosen.
 */
using System.Collections.Generic;
using RalveNia.DAL.DALFactory;
using RalveNia.DAL.Model;
using RalveNia.DAL.IDAL;

namespace RalveNia.BLL.ProjectBagBaseInfo
{
    public class ProjectBagBaseInfo
    {
        /// <summary>
        /// It is static readonly, so it is created once for the class and shared by every caller.
        /// </summary>
        private static readonly IProjectBagBaseInfo dal = DataAccess.CreateProjectBagBaseInfo();

        public static List<ProjectBaseInfo> GetProjectList()
        {
            return dal.GetProjectList();
        }

        /// <summary>
        /// The parameter type is fully qualified because, inside this class, the bare name
        /// ProjectBagBaseInfo refers to the class itself rather than to the model.
        /// </summary>
        public static Rnt CreateOrUpdateBag(RalveNia.DAL.Model.ProjectBagBaseInfo pbbi)
        {
            // HANDLE is compared case-sensitively with ==. A null, empty or unmatched value such
            // as "create" skips every branch and reaches the final return.
            if (pbbi.HANDLE == "Create")
            {
                return dal.CreateProjectBag(pbbi);
            }
            else if (pbbi.HANDLE == "Update")
            {
                return dal.UpdateProjectBag(pbbi);
            }
            else if (pbbi.HANDLE == "UpdateJudge")
            {
                // "UpdateJudge" goes to the same UpdateProjectBag call as "Update", so the data
                // layer gets the model unchanged either way.
                return dal.UpdateProjectBag(pbbi);
            }
            else if (pbbi.HANDLE == "Delete")
            {
                // This branch returns a message Rnt and makes no data-layer call.
                return new Rnt("还没开发此功能");
            }
            return new Rnt("字段HANDLE为空");
        }

        public static Rnt DelMark(string id)
        {
            return dal.DelMark(id);
        }

        public static QueryProjectBagBaseInfoResult GetProjectBagList(int ItemID, string ProjectBagName, int pageIndex, int pageSize, string sortFields, string direction)
        {
            return dal.GetProjectBagList(ItemID, ProjectBagName, pageIndex, pageSize, sortFields, direction);
        }

        public static QueryProjectBagInfoMngResult GetProjectBagMngList(string ProjectBagName, int pageIndex, int pageSize, string sortFields, string direction)
        {
            return dal.GetProjectBagMngList(ProjectBagName, pageIndex, pageSize, sortFields, direction);
        }

        /// <summary>
        /// This is an instance method, unlike most here, so callers need an object. It still uses
        /// the shared static dal.
        /// </summary>
        public int DeleteProjectBagInfo(string idArray)
        {
            return dal.DeleteProjectBagInfo(idArray);
        }

        public static QueryMarkResult GetProjectMarkList(string ProjectBagId, string MarkName, int pageIndex, int pageSize, string sortFields, string direction)
        {
            return dal.GetProjectMarkList(ProjectBagId, MarkName, pageIndex, pageSize, sortFields, direction);
        }

        public static Rnt HandleMark(ProjectMark pm)
        {
            // Marks recognise only "Create" and "Edit". "Update" or "Delete" fall through to the
            // message result.
            if (pm.HANDLE == "Create")
            {
                return dal.CreateMark(pm);
            }
            else if (pm.HANDLE == "Edit")
            {
                return dal.UpdateMark(pm);
            }
            return new Rnt("字段HANDLE为空");
        }

        public static List<ProjectBaseInfo> GetProjectInBagList(string ProjectBagId, string QueryObject)
        {
            return dal.GetProjectInBagList(ProjectBagId, QueryObject);
        }

        public static QueryContractResult GetContractList(string ProjectBagId, string ContractName, int pageIndex, int pageSize, string sortFields, string direction, string ContractType)
        {
            return dal.GetContractList(ProjectBagId, ContractName, pageIndex, pageSize, sortFields, direction, ContractType);
        }

        public static Rnt HandleContract(ContractInfo ci)
        {
            if (ci.HANDLE == "Create")
            {
                return dal.CreateContract(ci);
            }
            else if (ci.HANDLE == "Edit")
            {
                return dal.UpdateContract(ci);
            }
            else if (ci.HANDLE == "Delete")
            {
                return new Rnt("还没开发此功能");
            }
            return new Rnt("字段HANDLE为空");
        }

        public static Rnt DeleteContract(string ContractId)
        {
            return dal.DelContract(ContractId);
        }

        public static List<ProjectBaseInfo> GetProjectInMarkList(string MarkId)
        {
            return dal.GetProjectInMarkList(MarkId);
        }

        public static List<ProjectBaseInfo> GetProjectInContractList(string ContractId)
        {
            return dal.GetProjectInContractList(ContractId);
        }

        #region 项目工料机单位

        /// <summary>
        /// The material methods are instance methods as well, and all of them forward to the same
        /// static dal.
        /// </summary>
        public int InsertProjectBagMaterial(ProjectBagMaterial bm)
        {
            return dal.InsertProjectBagMaterial(bm);
        }

        public int DeleteProjectBagMaterial(int itemid)
        {
            return dal.DeleteProjectBagMaterial(itemid);
        }

        public List<ProjectBagLibMaterial> ProjectBagLibMaterial(string itemID, string materialType, string materialSubType, string spec)
        {
            return dal.ProjectBagLibMaterial(itemID, materialType, materialSubType, spec);
        }

        public Rnt UpdateMaterialUsed(string itemID, string materialID, string supplier)
        {
            return dal.UpdateMaterialUsed(itemID, materialID, supplier);
        }

        #endregion
    }
}
