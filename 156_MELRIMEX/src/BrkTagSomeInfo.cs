/*
 * Carries a tag's ID, name, field count and type codes, and serializes the six fields in
 * declaration order via Write, Read and WriteLength.
 */
namespace MELRIMEX
{
using Seldenor;


public class BrkTagSomeInfo: ISeldenorSerializable
{
	public int tagId;	//标签ID
	public string tagName;	//标签名
	public short tagFieldCount;	//字段数
	public short tagType;	//标签类
	public short tagSubType;	//子类型
	/// <summary>
	/// The field count and the two type codes before this are shorts read with ReadInt16.
	/// tagDataType, like tagId, is an int read with ReadInt32, and the reader depends on each width
	/// matching Write.
	/// </summary>
	public int tagDataType;	//数据类型

	public void Write (SeldenorWriter seldenorWriter)
	{
		seldenorWriter.Write(tagId);
		seldenorWriter.Write(tagName);
		seldenorWriter.Write(tagFieldCount);
		seldenorWriter.Write(tagType);
		seldenorWriter.Write(tagSubType);
		seldenorWriter.Write(tagDataType);
	}

	public void Read(SeldenorReader seldenorReader)
	{
		tagId = seldenorReader.ReadInt32();
		tagName = seldenorReader.ReadString();
		tagFieldCount = seldenorReader.ReadInt16();
		tagType = seldenorReader.ReadInt16();
		tagSubType = seldenorReader.ReadInt16();
		tagDataType = seldenorReader.ReadInt32();
	}

	public long WriteLength   {
		get  {
			long length = 0;
			length += SeldenorWriter.LengthOf(tagId);
			length += SeldenorWriter.LengthOf(tagName);
			length += SeldenorWriter.LengthOf(tagFieldCount);
			length += SeldenorWriter.LengthOf(tagType);
			length += SeldenorWriter.LengthOf(tagSubType);
			length += SeldenorWriter.LengthOf(tagDataType);
			return length;
		}
	}
}

}
