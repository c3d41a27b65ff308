using Plug.NewPatrol;

namespace MapGISCitySvr_Patrol_Standard
{
    /// <summary>
    /// 巡检对象类
    /// </summary>
    public class CheckEqment
    {
        /// <summary>
        /// 图 层 名
        /// </summary>
        public  string GIS图层;
        /// <summary>
        /// 图 元 号
        /// </summary>
        public  string ElemID;
        /// <summary>
        /// OID
        /// </summary>
        public  string OID;
        /// <summary>
        /// 名称
        /// </summary>
        public  string LayerID;
        /// <summary>
        /// 编号
        /// </summary>
        public  string 编号;
        /// <summary>
        /// 位置
        /// </summary>
        public  string 位置;
        /// <summary>
        /// 横坐标
        /// </summary>
        public  string 横坐标;
        /// <summary>
        /// 纵坐标
        /// </summary>
        public  string 纵坐标;
        /// <summary>
        /// 巡检对象
        /// </summary>
        public  string 巡检对象;
        /// <summary>
        /// UID主键
        /// </summary>
        public  int uid;
    }
}
