/*
 * Serializes a tag's basic description through Seldenor. The fields are two strings, four Int32
 * values, an Int16 TagType and a Boolean, kept in one fixed order by Write, Read and WriteLength.
 */
using System;

using Seldenor;

namespace MELRIMEX
{
    // TagBasicInfo
    public class BrkTagBasicInfo : ISeldenorSerializable
    {
        public String TagName;
        public String TagComment;
        /// <summary>
        /// The Int32 block starts here. TagID, StructTagID, AlarmGroupID and TagDataType are read
        /// back with ReadInt32 in this order. Because they share one width, swapping two of them
        /// would not fail; it would exchange their values.
        /// </summary>
        public Int32 TagID;
        public Int32 StructTagID;
        public Int32 AlarmGroupID;
        public Int32 TagDataType;
        /// <summary>
        /// The only Int16 in the record. Read takes it with ReadInt16 to match Write; otherwise
        /// AccessbyOtherApp is read from the wrong position.
        /// </summary>
        public Int16 TagType;
        public Boolean AccessbyOtherApp;
        // 序列化和长度计算
        public void Write( SeldenorWriter seldenorWriter )
        {
            seldenorWriter.Write( TagName ); // 写入类型
            seldenorWriter.Write( TagComment ); // 写入类型
            seldenorWriter.Write( TagID ); // 写入类型
            seldenorWriter.Write( StructTagID ); // 写入类型
            seldenorWriter.Write( AlarmGroupID ); // 写入类型
            seldenorWriter.Write( TagDataType ); // 写入类型
            seldenorWriter.Write( TagType ); // 写入类型
            seldenorWriter.Write( AccessbyOtherApp ); // 写入类型
        }
        public void Read( SeldenorReader seldenorReader )
        {
            TagName = seldenorReader.ReadString();
            TagComment = seldenorReader.ReadString();
            TagID = seldenorReader.ReadInt32();
            StructTagID = seldenorReader.ReadInt32();
            AlarmGroupID = seldenorReader.ReadInt32();
            TagDataType = seldenorReader.ReadInt32();
            TagType = seldenorReader.ReadInt16();
            AccessbyOtherApp = seldenorReader.ReadBoolean();
        }
        /// <summary>
        /// Sums the same eight fields in Write's order. The two string terms vary with TagName and
        /// TagComment, so this value must be read after those fields are set.
        /// </summary>
        public long WriteLength   // 在序列化之前得到
        {
            get
            {
                Int64 _Ret = 0;
                _Ret += SeldenorWriter.LengthOf( TagName ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( TagComment ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( TagID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( StructTagID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( AlarmGroupID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( TagDataType ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( TagType ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( AccessbyOtherApp ); // 写入类型
                return _Ret;
            }
        }
    }
}
