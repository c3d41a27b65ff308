// Route of the HTTP stand-in for the WeChat business hall's media host (http://media.example/MEDIA/REALFILE/<key>/<name>, the
// address 171's code names), from which 171 fetches an application's pictures and drawings in threads of their own; the app
// reaches it through its proxy setting (web.config system.net defaultProxy, 127.0.0.1:8121), so the test starts the stand-in
// with the prefix http://*:8121/. It answers the bytes of each file the test gives (by its path under /MEDIA/REALFILE/) and
// keeps each path asked for in Asked; any other path gets 404.
using System;
using System.Collections.Generic;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway MediaHost(IDictionary<string, byte[]> files, List<string> asked)
        {
            const string prefix = "/MEDIA/REALFILE/";
            return Route(prefix, (context, p, body) =>
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.Substring(prefix.Length));
                lock (asked) asked.Add(path);
                byte[] file;
                if (!files.TryGetValue(path, out file))
                {
                    context.Response.StatusCode = 404;
                    return "";
                }
                context.Response.ContentType = "application/octet-stream";
                context.Response.OutputStream.Write(file, 0, file.Length);
                return "";
            });
        }
    }
}
