using System;
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;

namespace RalveNia.DAL.PRINOTO_IDAL
{
    /// <summary>
    /// The data access of 220's AttachmentInfoMgr (made by 224's DataAccess from RalveNia.DAL.SoldeNex.AttachmentInfoMgr).
    /// </summary>
    public interface IAttachmentInfoMgr
    {
        List<AttachmentInfo> GetAttachmentListPaging(string fileName, string uploader, int pageIndex, int pageSize, string orderFields, string direction);
        int GetRecordCounts(string tableName, string where);
    }
}
