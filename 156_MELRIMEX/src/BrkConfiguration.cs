/*
 * Carries one station's settings as a flat Seldenor record. Write, Read and WriteLength each go
 * through the same fifteen fields in the same order. First come the local station's name, role,
 * project path and two IP/port pairs. Then come the Redun* station's name and two IP/port pairs,
 * followed by RedunMode, IsPrimary and bBackupHisData. Read assigns every field from the stream,
 * so a read instance keeps nothing from its earlier state.
 */
using System;
using Seldenor;

namespace MELRIMEX
{
    public class BrkConfiguration : ISeldenorSerializable 
    {
        /// <summary>
        /// This field is first on the wire. Read takes it with ReadString before the Int32
        /// StationRole.
        /// </summary>
        public String StationName;
        public Int32 StationRole;
        public String ProjectPath;
        public String StationIP;
        public Int32 StationPort;
        public String StationBackupNetIP;
        public Int32 StationBackupNetPort;
        public String RedunStationName;
        public String RedunStationIP;
        public Int32 RedunStationPort;
        public String RedunStationBackupNetIP;
        public Int32 RedunStationBackupNetPort;
        /// <summary>
        /// The only Int16 among the Int32 fields, so it is read with ReadInt16. A read of a
        /// different width would misalign IsPrimary and bBackupHisData behind it.
        /// </summary>
        public Int16 RedunMode;
        public Boolean IsPrimary;
        /// <summary>
        /// This is the last field in all three members. A new field added after it must also be
        /// placed last in Read and WriteLength, so that every earlier field keeps its position.
        /// </summary>
        public bool bBackupHisData;
        // 序列化和长度计算
        public void Write( SeldenorWriter seldenorWriter )
        {
            seldenorWriter.Write( StationName ); // 写入类型
            seldenorWriter.Write( StationRole ); // 写入类型
            seldenorWriter.Write( ProjectPath ); // 写入类型
            seldenorWriter.Write( StationIP ); // 写入类型
            seldenorWriter.Write( StationPort ); // 写入类型
            seldenorWriter.Write( StationBackupNetIP ); // 写入类型
            seldenorWriter.Write( StationBackupNetPort ); // 写入类型
            seldenorWriter.Write( RedunStationName ); // 写入类型
            seldenorWriter.Write( RedunStationIP ); // 写入类型
            seldenorWriter.Write( RedunStationPort ); // 写入类型
            seldenorWriter.Write( RedunStationBackupNetIP ); // 写入类型
            seldenorWriter.Write( RedunStationBackupNetPort ); // 写入类型
            seldenorWriter.Write( RedunMode ); // 写入类型
            seldenorWriter.Write( IsPrimary ); // 写入类型
            seldenorWriter.Write(bBackupHisData);
        }
        /// <summary>
        /// Pairs each string field with ReadString and each role or port with ReadInt32, in Write's
        /// order. The two Booleans at the end are read with ReadBoolean.
        /// </summary>
        public void Read( SeldenorReader seldenorReader )
        {
            StationName = seldenorReader.ReadString();
            StationRole = seldenorReader.ReadInt32();
            ProjectPath = seldenorReader.ReadString();
            StationIP = seldenorReader.ReadString();
            StationPort = seldenorReader.ReadInt32();
            StationBackupNetIP = seldenorReader.ReadString();
            StationBackupNetPort = seldenorReader.ReadInt32();
            RedunStationName = seldenorReader.ReadString();
            RedunStationIP = seldenorReader.ReadString();
            RedunStationPort = seldenorReader.ReadInt32();
            RedunStationBackupNetIP = seldenorReader.ReadString();
            RedunStationBackupNetPort = seldenorReader.ReadInt32();
            RedunMode = seldenorReader.ReadInt16();
            IsPrimary = seldenorReader.ReadBoolean();
            bBackupHisData = seldenorReader.ReadBoolean();
        }
        /// <summary>
        /// Adds the Seldenor length of all fifteen fields. Seven of them are strings, so the result
        /// changes whenever a station name, path or IP text changes, and it must be read after
        /// those fields are set.
        /// </summary>
        public long WriteLength   // 在序列化之前得到
        {
            get
            {
                Int64 _Ret = 0;
                _Ret += SeldenorWriter.LengthOf( StationName ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( StationRole ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( ProjectPath ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( StationIP ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( StationPort ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( StationBackupNetIP ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( StationBackupNetPort ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( RedunStationName ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( RedunStationIP ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( RedunStationPort ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( RedunStationBackupNetIP ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( RedunStationBackupNetPort ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( RedunMode ); // 写入类型
                _Ret += SeldenorWriter.LengthOf( IsPrimary ); // 写入类型
                _Ret += SeldenorWriter.LengthOf(bBackupHisData);
                return _Ret;
            }
        }
    }
}
