/*
 * Supplies the plain geometry and annotation classes that are serialized into server requests:
 * Dot_2D points, a Rect made of two of them, an integer point and an annotation holder. All state
 * lives in public fields so that XmlSerializer can read and write it.
 */
using System;
using System.Xml.Serialization;

namespace GeoIntelligenceServer.ImsBaseOper
{
    //矩形
    /// <summary>
    /// 二维矩形类
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Dot_2D))]
    public class Rect : IWebGeometryBase
    {
        public Dot_2D LeftLow;
        public Dot_2D RightTop;

        public Rect()
        {
        }

        /// <summary>
        /// Keeps references to a and b, so later changes to those points are visible through this
        /// Rect. SetValue behaves the same way.
        /// </summary>
        public Rect(Dot_2D a, Dot_2D b)
        {
            LeftLow = a;
            RightTop = b;
        }

        /// <summary>
        /// Allocates two new Dot_2D objects, so this Rect shares nothing with the caller. IMSGetMap
        /// passes the BBOX values in xmin, ymin, xmax, ymax order.
        /// </summary>
        public Rect(Double xmin, Double ymin, Double xmax, Double ymax)
        {
            LeftLow = new Dot_2D();
            RightTop = new Dot_2D();
            LeftLow.X = xmin;
            LeftLow.Y = ymin;
            RightTop.X = xmax;
            RightTop.Y = ymax;
        }

        public override WebGeomType GetGeomType()
        {
            return WebGeomType.Rect;
        }


        /// <summary>
        /// 设置二维矩形的左下角点和右上角点
        /// </summary>
        /// <param name="a">设置二维矩形的左下角点</param>
        /// <param name="b">设置二维矩形的右上角点</param>
        public void SetValue(Dot_2D a, Dot_2D b)
        {
            LeftLow = a;
            RightTop = b;
        }

        public override string ToString()
        {
            const string str1 = "CSRect被调用," + "设置二维矩形的左下角点:{0}" + "设置二维矩形的右上角点{1}";
            return string.Format(str1, LeftLow, RightTop);
        }
    }

    /// <summary>
    /// 整数二维点类
    /// </summary>
    [Serializable]
    public class Idot_2D
    {
        public Int32 X;
        public Int32 Y;

        public Idot_2D()
        {
            
        }

        /// <summary>
        /// The casts truncate toward zero, so (2.9, -2.9) becomes (2, -2). A double outside the
        /// Int32 range gives an unspecified value in an unchecked context.
        /// </summary>
        public Idot_2D(Double a, Double b)
        {
            X = (Int32)a;
            Y = (Int32)b;
        }
    }

    /// <summary>
    /// 二维点类
    /// </summary>
    [Serializable]
    public class Dot_2D
    {
        public double X;
        public double Y;
        public Dot_2D()
        {
        }

        public Dot_2D(double a, double b)
        {
            X = a;
            Y = b;
        }

        public void GetXY(out double x, out double y)
        {
            x = X;
            y = Y;
        }

        public void SetXY(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
    /// <summary>
    /// 标注文本字符串收尾处理类
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(CAnnoString))]
    public class CAnnoChar : IWebGraphicsInfo
    {
        public const string ESTRING = "";
        public string[] BetweenStrArr; //每一项记录一个合并在一起的字符之间的符号，最后一项跑龙套
        public CAnnoString[] Str;
        public int Length; //字数

        /// <summary>
        /// Virtual, so a derived class can report a different kind. The base class reports LinInfo.
        /// </summary>
        public virtual GInfoType GetInfoType()
        {
            return GInfoType.LinInfo;
        }

    }
}
