/*
 * Holds a user account's properties and serializes them with Seldenor: identity, logon limits,
 * address binding, timestamps, password, group, sixteen free-form fields and role names. Write,
 * Read and WriteLength use an order of their own that differs from the declaration order, so a new
 * field must be placed at the same position in all three, not simply where it is declared. The
 * nested time objects and the role list are passed to the reader as existing instances, so each is
 * created at declaration.
 */
namespace MELRIMEX
{
using System.Collections.Generic;
using Seldenor;


// 用户属性
public class BrkUserProperty: ISeldenorSerializable
{
	public string UserName;	// 用户名
	public string UserComment;	// 用户说明	
	public int UserID;	// 用户ID	
	/// <summary>
	/// Declared here but serialized later: in the stream it comes after nHasLogonNum, just before
	/// LogonTimeOut.
	/// </summary>
	public BrkFileTime UserTimeOut = new BrkFileTime();	// 用户失效时间
	public bool bForceLogon;	// 是否允许强制登录	
	public int nLimitedLogonNum;	// 限制用户的并发登录数	
	/// <summary>
	/// An int read with ReadInt32. It is stored as given, and nothing here checks that it is 0 or
	/// 1.
	/// </summary>
	public int sBindType;	// 绑定类型（0-绑定到网卡MAC 1-绑定到IP）	2007-07-06
	/// <summary>
	/// The bound address, serialized as a string directly after sBindType.
	/// </summary>
	public string wstrBindAddress;
	/// <summary>
	/// nLimitedLogonNum and nHasLogonNum are both plain ints carried in the object, so a reader
	/// receives the counts as they stood when Write ran.
	/// </summary>
	public int nHasLogonNum;	// 用户当前已登录的并发数	
	public BrkFileTime UserAddTime = new BrkFileTime();	// 用户添加时间
	public BrkFileTime UserModifyTime = new BrkFileTime();	// 用户信息的最近一次修改时间
	public int LogonTimeOut;	// 闲置登出时间（分钟）
	/// <summary>
	/// Serialized as an ordinary string between LogonTimeOut and UserAddTime, with no separate
	/// handling in this class.
	/// </summary>
	public string UserPassword;	// 用户密码
	public string GroupName;	// 用户所属组的组名	2007-01-17
	public string UserInfomation1;	// 自定义字段1
	public string UserInfomation2;	// 自定义字段2
	public string UserInfomation3;	// 自定义字段3
	public string UserInfomation4;	// 自定义字段4
	public string UserInfomation5;	// 自定义字段5
	public string UserInfomation6;	// 自定义字段6
	public string UserInfomation7;	// 自定义字段7
	public string UserInfomation8;	// 自定义字段8
	public string UserInfomation9;	// 自定义字段9
	public string UserInfomation10;	// 自定义字段10
	public string UserInfomation11;	// 自定义字段11
	public string UserInfomation12;	// 自定义字段12
	public string UserInfomation13;	// 自定义字段13
	public string UserInfomation14;	// 自定义字段14
	public string UserInfomation15;	// 自定义字段15
	public string UserInfomation16;	// 自定义字段16
	/// <summary>
	/// Role names are plain strings here, while BrkRoleProperty carries both a name and an int ID
	/// for a role. This list is the last item in the stream.
	/// </summary>
	public List<string> UserRoles = new List<string>();	// 用户所属的角色类别		2007-01-17

	public void Write (SeldenorWriter seldenorWriter)
	{
		seldenorWriter.Write(UserName);
		seldenorWriter.Write(UserComment);
		seldenorWriter.Write(UserID);
		seldenorWriter.Write(bForceLogon);
		seldenorWriter.Write(nLimitedLogonNum);
		seldenorWriter.Write(sBindType);
		seldenorWriter.Write(wstrBindAddress);
		seldenorWriter.Write(nHasLogonNum);
        // UserTimeOut is written here, after nHasLogonNum, not at its declared place after UserID.
        // Read and WriteLength use this same position, so the stream order is set by these three
        // members alone.
        seldenorWriter.Write(UserTimeOut);
		seldenorWriter.Write(LogonTimeOut);
		seldenorWriter.Write(UserPassword);
		seldenorWriter.Write(UserAddTime);
		seldenorWriter.Write(UserModifyTime);
		seldenorWriter.Write(GroupName);
		// The sixteen custom strings go out in numeric order, 1 to 16. Any added custom field must
		// be placed at the same position in Write, Read and WriteLength.
		seldenorWriter.Write(UserInfomation1);
		seldenorWriter.Write(UserInfomation2);
		seldenorWriter.Write(UserInfomation3);
		seldenorWriter.Write(UserInfomation4);
		seldenorWriter.Write(UserInfomation5);
		seldenorWriter.Write(UserInfomation6);
		seldenorWriter.Write(UserInfomation7);
		seldenorWriter.Write(UserInfomation8);
		seldenorWriter.Write(UserInfomation9);
		seldenorWriter.Write(UserInfomation10);
		seldenorWriter.Write(UserInfomation11);
		seldenorWriter.Write(UserInfomation12);
		seldenorWriter.Write(UserInfomation13);
		seldenorWriter.Write(UserInfomation14);
		seldenorWriter.Write(UserInfomation15);
		seldenorWriter.Write(UserInfomation16);
		seldenorWriter.Write(UserRoles);
	}

