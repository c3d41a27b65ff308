/*
 * Five Seldenor records for tag value data, all built from the same parts. Those parts are an
 * Int32 tag ID, in some records an Int16 field ID, a BrkValue, and in some records a BrkFileTime
 * timestamp with an Int32 quality stamp. The last three records also carry three operator fields.
 * Each class writes, reads and sizes its fields in one fixed order, and Seldenor handles the
 * BrkValue and BrkFileTime members as nested records. No class writes a marker naming itself, so
 * the reader must know the layout from context. A new BrkValue starts with no kind set, so
 * FieldValue must be given a value before a record holding it is written or sized.
 */
using System;
using Seldenor;

namespace MELRIMEX
{
    public class BrkTagData : ISeldenorSerializable
    {
        /// <summary>
        /// Created here because Read does not assign this field. Read passes the existing instance
        /// to seldenorReader.Read to be filled, so the field must hold an object before Read runs.
        /// </summary>
        public BrkValue FieldValue = new BrkValue();
        public BrkFileTime TimeStamp = new BrkFileTime();
        public Int32 QualityStamp;
        // 序列化和长度计算
        public void Write( SeldenorWriter seldenorWriter )
        {
            seldenorWriter.Write( FieldValue ); // 写入类型
            seldenorWriter.Write( TimeStamp ); // 写入类型
            seldenorWriter.Write( QualityStamp ); // 写入类型
        }
        /// <summary>
        /// The two nested records are filled into the existing FieldValue and TimeStamp objects,
        /// and then the quality stamp is read as an Int32.
        /// </summary>
        public void Read( SeldenorReader seldenorReader )
        {
            seldenorReader.Read( FieldValue );
            seldenorReader.Read( TimeStamp );
            QualityStamp = seldenorReader.ReadInt32();
        }
        /// <summary>
        /// The FieldValue term depends on which kind the BrkValue holds. BrkValue's own WriteLength
        /// throws a SeldenorException while no kind is set.
        /// </summary>
        public long WriteLength   // 在序列化之前得到
        {
            get
            {
                Int64 _Ret = 0;
                _Ret += SeldenorWriter.LengthOf( FieldValue ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( TimeStamp ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( QualityStamp ); // 写入类型
                return _Ret;
            }
        }
    }

    // TagSetDataPacket
    public class BrkTagSetDataPacket : ISeldenorSerializable
    {
        /// <summary>
        /// This is the widest record in this file. It carries both the Int16 field ID and the
        /// timestamp with quality stamp, and the three operator fields follow them.
        /// </summary>
        public Int32 TagID;
        public Int16 FieldID;
        public BrkValue FieldValue = new BrkValue();
        public BrkFileTime TimeStamp = new BrkFileTime();
        public Int32 QualityStamp;
        /// <summary>
        /// NetUserFlag, OperatorID and OperateType come after the value data, in this order. This
        /// holds here and in BrkTagSetValuePacket and BrkTagSetFieldPacket.
        /// </summary>
        public Boolean NetUserFlag;
        public Int32 OperatorID;
        public Int16 OperateType;
        // 序列化和长度计算
        public void Write( SeldenorWriter seldenorWriter )
        {
            seldenorWriter.Write( TagID ); // 写入类型
            seldenorWriter.Write( FieldID ); // 写入类型
            seldenorWriter.Write( FieldValue ); // 写入类型
            seldenorWriter.Write( TimeStamp ); // 写入类型
            seldenorWriter.Write( QualityStamp ); // 写入类型
            seldenorWriter.Write( NetUserFlag ); // 写入类型
            seldenorWriter.Write( OperatorID ); // 写入类型
            seldenorWriter.Write( OperateType ); // 写入类型
        }
        /// <summary>
        /// Mirrors Write: two scalar IDs, then the two nested records filled in place, then four
        /// scalars. A change on one side must be made on the other side and in WriteLength as well.
        /// </summary>
        public void Read( SeldenorReader seldenorReader )
        {
            TagID = seldenorReader.ReadInt32();
            FieldID = seldenorReader.ReadInt16();
            seldenorReader.Read( FieldValue );
            seldenorReader.Read( TimeStamp );
            QualityStamp = seldenorReader.ReadInt32();
            NetUserFlag = seldenorReader.ReadBoolean();
            OperatorID = seldenorReader.ReadInt32();
            OperateType = seldenorReader.ReadInt16();
        }
        public long WriteLength   // 在序列化之前得到
        {
            get
            {
                Int64 _Ret = 0;
                _Ret += SeldenorWriter.LengthOf( TagID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( FieldID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( FieldValue ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( TimeStamp ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( QualityStamp ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( NetUserFlag ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( OperatorID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( OperateType ); // 写入类型
                return _Ret;
            }
        }
    }
    // TagSetValuePacket
    public class BrkTagSetValuePacket : ISeldenorSerializable
    {
        /// <summary>
        /// Same as BrkTagSetDataPacket but without FieldID, so the BrkValue follows directly after
        /// the Int32 TagID.
        /// </summary>
        public Int32 TagID;
        public BrkValue FieldValue = new BrkValue();
        public BrkFileTime TimeStamp = new BrkFileTime();
        public Int32 QualityStamp;
        public Boolean NetUserFlag;
        public Int32 OperatorID;
        public Int16 OperateType;
        // 序列化和长度计算
        public void Write( SeldenorWriter seldenorWriter )
        {
            seldenorWriter.Write( TagID ); // 写入类型
            seldenorWriter.Write( FieldValue ); // 写入类型
            seldenorWriter.Write( TimeStamp ); // 写入类型
            seldenorWriter.Write( QualityStamp ); // 写入类型
            seldenorWriter.Write( NetUserFlag ); // 写入类型
            seldenorWriter.Write( OperatorID ); // 写入类型
            seldenorWriter.Write( OperateType ); // 写入类型
        }
        /// <summary>
        /// The BrkValue is read right after TagID. Reading an Int16 field ID here, as
        /// BrkTagSetDataPacket does, would shift every later field.
        /// </summary>
        public void Read( SeldenorReader seldenorReader )
        {
            TagID = seldenorReader.ReadInt32();
            seldenorReader.Read( FieldValue );
            seldenorReader.Read( TimeStamp );
            QualityStamp = seldenorReader.ReadInt32();
            NetUserFlag = seldenorReader.ReadBoolean();
            OperatorID = seldenorReader.ReadInt32();
            OperateType = seldenorReader.ReadInt16();
        }
        public long WriteLength   // 在序列化之前得到
        {
            get
            {
                Int64 _Ret = 0;
                _Ret += SeldenorWriter.LengthOf( TagID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( FieldValue ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( TimeStamp ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( QualityStamp ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( NetUserFlag ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( OperatorID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( OperateType ); // 写入类型
                return _Ret;
            }
        }
    }
    // TagSetFieldPacket
    public class BrkTagSetFieldPacket : ISeldenorSerializable
    {
        /// <summary>
        /// Has no timestamp or quality stamp, so NetUserFlag follows directly after FieldValue on
        /// the wire.
        /// </summary>
        public Int32 TagID;
        public Int16 FieldID;
        public BrkValue FieldValue = new BrkValue();
        public Boolean NetUserFlag;
        public Int32 OperatorID;
        public Int16 OperateType;
        // 序列化和长度计算
        public void Write( SeldenorWriter seldenorWriter )
        {
            seldenorWriter.Write( TagID ); // 写入类型
            seldenorWriter.Write( FieldID ); // 写入类型
            seldenorWriter.Write( FieldValue ); // 写入类型
            seldenorWriter.Write( NetUserFlag ); // 写入类型
            seldenorWriter.Write( OperatorID ); // 写入类型
            seldenorWriter.Write( OperateType ); // 写入类型
        }
        public void Read( SeldenorReader seldenorReader )
        {
            TagID = seldenorReader.ReadInt32();
            FieldID = seldenorReader.ReadInt16();
            // Only one nested record is read here; the operator fields come straight after it.
            seldenorReader.Read( FieldValue );
            NetUserFlag = seldenorReader.ReadBoolean();
            OperatorID = seldenorReader.ReadInt32();
            OperateType = seldenorReader.ReadInt16();
        }
        public long WriteLength   // 在序列化之前得到
        {
            get
            {
                Int64 _Ret = 0;
                _Ret += SeldenorWriter.LengthOf( TagID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( FieldID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( FieldValue ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( NetUserFlag ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( OperatorID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( OperateType ); // 写入类型
                return _Ret;
            }
        }
    }

    /// <summary>
    /// Has the same first five fields, in the same order, as BrkTagSetDataPacket, but no operator
    /// fields. A reader of either layout therefore agrees on these five fields.
    /// </summary>
    public class BrkTagPubData : ISeldenorSerializable
    {
        public Int32 TagID;
        public Int16 FieldID;
        public BrkValue FieldValue = new BrkValue();
        public BrkFileTime TimeStamp = new BrkFileTime();
        public Int32 QualityStamp;
        // 序列化和长度计算
        public void Write( SeldenorWriter seldenorWriter )
        {
            seldenorWriter.Write( TagID ); // 写入类型
            seldenorWriter.Write( FieldID ); // 写入类型
            seldenorWriter.Write( FieldValue ); // 写入类型
            seldenorWriter.Write( TimeStamp ); // 写入类型
            seldenorWriter.Write( QualityStamp ); // 写入类型
        }
        public void Read( SeldenorReader seldenorReader )
        {
            TagID = seldenorReader.ReadInt32();
            FieldID = seldenorReader.ReadInt16();
            seldenorReader.Read( FieldValue );
            seldenorReader.Read( TimeStamp );
            QualityStamp = seldenorReader.ReadInt32();
        }
        /// <summary>
        /// Five terms in Write's order. A field added to Write needs its own term here, or the
        /// reported size falls short of the written data.
        /// </summary>
        public long WriteLength   // 在序列化之前得到
        {
            get
            {
                Int64 _Ret = 0;
                _Ret += SeldenorWriter.LengthOf( TagID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( FieldID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( FieldValue ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( TimeStamp ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( QualityStamp ); // 写入类型
                return _Ret;
            }
        }
    }
    
}
