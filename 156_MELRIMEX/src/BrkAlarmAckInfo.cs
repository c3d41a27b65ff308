/*
 * Two alarm-acknowledgement records that Seldenor serializes field by field. BrkAlarmAckInfo
 * identifies the item by a string, and BrkAlarmAckInfobyID identifies it by an Int32; the six
 * fields after that are the same in type and order in both classes. In each class, Write, Read and
 * WriteLength go through one field list in one order. Read therefore restores what Write produced,
 * and WriteLength gives the size of that output before it is written. Neither Write emits a marker
 * naming its class, so a receiver must already know which of the two layouts it is reading.
 */
using System;

using Seldenor;

namespace MELRIMEX
{
    // AlarmAckInfo
    public class BrkAlarmAckInfo : ISeldenorSerializable 
    {
        /// <summary>
        /// This is written first, and it is the only field whose type differs from
        /// BrkAlarmAckInfobyID. Here it is a string read back with ReadString; there it is an
        /// Int32.
        /// </summary>
        public String ItemName;
        public Int16 AlarmType;
        public Boolean NetUserFlag;
        public Int32 UserID;
        public String OperateMachineName;
        public String OperateMachineIP;
        public String AckRemark;
        // 序列化和长度计算
        public void Write( SeldenorWriter seldenorWriter )
        {
            seldenorWriter.Write( ItemName ); // 写入类型
            seldenorWriter.Write( AlarmType ); // 写入类型
            seldenorWriter.Write( NetUserFlag ); // 写入类型
            seldenorWriter.Write( UserID ); // 写入类型
            seldenorWriter.Write( OperateMachineName ); // 写入类型
            seldenorWriter.Write( OperateMachineIP ); // 写入类型
            // A string field, so its length depends on content; WriteLength asks Seldenor for the
            // size of each string.
            seldenorWriter.Write( AckRemark ); // 写入类型
        }
        /// <summary>
        /// Reads fields in exactly the order Write emits them: a string, an Int16, a Boolean, an
        /// Int32, then three strings. If a field is reordered or retyped here but not in Write and
        /// WriteLength, every field after it is read from the wrong position.
        /// </summary>
        public void Read( SeldenorReader seldenorReader )
        {
            ItemName = seldenorReader.ReadString();
            AlarmType = seldenorReader.ReadInt16();
            NetUserFlag = seldenorReader.ReadBoolean();
            UserID = seldenorReader.ReadInt32();
            OperateMachineName = seldenorReader.ReadString();
            OperateMachineIP = seldenorReader.ReadString();
            AckRemark = seldenorReader.ReadString();
        }
        /// <summary>
        /// Sums the Seldenor length of each field in Write's order. A field written by Write but
        /// left out here makes the reported size smaller than what Write actually produces.
        /// </summary>
        public long WriteLength   // 在序列化之前得到
        {
            get
            {
                Int64 _Ret = 0;
                _Ret += SeldenorWriter.LengthOf( ItemName ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( AlarmType ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( NetUserFlag ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( UserID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( OperateMachineName ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( OperateMachineIP ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( AckRemark ); // 写入类型
                return _Ret;
            }
        }
    }

    /// <summary>
    /// Same layout as BrkAlarmAckInfo, except that the first field is an Int32 item ID written with
    /// Write(Int32) and read with ReadInt32.
    /// </summary>
    public class BrkAlarmAckInfobyID : ISeldenorSerializable 
    {
        public Int32 ItemID;
        public Int16 AlarmType;
        public Boolean NetUserFlag;
        public Int32 UserID;
        public String OperateMachineName;
        public String OperateMachineIP;
        public String AckRemark;
        // 序列化和长度计算
        public void Write( SeldenorWriter seldenorWriter )
        {
            seldenorWriter.Write( ItemID ); // 写入类型
            seldenorWriter.Write( AlarmType ); // 写入类型
            seldenorWriter.Write( NetUserFlag ); // 写入类型
            seldenorWriter.Write( UserID ); // 写入类型
            seldenorWriter.Write( OperateMachineName ); // 写入类型
            seldenorWriter.Write( OperateMachineIP ); // 写入类型
            seldenorWriter.Write( AckRemark ); // 写入类型
        }
        public void Read( SeldenorReader seldenorReader )
        {
            // An Int32 replaces the string of the other class here; everything read after it
            // matches BrkAlarmAckInfo field for field.
            ItemID = seldenorReader.ReadInt32();
            AlarmType = seldenorReader.ReadInt16();
            NetUserFlag = seldenorReader.ReadBoolean();
            UserID = seldenorReader.ReadInt32();
            OperateMachineName = seldenorReader.ReadString();
            OperateMachineIP = seldenorReader.ReadString();
            AckRemark = seldenorReader.ReadString();
        }
        public long WriteLength   // 在序列化之前得到
        {
            get
            {
                Int64 _Ret = 0;
                _Ret += SeldenorWriter.LengthOf( ItemID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( AlarmType ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( NetUserFlag ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( UserID ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( OperateMachineName ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( OperateMachineIP ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( AckRemark ); // 写入类型
                return _Ret;
            }
        }
    }
}
