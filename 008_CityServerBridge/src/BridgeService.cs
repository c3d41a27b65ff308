/*
 * Carries one string-in, string-out remote call, Echo, over Thrift protocols. A Client writes the
 * call as message "Echo" with an argument struct whose field 1 holds the string, flushes, then
 * waits for the answer. On the other side, Processor reads that message, hands the string to an
 * Iface implementation, and writes back either a Reply whose field 0 holds the result or an
 * Exception message. Both sides use the static WriteString and ReadString helpers, so the struct
 * layout one side writes is the one the other reads.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Thrift;
using Thrift.Processor;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;

namespace CityServer.Bridge
{
    /// <summary>
    /// The bridge's Thrift service, as Thrift's code generator makes it from the service's interface
    /// (service BridgeService { string Echo(1: string msg) }, the one call BridgeServer makes): the
    /// interface the server implements, the client and the processor that reads a call, runs it and
    /// writes the answer.
    /// </summary>
    public partial class BridgeService
    {
        /// <summary>
        /// Implemented by the serving side; Processor calls it once per incoming Echo and turns any
        /// exception it throws into an InternalError answer.
        /// </summary>
        public interface Iface
        {
            string Echo(string msg);
        }

        public class Client : TBaseClient
        {
            /// <summary>
            /// Uses one protocol for both input and output, so a call and its answer travel over
            /// the same transport.
            /// </summary>
            public Client(TProtocol protocol) : base(protocol, protocol)
            {
            }

            public string Echo(string msg)
            {
                // Blocks the caller until the asynchronous exchange completes; a
                // TApplicationException sent by the server surfaces here as a thrown exception.
                return EchoAsync(msg, CancellationToken.None).GetAwaiter().GetResult();
            }

            private async Task<string> EchoAsync(string msg, CancellationToken cancellationToken)
            {
                await OutputProtocol.WriteMessageBeginAsync(new TMessage("Echo", TMessageType.Call, SeqId), cancellationToken);
                await WriteString(OutputProtocol, "Echo_args", "msg", 1, msg, cancellationToken);
                await OutputProtocol.WriteMessageEndAsync(cancellationToken);
                // The request is flushed before anything is read, because buffered data does not
                // reach the server until the transport is flushed.
                await OutputProtocol.Transport.FlushAsync(cancellationToken);

                TMessage answer = await InputProtocol.ReadMessageBeginAsync(cancellationToken);
                // An Exception message carries a TApplicationException struct instead of a result
                // struct; it is read fully, including the message end, before being rethrown.
                if (answer.Type == TMessageType.Exception)
                {
                    TApplicationException x = await TApplicationException.ReadAsync(InputProtocol, cancellationToken);
                    await InputProtocol.ReadMessageEndAsync(cancellationToken);
                    throw x;
                }
                // Field 0 is the result's success field; WriteString omits a null value, so a null
                // result from the server arrives as an empty struct and reads back as null.
                string success = await ReadString(InputProtocol, 0, cancellationToken);
                await InputProtocol.ReadMessageEndAsync(cancellationToken);
                if (success != null)
                {
                    return success;
                }
                // A null result from the server's Echo therefore reaches the client as a
                // MissingResult exception, not as null.
                throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "Echo failed: unknown result");
            }
        }

        public class Processor : ITAsyncProcessor
        {
            private readonly Iface iface;

            public Processor(Iface iface)
            {
                this.iface = iface;
            }

            public async Task<bool> ProcessAsync(TProtocol iprot, TProtocol oprot, CancellationToken cancellationToken)
            {
                try
                {
                    TMessage call = await iprot.ReadMessageBeginAsync(cancellationToken);
                    // Any name other than Echo gets an UnknownMethod answer; its argument struct
                    // is skipped first, so the input stream is left at the next message.
                    if (call.Name != "Echo")
                    {
                        await TProtocolUtil.SkipAsync(iprot, TType.Struct, cancellationToken);
                        await iprot.ReadMessageEndAsync(cancellationToken);
                        var unknown = new TApplicationException(TApplicationException.ExceptionType.UnknownMethod, "Invalid method name: '" + call.Name + "'");
                        // The answer reuses the incoming name and SeqID so the client can pair it
                        // with its call.
                        await oprot.WriteMessageBeginAsync(new TMessage(call.Name, TMessageType.Exception, call.SeqID), cancellationToken);
                        await unknown.WriteAsync(oprot, cancellationToken);
                    }
                    else
                    {
                        // A missing or non-string field 1 leaves msg null, and Echo is still
                        // called with it.
                        string msg = await ReadString(iprot, 1, cancellationToken);
                        await iprot.ReadMessageEndAsync(cancellationToken);
                        string result;
                        try
                        {
                            result = iface.Echo(msg);
                        }
                        catch (System.Exception ex)
                        {
                            // A failing Echo is answered with InternalError and the exception's
                            // message; the whole message is written and flushed here, and true is
                            // returned so processing can go on.
                            await oprot.WriteMessageBeginAsync(new TMessage("Echo", TMessageType.Exception, call.SeqID), cancellationToken);
                            await new TApplicationException(TApplicationException.ExceptionType.InternalError, ex.Message).WriteAsync(oprot, cancellationToken);
                            await oprot.WriteMessageEndAsync(cancellationToken);
                            await oprot.Transport.FlushAsync(cancellationToken);
                            return true;
                        }
                        await oprot.WriteMessageBeginAsync(new TMessage("Echo", TMessageType.Reply, call.SeqID), cancellationToken);
                        await WriteString(oprot, "Echo_result", "success", 0, result, cancellationToken);
                    }
                    // Ends and flushes both the unknown-method answer and the normal reply.
                    await oprot.WriteMessageEndAsync(cancellationToken);
                    await oprot.Transport.FlushAsync(cancellationToken);
                }
                catch (IOException)
                {
                    // Only an IOException is turned into false; other exceptions from the
                    // protocols propagate to the caller.
                    return false;
                }
                return true;
            }
        }

        /// <summary>A struct of one string field (left out when null).</summary>
        private static async Task WriteString(TProtocol oprot, string structName, string fieldName, short id, string value, CancellationToken cancellationToken)
        {
            await oprot.WriteStructBeginAsync(new TStruct(structName), cancellationToken);
            // A null value writes an empty struct holding only the stop field, which ReadString
            // reads back as null.
            if (value != null)
            {
                await oprot.WriteFieldBeginAsync(new TField(fieldName, TType.String, id), cancellationToken);
                await oprot.WriteStringAsync(value, cancellationToken);
                await oprot.WriteFieldEndAsync(cancellationToken);
            }
            await oprot.WriteFieldStopAsync(cancellationToken);
            await oprot.WriteStructEndAsync(cancellationToken);
        }

        /// <summary>The string field of that id in a struct; other fields are skipped.</summary>
        private static async Task<string> ReadString(TProtocol iprot, short id, CancellationToken cancellationToken)
        {
            string value = null;
            await iprot.ReadStructBeginAsync(cancellationToken);
            while (true)
            {
                TField field = await iprot.ReadFieldBeginAsync(cancellationToken);
                if (field.Type == TType.Stop)
                {
                    break;
                }
                // A field with the wanted id but another type is skipped like any other field, so
                // the result stays null unless a string arrives; if the id repeats, the last
                // string wins.
                if (field.ID == id && field.Type == TType.String)
                {
                    value = await iprot.ReadStringAsync(cancellationToken);
                }
                else
                {
                    await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                }
                await iprot.ReadFieldEndAsync(cancellationToken);
            }
            await iprot.ReadStructEndAsync(cancellationToken);
            return value;
        }
    }
}
