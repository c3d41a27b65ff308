using System;

/// <summary>
/// 版本2.37 中多条Tag的字段返回 FieldIDArray 长度为1 个 默认指示返回所有字段
/// val <= 0   none
/// val = 1   Name 
/// val = 2   Comment 
/// val = 3   Quality
/// val = 4   QualityString 
/// val = 5   TimeYear 
/// val = 6   TimeMonth 
/// val = 7   TimeDay 
/// val = 8   TimeHour 
/// val = 9   TimeMinute 
/// val = 10   TimeSecond 
/// val = 11   TimeMsec 
/// val = 12   TimeZone 
/// val = 13   TimeDateString 
/// val = 14   TimeTimeString 
/// val = 15   LogEnable 
/// val = 16   EventEnable 
/// val = 17   ExtendFieldString1 
/// val = 18   ExtendFieldString2 
/// val = 19   Value 
/// val = 20    MaxEU 
/// val = 21    MinEU 
/// val = 22    MaxRAW 
/// val = 23    MinRAW 
/// val = 24    EngUnits 
/// val = 25    IOEnable 
/// val = 26    IORead 
/// val = 27    IOWrite 
/// val = 28    Ack 
/// val = 29    UnAck 
/// val = 30    Alarm 
/// val = 31    Group 
/// val = 32    AlarmEnable 
/// val = 33    AlmUnackCount 
/// val = 34    AlmTotalCount 
/// val = 35    AlmLimitUnackCount 
/// val = 36    AlmLimitCount 
/// val = 37    AlmDevUnackCount 
/// val = 38    AlmDevCount 
/// val = 39    AlmRocUnackCount 
/// val = 40    AlmRocCount 
/// val = 41    AlmDiscUnackCount 
/// val = 42    AlmDiscCount 
/// val = 43    DiscAlarm 
/// val = 44    DiscAck 
/// val = 45    DiscUnAck 
/// val = 46    DiscEnable 
/// val = 47    DiscOffString 
/// val = 48    DiscOnString 
/// val = 49    DiscAlarmDelay 
/// val = 50    DiscPriority 
/// val = 51    LimitAlarm 
/// val = 52    LimitAck 
/// val = 53    LimitUnAck 
/// val = 54    LimitAlarmDead 
/// val = 55    LimitAlarmDelay 
/// val = 56    HiHiLimit 
/// val = 57    HiHiStatus 
/// val = 58    HiHiEnable 
/// val = 59    HiHiString 
/// val = 60    HiHiPriority 
/// val = 61    HiLimit 
/// val = 62    HiStatus 
/// val = 63    HiEnable 
/// val = 64    HiString 
/// val = 65    HiPriority 
/// val = 66    LoLimit 
/// val = 67    LoStatus 
/// val = 68    LoEnable 
/// val = 69    LoString 
/// val = 70    LoPriority 
/// val = 71    LoLoLimit 
/// val = 72    LoLoStatus 
/// val = 73    LoLoEnable 
/// val = 74    LoLoString 
/// val = 75    LoLoPriority 
/// val = 76    RocAlarm 
/// val = 77    RocAck 
/// val = 78    RocUnAck 
/// val = 79    RocEnable 
/// val = 80    RocPct 
/// val = 81    RocString 
/// val = 82    RocAlarmDelay 
/// val = 83    RocPriority 
/// val = 84    DevAlarm 
/// val = 85    DevAck 
/// val = 86    DevUnAck 
/// val = 87    DevAlarmDead 
/// val = 88    DevTarget 
/// val = 89    DevAlarmDelay 
/// val = 90    MajorDevPct 
/// val = 91    MajordevStatus 
/// val = 92    MajorEnable 
/// val = 93    MajorString 
/// val = 94    MajorDevPriority 
/// val = 95    MinorDevPct 
/// val = 96    MinorDevStatus 
/// val = 97    MinorEnable 
/// val = 98    MinorString 
/// val = 99    MinorDevPriority 
/// val = 100    ExtendFieldString3 
/// val = 101    ExtendFieldString4 
/// val = 102    ExtendFieldString5 
/// val = 103    ExtendFieldString6 
/// val = 104    ExtendFieldString7 
/// val = 105    ExtendFieldString8  
/// </summary>
namespace MELRIMEX
{
    #region Enums
    /// <summary>
    /// Field identifiers carried on the wire. BrkTagGetFieldValues and BrkTagGetDatas take them as
    /// List&lt;short&gt;, so every value must fit in a short. Renumbering a member changes which
    /// field the server returns, so add new members after 105 and never reuse a number.
    /// </summary>
    public enum QUARALIATagFieldID
    {
        /// <summary>
        /// There is no member for 0, so default(QUARALIATagFieldID) falls into the "none" range (val
        /// &lt;= 0) from the table above.
        /// </summary>
        KXTVFIELD_Name = 1,
        KXTVFIELD_Comment = 2,
        KXTVFIELD_Quality = 3,
        KXTVFIELD_QualityString = 4,
        KXTVFIELD_TimeYear = 5,
        KXTVFIELD_TimeMonth = 6,
        KXTVFIELD_TimeDay = 7,
        KXTVFIELD_TimeHour = 8,
        KXTVFIELD_TimeMinute = 9,
        KXTVFIELD_TimeSecond = 10,
        KXTVFIELD_TimeMsec = 11,
        KXTVFIELD_TimeZone = 12,
        KXTVFIELD_TimeDateString = 13,
        KXTVFIELD_TimeTimeString = 14,
        KXTVFIELD_LogEnable = 15,
        KXTVFIELD_EventEnable = 16,
        KXTVFIELD_ExtendFieldString1 = 17,
        KXTVFIELD_ExtendFieldString2 = 18,
        /// <summary>
        /// Value is 19, not 1. Callers that cast by position rather than by member name will get
        /// the wrong field.
        /// </summary>
        KXTVFIELD_Value = 19,
        KXTVFIELD_MaxEU = 20,
        KXTVFIELD_MinEU = 21,
        KXTVFIELD_MaxRAW = 22,
        KXTVFIELD_MinRAW = 23,
        KXTVFIELD_EngUnits = 24,
        KXTVFIELD_IOEnable = 25,
        KXTVFIELD_IORead = 26,
        KXTVFIELD_IOWrite = 27,
        KXTVFIELD_Ack = 28,
        KXTVFIELD_UnAck = 29,
        KXTVFIELD_Alarm = 30,
        KXTVFIELD_Group = 31,
        KXTVFIELD_AlarmEnable = 32,
        KXTVFIELD_AlmUnackCount = 33,
        KXTVFIELD_AlmTotalCount = 34,
        KXTVFIELD_AlmLimitUnackCount = 35,
        KXTVFIELD_AlmLimitCount = 36,
        KXTVFIELD_AlmDevUnackCount = 37,
        KXTVFIELD_AlmDevCount = 38,
        KXTVFIELD_AlmRocUnackCount = 39,
        KXTVFIELD_AlmRocCount = 40,
        KXTVFIELD_AlmDiscUnackCount = 41,
        KXTVFIELD_AlmDiscCount = 42,
        KXTVFIELD_DiscAlarm = 43,
        KXTVFIELD_DiscAck = 44,
        KXTVFIELD_DiscUnAck = 45,
        KXTVFIELD_DiscEnable = 46,
        KXTVFIELD_DiscOffString = 47,
        KXTVFIELD_DiscOnString = 48,
        KXTVFIELD_DiscAlarmDelay = 49,
        KXTVFIELD_DiscPriority = 50,
        KXTVFIELD_LimitAlarm = 51,
        KXTVFIELD_LimitAck = 52,
        KXTVFIELD_LimitUnAck = 53,
        KXTVFIELD_LimitAlarmDead = 54,
        KXTVFIELD_LimitAlarmDelay = 55,
        KXTVFIELD_HiHiLimit = 56,
        KXTVFIELD_HiHiStatus = 57,
        KXTVFIELD_HiHiEnable = 58,
        KXTVFIELD_HiHiString = 59,
        KXTVFIELD_HiHiPriority = 60,
        KXTVFIELD_HiLimit = 61,
        KXTVFIELD_HiStatus = 62,
        KXTVFIELD_HiEnable = 63,
        KXTVFIELD_HiString = 64,
        KXTVFIELD_HiPriority = 65,
        KXTVFIELD_LoLimit = 66,
        KXTVFIELD_LoStatus = 67,
        KXTVFIELD_LoEnable = 68,
        KXTVFIELD_LoString = 69,
        KXTVFIELD_LoPriority = 70,
        KXTVFIELD_LoLoLimit = 71,
        KXTVFIELD_LoLoStatus = 72,
        KXTVFIELD_LoLoEnable = 73,
        KXTVFIELD_LoLoString = 74,
        KXTVFIELD_LoLoPriority = 75,
        KXTVFIELD_RocAlarm = 76,
        KXTVFIELD_RocAck = 77,
        KXTVFIELD_RocUnAck = 78,
        KXTVFIELD_RocEnable = 79,
        KXTVFIELD_RocPct = 80,
        KXTVFIELD_RocString = 81,
        KXTVFIELD_RocAlarmDelay = 82,
        KXTVFIELD_RocPriority = 83,
        KXTVFIELD_DevAlarm = 84,
        KXTVFIELD_DevAck = 85,
        KXTVFIELD_DevUnAck = 86,
        KXTVFIELD_DevAlarmDead = 87,
        KXTVFIELD_DevTarget = 88,
        KXTVFIELD_DevAlarmDelay = 89,
        KXTVFIELD_MajorDevPct = 90,
        KXTVFIELD_MajordevStatus = 91,
        KXTVFIELD_MajorEnable = 92,
        KXTVFIELD_MajorString = 93,
        KXTVFIELD_MajorDevPriority = 94,
        KXTVFIELD_MinorDevPct = 95,
        KXTVFIELD_MinorDevStatus = 96,
        KXTVFIELD_MinorEnable = 97,
        KXTVFIELD_MinorString = 98,
        KXTVFIELD_MinorDevPriority = 99,
        /// <summary>
        /// ExtendFieldString3 to 8 take 100 to 105, apart from ExtendFieldString1 and 2 at 17 and
        /// 18. Any range check over the extension strings must cover both spans.
        /// </summary>
        KXTVFIELD_ExtendFieldString3 = 100,
        KXTVFIELD_ExtendFieldString4 = 101,
        KXTVFIELD_ExtendFieldString5 = 102,
        KXTVFIELD_ExtendFieldString6 = 103,
        KXTVFIELD_ExtendFieldString7 = 104,
        KXTVFIELD_ExtendFieldString8 = 105
    };
    #endregion
}
