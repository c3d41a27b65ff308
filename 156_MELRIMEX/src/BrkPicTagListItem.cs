/*
 * Serializes one list item through Seldenor: a station name, a tag name and an Int32 tag ID, in
 * that order. Read takes them back in the same order, and WriteLength sums the lengths of the same
 * three fields.
 */
using System;

using Seldenor;

namespace MELRIMEX
{
    public class BrkPicTagListItem : ISeldenorSerializable 
    {
        public String StationName;
        public String TagName;
        public Int32 TagID;
        // 序列化和长度计算
        public void Write( SeldenorWriter seldenorWriter )
        {
            seldenorWriter.Write( StationName ); // 写入类型
            seldenorWriter.Write( TagName ); // 写入类型
            seldenorWriter.Write( TagID ); // 写入类型
        }
        public void Read( SeldenorReader seldenorReader )
        {
            StationName = seldenorReader.ReadString();
            TagName = seldenorReader.ReadString();
            // The only non-string field, read last with ReadInt32 to match Write's final Int32.
            TagID = seldenorReader.ReadInt32();
        }
        public long WriteLength   // 在序列化之前得到
        {
            get
            {
                Int64 _Ret = 0;
                _Ret += SeldenorWriter.LengthOf( StationName ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( TagName ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( TagID ); // 写入类型
                return _Ret;
            }
        }
    }
}
