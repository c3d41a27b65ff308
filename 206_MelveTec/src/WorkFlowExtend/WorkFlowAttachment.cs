/*
 * Provides static helpers for three kinds of rows, all run through one shared database handler.
 * Template folders (MF_WSATTACHMENT) are looked up by flow code. Case folders
 * (MF_WRXATTACHMENTFOLDER) belong to a case number. Attachments (MF_WRXATTACHMENT) sit in a case
 * folder, and each one's file bytes are kept by FileSystemDAO under an extract code.
 * CopyFolderToCase turns a flow's templates into case folders. UploadAttachment stores the file
 * and then inserts its row. Deletes run in the opposite direction: DeleteCaseAttachmentFolder
 * removes each attachment, file first and then row, before removing the folder row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using MelveTec.DataTblCtrlLayer;
using MelveTec.FileModule;
using ZalraVia.DbConfiguration;
using ZalraVia.QuickDataBase;

namespace MelveTec.WorkFlowExtend
{
    public class WorkFlowAttachment
    {
        private static IDataBaseHandler m_handler;
        private static IDataBaseHandler DbHandler
        {
            get {
                // The handler is read from DbConfigInfo on first use and reused by every method
                // afterwards, so a handler changed in the configuration later is not seen.
                if(m_handler==null)
                    m_handler = DbConfigInfo.Instance.DataBaseContext.Handler;

                return m_handler;
            }
        }


        #region WorkFlowAttachment

        public static DataSet GetFlowAttachmentFoldersByFlowCode(string flowCode)
        {
            // A null or empty flow code returns null rather than an empty DataSet, so callers must
            // check for null.
            if (string.IsNullOrEmpty(flowCode))
                return null;

            // The DAO is built from an entity with only FlowCode set. Every lookup and delete
            // below follows this pattern of handing a partly filled entity to a DAO.
            MF_WSATTACHMENT condition = new MF_WSATTACHMENT();
            condition.FlowCode = flowCode;
            DAO4MF_WSATTACHMENT dao = new DAO4MF_WSATTACHMENT(condition, DbHandler);
            //根据标志字段排序
            dao.SQLBuilder.Order("Id0", true);
            DataSet ds = dao.GetDataSet();
            return ds;
        }

        /// <summary>
        /// Runs the same query as GetFlowAttachmentFoldersByFlowCode but returns entities.
        /// CopyFolderToCase uses this list, so a null from empty input makes that method insert
        /// nothing.
        /// </summary>
        public static List<MF_WSATTACHMENT> GetFlowAttachmentFolderListByFlowCode(string flowCode)
        {
            if (string.IsNullOrEmpty(flowCode))
                return null;

            MF_WSATTACHMENT condition = new MF_WSATTACHMENT();
            condition.FlowCode = flowCode;
            DAO4MF_WSATTACHMENT dao = new DAO4MF_WSATTACHMENT(condition, DbHandler);
            //根据标志字段排序
            dao.SQLBuilder.Order("Id0", true);
            List<MF_WSATTACHMENT> rst= dao.GetArrayList();
            return rst;
        }

        /// <summary>
        /// Removes only the template folder row. Case folders copied from it earlier keep its id in
        /// their Template field, and folderId is not checked for empty.
        /// </summary>
        public static void DeleteFlowAttachmentFolder(string folderId)
        {
            MF_WSATTACHMENT condition = new MF_WSATTACHMENT();
            condition.Id0 = folderId;

            DAO4MF_WSATTACHMENT dao = new DAO4MF_WSATTACHMENT(condition, DbHandler);
            dao.Delete();
        }

        public static MF_WSATTACHMENT GetFlowAttachmentFolder(string folderId)
        {
            MF_WSATTACHMENT condition = new MF_WSATTACHMENT();
            condition.Id0 =folderId;

            DAO4MF_WSATTACHMENT dao = new DAO4MF_WSATTACHMENT(condition, DbHandler);
            MF_WSATTACHMENT rst = dao.GetOne();
            return rst;
        }

        /// <summary>
        /// Save is given the caller's entity as it stands; no field is filled in here.
        /// </summary>
        public static void SaveFlowAttachmentFolder(MF_WSATTACHMENT FlowAttachmentFolder)
        {
            DAO4MF_WSATTACHMENT dao = new DAO4MF_WSATTACHMENT(FlowAttachmentFolder, DbHandler);
            dao.Save();
        }
        #endregion

        #region CaseAttachemnt

        /// <summary>
        /// Uses the same null rule as the flow lookup: an empty case number returns null, and
        /// otherwise the case's folders are returned ordered by Id0.
        /// </summary>
        public static DataSet GetCaseAttachmentFoldersByCaseNo(string CaseNo)
        {
            if (string.IsNullOrEmpty(CaseNo))
                return null;

            MF_WRXATTACHMENTFOLDER condition = new MF_WRXATTACHMENTFOLDER();
            condition.CaseNO = CaseNo;
            DAO4MF_WRXATTACHMENTFOLDER dao = new DAO4MF_WRXATTACHMENTFOLDER(condition, DbHandler);
            //根据主键字段排序
            dao.SQLBuilder.Order("Id0", true);
            DataSet ds = dao.GetDataSet();
            return ds;
        }

        /// <summary>
        /// RenameCaseAttachmentFolder and UploadAttachment both treat a null result from this
        /// method as a missing folder.
        /// </summary>
        public static MF_WRXATTACHMENTFOLDER GetCaseAttachmentFolder(string folderId)
        {
            MF_WRXATTACHMENTFOLDER condition = new MF_WRXATTACHMENTFOLDER();
            condition.Id0 = folderId;

            DAO4MF_WRXATTACHMENTFOLDER dao = new DAO4MF_WRXATTACHMENTFOLDER(condition, DbHandler);
            MF_WRXATTACHMENTFOLDER rst = dao.GetOne();
            return rst;
        }

        public static void SaveCaseAttachmentFolder(MF_WRXATTACHMENTFOLDER CaseAttachmentFolder)
        {
            DAO4MF_WRXATTACHMENTFOLDER dao = new DAO4MF_WRXATTACHMENTFOLDER(CaseAttachmentFolder, DbHandler);
            dao.Save();
        }

        public static void DeleteCaseAttachmentFolder(string folderId)
        {
            // Attachments are removed first, each through DeleteOneAttachment, so their stored
            // files go before the folder row. For example, a folder with 3 attachments costs 3
            // lookups, up to 3 file removals and 3 row deletes, then 1 folder delete.
            List<MF_WRXATTACHMENT> attachments = GetAttachmentsByFolderId(folderId);
            if (attachments != null && attachments.Count > 0)
            {
                foreach (MF_WRXATTACHMENT attachment in attachments)
                {
                    DeleteOneAttachment(attachment.Id0);
                }
            }

            MF_WRXATTACHMENTFOLDER condition = new MF_WRXATTACHMENTFOLDER();
            condition.Id0 = folderId;

            DAO4MF_WRXATTACHMENTFOLDER dao = new DAO4MF_WRXATTACHMENTFOLDER(condition, DbHandler);
            dao.Delete();
        }

        public static void RenameCaseAttachmentFolder(string folderId, string NewFolderName)
        {
            // The whole row is loaded first so that Update writes back every existing value with
            // only AttachmentFolder changed. A missing folder or an empty new name makes the call
            // do nothing and raise no error.
            MF_WRXATTACHMENTFOLDER UpdateEntity = GetCaseAttachmentFolder(folderId);
            if (UpdateEntity != null && !string.IsNullOrEmpty(NewFolderName))
            {
                UpdateEntity.AttachmentFolder = NewFolderName;
                DAO4MF_WRXATTACHMENTFOLDER dao = new DAO4MF_WRXATTACHMENTFOLDER(UpdateEntity, DbHandler);
                dao.Update();
            }
        }

        /// <summary>
        /// 将附件夹模板中的附件夹信息复制到具体的CaseAttachmentFolder信息中，以方便用户使用
        /// </summary>
        public static void CopyFolderToCase(string FlowCode, string CaseNo,string stepId)
        {
            // Each template folder yields one new case-folder row. It copies the name, catalog,
            // optional flag and remark, and adds the case number, the step id and, in Template,
            // the source folder's Id0. Nothing looks for earlier copies, so a second call for the
            // same case inserts a second set.
            List<MF_WSATTACHMENT> FolderList = GetFlowAttachmentFolderListByFlowCode(FlowCode);
            if (FolderList != null && FolderList.Count > 0)
            {
                // One DAO serves every insert; SetEntity switches it to the next new folder just
                // before Insert.
                DAO4MF_WRXATTACHMENTFOLDER dao = new DAO4MF_WRXATTACHMENTFOLDER(new MF_WRXATTACHMENTFOLDER(), DbHandler);
                foreach (MF_WSATTACHMENT templateFolder in FolderList)
                {
                    MF_WRXATTACHMENTFOLDER newFolder = new MF_WRXATTACHMENTFOLDER();
                    newFolder.AttachmentFolder = templateFolder.AttachmentFolder;
                    newFolder.CaseNO = CaseNo;
                    newFolder.Catalog = templateFolder.Catalog;
                    newFolder.Optional = templateFolder.Optional;
                    newFolder.Remark = templateFolder.Remark;
                    newFolder.Template = templateFolder.Id0;
                    newFolder.StepId = stepId;

                    dao.SetEntity(newFolder);
                    dao.Insert();
                }
            }
        }
        #endregion

        #region CaseAttachemnt File Operator
        public static void DeleteOneAttachment(string AttachmentId)
        {
            MF_WRXATTACHMENT condition = new MF_WRXATTACHMENT();
            condition.Id0 = AttachmentId;

            DAO4MF_WRXATTACHMENT dao = new DAO4MF_WRXATTACHMENT(condition, DbHandler);
            // The row is read first because its ExtractCode is needed to find the stored file. An
            // unknown id leaves both the file store and the table untouched.
            MF_WRXATTACHMENT DbEntity = dao.GetOne();

            if (DbEntity != null)
            {
                if (!string.IsNullOrEmpty(DbEntity.ExtractCode))
                {
                    FileSystemDAO FileDAO = new FileSystemDAO();
                    // The file is removed before the row, so if RemoveFile throws, the row is not
                    // deleted.
                    FileDAO.RemoveFile(DbEntity.ExtractCode);
                }
                dao.SetEntity(DbEntity);
                dao.Delete();
            }
        }

        public static List<MF_WRXATTACHMENT> GetAttachmentsByFolderId(string folderId)
        {
            MF_WRXATTACHMENT condition = new MF_WRXATTACHMENT();
            // Filters only by FolderId; DeleteCaseAttachmentFolder uses this list to find what to
            // remove.
            condition.FolderId = folderId;

            DAO4MF_WRXATTACHMENT dao = new DAO4MF_WRXATTACHMENT(condition, DbHandler);
            List<MF_WRXATTACHMENT> rstAttachments = dao.GetArrayList();
            return rstAttachments;
        }

        public static List<MF_WRXATTACHMENT> GetAttachmentsByCaseNo(string CaseNO)
        {
            MF_WRXATTACHMENT condition = new MF_WRXATTACHMENT();
            // Filters only by CaseNo, so attachments from every folder of the case come back
            // together.
            condition.CaseNo = CaseNO;

            DAO4MF_WRXATTACHMENT dao = new DAO4MF_WRXATTACHMENT(condition, DbHandler);
            List<MF_WRXATTACHMENT> rstAttachments = dao.GetArrayList();
            return rstAttachments;
        }

        public static void UploadAttachment(string FolderId, string FileName, Byte[] file, string operatorId, string remark)
        {
            // An empty folder id or file name stops the upload before anything is written.
            if (string.IsNullOrEmpty(FolderId) || string.IsNullOrEmpty(FileName))
                throw new ArgumentNullException("Argument FolderId and FileName can not be empty!");

            // The folder must exist because its CaseNO is copied onto the attachment; callers
            // never pass a case number.
            MF_WRXATTACHMENTFOLDER FolderEntity = GetCaseAttachmentFolder(FolderId);
            if (FolderEntity == null)
                throw new ArgumentException("can not find FolderId form DataBase!");

            FileSystemDAO FileDAO = new FileSystemDAO();
            // The bytes are stored first under the workflowAttachment category, and the code
            // returned becomes ExtractCode, which DeleteOneAttachment later uses to remove the
            // file. If the Insert below fails, no row refers to the stored file.
            string code=FileDAO.UpLoadFile(FileName, @"workflowAttachment", file, remark);

            MF_WRXATTACHMENT SaveEntity = new MF_WRXATTACHMENT();
            SaveEntity.CaseNo = FolderEntity.CaseNO;
            SaveEntity.ExtractCode = code;
            SaveEntity.FileName = FileName;
            SaveEntity.FolderId = FolderId;
            SaveEntity.Operator = operatorId;
            SaveEntity.Remark = remark;
            // UploadTime takes local time from DateTime.Now, not UTC.
            SaveEntity.UploadTime = DateTime.Now;

            DAO4MF_WRXATTACHMENT dao = new DAO4MF_WRXATTACHMENT(SaveEntity, DbHandler);
            dao.Insert();

        }

        #endregion
    }
}
