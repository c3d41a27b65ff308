/*
 * Pairs a security zone's short ID with its name and serializes the two fields, ID first. The ID
 * type matches the entries of BrkRoleProperty.SecurityZoneIDs.
 */
namespace MELRIMEX
{
using Seldenor;


/// <summary>
/// 权限分区属性
/// </summary>
public class BrkSecurityZoneProperty: ISeldenorSerializable
{
	public short SecurityZoneID;	// 权限分区ID
	public string SecurityZoneName;	// 权限分区名字

	public void Write (SeldenorWriter seldenorWriter)
	{
		seldenorWriter.Write(SecurityZoneID);
		seldenorWriter.Write(SecurityZoneName);
	}

	public void Read(SeldenorReader seldenorReader)
	{
		SecurityZoneID = seldenorReader.ReadInt16();
		SecurityZoneName = seldenorReader.ReadString();
	}

	public long WriteLength   {
		get  {
			long length = 0;
			length += SeldenorWriter.LengthOf(SecurityZoneID);
			length += SeldenorWriter.LengthOf(SecurityZoneName);
			return length;
		}
	}
}

}
