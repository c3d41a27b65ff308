namespace CityServer.Lawer.GISServerK9.supportClasses.TileOper
{
    /// <summary>
    /// Request for one map tile, addressed by level, row and column.
    /// </summary>
    [System.Serializable]
    public class PwTileOper:BaseSerialOper
    {
        /// <summary>
        /// 层级
        /// </summary>
        public int grade;
        /// <summary>
        /// 行号
        /// </summary>
        public int row;
        /// <summary>
        /// 列号
        /// </summary>
        public int col;
    }
}
