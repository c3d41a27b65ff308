// Stand-in for what 004's TransException (a struct as Apache Thrift's earlier C# generator wrote it) calls of that
// library: the interface TAbstractBase and TProtocol's synchronous reads and writes, which no served version holds;
// each hands on to the served ApacheThrift package's asynchronous one.
using System.Threading;

namespace Thrift.Protocol
{
    /// <summary>A struct that writes itself to a protocol.</summary>
    public interface TAbstractBase
    {
        void Write(TProtocol tProtocol);
    }

    public static class TProtocolSync
    {
        public static Entities.TStruct ReadStructBegin(this TProtocol p) { return p.ReadStructBeginAsync(CancellationToken.None).GetAwaiter().GetResult(); }
        public static void ReadStructEnd(this TProtocol p) { p.ReadStructEndAsync(CancellationToken.None).GetAwaiter().GetResult(); }
        public static Entities.TField ReadFieldBegin(this TProtocol p) { return p.ReadFieldBeginAsync(CancellationToken.None).GetAwaiter().GetResult(); }
        public static void ReadFieldEnd(this TProtocol p) { p.ReadFieldEndAsync(CancellationToken.None).GetAwaiter().GetResult(); }
        public static string ReadString(this TProtocol p) { return p.ReadStringAsync(CancellationToken.None).GetAwaiter().GetResult(); }
        public static void WriteStructBegin(this TProtocol p, Entities.TStruct s) { p.WriteStructBeginAsync(s, CancellationToken.None).GetAwaiter().GetResult(); }
        public static void WriteStructEnd(this TProtocol p) { p.WriteStructEndAsync(CancellationToken.None).GetAwaiter().GetResult(); }
        public static void WriteFieldBegin(this TProtocol p, Entities.TField f) { p.WriteFieldBeginAsync(f, CancellationToken.None).GetAwaiter().GetResult(); }
        public static void WriteFieldEnd(this TProtocol p) { p.WriteFieldEndAsync(CancellationToken.None).GetAwaiter().GetResult(); }
        public static void WriteFieldStop(this TProtocol p) { p.WriteFieldStopAsync(CancellationToken.None).GetAwaiter().GetResult(); }
        public static void WriteString(this TProtocol p, string s) { p.WriteStringAsync(s, CancellationToken.None).GetAwaiter().GetResult(); }
    }
}
