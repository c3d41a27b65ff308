/*
 * A template record and its member records for transfer through Seldenor. BrkStructTemplateMember
 * is a flat record holding a string name and three Int32 values. BrkStructTemplateProperty holds a
 * name, a comment, an Int16 MemberCount and a list of members, and Seldenor writes, reads and
 * sizes that list as one nested value. Both classes keep Write, Read and WriteLength in the same
 * field order.
 */
using System;
using System.Collections.Generic;

using Seldenor;

namespace MELRIMEX
{
    public class BrkStructTemplateMember : ISeldenorSerializable 
    {
        public String MemberName;
        /// <summary>
        /// Three Int32 fields follow the name. They all share one width, so swapping two of them in
        /// Read would not fail; it would silently exchange their values.
        /// </summary>
        public Int32 MemberID;
        public Int32 MemberType;
        public Int32 MemberDatatype;
        // 序列化和长度计算
        public void Write( SeldenorWriter seldenorWriter )
        {
            seldenorWriter.Write( MemberName ); // 写入类型
            seldenorWriter.Write( MemberID ); // 写入类型
            seldenorWriter.Write( MemberType ); // 写入类型
            seldenorWriter.Write( MemberDatatype ); // 写入类型
        }
        public void Read( SeldenorReader seldenorReader )
        {
            MemberName = seldenorReader.ReadString();
            MemberID = seldenorReader.ReadInt32();
            MemberType = seldenorReader.ReadInt32();
            MemberDatatype = seldenorReader.ReadInt32();
        }
        public long WriteLength   // 在序列化之前得到
        {
            get
            {
                Int64 _Ret = 0;
                _Ret += SeldenorWriter.LengthOf( MemberName ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( MemberID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( MemberType ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( MemberDatatype ); // 写入类型
                return _Ret;
            }
        }
    }

    public class BrkStructTemplateProperty : ISeldenorSerializable 
    {
        public String TemplateName;
        public String TemplateComment;
        /// <summary>
        /// Written as a separate value before the list. Nothing here derives it from
        /// MemberArray.Count, so whoever fills MemberArray must also set this count.
        /// </summary>
        public Int16 MemberCount;
        /// <summary>
        /// Created here so that Read can fill this list in place through seldenorReader.Read. Read
        /// never replaces the list object itself.
        /// </summary>
        public List<BrkStructTemplateMember> MemberArray = new List<BrkStructTemplateMember>();
        // 序列化和长度计算
        public void Write( SeldenorWriter seldenorWriter )
        {
            seldenorWriter.Write( TemplateName ); // 写入类型
            seldenorWriter.Write( TemplateComment ); // 写入类型
            seldenorWriter.Write( MemberCount ); // 写入类型
            seldenorWriter.Write( MemberArray ); // 写入类型
        }
        public void Read( SeldenorReader seldenorReader )
        {
            TemplateName = seldenorReader.ReadString();
            TemplateComment = seldenorReader.ReadString();
            MemberCount = seldenorReader.ReadInt16();
            // The list is read after MemberCount, into the existing MemberArray. The count read
            // just before is stored but not checked against the list.
            seldenorReader.Read( MemberArray );
        }
        public long WriteLength   // 在序列化之前得到
        {
            get
            {
                Int64 _Ret = 0;
                _Ret += SeldenorWriter.LengthOf( TemplateName ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( TemplateComment ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( MemberCount ); // 写入类型
                // The list term covers the whole nested list as Seldenor writes it, so it grows
                // with the number of members and the length of their names.
                _Ret += SeldenorWriter.LengthOf( MemberArray ); // 写入类型
                return _Ret;
            }
        }
    }
}
