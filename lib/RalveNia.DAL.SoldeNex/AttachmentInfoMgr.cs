using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using RalveNia.DAL.PRINOTO_IDAL;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using static RalveNia.DAL.SoldeNex.SoldeNexDb;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// 工程附件 (the class 224's createAttachmentInfoMgr makes for 220's AttachmentInfoMgr): the contract templates
    /// (CIV_GCGL_PROJECT_FILE_INFO, FILETYPE 合同模板, as 231's service counts them) found by name and uploader.
    /// </summary>
    public class AttachmentInfoMgr : IAttachmentInfoMgr
    {
        /// <summary>A page of the templates whose name and uploader hold fileName and uploader (either may be empty).</summary>
        public List<AttachmentInfo> GetAttachmentListPaging(string fileName, string uploader, int pageIndex, int pageSize, string orderFields, string direction)
        {
            string sql = "select * from CIV_GCGL_PROJECT_FILE_INFO where EXIST = 1 and FILETYPE = '合同模板'";
            List<DbParameter> ps = new List<DbParameter>();
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                sql += " and FILENAME like " + N("name");
                ps.Add(P("name", Like(fileName)));
            }
            if (!string.IsNullOrWhiteSpace(uploader))
            {
                sql += " and UPLOADER like " + N("uploader");
                ps.Add(P("uploader", Like(uploader)));
            }
            int total;
            string errMsg;
            DataTable dt = Page(sql, orderFields, direction, "ID", pageSize, pageIndex, out total, out errMsg, ps.ToArray());
            return dt == null ? new List<AttachmentInfo>() : dt.AsEnumerable().Select(Attachment).ToList();
        }

        internal static AttachmentInfo Attachment(DataRow r)
        {
            return new AttachmentInfo
            {
                ID = Int(r, "ID"), ProjectID = Int(r, "PROJECTID"), FileType = Text(r, "FILETYPE"), FileName = Text(r, "FILENAME"), FileSize = Text(r, "FILESIZE"),
                url = Text(r, "URL"), UploadTime = Time(r, "UPLOADTIME"), Uploader = Text(r, "UPLOADER"), IsFullPath = Int(r, "ISFULLPATH"), Remark = Text(r, "REMARK")
            };
        }

        public int GetRecordCounts(string tableName, string where)
        {
            return MeterListMaintenance.Count(tableName, where);
        }
    }
}
