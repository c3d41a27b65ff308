/*
 * Holds the settings of another alarm sending channel (server address and port, sending user,
 * retry count) and serializes them by position. Write, Read and WriteLength all walk the same five
 * fields in the same order.
 */
namespace MELRIMEX
{
using Seldenor;


/// <summary>
/// RTX发送通道参数配置
/// </summary>
public class BrkAlmRTXSetting: ISeldenorSerializable
{
	public bool bSend;	// 是否启用
	/// <summary>
	/// Here the retry count comes second rather than last as in the email settings, so each class
	/// has its own field order and one cannot be copied to another.
	/// </summary>
	public short FailTryCount;	// 失败尝试重发次数
	public int ServerPort;	// RTX服务器端口
	public string ServerIP;	// RTX服务器IP
	public string SendingUser;	// RTX发送方用户

	public void Write (SeldenorWriter seldenorWriter)
	{
		seldenorWriter.Write(bSend);
		seldenorWriter.Write(FailTryCount);
		seldenorWriter.Write(ServerPort);
		seldenorWriter.Write(ServerIP);
		seldenorWriter.Write(SendingUser);
	}

	public void Read(SeldenorReader seldenorReader)
	{
		bSend = seldenorReader.ReadBoolean();
		FailTryCount = seldenorReader.ReadInt16();
		ServerPort = seldenorReader.ReadInt32();
		ServerIP = seldenorReader.ReadString();
		SendingUser = seldenorReader.ReadString();
	}

	public long WriteLength   {
		get  {
			long length = 0;
			length += SeldenorWriter.LengthOf(bSend);
			length += SeldenorWriter.LengthOf(FailTryCount);
			length += SeldenorWriter.LengthOf(ServerPort);
			length += SeldenorWriter.LengthOf(ServerIP);
			length += SeldenorWriter.LengthOf(SendingUser);
			return length;
		}
	}
}

}
