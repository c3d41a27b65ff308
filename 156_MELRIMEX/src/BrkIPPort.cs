/*
 * Holds one station's name, four IP address strings (MasterIP, MasterBakIP, SlaverIP, SlaverBakIP)
 * and one port each for master and slave. It serializes the seven fields in declaration order via
 * Write, Read and WriteLength.
 */
namespace MELRIMEX
{
using Seldenor;


public class BrkIPPort: ISeldenorSerializable
{
	public string StationName;	//工位名称
	public string MasterIP;	//主机IP
	public string MasterBakIP;	//副机IP
	public string SlaverIP;	//从机IP
	public string SlaverBakIP;	//副机IP
	public int nMasterPort;	//主机端口
	/// <summary>
	/// There are only two ports for four addresses, so the class stores no port of its own for
	/// MasterBakIP or SlaverBakIP.
	/// </summary>
	public int nSlaverPort;	//从机端口

	public void Write (SeldenorWriter seldenorWriter)
	{
		seldenorWriter.Write(StationName);
		seldenorWriter.Write(MasterIP);
		seldenorWriter.Write(MasterBakIP);
		seldenorWriter.Write(SlaverIP);
		seldenorWriter.Write(SlaverBakIP);
		seldenorWriter.Write(nMasterPort);
		seldenorWriter.Write(nSlaverPort);
	}

	public void Read(SeldenorReader seldenorReader)
	{
		StationName = seldenorReader.ReadString();
		MasterIP = seldenorReader.ReadString();
		MasterBakIP = seldenorReader.ReadString();
		SlaverIP = seldenorReader.ReadString();
		SlaverBakIP = seldenorReader.ReadString();
		nMasterPort = seldenorReader.ReadInt32();
		nSlaverPort = seldenorReader.ReadInt32();
	}

	public long WriteLength   {
		get  {
			long length = 0;
			length += SeldenorWriter.LengthOf(StationName);
			length += SeldenorWriter.LengthOf(MasterIP);
			length += SeldenorWriter.LengthOf(MasterBakIP);
			length += SeldenorWriter.LengthOf(SlaverIP);
			length += SeldenorWriter.LengthOf(SlaverBakIP);
			length += SeldenorWriter.LengthOf(nMasterPort);
			length += SeldenorWriter.LengthOf(nSlaverPort);
			return length;
		}
	}
}

}
