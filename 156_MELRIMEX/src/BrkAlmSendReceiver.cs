/*
 * Carries one alarm message recipient: an ID, a name, the Email, PhoneNo and RTX address fields,
 * and a flag. It serializes these six fields by position with Write, Read and WriteLength in the
 * same order.
 */
namespace MELRIMEX
{
using Seldenor;


/// <summary>
/// 消息接收方
/// </summary>
public class BrkAlmSendReceiver: ISeldenorSerializable
{
	public bool bSendAlarmEvent;	//报警数据库保存报警事件
	/// <summary>
	/// An int, the same type as the entries in BrkAlmSendFilter.ReceiverIDs.
	/// </summary>
	public int ID;	// 消息接收方ID
	public string ReceiverName;	// 接收方名称
	public string Email;	// 邮箱地址
	public string PhoneNo;	// 短信地址
	public string RTX;	// RTX发送方地址

	public void Write (SeldenorWriter seldenorWriter)
	{
		seldenorWriter.Write(bSendAlarmEvent);
		seldenorWriter.Write(ID);
		seldenorWriter.Write(ReceiverName);
		seldenorWriter.Write(Email);
		seldenorWriter.Write(PhoneNo);
		seldenorWriter.Write(RTX);
	}

	public void Read(SeldenorReader seldenorReader)
	{
		bSendAlarmEvent = seldenorReader.ReadBoolean();
		ID = seldenorReader.ReadInt32();
		ReceiverName = seldenorReader.ReadString();
		Email = seldenorReader.ReadString();
		PhoneNo = seldenorReader.ReadString();
		RTX = seldenorReader.ReadString();
	}

	public long WriteLength   {
		get  {
			long length = 0;
			length += SeldenorWriter.LengthOf(bSendAlarmEvent);
			length += SeldenorWriter.LengthOf(ID);
			length += SeldenorWriter.LengthOf(ReceiverName);
			length += SeldenorWriter.LengthOf(Email);
			length += SeldenorWriter.LengthOf(PhoneNo);
			length += SeldenorWriter.LengthOf(RTX);
			return length;
		}
	}

}

}
