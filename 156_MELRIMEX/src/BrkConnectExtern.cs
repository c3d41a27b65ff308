/*
 * Defines the logon kind constants and the extra data returned with a logon. Each EXTERN_TYPE
 * class is abstract and holds a single int constant, so it is used as, for example,
 * EXTERN_TYPE_CLIENTPROXY.value and is never instantiated. BrkConnectExtern serializes one int
 * flag, four longs and four strings in declaration order through Write, Read and WriteLength.
 */
namespace MELRIMEX
{
using Seldenor;


public abstract class EXTERN_TYPE_EMPTY
{
	public const int value = 0;	// 空的，可做临时使用
}
public abstract class EXTERN_TYPE_KSCLIENT
{
	public const int value = 1;	// 从Kingscada客户端登录
}
public abstract class EXTERN_TYPE_CLIENTPROXY
{
	public const int value = 2;	// 从网页客户端登录
}
/// <summary>
/// The defined values run 0, 1, 2, 4. No constant here has the value 3, so a flag of 3 matches none
/// of them.
/// </summary>
public abstract class EXTERN_TYPE_DISCONNECT
{
	public const int value = 4;	// 网络断开
}

/// <summary>
/// 登录返回信息的扩展属性
/// </summary>
public class BrkConnectExtern: ISeldenorSerializable
{
	public int ExternFlag;	// 具体登录的用户类型，EXTERN_TYPE中的一个值
	/// <summary>
	/// The four numeric extras are long and are read with ReadInt64, while ExternFlag is an int
	/// read with ReadInt32. Mixing up these widths would shift every later field.
	/// </summary>
	public long Extern1;	// 备用扩展属性=-1 为登录失败
	public long Extern2;	// 备用扩展属性
	public long Extern3;	// 备用扩展属性
	public long Extern4;	// 备用扩展属性
	public string Extern5;	// 备用扩展属性
	public string Extern6;	// 备用扩展属性
	public string Extern7;	// 备用扩展属性
	public string Extern8;	// 备用扩展属性

	public void Write (SeldenorWriter seldenorWriter)
	{
		seldenorWriter.Write(ExternFlag);
		seldenorWriter.Write(Extern1);
        seldenorWriter.Write(Extern2);
        seldenorWriter.Write(Extern3);
        seldenorWriter.Write(Extern4);
        seldenorWriter.Write(Extern5);
        seldenorWriter.Write(Extern6);
        seldenorWriter.Write(Extern7);
        seldenorWriter.Write(Extern8);
	}

	public void Read(SeldenorReader seldenorReader)
	{
		ExternFlag = seldenorReader.ReadInt32();
        Extern1 = seldenorReader.ReadInt64();
        Extern2 = seldenorReader.ReadInt64();
        Extern3 = seldenorReader.ReadInt64();
        Extern4 = seldenorReader.ReadInt64();
        Extern5 = seldenorReader.ReadString();
        Extern6 = seldenorReader.ReadString();
        Extern7 = seldenorReader.ReadString();
        Extern8 = seldenorReader.ReadString();
	}

	public long WriteLength   {
		get  {
			long length = 0;
			length += SeldenorWriter.LengthOf(ExternFlag);
			length += SeldenorWriter.LengthOf(Extern1);
			length += SeldenorWriter.LengthOf(Extern2);
			length += SeldenorWriter.LengthOf(Extern3);
			length += SeldenorWriter.LengthOf(Extern4);
			length += SeldenorWriter.LengthOf(Extern5);
			length += SeldenorWriter.LengthOf(Extern6);
			length += SeldenorWriter.LengthOf(Extern7);
			length += SeldenorWriter.LengthOf(Extern8);
			return length;
		}
	}
}

}
