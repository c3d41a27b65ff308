/*
 * Holds the settings for sending alarm notices by email and converts them to and from a Seldenor
 * byte stream. Write emits the ten fields in a fixed order, Read takes them back in that same
 * order, and WriteLength adds up the size of each field in the same sequence. These three members
 * must be kept in step with one another.
 */
namespace MELRIMEX
{
using Seldenor;


/// <summary>
/// EMAIL发送通道参数配置
/// </summary>
public class BrkAlmEmailSetting: ISeldenorSerializable
{
	public bool bSend;	// 是否启用
	public string User;	// 用户名
	public string Pass;	// 口令
	public string Title;	// 标题
	public string Email;	// 发送邮件账户
	public string POP3;	// POP3服务器地址
	public string SMTP;	// SMTP服务器地址
	public int POP3Port;	// POP3服务器端口
	public int SMTPPort;	// SMTP服务器端口
	/// <summary>
	/// Declared as short, so Write emits a 16-bit value and Read must use ReadInt16. Widening it to
	/// int on one side only would misread this field and everything a caller reads after this
	/// object.
	/// </summary>
	public short FailTryCount;	// 失败尝试重发次数

	public void Write (SeldenorWriter seldenorWriter)
	{
		seldenorWriter.Write(bSend);
		seldenorWriter.Write(User);
		seldenorWriter.Write(Pass);
		seldenorWriter.Write(Title);
		seldenorWriter.Write(Email);
		seldenorWriter.Write(POP3);
		seldenorWriter.Write(SMTP);
		seldenorWriter.Write(POP3Port);
		seldenorWriter.Write(SMTPPort);
		seldenorWriter.Write(FailTryCount);
	}

	/// <summary>
	/// The stream carries no field tags. Each call takes the next value in line, so this order must
	/// mirror Write exactly.
	/// </summary>
	public void Read(SeldenorReader seldenorReader)
	{
		bSend = seldenorReader.ReadBoolean();
		User = seldenorReader.ReadString();
		Pass = seldenorReader.ReadString();
		Title = seldenorReader.ReadString();
		Email = seldenorReader.ReadString();
		POP3 = seldenorReader.ReadString();
		SMTP = seldenorReader.ReadString();
		POP3Port = seldenorReader.ReadInt32();
		SMTPPort = seldenorReader.ReadInt32();
		FailTryCount = seldenorReader.ReadInt16();
	}

	public long WriteLength   {
		get  {
			long length = 0;
			length += SeldenorWriter.LengthOf(bSend);
			length += SeldenorWriter.LengthOf(User);
			length += SeldenorWriter.LengthOf(Pass);
			length += SeldenorWriter.LengthOf(Title);
			length += SeldenorWriter.LengthOf(Email);
			length += SeldenorWriter.LengthOf(POP3);
			length += SeldenorWriter.LengthOf(SMTP);
			length += SeldenorWriter.LengthOf(POP3Port);
			length += SeldenorWriter.LengthOf(SMTPPort);
			length += SeldenorWriter.LengthOf(FailTryCount);
			return length;
		}
	}

}

}
