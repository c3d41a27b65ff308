/*
 * Data shapes for an upload exchange: UploadModal wraps a count and a list of FileInfo records,
 * and FormModal carries a list of BaseDatas entries.
 */
using System.Collections.Generic;

namespace CityServer.NormeNo.Model
{
    public class UploadModal
    {
        public int Result;
        public string msg;
        public int count;
        public List<FileInfo> data;
    }

    public class FileInfo
    {
        public int id;
        public string gdbh;
        public string wjmc;
        public string scrj;
        public string scrq;
        public string scr;
        public int type;
        public string sysid;
        public string filesize;
        public string lsh;
        public string sort;
        public string sjly;
    }

    public class FormModal
    {
        /// <summary>
        /// New FormModal instances start with createBy "UploadAttachment", filesSource "1" and type
        /// 7, and callers may overwrite any of them.
        /// </summary>
        public string createBy = "UploadAttachment";
        public string workOrderNo;
        public string filesSource = "1";
        public int type = 7;
        public List<BaseDatas> baseDatas;
    }

    public class BaseDatas
    {
        public string size;
        public string title;
        public string value;
        /// <summary>
        /// Stored as the string "7", while FormModal.type holds the number 7.
        /// </summary>
        public string type = "7";
    }
}
