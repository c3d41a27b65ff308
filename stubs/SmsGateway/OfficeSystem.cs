// Routes of the HTTP stand-in for the office system's two web services that 033 calls (SOAP 1.1, the web.config client endpoints
// OAWorkflowService.WorkflowServicePortType at /services/WorkflowService and PdaFile.DocServicePortType at /services/DocService):
// - doCreateWorkflowRequest (the repair flow's push of a repair to the office workflow, in0 the request, in1 its creator's office id)
//   opens a request with a new id (answered in "out") when it names its creator (in1 above 0) and workflow (workflowId); else -1.
//   Each request is kept in OfficeRequests: its id, creator, workflow, name and its fields as name=value.
// - getFileByFileId (a document's file, in0 its id) answers the JSON {imageFileName, imageFileByte} (a data URL of base64) of a file the
//   test gives it (id, name, content); another id gets {} as no such file. Each id asked is kept in OfficeFilesAsked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public readonly List<string[]> OfficeRequests = new List<string[]>();
        public readonly List<string> OfficeFilesAsked = new List<string>();

        public SmsGateway OfficeSystem(IDictionary<string, KeyValuePair<string, byte[]>> files)
        {
            int next = 4520000;
            Func<string, string, string, string> reply = (op, ns, value) =>
                "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" + op + "Response xmlns=\"" + ns + "\"><out>" +
                SecurityElement.Escape(value) + "</out></" + op + "Response></soap:Body></soap:Envelope>";
            Route("/services/WorkflowService", (context, p, body) =>
            {
                context.Response.ContentType = "text/xml; charset=utf-8";
                XElement call = XDocument.Parse(body).Descendants().First(e => e.Parent != null && e.Parent.Name.LocalName == "Body");
                string creator = V(call, "in1"), workflow = V(call, "workflowId");
                int.TryParse(creator, out int creatorId);
                string id = creatorId > 0 && workflow != "" ? (++next).ToString() : "-1";
                var fields = call.Descendants().Where(e => e.Name.LocalName == "WorkflowRequestTableField" && e.HasElements).Select(f => V(f, "fieldName").Trim() + "=" + V(f, "fieldValue"));
                lock (OfficeRequests)
                    OfficeRequests.Add(new[] { id, creator, workflow, V(call, "requestName") }.Concat(fields).ToArray());
                return reply(call.Name.LocalName, "webservices.services.weaver.com.cn", id);
            });
            return Route("/services/DocService", (context, p, body) =>
            {
                context.Response.ContentType = "text/xml; charset=utf-8";
                XElement call = XDocument.Parse(body).Descendants().First(e => e.Parent != null && e.Parent.Name.LocalName == "Body");
                string id = V(call, "in0");
                lock (OfficeFilesAsked) OfficeFilesAsked.Add(id);
                JObject file = files.TryGetValue(id, out KeyValuePair<string, byte[]> f)
                    ? new JObject { ["imageFileName"] = f.Key, ["imageFileByte"] = "data:application/octet-stream;base64," + Convert.ToBase64String(f.Value) }
                    : new JObject();
                return reply(call.Name.LocalName, "http://localhost/services/DocService", file.ToString());
            });
        }
    }
}
