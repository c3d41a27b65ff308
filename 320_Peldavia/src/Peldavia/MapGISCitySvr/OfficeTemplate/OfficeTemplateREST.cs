using System;
using System.Collections.Concurrent;
using System.IO;
using System.Json;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Robot;

namespace Peldavia.MapGISCitySvr.OfficeTemplate
{
    /// <summary>
    /// The Office template service (IOfficeTemplateREST): the documents are made by 280's
    /// Robot.OfficeTemplate from the templates under ConfCenter/CityInterface/Conf/Peldavia_MapGISCitySvr_OfficeTemplate/.
    /// </summary>
    public class OfficeTemplateREST : IOfficeTemplateREST
    {
        /// <summary>
        /// Documents that Cache made, by their cache key.
        /// </summary>
        private static readonly ConcurrentDictionary<string, CachedDocument> cache = new ConcurrentDictionary<string, CachedDocument>();

        private class CachedDocument
        {
            public byte[] Data;
            public string ContentType;
            public string Extension;
        }

        public string[] List()
        {
            return new Robot.OfficeTemplate().List();
        }

        public Stream Detail(string template)
        {
            return new Robot.OfficeTemplate().Detail(template);
        }

        public Stream Download(string filename, string template, Stream stream)
        {
            return new Robot.OfficeTemplate().Download(filename, template, stream);
        }

        /// <summary>
        /// The same document as Download.
        /// </summary>
        public Stream DownloadModular(string filename, string template, Stream stream)
        {
            return Download(filename, template, stream);
        }

        /// <summary>
        /// Makes the document and writes it as filename (with the document's extension) into
        /// targetDir, or where that is empty into BufFile/OutFiles/OfficeTemplate/; returns the
        /// file's path.
        /// </summary>
        public string Export2AppointPath(string filename, string template, string targetDir, Stream stream)
        {
            var doc = Make(template, stream);
            if (string.IsNullOrEmpty(targetDir))
            {
                targetDir = Path.Combine(EnvironmentTool.BufFilePath, "OutFiles", "OfficeTemplate");
            }
            Directory.CreateDirectory(targetDir);
            string path = Path.Combine(targetDir, Path.GetFileNameWithoutExtension(filename) + doc.Extension);
            File.WriteAllBytes(path, doc.Data);
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/json; charset=utf-8";
            return path;
        }

        public Stream DownloadWordCopy2Mult(string filename, string template, Stream stream)
        {
            return new Robot.OfficeTemplate().DownloadWordCopy2Mult(filename, template, stream);
        }

        /// <summary>
        /// The HTML view of the document; the body is the same form data as Download's.
        /// </summary>
        public Message DownloadHtml(string filename, string template, Stream stream)
        {
            return new Robot.OfficeTemplate().DownloadHtml(filename, template, JsonObject.Parse(FormJson(stream)));
        }

        /// <summary>
        /// Makes the document, keeps it on the server and answers its cache key.
        /// </summary>
        public Stream Cache(string template, Stream stream)
        {
            var doc = Make(template, stream);
            string key = Guid.NewGuid().ToString("N");
            cache[key] = doc;
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/plain; charset=utf-8";
            return new MemoryStream(Encoding.UTF8.GetBytes(key));
        }

        /// <summary>
        /// The document that Cache kept under cacheKey, as filename; an unknown key is answered
        /// 404.
        /// </summary>
        public Stream DownloadCache(string filename, string cacheKey)
        {
            CachedDocument doc;
            if (string.IsNullOrEmpty(cacheKey) || !cache.TryGetValue(cacheKey, out doc))
            {
                throw new WebFaultException(System.Net.HttpStatusCode.NotFound);
            }
            var response = WebOperationContext.Current.OutgoingResponse;
            response.ContentType = doc.ContentType;
            response.Headers.Add("Content-Disposition", "attachment; filename=" + Uri.EscapeDataString(Path.GetFileNameWithoutExtension(filename) + doc.Extension));
            return new MemoryStream(doc.Data);
        }

        /// <summary>
        /// The JSON of a posted form body (URL-encoded, the JSON from its first '{').
        /// </summary>
        private static string FormJson(Stream stream)
        {
            string text = Uri.UnescapeDataString(new StreamReader(stream, Encoding.UTF8).ReadToEnd().Replace('+', ' '));
            return text.Remove(0, text.IndexOf('{'));
        }

        private CachedDocument Make(string template, Stream stream)
        {
            using (var made = Download("", template, stream))
            {
                var data = new MemoryStream();
                made.CopyTo(data);
                // Download's length and file name are those of the document, not of this answer.
                var response = WebOperationContext.Current.OutgoingResponse;
                response.Headers.Remove("Content-Length");
                response.Headers.Remove("Content-Disposition");
                string contentType = response.ContentType;
                return new CachedDocument
                {
                    Data = data.ToArray(),
                    ContentType = contentType,
                    Extension = contentType == "application/vnd.ms-excel" ? ".xls" : ".doc"
                };
            }
        }
    }
}
