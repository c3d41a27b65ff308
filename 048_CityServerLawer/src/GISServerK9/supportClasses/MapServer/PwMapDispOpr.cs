using System;
namespace CityServer.Lawer.GISServerK9.supportClasses.MapServer
{
    /// <summary>
    /// Map display request.
    /// </summary>
    [System.Serializable]
    public class PwMapDispOpr: BaseSerialOper
    {
       /// <summary>
        /// 地图显示范围，默认初始化范围，在需要时可以扩大框的边界
        /// </summary>
        public D_Rect rcBox;
        /// <summary>
        /// 查询框的坐标系ID，为0时表示坐标系与地图坐标系一致
        /// </summary>
        public int nBBoxSR;
        /// <summary>
        /// "1,0,1,1...."--长度与图层个数一致。
        /// </summary>
        public string strLayerState;
        /// <summary>
        /// "5,freegisadmin.DLTB,0,空间点，未知,%3""
        /// --长度等与动态图层个数5,102504，0，非空间关系，freegisadmin.表名，图层描述;
        /// </summary>
        public string strLayerDefs;
        /// <summary>
        /// 输出地图的宽度
        /// </summary>
        public int nWidth;
        /// <summary>
        /// 输出地图的高度
        /// </summary>
        public int nHeight;
        /// <summary>
        /// 输出地图的格式类型
        /// </summary>
        public string strImgType;
        /// <summary>
        /// 地图背景是否透明
        /// </summary>
        public int nTransparent;
        /// <summary>
        /// 预留字段
        /// </summary>
        public int nDpi;
        /// <summary>
        /// 预留字段
        /// </summary>
        public int bDynDispLabel;
        /// <summary>
        /// "1,3,空间关系查询,freegisadmin.光缆线,1,window(600,500,3200,2500),];
        /// --比例尺类型，方案索引，方案说明，对应的图层SDE层全名，对应的图层ID，是否显示当前图层的主题（专题图风格），专题图的转化语句（老版软件里主题图的拼写格式）
        /// </summary>
        public string strThemeState;
        /// <summary>
        /// 图层组合信息集合
        /// </summary>
        public PwQueryLayer[] DataLst;
        /// <summary>
        /// 图层组合信息个数
        /// </summary>
        public int nCount;
        /// <summary>
        /// 注记串
        /// </summary>
        public string strAnnotation;
    }
}
