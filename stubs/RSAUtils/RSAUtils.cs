// Stand-in for the Thrift client of the encryption program that 004's patrol data connection calls at the dictionary's
// 加密程序IP, port 9090 (binary protocol): its one call, string encrypt(1: string), as Thrift's generator lays it out
// ("encrypt_args" field 1, the answer field 0 of "encrypt_result"), on the calls' encoding of stubs/HostManage.
using Thrift.Protocol;

namespace RSAUtils
{
    public class Client : Platform.Admin.HostManage.ThriftCalls.Client
    {
        public Client(TProtocol protocol) : base(protocol) { }

        /// <summary>The text as the encryption program encrypts it.</summary>
        public string encrypt(string data) { return Call<string>("encrypt", data); }
    }
}
