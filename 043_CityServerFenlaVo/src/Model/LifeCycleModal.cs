namespace CityServer.FenlaVo.Model
{
    /// <summary>
    /// 生命周期数据请求结构体
    /// </summary>
    public class LifeCycleModal
    {
        /// <summary>
        /// 总量
        /// </summary>
        public int sum = 0;
        /// <summary>
        /// 总长度
        /// </summary>
        public double totalLength = 0;
        /// <summary>
        /// 已登记
        /// </summary>
        public int recordNum = 0;
        /// <summary>
        /// 已挖掘
        /// </summary>
        public double recordLength = 0;
        /// <summary>
        /// 未登记
        /// </summary>
        public int unRecordNum = 0;
        /// <summary>
        /// 未挖掘
        /// </summary>
        public double unRecordLength = 0;
    }

    /// <summary>
    /// Response wrapper for the lifecycle totals; data stays null unless filled, so callers should
    /// check errMsg and data before reading figures.
    /// </summary>
    public class LifeCycleResModal
    {
        public LifeCycleModal data = null;
        public string errMsg = "";
    }

    /// <summary>
    /// Result of an export; fileName and subFolder are only meaningful when success is true, and
    /// subFolder is empty on failure.
    /// </summary>
    public class ExportResult
    {
        public bool success;
        public string message; // 附加信息
        public string fileName; // 成功时返回的 zip 文件名
        public string subFolder; // 成功时附加的 excel 所在文件夹名称，失败时为空
    }


    /// <summary>
    /// Per-stage export figures, one field each for five stage prefixes; the sum, length and share
    /// groups must stay aligned by prefix.
    /// </summary>
    public class ExportLifeCycleResModal
    {
        /// <summary>
        ///总数
        /// </summary>
        public int ghsum = 0;
        /// <summary>
        /// Counts for the remaining stages, in the same order as the length and share fields below.
        /// </summary>
        public int sjsum = 0;
        public int sgsum = 0;
        public int jgsum = 0;
        public int bfsum = 0;

        /// <summary>
        /// 长度
        /// </summary>
        public double ghtotalLength = 0;
        public double sjtotalLength = 0;
        public double sgtotalLength = 0;
        public double jgtotalLength = 0;
        public double bftotalLength = 0;

        /// <summary>
        /// 占比
        /// </summary>
        public double ghzb = 0;
        public double sjzb = 0;
        public double sgzb = 0;
        public double jgzb = 0;
        public double bfzb = 0;

    }
}
