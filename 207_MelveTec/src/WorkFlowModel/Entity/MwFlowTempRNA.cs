using System;
using System.Security.Permissions;

namespace MelveTec.WorkFlowModel.Entity
{
    #region 临时链元素对象

    /// <summary>
    /// 临时链元素对象
    /// </summary>
    [Serializable()]
    public class MwFlowTempRNA : MwEntityBase
    {
        /// <summary>
        /// 流程ID
        /// </summary>
        private long m_FlowID;

        /// <summary>
        /// 节点序号
        /// </summary>
        private long m_NodeSequenceID;

        /// <summary>
        /// X坐标
        /// </summary>
        private long m_X;

        /// <summary>
        /// Y坐标
        /// </summary>
        private long m_Y;

        /// <summary>
        /// 元素名称
        /// </summary>
        private string m_NodeName;

        /// <summary>
        /// 正常显示图像
        /// </summary>
        private string m_NormalImg;

        /// <summary>
        /// 反白显示图像
        /// </summary>
        private string m_ReversedImg;

        /// <summary>
        /// 显示颜色
        /// </summary>
        private long m_Color;

        /// <summary>
        /// 显示高度
        /// </summary>
        private double m_Height;

        /// <summary>
        /// 显示宽度
        /// </summary>
        private double m_Width;

        /// <summary>
        /// 字符尺寸
        /// </summary>
        private double m_CharacterSize;

        /// <summary>
        /// 正常显示图像源
        /// </summary>
        private byte[] m_NormalImgBinary;

        /// <summary>
        /// 反白显示图像源
        /// </summary>
        private byte[] m_ReversedImgBinary;

        /// <summary>
        /// 字体号
        /// </summary>
        private long m_FontSize;

        /// <summary>
        /// 字体高度
        /// </summary>
        private double m_FontHeight;

        /// <summary>
        /// 字体宽度
        /// </summary>
        private double m_FontWidth;

        /// <summary>
        /// 备注
        /// </summary>
        private string m_Remark;

		/// <summary>
		/// 构造方法
		/// </summary>
        public MwFlowTempRNA() {}

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="ft">从数据库中反射的对象</param>
        internal MwFlowTempRNA(DataTblCtrlLayer.FLOWTEMPRNA ft)
        {
            // A null record leaves every field at its default instead of throwing.
            if (ft == null)
                return;

            m_FlowID = Convert.ToInt64(ft.LiuChengID);
            m_NodeSequenceID = Convert.ToInt64(ft.JieDianID);
            // Coordinates are truncated toward zero, not rounded, e.g. 12.9 gives 12 and -3.7
            // gives -3.
            m_X = Convert.ToInt64(Math.Truncate(Convert.ToDouble(ft.X)));
            m_Y = Convert.ToInt64(Math.Truncate(Convert.ToDouble(ft.Y)));
            m_NodeName = ft.JieDianMingCheng;
            m_NormalImg = ft.ZhengChangTuXiang;
            m_ReversedImg = ft.FanZhuanTuXiang;
            m_Color = Convert.ToInt64(ft.XianShiYanSe);
            m_Height = Convert.ToDouble(ft.XianShiGaoDu);
            m_Width = Convert.ToDouble(ft.XianShiKuanDu);
            m_CharacterSize = Convert.ToDouble(ft.ZiFuChiCun);
            // The image byte arrays are assigned by reference, so changes to the array are shared
            // with the source record.
            m_NormalImgBinary = ft.ZhengChangTuXiangYuan;
            m_ReversedImgBinary = ft.FanZhuanTuXiangYuan;
            m_FontSize = Convert.ToInt64(ft.ZiTiHao);
            m_FontHeight = Convert.ToDouble(ft.ZiTiGao);
            m_FontWidth = Convert.ToDouble(ft.ZiTiKuan);
            m_Remark = ft.BeiZhu;
        }

        /// <summary>
        /// 流程ID
        /// </summary>
        public long FlowID
        {
            get { return m_FlowID; }
        }

        /// <summary>
        /// 节点序号
        /// </summary>
        public long NodeSequenceID
        {
            get { return m_NodeSequenceID; }
        }

        /// <summary>
        /// X坐标
        /// </summary>
        public long X
        {
            get { return m_X; }
            // Only position, name and normal image source can be set; the other display values
            // stay as loaded from the record.
            set { m_X = value; }
        }

        /// <summary>
        /// Y坐标
        /// </summary>
        public long Y
        {
            get { return m_Y; }
            set { m_Y = value; }
        }

        /// <summary>
        /// 元素名称
        /// </summary>
        public string NodeName
        {
            get { return m_NodeName; }
            set { m_NodeName = value; }
        }

        /// <summary>
        /// 正常显示图像
        /// </summary>
        public string NormalImg
        {
            get { return m_NormalImg; }
        }

        /// <summary>
        /// 反白显示图像
        /// </summary>
        public string ReversedImg
        {
            get { return m_ReversedImg; }
        }

        /// <summary>
        /// 显示颜色
        /// </summary>
        public long Color
        {
            get { return m_Color; }
        }

        /// <summary>
        /// 显示高度
        /// </summary>
        public double Height
        {
            get { return m_Height; }
        }

        /// <summary>
        /// 显示宽度
        /// </summary>
        public double Width
        {
            get { return m_Width; }
        }

        /// <summary>
        /// 字体号
        /// </summary>
        public long FontSize
        {
            get { return m_FontSize; }
        }

        /// <summary>
        /// 正常显示图像源
        /// </summary>
        public byte[] NormalImgBinary
        {
            get { return m_NormalImgBinary; }
            set{ m_NormalImgBinary = value; }
        }

        /// <summary>
        /// 反白显示图像源
        /// </summary>
        public byte[] ReversedImgBinary
        {
            get { return m_ReversedImgBinary; }
        }

        /// <summary>
        /// 字体高度
        /// </summary>
        public double FontHeight
        {
            get { return m_FontHeight; }
        }

        /// <summary>
        /// 字体宽度
        /// </summary>
        public double FontWidth
        {
            get { return m_FontWidth; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return m_Remark; }
        }
    }

    #endregion
}
