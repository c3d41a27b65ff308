/*
 * Builds triangle meshes for tubes, fittings, pits, lids, perforated blocks, valve parts and
 * troughs, and provides the vector, 4x4 matrix, plane and intersection routines those builders
 * share. Each mesh builder returns a double[rows, n] in which every column is one vertex and rows
 * 0–2 hold its position. Most builders put a normal in rows 3–5, and the 12-row outputs add
 * texture coordinates in rows 6–7 and four more per-vertex values in rows 8–11; for the generated
 * shapes, each consecutive triple of columns is one triangle. Shapes are usually laid out in a
 * local frame, with an axis along +Z or a profile in a coordinate plane, then placed by a matrix
 * chained with MM from SetTranslate, SetRotateD/SetRotateR and SetScale, while normals go through
 * Transpose(Inverse(m)). Composite builders call smaller ones and splice the columns in with
 * AddRange at offsets summed by Number, so every declared column count must equal what the writers
 * emit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.DataTypes;

namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// All members are static and work on plain arrays, and the class holds no instance state.
    /// Public builders allocate their own result arrays, while private helpers write into an array
    /// and a column offset handed to them by the caller.
    /// </summary>
    public class PipeModel
    {
        /// <summary>
        /// Absolute length tolerance shared by the whole class. Normalize, Normal, the rotation
        /// builders and several radius checks reject values at or below it, IsEqual compares
        /// against it, and the box test derives its near-parallel cutoff 1 - ep from it. The field
        /// is public and writable, so changing it shifts every one of these checks at once.
        /// </summary>
        public static double ep = 1e-06;
        /// <summary>
        /// Upper angle threshold in radians. AngleM is false at or above it, and the placement code
        /// treats an angle above it as two opposite directions, whose cross product is too short to
        /// serve as a rotation axis.
        /// </summary>
        public static double ep180R = 3.141418120664594;
        /// <summary>
        /// Lower angle threshold in radians. Angles below it are treated as already aligned, so the
        /// placement code builds no rotation for them and AngleM returns false.
        /// </summary>
        public static double ep0R = 0.0001745329251992742;

        //基础几何图形
        #region 三角面

        /// <summary>
        /// 画一个三角形，节点法向量需要自己指定
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <param name="n1"></param>
        /// <param name="n2"></param>
        /// <param name="n3"></param>
        /// <returns></returns>
        public static double[,] Triangle(double[] p1, double[] p2, double[] p3, double[] n1, double[] n2, double[] n3)
        {
            // Packs one triangle into a 12 x 3 block with one column per corner, in the order p1,
            // p2, p3. Rows 0–2 take the point, rows 3–5 take the matching normal, and rows 6–11
            // are zeroed so the texture and extra slots carry no data. Each point and normal needs
            // at least three elements, and only the first three are read.
            double[,] result = new double[12, 3];
            result[0, 0] = p1[0];
            result[1, 0] = p1[1];
            result[2, 0] = p1[2];
            result[3, 0] = n1[0];
            result[4, 0] = n1[1];
            result[5, 0] = n1[2];
            result[6, 0] = 0;
            result[7, 0] = 0;

            result[8, 0] = 0;
            result[9, 0] = 0;
            result[10, 0] = 0;
            result[11, 0] = 0;

            result[0, 1] = p2[0];
            result[1, 1] = p2[1];
            result[2, 1] = p2[2];
            result[3, 1] = n2[0];
            result[4, 1] = n2[1];
            result[5, 1] = n2[2];
            result[6, 1] = 0;
            result[7, 1] = 0;

            result[8, 1] = 0;
            result[9, 1] = 0;
            result[10, 1] = 0;
            result[11, 1] = 0;

            result[0, 2] = p3[0];
            result[1, 2] = p3[1];
            result[2, 2] = p3[2];
            result[3, 2] = n3[0];
            result[4, 2] = n3[1];
            result[5, 2] = n3[2];
            result[6, 2] = 0;
            result[7, 2] = 0;

            result[8, 2] = 0;
            result[9, 2] = 0;
            result[10, 2] = 0;
            result[11, 2] = 0;

            return result;
        }

        /// <summary>
        /// 根据三点画一个三角形，根据右手准则计算三个节点的法向量，法向量均相同
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <returns></returns>
        public static double[,] Triangle(double[] p1, double[] p2, double[] p3)
        {
            double[,] result = new double[12, 3];
            // The shared normal is CrossNN(p2 - p1, p3 - p1), the cross product of the two
            // normalized edges, so it points to the side from which p1, p2, p3 run
            // counter-clockwise. Its length is the sine of the angle at p1, not 1: edges (1,0,0)
            // and (0,1,0) give (0,0,1), but edges 60 degrees apart give a length of about 0.866.
            // Coincident points make Normalize throw.
            double[] v1 = Substract(p2, p1);
            double[] v2 = Substract(p3, p1);
            double[] n = CrossNN(v1, v2);

            return Triangle(p1, p2, p3, n, n, n);
        }

        /// <summary>
        /// 画一个圆柱，两端为圆面，圆面为多边形
        /// </summary>
        /// <param name="x1"></param>
        /// <param name="y1"></param>
        /// <param name="z1"></param>
        /// <param name="x2"></param>
        /// <param name="y2"></param>
        /// <param name="z2"></param>
        /// <param name="r"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public static double[,] Cylinder(double x1, double y1, double z1, double x2, double y2, double z2, double r, int num)
        {
            // An odd segment count is raised to the next even number, so 5 becomes 6; Joint,
            // Joint2 and BallValve round the same way before calling, so their values pass through
            // unchanged. The output has 12 * num columns: a fan of num triangles for each cap plus
            // two side triangles per segment, that is 3 + 3 + 6 vertices per segment.
            if (num % 2 == 1)
            {
                num++;
            }
            double[,] result = new double[6, 12 * num];
            // The method throws before writing any vertex if the radius is below ep, if the
            // segment count is still under 3 after rounding (so 1 and 2 both fail), or if the
            // endpoints are closer than ep.
            if (r < ep)
            {
                throw new Exception("半径非正值");
            }
            if (num < 3)
            {
                throw new Exception("分段数过小，至少为3");
            }
            double[] v = Vec3(x2 - x1, y2 - y1, z2 - z1);
            double h = Length(v);
            if (h < ep)
            {
                throw new Exception("圆柱高等于0");
            }
            //辅助计算
            double[,] edge1 = new double[4, num];
            double[,] edge2 = new double[4, num];
            //第一段投影到XY平面上
            //轴线与Z轴对齐
            for (int i = 0; i < num; i++)
            {
                // The start ring is first laid out around the origin in the XY plane, with its
                // axis on +Z. Vertex i sits at angle 2*pi*i/num, so with num = 4 the ring is
                // (r,0,0), (0,r,0), (-r,0,0), (0,-r,0). edge2 keeps the unit radial direction of
                // each vertex as its side normal, and row 3 of both arrays holds 1 so they can be
                // multiplied by 4x4 matrices.
                edge1[0, i] = r * Math.Cos(2 * Math.PI / num * i);
                edge1[1, i] = r * Math.Sin(2 * Math.PI / num * i);
                edge1[2, i] = 0.0;
                edge1[3, i] = 1.0;
                double[] p = Normalize(Vec3(edge1[0, i], edge1[1, i], edge1[2, i]));
                edge2[0, i] = p[0];
                edge2[1, i] = p[1];
                edge2[2, i] = p[2];
                edge2[3, i] = 1.0;
            }
            //顶面的旋转平移变换
            double[] after = Vec3(0.0, 0.0, 1.0);
            // The rotation that takes +Z onto the axis depends on the angle between them. Below
            // ep0R the ring only needs translating. Above ep180R the axis points down, and a turn
            // about X by that angle flips the ring. Otherwise the turn is about the cross product
            // of +Z and the axis, whose direction is defined only in this middle range.
            double thetar1 = AngleR(after, v);
            double[,] m1 = EMatrix(4);
            if (thetar1 < ep0R)
            {
                m1 = SetTranslate(x1, y1, z1);
            }
            else if (thetar1 > ep180R)
            {
                m1 = MM(SetTranslate(x1, y1, z1), SetRotateR(thetar1, 1.0, 0.0, 0.0));
            }
            else
            {
                double[] nv1 = CrossNN(after, v);
                m1 = SetRotateR(thetar1, nv1);
                // testv1 is where the first ring vertex, (r,0,0), lands after the rotation, and
                // testr1 is its angle to the rotation axis nv1. Both vectors are perpendicular to
                // the cylinder axis, so their cross product lies along that axis. The extra
                // rotation therefore only spins the ring about its own axis until vertex 0 lines
                // up with nv1, which fixes where the ring's seam falls for a given axis direction.
                double[] testv1 = Vec3(MV(m1, Vec4(edge1[0, 0], edge1[1, 0], edge1[2, 0], 1.0)));
                double testr1 = AngleR(testv1, nv1);
                if (AngleM(testr1))
                {
                    // The matrices apply right to left to a column vector: first the base
                    // rotation, then the spin, then the move to (x1, y1, z1).
                    m1 = MM(SetTranslate(x1, y1, z1), SetRotateR(testr1, CrossNN(testv1, nv1)), m1);
                }
                else
                {
                    m1 = MM(SetTranslate(x1, y1, z1), m1);
                }
            }
            edge1 = MM(m1, edge1);
            // Normals go through the inverse transpose of the placement. For a rotation followed
            // by a translation, that matrix has the rotation in its upper-left block and zeros in
            // the top three entries of its last column. Rows 0–2 of the result are therefore just
            // the rotated normals; the translation reaches only row 3, which is never copied out.
            edge2 = MM(Transpose(Inverse(m1)), edge2);

            //层级
            int n = 0;
            ////第二个面
            double[] nv4 = Normalize(v);
            double[,] edgeEnd = new double[4, num];
            for (int i = 0; i < num; i++)
            {
                // The end ring is the placed start ring shifted by the full height h along the
                // unit axis. Both rings therefore share one orientation, and vertex i of one ring
                // sits straight along the axis from vertex i of the other, which the side strip
                // relies on.
                edgeEnd[0, i] = edge1[0, i] + h * nv4[0];
                edgeEnd[1, i] = edge1[1, i] + h * nv4[1];
                edgeEnd[2, i] = edge1[2, i] + h * nv4[2];
                edgeEnd[3, i] = 1.0;
            }
            ////第一个面面
            double[] nv5 = Vec3(-nv4[0], -nv4[1], -nv4[2]);

            // Start cap: a fan of num triangles around (x1, y1, z1), each listed as centre, vertex
            // i+1, vertex i, with the reversed axis as a flat normal. The modulo closes the fan by
            // pairing the last vertex with vertex 0.
            for (int i = 0; i < num; i++)
            {
                int moveI = (i + 1) % num;
                result[0, n] = x1;
                result[1, n] = y1;
                result[2, n] = z1;
                result[3, n] = nv5[0];
                result[4, n] = nv5[1];
                result[5, n] = nv5[2];
                n++;

                result[0, n] = edge1[0, moveI];
                result[1, n] = edge1[1, moveI];
                result[2, n] = edge1[2, moveI];
                result[3, n] = nv5[0];
                result[4, n] = nv5[1];
                result[5, n] = nv5[2];
                n++;

                result[0, n] = edge1[0, i];
                result[1, n] = edge1[1, i];
                result[2, n] = edge1[2, i];
                result[3, n] = nv5[0];
                result[4, n] = nv5[1];
                result[5, n] = nv5[2];
                n++;
            }
            ////第二个面面
            for (int i = 0; i < num; i++)
            {
                int moveI = (i + 1) % num;
                result[0, n] = x2;
                result[1, n] = y2;
                result[2, n] = z2;
                result[3, n] = nv4[0];
                result[4, n] = nv4[1];
                result[5, n] = nv4[2];
                n++;

                result[0, n] = edgeEnd[0, i];
                result[1, n] = edgeEnd[1, i];
                result[2, n] = edgeEnd[2, i];
                result[3, n] = nv4[0];
                result[4, n] = nv4[1];
                result[5, n] = nv4[2];
                n++;

                result[0, n] = edgeEnd[0, moveI];
                result[1, n] = edgeEnd[1, moveI];
                result[2, n] = edgeEnd[2, moveI];
                result[3, n] = nv4[0];
                result[4, n] = nv4[1];
                result[5, n] = nv4[2];
                n++;
            }
            ////圆柱面
            for (int i = 0; i < num; i++)
            {
                int moveI = (i + 1) % num;
                result[0, n] = edge1[0, i];
                result[1, n] = edge1[1, i];
                result[2, n] = edge1[2, i];
                result[3, n] = edge2[0, i];
                result[4, n] = edge2[1, i];
                result[5, n] = edge2[2, i];
                n++;

                result[0, n] = edge1[0, moveI];
                result[1, n] = edge1[1, moveI];
                result[2, n] = edge1[2, moveI];
                result[3, n] = edge2[0, moveI];
                result[4, n] = edge2[1, moveI];
                result[5, n] = edge2[2, moveI];
                n++;

                result[0, n] = edgeEnd[0, i];
                result[1, n] = edgeEnd[1, i];
                result[2, n] = edgeEnd[2, i];
                result[3, n] = edge2[0, i];
                result[4, n] = edge2[1, i];
                result[5, n] = edge2[2, i];
                n++;

                result[0, n] = edge1[0, moveI];
                result[1, n] = edge1[1, moveI];
                result[2, n] = edge1[2, moveI];
                result[3, n] = edge2[0, moveI];
                result[4, n] = edge2[1, moveI];
                result[5, n] = edge2[2, moveI];
                n++;

                result[0, n] = edgeEnd[0, moveI];
                result[1, n] = edgeEnd[1, moveI];
                result[2, n] = edgeEnd[2, moveI];
                result[3, n] = edge2[0, moveI];
                result[4, n] = edge2[1, moveI];
                result[5, n] = edge2[2, moveI];
                n++;

                result[0, n] = edgeEnd[0, i];
                result[1, n] = edgeEnd[1, i];
                result[2, n] = edgeEnd[2, i];
                result[3, n] = edge2[0, i];
                result[4, n] = edge2[1, i];
                result[5, n] = edge2[2, i];
                n++;
            }
            return result;
        }

        public static double[,] Cylinder(double[] p1, double[] p2, double r, int num)
        {
            // Array form of the builder above; only the first three elements of each point are
            // read.
            return Cylinder(p1[0], p1[1], p1[2], p2[0], p2[1], p2[2], r, num);
        }
        /// <summary>
        /// 画一个圆柱，指定顶面圆心，半径，长度。以顶面圆心为原点生成UV
        /// </summary>
        /// <param name="x1"></param>
        /// <param name="y1"></param>
        /// <param name="z1"></param>
        /// <param name="x2"></param>
        /// <param name="y2"></param>
        /// <param name="z2"></param>
        /// <param name="r"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        private static double[,] Cylinder2(double x1, double y1, double z1, double x2, double y2, double z2, double r, int num)
        {
            // Uses the same validation, ring layout and placement as Cylinder but emits only the
            // side wall, so the array holds 6 * num columns instead of 12 * num.
            if (num % 2 == 1)
            {
                num++;
            }
            double[,] result = new double[6, 6 * num];
            if (r < ep)
            {
                throw new Exception("半径非正值");
            }
            if (num < 3)
            {
                throw new Exception("分段数过小，至少为3");
            }
            double[] v = Vec3(x2 - x1, y2 - y1, z2 - z1);
            double h = Length(v);
            if (h < ep)
            {
                throw new Exception("圆柱高等于0");
            }
            //辅助计算
            double[,] edge1 = new double[4, num];
            double[,] edge2 = new double[4, num];
            //第一段投影到XY平面上
            //轴线与Z轴对齐
            for (int i = 0; i < num; i++)
            {
                edge1[0, i] = r * Math.Cos(2 * Math.PI / num * i);
                edge1[1, i] = r * Math.Sin(2 * Math.PI / num * i);
                edge1[2, i] = 0.0;
                edge1[3, i] = 1.0;
                double[] p = Normalize(Vec3(edge1[0, i], edge1[1, i], edge1[2, i]));
                edge2[0, i] = p[0];
                edge2[1, i] = p[1];
                edge2[2, i] = p[2];
                edge2[3, i] = 1.0;
            }
            //顶面的旋转平移变换
            double[] after = Vec3(0.0, 0.0, 1.0);
            double thetar1 = AngleR(after, v);
            double[,] m1 = EMatrix(4);
            if (thetar1 < ep0R)
            {
                m1 = SetTranslate(x1, y1, z1);
            }
            else if (thetar1 > ep180R)
            {
                m1 = MM(SetTranslate(x1, y1, z1), SetRotateR(thetar1, 1.0, 0.0, 0.0));
            }
            else
            {
                double[] nv1 = CrossNN(after, v);
                m1 = SetRotateR(thetar1, nv1);
                double[] testv1 = Vec3(MV(m1, Vec4(edge1[0, 0], edge1[1, 0], edge1[2, 0], 1.0)));
                double testr1 = AngleR(testv1, nv1);
                if (AngleM(testr1))
                {
                    m1 = MM(SetTranslate(x1, y1, z1), SetRotateR(testr1, CrossNN(testv1, nv1)), m1);
                }
                else
                {
                    m1 = MM(SetTranslate(x1, y1, z1), m1);
                }
            }
            edge1 = MM(m1, edge1);
            edge2 = MM(Transpose(Inverse(m1)), edge2);
            //底面变换
            double[] nv4 = Normalize(v);
            double[,] edgeEnd = new double[4, num];
            for (int i = 0; i < num; i++)
            {
                edgeEnd[0, i] = edge1[0, i] + h * nv4[0];
                edgeEnd[1, i] = edge1[1, i] + h * nv4[1];
                edgeEnd[2, i] = edge1[2, i] + h * nv4[2];
                edgeEnd[3, i] = 1.0;
            }
            int n = 0;
            ////圆柱面
            n = 0;
            // This loop writes exactly the side strip of Cylinder, so for equal arguments the
            // output matches the last 6 * num columns of Cylinder. Joint uses it for the segment
            // that starts at the shared centre point.
            for (int i = 0; i < num; i++)
            {
                int moveI = (i + 1) % num;
                result[0, n] = edge1[0, i];
                result[1, n] = edge1[1, i];
                result[2, n] = edge1[2, i];
                result[3, n] = edge2[0, i];
                result[4, n] = edge2[1, i];
                result[5, n] = edge2[2, i];
                n++;

                result[0, n] = edge1[0, moveI];
                result[1, n] = edge1[1, moveI];
                result[2, n] = edge1[2, moveI];
                result[3, n] = edge2[0, moveI];
                result[4, n] = edge2[1, moveI];
                result[5, n] = edge2[2, moveI];
                n++;

                result[0, n] = edgeEnd[0, i];
                result[1, n] = edgeEnd[1, i];
                result[2, n] = edgeEnd[2, i];
                result[3, n] = edge2[0, i];
                result[4, n] = edge2[1, i];
                result[5, n] = edge2[2, i];
                n++;

                result[0, n] = edge1[0, moveI];
                result[1, n] = edge1[1, moveI];
                result[2, n] = edge1[2, moveI];
                result[3, n] = edge2[0, moveI];
                result[4, n] = edge2[1, moveI];
                result[5, n] = edge2[2, moveI];
                n++;

                result[0, n] = edgeEnd[0, moveI];
                result[1, n] = edgeEnd[1, moveI];
                result[2, n] = edgeEnd[2, moveI];
                result[3, n] = edge2[0, moveI];
                result[4, n] = edge2[1, moveI];
                result[5, n] = edge2[2, moveI];
                n++;

                result[0, n] = edgeEnd[0, i];
                result[1, n] = edgeEnd[1, i];
                result[2, n] = edgeEnd[2, i];
                result[3, n] = edge2[0, i];
                result[4, n] = edge2[1, i];
                result[5, n] = edge2[2, i];
                n++;
            }
            return result;
        }
        #endregion

        //组合几何图形

        #region 圆柱组合图形

        /// <summary>
        /// 画一个弯管三通，管道连接点储存在一个矩阵里
        /// </summary>
        /// <param name="p">管道中心点，从地面拉升的三角形顶点</param>
        /// <param name="pl">管段两端点，每一列是端点坐标，矩阵行数量表示端点个数</param>
        /// <param name="r1">连接口半径</param>
        /// <param name="h1">连接口高度</param>
        /// <param name="r2">管道半径</param>
        /// <param name="h2">牙子高度</param>
        /// <param name="num">正方形分段数</param>
        /// <returns></returns>
        public static double[,] Joint(double[] p, double[,] pl, double[] r1, double[] h1, double[] r2, double[] h2, int num)
        {
            // Builds one spoke per column of pl. Each spoke runs from the centre p toward that
            // column's point, and the spoke index selects the matching entries of r1, h1, r2 and
            // h2, so each of those arrays needs at least as many entries as pl has columns.
            if (num % 2 == 1)
            {
                num++;
            }
            // The spoke count is the number of columns of pl, each column holding one endpoint's
            // x, y and z. Each spoke reserves 18 * num columns: 12 * num for the capped short
            // cylinder and 6 * num for the open long one.
            int lplength = pl.GetLength(1);
            int n = 0;
            // Columns are laid out spoke after spoke. n keeps running across spokes, so each
            // spoke's block starts where the previous one ended.
            double[,] result = new double[6, 18 * num * lplength];
            for (int i = 0; i < lplength; i++)
            {
                //极坐标连接口
                double[] nv = Normalize(Vec3(pl[0, i] - p[0], pl[1, i] - p[1], pl[2, i] - p[2]));
                double[,] cylinderShort = Cylinder(h1[i] * nv[0] + p[0], h1[i] * nv[1] + p[1], h1[i] * nv[2] + p[2], (h1[i] + h2[i]) * nv[0] + p[0], (h1[i] + h2[i]) * nv[1] + p[1], (h1[i] + h2[i]) * nv[2] + p[2], r2[i], num);
                double[,] cylinderLong = Cylinder2(p[0], p[1], p[2], h1[i] * nv[0] + p[0], h1[i] * nv[1] + p[1], h1[i] * nv[2] + p[2], r1[i], num);
                // The short capped piece is copied first and the long open piece after it, so
                // within each spoke's block the first 12 * num columns belong to the short piece.
                for (int j = 0; j < cylinderShort.GetLength(1); j++)
                {
                    result[0, n] = cylinderShort[0, j];
                    result[1, n] = cylinderShort[1, j];
                    result[2, n] = cylinderShort[2, j];
                    result[3, n] = cylinderShort[3, j];
                    result[4, n] = cylinderShort[4, j];
                    result[5, n] = cylinderShort[5, j];
                    n++;
                }
                for (int j = 0; j < cylinderLong.GetLength(1); j++)
                {
                    result[0, n] = cylinderLong[0, j];
                    result[1, n] = cylinderLong[1, j];
                    result[2, n] = cylinderLong[2, j];
                    result[3, n] = cylinderLong[3, j];
                    result[4, n] = cylinderLong[4, j];
                    result[5, n] = cylinderLong[5, j];
                    n++;
                }
            }
            return result;
        }

        #endregion

        #region 圆柱和三角组合图形

        /// <summary>
        /// 画一个弯管三通，管道连接点储存在一个矩阵里
        /// </summary>
        /// <param name="p">管道中心点，从地面拉升的三角形顶点</param>
        /// <param name="pl">管段两端点，每一列是端点坐标，矩阵行数量表示端点个数</param>
        /// <param name="r1">连接口半径</param>
        /// <param name="h1">连接口高度</param>
        /// <param name="r2">管道半径</param>
        /// <param name="h2">牙子高度</param>
        /// <param name="num">正方形分段数</param>
        /// <returns></returns>
        public static double[,] Joint2(double[] p, double[,] pl, double[] r1, double[] h1, double[] r2, double[] h2, int num)
        {
            // Same spoke layout as Joint, except that the long piece is also built with the capped
            // Cylinder. Every spoke therefore takes 24 * num columns, 12 * num per piece, and the
            // centre point gets a cap on every spoke.
            if (num % 2 == 1)
            {
                num++;
            }
            int lplength = pl.GetLength(1);
            int n = 0;
            double[,] result = new double[6, 24 * num * lplength];
            for (int i = 0; i < lplength; i++)
            {
                //极坐标连接口
                double[] nv = Normalize(Vec3(pl[0, i] - p[0], pl[1, i] - p[1], pl[2, i] - p[2]));
                double[,] cylinderShort = Cylinder(h1[i] * nv[0] + p[0], h1[i] * nv[1] + p[1], h1[i] * nv[2] + p[2], (h1[i] + h2[i]) * nv[0] + p[0], (h1[i] + h2[i]) * nv[1] + p[1], (h1[i] + h2[i]) * nv[2] + p[2], r2[i], num);
                // Using Cylinder here instead of Cylinder2 is the only difference from Joint; the
                // copy loops below are identical.
                double[,] cylinderLong = Cylinder(p[0], p[1], p[2], h1[i] * nv[0] + p[0], h1[i] * nv[1] + p[1], h1[i] * nv[2] + p[2], r1[i], num);
                for (int j = 0; j < cylinderShort.GetLength(1); j++)
                {
                    result[0, n] = cylinderShort[0, j];
                    result[1, n] = cylinderShort[1, j];
                    result[2, n] = cylinderShort[2, j];
                    result[3, n] = cylinderShort[3, j];
                    result[4, n] = cylinderShort[4, j];
                    result[5, n] = cylinderShort[5, j];
                    n++;
                }
                for (int j = 0; j < cylinderLong.GetLength(1); j++)
                {
                    result[0, n] = cylinderLong[0, j];
                    result[1, n] = cylinderLong[1, j];
                    result[2, n] = cylinderLong[2, j];
                    result[3, n] = cylinderLong[3, j];
                    result[4, n] = cylinderLong[4, j];
                    result[5, n] = cylinderLong[5, j];
                    n++;
                }
            }
            return result;
        }

        /// <summary>
        /// 弯管头
        /// </summary>
        /// <param name="x1"></param>
        /// <param name="y1"></param>
        /// <param name="z1"></param>
        /// <param name="x2"></param>
        /// <param name="y2"></param>
        /// <param name="z2"></param>
        /// <param name="x3"></param>
        /// <param name="y3"></param>
        /// <param name="z3"></param>
        /// <param name="r1"></param>
        /// <param name="h1"></param>
        /// <param name="r2"></param>
        /// <param name="h2"></param>
        /// <param name="num"></param>
        /// <param name="angleD"></param>
        /// <returns></returns>
        public static double[,] Elbow(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3, double r1, double h1, double r2, double h2, int num, double angleD)
        {
            // Builds a bent fitting at the corner (x2, y2, z2) between legs toward (x1, y1, z1)
            // and (x3, y3, z3). Each leg gets an open cylinder of radius r1 and length h1 next to
            // the bend, then a capped cylinder of radius r2 and length h2. The bend itself is
            // swept in steps of at most angleD degrees, and a pair of opposite legs is handed to
            // Joint instead.
            if (num % 2 == 1)
            {
                num++;
            }
            // Both leg vectors point away from the corner, so their angle is the opening of the
            // fitting: 180 degrees for a straight run, 90 for a right-angle bend.
            double[] v1 = Vec3(x1 - x2, y1 - y2, z1 - z2);
            double[] v2 = Vec3(x3 - x2, y3 - y2, z3 - z2);
            // The checks run in a fixed order: zero-length legs first, then radii, lengths and
            // segment count, and finally the angle between the legs.
            if (Length(v1) < ep)
            {
                throw new Exception("第一段管段长度等于0");
            }
            if (Length(v2) < ep)
            {
                throw new Exception("第二段管段长度等于0");
            }
            if (r1 <= 0.0)
            {
                throw new Exception("与牙子相邻圆柱半径非正值");
            }
            if (r2 <= 0.0)
            {
                throw new Exception("牙子半径非正值");
            }
            if (h1 <= 0.0)
            {
                throw new Exception("与牙子相邻圆柱高非正值");
            }
            if (h2 <= 0.0)
            {
                throw new Exception("牙子高非正值");
            }
            if (num < 3)
            {
                throw new Exception("分段数过小，至少为3");
            }
            // theta is half the angle between the two legs, measured at the corner; legs at 90
            // degrees give theta = pi/4. Legs pointing the same way, with an angle below ep0R,
            // cannot be bent and throw.
            double theta = AngleR(v1, v2) / 2;
            if (theta * 2 < ep0R)
            {
                throw new Exception("两管段夹角为0");
            }
            // Any angle short of ep180R is built as a swept bend. An angle above it means the legs
            // are opposite, and control falls through to the straight Joint branch at the end.
            if (theta * 2 < ep180R)
            {
                //•三端和首端法向量
                double[] av = Vec4(-Math.Sin(theta), Math.Cos(theta), 0.0, 1.0);
                double[] bv = Vec4(Math.Sin(theta), Math.Cos(theta), 0.0, 1.0);
                double[] nv1 = Normalize(v1);
                double[] nv2 = Normalize(v2);
                double[] nv3 = Normalize(av);
                double[] nv4 = Normalize(bv);
                //自己构造过点的变换矩阵
                double[,] m = EMatrix(4);
                double[] n0 = Vec3(0.0, 0.0, 1.0);
                // Normal throws when the three points are collinear. The same-direction case was
                // already rejected above, and the opposite case never enters this branch.
                double[] nv = Normal(x1, y1, z1, x2, y2, z2, x3, y3, z3);
                double thetar = AngleR(n0, nv);
                // When the plane is not horizontal, av and bv are rotated with m so the bisector
                // comparison below uses their tilted directions. A normal that is within ep0R of
                // +Z or beyond ep180R from it leaves m untouched here.
                if (AngleM(thetar))
                {
                    m = MM(SetRotateR(thetar, CrossNN(n0, nv)), m);
                    av = MV(m, av);
                    bv = MV(m, bv);
                }
                // From here on v1 and v2 are unit vectors, so their sum angleva points along the
                // real bisector whatever the leg lengths.
                v1 = Normalize(v1);
                v2 = Normalize(v2);
                // anglev1 and angleva are the bisectors of the local legs and the real legs.
                // Rotating one onto the other about their cross product aligns the legs. When the
                // two bisectors are opposite, their cross product vanishes, so the turn is made
                // about the plane normal nv instead.
                double[] anglev1 = Vec3(av[0] + bv[0], av[1] + bv[1], av[2] + bv[2]);
                double[] angleva = Vec3(v1[0] + v2[0], v1[1] + v2[1], v1[2] + v2[2]);
                double anglea = AngleR(anglev1, angleva);
                if (anglea < ep0R)
                {
                    m = MM(SetTranslate(x2, y2, z2), m);
                }
                else if (anglea < ep180R)
                {
                    m = MM(SetTranslate(x2, y2, z2), SetRotateR(anglea, CrossNN(anglev1, angleva)), m);
                }
                else
                {
                    m = MM(SetTranslate(x2, y2, z2), SetRotateR(anglea, nv), m);
                }
                //构建辅助值
                double thetaR1 = (Math.PI / 2) - theta;
                double cita = r1 / Math.Tan(theta);//与牙子相接圆柱的长度
                double sinCita = Math.Sin(theta);
                double cosCita = Math.Cos(theta);
                int detailsNum = Convert.ToInt32(Math.Ceiling((R2D(2 * thetaR1) / angleD)));
                double[,] result = new double[6, (36 + detailsNum * 6) * num];
                //构建辅助圆柱
                double[,] i1 = new double[4, num];
                double[,] i2 = new double[4, num];
                for (int i = 0; i < num; i++)
                {
                    double sin = Math.Sin(2 * Math.PI / num * i);
                    double cos = Math.Cos(2 * Math.PI / num * i);
                    i1[0, i] = 0.0;
                    i1[1, i] = r1 * cos;
                    i1[2, i] = r1 * sin;
                    i1[3, i] = 1.0;
                    i2[0, i] = 0.0;
                    i2[1, i] = r2 * cos;
                    i2[2, i] = r2 * sin;
                    i2[3, i] = 1.0;
                }
                //构建辅助点坐标
                double[] p00 = Vec3(-cita * sinCita, cita * cosCita, 0.0);
                double[] p11 = Vec3(-(cita + h1) * sinCita, (cita + h1) * cosCita, 0.0);
                double[] p22 = Vec3(-(cita + h1 + h2) * sinCita, (cita + h1 + h2) * cosCita, 0.0);
                double[] p33 = Vec3(cita * sinCita, cita * cosCita, 0.0);
                double[] p44 = Vec3((cita + h1) * sinCita, (cita + h1) * cosCita, 0.0);
                double[] p55 = Vec3((cita + h1 + h2) * sinCita, (cita + h1 + h2) * cosCita, 0.0);
                //构建圆柱面
                int n = 0;
                ElbowCylinder(-thetaR1, p22, p11, i2, m, result, n, 1);
                n += 12 * num;
                ElbowCylinder(-thetaR1, p11, p00, i1, m, result, n, 0);
                n += 6 * num;
                ElbowCylinder(thetaR1, p33, p44, i1, m, result, n, 0);
                n += 6 * num;
                ElbowCylinder(thetaR1, p44, p55, i2, m, result, n, 1);
                n += 12 * num;
                //弯曲段
                //构造从E1到E2的转化矩阵
                double[,] eM1 = MM(m, SetTranslate(p00), SetRotateR(-thetaR1, Vec3(0.0, 0.0, 1.0)));
                double[,] edge1 = MM(eM1, i1);
                double[] position1 = MV(eM1, Vec4(0.0, 0.0, 0.0, 1.0));
                for (int i = 1; i <= detailsNum; i++)
                {
                    double details = thetaR1 * 2 / detailsNum * i - thetaR1;
                    double[] p = MV(SetRotateR(details, Vec3(0.0, 0.0, 1.0)), Vec4(i1[0, 0], i1[1, 0], i1[2, 0], 1.0));
                    double[] pm = Vec3(-p[0], (r1 / Math.Sin(theta)) - p[1], 0.0);
                    double[,] mt = MM(m, SetTranslate(pm), SetRotateR(details, Vec3(0.0, 0.0, 1.0)));
                    double[,] edge2 = MM(mt, i1);
                    double[] position2 = MV(mt, Vec4(0.0, 0.0, 0.0, 1.0));
                    //两面之间连接
                    ElbowBend(edge1, position1, edge2, position2, result, n);
                    n += 6 * num;
                    edge1 = DeepCopy(edge2);
                    position1 = Vec3(position2[0], position2[1], position2[2]);
                }
                return result;
            }
            else
            {
                double[] nv1 = new double[] { x2, y2, z2 };
                double[,] pl = new double[,] { { x1, x3 }, { y1, y3 }, { z1, z3 } };
                double[] rl1 = new double[] { r1, r1 };
                double[] rl2 = new double[] { r2, r2 };
                double[] hl1 = new double[] { h1, h1 };
                double[] hl2 = new double[] { h2, h2 };
                return Joint(nv1, pl, rl1, hl1, rl2, hl2, num);
            }
        }
        /// <summary>
        /// 绘画弯管头圆柱
        /// </summary>
        /// <param name="a"></param>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <param name="r"></param>
        /// <param name="M"></param>
        /// <param name="result"></param>
        /// <param name="n"></param>
        /// <param name="t"></param>
        private static void ElbowCylinder(double a, double[] v1, double[] v2, double[,] r, double[,] M, double[,] result, int n, int t)
        {
            int numD = r.GetLength(1);
            double[,] edgeM1 = MM(M, SetTranslate(v1), SetRotateR(a, Vec3(0.0, 0.0, 1.0)));
            double[,] edgeM2 = MM(M, SetTranslate(v2), SetRotateR(a, Vec3(0.0, 0.0, 1.0)));
            double[,] edge1 = MM(edgeM1, r);
            double[,] edge2 = MM(edgeM2, r);
            double[] position1 = MV(edgeM1, Vec4(0.0, 0.0, 0.0, 1.0));
            double[] position2 = MV(edgeM2, Vec4(0.0, 0.0, 0.0, 1.0));
            double[,] nv1 = new double[3, numD];
            double[,] nv2 = new double[3, numD];
            for (int i = 0; i < numD; i++)
            {
                double[] m1 = Normalize(Vec3(edge1[0, i] - position1[0], edge1[1, i] - position1[1], edge1[2, i] - position1[2]));
                double[] m2 = Normalize(Vec3(edge2[0, i] - position2[0], edge2[1, i] - position2[1], edge2[2, i] - position2[2]));
                nv1[0, i] = m1[0];
                nv1[1, i] = m1[1];
                nv1[2, i] = m1[2];
                nv2[0, i] = m2[0];
                nv2[1, i] = m2[1];
                nv2[2, i] = m2[2];
            }
            //处理第一个面
            for (int i = 0; i < numD; i++)
            {
                int ip = (i + 1) % numD;
                result[0, n] = edge1[0, i];
                result[1, n] = edge1[1, i];
                result[2, n] = edge1[2, i];
                result[3, n] = nv1[0, i];
                result[4, n] = nv1[1, i];
                result[5, n] = nv1[2, i];
                n++;

                result[0, n] = edge1[0, ip];
                result[1, n] = edge1[1, ip];
                result[2, n] = edge1[2, ip];
                result[3, n] = nv1[0, ip];
                result[4, n] = nv1[1, ip];
                result[5, n] = nv1[2, ip];
                n++;

                result[0, n] = edge2[0, i];
                result[1, n] = edge2[1, i];
                result[2, n] = edge2[2, i];
                result[3, n] = nv2[0, i];
                result[4, n] = nv2[1, i];
                result[5, n] = nv2[2, i];
                n++;


                result[0, n] = edge1[0, ip];
                result[1, n] = edge1[1, ip];
                result[2, n] = edge1[2, ip];
                result[3, n] = nv1[0, ip];
                result[4, n] = nv1[1, ip];
                result[5, n] = nv1[2, ip];
                n++;

                result[0, n] = edge2[0, ip];
                result[1, n] = edge2[1, ip];
                result[2, n] = edge2[2, ip];
                result[3, n] = nv2[0, ip];
                result[4, n] = nv2[1, ip];
                result[5, n] = nv2[2, ip];
                n++;

                result[0, n] = edge2[0, i];
                result[1, n] = edge2[1, i];
                result[2, n] = edge2[2, i];
                result[3, n] = nv2[0, i];
                result[4, n] = nv2[1, i];
                result[5, n] = nv2[2, i];
                n++;
            }
            //处理第二个面
            if (t == 1)
            {
                double[] nv3 = Normal(position1[0], position1[1], position1[2], edge1[0, 1], edge1[1, 1], edge1[2, 1], edge1[0, 0], edge1[1, 0], edge1[2, 0]);
                double[] nv4 = Normal(position1[0], position1[1], position1[2], edge1[0, 0], edge1[1, 0], edge1[2, 0], edge1[0, 1], edge1[1, 1], edge1[2, 1]);
                for (int i = 0; i < numD; i++)
                {
                    int ip = (i + 1) % numD;
                    result[0, n] = position1[0];
                    result[1, n] = position1[1];
                    result[2, n] = position1[2];
                    result[3, n] = nv3[0];
                    result[4, n] = nv3[1];
                    result[5, n] = nv3[2];
                    n++;

                    result[0, n] = edge1[0, ip];
                    result[1, n] = edge1[1, ip];
                    result[2, n] = edge1[2, ip];
                    result[3, n] = nv3[0];
                    result[4, n] = nv3[1];
                    result[5, n] = nv3[2];
                    n++;

                    result[0, n] = edge1[0, i];
                    result[1, n] = edge1[1, i];
                    result[2, n] = edge1[2, i];
                    result[3, n] = nv3[0];
                    result[4, n] = nv3[1];
                    result[5, n] = nv3[2];
                    n++;




                    result[0, n] = position2[0];
                    result[1, n] = position2[1];
                    result[2, n] = position2[2];
                    result[3, n] = nv4[0];
                    result[4, n] = nv4[1];
                    result[5, n] = nv4[2];
                    n++;

                    result[0, n] = edge2[0, i];
                    result[1, n] = edge2[1, i];
                    result[2, n] = edge2[2, i];
                    result[3, n] = nv4[0];
                    result[4, n] = nv4[1];
                    result[5, n] = nv4[2];
                    n++;

                    result[0, n] = edge2[0, ip];
                    result[1, n] = edge2[1, ip];
                    result[2, n] = edge2[2, ip];
                    result[3, n] = nv4[0];
                    result[4, n] = nv4[1];
                    result[5, n] = nv4[2];
                    n++;
                }
            }
        }
        /// <summary>
        /// 绘画弯管头弯曲面
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="m1"></param>
        /// <param name="r2"></param>
        /// <param name="m2"></param>
        /// <param name="result"></param>
        /// <param name="n"></param>
        private static void ElbowBend(double[,] r1, double[] m1, double[,] r2, double[] m2, double[,] result, int n)
        {
            int numD = r1.GetLength(1);
            double[,] nv1 = new double[3, numD];
            double[,] nv2 = new double[3, numD];
            for (int i = 0; i < numD; i++)
            {
                double[] nv11 = Normalize(Vec3(r1[0, i] - m1[0], r1[1, i] - m1[1], r1[2, i] - m1[2]));
                double[] nv22 = Normalize(Vec3(r2[0, i] - m2[0], r2[1, i] - m2[1], r2[2, i] - m2[2]));
                nv1[0, i] = nv11[0];
                nv1[1, i] = nv11[1];
                nv1[2, i] = nv11[2];
                nv2[0, i] = nv22[0];
                nv2[1, i] = nv22[1];
                nv2[2, i] = nv22[2];
            }
            for (int i = 0; i < numD; i++)
            {
                int ip = (i + 1) % numD;
                result[0, n + (0)] = r1[0, i];
                result[1, n + (0)] = r1[1, i];
                result[2, n + (0)] = r1[2, i];
                result[3, n + (0)] = nv1[0, i];
                result[4, n + (0)] = nv1[1, i];
                result[5, n + (0)] = nv1[2, i];
                n++;

                result[0, n + (0)] = r1[0, ip];
                result[1, n + (0)] = r1[1, ip];
                result[2, n + (0)] = r1[2, ip];
                result[3, n + (0)] = nv1[0, ip];
                result[4, n + (0)] = nv1[1, ip];
                result[5, n + (0)] = nv1[2, ip];
                n++;

                result[0, n + (0)] = r2[0, i];
                result[1, n + (0)] = r2[1, i];
                result[2, n + (0)] = r2[2, i];
                result[3, n + (0)] = nv2[0, i];
                result[4, n + (0)] = nv2[1, i];
                result[5, n + (0)] = nv2[2, i];
                n++;


                result[0, n + (0)] = r1[0, ip];
                result[1, n + (0)] = r1[1, ip];
                result[2, n + (0)] = r1[2, ip];
                result[3, n + (0)] = nv1[0, ip];
                result[4, n + (0)] = nv1[1, ip];
                result[5, n + (0)] = nv1[2, ip];
                n++;

                result[0, n + (0)] = r2[0, ip];
                result[1, n + (0)] = r2[1, ip];
                result[2, n + (0)] = r2[2, ip];
                result[3, n + (0)] = nv2[0, ip];
                result[4, n + (0)] = nv2[1, ip];
                result[5, n + (0)] = nv2[2, ip];
                n++;

                result[0, n + (0)] = r2[0, i];
                result[1, n + (0)] = r2[1, i];
                result[2, n + (0)] = r2[2, i];
                result[3, n + (0)] = nv2[0, i];
                result[4, n + (0)] = nv2[1, i];
                result[5, n + (0)] = nv2[2, i];

                n++;
            }
        }

        #endregion

        #region 圆柱和圆柱组合图形

        /// <summary>
        /// 减径
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p"></param>
        /// <param name="p2"></param>
        /// <param name="r1"></param>
        /// <param name="h1"></param>
        /// <param name="h"></param>
        /// <param name="r2"></param>
        /// <param name="h2"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public static double[,] Reducing(double[] p1, double[] p, double[] p2, double r1, double h1, double h, double r2, double h2, int num)
        {
            if (num % 2 == 1)
            {
                num++;
            }
            double[,] result = new double[6, 6 * num * 3 + 3 * num * 2];
            //构建P点的四个交点
            double[] v1 = Normalize(Substract(p, p1));
            double[] v2 = Normalize(Substract(p2, p));
            double[] nv = Add(v1, v2);
            double[] nev = Vec3(-nv[0], -nv[1], -nv[2]);
            double[] p00 = PVL(p, nev, (h / 2) + h1);
            double[] p11 = PVL(p, nev, (h / 2));
            double[] p22 = PVL(p, nv, (h / 2));
            double[] p33 = PVL(p, nv, (h / 2 + h2));
            //构建圆柱面
            double[,] cylinder11 = ReducingCylinder(p00, nv, r1, num);
            double[,] cylinder22 = ReducingCylinder(p11, nv, r1, num);
            double[,] cylinder33 = ReducingCylinder(p22, nv, r2, num);
            double[,] cylinder44 = ReducingCylinder(p33, nv, r2, num);
            //构建三角面：视为存在一个宽为cos(thita)，长为 1Sin*h1 + 2Sin*h2
            double angle = Math.Atan(Math.Abs(r2 - r1) / h);
            double wR = h1 * Math.Tan(angle);
            double wR2 = h2 * Math.Tan(angle);
            double[] v6 = null;
            double[] v7 = null;
            if (r1 <= r2)
            {
                v6 = PVL(p11, nv, wR);
                v7 = PVL(p22, nv, wR2);
            }
            else
            {
                v6 = PVL(p11, nev, wR);
                v7 = PVL(p22, nev, wR2);
            }
            //设定
            int n = 0;
            for (int i = 0; i < num; i++)
            {
                int moveI = (i + 1) % num;
                ReducingSetPoint(result, n, cylinder11, i, nev);
                n++;
                ReducingSetPoint(result, n, p00, nev);
                n++;
                ReducingSetPoint(result, n, cylinder11, moveI, nev);
                n++;
                ReducingSetPoint(result, n, cylinder22, moveI);
                n++;
                ReducingSetPoint(result, n, cylinder22, i);
                n++;
                ReducingSetPoint(result, n, cylinder11, i);
                n++;
                ReducingSetPoint(result, n, cylinder11, moveI);
                n++;
                ReducingSetPoint(result, n, cylinder22, moveI);
                n++;
                ReducingSetPoint(result, n, cylinder11, i);
                n++;
                ReducingSetPoint2(result, n, cylinder33, moveI, v7);
                n++;
                ReducingSetPoint2(result, n, cylinder33, i, v7);
                n++;
                ReducingSetPoint2(result, n, cylinder22, i, v6);
                n++;
                ReducingSetPoint2(result, n, cylinder22, moveI, v6);
                n++;
                ReducingSetPoint2(result, n, cylinder33, moveI, v7);
                n++;
                ReducingSetPoint2(result, n, cylinder22, i, v6);
                n++;

                ReducingSetPoint(result, n, cylinder44, moveI);
                n++;
                ReducingSetPoint(result, n, cylinder44, i);
                n++;
                ReducingSetPoint(result, n, cylinder33, i);
                n++;

                ReducingSetPoint(result, n, cylinder33, moveI);
                n++;
                ReducingSetPoint(result, n, cylinder44, moveI);
                n++;
                ReducingSetPoint(result, n, cylinder33, i);
                n++;

                ReducingSetPoint(result, n, cylinder44, moveI, nv);
                n++;
                ReducingSetPoint(result, n, p33, nv);
                n++;

                ReducingSetPoint(result, n, cylinder44, i, nv);
                n++;
            }
            return result;
        }

        private static double[,] ReducingCylinder(double[] p, double[] v, double r, int num)
        {
            if (num % 2 == 1)
            {
                num++;
            }
            double[,] result = new double[6, num];
            double[,] edge1 = new double[4, num];
            double[,] edge2 = new double[4, num];
            //轴线与Z轴对齐
            for (int i = 0; i < num; i++)
            {
                edge1[0, i] = r * Math.Cos(2 * Math.PI / num * i);
                edge1[1, i] = r * Math.Sin(2 * Math.PI / num * i);
                edge1[2, i] = 0.0;
                edge1[3, i] = 1.0;
                double[] temp = Normalize(Vec3(edge1[0, i], edge1[1, i], edge1[2, i]));
                edge2[0, i] = temp[0];
                edge2[1, i] = temp[1];
                edge2[2, i] = temp[2];
                edge2[3, i] = 1.0;
            }
            double[] nv3 = Vec3(0.0, 0.0, 1.0);
            double thetar3 = AngleR(nv3, v);
            double[,] m2 = EMatrix(4);
            if (thetar3 < ep0R)
            {
                m2 = SetTranslate(p[0], p[1], p[2]);
            }
            else if (thetar3 > ep180R)
            {
                m2 = MM(SetTranslate(p[0], p[1], p[2]), SetRotateR(thetar3, 1.0, 0.0, 0.0));
            }
            else
            {
                double[] nv2 = CrossNN(nv3, v);
                m2 = SetRotateR(thetar3, nv2);
                double[] testv2 = Vec3(MV(m2, Vec4(edge1[0, 0], edge1[1, 0], edge1[2, 0], 1.0)));
                double testr2 = AngleR(testv2, nv2);
                if (AngleM(testr2))
                {
                    m2 = MM(SetTranslate(p[0], p[1], p[2]), SetRotateR(testr2, CrossNN(testv2, nv2)), m2);
                }
                else
                {
                    m2 = MM(SetTranslate(p[0], p[1], p[2]), m2);
                }
            }
            edge1 = MM(m2, edge1);
            edge2 = MM(Transpose(Inverse(m2)), edge2);
            //Result
            for (int i = 0; i < num; i++)
            {
                result[0, i] = edge1[0, i];
                result[1, i] = edge1[1, i];
                result[2, i] = edge1[2, i];
                result[3, i] = edge2[0, i];
                result[4, i] = edge2[1, i];
                result[5, i] = edge2[2, i];
            }
            return result;
        }

        //设定Source值
        private static void ReducingSetPoint(double[,] result, int i, double[,] p, int j)
        {
            result[0, i] = p[0, j];
            result[1, i] = p[1, j];
            result[2, i] = p[2, j];
            result[3, i] = p[3, j];
            result[4, i] = p[4, j];
            result[5, i] = p[5, j];
        }
        //设定Source值
        private static void ReducingSetPoint(double[,] result, int i, double[,] p, int j, double[] nv)
        {
            result[0, i] = p[0, j];
            result[1, i] = p[1, j];
            result[2, i] = p[2, j];
            result[3, i] = nv[0];
            result[4, i] = nv[1];
            result[5, i] = nv[2];
        }
        //设定Source值
        private static void ReducingSetPoint(double[,] result, int i, double[] p, double[] nv)
        {
            result[0, i] = p[0];
            result[1, i] = p[1];
            result[2, i] = p[2];
            result[3, i] = nv[0];
            result[4, i] = nv[1];
            result[5, i] = nv[2];
        }
        //设定Source值
        private static void ReducingSetPoint2(double[,] result, int i, double[,] p, int j, double[] q)
        {
            result[0, i] = p[0, j];
            result[1, i] = p[1, j];
            result[2, i] = p[2, j];
            //求出法向量
            double[] nv = Normalize(Substract(Vec3(p[0, j], p[1, j], p[2, j]), q));
            result[3, i] = nv[0];
            result[4, i] = nv[1];
            result[5, i] = nv[2];
        }

        #endregion

        #region 立方体组合图形
        /// <summary>
        /// 画一个回字方井
        ///
        ///                                 1:l1.w1.h1
        ///                                 2:l2.w2.h2
        ///                                 3:l3.w3.h3
        /// </summary>
        /// <param name="px"></param>
        /// <param name="py"></param>
        /// <param name="pz"></param>
        /// <param name="l1"></param>
        /// <param name="w1"></param>
        /// <param name="h1"></param>
        /// <param name="l2"></param>
        /// <param name="w2"></param>
        /// <param name="h2"></param>
        /// <param name="l3"></param>
        /// <param name="w3"></param>
        /// <param name="h3"></param>
        /// <param name="angleD">水平旋转角度，朝向</param>
        /// <returns></returns>
        public static double[,] SquareWell(double px, double py, double pz, double l1, double w1, double h1, double l2, double w2, double h2, double l3, double w3, double h3, double angleD, double uvRate, double[] faceNormal)
        {
            double[] p = Vec3(px, py, pz);
            double[,] result = new double[12, 132];
            uvRate = uvRate / l1;
            faceNormal = MV(SetRotateD(angleD, Vec3(0, 0, -1)), Vec4(faceNormal));
            //步骤一：各个参数，方井最大0.8*0.8，路面覆盖物0.9*0.9
            double p0 = h1 / 2 - h2 / 2;
            double p1 = h1 / 2 - (h2 + h3 / 2);
            //计算各个面
            double[] plane1 = Plane(faceNormal, new double[] { 0, 0, h1 / 2 });
            double[] plane2 = Plane(faceNormal, new double[] { 0, 0, h2 / 2 + p0 });
            double[] plane3 = Plane(faceNormal, new double[] { 0, 0, -h2 / 2 + p0 });
            double[] plane4 = Plane(faceNormal, new double[] { 0, 0, h3 / 2 + p1 });
            //计算回子的各个坐标点
            //上边框
            double[] v1 = Vec4(l1 / 2, -w1 / 2, PlaneXYIntersectZ(plane1, l1 / 2, -w1 / 2), 1);
            double[] v2 = Vec4(-l1 / 2, -w1 / 2, PlaneXYIntersectZ(plane1, -l1 / 2, -w1 / 2), 1);
            double[] v3 = Vec4(-l1 / 2, -w1 / 2, -h1 / 2, 1);
            double[] v4 = Vec4(l1 / 2, -w1 / 2, -h1 / 2, 1);
            double[] v5 = Vec4(l1 / 2, w1 / 2, PlaneXYIntersectZ(plane1, l1 / 2, w1 / 2), 1);
            double[] v6 = Vec4(-l1 / 2, w1 / 2, PlaneXYIntersectZ(plane1, -l1 / 2, w1 / 2), 1);
            double[] v7 = Vec4(-l1 / 2, w1 / 2, -h1 / 2, 1);
            double[] v8 = Vec4(l1 / 2, w1 / 2, -h1 / 2, 1);
            //下边框
            double[] v9 = Vec4(l2 / 2, -w2 / 2, PlaneXYIntersectZ(plane2, l2 / 2, -w2 / 2), 1);
            double[] v10 = Vec4(-l2 / 2, -w2 / 2, PlaneXYIntersectZ(plane2, -l2 / 2, -w2 / 2), 1);
            double[] v11 = Vec4(-l2 / 2, -w2 / 2, PlaneXYIntersectZ(plane3, -l2 / 2, -w2 / 2), 1);
            double[] v12 = Vec4(l2 / 2, -w2 / 2, PlaneXYIntersectZ(plane3, l2 / 2, -w2 / 2), 1);
            double[] v13 = Vec4(l2 / 2, w2 / 2, PlaneXYIntersectZ(plane2, l2 / 2, w2 / 2), 1);
            double[] v14 = Vec4(-l2 / 2, w2 / 2, PlaneXYIntersectZ(plane2, -l2 / 2, w2 / 2), 1);
            double[] v15 = Vec4(-l2 / 2, w2 / 2, PlaneXYIntersectZ(plane3, -l2 / 2, w2 / 2), 1);
            double[] v16 = Vec4(l2 / 2, w2 / 2, PlaneXYIntersectZ(plane3, l2 / 2, w2 / 2), 1);
            //底面
            double[] v17 = Vec4(l3 / 2, -w3 / 2, PlaneXYIntersectZ(plane4, l3 / 2, -w3 / 2), 1);
            double[] v18 = Vec4(-l3 / 2, -w3 / 2, PlaneXYIntersectZ(plane4, -l3 / 2, -w3 / 2), 1);
            double[] v19 = Vec4(-l3 / 2, -w3 / 2, -h3 / 2 + p1, 1);
            double[] v20 = Vec4(l3 / 2, -w3 / 2, -h3 / 2 + p1, 1);
            double[] v21 = Vec4(l3 / 2, w3 / 2, PlaneXYIntersectZ(plane4, l3 / 2, w3 / 2), 1);
            double[] v22 = Vec4(-l3 / 2, w3 / 2, PlaneXYIntersectZ(plane4, -l3 / 2, w3 / 2), 1);
            double[] v23 = Vec4(-l3 / 2, w3 / 2, -h3 / 2 + p1, 1);
            double[] v24 = Vec4(l3 / 2, w3 / 2, -h3 / 2 + p1, 1);
            //记录右手坐标系方向
            string cuttingSquareWellR = "x";
            string cuttingSquareWellD = "y";
            string cuttingSquareWellBottom = "z";
            int n = 0;
            //开始题目绘制
            //上边框
            n = 0;
            SquareWellRectangle(result, n, v1, v2, v3, v4, cuttingSquareWellD, uvRate);
            n += 6;
            SquareWellRectangle(result, n, v2, v6, v7, v3, cuttingSquareWellR, uvRate);
            n += 6;
            SquareWellRectangle(result, n, v5, v1, v4, v8, cuttingSquareWellR, uvRate);
            n += 6;
            SquareWellRectangle(result, n, v6, v5, v8, v7, cuttingSquareWellD, uvRate);
            n += 6;
            SquareWellRectangle(result, n, v7, v8, v4, v3, cuttingSquareWellBottom, uvRate);
            n += 6;
            //上面
            SquareWellTriangle(result, n, v14, v6, v10, cuttingSquareWellBottom, v6[0], v6[1], uvRate);
            n += 3;
            SquareWellTriangle(result, n, v10, v6, v2, cuttingSquareWellBottom, v6[0], v6[1], uvRate);
            n += 3;
            SquareWellTriangle(result, n, v9, v10, v2, cuttingSquareWellBottom, v6[0], v6[1], uvRate);
            n += 3;
            SquareWellTriangle(result, n, v1, v9, v2, cuttingSquareWellBottom, v6[0], v6[1], uvRate);
            n += 3;
            SquareWellTriangle(result, n, v5, v13, v1, cuttingSquareWellBottom, v6[0], v6[1], uvRate);
            n += 3;
            SquareWellTriangle(result, n, v1, v13, v9, cuttingSquareWellBottom, v6[0], v6[1], uvRate);
            n += 3;
            SquareWellTriangle(result, n, v5, v6, v14, cuttingSquareWellBottom, v6[0], v6[1], uvRate);
            n += 3;
            SquareWellTriangle(result, n, v5, v14, v13, cuttingSquareWellBottom, v6[0], v6[1], uvRate);
            n += 3;
            //下边框
            SquareWellRectangle(result, n, v10, v9, v12, v11, cuttingSquareWellD, uvRate);
            n += 6;
            SquareWellRectangle(result, n, v14, v10, v11, v15, cuttingSquareWellR, uvRate);
            n += 6;
            SquareWellRectangle(result, n, v13, v14, v15, v16, cuttingSquareWellD, uvRate);
            n += 6;
            SquareWellRectangle(result, n, v9, v13, v16, v12, cuttingSquareWellR, uvRate);
            n += 6;
            //下面
            SquareWellTriangle(result, n, v22, v15, v18, cuttingSquareWellBottom, v15[0], v15[1], uvRate);
            n += 3;
            SquareWellTriangle(result, n, v18, v15, v11, cuttingSquareWellBottom, v15[0], v15[1], uvRate);
            n += 3;
            SquareWellTriangle(result, n, v17, v18, v11, cuttingSquareWellBottom, v15[0], v15[1], uvRate);
            n += 3;
            SquareWellTriangle(result, n, v12, v17, v11, cuttingSquareWellBottom, v15[0], v15[1], uvRate);
            n += 3;
            SquareWellTriangle(result, n, v16, v21, v12, cuttingSquareWellBottom, v15[0], v15[1], uvRate);
            n += 3;
            SquareWellTriangle(result, n, v12, v21, v17, cuttingSquareWellBottom, v15[0], v15[1], uvRate);
            n += 3;
            SquareWellTriangle(result, n, v16, v15, v22, cuttingSquareWellBottom, v15[0], v15[1], uvRate);
            n += 3;
            SquareWellTriangle(result, n, v16, v22, v21, cuttingSquareWellBottom, v15[0], v15[1], uvRate);
            n += 3;
            //底面
            SquareWellRectangle(result, n, v18, v17, v20, v19, cuttingSquareWellD, uvRate);
            n += 6;
            SquareWellRectangle(result, n, v22, v18, v19, v23, cuttingSquareWellR, uvRate);
            n += 6;
            SquareWellRectangle(result, n, v17, v21, v24, v20, cuttingSquareWellR, uvRate);
            n += 6;
            SquareWellRectangle(result, n, v21, v22, v23, v24, cuttingSquareWellD, uvRate);
            n += 6;
            SquareWellRectangle(result, n, v24, v23, v19, v20, cuttingSquareWellBottom, uvRate);
            n += 6;
            //图像平移旋转
            double[,] mMove = MM(SetTranslate(p), SetRotateD(angleD, 0, 0, 1));
            double[,] nMove = Transpose(Inverse(mMove));
            double[,] emove = new double[4, 132];
            double[,] nmove = new double[4, 132];
            for (int count = 0; count < result.GetLength(1); count++)
            {
                emove[0, count] = result[0, count];
                emove[1, count] = result[1, count];
                emove[2, count] = result[2, count];
                emove[3, count] = 1;
                nmove[0, count] = result[3, count];
                nmove[1, count] = result[4, count];
                nmove[2, count] = result[5, count];
                nmove[3, count] = 1;
            }
            emove = MM(mMove, emove);
            nmove = MM(nMove, nmove);
            for (int i = 0; i < result.GetLength(1); i++)
            {
                result[0, i] = emove[0, i];
                result[1, i] = emove[1, i];
                result[2, i] = emove[2, i];
                result[3, i] = nmove[0, i];
                result[4, i] = nmove[1, i];
                result[5, i] = nmove[2, i];
                result[8, i] = 0;
                result[9, i] = 0;
                result[10, i] = 32607;
                result[11, i] = 65535;
            }
            return result;
        }
        /// <summary>
        /// 设置面属性,width和d方向平行,height和z方向平行
        /// </summary>
        /// <param name="en"></param>
        /// <param name="n"></param>
        /// <param name="p1"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        private static void SquareWellRectangle(double[,] result, int n, double[] p1, double[] p2, double[] p3, double[] p4, string type, double uvRate)
        {
            double[] normal = Normal(p1, p2, p3);
            if (type == "x")
            {
                if (p1[1] > p2[1])
                {
                    double minU = p2[1];
                    double maxV = p2[2];
                    SquareWellResult(result, n, p1, normal, (p1[1] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                    SquareWellResult(result, n, p2, normal, (p2[1] - minU) * uvRate, (maxV - p2[2]) * uvRate); n++;
                    SquareWellResult(result, n, p3, normal, (p3[1] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
                    SquareWellResult(result, n, p1, normal, (p1[1] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                    SquareWellResult(result, n, p3, normal, (p3[1] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
                    SquareWellResult(result, n, p4, normal, (p4[1] - minU) * uvRate, (maxV - p4[2]) * uvRate); n++;
                }
                else
                {
                    double minU = p1[1];
                    double maxV = p2[2];
                    SquareWellResult(result, n, p1, normal, (p2[1] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                    SquareWellResult(result, n, p2, normal, (p1[1] - minU) * uvRate, (maxV - p2[2]) * uvRate); n++;
                    SquareWellResult(result, n, p3, normal, (p4[1] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
                    SquareWellResult(result, n, p1, normal, (p2[1] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                    SquareWellResult(result, n, p3, normal, (p4[1] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
                    SquareWellResult(result, n, p4, normal, (p3[1] - minU) * uvRate, (maxV - p4[2]) * uvRate); n++;
                }
            }
            else if (type == "y")
            {
                if (p1[0] > p2[0])
                {
                    double minU = p2[0];
                    double maxV = p2[2];
                    SquareWellResult(result, n, p1, normal, (p1[0] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                    SquareWellResult(result, n, p2, normal, (p2[0] - minU) * uvRate, (maxV - p2[2]) * uvRate); n++;
                    SquareWellResult(result, n, p3, normal, (p3[0] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
                    SquareWellResult(result, n, p1, normal, (p1[0] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                    SquareWellResult(result, n, p3, normal, (p3[0] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
                    SquareWellResult(result, n, p4, normal, (p4[0] - minU) * uvRate, (maxV - p4[2]) * uvRate); n++;
                }
                else
                {
                    double minU = p1[0];
                    double maxV = p2[2];
                    SquareWellResult(result, n, p1, normal, (p2[0] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                    SquareWellResult(result, n, p2, normal, (p1[0] - minU) * uvRate, (maxV - p2[2]) * uvRate); n++;
                    SquareWellResult(result, n, p3, normal, (p4[0] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
                    SquareWellResult(result, n, p1, normal, (p2[0] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                    SquareWellResult(result, n, p3, normal, (p4[0] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
                    SquareWellResult(result, n, p4, normal, (p3[0] - minU) * uvRate, (maxV - p4[2]) * uvRate); n++;
                }
            }
            else if (type == "z")
            {
                if (p1[1] > p4[1])
                {
                    double minU = p2[0];
                    double maxV = p2[1];
                    SquareWellResult(result, n, p1, normal, (p1[0] - minU) * uvRate, (maxV - p1[1]) * uvRate); n++;
                    SquareWellResult(result, n, p2, normal, (p2[0] - minU) * uvRate, (maxV - p2[1]) * uvRate); n++;
                    SquareWellResult(result, n, p3, normal, (p3[0] - minU) * uvRate, (maxV - p3[1]) * uvRate); n++;
                    SquareWellResult(result, n, p1, normal, (p1[0] - minU) * uvRate, (maxV - p1[1]) * uvRate); n++;
                    SquareWellResult(result, n, p3, normal, (p3[0] - minU) * uvRate, (maxV - p3[1]) * uvRate); n++;
                    SquareWellResult(result, n, p4, normal, (p4[0] - minU) * uvRate, (maxV - p4[1]) * uvRate); n++;
                }
                else
                {
                    double minU = p2[0];
                    double maxV = p3[1];
                    SquareWellResult(result, n, p1, normal, (p1[0] - minU) * uvRate, (maxV - p4[1]) * uvRate); n++;
                    SquareWellResult(result, n, p2, normal, (p2[0] - minU) * uvRate, (maxV - p3[1]) * uvRate); n++;
                    SquareWellResult(result, n, p3, normal, (p3[0] - minU) * uvRate, (maxV - p2[1]) * uvRate); n++;
                    SquareWellResult(result, n, p1, normal, (p1[0] - minU) * uvRate, (maxV - p4[1]) * uvRate); n++;
                    SquareWellResult(result, n, p3, normal, (p3[0] - minU) * uvRate, (maxV - p3[1]) * uvRate); n++;
                    SquareWellResult(result, n, p4, normal, (p4[0] - minU) * uvRate, (maxV - p1[1]) * uvRate); n++;
                }
            }
        }

        private static void SquareWellTriangle(double[,] result, int n, double[] p1, double[] p2, double[] p3, string type, double minU, double maxV, double uvRate)
        {
            double[] normal = Normal(p1, p2, p3);
            if (type == "x")
            {
                SquareWellResult(result, n, p1, normal, (p1[1] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                SquareWellResult(result, n, p2, normal, (p2[1] - minU) * uvRate, (maxV - p2[2]) * uvRate); n++;
                SquareWellResult(result, n, p3, normal, (p3[1] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
            }
            else if (type == "y")
            {
                SquareWellResult(result, n, p1, normal, (p1[0] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                SquareWellResult(result, n, p2, normal, (p2[0] - minU) * uvRate, (maxV - p2[2]) * uvRate); n++;
                SquareWellResult(result, n, p3, normal, (p3[0] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
            }
            else if (type == "z")
            {
                SquareWellResult(result, n, p1, normal, (p1[0] - minU) * uvRate, (maxV - p1[1]) * uvRate); n++;
                SquareWellResult(result, n, p2, normal, (p2[0] - minU) * uvRate, (maxV - p2[1]) * uvRate); n++;
                SquareWellResult(result, n, p3, normal, (p3[0] - minU) * uvRate, (maxV - p3[1]) * uvRate); n++;
            }
        }

        private static void SquareWellResult(double[,] result, int n, double[] position, double[] normal, double u, double v)
        {
            result[0, n] = position[0];
            result[1, n] = position[1];
            result[2, n] = position[2];
            result[3, n] = normal[0];
            result[4, n] = normal[1];
            result[5, n] = normal[2];
            result[6, n] = u;
            result[7, n] = v;
        }
        /// <summary>
        /// 通用型，画一个方形井盖
        /// </summary>
        /// <param name="px"></param>
        /// <param name="py"></param>
        /// <param name="pz"></param>
        /// <param name="l"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="angleD"></param>
        /// <param name="faceNormal"></param>
        /// <returns></returns>
        public static double[,] SquareWellCover(double px, double py, double pz, double l, double w, double h, double angleD, double[] faceNormal)
        {
            double[,] result = new double[12, 36];
            //点，法向量，顶点U坐標，頂點V坐標，色彩，PBR數據
            double[] p = Vec3(px, py, pz);
            //旋轉平移矩陣 
            double[,] mMove = MM(SetTranslate(p), SetRotateD(angleD, 0, 0, 1));
            double[,] nMove = Transpose(Inverse(mMove));
            //頂點信息
            double[] v1 = MV(mMove, Vec4(l / 2, -w / 2, h / 2, 1));
            double[] v2 = MV(mMove, Vec4(-l / 2, -w / 2, h / 2, 1));
            double[] v3 = MV(mMove, Vec4(-l / 2, -w / 2, -h / 2, 1));
            double[] v4 = MV(mMove, Vec4(l / 2, -w / 2, -h / 2, 1));
            double[] v5 = MV(mMove, Vec4(l / 2, w / 2, h / 2, 1));
            double[] v6 = MV(mMove, Vec4(-l / 2, w / 2, h / 2, 1));
            double[] v7 = MV(mMove, Vec4(-l / 2, w / 2, -h / 2, 1));
            double[] v8 = MV(mMove, Vec4(l / 2, w / 2, -h / 2, 1));
            //法向量
            double[] plane1 = Plane(faceNormal, Vec3(px, py, pz + h / 2));
            double[] plane2 = Plane(faceNormal, Vec3(px, py, pz - h / 2));
            //校准底部和顶部法向量
            v1 = new double[] { v1[0], v1[1], PlaneXYIntersectZ(plane1, v1[0], v1[1]) };
            v2 = new double[] { v2[0], v2[1], PlaneXYIntersectZ(plane1, v2[0], v2[1]) };
            v3 = new double[] { v3[0], v3[1], PlaneXYIntersectZ(plane2, v3[0], v3[1]) };
            v4 = new double[] { v4[0], v4[1], PlaneXYIntersectZ(plane2, v4[0], v4[1]) };
            v5 = new double[] { v5[0], v5[1], PlaneXYIntersectZ(plane1, v5[0], v5[1]) };
            v6 = new double[] { v6[0], v6[1], PlaneXYIntersectZ(plane1, v6[0], v6[1]) };
            v7 = new double[] { v7[0], v7[1], PlaneXYIntersectZ(plane2, v7[0], v7[1]) };
            v8 = new double[] { v8[0], v8[1], PlaneXYIntersectZ(plane2, v8[0], v8[1]) };
            double[] n1 = MV(nMove, Vec4(-1, 0, 0, 1));
            double[] n2 = MV(nMove, Vec4(1, 0, 0, 1));
            double[] n3 = MV(nMove, Vec4(faceNormal));
            double[] n4 = MV(nMove, Vec4(MultiplyNumber(faceNormal, -1)));
            double[] n5 = MV(nMove, Vec4(0, -1, 0, 1));
            double[] n6 = MV(nMove, Vec4(0, 1, 0, 1));

            //列项层级
            int n = 0;
            int moveNum = 6;//顶部左右包边
            //Block 
            SquareWellCoverResult(result, n, v5, n3, (1), (0), 32767, 0, 49150, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v6, n3, (0), (0), 32767, 0, 49150, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v2, n3, (0), (1), 32767, 0, 49150, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v5, n3, (1), (0), 32767, 0, 49150, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v2, n3, (0), (1), 32767, 0, 49150, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v1, n3, (1), (1), 32767, 0, 49150, 32767 - 32 * moveNum); n++;
            //BackFace
            SquareWellCoverResult(result, n, v4, n4, (1), (0), 32767, 0, 49150, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v3, n4, (0), (0), 32767, 0, 49150, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v7, n4, (0), (1), 32767, 0, 49150, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v4, n4, (1), (0), 32767, 0, 49150, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v7, n4, (0), (1), 32767, 0, 49150, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v8, n4, (1), (1), 32767, 0, 49150, 32767 - 32 * moveNum); n++;
            //LeftFace
            SquareWellCoverResult(result, n, v2, n1, .91f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v6, n1, .93f, .2f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v7, n1, .95f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v2, n1, .91f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v7, n1, .93f, .2f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v3, n1, .95f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            //RightFace
            SquareWellCoverResult(result, n, v5, n2, .91f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v1, n2, .93f, .2f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v4, n2, .95f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v5, n2, .91f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v4, n2, .93f, .2f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v8, n2, .95f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            //FrondFace
            SquareWellCoverResult(result, n, v1, n5, .91f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v2, n5, .93f, .2f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v3, n5, .95f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v1, n5, .91f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v3, n5, .93f, .2f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v4, n5, .95f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            //BackFace
            SquareWellCoverResult(result, n, v6, n6, .91f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v5, n6, .93f, .2f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v8, n6, .95f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v6, n6, .91f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v8, n6, .93f, .2f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            SquareWellCoverResult(result, n, v7, n6, .95f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            return result;
        }

        private static void SquareWellCoverResult(double[,] result, int n, double[] position, double[] normal, double u, double v, double rate1, double rate2, double rate3, double rate4)
        {
            result[0, n] = position[0];
            result[1, n] = position[1];
            result[2, n] = position[2];
            result[3, n] = normal[0];
            result[4, n] = normal[1];
            result[5, n] = normal[2];
            result[6, n] = u;
            result[7, n] = v;
            result[8, n] = rate1;
            result[9, n] = rate2;
            result[10, n] = rate3;
            result[11, n] = rate4;
        }

        /// <summary>
        /// 画一个二参从c坐井，分三节
        /// </summary>
        /// <param name="px"></param>
        /// <param name="py"></param>
        /// <param name="pz"></param>
        /// <param name="r1"></param>
        /// <param name="h1"></param>
        /// <param name="r2"></param>
        /// <param name="h2"></param>
        /// <param name="r3"></param>
        /// <param name="h3"></param>
        /// <param name="num"></param>
        /// <param name="uvRate1">材质大小与自己自己边长呈正反比</param>
        /// <param name="uvRate2">材质大小与自己自己边长呈正反比</param>
        /// <returns></returns>
        public static double[,] CircularWell(double px, double py, double pz, double r1, double h1, double r2, double h2, double r3, double h3, int num, double uvRate1, double uvRate2, double[] faceNormal)
        {
            double[,] result = new double[12, 6 * num * 3 + 6 * num * 2 + 3 * num * 2];
            double[] p = Vec3(px, py, pz);
            double[] p1 = Vec3(p[0], p[1], p[2] + h1 / 2);
            double[] p2 = Vec3(p[0], p[1], p[2] + h1 / 2 - h2 / 2);
            double[] p3 = Vec3(p[0], p[1], p[2] + h1 / 2 - h2);
            double[] p4 = Vec3(p[0], p[1], p[2] + h1 / 2 - h2 - h3 / 2);
            double[] p5 = Vec3(p[0], p[1], p[2] + h1 / 2 - h2 - h3);
            //下底
            double[] p6 = Vec3(p[0], p[1], p[2] - h1 / 2);
            //开始画方井
            int n = 0;
            CircularWellCylinder(result, n, p, r1, h1, num, uvRate1, faceNormal, 1); n += 6 * num;
            CircularWellCylinder(result, n, p2, r2, h2, num, uvRate1, faceNormal, 0); n += 6 * num;
            CircularWellCylinder(result, n, p4, r3, h3, num, uvRate1, faceNormal, 1); n += 6 * num;
            CircularWellRing(result, n, p1, r2, r1, num, uvRate2, faceNormal); n += 6 * num;
            CircularWellRing(result, n, p3, r3, r2, num, uvRate2, faceNormal); n += 6 * num;
            CircularWellBottom(result, n, p5, r3, num, uvRate2); n += 3 * num;
            CircularWellBottom(result, n, p6, r1, num, uvRate2); n += 3 * num;
            //加入pbr属性
            n = 0;
            while (n < result.GetLength(1))
            {
                result[8, n] = 0;
                result[9, n] = 0;
                result[10, n] = 32607;
                result[11, n] = 65535;
                n++;
            }
            return result;
        }

        private static double[,] CircularWellCylinder(double[,] result, int n, double[] p, double r, double h, int num, double uvRate, double[] faceNormal, int type)
        {
            //计算法线
            uvRate = uvRate * (1 / (2 * Math.PI * r));
            double[] plane1 = Plane(faceNormal, new double[] { p[0], p[1], p[2] + h / 2 });
            double[] plane2 = Plane(faceNormal, new double[] { p[0], p[1], p[2] - h / 2 });
            double[,] edge1 = new double[8, num];
            double[,] edge2 = new double[8, num];
            for (int i = 0; i < num; i++)
            {
                double xi = r * Math.Cos(2 * Math.PI / num * i);
                double yi = r * Math.Sin(2 * Math.PI / num * i);
                double[] pNor = Normalize(Vec3(xi, yi, 0));
                //修正
                xi += p[0];
                yi += p[1];
                double ze1 = PlaneXYIntersectZ(plane1, xi, yi);
                double ze2 = PlaneXYIntersectZ(plane2, xi, yi);
                if (type == 1)
                {
                    ze2 = p[2] - h / 2;
                }
                double tu1 = 2 * Math.PI / num * i * r * uvRate;
                double tu2 = 0;
                double tu3 = h * uvRate;
                CircularWellResult(edge1, i, xi, yi, ze1, pNor[0], pNor[1], 0.0, tu1, tu2);
                CircularWellResult(edge2, i, xi, yi, ze2, pNor[0], pNor[1], 0.0, tu1, tu3);
            }
            int moveNum = 0;
            for (int i = 0; i < num; i++)
            {
                moveNum = (i + 1) % num;
                if (i + 1 == num)
                {
                    CircularWellResult(edge1, moveNum, edge1[0, moveNum], edge1[1, moveNum], edge1[2, moveNum], edge1[3, moveNum], edge1[4, moveNum], edge1[5, moveNum], 2 * Math.PI * r * uvRate, 0);
                    CircularWellResult(edge2, moveNum, edge2[0, moveNum], edge2[1, moveNum], edge2[2, moveNum], edge2[3, moveNum], edge2[4, moveNum], edge2[5, moveNum], 2 * Math.PI * r * uvRate, h * uvRate);
                }
                //三角面
                CircularWellResult(result, n, edge1, i); n++;
                CircularWellResult(result, n, edge2, i); n++;
                CircularWellResult(result, n, edge1, moveNum); n++;
                CircularWellResult(result, n, edge2, i); n++;
                CircularWellResult(result, n, edge2, moveNum); n++;
                CircularWellResult(result, n, edge1, moveNum); n++;
            }

            return result;
        }

        //画一个圆环面
        private static double[,] CircularWellRing(double[,] result, int n, double[] p, double r1, double r2, int num, double uvRate, double[] faceNormal)
        {
            uvRate = uvRate * (1 / (r2 * 2));
            double[] plane = Plane(faceNormal, p);
            double[,] edge1 = new double[8, num];
            double[,] edge2 = new double[8, num];
            for (int i = 0; i < num; i++)
            {
                double xi = r1 * Math.Cos(2 * Math.PI / num * i);
                double yi = r1 * Math.Sin(2 * Math.PI / num * i);
                double x2i = r2 * Math.Cos(2 * Math.PI / num * i);
                double y2i = r2 * Math.Sin(2 * Math.PI / num * i);
                double xUV = (r2 + xi) * uvRate;
                double xUV2 = (r2 - yi) * uvRate;
                double xUV3 = (r2 + x2i) * uvRate;
                double xUV4 = (r2 - y2i) * uvRate;
                xi += p[0];
                yi += p[1];
                x2i += p[0];
                y2i += p[1];
                double zi = PlaneXYIntersectZ(plane, xi, yi);
                double z2i = PlaneXYIntersectZ(plane, x2i, y2i);
                CircularWellResult(edge1, i, xi, yi, zi, 0, 0, 1, xUV, xUV2);
                CircularWellResult(edge2, i, x2i, y2i, z2i, 0, 0, 1, xUV3, xUV4);
            }
            //修正片元
            for (int i = 0; i < num; i++)
            {
                int moveI = (i + 1) % num;
                CircularWellResult(result, n, edge2, moveI); n++;
                CircularWellResult(result, n, edge1, i); n++;
                CircularWellResult(result, n, edge2, i); n++;
                CircularWellResult(result, n, edge2, moveI); n++;
                CircularWellResult(result, n, edge1, moveI); n++;
                CircularWellResult(result, n, edge1, i); n++;
            }
            return result;
        }

        //画圆柱底面
        private static double[,] CircularWellBottom(double[,] result, int n, double[] p, double r, int num, double uvRate)
        {
            uvRate = uvRate * (1 / (r * 2));
            double[] point = new double[] { p[0], p[1], p[2], 0, 0, 1, r * uvRate, r * uvRate };
            double[,] edge = new double[8, num];
            for (int i = 0; i < num; i++)
            {
                double xi = r * Math.Cos(2 * Math.PI / num * i);
                double yi = r * Math.Sin(2 * Math.PI / num * i);
                double zi = point[2];
                double xUV = (r + xi) * uvRate;
                double xUV2 = (r - yi) * uvRate;
                xi += point[0];
                yi += point[1];
                CircularWellResult(edge, i, xi, yi, zi, 0, 0, 1, xUV, xUV2);
            }
            for (int i = 0; i < num; i++)
            {
                int moveI = (i + 1) % num;
                CircularWellResult(result, n, edge, moveI); n++;
                CircularWellResult(result, n, point); n++;
                CircularWellResult(result, n, edge, i); n++;
            }
            return result;
        }

        private static void CircularWellResult(double[,] result, int n, double[] p)
        {
            result[0, n] = p[0];
            result[1, n] = p[1];
            result[2, n] = p[2];
            result[3, n] = p[3];
            result[4, n] = p[4];
            result[5, n] = p[5];
            result[6, n] = p[6];
            result[7, n] = p[7];
        }

        private static void CircularWellResult(double[,] result, int n, double[,] p, int i)
        {
            result[0, n] = p[0, i];
            result[1, n] = p[1, i];
            result[2, n] = p[2, i];
            result[3, n] = p[3, i];
            result[4, n] = p[4, i];
            result[5, n] = p[5, i];
            result[6, n] = p[6, i];
            result[7, n] = p[7, i];
        }

        private static void CircularWellResult(double[,] result, int n, double x, double y, double z, double nx, double ny, double nz, double u, double v)
        {
            result[0, n] = x;
            result[1, n] = y;
            result[2, n] = z;
            result[3, n] = nx;
            result[4, n] = ny;
            result[5, n] = nz;
            result[6, n] = u;
            result[7, n] = v;
        }

        /// <summary>
        /// 井盖，有稍微变化
        /// </summary>
        /// <param name="px"></param>
        /// <param name="py"></param>
        /// <param name="pz"></param>
        /// <param name="r"></param>
        /// <param name="h"></param>
        /// <param name="num"></param>
        /// <param name="faceNormal"></param>
        /// <returns></returns>
        public static double[,] CircularWellCover(double px, double py, double pz, double r, double h, int num, double[] faceNormal)
        {
            double[,] result = new double[12, 12 * num];
            double[] p = Vec3(px, py, pz);
            double uvRate = (1 / (r * 2));
            //上下三角形
            double[,] edge1 = new double[12, num];
            double[,] edge2 = new double[12, num];
            double[,] edge3 = new double[12, num];
            double[,] edge4 = new double[12, num];
            double[,] edge5 = new double[12, num];
            double[,] edge6 = new double[12, num];
            //平面
            double[] plane1 = Plane(faceNormal, Vec3(0, 0, h / 2));
            double[] plane2 = Plane(faceNormal, Vec3(0, 0, -h / 2));
            for (int i = 0; i < num; i++)
            {
                //外部顶点
                double xi = r * Math.Cos(2 * Math.PI / num * i);
                double yi = r * Math.Sin(2 * Math.PI / num * i);
                double zTop = h / 2;
                double zIn = -h / 2;
                double[] nn1 = faceNormal;
                double[] nn2 = MultiplyNumber(faceNormal, -1);
                double[] nn3 = Normalize(Vec3(xi, yi, 0));
                double uv1 = (r + xi) * uvRate;
                double uv2 = (r - yi) * uvRate;
                double uv3 = (r + yi) * uvRate;
                double[] v1 = Vec3(xi, yi, PlaneXYIntersectZ(plane1, xi, yi));
                double[] v2 = Vec3(xi, yi, PlaneXYIntersectZ(plane2, xi, yi));

                //彩色
                int lightValue = 448;
                CircularWellCoverResult(edge1, i, v1, nn1, uv1, uv2, 32767 + lightValue, 32767 + lightValue, 49151 - lightValue, 65535 - lightValue);
                CircularWellCoverResult(edge2, i, v2, nn2, uv1, uv3, 32767 + lightValue, 32767 + lightValue, 49151 - lightValue, 65535 - lightValue);
                CircularWellCoverResult(edge3, i, v1, nn3, .91, .6, 57343, 32767, 65535, 65535);
                CircularWellCoverResult(edge4, i, v2, nn3, .91, .7, 57343, 32767, 65535, 65535);
                CircularWellCoverResult(edge5, i, v1, nn3, .95, .6, 57343, 32767, 65535, 65535);
                CircularWellCoverResult(edge6, i, v2, nn3, .95, .7, 57343, 32767, 65535, 65535);
            }
            //单数题目设定
            double[] point1 = new double[] { 0, 0, h / 2, 0, 0, 1, .5, .5, 32767, 32767, 49151, 65535 };
            double[] point2 = new double[] { 0, 0, -h / 2, 0, 0, -1, .5, .5, 32767, 32767, 49151, 65535 };
            int n = 0;
            //加入上下面
            for (int i = 0; i < num; i++)
            {
                //堵上上下孔
                int moveI = (i + 1) % num;
                CircularWellCoverResult(result, n, edge1, moveI); n++;
                CircularWellCoverResult(result, n, point1); n++;
                CircularWellCoverResult(result, n, edge1, i); n++;
                CircularWellCoverResult(result, n, edge2, i); n++;
                CircularWellCoverResult(result, n, point2); n++;
                CircularWellCoverResult(result, n, edge2, moveI); n++;
                //加入圆柱底座
                CircularWellCoverResult(result, n, edge3, i); n++;
                CircularWellCoverResult(result, n, edge4, i); n++;
                CircularWellCoverResult(result, n, edge5, moveI); n++;
                CircularWellCoverResult(result, n, edge3, moveI); n++;
                CircularWellCoverResult(result, n, edge4, i); n++;
                CircularWellCoverResult(result, n, edge6, moveI); n++;
            }
            for (int i = 0; i < result.GetLength(1); i++)
            {
                result[0, i] += p[0];
                result[1, i] += p[1];
                result[2, i] += p[2];
            }
            return result;
        }

        private static void CircularWellCoverResult(double[,] result, int n, double[] p)
        {
            result[0, n] = p[0];
            result[1, n] = p[1];
            result[2, n] = p[2];
            result[3, n] = p[3];
            result[4, n] = p[4];
            result[5, n] = p[5];
            result[6, n] = p[6];
            result[7, n] = p[7];
            result[8, n] = p[8];
            result[9, n] = p[9];
            result[10, n] = p[10];
            result[11, n] = p[11];
        }

        private static void CircularWellCoverResult(double[,] result, int n, double[,] p, int i)
        {
            result[0, n] = p[0, i];
            result[1, n] = p[1, i];
            result[2, n] = p[2, i];
            result[3, n] = p[3, i];
            result[4, n] = p[4, i];
            result[5, n] = p[5, i];
            result[6, n] = p[6, i];
            result[7, n] = p[7, i];
            result[8, n] = p[8, i];
            result[9, n] = p[9, i];
            result[10, n] = p[10, i];
            result[11, n] = p[11, i];
        }

        private static void CircularWellCoverResult(double[,] result, int n, double[] p, double[] normal, double u, double v, double r1, double r2, double r3, double r4)
        {
            result[0, n] = p[0];
            result[1, n] = p[1];
            result[2, n] = p[2];
            result[3, n] = normal[0];
            result[4, n] = normal[1];
            result[5, n] = normal[2];
            result[6, n] = u;
            result[7, n] = v;
            result[8, n] = r1;
            result[9, n] = r2;
            result[10, n] = r3;
            result[11, n] = r4;
        }
        /// <summary>
        /// 画一个方管 p1为起点 p2为终点，pa、pb为相邻管段的端点
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="pa"></param>
        /// <param name="pb"></param>
        /// <returns></returns>
        public static double[,] SquarePipe(double[] p1, double[] p2, double[] pa, double[] pb, double w1, double h1, double w2, double h2, double thick)
        {
            double[] innerMM1, innerMM2, innerMM3, innerMM4, innerNN1, innerNN2, innerNN3, innerNN4;
            double[] outerMM1, outerMM2, outerMM3, outerMM4, outerNN1, outerNN2, outerNN3, outerNN4;
            double[,] inner = SquarePipeFace(p1, p2, pa, pb, w1, h1, w2, h2, "Inner", out innerMM1, out innerMM2, out innerMM3, out innerMM4, out innerNN1, out innerNN2, out innerNN3, out innerNN4);
            double[,] outer = SquarePipeFace(p1, p2, pa, pb, w1 + thick * 2, h1 + thick * 2, w2 + thick * 2, h2 + thick * 2, "Outer", out outerMM1, out outerMM2, out outerMM3, out outerMM4, out outerNN1, out outerNN2, out outerNN3, out outerNN4);
            int n = Number(inner, outer);
            if (pa == null)
                n += 24;
            if (pb == null)
                n += 24;
            double[,] result = new double[6, n];
            AddRange(result, inner, 0);
            AddRange(result, outer, Number(inner));
            n = Number(inner, outer);
            //两端
            if (pa == null)
            {
                SquarePipeTriangle(result, n, innerMM3, innerMM1, outerMM1);
                n += 3;
                SquarePipeTriangle(result, n, innerMM3, outerMM1, outerMM3);
                n += 3;
                SquarePipeTriangle(result, n, innerMM1, innerMM2, outerMM2);
                n += 3;
                SquarePipeTriangle(result, n, innerMM1, outerMM2, outerMM1);
                n += 3;
                SquarePipeTriangle(result, n, innerMM2, innerMM4, outerMM4);
                n += 3;
                SquarePipeTriangle(result, n, innerMM2, outerMM4, outerMM2);
                n += 3;
                SquarePipeTriangle(result, n, innerMM4, innerMM3, outerMM3);
                n += 3;
                SquarePipeTriangle(result, n, innerMM4, outerMM3, outerMM4);
                n += 3;
            }
            if (pb == null)
            {
                SquarePipeTriangle(result, n, outerNN1, innerNN1, innerNN3);
                n += 3;
                SquarePipeTriangle(result, n, outerNN3, outerNN1, innerNN3);
                n += 3;
                SquarePipeTriangle(result, n, outerNN2, innerNN2, innerNN1);
                n += 3;
                SquarePipeTriangle(result, n, outerNN1, outerNN2, innerNN1);
                n += 3;
                SquarePipeTriangle(result, n, outerNN4, innerNN4, innerNN2);
                n += 3;
                SquarePipeTriangle(result, n, outerNN2, outerNN4, innerNN2);
                n += 3;
                SquarePipeTriangle(result, n, outerNN3, innerNN3, innerNN4);
                n += 3;
                SquarePipeTriangle(result, n, outerNN4, outerNN3, innerNN4);
                n += 3;
            }
            return result;
        }
        /// <summary>
        /// 画方管的一个面（内面或外面），并输出两端的四个角点
        /// </summary>
        /// <returns></returns>
        public static double[,] SquarePipeFace(double[] p1, double[] p2, double[] pa, double[] pb, double w1, double h1, double w2, double h2, string normalType, out double[] mm1, out double[] mm2, out double[] mm3, out double[] mm4, out double[] nn1, out double[] nn2, out double[] nn3, out double[] nn4)
        {
            double pL = Length(Substract(p2, p1));
            if (pL < ep)
                throw new Exception("方管长度为0");
            double[] pV = Normalize(Substract(p2, p1));
            double[] zV = new double[] { 0, 0, 1 };
            double[] pNormalWidht = Cross(zV, pV);
            if (Length(pNormalWidht) < ep)
                pNormalWidht = new double[] { 1, 0, 0 };
            else
                pNormalWidht = Normalize(pNormalWidht);
            double[] pNormalHeight = Normalize(Cross(pV, pNormalWidht));
            mm1 = PVL(PVL(p1, pNormalWidht, w1 / 2), pNormalHeight, h1 / 2);
            mm2 = PVL(PVL(p1, pNormalWidht, w1 / 2), pNormalHeight, -h1 / 2);
            mm3 = PVL(PVL(p1, pNormalWidht, -w1 / 2), pNormalHeight, h1 / 2);
            mm4 = PVL(PVL(p1, pNormalWidht, -w1 / 2), pNormalHeight, -h1 / 2);
            nn1 = PVL(PVL(p2, pNormalWidht, w2 / 2), pNormalHeight, h2 / 2);
            nn2 = PVL(PVL(p2, pNormalWidht, w2 / 2), pNormalHeight, -h2 / 2);
            nn3 = PVL(PVL(p2, pNormalWidht, -w2 / 2), pNormalHeight, h2 / 2);
            nn4 = PVL(PVL(p2, pNormalWidht, -w2 / 2), pNormalHeight, -h2 / 2);
            //端部修正
            if (pa != null)
            {
                double[] am1 = PVL(PVL(p1, pNormalWidht, w1 / 2), pNormalHeight, h1 / 2);
                double[] am2 = PVL(PVL(p1, pNormalWidht, w1 / 2), pNormalHeight, -h1 / 2);
                double[] am3 = PVL(PVL(p1, pNormalWidht, -w1 / 2), pNormalHeight, h1 / 2);
                double[] am4 = PVL(PVL(p1, pNormalWidht, -w1 / 2), pNormalHeight, -h1 / 2);
                double[] bm1 = PVL(PVL(p2, pNormalWidht, w1 / 2), pNormalHeight, h1 / 2);
                double[] bm2 = PVL(PVL(p2, pNormalWidht, w1 / 2), pNormalHeight, -h1 / 2);
                double[] bm3 = PVL(PVL(p2, pNormalWidht, -w1 / 2), pNormalHeight, h1 / 2);
                double[] bm4 = PVL(PVL(p2, pNormalWidht, -w1 / 2), pNormalHeight, -h1 / 2);
                double[] pl1 = Plane(am3, am1, bm1);
                double[] pl2 = Plane(am4, am2, bm2);
                double[] pl3 = Plane(am3, bm3, bm4);
                double[] pl4 = Plane(am1, bm1, bm2);
                double[] n1 = Normalize(Substract(pa, p1));
                double[] n2 = Normalize(Substract(p2, p1));
                if (AngleM(AngleR(n1, n2)))
                {
                    double[] algnV = Add(n1, n2);
                    double[] planeV = MV(SetRotateD(90, Cross(n1, n2)), Vec4(algnV));
                    double mm = planeV[0] * p1[0] + planeV[1] * p1[1] + planeV[2] * p1[2];
                    mm = -mm;
                    double[] p3 = new double[] { planeV[0], planeV[1], planeV[2], mm };
                    mm1 = PlaneCross(pl1, pl4, p3);
                    mm2 = PlaneCross(pl4, pl2, p3);
                    mm3 = PlaneCross(pl1, pl3, p3);
                    mm4 = PlaneCross(pl3, pl2, p3);
                }
            }
            if (pb != null)
            {
                double[] am1 = PVL(PVL(p1, pNormalWidht, w2 / 2), pNormalHeight, h2 / 2);
                double[] am2 = PVL(PVL(p1, pNormalWidht, w2 / 2), pNormalHeight, -h2 / 2);
                double[] am3 = PVL(PVL(p1, pNormalWidht, -w2 / 2), pNormalHeight, h2 / 2);
                double[] am4 = PVL(PVL(p1, pNormalWidht, -w2 / 2), pNormalHeight, -h2 / 2);
                double[] bm1 = PVL(PVL(p2, pNormalWidht, w2 / 2), pNormalHeight, h2 / 2);
                double[] bm2 = PVL(PVL(p2, pNormalWidht, w2 / 2), pNormalHeight, -h2 / 2);
                double[] bm3 = PVL(PVL(p2, pNormalWidht, -w2 / 2), pNormalHeight, h2 / 2);
                double[] bm4 = PVL(PVL(p2, pNormalWidht, -w2 / 2), pNormalHeight, -h2 / 2);
                double[] pl1 = Plane(am3, am1, bm1);
                double[] pl2 = Plane(am4, am2, bm2);
                double[] pl3 = Plane(am3, bm3, bm4);
                double[] pl4 = Plane(am1, bm1, bm2);
                double[] n1 = Normalize(Substract(pb, p2));
                double[] n2 = Normalize(Substract(p1, p2));
                if (AngleM(AngleR(n1, n2)))
                {
                    double[] algnV = Add(n1, n2);
                    double[] planeV = MV(SetRotateD(90, Cross(n1, n2)), Vec4(algnV));
                    double mm = planeV[0] * p2[0] + planeV[1] * p2[1] + planeV[2] * p2[2];
                    mm = -mm;
                    double[] p3 = new double[] { planeV[0], planeV[1], planeV[2], mm };
                    //PlaneCross,求平面相交函数
                    nn1 = PlaneCross(pl1, pl4, p3);
                    nn2 = PlaneCross(pl4, pl2, p3);
                    nn3 = PlaneCross(pl1, pl3, p3);
                    nn4 = PlaneCross(pl3, pl2, p3);
                }
            }
            double[,] result = new double[6, 24];
            int i = 0;
            SquarePipeTriangle(result, i, mm1, mm3, nn1, normalType);
            i += 3;
            SquarePipeTriangle(result, i, nn1, mm3, nn3, normalType);
            i += 3;
            SquarePipeTriangle(result, i, nn2, mm4, mm2, normalType);
            i += 3;
            SquarePipeTriangle(result, i, nn2, nn4, mm4, normalType);
            i += 3;
            SquarePipeTriangle(result, i, nn3, mm3, mm4, normalType);
            i += 3;
            SquarePipeTriangle(result, i, nn3, mm4, nn4, normalType);
            i += 3;
            SquarePipeTriangle(result, i, mm1, nn1, nn2, normalType);
            i += 3;
            SquarePipeTriangle(result, i, mm1, nn2, mm2, normalType);
            i += 3;
            return result;
        }

        private static void SquarePipeTriangle(double[,] result, int n, double[] p1, double[] p2, double[] p3, string normalType)
        {
            double[] nv1 = Substract(p2, p1);
            double[] nv2 = Substract(p3, p2);
            double[] nv = Vec3(1.0, 0.0, 0.0);
            if (Length(nv1) > ep && Length(nv2) > ep)
            {
                nv = Normalize(CrossNN(nv1, nv2));
            }
            if (normalType == "Inner")
            {
                nv = Vec3(-nv[0], -nv[1], -nv[2]);
            }
            SquarePipeTrianglePoint(result, n, p1, nv); n++;
            SquarePipeTrianglePoint(result, n, p2, nv); n++;
            SquarePipeTrianglePoint(result, n, p3, nv); n++;
        }

        private static void SquarePipeTriangle(double[,] result, int n, double[] p1, double[] p2, double[] p3)
        {
            SquarePipeTriangle(result, n, p1, p2, p3, "Outer");
        }

        private static void SquarePipeTrianglePoint(double[,] result, int n, double[] p, double[] v)
        {
            result[0, n] = p[0];
            result[1, n] = p[1];
            result[2, n] = p[2];
            result[3, n] = v[0];
            result[4, n] = v[1];
            result[5, n] = v[2];
        }

        #endregion

        #region 排水管道组合图形


        public static double[,] PipeBlock(double[] p1, double[] p2, double width, double height, List<List<double>> d, int num)
        {
            //修改圆柱侧面段数
            num = (int)Math.Ceiling(num / 4.0) * 4;
            //圆柱侧面长度为管块的高度
            double[] a = Substract(p2, p1);
            double l = Length(a);
            if (l < ep)
            {
                throw new Exception("管块长为0");
            }
            double[,] em1 = EMatrix(4);
            double[,] r180 = SetRotateR(Math.PI, 0.0, 0.0, 1.0);
            double[] after1 = Vec3(0.0, 0.0, 1.0);
            double thetar1 = AngleR(after1, a);
            if (thetar1 < ep0R)
            {
                em1 = SetTranslate(p1);
            }
            else if (thetar1 > ep180R)
            {
                em1 = MM(SetTranslate(p1), SetRotateR(thetar1, 1.0, 0.0, 0.0));

            }
            else
            {
                double[] nv1 = CrossNN(after1, a);
                em1 = SetRotateR(thetar1, nv1);
                //在平移之前需要做一次矫正
                double[] testv1 = Vec4((width / 2), 0, 0);
                testv1 = MV(em1, testv1);
                double tr1 = AngleR(testv1, nv1);
                if (tr1 < ep0R)
                    em1 = MM(SetTranslate(p1), em1);
                else
                    if (tr1 > ep180R)
                    em1 = MM(SetTranslate(p1), SetRotateR(tr1, a), em1);
                else
                {
                    em1 = MM(SetTranslate(p1), SetRotateR(tr1, CrossNN(testv1, nv1)), em1);
                }
            }
            //倒序，保证法向量正确
            d.Reverse();//反转矩阵长宽
            double[,] res = PipeBlockWhole(width, height, d, l, num);
            int n = Number(res);
            //设置一个辅助项:位置
            double[,] position = new double[4, n];
            double[,] normal = new double[4, n];
            for (int i = 0; i < n; i++)
            {
                position[0, i] = res[0, i];
                position[1, i] = res[1, i];
                position[2, i] = res[2, i];
                position[3, i] = 1.0;
                normal[0, i] = res[3, i];
                normal[1, i] = res[4, i];
                normal[2, i] = res[5, i];
                normal[3, i] = 1.0;
            }
            //进行定点变换和法向量变换
            position = MM(em1, r180, position);
            normal = MM(Transpose(Inverse(MM(em1, r180))), normal);
            for (int i = 0; i < n; i++)
            {
                res[0, i] = position[0, i];
                res[1, i] = position[1, i];
                res[2, i] = position[2, i];
                res[3, i] = normal[0, i];
                res[4, i] = normal[1, i];
                res[5, i] = normal[2, i];
            }
            return res;
        }

        /// <summary>
        /// 计算管道的整体（原始位置，起点在原点）
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        private static double[,] PipeBlockCircleToSquare(double[] p, double r, int num)
        {
            //将num修正为4的倍数，方便求点
            num = (int)Math.Ceiling(num / 4.0) * 4;
            //储存三角形三个点的坐标，三个节点共用同一个边
            double[,] edge = new double[3, num * 3];
            //先把立体分割成四分之一的多面体，再观察出规律拓展到其他面
            for (int i = 0; i < num; i++)
            {
                //以逆时针顺序读入三角形，注意前置坐标传入一个数组，前置坐标使用的legnth或者size大小必须大于2
                int moveI = (i + 1) % num;
                edge[0, 3 * i] = r * Math.Cos(2 * Math.PI / num * moveI) + p[0];
                edge[1, 3 * i] = r * Math.Sin(2 * Math.PI / num * moveI) + p[1];
                edge[2, 3 * i] = p[2];
                edge[0, 3 * i + 1] = r * Math.Cos(2 * Math.PI / num * i) + p[0];
                edge[1, 3 * i + 1] = r * Math.Sin(2 * Math.PI / num * i) + p[1];
                edge[2, 3 * i + 1] = p[2];
                if (i < num / 4)
                {
                    edge[0, 3 * i + 2] = r + p[0];
                    edge[1, 3 * i + 2] = r + p[1];
                    edge[2, 3 * i + 2] = p[2];
                }
                else if (i < num / 4 * 2)
                {
                    edge[0, 3 * i + 2] = -r + p[0];
                    edge[1, 3 * i + 2] = r + p[1];
                    edge[2, 3 * i + 2] = p[2];
                }
                else if (i < num / 4 * 3)
                {
                    edge[0, 3 * i + 2] = -r + p[0];
                    edge[1, 3 * i + 2] = -r + p[1];
                    edge[2, 3 * i + 2] = p[2];
                }
                else
                {
                    edge[0, 3 * i + 2] = r + p[0];
                    edge[1, 3 * i + 2] = -r + p[1];
                    edge[2, 3 * i + 2] = p[2];
                }
            }
            return edge;
        }

        /// <summary>
        /// 将一个正方形拓展为一个长方形
        /// </summary>
        /// <param name="p">起始点</param>
        /// <param name="r">正方形半径</param>
        /// <param name="left">左边突出值</param>
        /// <param name="right">右边突出值</param>
        /// <param name="top">上边突出值</param>
        /// <param name="bottom">下边突出值</param>
        /// <param name="num">细分</param>
        /// <returns></returns>
        private static double[,] PipeBlockSquareToRectangle(double[] p, double r, double left, double right, double top, double bottom, int num)
        {
            //将num修正为4的倍数，方便求点
            num = (int)Math.Ceiling(num / 4.0) * 4;
            //储存三角形三个点的坐标，三个节点共用同一个边
            double[,] edge = new double[3, num * 3 + 6 * 4];
            //储存在第三象限的矩阵边界
            double[,] result = PipeBlockCircleToSquare(p, r, num);
            //还差4个四边形
            double[,] result2 = new double[3, 24];
            double[] v1 = new double[] { p[0] - left, p[1] + top, p[2] };
            double[] v2 = new double[] { p[0] + right, p[1] + top, p[2] };
            double[] v3 = new double[] { p[0] + right, p[1] - bottom, p[2] };
            double[] v4 = new double[] { p[0] - left, p[1] - bottom, p[2] };
            double[] v5 = new double[] { p[0] - r, p[1] + r, p[2] };
            double[] v6 = new double[] { p[0] + r, p[1] + r, p[2] };
            double[] v7 = new double[] { p[0] + r, p[1] - r, p[2] };
            double[] v8 = new double[] { p[0] - r, p[1] - r, p[2] };
            //上
            PipeBlockSquareToRectangleSetPoint(result2, 0, v1);
            PipeBlockSquareToRectangleSetPoint(result2, 1, v5);
            PipeBlockSquareToRectangleSetPoint(result2, 2, v6);
            PipeBlockSquareToRectangleSetPoint(result2, 3, v1);
            PipeBlockSquareToRectangleSetPoint(result2, 4, v6);
            PipeBlockSquareToRectangleSetPoint(result2, 5, v2);
            //右
            PipeBlockSquareToRectangleSetPoint(result2, 6, v2);
            PipeBlockSquareToRectangleSetPoint(result2, 7, v6);
            PipeBlockSquareToRectangleSetPoint(result2, 8, v7);
            PipeBlockSquareToRectangleSetPoint(result2, 9, v2);
            PipeBlockSquareToRectangleSetPoint(result2, 10, v7);
            PipeBlockSquareToRectangleSetPoint(result2, 11, v3);
            //下
            PipeBlockSquareToRectangleSetPoint(result2, 12, v3);
            PipeBlockSquareToRectangleSetPoint(result2, 13, v7);
            PipeBlockSquareToRectangleSetPoint(result2, 14, v8);
            PipeBlockSquareToRectangleSetPoint(result2, 15, v3);
            PipeBlockSquareToRectangleSetPoint(result2, 16, v8);
            PipeBlockSquareToRectangleSetPoint(result2, 17, v4);
            //左
            PipeBlockSquareToRectangleSetPoint(result2, 18, v4);
            PipeBlockSquareToRectangleSetPoint(result2, 19, v8);
            PipeBlockSquareToRectangleSetPoint(result2, 20, v5);
            PipeBlockSquareToRectangleSetPoint(result2, 21, v4);
            PipeBlockSquareToRectangleSetPoint(result2, 22, v5);
            PipeBlockSquareToRectangleSetPoint(result2, 23, v1);
            //加入结果集
            AddRange(edge, result2, 0);
            AddRange(edge, result, Number(result2));
            return edge;
        }

        private static void PipeBlockSquareToRectangleSetPoint(double[,] edge, int i, double[] p)
        {
            edge[0, i] = p[0];
            edge[1, i] = p[1];
            edge[2, i] = p[2];
        }

        /// <summary>
        /// 修改一个行，其中的孔长宽、平移量不一样
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="h"></param>
        /// <param name="d"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        private static double[,] PipeBlockRectangleToRow(double[] lp, double[] rp, double top, double bottom, List<double> d, int num)
        {
            //判空
            if (d.Count == 0)
            {
                throw new Exception("该行没有孔");
            }
            //将num修正为4的倍数，方便求点
            num = (int)Math.Ceiling(num / 4.0) * 4;
            double[,] edge = new double[3, (num * 3 + 6 * 4) * d.Count];
            double NOTHOLE = rp[0] - lp[0];
            double HOLE = 0;
            for (int i = 0; i < d.Count; i++)
            {
                HOLE = HOLE + d[i];
            }
            if (HOLE > NOTHOLE)
            {
                throw new Exception("孔直径之和大于管块横向长度");
            }
            double pH = (NOTHOLE - HOLE) / (d.Count + 1);
            double moveX = pH;
            for (int i = 0; i < d.Count; i++)
            {
                double left = 0;
                double right = 0;
                //孔相对《
                if (d.Count == 1)
                {
                    left = NOTHOLE / 2;
                    right = NOTHOLE / 2;
                }
                else
                    if (i == 0)
                {
                    left = pH + d[i] / 2;
                    right = pH / 2 + d[i] / 2;
                }
                else
                        if (i == d.Count - 1)
                {
                    left = pH / 2 + d[i] / 2;
                    right = pH + d[i] / 2;
                }
                else
                {
                    left = pH / 2 + d[i] / 2;
                    right = pH / 2 + d[i] / 2;
                }

                double[,] r = PipeBlockSquareToRectangle(new double[] { moveX + d[i] / 2 + lp[0], lp[1], lp[2] }, d[i] / 2, left, right, top, bottom, num);
                AddRange(edge, r, (num * 3 + 24) * i);
                moveX = moveX + d[i] + pH;
            }
            return edge;
        }

        /// <summary>
        /// 修改一个面（包含多列、多行）
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="h">已丢弃</param>
        /// <param name="d"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        private static double[,] PipeBlockRowToFace(double width, double height, List<List<double>> d, int num)
        {
            //判空
            if (d.Count == 0)
            {
                throw new Exception("没有孔数据");
            }
            //将num修正为4的倍数，方便求点
            num = (int)Math.Ceiling(num / 4.0) * 4;
            //矩阵尺寸调整
            int numDm = 0;
            for (int i = 0; i < d.Count; i++)
            {
                for (int j = 0; j < d[i].Count; j++)
                {
                    numDm++;
                }
            }
            double[,] edge = new double[3, (num * 3 + 6 * 4) * numDm];
            //重构
            List<double> subReconstruction = new List<double>();
            for (int i = 0; i < d.Count; i++)
            {
                subReconstruction.Add(Convert.ToDouble(d[i].Max()));
            }
            //纵向不悬空判定
            double HOLE = 0;
            for (int i = 0; i < subReconstruction.Count; i++)
            {
                HOLE = HOLE + subReconstruction[i];
            }
            if (HOLE > height)
            {
                throw new Exception("孔直径之和大于管块纵向长度");
            }
            //空白间距和孔直径无关
            double pL = (height - HOLE) / (d.Count + 1);
            double pO = pL;
            int n = 0;
            for (int i = 0; i < d.Count; i++)
            {
                double top = 0;
                double bot = 0;
                //孔相对夹
                if (d.Count == 1)
                {
                    top = height / 2;
                    bot = height / 2;
                }
                else
                        if (i == 0)
                {
                    top = pL + subReconstruction[i] / 2;
                    bot = pL / 2 + subReconstruction[i] / 2;
                }
                else
                            if (i == d.Count - 1)
                {
                    top = pL / 2 + subReconstruction[i] / 2;
                    bot = pL + subReconstruction[i] / 2;
                }
                else
                {
                    top = pL / 2 + subReconstruction[i] / 2;
                    bot = pL / 2 + subReconstruction[i] / 2;
                }
                double[,] r = PipeBlockRectangleToRow(new double[] { -width / 2, height / 2 - pO - subReconstruction[i] / 2, 0 }, new double[] { width / 2, height / 2 - pO - subReconstruction[i] / 2, 0 }, top, bot, d[i], num);
                AddRange(edge, r, n);
                n = n + Number(r);
                pO = pO + subReconstruction[i] + pL;
            }
            return edge;
        }

        /// <summary>
        /// 画一个圆筒壳（倒序）
        /// </summary>
        /// <param name="p"></param>
        /// <param name="r"></param>
        /// <param name="h"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        private static double[,] PipeBlockCylinder(double[] p, double r, double h, int num)
        {
            //将num修正为4的倍数，方便求点
            num = (int)Math.Ceiling(num / 4.0) * 4;
            double[,] edge = new double[6, 6 * num];
            int n = 0;
            for (int i = 0; i < num; i++)
            {
                //初赋值极坐标
                int moveI = (i + 1) % num;
                double[] v1 = new double[] { r * Math.Cos(2 * Math.PI / num * i) + p[0], r * Math.Sin(2 * Math.PI / num * i) + p[1], 0 };
                double[] v2 = new double[] { r * Math.Cos(2 * Math.PI / num * moveI) + p[0], r * Math.Sin(2 * Math.PI / num * moveI) + p[1], 0 };
                double[] v3 = new double[] { r * Math.Cos(2 * Math.PI / num * i) + p[0], r * Math.Sin(2 * Math.PI / num * i) + p[1], h };
                double[] v4 = new double[] { r * Math.Cos(2 * Math.PI / num * moveI) + p[0], r * Math.Sin(2 * Math.PI / num * moveI) + p[1], h };
                double[] v5 = new double[] { r * Math.Cos(2 * Math.PI / num * i), r * Math.Sin(2 * Math.PI / num * i), 0 };
                double[] v6 = new double[] { r * Math.Cos(2 * Math.PI / num * moveI), r * Math.Sin(2 * Math.PI / num * moveI), 0 };
                double[] v7 = new double[] { r * Math.Cos(2 * Math.PI / num * i), r * Math.Sin(2 * Math.PI / num * i), h };
                double[] v8 = new double[] { r * Math.Cos(2 * Math.PI / num * moveI), r * Math.Sin(2 * Math.PI / num * moveI), h };
                //六点四面（倒序）
                PipeBlockCylinderSetPoint(edge, n, v3, v7);
                n++;
                PipeBlockCylinderSetPoint(edge, n, v2, v6);
                n++;
                PipeBlockCylinderSetPoint(edge, n, v1, v5);
                n++;
                PipeBlockCylinderSetPoint(edge, n, v3, v7);
                n++;
                PipeBlockCylinderSetPoint(edge, n, v4, v8);
                n++;
                PipeBlockCylinderSetPoint(edge, n, v2, v6);
                n++;
            }
            return edge;
        }

        private static void PipeBlockCylinderSetPoint(double[,] result, int i, double[] p, double[] pv)
        {
            result[0, i] = p[0];
            result[1, i] = p[1];
            result[2, i] = p[2];
            double[] normal = Normalize(new double[] { -pv[0], -pv[1], 0 });
            result[3, i] = normal[0];
            result[4, i] = normal[1];
            result[5, i] = normal[2];
        }
        private static double[,] PipeBlockCylinderRow(double[] lp, double[] rp, List<double> d, double h, int num)
        {
            //将num修正为4的倍数，方便求点
            num = (int)Math.Ceiling(num / 4.0) * 4;
            double[,] edge = new double[6, 6 * num * d.Count];
            double NOTHOLE = rp[0] - lp[0];
            double HOLE = 0;
            for (int i = 0; i < d.Count; i++)
            {
                HOLE = HOLE + d[i];
            }
            if (HOLE > NOTHOLE)
            {
                throw new Exception("孔直径之和大于管块横向长度");
            }
            double pH = (NOTHOLE - HOLE) / (d.Count + 1);
            double moveX = pH;
            for (int i = 0; i < d.Count; i++)
            {
                double[,] r = PipeBlockCylinder(new double[] { moveX + d[i] / 2 + lp[0], lp[1], lp[2] }, d[i] / 2, h, num);
                AddRange(edge, r, num * 6 * i);
                moveX = moveX + d[i] + pH;
            }
            return edge;
        }
        /// <summary>
        /// 表面横向HOLE，纵向HOLE
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="d"></param>
        /// <param name="h"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        private static double[,] PipeBlockCylinderFace(double width, double height, List<List<double>> d, double h, int num)
        {
            //将num修正为4的倍数，方便求点
            num = (int)Math.Ceiling(num / 4.0) * 4;
            int numDm = 0;
            for (int i = 0; i < d.Count; i++)
            {
                for (int j = 0; j < d[i].Count; j++)
                {
                    numDm++;
                }
            }
            double[,] edge = new double[6, 6 * num * numDm];
            //重构
            List<double> subReconstruction = new List<double>();
            for (int i = 0; i < d.Count; i++)
            {
                subReconstruction.Add(Convert.ToDouble(d[i].Max()));
            }
            //纵向不悬空判定
            double HOLE = 0;
            for (int i = 0; i < subReconstruction.Count; i++)
            {
                HOLE = HOLE + subReconstruction[i];
            }
            if (HOLE > height)
            {
                throw new Exception("孔直径之和大于管块纵向长度");
            }
            //空白间距和孔直径无关
            double pL = (height - HOLE) / (d.Count + 1);
            double pO = pL;
            int n = 0;
            for (int i = 0; i < d.Count; i++)
            {
                double[,] r = PipeBlockCylinderRow(new double[] { -width / 2, height / 2 - pO - subReconstruction[i] / 2, 0 }, new double[] { width / 2, height / 2 - pO - subReconstruction[i] / 2, 0 }, d[i], h, num);
                AddRange(edge, r, n);
                n = n + Number(r);
                pO = pO + subReconstruction[i] + pL;
            }
            return edge;
        }
        /// <summary>
        /// 设置左右面
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        private static double[,] PipeBlockSideFace(double width, double height, double h)
        {
            double[,] result = new double[6, 24];
            width = width / 2;
            height = height / 2;
            double[] v1 = new double[] { -width, height, 0 };
            double[] v2 = new double[] { width, height, 0 };
            double[] v3 = new double[] { width, -height, 0 };
            double[] v4 = new double[] { -width, -height, 0 };
            double[] v5 = new double[] { -width, height, h };
            double[] v6 = new double[] { width, height, h };
            double[] v7 = new double[] { width, -height, h };
            double[] v8 = new double[] { -width, -height, h };
            double[] v9 = new double[] { 0, 1, 0 };
            double[] v10 = new double[] { 1, 0, 0 };
            double[] v11 = new double[] { 0, -1, 0 };
            double[] v12 = new double[] { -1, 0, 0 };
            //上
            int n = 0;
            PipeBlockSideFaceSetPoint(result, n, v1, v9); n++;
            PipeBlockSideFaceSetPoint(result, n, v5, v9); n++;
            PipeBlockSideFaceSetPoint(result, n, v6, v9); n++;
            PipeBlockSideFaceSetPoint(result, n, v1, v9); n++;
            PipeBlockSideFaceSetPoint(result, n, v6, v9); n++;
            PipeBlockSideFaceSetPoint(result, n, v2, v9); n++;
            //右
            PipeBlockSideFaceSetPoint(result, n, v2, v10); n++;
            PipeBlockSideFaceSetPoint(result, n, v6, v10); n++;
            PipeBlockSideFaceSetPoint(result, n, v7, v10); n++;
            PipeBlockSideFaceSetPoint(result, n, v2, v10); n++;
            PipeBlockSideFaceSetPoint(result, n, v7, v10); n++;
            PipeBlockSideFaceSetPoint(result, n, v3, v10); n++;
            //下
            PipeBlockSideFaceSetPoint(result, n, v3, v11); n++;
            PipeBlockSideFaceSetPoint(result, n, v7, v11); n++;
            PipeBlockSideFaceSetPoint(result, n, v8, v11); n++;
            PipeBlockSideFaceSetPoint(result, n, v3, v11); n++;
            PipeBlockSideFaceSetPoint(result, n, v8, v11); n++;
            PipeBlockSideFaceSetPoint(result, n, v4, v11); n++;
            //左
            PipeBlockSideFaceSetPoint(result, n, v4, v12); n++;
            PipeBlockSideFaceSetPoint(result, n, v8, v12); n++;
            PipeBlockSideFaceSetPoint(result, n, v5, v12); n++;
            PipeBlockSideFaceSetPoint(result, n, v4, v12); n++;
            PipeBlockSideFaceSetPoint(result, n, v5, v12); n++;
            PipeBlockSideFaceSetPoint(result, n, v1, v12); n++;
            return result;
        }

        private static void PipeBlockSideFaceSetPoint(double[,] result, int i, double[] p, double[] v)
        {
            result[0, i] = p[0];
            result[1, i] = p[1];
            result[2, i] = p[2];
            result[3, i] = v[0];
            result[4, i] = v[1];
            result[5, i] = v[2];
        }

        /// <summary>
        /// 画一个排水管块
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="d"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        private static double[,] PipeBlockWhole(double width, double height, List<List<double>> d, double h, int num)
        {
            double[,] b = PipeBlockRowToFace(width, height, d, num);
            int n = Number(b);
            //用于辅助
            double[,] position = new double[6, n];
            double[,] normal = new double[6, n];
            for (int i = 0; i < n; i++)
            {
                position[0, i] = b[0, i];
                position[1, i] = b[1, i];
                position[2, i] = h;
                position[3, i] = 0.0;
                position[4, i] = 0.0;
                position[5, i] = 1.0;
            }
            for (int i = 0; i < n; i++)
            {
                normal[0, i] = b[0, n - i - 1];
                normal[1, i] = b[1, n - i - 1];
                normal[2, i] = 0.0;
                normal[3, i] = 0.0;
                normal[4, i] = 0.0;
                normal[5, i] = -1.0;
            }
            //侧面
            double[,] side = PipeBlockSideFace(width, height, h);
            //柱面
            double[,] cy = PipeBlockCylinderFace(width, height, d, h, num);
            double[,] result = new double[6, Number(position, normal, side, cy)];
            n = 0;
            AddRange(result, position, n);
            n = n + Number(position);
            AddRange(result, normal, n);
            n = n + Number(normal);
            AddRange(result, side, n);
            n = n + Number(side);
            AddRange(result, cy, n);
            return result;
        }


        #endregion

        //套管阀井

        #region 雨水篦子底座组合图形

        public static double[,] RainwaterGrateStand(double px, double py, double pz, double l1, double w1, double h1, double l2, double w2, double h2, double l3, double w3, double h3, double h, double angleD, double uvRate, double[] faceNormal)
        {
            double[] p = Vec3(px, py, pz);
            double[,] result = new double[12, 138];
            uvRate = uvRate / l1;
            faceNormal = MV(SetRotateD(angleD, Vec3(0, 0, -1)), Vec4(faceNormal));
            //步骤一：各个参数，方井最大0.8*0.8，路面覆盖物0.9*0.9
            double p0 = h1 / 2 - h2 / 2;
            double p1 = h1 / 2 - (h2 + h3 / 2);
            //计算各个面
            double[] plane1 = Plane(faceNormal, new double[] { 0, 0, h1 / 2 });
            double[] plane2 = Plane(faceNormal, new double[] { 0, 0, h2 / 2 + p0 });
            double[] plane3 = Plane(faceNormal, new double[] { 0, 0, -h2 / 2 + p0 });
            double[] plane4 = Plane(faceNormal, new double[] { 0, 0, h3 / 2 + p1 });
            double[] plane5 = Plane(faceNormal, new double[] { 0, 0, h1 / 2 - h });
            //计算回子的各个坐标点
            //上边框
            double[] v1 = Vec4(l1 / 2, -w1 / 2, PlaneXYIntersectZ(plane1, l1 / 2, -w1 / 2), 1);
            double[] v2 = Vec4(-l1 / 2, -w1 / 2, PlaneXYIntersectZ(plane1, -l1 / 2, -w1 / 2), 1);
            double[] v3 = Vec4(l1 / 2, -w1 / 2, PlaneXYIntersectZ(plane5, l1 / 2, -w1 / 2), 1);
            double[] v4 = Vec4(-l1 / 2, -w1 / 2, PlaneXYIntersectZ(plane5, -l1 / 2, -w1 / 2), 1);
            double[] v5 = Vec4(-l1 / 2, -w1 / 2, -h1 / 2, 1);
            double[] v6 = Vec4(l1 / 2, -w1 / 2, -h1 / 2, 1);
            double[] v7 = Vec4(l1 / 2, w1 / 2, PlaneXYIntersectZ(plane1, l1 / 2, w1 / 2), 1);
            double[] v8 = Vec4(-l1 / 2, w1 / 2, PlaneXYIntersectZ(plane1, -l1 / 2, w1 / 2), 1);
            double[] v9 = Vec4(-l1 / 2, w1 / 2, -h1 / 2, 1);
            double[] v10 = Vec4(l1 / 2, w1 / 2, -h1 / 2, 1);
            //下边框
            double[] v11 = Vec4(l2 / 2, -w2 / 2, PlaneXYIntersectZ(plane2, l2 / 2, -w2 / 2), 1);
            double[] v12 = Vec4(-l2 / 2, -w2 / 2, PlaneXYIntersectZ(plane2, -l2 / 2, -w2 / 2), 1);
            double[] v13 = Vec4(-l2 / 2, -w2 / 2, PlaneXYIntersectZ(plane3, -l2 / 2, -w2 / 2), 1);
            double[] v14 = Vec4(l2 / 2, -w2 / 2, PlaneXYIntersectZ(plane3, l2 / 2, -w2 / 2), 1);
            double[] v15 = Vec4(l2 / 2, w2 / 2, PlaneXYIntersectZ(plane2, l2 / 2, w2 / 2), 1);
            double[] v16 = Vec4(-l2 / 2, w2 / 2, PlaneXYIntersectZ(plane2, -l2 / 2, w2 / 2), 1);
            double[] v17 = Vec4(-l2 / 2, w2 / 2, PlaneXYIntersectZ(plane3, -l2 / 2, w2 / 2), 1);
            double[] v18 = Vec4(l2 / 2, w2 / 2, PlaneXYIntersectZ(plane3, l2 / 2, w2 / 2), 1);
            //底面
            double[] v19 = Vec4(l3 / 2, -w3 / 2, PlaneXYIntersectZ(plane4, l3 / 2, -w3 / 2), 1);
            double[] v20 = Vec4(-l3 / 2, -w3 / 2, PlaneXYIntersectZ(plane4, -l3 / 2, -w3 / 2), 1);
            double[] v21 = Vec4(-l3 / 2, -w3 / 2, -h3 / 2 + p1, 1);
            double[] v22 = Vec4(l3 / 2, -w3 / 2, -h3 / 2 + p1, 1);
            double[] v23 = Vec4(l3 / 2, w3 / 2, PlaneXYIntersectZ(plane4, l3 / 2, w3 / 2), 1);
            double[] v24 = Vec4(-l3 / 2, w3 / 2, PlaneXYIntersectZ(plane4, -l3 / 2, w3 / 2), 1);
            double[] v25 = Vec4(-l3 / 2, w3 / 2, -h3 / 2 + p1, 1);
            double[] v26 = Vec4(l3 / 2, w3 / 2, -h3 / 2 + p1, 1);
            //记录右手坐标系方向
            string cuttingSquareWellR = "x";
            string cuttingSquareWellD = "y";
            string cuttingSquareWellBottom = "z";
            int n = 0;
            //开始题目绘制
            //第一层
            n = 0;
            RainwaterGrateStandGrate(result, n, v1, v2, v4, v3); n += 6;
            RainwaterGrateStandRectangle(result, n, v3, v4, v5, v6, cuttingSquareWellD, uvRate); n += 6;
            RainwaterGrateStandRectangle(result, n, v2, v8, v9, v5, cuttingSquareWellR, uvRate); n += 6;
            RainwaterGrateStandRectangle(result, n, v7, v1, v6, v10, cuttingSquareWellR, uvRate); n += 6;
            RainwaterGrateStandRectangle(result, n, v8, v7, v10, v9, cuttingSquareWellD, uvRate); n += 6;
            RainwaterGrateStandRectangle(result, n, v9, v10, v6, v5, cuttingSquareWellBottom, uvRate); n += 6;
            //上面
            RainwaterGrateStandTriangle(result, n, v16, v8, v12, cuttingSquareWellBottom, v8[0], v8[1], uvRate); n += 3;
            RainwaterGrateStandTriangle(result, n, v12, v8, v2, cuttingSquareWellBottom, v8[0], v8[1], uvRate); n += 3;
            RainwaterGrateStandTriangle(result, n, v11, v12, v2, cuttingSquareWellBottom, v8[0], v8[1], uvRate); n += 3;
            RainwaterGrateStandTriangle(result, n, v1, v11, v2, cuttingSquareWellBottom, v8[0], v8[1], uvRate); n += 3;
            RainwaterGrateStandTriangle(result, n, v7, v15, v1, cuttingSquareWellBottom, v8[0], v8[1], uvRate); n += 3;
            RainwaterGrateStandTriangle(result, n, v1, v15, v11, cuttingSquareWellBottom, v8[0], v8[1], uvRate); n += 3;
            RainwaterGrateStandTriangle(result, n, v7, v8, v16, cuttingSquareWellBottom, v8[0], v8[1], uvRate); n += 3;
            RainwaterGrateStandTriangle(result, n, v7, v16, v15, cuttingSquareWellBottom, v8[0], v8[1], uvRate); n += 3;
            //第二层
            RainwaterGrateStandRectangle(result, n, v12, v11, v14, v13, cuttingSquareWellD, uvRate); n += 6;
            RainwaterGrateStandRectangle(result, n, v16, v12, v13, v17, cuttingSquareWellR, uvRate); n += 6;
            RainwaterGrateStandRectangle(result, n, v15, v16, v17, v18, cuttingSquareWellD, uvRate); n += 6;
            RainwaterGrateStandRectangle(result, n, v11, v15, v18, v14, cuttingSquareWellR, uvRate); n += 6;
            //下面
            RainwaterGrateStandTriangle(result, n, v24, v17, v20, cuttingSquareWellBottom, v17[0], v17[1], uvRate); n += 3;
            RainwaterGrateStandTriangle(result, n, v20, v17, v13, cuttingSquareWellBottom, v17[0], v17[1], uvRate); n += 3;
            RainwaterGrateStandTriangle(result, n, v19, v20, v13, cuttingSquareWellBottom, v17[0], v17[1], uvRate); n += 3;
            RainwaterGrateStandTriangle(result, n, v14, v19, v13, cuttingSquareWellBottom, v17[0], v17[1], uvRate); n += 3;
            RainwaterGrateStandTriangle(result, n, v18, v23, v14, cuttingSquareWellBottom, v17[0], v17[1], uvRate); n += 3;
            RainwaterGrateStandTriangle(result, n, v14, v23, v19, cuttingSquareWellBottom, v17[0], v17[1], uvRate); n += 3;
            RainwaterGrateStandTriangle(result, n, v18, v17, v24, cuttingSquareWellBottom, v17[0], v17[1], uvRate); n += 3;
            RainwaterGrateStandTriangle(result, n, v18, v24, v23, cuttingSquareWellBottom, v17[0], v17[1], uvRate); n += 3;
            //底面
            RainwaterGrateStandRectangle(result, n, v20, v19, v22, v21, cuttingSquareWellD, uvRate); n += 6;
            RainwaterGrateStandRectangle(result, n, v24, v20, v21, v25, cuttingSquareWellR, uvRate); n += 6;
            RainwaterGrateStandRectangle(result, n, v19, v23, v26, v22, cuttingSquareWellR, uvRate); n += 6;
            RainwaterGrateStandRectangle(result, n, v23, v24, v25, v26, cuttingSquareWellD, uvRate); n += 6;
            RainwaterGrateStandRectangle(result, n, v26, v25, v21, v22, cuttingSquareWellBottom, uvRate); n += 6;
            //图像平移旋转
            double[,] mMove = MM(SetTranslate(p), SetRotateD(angleD, 0, 0, 1));
            double[,] nMove = Transpose(Inverse(mMove));
            double[,] emove = new double[4, 138];
            double[,] nmove = new double[4, 138];
            for (int count = 0; count < result.GetLength(1); count++)
            {
                emove[0, count] = result[0, count];
                emove[1, count] = result[1, count];
                emove[2, count] = result[2, count];
                emove[3, count] = 1;
                nmove[0, count] = result[3, count];
                nmove[1, count] = result[4, count];
                nmove[2, count] = result[5, count];
                nmove[3, count] = 1;
            }
            emove = MM(mMove, emove);
            nmove = MM(nMove, nmove);
            for (int i = 0; i < result.GetLength(1); i++)
            {
                result[0, i] = emove[0, i];
                result[1, i] = emove[1, i];
                result[2, i] = emove[2, i];
                result[3, i] = nmove[0, i];
                result[4, i] = nmove[1, i];
                result[5, i] = nmove[2, i];
                if (i < 6)
                {
                    result[8, i] = 49152;
                    result[9, i] = 0;
                    result[10, i] = 57344;
                    result[11, i] = 65535;
                }
                else
                {
                    result[8, i] = 0;
                    result[9, i] = 0;
                    result[10, i] = 32607;
                    result[11, i] = 65535;
                }
            }
            return result;
        }
        /// <summary>
        /// 设置面属性,width和d方向平行,height和z方向平行
        /// </summary>
        /// <param name="en"></param>
        /// <param name="n"></param>
        /// <param name="p1"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        private static void RainwaterGrateStandRectangle(double[,] result, int n, double[] p1, double[] p2, double[] p3, double[] p4, string type, double uvRate)
        {
            double[] normal = Normal(p1, p2, p3);
            if (type == "x")
            {
                if (p1[1] > p2[1])
                {
                    double minU = p2[1];
                    double maxV = p2[2];
                    RainwaterGrateStandResult(result, n, p1, normal, (p1[1] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p2, normal, (p2[1] - minU) * uvRate, (maxV - p2[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p3, normal, (p3[1] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p1, normal, (p1[1] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p3, normal, (p3[1] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p4, normal, (p4[1] - minU) * uvRate, (maxV - p4[2]) * uvRate); n++;
                }
                else
                {
                    double minU = p1[1];
                    double maxV = p2[2];
                    RainwaterGrateStandResult(result, n, p1, normal, (p2[1] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p2, normal, (p1[1] - minU) * uvRate, (maxV - p2[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p3, normal, (p4[1] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p1, normal, (p2[1] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p3, normal, (p4[1] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p4, normal, (p3[1] - minU) * uvRate, (maxV - p4[2]) * uvRate); n++;
                }
            }
            else if (type == "y")
            {
                if (p1[0] > p2[0])
                {
                    double minU = p2[0];
                    double maxV = p2[2];
                    RainwaterGrateStandResult(result, n, p1, normal, (p1[0] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p2, normal, (p2[0] - minU) * uvRate, (maxV - p2[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p3, normal, (p3[0] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p1, normal, (p1[0] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p3, normal, (p3[0] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p4, normal, (p4[0] - minU) * uvRate, (maxV - p4[2]) * uvRate); n++;
                }
                else
                {
                    double minU = p1[0];
                    double maxV = p2[2];
                    RainwaterGrateStandResult(result, n, p1, normal, (p2[0] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p2, normal, (p1[0] - minU) * uvRate, (maxV - p2[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p3, normal, (p4[0] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p1, normal, (p2[0] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p3, normal, (p4[0] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p4, normal, (p3[0] - minU) * uvRate, (maxV - p4[2]) * uvRate); n++;
                }
            }
            else if (type == "z")
            {
                if (p1[1] > p4[1])
                {
                    double minU = p2[0];
                    double maxV = p2[1];
                    RainwaterGrateStandResult(result, n, p1, normal, (p1[0] - minU) * uvRate, (maxV - p1[1]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p2, normal, (p2[0] - minU) * uvRate, (maxV - p2[1]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p3, normal, (p3[0] - minU) * uvRate, (maxV - p3[1]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p1, normal, (p1[0] - minU) * uvRate, (maxV - p1[1]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p3, normal, (p3[0] - minU) * uvRate, (maxV - p3[1]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p4, normal, (p4[0] - minU) * uvRate, (maxV - p4[1]) * uvRate); n++;
                }
                else
                {
                    double minU = p2[0];
                    double maxV = p3[1];
                    RainwaterGrateStandResult(result, n, p1, normal, (p1[0] - minU) * uvRate, (maxV - p4[1]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p2, normal, (p2[0] - minU) * uvRate, (maxV - p3[1]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p3, normal, (p3[0] - minU) * uvRate, (maxV - p2[1]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p1, normal, (p1[0] - minU) * uvRate, (maxV - p4[1]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p3, normal, (p3[0] - minU) * uvRate, (maxV - p3[1]) * uvRate); n++;
                    RainwaterGrateStandResult(result, n, p4, normal, (p4[0] - minU) * uvRate, (maxV - p1[1]) * uvRate); n++;
                }
            }
        }
        //最小点、最大点注意UV最大最小
        private static void RainwaterGrateStandTriangle(double[,] result, int n, double[] p1, double[] p2, double[] p3, string type, double minU, double maxV, double uvRate)
        {
            double[] normal = Normal(p1, p2, p3);
            if (type == "x")
            {
                RainwaterGrateStandResult(result, n, p1, normal, (p1[1] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                RainwaterGrateStandResult(result, n, p2, normal, (p2[1] - minU) * uvRate, (maxV - p2[2]) * uvRate); n++;
                RainwaterGrateStandResult(result, n, p3, normal, (p3[1] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
            }
            else if (type == "y")
            {
                RainwaterGrateStandResult(result, n, p1, normal, (p1[0] - minU) * uvRate, (maxV - p1[2]) * uvRate); n++;
                RainwaterGrateStandResult(result, n, p2, normal, (p2[0] - minU) * uvRate, (maxV - p2[2]) * uvRate); n++;
                RainwaterGrateStandResult(result, n, p3, normal, (p3[0] - minU) * uvRate, (maxV - p3[2]) * uvRate); n++;
            }
            else if (type == "z")
            {
                RainwaterGrateStandResult(result, n, p1, normal, (p1[0] - minU) * uvRate, (maxV - p1[1]) * uvRate); n++;
                RainwaterGrateStandResult(result, n, p2, normal, (p2[0] - minU) * uvRate, (maxV - p2[1]) * uvRate); n++;
                RainwaterGrateStandResult(result, n, p3, normal, (p3[0] - minU) * uvRate, (maxV - p3[1]) * uvRate); n++;
            }
        }

        private static void RainwaterGrateStandGrate(double[,] result, int n, double[] p1, double[] p2, double[] p3, double[] p4)
        {
            double[] normal = Normal(p1, p2, p3);
            RainwaterGrateStandResult(result, n, p1, normal, 5, 0); n++;
            RainwaterGrateStandResult(result, n, p2, normal, 0, 0); n++;
            RainwaterGrateStandResult(result, n, p3, normal, 0, 1); n++;
            RainwaterGrateStandResult(result, n, p1, normal, 5, 0); n++;
            RainwaterGrateStandResult(result, n, p3, normal, 0, 1); n++;
            RainwaterGrateStandResult(result, n, p4, normal, 5, 1); n++;
        }

        private static void RainwaterGrateStandResult(double[,] result, int n, double[] position, double[] normal, double u, double v)
        {
            result[0, n] = position[0];
            result[1, n] = position[1];
            result[2, n] = position[2];
            result[3, n] = normal[0];
            result[4, n] = normal[1];
            result[5, n] = normal[2];
            result[6, n] = u;
            result[7, n] = v;
        }
        /// <summary>
        /// 通用型，画一个方形井盖
        /// </summary>
        /// <param name="px"></param>
        /// <param name="py"></param>
        /// <param name="pz"></param>
        /// <param name="l"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="angleD"></param>
        /// <param name="faceNormal"></param>
        /// <returns></returns>
        public static double[,] RainwaterGratePlaneCover(double px, double py, double pz, double l, double w, double h, double angleD, double[] faceNormal)
        {
            double[,] result = new double[12, 36];
            //点，法向量，顶点U坐標，頂點V坐標，色彩，PBR數據
            double[] p = Vec3(px, py, pz);
            //旋轉平移矩陣 
            double[,] mMove = MM(SetTranslate(p), SetRotateD(angleD, 0, 0, 1));
            double[,] nMove = Transpose(Inverse(mMove));
            //頂點信息
            double[] v1 = MV(mMove, Vec4(l / 2, -w / 2, h / 2, 1));
            double[] v2 = MV(mMove, Vec4(-l / 2, -w / 2, h / 2, 1));
            double[] v3 = MV(mMove, Vec4(-l / 2, -w / 2, -h / 2, 1));
            double[] v4 = MV(mMove, Vec4(l / 2, -w / 2, -h / 2, 1));
            double[] v5 = MV(mMove, Vec4(l / 2, w / 2, h / 2, 1));
            double[] v6 = MV(mMove, Vec4(-l / 2, w / 2, h / 2, 1));
            double[] v7 = MV(mMove, Vec4(-l / 2, w / 2, -h / 2, 1));
            double[] v8 = MV(mMove, Vec4(l / 2, w / 2, -h / 2, 1));
            //法向量
            double[] plane1 = Plane(faceNormal, Vec3(px, py, pz + h / 2));
            double[] plane2 = Plane(faceNormal, Vec3(px, py, pz - h / 2));
            //校准底部和顶部法向量
            v1 = new double[] { v1[0], v1[1], PlaneXYIntersectZ(plane1, v1[0], v1[1]) };
            v2 = new double[] { v2[0], v2[1], PlaneXYIntersectZ(plane1, v2[0], v2[1]) };
            v3 = new double[] { v3[0], v3[1], PlaneXYIntersectZ(plane2, v3[0], v3[1]) };
            v4 = new double[] { v4[0], v4[1], PlaneXYIntersectZ(plane2, v4[0], v4[1]) };
            v5 = new double[] { v5[0], v5[1], PlaneXYIntersectZ(plane1, v5[0], v5[1]) };
            v6 = new double[] { v6[0], v6[1], PlaneXYIntersectZ(plane1, v6[0], v6[1]) };
            v7 = new double[] { v7[0], v7[1], PlaneXYIntersectZ(plane2, v7[0], v7[1]) };
            v8 = new double[] { v8[0], v8[1], PlaneXYIntersectZ(plane2, v8[0], v8[1]) };
            double[] n1 = MV(nMove, Vec4(-1, 0, 0, 1));
            double[] n2 = MV(nMove, Vec4(1, 0, 0, 1));
            double[] n3 = MV(nMove, Vec4(faceNormal));
            double[] n4 = MV(nMove, Vec4(MultiplyNumber(faceNormal, -1)));
            double[] n5 = MV(nMove, Vec4(0, -1, 0, 1));
            double[] n6 = MV(nMove, Vec4(0, 1, 0, 1));

            //列项层级
            int n = 0;
            int moveNum = 6;//顶部左右包边
            //Block 
            RainwaterGratePlaneCoverResult(result, n, v5, n3, (1), (0), 32767, 32767, 49150, 65535); n++;
            RainwaterGratePlaneCoverResult(result, n, v6, n3, (0), (0), 32767, 32767, 49150, 65535); n++;
            RainwaterGratePlaneCoverResult(result, n, v2, n3, (0), (1), 32767, 32767, 49150, 65535); n++;
            RainwaterGratePlaneCoverResult(result, n, v5, n3, (1), (0), 32767, 32767, 49150, 65535); n++;
            RainwaterGratePlaneCoverResult(result, n, v2, n3, (0), (1), 32767, 32767, 49150, 65535); n++;
            RainwaterGratePlaneCoverResult(result, n, v1, n3, (1), (1), 32767, 32767, 49150, 65535); n++;
            //BackFace
            RainwaterGratePlaneCoverResult(result, n, v4, n4, (1), (0), 32767, 32767, 49150, 65535); n++;
            RainwaterGratePlaneCoverResult(result, n, v3, n4, (0), (0), 32767, 32767, 49150, 65535); n++;
            RainwaterGratePlaneCoverResult(result, n, v7, n4, (0), (1), 32767, 32767, 49150, 65535); n++;
            RainwaterGratePlaneCoverResult(result, n, v4, n4, (1), (0), 32767, 32767, 49150, 65535); n++;
            RainwaterGratePlaneCoverResult(result, n, v7, n4, (0), (1), 32767, 32767, 49150, 65535); n++;
            RainwaterGratePlaneCoverResult(result, n, v8, n4, (1), (1), 32767, 32767, 49150, 65535); n++;
            //LeftFace
            RainwaterGratePlaneCoverResult(result, n, v2, n1, .91f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v6, n1, .93f, .2f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v7, n1, .95f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v2, n1, .91f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v7, n1, .93f, .2f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v3, n1, .95f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            //RightFace
            RainwaterGratePlaneCoverResult(result, n, v5, n2, .91f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v1, n2, .93f, .2f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v4, n2, .95f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v5, n2, .91f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v4, n2, .93f, .2f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v8, n2, .95f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            //FrondFace
            RainwaterGratePlaneCoverResult(result, n, v1, n5, .91f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v2, n5, .93f, .2f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v3, n5, .95f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v1, n5, .91f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v3, n5, .93f, .2f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v4, n5, .95f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            //BackFace
            RainwaterGratePlaneCoverResult(result, n, v6, n6, .91f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v5, n6, .93f, .2f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v8, n6, .95f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v6, n6, .91f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v8, n6, .93f, .2f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            RainwaterGratePlaneCoverResult(result, n, v7, n6, .95f, .1f, 57344, 0, 65535, 32767 - 32 * moveNum); n++;
            return result;
        }

        private static void RainwaterGratePlaneCoverResult(double[,] result, int n, double[] position, double[] normal, double u, double v, double r1, double r2, double r3, double r4)
        {
            result[0, n] = position[0];
            result[1, n] = position[1];
            result[2, n] = position[2];
            result[3, n] = normal[0];
            result[4, n] = normal[1];
            result[5, n] = normal[2];
            result[6, n] = u;
            result[7, n] = v;
            result[8, n] = r1;
            result[9, n] = r2;
            result[10, n] = r3;
            result[11, n] = r4;
        }

        #endregion

        //其他部件

        #region 弯头蝶阀

        /// <summary>
        /// 仅修改位置储存，后续修改输出
        /// position 数值储存右手坐标系，需要做一次变换
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <param name="r"></param>
        /// <param name="angleD"></param>
        /// <param name="position"></param>
        /// <param name="normal"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        public static double[,] FlangeValve(double[] p1, double[] p2, double[] p3, double r, double angleD, double[,] position, double[,] normal, int[,] color)
        {
            double[,] result = new double[10, position.GetLength(1)];
            double[,] baseA = MM(SetTranslate(0, 0, 39 * r / 40), SetRotateD(90, 1.0, 0.0, 0.0), SetScale(r / 40, r / 40, r / 40));
            double[] v1 = Vec3(p2[0] - p1[0], p2[1] - p1[1], p2[2] - p1[2]);
            double[] v2 = Vec3(p3[0] - p2[0], p3[1] - p2[1], p3[2] - p2[2]);
            double[] v = Vec3(v1[0] + v2[0], v1[1] + v2[1], v1[2] + v2[2]);
            if (Length(v) < ep)
                throw new Exception("v1长度等于0");
            double[] nv = Vec3(1.0, 0.0, 0.0);
            if (AngleM(AngleR(nv, v)))
            {
                baseA = MM(SetRotateR(AngleR(nv, v), CrossNN(nv, v)), baseA);
                double[,] r1234 = new double[,] { { 1, -1, 0 }, { 0, 0, 0 }, { 0, 0, 1 }, { 1.0, 1.0, 1.0 } };
                r1234 = MM(baseA, r1234);
                double[] xv = Vec3(r1234[0, 0] - r1234[0, 1], r1234[1, 0] - r1234[1, 1], 0.0);
                if (Length(xv) > ep)
                {
                    double[] yv = CrossNN(xv, v);
                    if (r1234[2, 0] < r1234[2, 1])
                        yv = CrossNN(v, xv);
                    if (Length(yv) > ep)
                    {
                        double[] zv = CrossNN(yv, v);
                        double[] r2 = Vec3(r1234[0, 2], r1234[1, 2], r1234[2, 2]);
                        double[] fin = CrossNN(r2, zv);
                        if (Length(fin) > ep)
                        {
                            baseA = MM(SetRotateR(AngleR(r2, zv), fin), baseA);
                        }
                        else
                        {
                            baseA = MM(SetRotateR(AngleR(r2, zv), v), baseA);
                        }
                    }
                }
                else
                    baseA = MM(SetRotateD(90, Vec3(0, 0, 1)), baseA);
            }
            baseA = MM(SetTranslate(p2[0], p2[1], p2[2]), SetRotateD(angleD, v), baseA);
            double[,] tempResult = MM(baseA, position);
            double[,] tempNormal = MM(Transpose(Inverse(baseA)), normal);
            for (int i = 0; i < position.GetLength(1); i++)
            {
                result[0, i] = tempResult[0, i];
                result[1, i] = tempResult[1, i];
                result[2, i] = tempResult[2, i];
                result[3, i] = tempNormal[0, i];
                result[4, i] = tempNormal[1, i];
                result[5, i] = tempNormal[2, i];
                result[6, i] = color[0, i];
                result[7, i] = color[1, i];
                result[8, i] = color[2, i];
                result[9, i] = color[3, i];
            }
            return result;
        }
        #endregion

        #region 球阀
        public static double[,] BallValve(double[] p1, double[] p2, double[] p3, double r, double angleD, int num1, int num2)
        {
            // Sized for the sphere's 6*num1*num1 vertices plus two capped cylinders of 12*num2
            // each. num2 is rounded up to even first, the same way Cylinder rounds it.
            if (num2 % 2 == 1)
            {
                num2++;
            }
            double[,] result = new double[6, 6 * num1 * num1 + 12 * num2 * 2];
            double[,] sphere = BallValveSphere(p2, r, num1);
            //判定p2与p1，p3是否在一个平面内，如果在，临时让圆筒高度为r*1.2
            //向量合并求得前进方向
            double[] v1 = Substract(p2, p1);
            double[] v2 = Substract(p3, p2);
            double[] v = Normalize(Add(v1, v2));
            double[] belongVec = Vec3(0, 0, 1);
            double thetaR = AngleR(v, belongVec);
            if (AngleM(thetaR))
            {
                double[] vupR = Cross(belongVec, v);
                double[] vFront = CrossNN(v, vupR);
                //R
                double[] vFront1 = MultiplyNumber(vupR, -1);
                double[] p5 = PVL(p2, vFront, r * 1.8);
                double[] p6 = PVL(p5, vupR, r * 1.2);
                double[] p7 = PVL(p5, vFront1, r * 1.2);
                double[,] c1 = Cylinder(p2, p5, r * 0.3, num2);
                double[,] c2 = Cylinder(p6, p7, r * 0.3, num2);
                AddRange(result, sphere, 0);
                AddRange(result, c1, Number(sphere));
                AddRange(result, c2, Number(sphere, c1));
            }
            else
            {
                double[] p6 = PVL(p2, Vec3(0, 1, 0), r * 1.8);
                double[] p7 = PVL(p6, Vec3(1, 0, 0), r * 1.2);
                double[] p8 = PVL(p6, Vec3(-1, 0, 0), r * 1.2);
                double[,] c1 = Cylinder(p2, p6, r * 0.3, num2);
                double[,] c2 = Cylinder(p7, p8, r * 0.3, num2);
                AddRange(result, sphere, 0);
                AddRange(result, c1, Number(sphere));
                AddRange(result, c2, Number(sphere, c1));
            }
            return result;
        }

        public static double[,] BallValveSphere(double[] p, double r, int num)
        {

            double x, y, z;
            double a, b, c;
            double de, sc, fa;
            int i, j;
            List<double> vX = new List<double>();
            List<double> vY = new List<double>();
            List<double> vZ = new List<double>();
            List<int> ind = new List<int>();
            for (i = 0; i <= num; i++)
            {
                de = i * Math.PI / num;
                sc = Math.Sin(de);
                fa = Math.Cos(de);
                for (j = 0; j <= num; j++)
                {
                    a = j * 2 * Math.PI / num;
                    b = Math.Sin(a);
                    c = Math.Cos(a);
                    x = b * sc;
                    y = fa;
                    z = c * sc;
                    vX.Add(x);
                    vY.Add(y);
                    vZ.Add(z);
                }
            }

            for (i = 0; i < num; i++)
            {
                for (j = 0; j < num; j++)
                {
                    int i0 = i * (num + 1) + j;
                    int i1 = i0 + (num + 1);
                    ind.Add(i0);
                    ind.Add(i1);
                    ind.Add(i0 + 1);
                    ind.Add(i0 + 1);
                    ind.Add(i1);
                    ind.Add(i1 + 1);
                }
            }
            double[,] normal = new double[6, ind.Count];
            for (int i1 = 0; i1 < ind.Count; i1++)
            {
                int i2 = ind[i1];
                double x1 = vX[i2];
                double y1 = vY[i2];
                double z1 = vZ[i2];
                double[] v = Normalize(x1, y1, z1);
                normal[0, i1] = x1 * r + p[0];
                normal[1, i1] = y1 * r + p[1];
                normal[2, i1] = z1 * r + p[2];
                normal[3, i1] = v[0];
                normal[4, i1] = v[1];
                normal[5, i1] = v[2];
            }
            return normal;
        }
        #endregion

        #region 消防栓
        public static double[,] Hydrant(double[] p, double h, double angleD, double[,] position, double[,] normal)
        {
            double[,] result = new double[6, position.GetLength(1)];
            //1.找到总高。利用比例计算其缩放
            double trueH = 0.7975;
            double[,] mm = MM(SetTranslate(p[0], p[1], p[2]), SetRotateD(angleD, 0, 0, 1), SetRotateD(90, 1.0, 0.0, 0.0), SetScale(h / trueH, h / trueH, h / trueH));
            double[,] tempResult = MM(mm, position);
            double[,] tempNormal = MM(Transpose(Inverse(mm)), normal);

            //将空间提取出来
            for (int i = 0; i < position.GetLength(1); i++)
            {
                result[0, i] = tempResult[0, i];
                result[1, i] = tempResult[1, i];
                result[2, i] = tempResult[2, i];
                result[3, i] = tempNormal[0, i];
                result[4, i] = tempNormal[1, i];
                result[5, i] = tempNormal[2, i];
            }
            return result;
        }


        #endregion

        #region 水表
        public static double[,] WaterMeter(double[] p, double r, double angleD, double[,] position, double[,] uv)
        {
            double[,] result = new double[5, position.GetLength(1)];
            double[,] mm = MM(SetTranslate(p[0], p[1], p[2]), SetRotateD(angleD, 0, 0, 1), SetRotateD(-90, 0, 0, 1), SetRotateD(90, 1.0, 0.0, 0.0), SetScale(r / 0.15, r / 0.15, r / 0.15));
            double[,] tempResult = MM(mm, position);

            //将空间提取出来
            for (int i = 0; i < position.GetLength(1); i++)
            {
                result[0, i] = tempResult[0, i];
                result[1, i] = tempResult[1, i];
                result[2, i] = tempResult[2, i];
                result[3, i] = uv[0, i];
                result[4, i] = uv[1, i];
            }
            return result;
        }
        #endregion

        #region 电力桥架
        public static double[,] CableTrayLine(double[] p1, double[] p2, double width, double height)
        {
            //桥架基本形状是一个左右向上的30cm*25cm的矩形管道，做一个简易的拉伸长方形管道
            double[,] result = new double[6, 18];
            //计算法向量
            double[] moveV = Substract(p2, p1);
            double[] innerTop = Vec3(0, 0, 1);
            double[] innerForw = CrossNN(innerTop, moveV);
            double[] innerForw2 = MultiplyNumber(innerForw, -1);
            double[] innerBody = CrossNN(moveV, innerForw);
            //四个底点和四个顶点
            double[] v1 = PVL(p1, innerForw, width / 2);
            double[] v2 = PVL(p1, innerForw2, width / 2);
            double[] v3 = PVL(v1, innerBody, height);
            double[] v4 = PVL(v2, innerBody, height);
            double[] v5 = PVL(p2, innerForw, width / 2);
            double[] v6 = PVL(p2, innerForw2, width / 2);
            double[] v7 = PVL(v5, innerBody, height);
            double[] v8 = PVL(v6, innerBody, height);
            //AddAngle
            int n = 0;
            CableTrayLineTriangle(result, n, v3, v7, v5); n = n + 3;
            CableTrayLineTriangle(result, n, v3, v5, v1); n = n + 3;
            CableTrayLineTriangle(result, n, v8, v4, v2); n = n + 3;
            CableTrayLineTriangle(result, n, v8, v2, v6); n = n + 3;
            CableTrayLineTriangle(result, n, v1, v2, v6); n = n + 3;
            CableTrayLineTriangle(result, n, v1, v6, v5); n = n + 3;
            return result;
        }

        /// <summary>
        /// 属于基础三角函数绘制方法，默认p1、p2、p3三点是一个由下向上的坐标，Right Hand
        /// </summary>
        /// <param name="result"></param>
        /// <param name="n"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        private static void CableTrayLineTriangle(double[,] result, int n, double[] p1, double[] p2, double[] p3)
        {
            double[] nv1 = Substract(p2, p1);
            double[] nv2 = Substract(p3, p2);
            double[] nv = Vec3(1.0, 0.0, 0.0);
            if (Length(nv1) > ep && Length(nv2) > ep)
            {
                nv = Normalize(CrossNN(nv1, nv2));
            }
            SquarePipeTrianglePoint(result, n, p1, nv); n++;
            SquarePipeTrianglePoint(result, n, p2, nv); n++;
            SquarePipeTrianglePoint(result, n, p3, nv); n++;
        }

        private static void CableTrayLineTrianglePoint(double[,] result, int n, double[] p, double[] v)
        {
            result[0, n] = p[0];
            result[1, n] = p[1];
            result[2, n] = p[2];
            result[3, n] = v[0];
            result[4, n] = v[1];
            result[5, n] = v[2];
        }

        #endregion

        #region other
        public static void AddRange(double[,] a, double[,] b, int n)
        {
            int b1 = b.GetLength(0);
            int b2 = b.GetLength(1);
            for (int i = 0; i < b2; i++)
            {
                for (int j = 0; j < b1; j++)
                {
                    a[j, n + i] = b[j, i];
                }
            }
        }

        public static int Number(params object[] values)
        {
            int n = 0;
            for (int i = 0; i < values.Length; i++)
            {
                n = n + ((double[,])values[i]).GetLength(1);
            }
            return n;
        }

        public static double[] Add(double[] a, double[] b)
        {
            return new double[] { a[0] + b[0], a[1] + b[1], a[2] + b[2] };
        }

        public static double[] Substract(double[] a, double[] b)
        {
            return new double[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };
        }

        //a m行 n列，b n行 s列
        public static double[,] MM(double[,] a, double[,] b)
        {
            int m = a.GetLength(0);
            int n = a.GetLength(1);
            int s1 = b.GetLength(0);
            int s = b.GetLength(1);
            double[,] result = new double[m, s];
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < s; j++)
                {
                    for (int t = 0; t < n; t++)
                    {
                        result[i, j] += a[i, t] * b[t, j];
                    }
                }
            }
            return result;
        }

        public static double[,] MM(params object[] values)
        {
            double[,] a = (double[,])values[0];
            for (int i = 1; i < values.Length; i++)
            {
                double[,] b = (double[,])values[i];
                a = MM(a, b);
            }
            return a;
        }

        public static double[] MV(double[,] a, double[] b)
        {
            int m = a.GetLength(0);
            int n = a.GetLength(1);
            double[] result = new double[m];
            for (int i = 0; i < m; i++)
            {
                for (int t = 0; t < n; t++)
                {
                    result[i] += a[i, t] * b[t];
                }
            }
            return result;
        }
        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static double[,] DeepCopy(double[,] a)
        {
            int m = a.GetLength(0);
            int n = a.GetLength(1);
            double[,] result = new double[m, n];
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    result[i, j] = a[i, j];
                }
            }
            return result;
        }
        /// <summary>
        /// 交换两行
        /// </summary>
        /// <param name="a">数据</param>
        /// <param name="r1">第r1行</param>
        /// <param name="r2">第r2行</param>
        /// <returns></returns>
        public static double[,] Exchange(double[,] a, int r1, int r2)
        {
            int m = a.GetLength(0);
            int n = a.GetLength(1);
            if (Math.Min(r2, r1) >= 0 && Math.Max(r1, r2) < m)
            {
                for (int i = 0; i < n; i++)
                {
                    double temp = a[r1, i];
                    a[r1, i] = a[r2, i];
                    a[r2, i] = temp;
                }
                return a;
            }
            else { throw new Exception("超出索引"); }
        }

        /// <summary>
        /// 行乘法
        /// </summary>
        /// <param name="a">数据</param>
        /// <param name="r1">r1行</param>
        /// <param name="r2">加到r2行上</param>
        /// <param name="num">常数</param>
        /// <returns></returns>
        public static double[,] Exchange(double[,] a, int r1, int r2, double num)
        {
            int m = a.GetLength(0);
            int n = a.GetLength(1);
            if (Math.Min(r2, r1) >= 0 && Math.Max(r1, r2) < m)
            {
                for (int i = 0; i < n; i++)
                {
                    a[r2, i] += a[r1, i] * num;
                }
                return a;
            }
            else if (r2 < 0)
            {
                for (int i = 0; i < n; i++)
                {
                    a[r1, i] *= num;
                }
                return a;
            }
            else
                throw new Exception("超出索引");
        }

        /// <summary>
        /// 获取单位矩阵
        /// </summary>
        /// <param name="a">目标矩阵</param>
        /// <returns></returns>
        private static double[,] EMatrix(double[,] a)
        {
            int m = a.GetLength(0);
            int n = a.GetLength(1);
            if (m == n)
            {
                double[,] result = new double[m, n];
                for (int i = 0; i < m; i++)
                {
                    for (int j = 0; j < n; j++)
                    {
                        if (i == j)
                            result[i, j] = 1;
                        else
                            result[i, j] = 0;
                    }
                }
                return result;
            }
            else
                throw new Exception("不是方阵，无法得到单位矩阵");
        }

        /// <summary>
        /// 获取单位矩阵
        /// </summary>
        /// <param name="e">维度</param>
        /// <returns></returns>
        public static double[,] EMatrix(int e)
        {
            double[,] result = new double[e, e];
            for (int i = 0; i < e; i++)
            {
                for (int j = 0; j < e; j++)
                {
                    if (i == j)
                        result[i, j] = 1;
                    else
                        result[i, j] = 0;
                }
            }
            return result;
        }

        public static double[,] Transpose(double[,] a)
        {
            int m = a.GetLength(0);
            int n = a.GetLength(1);
            double[,] result = new double[n, m];
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    result[i, j] = a[j, i];
                }
            }
            return result;
        }

        /// <summary>
        /// Assumes a 4x4 matrix and uses cofactor expansion on a column-major copy. When det is
        /// exactly 0 it returns the input itself, not an inverse, so callers then get Transpose(a)
        /// as the normal matrix.
        /// </summary>
        public static double[,] Inverse(double[,] a)
        {
            int m = a.GetLength(0);
            int n = a.GetLength(1);

            double[] glRotateMatrix = D2ToD1(a);
            double[] invOut = new double[16];
            double[] db_out = new double[16];

            invOut[0] = glRotateMatrix[5] * glRotateMatrix[10] * glRotateMatrix[15] -
                glRotateMatrix[5] * glRotateMatrix[11] * glRotateMatrix[14] -
                glRotateMatrix[9] * glRotateMatrix[6] * glRotateMatrix[15] +
                glRotateMatrix[9] * glRotateMatrix[7] * glRotateMatrix[14] +
                glRotateMatrix[13] * glRotateMatrix[6] * glRotateMatrix[11] -
                glRotateMatrix[13] * glRotateMatrix[7] * glRotateMatrix[10];

            invOut[4] = -glRotateMatrix[4] * glRotateMatrix[10] * glRotateMatrix[15] +
                glRotateMatrix[4] * glRotateMatrix[11] * glRotateMatrix[14] +
                glRotateMatrix[8] * glRotateMatrix[6] * glRotateMatrix[15] -
                glRotateMatrix[8] * glRotateMatrix[7] * glRotateMatrix[14] -
                glRotateMatrix[12] * glRotateMatrix[6] * glRotateMatrix[11] +
                glRotateMatrix[12] * glRotateMatrix[7] * glRotateMatrix[10];

            invOut[8] = glRotateMatrix[4] * glRotateMatrix[9] * glRotateMatrix[15] -
                glRotateMatrix[4] * glRotateMatrix[11] * glRotateMatrix[13] -
                glRotateMatrix[8] * glRotateMatrix[5] * glRotateMatrix[15] +
                glRotateMatrix[8] * glRotateMatrix[7] * glRotateMatrix[13] +
                glRotateMatrix[12] * glRotateMatrix[5] * glRotateMatrix[11] -
                glRotateMatrix[12] * glRotateMatrix[7] * glRotateMatrix[9];

            invOut[12] = -glRotateMatrix[4] * glRotateMatrix[9] * glRotateMatrix[14] +
                glRotateMatrix[4] * glRotateMatrix[10] * glRotateMatrix[13] +
                glRotateMatrix[8] * glRotateMatrix[5] * glRotateMatrix[14] -
                glRotateMatrix[8] * glRotateMatrix[6] * glRotateMatrix[13] -
                glRotateMatrix[12] * glRotateMatrix[5] * glRotateMatrix[10] +
                glRotateMatrix[12] * glRotateMatrix[6] * glRotateMatrix[9];

            invOut[1] = -glRotateMatrix[1] * glRotateMatrix[10] * glRotateMatrix[15] +
                glRotateMatrix[1] * glRotateMatrix[11] * glRotateMatrix[14] +
                glRotateMatrix[9] * glRotateMatrix[2] * glRotateMatrix[15] -
                glRotateMatrix[9] * glRotateMatrix[3] * glRotateMatrix[14] -
                glRotateMatrix[13] * glRotateMatrix[2] * glRotateMatrix[11] +
                glRotateMatrix[13] * glRotateMatrix[3] * glRotateMatrix[10];

            invOut[5] = glRotateMatrix[0] * glRotateMatrix[10] * glRotateMatrix[15] -
                glRotateMatrix[0] * glRotateMatrix[11] * glRotateMatrix[14] -
                glRotateMatrix[8] * glRotateMatrix[2] * glRotateMatrix[15] +
                glRotateMatrix[8] * glRotateMatrix[3] * glRotateMatrix[14] +
                glRotateMatrix[12] * glRotateMatrix[2] * glRotateMatrix[11] -
                glRotateMatrix[12] * glRotateMatrix[3] * glRotateMatrix[10];

            invOut[9] = -glRotateMatrix[0] * glRotateMatrix[9] * glRotateMatrix[15] +
                glRotateMatrix[0] * glRotateMatrix[11] * glRotateMatrix[13] +
                glRotateMatrix[8] * glRotateMatrix[1] * glRotateMatrix[15] -
                glRotateMatrix[8] * glRotateMatrix[3] * glRotateMatrix[13] -
                glRotateMatrix[12] * glRotateMatrix[1] * glRotateMatrix[11] +
                glRotateMatrix[12] * glRotateMatrix[3] * glRotateMatrix[9];

            invOut[13] = glRotateMatrix[0] * glRotateMatrix[9] * glRotateMatrix[14] -
                glRotateMatrix[0] * glRotateMatrix[10] * glRotateMatrix[13] -
                glRotateMatrix[8] * glRotateMatrix[1] * glRotateMatrix[14] +
                glRotateMatrix[8] * glRotateMatrix[2] * glRotateMatrix[13] +
                glRotateMatrix[12] * glRotateMatrix[1] * glRotateMatrix[10] -
                glRotateMatrix[12] * glRotateMatrix[2] * glRotateMatrix[9];

            invOut[2] = glRotateMatrix[1] * glRotateMatrix[6] * glRotateMatrix[15] -
                glRotateMatrix[1] * glRotateMatrix[7] * glRotateMatrix[14] -
                glRotateMatrix[5] * glRotateMatrix[2] * glRotateMatrix[15] +
                glRotateMatrix[5] * glRotateMatrix[3] * glRotateMatrix[14] +
                glRotateMatrix[13] * glRotateMatrix[2] * glRotateMatrix[7] -
                glRotateMatrix[13] * glRotateMatrix[3] * glRotateMatrix[6];

            invOut[6] = -glRotateMatrix[0] * glRotateMatrix[6] * glRotateMatrix[15] +
                glRotateMatrix[0] * glRotateMatrix[7] * glRotateMatrix[14] +
                glRotateMatrix[4] * glRotateMatrix[2] * glRotateMatrix[15] -
                glRotateMatrix[4] * glRotateMatrix[3] * glRotateMatrix[14] -
                glRotateMatrix[12] * glRotateMatrix[2] * glRotateMatrix[7] +
                glRotateMatrix[12] * glRotateMatrix[3] * glRotateMatrix[6];

            invOut[10] = glRotateMatrix[0] * glRotateMatrix[5] * glRotateMatrix[15] -
                glRotateMatrix[0] * glRotateMatrix[7] * glRotateMatrix[13] -
                glRotateMatrix[4] * glRotateMatrix[1] * glRotateMatrix[15] +
                glRotateMatrix[4] * glRotateMatrix[3] * glRotateMatrix[13] +
                glRotateMatrix[12] * glRotateMatrix[1] * glRotateMatrix[7] -
                glRotateMatrix[12] * glRotateMatrix[3] * glRotateMatrix[5];

            invOut[14] = -glRotateMatrix[0] * glRotateMatrix[5] * glRotateMatrix[14] +
                glRotateMatrix[0] * glRotateMatrix[6] * glRotateMatrix[13] +
                glRotateMatrix[4] * glRotateMatrix[1] * glRotateMatrix[14] -
                glRotateMatrix[4] * glRotateMatrix[2] * glRotateMatrix[13] -
                glRotateMatrix[12] * glRotateMatrix[1] * glRotateMatrix[6] +
                glRotateMatrix[12] * glRotateMatrix[2] * glRotateMatrix[5];

            invOut[3] = -glRotateMatrix[1] * glRotateMatrix[6] * glRotateMatrix[11] +
                glRotateMatrix[1] * glRotateMatrix[7] * glRotateMatrix[10] +
                glRotateMatrix[5] * glRotateMatrix[2] * glRotateMatrix[11] -
                glRotateMatrix[5] * glRotateMatrix[3] * glRotateMatrix[10] -
                glRotateMatrix[9] * glRotateMatrix[2] * glRotateMatrix[7] +
                glRotateMatrix[9] * glRotateMatrix[3] * glRotateMatrix[6];

            invOut[7] = glRotateMatrix[0] * glRotateMatrix[6] * glRotateMatrix[11] -
                glRotateMatrix[0] * glRotateMatrix[7] * glRotateMatrix[10] -
                glRotateMatrix[4] * glRotateMatrix[2] * glRotateMatrix[11] +
                glRotateMatrix[4] * glRotateMatrix[3] * glRotateMatrix[10] +
                glRotateMatrix[8] * glRotateMatrix[2] * glRotateMatrix[7] -
                glRotateMatrix[8] * glRotateMatrix[3] * glRotateMatrix[6];

            invOut[11] = -glRotateMatrix[0] * glRotateMatrix[5] * glRotateMatrix[11] +
                glRotateMatrix[0] * glRotateMatrix[7] * glRotateMatrix[9] +
                glRotateMatrix[4] * glRotateMatrix[1] * glRotateMatrix[11] -
                glRotateMatrix[4] * glRotateMatrix[3] * glRotateMatrix[9] -
                glRotateMatrix[8] * glRotateMatrix[1] * glRotateMatrix[7] +
                glRotateMatrix[8] * glRotateMatrix[3] * glRotateMatrix[5];

            invOut[15] = glRotateMatrix[0] * glRotateMatrix[5] * glRotateMatrix[10] -
                glRotateMatrix[0] * glRotateMatrix[6] * glRotateMatrix[9] -
                glRotateMatrix[4] * glRotateMatrix[1] * glRotateMatrix[10] +
                glRotateMatrix[4] * glRotateMatrix[2] * glRotateMatrix[9] +
                glRotateMatrix[8] * glRotateMatrix[1] * glRotateMatrix[6] -
                glRotateMatrix[8] * glRotateMatrix[2] * glRotateMatrix[5];

            double det = glRotateMatrix[0] * invOut[0] + glRotateMatrix[1] * invOut[4] + glRotateMatrix[2] * invOut[8] + glRotateMatrix[3] * invOut[12];

            if (det == 0)
            {
                return a;
            }
            det = 1.0 / det;

            for (int i = 0; i < 16; i++)
            {
                db_out[i] = invOut[i] * det;
            }
            return D1ToD2(db_out);
        }

        /// <summary>
        /// 数据转换
        /// </summary>
        /// <param name="s">一维矩阵</param>
        /// <returns></returns>
        public static double[,] D1ToD2(double[] s)
        {
            double[,] result = new double[4, 4];
            result[0, 0] = s[0];
            result[0, 1] = s[4];
            result[0, 2] = s[8];
            result[0, 3] = s[12];
            result[1, 0] = s[1];
            result[1, 1] = s[5];
            result[1, 2] = s[9];
            result[1, 3] = s[13];
            result[2, 0] = s[2];
            result[2, 1] = s[6];
            result[2, 2] = s[10];
            result[2, 3] = s[14];
            result[3, 0] = s[3];
            result[3, 1] = s[7];
            result[3, 2] = s[11];
            result[3, 3] = s[15];
            return result;
        }

        /// <summary>
        /// 数据转换
        /// </summary>
        /// <param name="a">二维矩阵</param>
        /// <returns></returns>
        public static double[] D2ToD1(double[,] a)
        {
            double[] result = new double[16];
            result[0] = a[0, 0];
            result[4] = a[0, 1];
            result[8] = a[0, 2];
            result[12] = a[0, 3];
            result[1] = a[1, 0];
            result[5] = a[1, 1];
            result[9] = a[1, 2];
            result[13] = a[1, 3];
            result[2] = a[2, 0];
            result[6] = a[2, 1];
            result[10] = a[2, 2];
            result[14] = a[2, 3];
            result[3] = a[3, 0];
            result[7] = a[3, 1];
            result[11] = a[3, 2];
            result[15] = a[3, 3];
            return result;
        }

        public static double[] Vec3(double x, double y, double z)
        {
            return new double[] { x, y, z };
        }

        public static double[] Vec3(double[] a)
        {
            return new double[] { a[0], a[1], a[2] };
        }

        public static double[] Vec4(double a, double b, double c, double d)
        {
            return new double[] { a, b, c, d };
        }

        public static double[] Vec4(double a, double b, double c)
        {
            return new double[] { a, b, c, 1 };
        }

        public static double[] Vec4(double[] a)
        {
            if (a.Length == 3)
                return new double[] { a[0], a[1], a[2], 1 };
            else
                return new double[] { a[0], a[1], a[2], a[3] };
        }

        public static double R2D(double angleR)
        {
            return angleR * 180.0 / Math.PI;
        }

        public static double D2R(double angleD)
        {
            return angleD * Math.PI / 180.0;
        }

        public static double Dot(double[] a, double[] b)
        {
            return (a[0] * b[0] + a[1] * b[1] + a[2] * b[2]);
        }

        public static double[] Cross(double[] a, double[] b)
        {
            return new double[] { (a[1] * b[2] - b[1] * a[2]), (a[2] * b[0] - b[2] * a[0]), (a[0] * b[1] - b[0] * a[1]) };
        }

        /// <summary>
        /// 叉积归一
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static double[] CrossNN(double[] a, double[] b)
        {
            a = Normalize(a);
            b = Normalize(b);
            return new double[] { (a[1] * b[2] - b[1] * a[2]), (a[2] * b[0] - b[2] * a[0]), (a[0] * b[1] - b[0] * a[1]) };
        }

        public static double Length(double[] a)
        {
            return Math.Sqrt(a[0] * a[0] + a[1] * a[1] + a[2] * a[2]);
        }

        public static double Length(double[] a, double[] b)
        {
            return Length(Substract(a, b));
        }

        public static double Length(double x, double y, double z)
        {
            return Math.Sqrt(x * x + y * y + z * z);
        }

        public static double[] Normalize(double[] a)
        {
            double l = Length(a);
            if (l <= ep)
            {
                throw new Exception("向量长度等于0");
            }
            return new double[] { a[0] / l, a[1] / l, a[2] / l };
        }

        public static double[] Normalize(double x, double y, double z)
        {
            return Normalize(Vec3(x, y, z));
        }

        public static double[] Normal(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3)
        {
            double A = y1 * z2 + y2 * z3 + y3 * z1 - y1 * z3 - y2 * z1 - y3 * z2;
            double B = -(x1 * z2 + x2 * z3 + x3 * z1 - x3 * z2 - x2 * z1 - x1 * z3);
            double C = x1 * y2 + x2 * y3 + x3 * y1 - x1 * y3 - x2 * y1 - x3 * y2;
            double D = -(x1 * y2 * z3 + x2 * y3 * z1 + x3 * y1 * z2
                - x1 * y3 * z2 - x2 * y1 * z3 - x3 * y2 * z1);
            double E = Math.Sqrt(A * A + B * B + C * C);
            if (E <= ep)
                throw new Exception("变量 E 等于0");
            return new double[] { A / E, B / E, C / E };
        }

        public static double[] Normal(double[] a, double[] b, double[] c)
        {
            return Normal(a[0], a[1], a[2], b[0], b[1], b[2], c[0], c[1], c[2]);
        }

        public static double AngleD(double[] a, double[] b)
        {
            double l1 = Length(a);
            double l2 = Length(b);
            if (l1 <= ep)
                throw new Exception("向量 a 长度等于0");
            if (l2 <= ep)
                throw new Exception("向量 b 长度等于0");
            double r = Dot(a, b) / (l1 * l2);
            if (r > 1d)
                r = 1d;
            else
                if (r < -1d)
                r = -1d;
            return R2D(Math.Acos(r));
        }

        public static double AngleR(double[] a, double[] b)
        {
            double l1 = Length(a);
            double l2 = Length(b);
            if (l1 <= ep)
                throw new Exception("向量 a 长度等于0");
            if (l2 <= ep)
                throw new Exception("向量 b 长度等于0");
            double r = Dot(a, b) / (l1 * l2);
            if (r > 1d)
                r = 1d;
            else
                if (r < -1d)
                r = -1d;
            return Math.Acos(r);
        }

        public static bool AngleM(double angleR)
        {
            return (angleR > ep0R) && (angleR < ep180R);
        }

        //绕某个轴旋转一个角度角度制
        public static double[,] SetRotateD(double angleD, double[] v)
        {
            double x = v[0];
            double y = v[1];
            double z = v[2];
            double[,] m = new double[4, 4];
            double angleR = D2R(angleD);
            double s = Math.Sin(angleR);
            double c = Math.Cos(angleR);
            if (x != 0 && y == 0 && z == 0)
            {
                if (x < 0d)
                {
                    s = -s;
                }
                m[0, 0] = 1;
                m[0, 1] = 0;
                m[0, 2] = 0;
                m[0, 3] = 0;
                m[1, 0] = 0;
                m[1, 1] = c;
                m[1, 2] = -s;
                m[1, 3] = 0;
                m[2, 0] = 0;
                m[2, 1] = s;
                m[2, 2] = c;
                m[2, 3] = 0;
                m[3, 0] = 0;
                m[3, 1] = 0;
                m[3, 2] = 0;
                m[3, 3] = 1;
            }
            else if (x == 0 && y != 0 && z == 0)
            {
                if (y < 0d)
                {
                    s = -s;
                }
                m[0, 0] = c;
                m[0, 1] = 0;
                m[0, 2] = s;
                m[0, 3] = 0;
                m[1, 0] = 0;
                m[1, 1] = 1;
                m[1, 2] = 0;
                m[1, 3] = 0;
                m[2, 0] = -s;
                m[2, 1] = 0;
                m[2, 2] = c;
                m[2, 3] = 0;
                m[3, 0] = 0;
                m[3, 1] = 0;
                m[3, 2] = 0;
                m[3, 3] = 1;
            }
            else if (x == 0 && y == 0 && z != 0)
            {
                if (z < 0d)
                {
                    s = -s;
                }
                m[0, 0] = c;
                m[0, 1] = -s;
                m[0, 2] = 0;
                m[0, 3] = 0;
                m[1, 0] = s;
                m[1, 1] = c;
                m[1, 2] = 0;
                m[1, 3] = 0;
                m[2, 0] = 0;
                m[2, 1] = 0;
                m[2, 2] = 1;
                m[2, 3] = 0;
                m[3, 0] = 0;
                m[3, 1] = 0;
                m[3, 2] = 0;
                m[3, 3] = 1;
            }
            else
            {
                double l = Length(v);
                if (l <= ep)
                    throw new Exception("旋转轴 v 长度等于0");
                if (l != 1)
                {
                    double d = 1 / l;
                    x *= d;
                    y *= d;
                    z *= d;
                }
                double c_1 = 1 - c;
                double xy_1 = x * y * c_1;
                double yz_1 = y * z * c_1;
                double zx_1 = z * x * c_1;
                double xs = x * s;
                double ys = y * s;
                double zs = z * s;
                m[0, 0] = x * x * c_1 + c;
                m[1, 0] = xy_1 + zs;
                m[2, 0] = zx_1 - ys;
                m[3, 0] = 0;
                m[0, 1] = xy_1 - zs;
                m[1, 1] = y * y * c_1 + c;
                m[2, 1] = yz_1 + xs;
                m[3, 1] = 0;
                m[0, 2] = zx_1 + ys;
                m[1, 2] = yz_1 - xs;
                m[2, 2] = z * z * c_1 + c;
                m[3, 2] = 0;
                m[0, 3] = 0;
                m[1, 3] = 0;
                m[2, 3] = 0;
                m[3, 3] = 1;
            }
            return m;
        }

        //绕某个轴旋转一个角度 弧度
        public static double[,] SetRotateR(double angleR, double[] v)
        {
            double x = v[0];
            double y = v[1];
            double z = v[2];
            double[,] m = new double[4, 4];
            double s = Math.Sin(angleR);
            double c = Math.Cos(angleR);
            if (x != 0 && y == 0 && z == 0)
            {
                if (x < 0d)
                {
                    s = -s;
                }
                m[0, 0] = 1;
                m[0, 1] = 0;
                m[0, 2] = 0;
                m[0, 3] = 0;
                m[1, 0] = 0;
                m[1, 1] = c;
                m[1, 2] = -s;
                m[1, 3] = 0;
                m[2, 0] = 0;
                m[2, 1] = s;
                m[2, 2] = c;
                m[2, 3] = 0;
                m[3, 0] = 0;
                m[3, 1] = 0;
                m[3, 2] = 0;
                m[3, 3] = 1;
            }
            else if (x == 0 && y != 0 && z == 0)
            {
                if (y < 0d)
                {
                    s = -s;
                }
                m[0, 0] = c;
                m[0, 1] = 0;
                m[0, 2] = s;
                m[0, 3] = 0;
                m[1, 0] = 0;
                m[1, 1] = 1;
                m[1, 2] = 0;
                m[1, 3] = 0;
                m[2, 0] = -s;
                m[2, 1] = 0;
                m[2, 2] = c;
                m[2, 3] = 0;
                m[3, 0] = 0;
                m[3, 1] = 0;
                m[3, 2] = 0;
                m[3, 3] = 1;
            }
            else if (x == 0 && y == 0 && z != 0)
            {
                if (z < 0d)
                {
                    s = -s;
                }
                m[0, 0] = c;
                m[0, 1] = -s;
                m[0, 2] = 0;
                m[0, 3] = 0;
                m[1, 0] = s;
                m[1, 1] = c;
                m[1, 2] = 0;
                m[1, 3] = 0;
                m[2, 0] = 0;
                m[2, 1] = 0;
                m[2, 2] = 1;
                m[2, 3] = 0;
                m[3, 0] = 0;
                m[3, 1] = 0;
                m[3, 2] = 0;
                m[3, 3] = 1;
            }
            else
            {
                double l = Length(v);
                if (l <= ep)
                    throw new Exception("旋转轴 v 长度等于0");
                if (l != 1)
                {
                    double d = 1 / l;
                    x *= d;
                    y *= d;
                    z *= d;
                }
                double c_1 = 1 - c;
                double xy_1 = x * y * c_1;
                double yz_1 = y * z * c_1;
                double zx_1 = z * x * c_1;
                double xs = x * s;
                double ys = y * s;
                double zs = z * s;
                m[0, 0] = x * x * c_1 + c;
                m[1, 0] = xy_1 + zs;
                m[2, 0] = zx_1 - ys;
                m[3, 0] = 0;
                m[0, 1] = xy_1 - zs;
                m[1, 1] = y * y * c_1 + c;
                m[2, 1] = yz_1 + xs;
                m[3, 1] = 0;
                m[0, 2] = zx_1 + ys;
                m[1, 2] = yz_1 - xs;
                m[2, 2] = z * z * c_1 + c;
                m[3, 2] = 0;
                m[0, 3] = 0;
                m[1, 3] = 0;
                m[2, 3] = 0;
                m[3, 3] = 1;
            }
            return m;
        }
        public static double[,] SetTranslate(double[] v)
        {
            double[,] m = new double[4, 4];
            m[0, 0] = 1;
            m[0, 1] = 0;
            m[0, 2] = 0;
            m[0, 3] = v[0];
            m[1, 0] = 0;
            m[1, 1] = 1;
            m[1, 2] = 0;
            m[1, 3] = v[1];
            m[2, 0] = 0;
            m[2, 1] = 0;
            m[2, 2] = 1;
            m[2, 3] = v[2];
            m[3, 0] = 0;
            m[3, 1] = 0;
            m[3, 2] = 0;
            m[3, 3] = 1;
            return m;
        }

        public static double[,] SetRotateD(double angleD, double x, double y, double z)
        {
            double[,] m = new double[4, 4];
            double angleR = D2R(angleD);
            double s = Math.Sin(angleR);
            double c = Math.Cos(angleR);
            if (x != 0 && y == 0 && z == 0)
            {
                if (x < 0d)
                {
                    s = -s;
                }
                m[0, 0] = 1;
                m[0, 1] = 0;
                m[0, 2] = 0;
                m[0, 3] = 0;
                m[1, 0] = 0;
                m[1, 1] = c;
                m[1, 2] = -s;
                m[1, 3] = 0;
                m[2, 0] = 0;
                m[2, 1] = s;
                m[2, 2] = c;
                m[2, 3] = 0;
                m[3, 0] = 0;
                m[3, 1] = 0;
                m[3, 2] = 0;
                m[3, 3] = 1;
            }
            else if (x == 0 && y != 0 && z == 0)
            {
                if (y < 0d)
                {
                    s = -s;
                }
                m[0, 0] = c;
                m[0, 1] = 0;
                m[0, 2] = s;
                m[0, 3] = 0;
                m[1, 0] = 0;
                m[1, 1] = 1;
                m[1, 2] = 0;
                m[1, 3] = 0;
                m[2, 0] = -s;
                m[2, 1] = 0;
                m[2, 2] = c;
                m[2, 3] = 0;
                m[3, 0] = 0;
                m[3, 1] = 0;
                m[3, 2] = 0;
                m[3, 3] = 1;
            }
            else if (x == 0 && y == 0 && z != 0)
            {
                if (z < 0d)
                {
                    s = -s;
                }
                m[0, 0] = c;
                m[0, 1] = -s;
                m[0, 2] = 0;
                m[0, 3] = 0;
                m[1, 0] = s;
                m[1, 1] = c;
                m[1, 2] = 0;
                m[1, 3] = 0;
                m[2, 0] = 0;
                m[2, 1] = 0;
                m[2, 2] = 1;
                m[2, 3] = 0;
                m[3, 0] = 0;
                m[3, 1] = 0;
                m[3, 2] = 0;
                m[3, 3] = 1;
            }
            else
            {
                double l = Length(x, y, z);
                if (l <= ep)
                    throw new Exception("旋转轴 v 长度等于0");
                if (l != 1)
                {
                    double de = 1 / l;
                    x *= de;
                    y *= de;
                    z *= de;
                }
                double c_1 = 1 - c;
                double xy_1 = x * y * c_1;
                double yz_1 = y * z * c_1;
                double zx_1 = z * x * c_1;
                double xs = x * s;
                double ys = y * s;
                double zs = z * s;
                m[0, 0] = x * x * c_1 + c;
                m[1, 0] = xy_1 + zs;
                m[2, 0] = zx_1 - ys;
                m[3, 0] = 0;
                m[0, 1] = xy_1 - zs;
                m[1, 1] = y * y * c_1 + c;
                m[2, 1] = yz_1 + xs;
                m[3, 1] = 0;
                m[0, 2] = zx_1 + ys;
                m[1, 2] = yz_1 - xs;
                m[2, 2] = z * z * c_1 + c;
                m[3, 2] = 0;
                m[0, 3] = 0;
                m[1, 3] = 0;
                m[2, 3] = 0;
                m[3, 3] = 1;
            }
            return m;
        }

        //绕某个轴旋转一个角度 弧度
        public static double[,] SetRotateR(double angleR, double x, double y, double z)
        {
            double[,] m = new double[4, 4];
            double s = Math.Sin(angleR);
            double c = Math.Cos(angleR);
            if (x != 0 && y == 0 && z == 0)
            {
                if (x < 0d)
                {
                    s = -s;
                }
                m[0, 0] = 1;
                m[0, 1] = 0;
                m[0, 2] = 0;
                m[0, 3] = 0;
                m[1, 0] = 0;
                m[1, 1] = c;
                m[1, 2] = -s;
                m[1, 3] = 0;
                m[2, 0] = 0;
                m[2, 1] = s;
                m[2, 2] = c;
                m[2, 3] = 0;
                m[3, 0] = 0;
                m[3, 1] = 0;
                m[3, 2] = 0;
                m[3, 3] = 1;
            }
            else if (x == 0 && y != 0 && z == 0)
            {
                if (y < 0d)
                {
                    s = -s;
                }
                m[0, 0] = c;
                m[0, 1] = 0;
                m[0, 2] = s;
                m[0, 3] = 0;
                m[1, 0] = 0;
                m[1, 1] = 1;
                m[1, 2] = 0;
                m[1, 3] = 0;
                m[2, 0] = -s;
                m[2, 1] = 0;
                m[2, 2] = c;
                m[2, 3] = 0;
                m[3, 0] = 0;
                m[3, 1] = 0;
                m[3, 2] = 0;
                m[3, 3] = 1;
            }
            else if (x == 0 && y == 0 && z != 0)
            {
                if (z < 0d)
                {
                    s = -s;
                }
                m[0, 0] = c;
                m[0, 1] = -s;
                m[0, 2] = 0;
                m[0, 3] = 0;
                m[1, 0] = s;
                m[1, 1] = c;
                m[1, 2] = 0;
                m[1, 3] = 0;
                m[2, 0] = 0;
                m[2, 1] = 0;
                m[2, 2] = 1;
                m[2, 3] = 0;
                m[3, 0] = 0;
                m[3, 1] = 0;
                m[3, 2] = 0;
                m[3, 3] = 1;
            }
            else
            {
                double l = Length(x, y, z);
                if (l <= ep)
                    throw new Exception("旋转轴 v 长度等于0");
                if (l != 1)
                {
                    double d = 1 / l;
                    x *= d;
                    y *= d;
                    z *= d;
                }
                double c_1 = 1 - c;
                double xy_1 = x * y * c_1;
                double yz_1 = y * z * c_1;
                double zx_1 = z * x * c_1;
                double xs = x * s;
                double ys = y * s;
                double zs = z * s;
                m[0, 0] = x * x * c_1 + c;
                m[1, 0] = xy_1 + zs;
                m[2, 0] = zx_1 - ys;
                m[3, 0] = 0;
                m[0, 1] = xy_1 - zs;
                m[1, 1] = y * y * c_1 + c;
                m[2, 1] = yz_1 + xs;
                m[3, 1] = 0;
                m[0, 2] = zx_1 + ys;
                m[1, 2] = yz_1 - xs;
                m[2, 2] = z * z * c_1 + c;
                m[3, 2] = 0;
                m[0, 3] = 0;
                m[1, 3] = 0;
                m[2, 3] = 0;
                m[3, 3] = 1;
            }
            return m;
        }

        public static double[,] SetTranslate(double x, double y, double z)
        {
            double[,] m = new double[4, 4];
            m[0, 0] = 1;
            m[0, 1] = 0;
            m[0, 2] = 0;
            m[0, 3] = x;
            m[1, 0] = 0;
            m[1, 1] = 1;
            m[1, 2] = 0;
            m[1, 3] = y;
            m[2, 0] = 0;
            m[2, 1] = 0;
            m[2, 2] = 1;
            m[2, 3] = z;
            m[3, 0] = 0;
            m[3, 1] = 0;
            m[3, 2] = 0;
            m[3, 3] = 1;
            return m;
        }

        public static double[,] SetScale(double x, double y, double z)
        {
            double[,] m = new double[4, 4];
            m[0, 0] = x;
            m[0, 1] = 0;
            m[0, 2] = 0;
            m[0, 3] = 0;
            m[1, 0] = 0;
            m[1, 1] = y;
            m[1, 2] = 0;
            m[1, 3] = 0;
            m[2, 0] = 0;
            m[2, 1] = 0;
            m[2, 2] = z;
            m[2, 3] = 0;
            m[3, 0] = 0;
            m[3, 1] = 0;
            m[3, 2] = 0;
            m[3, 3] = 1;
            return m;
        }

        /// <summary>
        /// 点在某个向量经过长度得到点
        /// </summary>
        /// <param name="p"></param>
        /// <param name="v"></param>
        /// <param name="l"></param>
        /// <returns></returns>
        public static double[] PVL(double[] p, double[] v, double l)
        {
            v = Normalize(v);
            return new double[] { p[0] + v[0] * l, p[1] + v[1] * l, p[2] + v[2] * l };
        }

        public static double[] MultiplyNumber(double[] v, double n)
        {
            return new double[] { v[0] * n, v[1] * n, v[2] * n };
        }

        //判断两个相交的胶囊体，ishi贴变异胶囊体计算
        public static bool TestCapsuleIntersection(double x1, double y1, double z1, double x2, double y2, double z2, double r1,
                                                   double x3, double y3, double z3, double x4, double y4, double z4, double r2)
        {
            double d = DistanceSegmentToSegment(x1, y1, z1, x2, y2, z2, x3, y3, z3, x4, y4, z4);
            return d < r1 + r2;
        }
        private static double DistanceSegmentToSegment(double x1, double y1, double z1, double x2, double y2, double z2,
            double x3, double y3, double z3, double x4, double y4, double z4)
        {
            double x13, y13, z13, x43, y43, z43, x21, y21, z21;
            double a, b, c, d, e;
            x21 = x2 - x1;
            y21 = y2 - y1;
            z21 = z2 - z1;
            x43 = x4 - x3;
            y43 = y4 - y3;
            z43 = z4 - z3;
            x13 = x1 - x3;
            y13 = y1 - y3;
            z13 = z1 - z3;
            a = x21 * x21 + y21 * y21 + z21 * z21;
            b = x21 * x43 + y21 * y43 + z21 * z43;
            c = x43 * x43 + y43 * y43 + z43 * z43;
            d = x21 * x13 + y21 * y13 + z21 * z13;
            e = x43 * x13 + y43 * y13 + z43 * z13;

            double D = a * c - b * b;
            double sc = D, sN = 0, tc = D, tN = 0;

            if (IsEqual(D, 0))
            {
                sN = 0;
                sc = 1;
                tN = e;
                tc = c;
            }
            else
            {
                sN = b * e - c * d;
                tN = a * e - b * d;
                if (sN < 0)
                {
                    sN = 0;
                    tN = e;
                    tc = c;
                }
                else if (sN > sc)
                {
                    sN = sc;
                    tN = e + b;
                    tc = c;
                }
            }

            if (tN < 0)
            {
                tN = 0;
                if (-d < 0) sN = 0;
                else if (-d > a) sN = sc;
                else
                {
                    sN = -d;
                    sc = a;
                }
            }
            else if (tN > tc)
            {
                tN = tc;
                if (-d + b < 0) sN = 0;
                else if (-d + b > a) sN = sc;
                else
                {
                    sN = -d + b;
                    sc = a;
                }
            }

            double mianSc = 0, mianTc = 0;
            if (IsEqual(sN, 0)) mianSc = 0; else mianSc = sN / sc;
            if (IsEqual(tN, 0)) mianTc = 0; else mianTc = tN / tc;

            double tempX = x13 + mianSc * x21 - mianTc * x43;
            double tempY = y13 + mianSc * y21 - mianTc * y43;
            double tempZ = z13 + mianSc * z21 - mianTc * z43;
            return Math.Sqrt(tempX * tempX + tempY * tempY + tempZ * tempZ);
        }
        //特质函数，很多判定都是超小数判定，如果不相等，但是很接近返回True,ep是自定义量。
        private static bool IsEqual(double d1, double d2)
        {
            if (Math.Abs(d1 - d2) < ep)
                return true;
            else
                return false;
        }

        //点法向，平面法向，返回一个z值
        public static double IntrZ3Triangle3(double x, double y, double x0, double y0, double z0,
                                       double x1, double y1, double z1, double x2, double y2, double z2)
        {
            // 法向量为(0, 0, 1), 转换到基于点P0的坐标系：假设变换后的坐标为(u, v, w)
            // 变换后的三角形顶点
            // 根据三角形投影面积和归一化计算三角形重心坐标

            double u = x - x0;
            double v = y - y0;
            double w = 0 - z0;

            double[] A = { x1 - x0, y1 - y0, z1 - z0 };   // P0指向P1的向量
            double[] B = { x2 - x0, y2 - y0, z2 - z0 };   // P0指向P2的向量

            // 三角形法向量
            double[] Normal = Cross(A, B);

            // 投影方向
            double ay = Normal[2];
            double conAXIS;
            // 一致，负反
            if (ay > ep)
            {
                conAXIS = 1;
            }
            else if (ay < -ep)
            {
                conAXIS = -1;
                ay = -ay;
            }
            else // 投影面积为0
            {
                return Double.NaN;
            }

            // 计算UV坐标下的投影面积
            double A_P1P2P = conAXIS * Cross(new double[] { u, v, w }, B)[2];

            if (A_P1P2P >= 0)
            {
                double A_PP2P0 = conAXIS * Cross(A, new double[] { u, v, w })[2];

                if (A_PP2P0 >= 0)
                {
                    if (A_P1P2P + A_PP2P0 <= ay)
                    {
                        double a = conAXIS * Dot(new double[] { u, v, w }, Normal) / ay;
                        return -a;
                    }
                }

            }
            return Double.NaN;
        }

        //判定矩形是否相交
        public static bool IntrRectangle2Rectangle2(double xmin1, double ymin1, double xmax1, double ymax1,
                                                    double xmin2, double ymin2, double xmax2, double ymax2)
        {
            return Math.Min(xmax1, xmax2) >= Math.Max(xmin1, xmin2) && Math.Min(ymax1, ymax2) >= Math.Max(ymin1, ymin2);
        }

        /// <summary>
        /// 判定点是否在三角形内部
        /// t1，t2，t3开了进位可以看做三角形。判定点是否在三角形内，当前未做检测
        /// </summary>
        /// <param name="p"></param>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        /// <param name="t3"></param>
        /// <returns></returns>
        public static bool Point2InTriangle2(double[] p, double[] t1, double[] t2, double[] t3)
        {
            bool aneg = Cross(t1, t2, p) > 0;
            if (aneg != (Cross(t2, t3, p) > 0))
                return false;
            if (aneg != (Cross(t3, t1, p) > 0))
                return false;
            if (Math.Abs(Cross(t1, t2, t2)) < ep)
                return true;
            return true;
        }

        /// <summary>
        /// 辅助计算，并不是传统的点积和叉积
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        private static double Cross(double[] a, double[] b, double[] p)
        {
            return (b[0] - a[0]) * (p[1] - a[1]) - (b[1] - a[1]) * (p[0] - a[0]);
        }

        //a3x3
        //b3x1
        private static double[] Equations31(double[,] a, double[] b)
        {
            double D = Determinant3(a);
            if (Math.Abs(D) < ep)
            {
                throw new Exception("D 等于 0");
            }
            double x1 = Determinant3(new double[,] { { b[0], a[0, 1], a[0, 2] }, { b[1], a[1, 1], a[1, 2] }, { b[2], a[2, 1], a[2, 2] } });
            double x2 = Determinant3(new double[,] { { a[0, 0], b[0], a[0, 2] }, { a[1, 0], b[1], a[1, 2] }, { a[2, 0], b[2], a[2, 2] } });
            double x3 = Determinant3(new double[,] { { a[0, 0], a[0, 1], b[0] }, { a[1, 0], a[1, 1], b[1] }, { a[2, 0], a[2, 1], b[2] } });
            return new double[] { x1 / D, x2 / D, x3 / D };
        }

        //行列式定义法，已知行列式的值为实数，3x3
        private static double Determinant3(double[,] a)
        {
            //用山哥法则计算绿色的正对角线的和，然后减去红色的反对角线的和
            double result = a[0, 0] * a[1, 1] * a[2, 2] + a[1, 0] * a[2, 1] * a[0, 2] + a[2, 0] * a[0, 1] * a[1, 2] - a[0, 0] * a[2, 1] * a[1, 2] - a[1, 0] * a[0, 1] * a[2, 2] - a[2, 0] * a[1, 1] * a[0, 2];
            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="p1">（p1，q1） -》（p2，q2），（p2，q2） -》（p3，q3），（p3，q3） -》（p4，q4）；获得仿射</param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <param name="q1"></param>
        /// <param name="q2"></param>
        /// <param name="q3"></param>
        /// <returns>返回由p（x，y）到q（x,y）的仿射矩阵</returns>
        public static double[,] AffineTransformation(double[] p1, double[] p2, double[] p3, double[] q1, double[] q2, double[] q3)
        {
            //1，计算行列式a=0，如果a=0，无法计算，退出
            double[,] a = new double[,] { { p1[0], p1[1], 1 }, { p2[0], p2[1], 1 }, { p3[0], p3[1], 1 } };
            double[] xq = new double[] { q1[0], q2[0], q3[0] };
            double[] yq = new double[] { q1[1], q2[1], q3[1] };
            double[] M1 = Equations31(a, xq);
            double[] M2 = Equations31(a, yq);
            return new double[,] { { M1[0], M2[0] }, { M1[1], M2[1] }, { M1[2], M2[2] } };
        }

        public static double[] Plane(double[] p1, double[] p2, double[] p3)
        {
            double[] n1 = Normalize(Substract(p2, p1));
            double[] n2 = Normalize(Substract(p3, p2));
            double[] n = Normalize(Cross(n1, n2));
            double d = p1[0] * n[0] + p1[1] * n[1] + p1[2] * n[2];
            d = -d;
            return new double[] { n[0], n[1], n[2], d };
        }
        /// <summary>
        /// 法向，p1点
        /// </summary>
        /// <param name="v"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public static double[] Plane(double[] v, double[] p)
        {
            //来自向量V和P1坐标
            double d = -(v[0] * p[0] + v[1] * p[1] + v[2] * p[2]);
            return new double[] { v[0], v[1], v[2], d };
        }

        public static double[] PlaneCross(double[] p1, double[] p2, double[] p3)
        {
            double[,] a = new double[,] { { p1[0], p1[1], p1[2] }, { p2[0], p2[1], p2[2] }, { p3[0], p3[1], p3[2] } };
            double[] b = new double[] { -p1[3], -p2[3], -p3[3] };
            return Equations31(a, b);
        }

        public static double DotPlaneLength(double[] point, double[] plane)
        {
            return Math.Abs(plane[0] * point[0] + plane[1] * point[1] + plane[2] * point[2] + plane[3]) / Math.Sqrt(plane[0] * plane[0] + plane[1] * plane[1] + plane[2] * plane[2]);
        }


        public static double[] PlaneLineIntersectPoint(double[] planeVector, double[] planePoint, double[] lineVector, double[] linePoint)
        {
            double[] vp = new double[3];
            double A1 = planeVector[0];
            double B1 = planeVector[1];
            double C1 = planeVector[2];
            double x1 = planePoint[0];
            double y1 = planePoint[1];
            double z1 = planePoint[2];
            double A2 = lineVector[0];
            double B2 = lineVector[1];
            double C2 = lineVector[2];
            double x2 = linePoint[0];
            double y2 = linePoint[1];
            double z2 = linePoint[2];


            double t;
            double ax2 = A2 * A1 + B2 * B1 + C2 * C1;
            if (ax2 == 0)
            {
                vp = null;
            }
            else
            {
                t = ((x1 - x2) * A1 + (y1 - y2) * B1 + (z1 - z2) * C1) / ax2;
                vp[0] = x2 + A2 * t;
                vp[1] = y2 + B2 * t;
                vp[2] = z2 + C2 * t;
            }
            return vp;
        }
        /// <summary>
        /// 平面上已知x、y求z
        /// </summary>
        /// <param name="plane"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static double PlaneXYIntersectZ(double[] plane, double x, double y)
        {
            return -(plane[0] * x + plane[1] * y + plane[3]) / (plane[2]);
        }

        /// <summary>
        /// 重载法向盒子运算
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="w1"></param>
        /// <param name="h1"></param>
        /// <param name="p3"></param>
        /// <param name="p4"></param>
        /// <param name="w2"></param>
        /// <param name="h2"></param>
        /// <returns></returns>
        public static bool IntersectionBox3Box3(double[] p1, double[] p2, double w1, double h1, double[] p3, double[] p4, double w2, double h2)
        {
            double[] C0 = MultiplyNumber(Add(p1, p2), 0.5);
            double[] C1 = MultiplyNumber(Add(p3, p4), 0.5);
            List<double[]> A0 = GetBoxVector(p1, p2, w1, h1);
            List<double[]> A1 = GetBoxVector(p3, p4, w2, h2);
            double[] E0 = Vec3(w1 / 2, h1 / 2, Length(p1, p2) / 2);
            double[] E1 = Vec3(w2 / 2, h2 / 2, Length(p3, p4) / 2);
            return IntersectionBox3Box3(C0, A0, E0, C1, A1, E1);
        }
        /// <summary>
        /// 方向向量
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="w1"></param>
        /// <param name="h1"></param>
        /// <returns></returns>
        public static List<double[]> GetBoxVector(double[] p1, double[] p2, double w1, double h1)
        {
            //计算朝向
            double[] pV = Normalize(Substract(p2, p1));
            //世界坐标
            double[] zV = new double[] { 0, 0, 1 };
            //横向向量
            double[] pNormalWidht = Cross(zV, pV);
            //防止点重叠
            if (Length(pNormalWidht) < ep)
                pNormalWidht = new double[] { 1, 0, 0 };
            else
                pNormalWidht = Normalize(pNormalWidht);
            //高向量=横j向量X向量
            double[] pNormalHeight = Normalize(Cross(pV, pNormalWidht));
            return new List<double[]>() { pNormalWidht, pNormalHeight, pV };
        }
        /// <summary>
        /// 根据分离轴定理判定
        /// </summary>
        /// <param name="C0"></param>
        /// <param name="A0"></param>
        /// <param name="E0"></param>
        /// <param name="C1"></param>
        /// <param name="A1"></param>
        /// <param name="E1"></param>
        /// <returns></returns>
        public static bool IntersectionBox3Box3(double[] C0, List<double[]> A0, double[] E0, double[] C1, List<double[]> A1, double[] E1)
        {
            //检查节点矩阵
            double cutOut = 1 - ep;
            bool bParallel = false;
            double[] D = Substract(C1, C0);
            //射影
            double[,] Rplus = new double[3, 3];
            double[,] R = new double[3, 3];
            double[] bDotAxsis = new double[3];
            //射影距离差
            double distDValue;
            //XYZ分离轴射影和小于射影距离差即判定相交，返回True;
            double aABSLength;
            double bABSLength;
            for (int iA = 0; iA < 3; iA++)
            {
                Rplus[0, iA] = Dot(A0[0], A1[iA]);
                R[0, iA] = Math.Abs(Rplus[0, iA]);
                if (R[0, iA] > cutOut)
                {
                    bParallel = true;
                }
            }
            //A0.A1
            bDotAxsis[0] = Dot(D, A0[0]);
            distDValue = Math.Abs(bDotAxsis[0]);
            //A0分离轴范围
            bABSLength = E1[0] * R[0, 0] + E1[1] * R[0, 1] + E1[2] * R[0, 2];
            aABSLength = E0[0] + bABSLength;
            //分离轴在A0上距离小于必要距离，判定为相交
            if (distDValue > aABSLength)
                return false;

            //Y分离轴
            for (int iA = 0; iA < 3; iA++)
            {
                Rplus[1, iA] = Dot(A0[1], A1[iA]);
                R[1, iA] = Math.Abs(Rplus[1, iA]);
                if (R[1, iA] > cutOut)
                {
                    bParallel = true;
                }
            }
            bDotAxsis[1] = Dot(D, A0[1]);
            distDValue = Math.Abs(bDotAxsis[1]);
            bABSLength = E1[0] * R[1, 0] + E1[1] * R[1, 1] + E1[2] * R[1, 2];
            aABSLength = E0[1] + bABSLength;
            if (distDValue > aABSLength)
                return false;
            //Z分离轴
            for (int iA = 0; iA < 3; iA++)
            {
                Rplus[2, iA] = Dot(A0[2], A1[iA]);
                R[2, iA] = Math.Abs(Rplus[2, iA]);
                if (R[2, iA] > cutOut)
                {
                    bParallel = true;
                }
            }
            bDotAxsis[2] = Dot(D, A0[2]);
            distDValue = Math.Abs(bDotAxsis[2]);
            bABSLength = E1[0] * R[2, 0] + E1[1] * R[2, 1] + E1[2] * R[2, 2];
            aABSLength = E0[2] + bABSLength;
            if (distDValue > aABSLength)
                return false;
            //B分离轴
            distDValue = Math.Abs(Dot(D, A1[0]));
            //计算轴影长
            aABSLength = E0[0] * R[0, 0] + E0[1] * R[1, 0] + E0[2] * R[2, 0];
            bABSLength = aABSLength + E1[0];
            if (distDValue > bABSLength)
                return false;
            distDValue = Math.Abs(Dot(D, A1[1]));
            aABSLength = E0[0] * R[0, 1] + E0[1] * R[1, 1] + E0[2] * R[2, 1];
            bABSLength = aABSLength + E1[1];
            if (distDValue > bABSLength)
                return false;
            distDValue = Math.Abs(Dot(D, A1[2]));
            aABSLength = E0[0] * R[0, 2] + E0[1] * R[1, 2] + E0[2] * R[2, 2];
            bABSLength = aABSLength + E1[2];
            if (distDValue > bABSLength)
                return false;

            if (bParallel)
                return true;

            //叉分离轴
            //A0xA1
            distDValue = Math.Abs(bDotAxsis[2] * Rplus[1, 0] - bDotAxsis[1] * Rplus[2, 0]);
            aABSLength = E0[1] * R[2, 0] + E0[2] * R[1, 0];
            bABSLength = E1[1] * R[0, 2] + E1[2] * R[0, 1];
            bABSLength = aABSLength + bABSLength;
            if (distDValue > bABSLength)
                return false;
            distDValue = Math.Abs(bDotAxsis[2] * Rplus[1, 1] - bDotAxsis[1] * Rplus[2, 1]);
            aABSLength = E0[1] * R[2, 1] + E0[2] * R[1, 1];
            bABSLength = E1[0] * R[0, 2] + E1[2] * R[0, 0];
            bABSLength = aABSLength + bABSLength;
            if (distDValue > bABSLength)
                return false;
            distDValue = Math.Abs(bDotAxsis[2] * Rplus[1, 2] - bDotAxsis[1] * Rplus[2, 2]);
            aABSLength = E0[1] * R[2, 2] + E0[2] * R[1, 2];
            bABSLength = E1[0] * R[0, 1] + E1[1] * R[0, 0];
            bABSLength = aABSLength + bABSLength;
            if (distDValue > bABSLength)
                return false;
            distDValue = Math.Abs(bDotAxsis[0] * Rplus[2, 0] - bDotAxsis[2] * Rplus[0, 0]);
            aABSLength = E0[0] * R[2, 0] + E0[2] * R[0, 0];
            bABSLength = E1[1] * R[1, 2] + E1[2] * R[1, 1];
            bABSLength = aABSLength + bABSLength;
            if (distDValue > bABSLength)
                return false;
            distDValue = Math.Abs(bDotAxsis[0] * Rplus[2, 1] - bDotAxsis[2] * Rplus[0, 1]);
            aABSLength = E0[0] * R[2, 1] + E0[2] * R[0, 1];
            bABSLength = E1[0] * R[1, 2] + E1[2] * R[1, 0];
            bABSLength = aABSLength + bABSLength;
            if (distDValue > bABSLength)
                return false;
            distDValue = Math.Abs(bDotAxsis[0] * Rplus[2, 2] - bDotAxsis[2] * Rplus[0, 2]);
            aABSLength = E0[0] * R[2, 2] + E0[2] * R[0, 2];
            bABSLength = E1[0] * R[1, 1] + E1[1] * R[1, 0];
            bABSLength = aABSLength + bABSLength;
            if (distDValue > bABSLength)
                return false;
            distDValue = Math.Abs(bDotAxsis[1] * Rplus[0, 0] - bDotAxsis[0] * Rplus[1, 0]);
            aABSLength = E0[0] * R[1, 0] + E0[1] * R[0, 0];
            bABSLength = E1[1] * R[2, 2] + E1[2] * R[2, 1];
            bABSLength = aABSLength + bABSLength;
            if (distDValue > bABSLength)
                return false;
            distDValue = Math.Abs(bDotAxsis[1] * Rplus[0, 1] - bDotAxsis[0] * Rplus[1, 1]);
            aABSLength = E0[0] * R[1, 1] + E0[1] * R[0, 1];
            bABSLength = E1[0] * R[2, 2] + E1[2] * R[2, 0];
            bABSLength = aABSLength + bABSLength;
            if (distDValue > bABSLength)
                return false;
            distDValue = Math.Abs(bDotAxsis[1] * Rplus[0, 2] - bDotAxsis[0] * Rplus[1, 2]);
            aABSLength = E0[0] * R[1, 2] + E0[1] * R[0, 2];
            bABSLength = E1[0] * R[2, 1] + E1[1] * R[2, 0];
            bABSLength = aABSLength + bABSLength;
            if (distDValue > bABSLength)
                return false;
            return true;
        }


        private static double determinant(double v1, double v2, double v3, double v4)  //行列式  
        {
            return (v1 * v4 - v2 * v3);
        }

        //计算是否有交点  
        public static bool JudgeLineIntersection(double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3)
        {
            bool b;
            double div;
            double step;
            double step1;

            div = determinant(x1 - x0, x2 - x3, y1 - y0, y2 - y3);

            if (div <= 0.000001 && div >= -0.000001)
            {
                b = false;
            }
            else
            {
                step = determinant(x2 - x0, x2 - x3, y2 - y0, y2 - y3) / div;
                if (step > 1 || step < 0)
                {
                    b = false;
                }
                else
                {
                    step1 = determinant(x1 - x0, x2 - x0, y1 - y0, y2 - y0) / div;
                    if (step1 > 1 || step1 < 0)
                    {
                        b = false;
                    }
                    else
                    {
                        b = true;
                    }
                }

            }
            return b;
        }
        //算交点  
        public static bool CalculateLineIntersection(double p0_x, double p0_y, double p1_x, double p1_y,
                                                    double p2_x, double p2_y, double p3_x, double p3_y,
                                                    double i_x, double i_y)
        {
            double s1_x, s1_y, s2_x, s2_y;
            s1_x = p1_x - p0_x;
            s1_y = p1_y - p0_y;
            s2_x = p3_x - p2_x;
            s2_y = p3_y - p2_y;
            double s, t;
            double k1 = (-s2_x * s1_y + s1_x * s2_y);
            if (k1 == 0)
                return false;
            bool direction = (k1 > 0);
            s = (-s1_y * (p0_x - p2_x) + s1_x * (p0_y - p2_y));
            if ((s < 0) == direction)
                return false;
            t = (s2_x * (p0_y - p2_y) - s2_y * (p0_x - p2_x));
            if ((t < 0) == direction)
                return false;
            if (Math.Abs(s) > Math.Abs(k1) || Math.Abs(t) > Math.Abs(k1))
                return false;
            double t1 = t / k1;
            i_x = p0_x + (t1 * s1_x);
            i_y = p0_y + (t1 * s1_y);
            return true;
        }
        #endregion
    }
}
