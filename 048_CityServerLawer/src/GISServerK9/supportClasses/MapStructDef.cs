/*
 * Serializable classes made only of public fields plus a few copy helpers. BaseSerialOper holds
 * the fields every operation shares, and GisSvrInfo and each Pw class inherit them and add their
 * own. PwQueryOpr combines a list of PwQueryLayer entries with a D_Rect, a D_Dot center, dRad and
 * a D_Dot list in pPolyXY. D_Dot and D_Rect copy coordinates from MapPoint and Extent, and
 * PwPicInfo can be rebuilt from XML-serialized bytes.
 */
using System;
using System.Collections.Generic;
using CityServer.DataTypes;

namespace CityServer.Lawer.GISServerK9.supportClasses
{
    [Serializable]
    public class BaseSerialOper
    {
        public string opName;
        public string IP;
        public string log;
        public string psw;
        public string mapName;

        public string IOStr;

        public string url;       
    }

    /// <summary>
    /// 点对象
    /// </summary>
    [Serializable]
    public class D_Dot
    {
        public double x;

        public double y;

        /// <summary>
        /// Only x and y are copied from the MapPoint, and a null argument throws
        /// NullReferenceException.
        /// </summary>
        public static D_Dot fromMapPoint(MapPoint mapPoint)
        {
            var dot = new D_Dot();
            dot.x = mapPoint.x;
            dot.y = mapPoint.y;
            return dot;
        }
    }

    /// <summary>
    /// Rect结构
    /// </summary>
    [Serializable]
    public class D_Rect
    {
        public double xmin;

        public double ymin;

        public double xmax;

        public double ymax;

        /// <summary>
        /// The four bounds are copied field by field, and the extent's spatial reference is not
        /// carried over.
        /// </summary>
        public static D_Rect fromExtent(Extent extent)
        {
            var dot = new D_Rect();
            dot.xmin = extent.xmin;
            dot.ymin = extent.ymin;
            dot.xmax = extent.xmax;
            dot.ymax = extent.ymax;
            return dot;
        }
    }
    [Serializable]
    public class GisSvrInfo : BaseSerialOper
    {
        public int Port;
        public int ProcessNum;
        public int SelfWork;
        public double DelayTime;
        public int bWriteOprLog;
        public int bWriteErrLog;
        public int bWriteExcLog;
        public int bWriteSocketLog;
    }


    /// <summary>
    ///  PwFileInfo结构
    /// </summary>
    [Serializable]
    public class PwFileInfo : BaseSerialOper
    {
        public string Name;
        public int Len;
        public string Files;
        public int ZFlg;
    }

    /// <summary>
    ///  PwObjectData结构
    /// </summary>
    [Serializable]
    public class PwObjectData : BaseSerialOper
    {
        public int layerid;
        public int OID;
    }

    /// <summary>
    ///  PwQueryLayer结构
    /// </summary>
    [Serializable]
    public class PwQueryLayer : BaseSerialOper
    {
        public int layerid;     //图层id
        public string strCondition; //查询条件
        public string customfields;//定制字段
        public string strSort; //排序字段
        public int bSortType;//排序方式
        public string strFeatureIDs;//定制FeatureID
        public int nIndex;//起始索引
        public int nSIndex;//计数索引
        public int nRcdNum;//记录条数
        public int bRtnAll;//是否返回分析记录
        public string strExtPara;//外部参数
        public int nExtPara;//外部参数
        public int dataType;//类型
        public int subLayer;//是否查询子层
    }
    /// <summary>
    /// PwLayerData结构
    /// </summary>
    [Serializable]
    public class PwLayerData : BaseSerialOper
    {
        public int layerid;
    }

    [Serializable]
    public class PwQueryOpr : BaseSerialOper
    {
        public int nCount;
        public List<PwQueryLayer> DataLst;
        public int nQueryType;
        public int nGeomType;
        public D_Rect rect;
        public D_Dot center;
        public double dRad;
        public int nPolyLen;
        public List<D_Dot> pPolyXY;
        /// <summary>
        /// A new instance starts with bRcdFlg set to 1 and bAuxFlg, bSpaceFlg, bMediaFlg, bIsExport
        /// and nExtPara set to 0. The other fields keep their type defaults.
        /// </summary>
        public int bAuxFlg = 0;
        public int bSpaceFlg = 0;
        public int bMediaFlg = 0;
        public int bRcdFlg = 1;
        public int bIsExport = 0;
        public int nExtPara = 0;
        public string strExtPara;
    }

    [Serializable]
    public class PwPicInfo : BaseSerialOper
    {
        public string strName;
        public int nLen;
        public double XMin;
        public double YMin;
        public double XMax;
        public double YMax;
        public double x0;
        public double y0;
        public double dRate;

        public static PwPicInfo fromByteArray(byte[] byteArray)
        {
            // This delegates to XmlSerialization.DeserializerXml. A null result, or an object of
            // another type through the as cast, gives null instead of an exception.
            var instance = XmlSerialization.DeserializerXml(byteArray, typeof(PwPicInfo));
            if (instance == null)
            {
                return null;
            }

            return instance as PwPicInfo;
        }
    }
}
