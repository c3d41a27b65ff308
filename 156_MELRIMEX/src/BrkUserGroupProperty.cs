/*
 * Holds a group's current and previous names and serializes them as two strings, GroupName first.
 * Swapping the order on one side only would exchange the two values on the other.
 */
namespace MELRIMEX
{
using Seldenor;


/// <summary>
///  用户组属性
/// </summary>
public class BrkUserGroupProperty: ISeldenorSerializable
{
	public string GroupName;	// 组名
	public string OldGroupName;	// 最近一次的组名

	public void Write (SeldenorWriter seldenorWriter)
	{
		seldenorWriter.Write(GroupName);
		seldenorWriter.Write(OldGroupName);
	}

	public void Read(SeldenorReader seldenorReader)
	{
		GroupName = seldenorReader.ReadString();
		OldGroupName = seldenorReader.ReadString();
	}

	public long WriteLength   {
		get  {
			long length = 0;
			length += SeldenorWriter.LengthOf(GroupName);
			length += SeldenorWriter.LengthOf(OldGroupName);
			return length;
		}
	}
}

}
