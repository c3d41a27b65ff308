/*
 * Maps a file extension to a MIME type through a fixed lookup table, with a generic binary type as
 * the fallback.
 */
using System;
using System.Collections.Generic;

namespace CityServer.Lawer
{
    /// <summary>
    /// 文件扩展名（带点，如.jpg）对应的Content-Type；未知的扩展名为application/octet-stream
    /// </summary>
    public static class FileContentType
    {
        /// <summary>
        /// Keys compare case-insensitively, so .JPG and .jpg both give image/jpeg; every key
        /// carries its leading dot.
        /// </summary>
        private static readonly Dictionary<string, string> mimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".png", "image/png" }, { ".gif", "image/gif" },
            { ".bmp", "image/bmp" }, { ".tif", "image/tiff" }, { ".tiff", "image/tiff" }, { ".ico", "image/x-icon" },
            { ".svg", "image/svg+xml" }, { ".txt", "text/plain" }, { ".csv", "text/csv" }, { ".xml", "text/xml" },
            { ".htm", "text/html" }, { ".html", "text/html" }, { ".json", "application/json" }, { ".pdf", "application/pdf" },
            { ".doc", "application/msword" }, { ".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { ".xls", "application/vnd.ms-excel" }, { ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { ".ppt", "application/vnd.ms-powerpoint" }, { ".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
            { ".zip", "application/zip" }, { ".rar", "application/x-rar-compressed" }, { ".swf", "application/x-shockwave-flash" },
            { ".mp3", "audio/mpeg" }, { ".wav", "audio/wav" }, { ".amr", "audio/amr" }, { ".mp4", "video/mp4" }, { ".avi", "video/x-msvideo" }
        };

        public static string GetMimeType(string extension)
        {
            string mime;
            // Null or empty input skips the lookup, and an extension without its dot, such as jpg,
            // finds no key, so both fall through to the default.
            if (!string.IsNullOrEmpty(extension) && mimeTypes.TryGetValue(extension, out mime))
            {
                return mime;
            }
            return "application/octet-stream";
        }
    }
}
