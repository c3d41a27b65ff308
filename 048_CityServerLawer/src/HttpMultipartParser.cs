/*
 * Reads a whole multipart/form-data body into memory and takes its first line as the boundary. It
 * walks the parts one by one until it finds the part with the requested name, then keeps that
 * part's file name and raw bytes in the two properties. Parsing happens in the constructor, so a
 * constructed instance always has its part; otherwise the constructor throws InvalidDataException.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace CityServer.Lawer
{
    /// <summary>
    /// 解析 multipart/form-data 上传的请求体，取出指定名称的文件部分
    /// </summary>
    public class HttpMultipartParser
    {
        /// <summary>
        /// 读取整个请求体，查找 name 为 filePartName 的部分
        /// </summary>
        /// <param name="stream">上传的请求体</param>
        /// <param name="filePartName">文件部分的表单名称，如 "filedata"</param>
        public HttpMultipartParser(Stream stream, string filePartName)
        {
            byte[] data;
            using (var ms = new MemoryStream())
            {
                // The whole body is buffered, so memory use grows with the upload size.
                stream.CopyTo(ms);
                data = ms.ToArray();
            }
            Parse(data, filePartName);
        }

        /// <summary>
        /// 上传文件的文件名（客户端给出的 filename）
        /// </summary>
        public string Filename { get; private set; }

        /// <summary>
        /// 上传文件的内容
        /// </summary>
        public byte[] FileContents { get; private set; }

        private void Parse(byte[] data, string filePartName)
        {
            // 第一行是分隔符 "--boundary"
            int lineEnd = IndexOf(data, Encoding.ASCII.GetBytes("\r\n"), 0);
            // The first line must start with two dashes and hold more than those two characters;
            // otherwise, or when there is no CRLF at all, the body is rejected.
            if (lineEnd <= 2 || data[0] != '-' || data[1] != '-')
            {
                throw new InvalidDataException("请求体不是 multipart/form-data 格式");
            }
            // Every later boundary is preceded by a CRLF, so the search pattern is CRLF plus the
            // first line; for a first line of --abc the pattern is \r\n--abc, 7 bytes.
            byte[] delimiter = new byte[lineEnd + 2];
            delimiter[0] = (byte)'\r';
            delimiter[1] = (byte)'\n';
            Array.Copy(data, 0, delimiter, 2, lineEnd);

            int partStart = lineEnd + 2;
            while (partStart < data.Length)
            {
                // A part's headers end at the first blank line, and its content starts right after
                // those four bytes.
                int headerEnd = IndexOf(data, Encoding.ASCII.GetBytes("\r\n\r\n"), partStart);
                if (headerEnd < 0)
                {
                    break;
                }
                int contentStart = headerEnd + 4;
                // Content runs up to the next CRLF plus boundary, so the CRLF before the boundary
                // is not counted as file data.
                int contentEnd = IndexOf(data, delimiter, contentStart);
                if (contentEnd < 0)
                {
                    break;
                }
                // Headers are decoded as UTF-8, so UTF-8 file names keep their characters; the
                // content bytes are copied untouched.
                string headers = Encoding.UTF8.GetString(data, partStart, headerEnd - partStart);
                Match name = Regex.Match(headers, "name=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                if (name.Success && name.Groups[1].Value == filePartName)
                {
                    Match fileName = Regex.Match(headers, "filename=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                    // Filename is null when the matching part has no filename attribute.
                    Filename = fileName.Success ? fileName.Groups[1].Value : null;
                    FileContents = new byte[contentEnd - contentStart];
                    Array.Copy(data, contentStart, FileContents, 0, FileContents.Length);
                    return;
                }
                // 跳过分隔符及其后的 "\r\n"（最后一个分隔符后是 "--"）
                partStart = contentEnd + delimiter.Length + 2;
            }
            // Reached when the parts run out, or when the body ends before a header end or a
            // closing boundary.
            throw new InvalidDataException("上传内容中没有名为 " + filePartName + " 的部分");
        }

        private static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            // Plain byte-by-byte search from start; returns -1 when no match is found or the
            // pattern cannot fit in the rest of the data.
            for (int i = start; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
