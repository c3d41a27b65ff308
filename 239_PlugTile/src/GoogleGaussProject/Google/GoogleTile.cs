namespace Plug.Tile.GoogleGaussProject.Google
{
    /// <summary>
    /// 下载后瓦片的存储位置
    /// </summary>
    public enum GoogleTileStore
    {
        /// <summary>
        /// Values start at 1, so default(GoogleTileStore) = 0 matches no member.
        /// </summary>
        MemoryStore = 1,//存储到内存中
        FileStore = 2,//存储到文件中
        BitmapStore = 3,//存储到Bitmap中
    }

    /// <summary>
    /// 谷歌瓦片状态
    /// </summary>
    public enum GoogleTileStat
    {
        /// <summary>
        /// Values start at 1, so a zero-initialised field matches no state.
        /// </summary>
        NoReady = 1,//未准备状态
        Ready = 2,//准备状态
        Failed = 3,//下载失败状态
    }
}
