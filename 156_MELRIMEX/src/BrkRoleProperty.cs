/*
 * Describes one role and serializes it in declaration order through Write, Read and WriteLength. A
 * role has a name, comment, ID, expiry time, the security zones it may access, two levels and its
 * member user IDs. The nested time object and both lists are passed to the reader as existing
 * instances, so each is created at declaration.
 */
namespace MELRIMEX
{
using System.Collections.Generic;
using Seldenor;


/// <summary>
/// 角色属性
/// </summary>
public class BrkRoleProperty: ISeldenorSerializable
{
	public string RoleName;	// 角色名
	public string RoleComment;	// 角色说明
	public int RoleID;	// 角色ID
	public BrkFileTime RoleTimeOut = new BrkFileTime();	// 角色失效时间
	/// <summary>
	/// The two lists differ in element type. Zone IDs are short, matching
	/// BrkSecurityZoneProperty.SecurityZoneID, while RoleUserIDs holds long values.
	/// </summary>
	public List<short> SecurityZoneIDs = new List<short>();	//角色具有授权访问的权限分区ID列表
	public short PriorityLevel;	// 优先级别	2007-01-17（0只读；1-99,数值越高优先级越高；100：不限）优先级越高，当多个用户对组态进行编辑时优先级高的用户的编辑生效（priority对qj_AlarmGroup(脱域组)没影响）
	public short OperateLevel;	// 操作权限级别	2007-01-17（0-99，数值越高操作权限级别越高，100：不限）操作权限越高，能操作的标签和系统命令越多
	public List<long> RoleUserIDs = new List<long>();	// 角色下用户ID列表

	public void Write (SeldenorWriter seldenorWriter)
	{
		seldenorWriter.Write(RoleName);
		seldenorWriter.Write(RoleComment);
		seldenorWriter.Write(RoleID);
		seldenorWriter.Write(RoleTimeOut);
		seldenorWriter.Write(SecurityZoneIDs);
		seldenorWriter.Write(PriorityLevel);
		seldenorWriter.Write(OperateLevel);
		seldenorWriter.Write(RoleUserIDs);
	}

	public void Read(SeldenorReader seldenorReader)
	{
		RoleName = seldenorReader.ReadString();
		RoleComment = seldenorReader.ReadString();
		RoleID = seldenorReader.ReadInt32();
		seldenorReader.Read(RoleTimeOut);
		seldenorReader.Read(SecurityZoneIDs);
		// Both levels are shorts read with ReadInt16, and in the stream they sit between the two
		// lists.
		PriorityLevel = seldenorReader.ReadInt16();
		OperateLevel = seldenorReader.ReadInt16();
		seldenorReader.Read(RoleUserIDs);
	}

	public long WriteLength   {
		get  {
			long length = 0;
			length += SeldenorWriter.LengthOf(RoleName);
			length += SeldenorWriter.LengthOf(RoleComment);
			length += SeldenorWriter.LengthOf(RoleID);
			length += SeldenorWriter.LengthOf(RoleTimeOut);
			length += SeldenorWriter.LengthOf(SecurityZoneIDs);
			length += SeldenorWriter.LengthOf(PriorityLevel);
			length += SeldenorWriter.LengthOf(OperateLevel);
			length += SeldenorWriter.LengthOf(RoleUserIDs);
			return length;
		}
	}
}

}
