namespace MELRIMEX
{
using System.Collections.Generic;
using Seldenor;


/// <summary>
/// 根据角色组查询角色下的用户名称等信息
/// </summary>
public class BrkUserRoleInfo: ISeldenorSerializable
{
	/// <summary>
	/// Pairs one role name with the names of the users holding that role; the list may be empty.
	/// </summary>
	public string RoleName;	// 角色名称
	public List<string> UserNames = new List<string>();	// 该角色下用户名称

	public void Write (SeldenorWriter seldenorWriter)
	{
		seldenorWriter.Write(RoleName);
		seldenorWriter.Write(UserNames);
	}

	public void Read(SeldenorReader seldenorReader)
	{
		RoleName = seldenorReader.ReadString();
		// Fills the existing UserNames list in place.
		seldenorReader.Read(UserNames);
	}

	public long WriteLength   {
		get  {
			long length = 0;
			length += SeldenorWriter.LengthOf(RoleName);
			length += SeldenorWriter.LengthOf(UserNames);
			return length;
		}
	}
}

}
