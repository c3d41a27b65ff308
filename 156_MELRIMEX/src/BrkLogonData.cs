/*
 * Records one user logon (the user's properties, the logon time and details of the client machine)
 * and serializes it. The two nested objects go first and are handed to the writer and reader as
 * whole objects, so their bytes sit ahead of the scalar fields. Write, Read and WriteLength keep
 * one shared order.
 */
namespace MELRIMEX
{
using Seldenor;


// 用户登录信息
public class BrkLogonData: ISeldenorSerializable
{
	/// <summary>
	/// Read passes the existing UserProp and LogonTime instances to the reader rather than
	/// assigning new ones, so both are created at declaration.
	/// </summary>
	public BrkUserProperty UserProp = new BrkUserProperty();	// 用户信息
	public BrkTimeStamp LogonTime = new BrkTimeStamp();	// 用户登录时间
	public int nWindowsVersion;	// 用户登录机器的操作系统的版本	2007-2-27
	public int nIEVersion;	// 用户登录机器的操作系统的ie版本	2007-2-27
	public long ThreadID;	// 用户登录的线程ID	2007-2-27
	/// <summary>
	/// Declared long, not int like nWindowsVersion and nIEVersion, so it must stay paired with
	/// ReadInt64 in Read.
	/// </summary>
	public long nClientType;	// 用户登录的客户端类型	2007-2-27
	public string wstrClientIP;	// 用户登录的客户端IP	2007-2-27
	public string wstrHostName;	// 用户登录的客户端机器名	2007-2-27
	public string ClientStationName;	// 用户登录客户端的工位名称	2007-2-27

	public void Write (SeldenorWriter seldenorWriter)
	{
		seldenorWriter.Write(UserProp);
		seldenorWriter.Write(LogonTime);
		seldenorWriter.Write(nWindowsVersion);
		seldenorWriter.Write(nIEVersion);
		seldenorWriter.Write(ThreadID);
		seldenorWriter.Write(nClientType);
		seldenorWriter.Write(wstrClientIP);
		seldenorWriter.Write(wstrHostName);
		seldenorWriter.Write(ClientStationName);
	}

	public void Read(SeldenorReader seldenorReader)
	{
		seldenorReader.Read(UserProp);
		seldenorReader.Read(LogonTime);
		nWindowsVersion = seldenorReader.ReadInt32();
		nIEVersion = seldenorReader.ReadInt32();
		ThreadID = seldenorReader.ReadInt64();
		nClientType = seldenorReader.ReadInt64();
		wstrClientIP = seldenorReader.ReadString();
		wstrHostName = seldenorReader.ReadString();
		ClientStationName = seldenorReader.ReadString();
	}

	public long WriteLength   {
		get  {
			long length = 0;
			length += SeldenorWriter.LengthOf(UserProp);
			length += SeldenorWriter.LengthOf(LogonTime);
			length += SeldenorWriter.LengthOf(nWindowsVersion);
			length += SeldenorWriter.LengthOf(nIEVersion);
			length += SeldenorWriter.LengthOf(ThreadID);
			length += SeldenorWriter.LengthOf(nClientType);
			length += SeldenorWriter.LengthOf(wstrClientIP);
			length += SeldenorWriter.LengthOf(wstrHostName);
			length += SeldenorWriter.LengthOf(ClientStationName);
			return length;
		}
	}
}

}
