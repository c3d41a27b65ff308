/*
 * Holds the settings for sending alarm notices by SMS through a device with serial-line
 * parameters, and serializes them with Seldenor. Write, Read and WriteLength visit the same twelve
 * fields in the same order. The reader relies on position alone, so a new field must be added at
 * the same spot in all three.
 */
namespace MELRIMEX
{
using Seldenor;


/// <summary>
/// SMS发送通道参数配置
/// </summary>
public class BrkAlmSMSSetting: ISeldenorSerializable
{
	public bool bSend;	// 是否启用
	public string DevSeries;	// 设备系列
	public string DevName;	// 设备名称
	public string SMSCenter;	// 短信中心号码
	/// <summary>
	/// Stored as a raw short. Nothing here checks it against the listed codes, so a value inside or
	/// outside 0 to 6 round-trips unchanged.
	/// </summary>
	public short MessageFormat;	// 短信编码类型（0：文本格式，1：可见字符格式，2：Pdu格式，3：文件格式，4：IOExt格式，5：WMI格式，6：PD100设备格式）
	public short MessageCodeMode;	// 短信编码方式（0：7位，1：8位，2：16位，3：GB2312）
	public int Timeout;	// 短信发送超时
	public int BaudRate;	// 波特率
	/// <summary>
	/// ParityBit, DataBit and StopBit are plain ints, written with Write and read with ReadInt32.
	/// Turning one into a short would require changing Write, Read and WriteLength together.
	/// </summary>
	public int ParityBit;	// 校验位
	public int DataBit;	// 数据位
	public int StopBit;	// 停止位
	public short FailTryCount;	// 失败尝试重发次数

	public void Write (SeldenorWriter seldenorWriter)
	{
		seldenorWriter.Write(bSend);
		seldenorWriter.Write(DevSeries);
		seldenorWriter.Write(DevName);
		seldenorWriter.Write(SMSCenter);
		seldenorWriter.Write(MessageFormat);
		seldenorWriter.Write(MessageCodeMode);
		seldenorWriter.Write(Timeout);
		seldenorWriter.Write(BaudRate);
		seldenorWriter.Write(ParityBit);
		seldenorWriter.Write(DataBit);
		seldenorWriter.Write(StopBit);
		seldenorWriter.Write(FailTryCount);
	}

	public void Read(SeldenorReader seldenorReader)
	{
		bSend = seldenorReader.ReadBoolean();
		DevSeries = seldenorReader.ReadString();
		DevName = seldenorReader.ReadString();
		SMSCenter = seldenorReader.ReadString();
		MessageFormat = seldenorReader.ReadInt16();
		MessageCodeMode = seldenorReader.ReadInt16();
		Timeout = seldenorReader.ReadInt32();
		BaudRate = seldenorReader.ReadInt32();
		ParityBit = seldenorReader.ReadInt32();
		DataBit = seldenorReader.ReadInt32();
		StopBit = seldenorReader.ReadInt32();
		FailTryCount = seldenorReader.ReadInt16();
	}

	public long WriteLength   {
		get  {
			long length = 0;
			length += SeldenorWriter.LengthOf(bSend);
			length += SeldenorWriter.LengthOf(DevSeries);
			length += SeldenorWriter.LengthOf(DevName);
			length += SeldenorWriter.LengthOf(SMSCenter);
			length += SeldenorWriter.LengthOf(MessageFormat);
			length += SeldenorWriter.LengthOf(MessageCodeMode);
			length += SeldenorWriter.LengthOf(Timeout);
			length += SeldenorWriter.LengthOf(BaudRate);
			length += SeldenorWriter.LengthOf(ParityBit);
			length += SeldenorWriter.LengthOf(DataBit);
			length += SeldenorWriter.LengthOf(StopBit);
			length += SeldenorWriter.LengthOf(FailTryCount);
			return length;
		}
	}

}

}
