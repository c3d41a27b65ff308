/*
 * Decides whether an upload may be saved. Empty or null content is refused first. Then the file
 * name and a header made from the first bytes go to the file center's checks, and a match from
 * either check refuses the file with one shared message.
 */
namespace CityServer.FileDownload
{
    /// <summary>
    /// 上传文件的安全检查：文件名（脚本、可执行文件后缀）与文件头（前两个字节）
    /// </summary>
    public class FileSafeCheck
    {
        /// <summary>
        /// 文件可以保存时返回true；否则返回false并给出原因
        /// </summary>
        public static bool SafeCheck(string fileName, byte[] buffer, out string errMsg)
        {
            errMsg = "";
            if (buffer == null || buffer.Length == 0)
            {
                errMsg = "文件内容为空";
                return false;
            }
            // 文件头：前两个字节的十进制值相连，如MZ（可执行文件）为"7790"
            string header = buffer.Length > 1 ? buffer[0].ToString() + buffer[1].ToString() : buffer[0].ToString();
            // A one-byte buffer uses that byte's decimal text alone as the header.
            if (FileCenter.LimitFileWebShell(fileName) || FileCenter.LimitFileWebShellForHeader(header, fileName))
            {
                errMsg = "上传文件存在风险";
                return false;
            }
            return true;
        }
    }
}
