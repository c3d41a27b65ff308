using System;
using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.ClipOutOper
{
    /// <summary>
    /// Map output request covering fixed-size or scale-based export, quick clip by region and full
    /// layout with frame, titles and link table.
    /// </summary>
    [Serializable]
    public class PwOutPutOpr:BaseSerialOper
    {
        //出图参数
        public int outType;              //出图类型   0:定大小   1：按比例尺
        /// <summary>
        /// Integer flag kept alongside outType; both select size-based or scale-based output.
        /// </summary>
        public int bSizeBy;              //按大小输出或按比例尺输出
        public int lScale;               //比例尺
        public int prW;                  //印区宽
        public int prH;                  //印区高

        /// <summary>
        /// Ratio of printed width to ground width, both in metres; a 0.5 m print of a 500 m map
        /// area gives 0.001.
        /// </summary>
        public double dScale;           //出图比例，印图宽度（m）/地图宽度（m）
        public int dpi;                  //出图dpi

        /// <summary>
        /// When true, the quick-clip region and layer fields below describe what is cut.
        /// </summary>
        public bool bRapidOut;          //是否为快速截取

        //快截区域
        /// <summary>
        /// 快截区域类型 1：范围框	2：圆形区域 3：单个线段		4：多边形区域
        /// </summary>
        public int rType;               //快截区域类型

        /// <summary>
        /// 范围框&线段
        /// </summary>
        public D_Rect rect;             //范围框

        /// <summary>
        /// 圆型区域
        /// </summary>
        public D_Dot center;            //圆心
        /// <summary>
        /// 圆型区域
        /// </summary>
        public double rad;              //半径
        /// <summary>
        /// 多边形区域
        /// </summary>
        public int lenPoly;             //多边形点共有多少个
        /// <summary>
        /// 多边形区域
        /// </summary>
        public List<D_Dot> pPolyXy;     //多边形点集合

        //快截图层
        /// <summary>
        /// 快截图层，图层数量
        /// </summary>
        public int count;               //图层数量
        /// <summary>
        /// 快截图层，图层集合
        /// </summary>
        public List<PwQueryLayer> dataLst;              //图层集合
   
        //完整出图要素
        public int bMapFrame;                   //输出图框
        /// <summary>
        /// Layout switches for the full map use int flags rather than bool.
        /// </summary>
        public int bLabelText;                  //输出图面文字 
        public int bScaleText;                  //输出比例尺
        public int nUnit;                       //比例尺单位
        public string strCaption;               //标题
        public string strSubhead;               //副标题
        public string strSecurity;              //密级
        public string strAuthority;             //制表机关
        public string strSource;                //资料来源
        public string strPerson;                //制表时间
  
        //链细表
        public string strLinkTable;             //链细表字段
        /// <summary>
        /// Int flag choosing whether strLinkTable is taken as typed in by hand.
        /// </summary>
        public int bManualLinkTable;            //是否手动录入链细表

        //分幅出图
        public string strMutPolygon;            //分幅多边形
    }
    
}
