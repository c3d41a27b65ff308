namespace TelnoDex
{
    /// <summary>
    /// 所有GIS图(管点、管线)关联的设备信息
    /// </summary>
    public class AllGISRecordInfo
    {
        /// <summary>
        /// 有无巡检
        /// </summary>
        public int 有无巡检;
        /// <summary>
        /// 有无养护
        /// </summary>
        public int 有无养护;
        /// <summary>
        /// 有无隐患
        /// </summary>
        public int 有无隐患;
        /// <summary>
        /// 有无故障
        /// </summary>
        public int 有无故障;
        /// <summary>
        /// 照片名称，多个照片用半角分号即 ; 分隔更新
        /// </summary>
        public string 照片;
        /// <summary>
        /// The four presence flags are ints that start at 0. Several photo names in 照片 are joined
        /// with ";", for example "a.jpg;b.jpg".
        /// </summary>
        public AllGISRecordInfo()
        {
            有无巡检 = 0;
            有无养护 = 0;
            有无隐患 = 0;
            有无故障 = 0;
            照片 = "";
        }
    }
}
