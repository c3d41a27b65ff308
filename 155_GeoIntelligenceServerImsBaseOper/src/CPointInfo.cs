namespace GeoIntelligenceServer.ImsBaseOper
{
    /// <summary>
    /// 显示点的信息
    /// </summary>
    public class CPointInfo:IWebGraphicsInfo
    {
        double angle;  // double 型旋转角度
        int color; // ARGB颜色
        double space; // double 型间距
        double symHeight; // double 型符号高度
        int symID; // int 型符号 ID
        double symWidth; // double 型符号宽度

        /// <summary>
        /// 构造函数
        /// </summary>
        public CPointInfo()
        {
            // Space is not set here and keeps its default 0.0; the other five start at 1 or 1.0.
            this.Angle = 1.0;
            this.Color = 1;
            this.SymHeight = 1.0;
            this.SymID = 1;
            this.SymWidth = 1.0;
        }

        /// <summary>
        /// 获取几何显示信息的类型
        /// </summary>
        /// <returns></returns>
        public GInfoType GetInfoType()
        {
            // Always PntInfo, whatever the field values are.
            return GInfoType.PntInfo;
        }

        /// <summary>
        /// 定义角度定义了从 x 轴的正轴开始沿顺时针旋转的度数
        /// </summary>
        public double Angle
        {
            get { return angle; }
            // Stored as given; negative angles or angles beyond one full turn are not normalised.
            set { angle = value; }
        }

        /// <summary>
        /// 设置或得到绘制填充几何形状的颜色
        /// </summary>
        public int Color
        {
            get { return color; }
            // Packed ARGB in one int, so alpha sits in the high byte and the value can be
            // negative.
            set { color = value; }
        }

        /// <summary>
        /// 点符号镶边线与周围线条之间的距离
        /// </summary>
        public double Space
        {
            get { return space; }
            set { space = value; }
        }

        /// <summary>
        /// 设置或得到绘制符号的高度
        /// </summary>
        public double SymHeight
        {
            get { return symHeight; }
            set { symHeight = value; }
        }

        /// <summary>
        /// 符号的系统 ID
        /// </summary>
        public int SymID
        {
            get { return symID; }
            set { symID = value; }
        }
        
        /// <summary>
        /// 设置或得到绘制符号的宽度
        /// </summary>
        public double SymWidth
        {
            get { return symWidth; }
            set { symWidth = value; }
        }
    }
}
