using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;

/// <summary>
/// TransException as the served Thrift package's TBase has it: its asynchronous read and write hand on to
/// the synchronous ones its file holds (stubs/Thrift's TProtocolSync), and so does its TProtocolUtil.Skip.
/// </summary>
public partial class TransException
{
    public Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
    {
        Read(iprot);
        return Task.CompletedTask;
    }

    public Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
    {
        Write(oprot);
        return Task.CompletedTask;
    }

    private static class TProtocolUtil
    {
        public static void Skip(TProtocol prot, TType type)
        {
            Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(prot, type, CancellationToken.None).GetAwaiter().GetResult();
        }
    }
}
