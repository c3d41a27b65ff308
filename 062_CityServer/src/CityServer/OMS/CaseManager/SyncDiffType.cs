namespace CityServer.OMS.CaseManager
{
    /// <summary>
    /// 同步差异类型
    /// </summary>
    public enum SyncDiffType
    {
        /// <summary>
        /// Each value is a single bit, so differences combine by OR: MissDbTable | DiffDbColumn is
        /// 9.
        /// </summary>
        None = 0,
        MissDbTable = 1,
        DiffTableInfo = 2,
        MissTableInfo = 4,
        DiffDbColumn = 8,
        DiffDbColumnLength = 0x10,
        MissDbColumn = 0x20,
        DiffFieldInfo = 0x80,
        MissFieldInfo = 0x100,
        ExtraFieldInfo = 0x200,
        DiffFieldOrder = 0x400
    }
}
