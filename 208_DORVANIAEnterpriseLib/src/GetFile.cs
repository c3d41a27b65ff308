/*
 * Holds a file's name, size and type and renders them through ToString as a small XML fragment.
 * The name, size and type become elements a, b and c inside a GetFile root. The properties only
 * read and write their backing fields.
 */
using System;
using System.Text;

namespace DORVANIA.EnterpriseLib
{
    class GetFile
    {
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        private string fileName;

        public int FileSize
        {
            get { return fileSize; }
            set { fileSize = value; }
        }
        private int fileSize;

        public int FileType
        {
            get { return fileType; }
            set { fileType = value; }
        }
        private int fileType;

        public override string ToString()
        {
            //<GetFile>
            //<a>String</a>
            //<b>Integer</b>
            //<c>Integer</c>
            //</GetFile>
            StringBuilder sb = new StringBuilder(256);
            sb.Append("<GetFile>");
            sb.Append("<a>");
            // The name is appended as is; a null name yields an empty a element, as in <a></a>.
            sb.Append(fileName);
            sb.Append("</a><b>");
            sb.Append(fileSize.ToString());
            sb.Append("</b><c>");
            sb.Append(fileType.ToString());
            sb.Append("</c></GetFile>");
            return sb.ToString();
        }
    }
}
