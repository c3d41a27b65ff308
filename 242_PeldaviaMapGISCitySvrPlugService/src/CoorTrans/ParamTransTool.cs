/*
 * Applies a planar four-parameter or spatial seven-parameter coordinate transformation described
 * by a Param object, and its inverse, by building NNMatrix objects and multiplying them. The
 * branch is chosen from the runtime type of param, and any other Param type throws. The
 * four-parameter branch changes only x and y and passes z through. Its angle is given in arc
 * seconds, while the seven-parameter angles go straight into Math.Cos and Math.Sin as radians. The
 * scale is applied as 1 + m, so m is a fraction, not a factor. The ref overload wraps the out
 * overload.
 */
using System;
using CityServer.Lawer.CivCoorTrans.supportClasses;  // 048's NNMatrix

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans
{
    /// <summary>
    /// 使用坐标转换参数进行位置转换的工具类
    /// </summary>
    public class ParamTransTool
    {
        /// <summary>
        /// 坐标转换（引用坐标转换参数）
        /// </summary>
        /// <param name="param">坐标转换参数</param>
        /// <param name="x">三维坐标向量x</param>
        /// <param name="y">三维坐标向量y</param>
        /// <param name="z">三维坐标向量z</param>
        public static void ParamTrans(Param param,ref double x, ref double y, ref double z)
        {
            double x1, y1, z1;
            // Results go to temporaries and are copied back afterwards, so x, y and z are never
            // overwritten while the calculation still needs their original values.
            ParamTrans(param, x, y, z, out x1, out y1, out z1);
            x = x1;
            y = y1;
            z = z1;
        }
        /// <summary>
        /// 坐标转换
        /// </summary>
        /// <param name="param">坐标转换参数</param>
        /// <param name="x">三维坐标向量x</param>
        /// <param name="y">三维坐标向量y</param>
        /// <param name="z">三维坐标向量z</param>
        /// <param name="x1">转换后的三维坐标向量x</param>
        /// <param name="y1">转换后的三维坐标向量y</param>
        /// <param name="z1">转换后的三维坐标向量z</param>
        public static void ParamTrans(Param param,double x, double y,double z, out  double x1,out  double y1,out  double z1)
        { 
            if (param is FourParam)
            {
                FourParam fp = (FourParam)param;
                //平动参数矩阵
                NNMatrix m1 = new NNMatrix(2, 1);
                m1.Matrix[0, 0] = fp.x_off;
                m1.Matrix[1, 0] = fp.y_off;
                //尺度因子矩阵
                NNMatrix m2 = new NNMatrix(1, 1);
                m2.Matrix[0, 0] = 1 + fp.m;
                //旋转参数矩阵
                double angle = fp.angle * Math.PI / 180 / 3600;
                NNMatrix m3 = new NNMatrix(2, 2);
                m3.Matrix = new double[2, 2] { 
                                            { Math.Cos(angle), -Math.Sin(angle) }
                                            , {Math.Sin(angle), Math.Cos(angle)}};
                //要转换坐标矩阵
                NNMatrix m4 = new NNMatrix(2, 1);
                m4.Matrix[0, 0] = x;
                m4.Matrix[1, 0] = y;
                //转换后的坐标矩阵
                NNMatrix m5 = new NNMatrix(2, 1);
                // Forward order is rotate, scale, translate, giving x1 = (1 + m)(x cos θ - y sin
                // θ) + x_off and y1 = (1 + m)(x sin θ + y cos θ) + y_off; with θ = 0, m = 0 and
                // x_off = 10, x1 = x + 10.
                m4 = m3 * m4;
                // Multiplying the 2×1 vector by the 1×1 matrix scales both components by 1 + m.
                m4 = m4 * m2;
                m5 = m4 + m1;

                x1 = m5.Matrix[0, 0];
                y1 = m5.Matrix[1, 0];
                // A four-parameter transformation is planar, so height passes through unchanged.
                z1 = z;
    
            }
            else if (param is SevenParam)
            {
                SevenParam sp = (SevenParam)param;
                //要转换坐标向量
                NNMatrix m1 = new NNMatrix(3,1);
                m1.Matrix[0, 0] = x;
                m1.Matrix[1, 0] = y;
                m1.Matrix[2, 0] = z;
                //平动参数矩阵
                NNMatrix m2 = new NNMatrix(3, 1);
                m2.Matrix[0, 0] = sp.x_off;
                m2.Matrix[1, 0] = sp.y_off;
                m2.Matrix[2, 0] = sp.z_off;
                //尺度因子矩阵
                NNMatrix m3 = new NNMatrix(3, 1);
                NNMatrix m4 = new NNMatrix(1, 1);
                m4.Matrix[0, 0] = 1 + sp.m;
                //旋转参数矩阵
                NNMatrix m5 = new NNMatrix(3, 3);
                m5.Matrix = new double[3, 3] { { 1, 0, 0 }
                                               , { 0, Math.Cos(sp.x_angle), Math.Sin(sp.x_angle) }
                                               , { 0, -Math.Sin(sp.x_angle), Math.Cos(sp.x_angle) } };
                NNMatrix m6 = new NNMatrix(3, 3);
                m6.Matrix = new double[3, 3] { { Math.Cos(sp.y_angle), 0, -Math.Sin(sp.y_angle) }
                                               , { 0, 1, 0 }
                                               , { Math.Sin(sp.y_angle), 0, Math.Cos(sp.y_angle) } };

                NNMatrix m7 = new NNMatrix(3, 3);
                m7.Matrix = new double[3, 3] { { Math.Cos(sp.z_angle), Math.Sin(sp.z_angle) ,0}
                                               , {-Math.Sin(sp.z_angle),  Math.Cos(sp.z_angle)  , 0  }
                                               , { 0, 0, 1 } };
                //要转换坐标矩阵                        
                NNMatrix m8 = new NNMatrix(3, 3);
                // The combined rotation is R = Rz·Ry·Rx, so the x-axis rotation acts on the vector
                // first; this order must match the inverse in ParamTransReverse.
                m8 = m7 *m6 * m5; 
                //转换后的坐标矩阵
                m1 = m1 * m4;
                m1 = m8 * m1;
                m1 = m1 + m2;

                x1 = m1.Matrix[0, 0];
                y1 = m1.Matrix[1, 0];
                z1 = m1.Matrix[2, 0];
            }
            else {
                // Types other than FourParam and SevenParam throw here, including a null param.
                throw new Exception("No Implement");
            }
        }
        /// <summary>
        /// 逆坐标转换
        /// </summary>
        /// <param name="param">坐标转换参数</param>
        /// <param name="x">三维坐标向量x</param>
        /// <param name="y">三维坐标向量y</param>
        /// <param name="z">三维坐标向量z</param>
        /// <param name="x1">转换后的三维坐标向量x</param>
        /// <param name="y1">转换后的三维坐标向量y</param>
        /// <param name="z1">转换后的三维坐标向量z</param>
        public static void ParamTransReverse(Param param, double x, double y, double z, out double x1, out double y1, out double z1)
        {
            // Undoes the forward steps in reverse order: subtract the translation, divide by the
            // scale, then rotate by the opposite angle.
            if (param is FourParam)
            {
                FourParam fp = (FourParam)param;
                //平动参数矩阵
                NNMatrix m1 = new NNMatrix(2, 1);
                m1.Matrix[0,0] = -fp.x_off;
                m1.Matrix[1,0] = -fp.y_off;
                //尺度因子矩阵
                NNMatrix m2 = new NNMatrix(1, 1);
                // m must not be -1, because 1 + m would be zero and the factor would become
                // infinity.
                m2.Matrix[0,0]=1/(1+fp.m);
                //旋转矩阵
                double angle = fp.angle * Math.PI / 180 / 3600;
                NNMatrix m3 = new NNMatrix(2, 2);
                // This matrix is the transpose of the forward rotation matrix, and for a rotation
                // the transpose is its inverse.
                m3.Matrix = new double[2, 2] { 
                                            { Math.Cos(angle),Math.Sin(angle)}
                                            ,{-Math.Sin(angle),  Math.Cos(angle)} };
                //要转换坐标矩阵
                NNMatrix m4 = new NNMatrix(2, 1);
                m4.Matrix[0,0]=x;
                m4.Matrix[1,0]=y;
                NNMatrix m5 = new NNMatrix(2, 1);
                //转换后的坐标矩阵
                m4 = m4+m1;
                m4 = m4 * m2;
                m5 = m3*m4;
                x1 = m5.Matrix[0, 0];
                y1 = m5.Matrix[1, 0];
                z1 = z;
            }
            else if (param is SevenParam)
            {
                SevenParam sp = (SevenParam)param;
                //要转换坐标向量
                NNMatrix m1 = new NNMatrix(3, 1);
                m1.Matrix[0, 0] = x;
                m1.Matrix[1, 0] = y;
                m1.Matrix[2, 0] = z;
                //平动参数矩阵
                NNMatrix m2 = new NNMatrix(3, 1);
                m2.Matrix[0, 0] = -sp.x_off;
                m2.Matrix[1, 0] = -sp.y_off;
                m2.Matrix[2, 0] = -sp.z_off;
                //尺度因子矩阵
                NNMatrix m3 = new NNMatrix(3, 1);
                NNMatrix m4 = new NNMatrix(1, 1);
                m4.Matrix[0, 0] = 1 / (1 + sp.m);
                //旋转参数矩阵
                NNMatrix m5 = new NNMatrix(3, 3);
                // Each axis matrix here uses the negated angle, and they are composed in the
                // reverse order of the forward case.
                m5.Matrix = new double[3, 3] { { 1, 0, 0 }
                                               , { 0, Math.Cos(-sp.x_angle), Math.Sin(-sp.x_angle) }
                                               , { 0, -Math.Sin(-sp.x_angle), Math.Cos(-sp.x_angle) } };
                NNMatrix m6 = new NNMatrix(3, 3);
                m6.Matrix = new double[3, 3] { { Math.Cos(-sp.y_angle), 0, -Math.Sin(-sp.y_angle) }
                                               , { 0, 1, 0 }
                                               , { Math.Sin(-sp.y_angle), 0, Math.Cos(-sp.y_angle) } };

                NNMatrix m7 = new NNMatrix(3, 3);
                m7.Matrix = new double[3, 3] { { Math.Cos(-sp.z_angle), Math.Sin(-sp.z_angle), 0 }
                                               , {-Math.Sin(-sp.z_angle),  Math.Cos(- sp.z_angle)  , 0  }
                                               , { 0, 0, 1 } };
                //要转换坐标矩阵                        
                NNMatrix m8 = new NNMatrix(3, 3);
                // Each negated-angle axis matrix is the inverse of its forward counterpart, so
                // Rx⁻¹·Ry⁻¹·Rz⁻¹ is the inverse of the forward Rz·Ry·Rx.
                m8 = m5 * m6 * m7; 
                //转换后的坐标矩阵
                m1 = m1 + m2;
                m1 = m8 * m1;
                m1 = m1 * m4;

                x1 = m1.Matrix[0, 0];
                y1 = m1.Matrix[1, 0];
                z1 = m1.Matrix[2, 0];
            }
            else
            {
                throw new Exception("No Implement");
            }
        }
    }
}
