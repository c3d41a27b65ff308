// Stand-in for what .NET's WCF web dispatch does with wrapped bodies and Mono 6.8's does not:
// - a wrapped reply (BodyStyle Wrapped or WrappedResponse) holds the result and then each out parameter, by its name, in
//   the operation's <Name>Response element (XML) or as the members of one object (JSON); Mono writes the result alone;
// - a wrapped request (Wrapped or WrappedRequest) with several parameters in its body: each is read by its name, in any
//   order; Mono loses its place in the body after the first and fails.
// WebDispatchFormatter hands such replies and requests here.
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text;
using System.Xml;

namespace System.ServiceModel.Web
{
    internal class WrappedRequest
    {
        private readonly MessagePartDescriptionCollection parts;

        private WrappedRequest(MessagePartDescriptionCollection parts)
        {
            this.parts = parts;
        }

        /// <summary>The wrapped request of an operation whose parameters all come in its body (no URI template), else null.</summary>
        public static WrappedRequest For(OperationDescription od)
        {
            WebInvokeAttribute invoke = od.Behaviors.Find<WebInvokeAttribute>();
            if (invoke == null || invoke.UriTemplate != null || od.Messages.Count == 0 || od.Messages[0].Body.Parts.Count < 2
                || (invoke.BodyStyle != WebMessageBodyStyle.Wrapped && invoke.BodyStyle != WebMessageBodyStyle.WrappedRequest))
                return null;
            return new WrappedRequest(od.Messages[0].Body.Parts);
        }

        public void Deserialize(Message message, object[] parameters)
        {
            object format;
            bool json = message.Properties.TryGetValue(WebBodyFormatMessageProperty.Name, out format) && ((WebBodyFormatMessageProperty)format).Format == WebContentFormat.Json;
            foreach (MessagePartDescription part in parts)
                parameters[part.Index] = part.Type.IsValueType ? Activator.CreateInstance(part.Type) : null;
            using (XmlDictionaryReader reader = message.GetReaderAtBodyContents())
            {
                reader.ReadStartElement();
                while (reader.MoveToContent() == XmlNodeType.Element)
                {
                    MessagePartDescription part = parts.FirstOrDefault(p => p.Name == reader.LocalName);
                    if (part == null)
                    {
                        reader.Skip();
                        continue;
                    }
                    XmlObjectSerializer serializer = json ? (XmlObjectSerializer)new DataContractJsonSerializer(part.Type, part.Name)
                        : new DataContractSerializer(part.Type, part.Name, part.Namespace ?? "");
                    parameters[part.Index] = serializer.ReadObject(reader, false);
                }
            }
        }
    }

    internal class WrappedReply
    {
        private readonly OperationDescription od;
        private readonly WebMessageFormat format;

        private WrappedReply(OperationDescription od, WebMessageFormat format)
        {
            this.od = od;
            this.format = format;
        }

        /// <summary>The wrapped reply of an operation with out parameters, else null.</summary>
        public static WrappedReply For(OperationDescription od)
        {
            if (od.Messages.Count < 2 || od.Messages[1].Body.Parts.Count == 0)
                return null;
            WebGetAttribute get = od.Behaviors.Find<WebGetAttribute>();
            WebInvokeAttribute invoke = od.Behaviors.Find<WebInvokeAttribute>();
            WebMessageBodyStyle style = get != null ? get.BodyStyle : invoke != null ? invoke.BodyStyle : WebMessageBodyStyle.Bare;
            if (style != WebMessageBodyStyle.Wrapped && style != WebMessageBodyStyle.WrappedResponse)
                return null;
            bool json = get != null ? get.IsResponseFormatSetExplicitly && get.ResponseFormat == WebMessageFormat.Json
                : invoke.IsResponseFormatSetExplicitly && invoke.ResponseFormat == WebMessageFormat.Json;
            return new WrappedReply(od, json ? WebMessageFormat.Json : WebMessageFormat.Xml);
        }

        public Message Serialize(Message monoReply, object[] outputs, object result)
        {
            MessageDescription reply = od.Messages[1];
            var parts = new[] { reply.Body.ReturnValue }.Where(p => p != null && p.Type != typeof(void))
                .Select(p => new { p.Name, p.Namespace, p.Type, Value = result })
                .Concat(reply.Body.Parts.Select(p => new { p.Name, p.Namespace, p.Type, Value = outputs[p.Index] })).ToList();
            if (format == WebMessageFormat.Json)
            {
                StringBuilder json = new StringBuilder("{");
                foreach (var part in parts)
                {
                    MemoryStream value = new MemoryStream();
                    new DataContractJsonSerializer(part.Type).WriteObject(value, part.Value);
                    json.Append(json.Length > 1 ? "," : "").Append('"').Append(part.Name).Append("\":").Append(Encoding.UTF8.GetString(value.ToArray()));
                }
                return WebOperationContext.Current.CreateStreamResponse(new MemoryStream(Encoding.UTF8.GetBytes(json.Append('}').ToString())), "application/json; charset=utf-8");
            }
            Message message = Message.CreateMessage(monoReply.Version, null, new Writer(reply.Body.WrapperName, reply.Body.WrapperNamespace,
                w => parts.ForEach(p => new DataContractSerializer(p.Type, p.Name, p.Namespace ?? "").WriteObject(w, p.Value))));
            message.Properties.CopyProperties(monoReply.Properties);
            return message;
        }

        private class Writer : BodyWriter
        {
            private readonly string name, ns;
            private readonly Action<XmlDictionaryWriter> write;

            public Writer(string name, string ns, Action<XmlDictionaryWriter> write) : base(true)
            {
                this.name = name;
                this.ns = ns;
                this.write = write;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
            {
                writer.WriteStartElement(name, ns);
                write(writer);
                writer.WriteEndElement();
            }
        }
    }
}
