/*
 * Pairs a group name with the list of user names in it and serializes the name first, then the
 * list. Read passes the list created at declaration to the reader instead of assigning a new one.
 */
namespace MELRIMEX
{
using System.Collections.Generic;
using Seldenor;


/// <summary>
///  获得组和组名下的所有系统用户名
/// </summary>
public class BrkUserGroupInfo: ISeldenorSerializable
{
	public string GroupName;	// 组名
	public List<string> UserNames = new List<string>();	// 该组下的系统用户列表

	public void Write (SeldenorWriter seldenorWriter)
	{
		seldenorWriter.Write(GroupName);
		seldenorWriter.Write(UserNames);
	}

	public void Read(SeldenorReader seldenorReader)
	{
		GroupName = seldenorReader.ReadString();
		seldenorReader.Read(UserNames);
	}

	public long WriteLength   {
		get  {
			long length = 0;
			length += SeldenorWriter.LengthOf(GroupName);
			length += SeldenorWriter.LengthOf(UserNames);
			return length;
		}
	}
}

}
