/*
 * Applies planar four-parameter and spatial seven-parameter similarity transforms to coordinates,
 * and inverts them. Parameter sets are plain field holders deriving from the abstract Param.
 * ParamTransTool picks the model by the runtime type of the object it is given, builds an offset
 * vector, a 1×1 scale of 1 + m and rotation matrices as NNMatrix values, and combines them. Only
 * FourParam and SevenParam are handled; any other subtype, or a null param, reaches the "No
 * Implement" exception.
 */
using System;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans
{
    public abstract class Param
    {
        public double x_move;
        public double y_move;
        public double lon_off;
        public double lat_off;
    }

    /// <summary>
    /// angle is in arcseconds and m is added to 1 to give the scale; x_off and y_off are the
    /// translation in output units.
    /// </summary>
    public class FourParam : Param
    {
        public double x_off;
        public double y_off;
        public double m;
        public double angle;
    }

    /// <summary>
    /// Unlike FourParam, the three angles go straight into Math.Sin and Math.Cos, so they are
    /// radians; m again gives scale 1 + m.
    /// </summary>
    public class SevenParam:Param
    {
        public double x_off;
        public double y_off;
        public double z_off;
        public double x_angle;
        public double y_angle;
        public double z_angle;
        public double m;
    }

    public class SixParam: Param
    {
        public double x0_local;
        public double y0_local;
        public double x0_gps;
        public double y0_gps;
        public double angle;
        public double m;
    }

    public class SevenFourParam:Param
    {
        public double x_off7;
        public double y_off7;
        public double z_off7;
        public double x_angle7;
        public double y_angle7;
        public double z_angle7;
        public double m7;
        public double x_off4;
        public double y_off4;
        public double m4;
        public double angle4;
    }

    public class TwoParam : Param
    {
        public double x_off;
        public double y_off;
    }

    public class WGS84Off : Param
    {
    }

    public class ParamTransTool
    {
        /// <summary>
        /// Forward transform that overwrites the caller's x, y, z with the result of the
        /// out-parameter overload.
        /// </summary>
        public static void ParamTrans(Param param, ref double x, ref double y, ref double z)
        {
            double x1, y1, z1;
            ParamTrans(param, x, y, z, out x1, out y1, out z1);
            x = x1;
            y = y1;
            z = z1;
        }

        public static void ParamTrans(Param param, double x, double y, double z, out double x1, out double y1, out double z1)
        {
            if (param is FourParam) //四参数模型
            {
                FourParam fp = (FourParam)param;
                NNMatrix Xt = new NNMatrix(2, 1);    
                Xt.Matrix[0, 0] = fp.x_off;
                Xt.Matrix[1, 0] = fp.y_off;
                NNMatrix K = new NNMatrix(1, 1);       
                K.Matrix[0, 0] = 1 + fp.m;
                // Converts arcseconds to radians: angle = 3600 gives c = π/180, one degree.
                double c = fp.angle * Math.PI / 180 / 3600;
                NNMatrix R = new NNMatrix(2, 2);
                // Counter-clockwise rotation by c: x' = x·cos c − y·sin c, y' = x·sin c + y·cos c.
                R.Matrix = new double[,] { { Math.Cos(c) , -Math.Sin(c)}, { Math.Sin(c) ,  Math.Cos(c)} };

                NNMatrix X = new NNMatrix(2, 1);
                X.Matrix[0, 0] = x;
                X.Matrix[1, 0] = y;
                NNMatrix result = new NNMatrix(2, 1);

                // The order is rotate, scale, translate: x1 = (1 + m)(x cos c − y sin c) + x_off.
                // With angle 0 and m 0, x = 10 and x_off = 5 give x1 = 15. z passes through
                // untouched.
                X = R * X;
                X = X * K;
                result = X + Xt;

                x1 = result.Matrix[0, 0];
                y1 = result.Matrix[1, 0];
                z1 = z;
            }
            else if (param is SevenParam) //七参数模型
            {
                SevenParam sp = (SevenParam)param;
                NNMatrix X = new NNMatrix(3, 1);
                X.Matrix[0, 0] = x;
                X.Matrix[1, 0] = y;
                X.Matrix[2, 0] = z;
                NNMatrix Xt = new NNMatrix(3, 1);
                Xt.Matrix[0, 0] = sp.x_off;
                Xt.Matrix[1, 0] = sp.y_off;
                Xt.Matrix[2, 0] = sp.z_off;
                NNMatrix result = new NNMatrix(3, 1);

                NNMatrix K = new NNMatrix(1, 1);
                K.Matrix[0, 0] = 1 + sp.m;
                NNMatrix R = new NNMatrix(3, 3);
                // R rotates about the x axis, Ry about y and Rz about z, each by the raw angle in
                // radians.
                R.Matrix = new double[,] { { 1, 0,  0 }, {0, Math.Cos(sp.x_angle),  Math.Sin(sp.x_angle)}, {0, -Math.Sin(sp.x_angle),  Math.Cos(sp.x_angle)} };
                NNMatrix Ry = new NNMatrix(3, 3);
                Ry.Matrix = new double[,] { { Math.Cos(sp.y_angle) , 0, -Math.Sin(sp.y_angle)}, {0, 1 , 0}, { Math.Sin(sp.y_angle), 0 ,  Math.Cos(sp.y_angle)} };
                NNMatrix Rz = new NNMatrix(3, 3);
                Rz.Matrix = new double[,] { { Math.Cos(sp.z_angle) , Math.Sin(sp.z_angle) , 0}, { -Math.Sin(sp.z_angle) ,  Math.Cos(sp.z_angle ), 0}, {0 , 0 , 1} };
                NNMatrix RR = new NNMatrix(3, 3);
                // The combined rotation is RR = Rz·Ry·R, so the x-axis rotation acts on the point
                // first and the z-axis rotation last.
                RR = Rz * Ry;
                RR = RR * R;
                
                // Scale, then rotate, then translate: result = RR·(1 + m)·X + offset. Because the
                // scale is a single number, swapping the first two steps gives the same values.
                X = X * K;
                X = RR * X;
                result = X + Xt;

                x1 = result.Matrix[0, 0];
                y1 = result.Matrix[1, 0];
                z1 = result.Matrix[2, 0];
            }
            else
            {
                throw new Exception("No Implement");
            }
        }

        /// <summary>
        /// Inverse of ParamTrans for the same parameter object. It undoes the forward steps in
        /// reverse order, so a forward then reverse pass returns the input up to rounding.
        /// </summary>
        public static void ParamTransReverse(Param param, double x, double y, double z, out double x1, out double y1, out double z1)
        {
            if (param is FourParam) //四参数模型
            {
                FourParam fp = (FourParam)param;
                NNMatrix Xt = new NNMatrix(2, 1);
                Xt.Matrix[0, 0] = -fp.x_off;
                Xt.Matrix[1, 0] = -fp.y_off;
                NNMatrix K = new NNMatrix(1, 1);
                // The scale is inverted here. With m = −1, 1 + m is zero and K is infinite, so the
                // results become infinite or NaN.
                K.Matrix[0, 0] = 1 / (1 + fp.m);
                double c = fp.angle * Math.PI / 180 / 3600;
                NNMatrix R = new NNMatrix(2, 2);
                // Transpose of the forward rotation, that is, rotation by −c.
                R.Matrix = new double[,] { { Math.Cos(c), Math.Sin(c) }, { -Math.Sin(c), Math.Cos(c) } };

                NNMatrix X = new NNMatrix(2, 1);
                X.Matrix[0, 0] = x;
                X.Matrix[1, 0] = y;
                NNMatrix result = new NNMatrix(2, 1);

                // Subtracts the offset, divides by the scale, then rotates back.
                X = X + Xt;
                X = X * K;
                result = R * X;

                x1 = result.Matrix[0, 0];
                y1 = result.Matrix[1, 0];
                z1 = z;
            }
            else if (param is SevenParam) //七参数模型
            {
                SevenParam sp = (SevenParam)param;
                NNMatrix X = new NNMatrix(3, 1);
                X.Matrix[0, 0] = x;
                X.Matrix[1, 0] = y;
                X.Matrix[2, 0] = z;
                NNMatrix Xt = new NNMatrix(3, 1);
                Xt.Matrix[0, 0] = -sp.x_off;
                Xt.Matrix[1, 0] = -sp.y_off;
                Xt.Matrix[2, 0] = -sp.z_off;
                NNMatrix result = new NNMatrix(3, 1);

                NNMatrix K = new NNMatrix(1, 1);
                K.Matrix[0, 0] = 1 / (1 + sp.m);
                NNMatrix R = new NNMatrix(3, 3);
                // Each matrix uses the negated angle, which makes it the transpose of its forward
                // counterpart.
                R.Matrix = new double[,] { { 1, 0, 0 },  {0, Math.Cos(-sp.x_angle), Math.Sin(-sp.x_angle)}, {0, -Math.Sin(-sp.x_angle),  Math.Cos(-sp.x_angle)} };
                NNMatrix Ry = new NNMatrix(3, 3);
                Ry.Matrix = new double[,] {  {Math.Cos(-sp.y_angle) , 0,  -Math.Sin(-sp.y_angle)}, {0, 1,  0}, { Math.Sin(-sp.y_angle) , 0,  Math.Cos(-sp.y_angle)} };
                NNMatrix Rz = new NNMatrix(3, 3);
                Rz.Matrix = new double[,] { { Math.Cos(-sp.z_angle), Math.Sin(-sp.z_angle), 0}, { -Math.Sin(-sp.z_angle),  Math.Cos(-sp.z_angle) ,  0}, { 0, 0, 1} };
                NNMatrix RR = new NNMatrix(3, 3);
                // The product order R·Ry·Rz reverses the forward Rz·Ry·R, so RR is the exact
                // inverse of the forward rotation.
                RR = R * Ry;
                RR = RR * Rz;

                X = X + Xt;
                X = RR * X;
                X = X * K;
                result = X;

                x1 = result.Matrix[0, 0];
                y1 = result.Matrix[1, 0];
                z1 = result.Matrix[2, 0];
            }
            else
            {
                throw new Exception("No Implement");
            }
        }
    }
}
