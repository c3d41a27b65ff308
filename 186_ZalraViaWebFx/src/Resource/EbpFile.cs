/*
 * Wraps one file path given at construction and works out facts from it on each read: whether the
 * file exists, its absolute form, and the directory one level above the file's folder, ending in a
 * separator.
 */
using System;
using System.IO;
using System.Linq;

namespace ZalraVia.WebFx.Resource
{
    /// <summary>
    /// 资源文件
    /// </summary>
    public class EbpFile
    {
        //存放资源文件的路径
        private string m_path;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="path">资源文件路径</param>
        public EbpFile(string path)
        {
            // The path is kept as given, without checks; only Parent handles a null or empty
            // value.
            this.m_path = path;
        }

        /// <summary>
        /// 资源文件路径
        /// </summary>
        public string Path
        {
            get { return m_path; }
        }

        /// <summary>
        /// 是否存在该资源(文件)
        /// </summary>
        public bool Exists
        {
            get { return File.Exists(this.m_path); }
        }

        /// <summary>
        /// 资源文件所在目录的上一级目录路径（以分隔符结尾）
        /// 示例：<br></br>
        ///     资源文件路径：          e:\a\b\c\d.txt<br></br>
        ///     parent 的返回值是：      e:\a\b\<br></br>
        /// 所在目录为根目录时返回 null
        ///</summary>
        public string Parent
        {
            get
            {
                if (string.IsNullOrEmpty(this.m_path)) return null;

                string directoryName = System.IO.Path.GetDirectoryName(this.m_path);
                // A folder that is its own root returns null, so e:\d.txt gives null; the
                // comparison ignores case.
                if (directoryName != null && !directoryName.Equals(System.IO.Path.GetPathRoot(directoryName), StringComparison.CurrentCultureIgnoreCase))
                {
                    int index1 = directoryName.LastIndexOf("/");
                    int index2 = directoryName.LastIndexOf("\\");
                    // Whichever separator comes last wins, so mixed slashes work: for e:\a\b\c the
                    // cut keeps e:\a\b\, and a relative a\d.txt yields an empty string.
                    int index = Math.Max(index1, index2);
                    string parentPath = directoryName.Substring(0, index + 1);
                    return parentPath;
                }
                else
                {
                    return null;
                }

            }
        }
     
        /// <summary>
        /// 资源文件绝对路径
        /// </summary>
        public string AbsolutePath
        {
            get
            {
                // A relative path is resolved against the process's current directory.
                return System.IO.Path.GetFullPath(this.m_path);
            }
        }
    }
}
