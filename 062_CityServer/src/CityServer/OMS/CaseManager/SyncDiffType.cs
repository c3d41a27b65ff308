/*
 * Flags for the kinds of mismatch a sync comparison can report; each nonzero member is a single
 * bit, so several can be combined with bitwise OR.
 */
namespace CityServer.OMS.CaseManager
{
    /// <summary>
    /// 同步差异类型
    /// </summary>
    public enum SyncDiffType
    {
        /// <summary>
        /// A value of 0, with no bits set, means no difference was found.
        /// </summary>
        None = 0,
        MissDbTable = 1,
        DiffTableInfo = 2,
        MissTableInfo = 4,
        DiffDbColumn = 8,
        DiffDbColumnLength = 0x10,
        MissDbColumn = 0x20,
        /// <summary>
        /// The values jump from 0x20 to 0x80, so 0x40 names no member.
        /// </summary>
        DiffFieldInfo = 0x80,
        MissFieldInfo = 0x100,
        ExtraFieldInfo = 0x200,
        DiffFieldOrder = 0x400,
        /// <summary>
        /// 字段名(及大小写)不同
        /// </summary>
        ColumnName = 0x800,
        /// <summary>
        /// 字段顺序不同
        /// </summary>
        ColumnOrder = 0x1000,
        /// <summary>
        /// 字段类型不同
        /// </summary>
        ColumnType = 0x2000
    }
}
