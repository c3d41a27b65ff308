namespace ZalraVia.WebFx.Application
{
    /// <summary>
    /// 可刷新对象
    /// </summary>
    public interface Refreshable
    {
        /// <summary>
        /// Rebuilds the object in place.
        /// </summary>
        void Refresh();
    }
}
