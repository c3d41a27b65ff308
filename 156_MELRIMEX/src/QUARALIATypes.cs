/*
 * Declares plain data types for a tag and alarm interface. They cover packets that set a tag's
 * value, or one numbered field of a tag, plus alarm acknowledgements addressed by item name or by
 * item ID. They also include tables of tag field codes and alarm type codes, and a per-client
 * session record. The types hold only fields, with no methods, so any rules about their values
 * live in the code that fills and reads them.
 */
using System;
using System.Collections.Generic;


namespace MELRIMEX
{
    /// <summary>
    /// Holds the same code, 19, as KXTagFieldID.KXFIELD_Value, but as a compile-time const. It can
    /// therefore be read without creating an object, and an abstract class cannot be created
    /// anyway.
    /// </summary>
    public abstract class KXTVFIELD_Value
    {
        public const short value = 19;
    }
    /// <summary>
    /// Like KXTVFIELD_Value, this holds a single constant that is read as
    /// QUARALIA_GOOD_QUALITYSTAMP.value.
    /// </summary>
    public abstract class QUARALIA_GOOD_QUALITYSTAMP
    {
        public const Int32 value = 192;
    }

    /// <summary>
    /// Unlike QUARALIATagSetFieldPacket, this packet carries no field ID, but it adds a timestamp
    /// and a quality stamp alongside the value.
    /// </summary>
    public class QUARALIATagSetValuePacket
    {

        public Int32 TagID;
        public BrkValue FieldValue;
        public BrkFileTime TimeStamp;
        public Int32 QualityStamp;  //Quality
    }

    public class QUARALIATagSetFieldPacket
    {
        public Int32 TagID;
        public short FieldID;
        public BrkValue FieldValue;
    }

    public class QUARALIAAlarmAckInfo
    {
        public string ItemName;
        public short AlarmType;
        public string AckRemark;
    }

    public class QUARALIAAlarmAckInfobyID
    {
        /// <summary>
        /// Item is addressed by numeric ID here instead of by name as in QUARALIAAlarmAckInfo.
        /// </summary>
        public int ItemID;              //EU type item Id 
        public short AlarmType;         //Same as KXAlarmType
        public string AckRemark;        //Ack remark (limited to 256 chars)
    }

    /// <summary>
    /// These codes are instance fields rather than constants, so reading one needs a KXTagFieldID
    /// object, and each object's copy can be changed. The codes run from 1 to 42, then jump to 207
    /// through 213.
    /// </summary>
    public class KXTagFieldID
    {

        public short KXFIELD_Name = 1;
        public short KXFIELD_Comment = 2;
        public short KXFIELD_Quality = 3;
        public short KXFIELD_QualityString = 4;
        public short KXFIELD_TimeYear = 5;
        public short KXFIELD_TimeMonth = 6;
        public short KXFIELD_TimeDay = 7;
        public short KXFIELD_TimeHour = 8;
        public short KXFIELD_TimeMinute = 9;
        public short KXFIELD_TimeSecond = 10;
        public short KXFIELD_TimeMsec = 11;
        public short KXFIELD_TimeZone = 12;
        public short KXFIELD_TimeDateString = 13;
        public short KXFIELD_TimeTimeString = 14;
        public short KXFIELD_LogEnable = 15;
        public short KXFIELD_EventEnable = 16;
        public short KXFIELD_ExtendFieldString1 = 17;
        public short KXFIELD_ExtendFieldString2 = 18;
        public short KXFIELD_Value = 19;
        public short KXFIELD_MaxEU = 20;
        public short KXFIELD_MinEU = 21;
        public short KXFIELD_MaxRAW = 22;
        public short KXFIELD_MinRAW = 23;
        public short KXFIELD_EngUnits = 24;
        public short KXFIELD_IOEnable = 25;
        public short KXFIELD_IORead = 26;
        public short KXFIELD_IOWrite = 27;
        public short KXFIELD_Ack = 28;
        public short KXFIELD_UnAck = 29;
        public short KXFIELD_Alarm = 30;
        public short KXFIELD_Group = 31;
        public short KXFIELD_AlarmEnable = 32;
        public short KXFIELD_AlmUnackCount = 33;
        public short KXFIELD_AlmTotalCount = 34;
        public short KXFIELD_AlmLimitUnackCount = 35;
        public short KXFIELD_AlmLimitCount = 36;
        public short KXFIELD_AlmDevUnackCount = 37;
        public short KXFIELD_AlmDevCount = 38;
        public short KXFIELD_AlmRocUnackCount = 39;
        public short KXFIELD_AlmRocCount = 40;
        public short KXFIELD_AlmDiscUnackCount = 41;
        public short KXFIELD_AlmDiscCount = 42;

        public short KXFIELD_DataStatus = 207;
        public short KXFIELD_ExtendFieldString3 = 208;
        public short KXFIELD_ExtendFieldString4 = 209;
        public short KXFIELD_ExtendFieldString5 = 210;
        public short KXFIELD_ExtendFieldString6 = 211;
        public short KXFIELD_ExtendFieldString7 = 212;
        public short KXFIELD_ExtendFieldString8 = 213;


    }


    /// <summary>
    /// Each code is a distinct power of two from 1 to 2048, so codes can be combined with bitwise
    /// OR into one mask. For example, HIHI | HI gives 3. Like the field codes, these are instance
    /// fields and not constants.
    /// </summary>
    public class KSAEDBAlarmType
    {

        public short KVAEDB_ALARMTYPE_HIHI = 1;
        public short KVAEDB_ALARMTYPE_HI = 2;
        public short KVAEDB_ALARMTYPE_LO = 4;
        public short KVAEDB_ALARMTYPE_LOLO = 8;
        public short KVAEDB_ALARMTYPE_ROC = 16;
        public short KVAEDB_ALARMTYPE_MAJDEV = 32;
        public short KVAEDB_ALARMTYPE_MINDEV = 64;
        public short KVAEDB_ALARMTYPE_CONDITION = 128;
        public short KVAEDB_ALARMTYPE_DISCOPEN = 256;
        public short KVAEDB_ALARMTYPE_DISCCLOSE = 512;
        public short KVAEDB_ALARMTYPE_DISCCHANGE = 1024;
        public short KVAEDB_ALARMTYPE_STATUS = 2048;

    }


    public class QUARALIAClientInfo
    {
        public short ArrayIndex;

        public string[] ProxyStr;

        public string servantObjectName;

        /// <summary>
        /// This flag is a bool here, while ConnectionOption.NetUserFlag is a byte, so moving a
        /// value between the two types needs an explicit mapping.
        /// </summary>
        public bool NetUserFlag;		/// 범용 계정일 때는 true, 고유 도메인계정일 때는 false.
        public string UserName;
        public Int32 UserID;
        public string MachineName;      /// Client 이름
        public bool bLogonLicMode;
        public string LogonUserNameBak; /// 계정관리 라이센스 백업
        public List<string> ClientInfosBak; /// pSid, User, DomainName

    }

}
