using RalveNia.DAL.DALFactory;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.Model;
using System;
using System.Collections.Generic;

namespace RalveNia.BLL.Project
{
    /// <summary>
    /// 材料的增删改查
    /// </summary>
    [Serializable]
    public class Material
    {
        private static readonly IMaterialItem dal = DataAccess.CreateMaterialItem();
        /// <summary>
        /// 添加材料
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="materialItem"></param>
        /// <returns></returns>
        /// 
        public int AddMaterialInfo(string userID, MaterialItem materialItem)
        {
            // userID is accepted but not passed on; the item alone decides what is inserted.
            int result = dal.InsertMaterialItem(materialItem);
            return result;
        }

        /// <summary>
        /// 往材料耗用记录中添加记录
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Rnt InsertProjectMaterilaUse(ProjectMaterialUseRecord info)
        {
            // The data layer's Rnt result is returned unchanged to the caller.
            Rnt result = dal.InsertProjectMaterilaUse(info);
            return result;
        }

        /// <summary>
        /// 删除材料耗用记录
        /// </summary>
        /// <param name="recordID"></param>
        /// <returns></returns>
        public Rnt DeleteProjectMaterialUseRecord(string recordID)
        {
            // The record is deleted by its string id, and the data layer's result object is passed
            // back as is.
            Rnt result = dal.DeleteProjectMaterialUseRecord(recordID);
            return result;
        }
        /// <summary>
        /// 修改材料
        /// </summary>
        /// <param name="userID">当前登陆用户ID</param>
        /// <param name="materialItem"></param>
        /// <returns></returns>
        /// 
        public int ModifyMaterialInfo(string userID, MaterialItem materialItem)
        {
            // The update is keyed by what the item carries, and the user id is not used.
            int result = dal.UpdateMaterialItem(materialItem);
            return result;
        }

        /// <summary>
        /// 删除材料
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="materialNum"></param>
        /// <returns></returns>
        /// 
        public int DeleteMaterialInfo(string userID, int materialNum)
        {
            // The material is deleted by its number alone, and the count returned by the data
            // layer is passed back.
            int result = dal.DeleteMaterialItem(materialNum);
            return result;
        }
        /// <summary>
        /// 获取材料信息
        /// </summary>
        /// <param name="materialNum">材料编号</param>
        /// <returns></returns>
        /// 
        public MaterialItem GetMaterialInfo(int materialNum)
        {
            MaterialItem item = dal.GetMaterialItem(materialNum);
            return item;
        }
        /// <summary>
        /// 材料库列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="materialType"></param>
        /// <param name="materialSubType"></param>
        /// <param name="spec"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        /// 
        public List<MaterialItem> GetMaterialRecordsList(string userID, string materialType, string materialSubType, string spec, int pageSize, int pageIndex, string sortFields, string direction)
        {
            // Callers page from 1, and the data layer counts from 0, so pageIndex 1 is sent as 0.
            List<MaterialItem> ret = dal.GetMaterialItemList(materialType, materialSubType, spec, pageSize, pageIndex - 1, sortFields, direction);
            return ret;
        }

        /// <summary>
        /// 获取项目材料库信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="materialType"></param>
        /// <param name="materialSubType"></param>
        /// <param name="spec"></param>
        /// <returns></returns>
        public List<MaterialItem> GetProjectMaterialLibRecords(string projectID, string materialType, string materialSubType, string spec)
        {
            // This list is not paged; every record matching the project and filters is returned.
            return dal.GetProjectMaterialLibRecords(projectID, materialType, materialSubType, spec);
        }

        /// <summary>
        /// 项目材料耗用记录
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public List<ProjectMaterialUseRecord> GetProjectMaterialUseRecord(string projectID)
        {
            return dal.GetProjectMaterialUseRecord(projectID);
        }
        /// <summary>
        /// 获取材料库记录的总的记录数
        /// </summary>
        /// <param name="materialType"></param>
        /// <param name="materialSubType"></param>
        /// <param name="spec"></param>
        /// <returns></returns>
        /// 
        public int GetRecordsCount(string materialType, string materialSubType, string spec)
        {
            // This takes the same three filters as the paged list, so the count matches what that
            // list pages over.
            return dal.GetRecondNumber(materialType, materialSubType, spec);
        }
    }
}