    public void Read(SeldenorReader seldenorReader)
	{
		UserName = seldenorReader.ReadString();
		UserComment = seldenorReader.ReadString();
		UserID = seldenorReader.ReadInt32();
		bForceLogon = seldenorReader.ReadBoolean();
		nLimitedLogonNum = seldenorReader.ReadInt32();
		sBindType = seldenorReader.ReadInt32();
		wstrBindAddress = seldenorReader.ReadString();
		nHasLogonNum = seldenorReader.ReadInt32();
		// Read passes the existing UserTimeOut instance to the reader at the same slot Write used,
		// rather than assigning a new object.
		seldenorReader.Read(UserTimeOut);
		LogonTimeOut = seldenorReader.ReadInt32();
		UserPassword = seldenorReader.ReadString();
		seldenorReader.Read(UserAddTime);
		seldenorReader.Read(UserModifyTime);
		GroupName = seldenorReader.ReadString();
		UserInfomation1 = seldenorReader.ReadString();
		UserInfomation2 = seldenorReader.ReadString();
		UserInfomation3 = seldenorReader.ReadString();
		UserInfomation4 = seldenorReader.ReadString();
		UserInfomation5 = seldenorReader.ReadString();
		UserInfomation6 = seldenorReader.ReadString();
		UserInfomation7 = seldenorReader.ReadString();
		UserInfomation8 = seldenorReader.ReadString();
		UserInfomation9 = seldenorReader.ReadString();
		UserInfomation10 = seldenorReader.ReadString();
		UserInfomation11 = seldenorReader.ReadString();
		UserInfomation12 = seldenorReader.ReadString();
		UserInfomation13 = seldenorReader.ReadString();
		UserInfomation14 = seldenorReader.ReadString();
		UserInfomation15 = seldenorReader.ReadString();
		UserInfomation16 = seldenorReader.ReadString();
		seldenorReader.Read(UserRoles);
	}

	public long WriteLength   {
		get  {
			long length = 0;
			length += SeldenorWriter.LengthOf(UserName);
			length += SeldenorWriter.LengthOf(UserComment);
			length += SeldenorWriter.LengthOf(UserID);
			length += SeldenorWriter.LengthOf(bForceLogon);
			length += SeldenorWriter.LengthOf(nLimitedLogonNum);
			length += SeldenorWriter.LengthOf(sBindType);
			length += SeldenorWriter.LengthOf(wstrBindAddress);
			length += SeldenorWriter.LengthOf(nHasLogonNum);
			length += SeldenorWriter.LengthOf(UserTimeOut);
			length += SeldenorWriter.LengthOf(LogonTimeOut);
			length += SeldenorWriter.LengthOf(UserPassword);
			length += SeldenorWriter.LengthOf(UserAddTime);
			length += SeldenorWriter.LengthOf(UserModifyTime);
			length += SeldenorWriter.LengthOf(GroupName);
			length += SeldenorWriter.LengthOf(UserInfomation1);
			length += SeldenorWriter.LengthOf(UserInfomation2);
			length += SeldenorWriter.LengthOf(UserInfomation3);
			length += SeldenorWriter.LengthOf(UserInfomation4);
			length += SeldenorWriter.LengthOf(UserInfomation5);
			length += SeldenorWriter.LengthOf(UserInfomation6);
			length += SeldenorWriter.LengthOf(UserInfomation7);
			length += SeldenorWriter.LengthOf(UserInfomation8);
			length += SeldenorWriter.LengthOf(UserInfomation9);
			length += SeldenorWriter.LengthOf(UserInfomation10);
			length += SeldenorWriter.LengthOf(UserInfomation11);
			length += SeldenorWriter.LengthOf(UserInfomation12);
			length += SeldenorWriter.LengthOf(UserInfomation13);
			length += SeldenorWriter.LengthOf(UserInfomation14);
			length += SeldenorWriter.LengthOf(UserInfomation15);
			length += SeldenorWriter.LengthOf(UserInfomation16);
			length += SeldenorWriter.LengthOf(UserRoles);
			return length;
		}
	}
}

}
