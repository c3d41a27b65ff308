/*
 * Passes project attachment paging and record-count queries unchanged to a shared data-access
 * object from the DataAccess factory, so results, ordering and failures all come from the data
 * layer.
 */
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_IDAL;
using RalveNia.DAL.PelvoTo;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;

namespace RalveNia.BLL.PRINOTO_MeterProject
{
    public class AttachmentInfoMgr
    {
        /// <summary>
        /// Created once, when the class is first used, and shared by every instance; an exception
        /// from the factory surfaces as a TypeInitializationException.
        /// </summary>
        static IAttachmentInfoMgr dal = DataAccess.createAttachmentInfoMgr();

        //得到项目附件分页信息
        public List<AttachmentInfo> GetAttachmentListPaging(string fileName, string uploader, int pageIndex, int pageSize, string orderFields, string direction)
        {
            return dal.GetAttachmentListPaging(fileName, uploader, pageIndex, pageSize, orderFields, direction);
        }
        //得到记录数量
        public int GetRecordsCount(string tableName, string where)
        {
            return dal.GetRecordCounts(tableName, where);
        }
    }
}
