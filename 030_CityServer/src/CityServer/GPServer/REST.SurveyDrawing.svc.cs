/*
 * Renders a pipe cross-section for a survey table onto a Bitmap with System.Drawing, and parses
 * pipe-block spec strings into lists of diameters. Pipe crossings in map units become pixels
 * through rate = ICON_WIDTH_PX / (extent[2] - extent[0]), offset by ICON_LEFT_PX and ICON_TOP_PX,
 * with y flipped against extent[3] because image y grows downward. The drawn parts are pipe
 * ellipses and polygons, dashed leader lines, an annotation table, the ground line, an elevation
 * ruler and a scale caption. DrawNoteLine and DrawNote apply the same rule that pushes crowded
 * crossings NOTE_DX apart, so they must get the same list and NOTE_DX for the lines to meet their
 * text columns. Each drawing method opens and disposes its own Graphics on the shared bitmap, and
 * small vector and matrix helpers on plain double arrays support the geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using NetServ.Net.Json;
using CityServer.Log;
using CityServer.DataTypes;
using CityServer.AuthCheck;
using CityServer.RsGenerate;
using CityServer.ExportExcel;
using System.Net.Sockets;

using System.Security.AccessControl;


using System.Drawing;

namespace CityServer.GPServer

{
    public partial class REST : IREST
    {
    
        #region 现状调查表_绘制图片

        /// <summary>
        /// 绘制横剖面：偏心封板椭圆
        /// </summary>
        private void DrawBlockPipeHole(Bitmap pic, BlockPipeAttribute pipe, double h, double w, double r, double[] p, double rate, double[] extent, float ICON_TOP_PX, float ICON_LEFT_PX)
        {
            // Builds a frame along the pipe axis: vx runs from start to end, vy is the cross
            // product of world Y with vx, and vz is then rebuilt from vx and vy so the three are
            // mutually perpendicular.
            double[] v3a = pipe.startPoint;
            double[] v3b = pipe.endPoint;
            double[] vx = Normalize(Subtract(v3b, v3a));
            double[] vz = Vec3(0, 1, 0);
            double[] vy = Normalize(Cross(vz, vx));
            vz = Normalize(Cross(vx, vy));
            // Both endpoints move by w along vy and h along vz, giving a line parallel to the axis
            // but off-centre. The hole is drawn around this shifted line, not the pipe centre.
            double[] v3pt = PVL(PVL(v3a, vy, w), vz, h);
            double[] v3pt2 = PVL(PVL(v3b, vy, w), vz, h);
            double[] vn = Vec3(0, 0, 1);
            double[] v3ptoe = Vec3(0, 0, 0);
            // Intersects the shifted line with the plane given by normal (0,0,1) and point origin
            // to find where the hole crosses the section plane.
            double[] v3pj = PlaneLineIntersectPoint(vn, v3ptoe, Subtract(v3pt, v3pt2), v3pt);
            // Map-to-pixel conversion. For example, extent[0]=0, rate=10 and ICON_LEFT_PX=50 put a
            // point at map x=3 at pixel 80. With extent[3]=10, map y=4 becomes 60 px below
            // ICON_TOP_PX.
            double x = (v3pj[0] - extent[0]) * rate + ICON_LEFT_PX;
            double y = (extent[3] - v3pj[1]) * rate + ICON_TOP_PX;
            FillEllipse(pic, v3pt, v3pt2, r, new double[] { x, y }, rate, Color.White);

        }
        /// <summary>
        /// 在pic图片p点处用指定color颜色画实心的椭圆(椭圆心在p0,p1顶点连线方向上,半径长为r)
        /// </summary>
        private void FillEllipse(Bitmap pic, double[] p0, double[] p1, double r, double[] p, double rate, Color color)
        {
            // rx is stretched by 1/|cos| of the angle between the pipe direction and (0,0,1),
            // because an oblique pipe cuts the plane in a longer ellipse. At 60° the cosine is
            // 0.5, so rx is twice r*rate while ry stays r*rate. The stretch grows without bound as
            // the pipe turns toward the plane.
            double[] v0 = Normalize(Subtract(p1, p0));
            double[] vx = Vec3(0, 0, 1);
            double anglev0x = AngleR(v0, vx);
            double rx = r * rate / Math.Abs(Math.Cos(anglev0x));
            double ry = r * rate;
            // The direction is flattened to the XY plane to get the on-screen tilt of the ellipse.
            double[] p00 = Vec3(p0[0], p0[1], 0);
            double[] p11 = Vec3(p1[0], p1[1], 0);
            double[] v00 = Normalize(Subtract(p11, p00));
            double[] vx0 = Vec3(1, 0, 0);
            double angle0 = AngleD(v00, vx0);
            // Inside the ep0D..ep180D band, the rotation is (180 - angle0) signed by the z of X
            // cross the flattened direction. For example, a direction 30° from X with positive z
            // gives 150°. Outside the band, the ellipse is not rotated.
            double angle = angle0 > ep0D && angle0 < ep180D ? Math.Sign(Normalize(Cross(vx0, v00))[2]) * (180 - angle0) : 0;
            using (Graphics myGraphics = Graphics.FromImage((Image)pic))
            {
                myGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // Translate first and then rotate, so the ellipse drawn around the local origin
                // below turns about its own centre and lands at p.
                myGraphics.TranslateTransform((float)p[0], (float)p[1]);
                myGraphics.RotateTransform((float)angle);

                using (SolidBrush sb = new SolidBrush(color))
                {
                    myGraphics.FillEllipse(sb, -(float)rx, -(float)ry, (float)rx * 2, (float)ry * 2);

                }
            }
        }
        /// <summary>
        /// 填充中心线穿过p0,p1顶点，长w0高h0的左右垂直面,穿过p1,p2顶点高w1高h1的左右垂直面所围成的图形。
        /// </summary>
        private void FillPolygon(Bitmap pic, double[] p0, double w0, double h0, double[] p1, double w1, double h1, double[] p, double rate, Color color)
        {
            // Uses the same axis frame as DrawBlockPipeHole, so widths run along vy and heights
            // along vz.
            double[] vx = Normalize(Subtract(p1, p0));
            double[] vz = Vec3(0, 1, 0);
            double[] vy = Normalize(Cross(vz, vx));
            vz = Normalize(Cross(vx, vy));
            // Eight corners: pt1, pt2, pt8 and pt4 form a w0 by h0 rectangle around p0, and pt5,
            // pt6, pt7 and pt3 form a w1 by h1 rectangle around p1. The two sizes let the section
            // taper.
            double[] v3pt1 = PVL(PVL(p0, vy, w0 / 2), vz, h0 / 2);
            double[] v3pt2 = PVL(PVL(p0, vy, w0 / 2), vz, -h0 / 2);
            double[] v3pt8 = PVL(PVL(p0, vy, -w0 / 2), vz, h0 / 2);
            double[] v3pt4 = PVL(PVL(p0, vy, -w0 / 2), vz, -h0 / 2);
            double[] v3pt5 = PVL(PVL(p1, vy, w1 / 2), vz, h1 / 2);
            double[] v3pt6 = PVL(PVL(p1, vy, w1 / 2), vz, -h1 / 2);
            double[] v3pt7 = PVL(PVL(p1, vy, -w1 / 2), vz, h1 / 2);
            double[] v3pt3 = PVL(PVL(p1, vy, -w1 / 2), vz, -h1 / 2);

            double[] vn = Vec3(0, 0, 1);
            double[] v3toe = Vec3(0, 0, 0);

            //求相机坐标系下的平面坐标
            double[] v3pj1 = PlaneLineIntersectPoint(vn, v3toe, Subtract(v3pt1, v3pt5), v3pt1);
            double[] v3pj2 = PlaneLineIntersectPoint(vn, v3toe, Subtract(v3pt2, v3pt6), v3pt2);
            double[] v3pj8 = PlaneLineIntersectPoint(vn, v3toe, Subtract(v3pt8, v3pt7), v3pt8);
            double[] v3pj4 = PlaneLineIntersectPoint(vn, v3toe, Subtract(v3pt4, v3pt3), v3pt4);
            double[] v3pr = PlaneLineIntersectPoint(vn, v3toe, Subtract(p1, p0), p1);


            // Scales the projected points uniformly by rate through MV, with each point passed as
            // Vec4.
            double[,] S = SetScale(rate, rate, rate);

            v3pj1 = MV(S, Vec4(v3pj1));
            v3pj2 = MV(S, Vec4(v3pj2));
            v3pj8 = MV(S, Vec4(v3pj8));
            v3pj4 = MV(S, Vec4(v3pj4));
            v3pr = MV(S, Vec4(v3pr));

            // Each corner is placed relative to the axis crossing and then moved to p. The y
            // difference is negated because image y points down.
            PointF pt1 = new PointF((float)(p[0] + v3pj1[0] - v3pr[0]), (float)(p[1] - v3pj1[1] + v3pr[1]));
            PointF pt2 = new PointF((float)(p[0] + v3pj2[0] - v3pr[0]), (float)(p[1] - v3pj2[1] + v3pr[1]));
            PointF pt8 = new PointF((float)(p[0] + v3pj8[0] - v3pr[0]), (float)(p[1] - v3pj8[1] + v3pr[1]));
            PointF pt4 = new PointF((float)(p[0] + v3pj4[0] - v3pr[0]), (float)(p[1] - v3pj4[1] + v3pr[1]));


            using (Graphics myGraphics = Graphics.FromImage((Image)pic))
            {
                myGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // The order right-top, right-bottom, left-bottom, left-top walks around the
                // quadrilateral so the polygon does not cross itself.
                var points = new PointF[] { pt1, pt2, pt4, pt8 };
                using (SolidBrush sb = new SolidBrush(color))
                {
                    myGraphics.FillPolygon(sb, points);

                }
            }
        }
        /// <summary>
        /// 在pic上画指示线：竖着的虚线;在管线有偏离时,是折线
        /// </summary>
        private void DrawNoteLine(Bitmap pic, List<BasePipeAttribute> list, float NOTE_DX, float NOTE_DY, double[] extent, float ICON_WIDTH_PX, float ICON_TOP_PX, float ICON_LEFT_PX, float PIC_HEIGHT, float FRAME_BOTTOM, float FRAME_HEIGHT)
        {
            // rate maps map units to pixels exactly as the other drawing methods do, so lines
            // start on the drawn pipes.
            double rate = ICON_WIDTH_PX / (extent[2] - extent[0]);
            using (Graphics myGraphics = Graphics.FromImage((Image)pic))
            {
                // baseX holds the pixel x of the last line drawn. Crowding is always checked
                // against it, not against the true crossing.
                double baseX = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    if (i == 0)
                    {
                        double x = (list[i].crossPoint[0] - extent[0]) * rate + ICON_LEFT_PX;
                        double y = (extent[3] - list[i].crossPoint[1]) * rate + ICON_TOP_PX;

                        baseX = x;
                        using (Pen grayPen = new Pen(list[i].color, 1.0f))
                        {
                            grayPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                            // DashPattern lengths are multiples of the pen width (1 here). With
                            // PIC_HEIGHT=900, dashes are 12 px and gaps are 6 px.
                            grayPen.DashPattern = new float[] { 0.020f * PIC_HEIGHT * 2f / 3f, 0.010f * PIC_HEIGHT * 2f / 3f };

                            // Each leader line runs down to PIC_HEIGHT - FRAME_BOTTOM -
                            // FRAME_HEIGHT/9, which is the top of the table's ninth row. It
                            // therefore passes through the eight rows that DrawNote fills for each
                            // crossing.
                            myGraphics.DrawLine(grayPen, (float)x, (float)y, (float)x, PIC_HEIGHT - FRAME_BOTTOM - FRAME_HEIGHT / 9f);
                        }
                    }
                    else
                    {
                        double x = (list[i].crossPoint[0] - extent[0]) * rate + ICON_LEFT_PX;
                        double y = (extent[3] - list[i].crossPoint[1]) * rate + ICON_TOP_PX;

                        // Any crossing less than NOTE_DX right of the previous line, including one
                        // to its left, is pushed to baseX + NOTE_DX and dropped NOTE_DY. For
                        // example, baseX=100, NOTE_DX=30 and x=110 give x=130. A slanted segment
                        // then joins the real crossing to the shifted point before the vertical
                        // drop.
                        if (x - baseX < NOTE_DX * 1)
                        {
                            double xt = x;
                            double ytt = y;
                            x = baseX + NOTE_DX;
                            y += NOTE_DY;
                            baseX = x;
                            using (Pen grayPen = new Pen(list[i].color, 1.0f))
                            {
                                grayPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                                grayPen.DashPattern = new float[] { 0.020f * PIC_HEIGHT * 2f / 3f, 0.010f * PIC_HEIGHT * 2f / 3f };

                                myGraphics.DrawLine(grayPen, (float)xt, (float)ytt, (float)x, (float)y);
                                myGraphics.DrawLine(grayPen, (float)x, (float)y, (float)x, PIC_HEIGHT - FRAME_BOTTOM - FRAME_HEIGHT / 9f);
                            }
                        }
                        else
                        {
                            baseX = x;
                            using (Pen grayPen = new Pen(list[i].color, 1.0f))
                            {
                                grayPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                                grayPen.DashPattern = new float[] { 0.020f * PIC_HEIGHT * 2f / 3f, 0.010f * PIC_HEIGHT * 2f / 3f };
                                myGraphics.DrawLine(grayPen, (float)x, (float)y, (float)x, PIC_HEIGHT - FRAME_BOTTOM - FRAME_HEIGHT / 9f);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 在pic上绘制横剖面图：注释。9个，上面的注释图形类型，下面有偏离线时是当前的管线桩号(偏离起点，偏离终点)，没有偏离线时是起点桩号的属性
        /// </summary>
        private void DrawNote(Bitmap pic, List<BasePipeAttribute> list, float NOTE_DX, double[] extent, float ICON_WIDTH_PX, float ICON_LEFT_PX, float PIC_HEIGHT, float PIC_WIDTH, float FRAME_BOTTOM, float FRAME_HEIGHT, float FRAME_WIDTH, float FRAME_COLUMN_HEAD_WIDTH)
        {
            // Recomputes the same rate and spreading as DrawNoteLine, so each text column is
            // centred on its leader line.
            double rate = ICON_WIDTH_PX / (extent[2] - extent[0]);
            double baseX = 0;
            for (int i = 0; i < list.Count; i++)
            {
                double x2 = 0;
                // baseX2 is the left bound of this column: the previous column's x, or for the
                // first item the frame's left edge plus the column-head width.
                double baseX2 = baseX;
                if (i == 0)
                {
                    baseX2 = (PIC_WIDTH - FRAME_WIDTH) / 2 + FRAME_COLUMN_HEAD_WIDTH;
                }
                if (i == 0)
                {
                    x2 = (list[i].crossPoint[0] - extent[0]) * rate + ICON_LEFT_PX;
                    baseX = x2;
                }
                else
                {
                    x2 = (list[i].crossPoint[0] - extent[0]) * rate + ICON_LEFT_PX;
                    if (x2 - baseX < NOTE_DX * 1)
                    {
                        x2 = baseX + NOTE_DX;
                        baseX = x2;
                    }
                    else
                    {
                        baseX = x2;
                    }
                }
                // The text gets the gap between this column and the previous one, less 5 px of
                // margin.
                float textWidth = (float)(x2 - baseX2) - 5;
                float height = (float)(FRAME_HEIGHT / 9 / 2.5);
                // The table has nine rows of FRAME_HEIGHT/9 each. height2 is the centre of the
                // first row, and each field below adds one row height.
                double height2 = (PIC_HEIGHT - FRAME_BOTTOM - FRAME_HEIGHT) + FRAME_HEIGHT / 9 / 2;
                DrawNoteWord(pic, list[i].埋设方式, textWidth, height, x2, height2 + FRAME_HEIGHT / 9 * 0);
                DrawNoteWord(pic, list[i].管线类型, textWidth, height, x2, height2 + FRAME_HEIGHT / 9 * 1);
                DrawNoteWord(pic, list[i].材质, textWidth, height, x2, height2 + FRAME_HEIGHT / 9 * 2);
                DrawNoteWord(pic, list[i].地面标高.ToString(), textWidth, height, x2, height2 + FRAME_HEIGHT / 9 * 3);
                DrawNoteWord(pic, list[i].管中心高程.ToString(), textWidth, height, x2, height2 + FRAME_HEIGHT / 9 * 4);
                DrawNoteWord(pic, list[i].埋深.ToString(), textWidth, height, x2, height2 + FRAME_HEIGHT / 9 * 5);
                DrawNoteWord(pic, list[i].规格, textWidth, height, x2, height2 + FRAME_HEIGHT / 9 * 6);
                // Row 7 holds the horizontal distance from the previous crossing, rounded to 2
                // places, so the first item leaves it blank.
                if (i > 0)
                {
                    DrawNoteWord(pic, Math.Round(list[i].crossPoint[0] - list[i - 1].crossPoint[0], 2).ToString(), textWidth, height, x2, height2 + FRAME_HEIGHT / 9 * 7);
                }
            }



            // Row 8 holds the total distance, which is the sum of consecutive differences and so
            // equals last x minus first x. For crossings at 2, 5 and 9 it gives 3 + 4 = 7. It is
            // drawn once, centred past the column head.
            if (list.Count > 1)
            {
                double distance = 0;
                for (int n = 1; n < list.Count; n++)
                {
                    distance += list[n].crossPoint[0] - list[n - 1].crossPoint[0];
                }
                float height = (float)(FRAME_HEIGHT / 9 / 2.5);
                double x = (PIC_WIDTH + FRAME_COLUMN_HEAD_WIDTH) / 2;
                double y = (PIC_HEIGHT - FRAME_BOTTOM - FRAME_HEIGHT) + FRAME_HEIGHT / 9 / 2;
                DrawNoteWord(pic, Math.Round(distance, 2).ToString(), PIC_WIDTH / 2, height, x, y + FRAME_HEIGHT / 9 * 8);
            }
        }
        /// <summary>
        /// 将文本word在指定的宽度width，高度height下，居中绘制在pic图片上；文本过长时分两行绘制。
        /// </summary>
        /// <param name="pic">绘制大图</param>
        /// <param name="word">绘制文本</param>
        /// <param name="width">可使用宽度</param>
        /// <param name="height">可使用高度</param>
        /// <param name="x">绘制位置</param>
        private void DrawNoteWord(Bitmap pic, string word, double width, double height, double x, double y)
        {
            // Null or empty text draws nothing.
            if (!string.IsNullOrEmpty(word))
            {
                StringFormat format1 = new StringFormat();
                format1.Alignment = StringAlignment.Center;
                float sizeByWidth = EstimateFontSizeByWidth(pic, "宋体", word, width);
                float sizeByHeight = EstimateFontSizeByHeight(pic, "宋体", word, height);
                // One line is kept when the width-limited font size is more than 0.65 of the
                // height-limited size, or when the text is a single character. For example, sizes
                // of 6 and 10 give a ratio of 0.6, which splits the text.
                if (sizeByWidth / sizeByHeight > 0.65 || word.Length == 1)
                {
                    float minSize = Math.Min(sizeByWidth, sizeByHeight);

                    using (Graphics myGraphics = Graphics.FromImage((Image)pic))
                    {
                        using (Font font = new Font("宋体", minSize))
                        {
                            myGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                            // The measured height is shrunk to 85% and halved to centre the line
                            // vertically on y.
                            SizeF size = myGraphics.MeasureString(word, font, int.MaxValue, StringFormat.GenericTypographic);
                            size.Height = size.Height * 0.85f;
                            myGraphics.DrawString(word, font, Brushes.Black, (float)x - 1, (float)y - size.Height / 2f, format1);

                        }
                    }
                }
                else
                {
                    int length = word.Length;
                    // The split puts the smaller half first. For example, five characters give 2
                    // on the top line and 3 below.
                    int l = (int)Math.Floor(length / 2d);
                    int r = length - l;
                    string l_word = word.Substring(0, l);
                    string r_word = word.Substring(l, r);
                    sizeByWidth = EstimateFontSizeByWidth(pic, "宋体", l_word, width);
                    // Each half is sized against 2.5/3 of the row height. The top line starts that
                    // far above y and the bottom line starts 0.2 of the height below y.
                    sizeByHeight = EstimateFontSizeByHeight(pic, "宋体", l_word, height * 2.5 / 3);
                    float minSize2 = Math.Min(sizeByWidth, sizeByHeight);
                    using (Graphics myGraphics = Graphics.FromImage((Image)pic))
                    {
                        using (Font font = new Font("宋体", minSize2))
                        {
                            myGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                            SizeF size = myGraphics.MeasureString(l_word, font, int.MaxValue, StringFormat.GenericTypographic);
                            size.Height = size.Height * 0.85f;
                            myGraphics.DrawString(l_word, font, Brushes.Black, (float)x - 1, (float)y - (float)height * 2.5f / 3f, format1);

                        }
                    }
                    sizeByWidth = EstimateFontSizeByWidth(pic, "宋体", r_word, width);
                    sizeByHeight = EstimateFontSizeByHeight(pic, "宋体", r_word, height * 2.5 / 3);
                    minSize2 = Math.Min(sizeByWidth, sizeByHeight);

                    using (Graphics myGraphics = Graphics.FromImage((Image)pic))
                    {
                        using (Font font = new Font("宋体", minSize2))
                        {
                            myGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                            SizeF size = myGraphics.MeasureString(r_word, font, int.MaxValue, StringFormat.GenericTypographic);
                            size.Height = size.Height * 0.85f;
                            myGraphics.DrawString(r_word, font, Brushes.Black, (float)x - 1, (float)y + (float)height * 0.2f, format1);

                        }
                    }

                }
            }
        }
        /// <summary>
        /// 绘制横剖面地面线(图片上实际的实线，地面线没有虚线)
        /// </summary>
        private void DrawRoad(Bitmap pic, List<BasePipeAttribute> list, double[] extent, float ICON_WIDTH_PX, float ICON_TOP_PX, float ICON_LEFT_PX, float PIC_HEIGHT, float FRAME_BOTTOM, float FRAME_HEIGHT)
        {
            using (Graphics myGraphics = Graphics.FromImage((Image)pic))
            {
                myGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // 绘制与图框相交的横断面线，即地面:
                double rate = ICON_WIDTH_PX / (extent[2] - extent[0]);
                // Each pair of consecutive crossings gives one segment at their ground elevations.
                // The first segment's start is pinned 2 px left of the drawing area and the last
                // segment's end 2 px right of it, so the ground line spans the full extent.
                if (list.Count > 1)
                {
                    for (int i = 1; i < list.Count; i++)
                    {
                        double sx = (list[i - 1].crossPoint[0] - extent[0]) * rate + ICON_LEFT_PX;
                        double sy = (extent[3] - list[i - 1].地面标高) * rate + ICON_TOP_PX;

                        double ex = (list[i].crossPoint[0] - extent[0]) * rate + ICON_LEFT_PX;
                        double ey = (extent[3] - list[i].地面标高) * rate + ICON_TOP_PX;

                        if (i == 1)
                        {
                            sx = ICON_LEFT_PX - 2;
                        }
                        if (i == list.Count - 1)
                        {
                            ex = (extent[2] - extent[0]) * rate + ICON_LEFT_PX + 2;
                        }
                        myGraphics.DrawLine(Pens.Black, (float)sx, (float)sy, (float)ex, (float)ey);
                    }
                }
                else if (list.Count == 1)
                {
                    double sx = ICON_LEFT_PX - 2;
                    double sy = (extent[3] - list[0].地面标高) * rate + ICON_TOP_PX;
                    double ex = (extent[2] - extent[0]) * rate + ICON_LEFT_PX + 2;
                    double ey = (extent[3] - list[0].地面标高) * rate + ICON_TOP_PX;
                    myGraphics.DrawLine(Pens.Black, (float)sx, (float)sy, (float)ex, (float)ey);
                }

                // Dashed verticals at both ends run from the ground down to the table top. They
                // read list[0] and list.Last(), so the list must not be empty.
                using (Pen grayPen = new Pen(Color.Black, 1.0f))
                {
                    grayPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                    grayPen.DashPattern = new float[] { 0.020f * PIC_HEIGHT * 2f / 3f, 0.010f * PIC_HEIGHT * 2f / 3f };
                    myGraphics.DrawLine(grayPen, ICON_LEFT_PX - 2, (float)((extent[3] - list[0].地面标高) * rate + ICON_TOP_PX), ICON_LEFT_PX - 2, PIC_HEIGHT - FRAME_BOTTOM - FRAME_HEIGHT);
                    myGraphics.DrawLine(grayPen, (float)((extent[2] - extent[0]) * rate + ICON_LEFT_PX + 2), (float)((extent[3] - list.Last().地面标高) * rate + ICON_TOP_PX), (float)((extent[2] - extent[0]) * rate + ICON_LEFT_PX + 2), PIC_HEIGHT - FRAME_BOTTOM - FRAME_HEIGHT);
                }
            }
        }
        /// <summary>
        /// 在横断面中绘制尺子，刻度
        /// </summary>
        private void DrawRuler(Bitmap pic, double[] extent, float FRAME_RULER_LEFT, float ICON_WIDTH_PX, float ICON_TOP_PX, float PIC_HEIGHT, float FRAME_BOTTOM, float FRAME_HEIGHT, float FRAME_RULER_TOP)
        {
            double rate = ICON_WIDTH_PX / (extent[2] - extent[0]);
            // length/height equals rate, so resize is the smaller of one metre in pixels and a
            // quarter of a table row. For example, rate 20 and FRAME_HEIGHT 360 give min(20, 10) =
            // 10.
            double height = (extent[3] - extent[1]);
            double length = height * rate;
            double resize = Math.Min(length / height, FRAME_HEIGHT / 9f / 4f);
            // Ticks fall on whole metres from the floor of the bottom elevation to the ceiling of
            // the top.
            int hmin = (int)Math.Floor(extent[1]);
            int hmax = (int)Math.Ceiling(extent[3]);
            float fonsizeByHeight = EstimateFontSizeByHeight(pic, "黑体", "10.00", resize);
            using (Graphics myGraphics = Graphics.FromImage((Image)pic))
            {
                using (Font font = new Font("黑体", fonsizeByHeight))
                {
                    myGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    // The label for the top tick is measured once, and its width sets the tick
                    // length for every tick.
                    SizeF fontSize = myGraphics.MeasureString(Math.Ceiling(extent[3]).ToString() + ".00", font, int.MaxValue, StringFormat.GenericTypographic);
                    fontSize.Height = fontSize.Height * 0.85f;
                    StringFormat fontFormat = new StringFormat();
                    fontFormat.Alignment = StringAlignment.Near;
                    // The ruler axis runs from the table top up to half a row above the hmax tick.
                    // Math.Max keeps it from rising above FRAME_RULER_TOP, since smaller y is
                    // higher.
                    myGraphics.DrawLine(Pens.Black, FRAME_RULER_LEFT, PIC_HEIGHT - FRAME_BOTTOM - FRAME_HEIGHT, FRAME_RULER_LEFT, Math.Max((float)((extent[3] - hmax) * rate) + ICON_TOP_PX - FRAME_HEIGHT / 9f / 2f, FRAME_RULER_TOP));
                    for (int h = hmin; h <= hmax; h++)
                    {
                        double hpx = (extent[3] - h) * rate + ICON_TOP_PX;
                        // Only ticks strictly between the ruler top and the table top are drawn,
                        // each with its label just above the tick line.
                        if (hpx < PIC_HEIGHT - FRAME_BOTTOM - FRAME_HEIGHT && hpx > FRAME_RULER_TOP)
                        {
                            myGraphics.DrawLine(Pens.Black, FRAME_RULER_LEFT, (float)hpx, FRAME_RULER_LEFT + fontSize.Width, (float)hpx);
                            myGraphics.DrawString(h.ToString() + ".00", font, Brushes.Black, FRAME_RULER_LEFT, (float)hpx - fontSize.Height - 1f, fontFormat);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 绘制比例尺信息(水平:1:n,垂直1:n)
        /// </summary>
        private void DrawScale(Bitmap pic, double[] extent, float ICON_WIDTH_PX, float PIC_WIDTH, float FRAME_RULER_TOP, float SCALE_WIDTH)
        {
            int DPI = 96;//每英寸长度
            double ICH = 0.0254;//单位米
            // One pixel at 96 DPI is 0.0254/96 m, so the ratio is map width over printed width.
            // For example, 50 m over 960 px is 50 / 0.254 = 196.85, which rounds up to 1:197. The
            // vertical scale shows the same value because y is mapped with the same rate.
            int realscale = (int)Math.Ceiling((extent[2] - extent[0]) / (ICH / DPI * ICON_WIDTH_PX));
            float fontsize = EstimateFontSizeByWidth(pic, "黑体", "比例尺", SCALE_WIDTH);
            StringFormat fontFormat1 = new StringFormat();
            fontFormat1.Alignment = StringAlignment.Near;
            StringFormat fontFormat2 = new StringFormat();
            fontFormat2.Alignment = StringAlignment.Far;
            using (Graphics myGraphics = Graphics.FromImage((Image)pic))
            {
                using (Font font = new Font("黑体", fontsize))
                {
                    myGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    SizeF fontSize = myGraphics.MeasureString("水平", font, int.MaxValue, StringFormat.GenericTypographic);
                    fontSize.Height = fontSize.Height * 0.85f;
                    // The title is right-aligned a little left of centre. The two scale lines are
                    // left-aligned from the centre, one above and one below FRAME_RULER_TOP/2.
                    myGraphics.DrawString("比例尺", font, Brushes.Black, PIC_WIDTH / 2f - 5 / 600f * PIC_WIDTH, FRAME_RULER_TOP / 2, fontFormat2);
                    myGraphics.DrawString(string.Format("水平：1:{0}", realscale), font, Brushes.Black, PIC_WIDTH / 2f, FRAME_RULER_TOP / 2 - fontSize.Height /2 - 2 , fontFormat1);
                    myGraphics.DrawString(string.Format("垂直：1:{0}", realscale), font, Brushes.Black, PIC_WIDTH / 2f , FRAME_RULER_TOP / 2 + fontSize.Height / 2 + 2, fontFormat1);
                }
            }
        }

        
        #endregion

        #region 现状调查表_属性提取
        public List<double> PipeBlockInfoL1(string str)
        {
            //特殊情况处理：格式不统一
            str = str.Replace("X", "x");
            // Each separator form is folded to lowercase x so the single Split below works.
            str = str.Replace("*", "x");
            str = str.Replace("×", "x");

            string[] datas = str.Split('x');
            // Only the first two parts are used: the count, and the size after skipping its first
            // two characters, converted from millimetres to metres. For example, "3xDN100" gives
            // [0.1, 0.1, 0.1]. Non-numeric parts make Convert throw.
            int number = Convert.ToInt32(datas[0]);//模块个数
            double single = Convert.ToDouble(datas[1].Substring(2)) / 1000;//直径，转米
            List<double> list = new List<double>();
            for (int d = 0; d < number; d++)
            {
                list.Add(single);
            }
            return list;
        }
        public List<double> PipeBlockInfoL2(string str)
        {
            if (str.Contains("+"))//2X:DN1000+DN800;2X:DN1200+DN800
            {
                // The diameters of every non-empty '+' part are joined in order. For example,
                // "2xDN100+1xDN80" gives [0.1, 0.1, 0.08].
                string[] tmp = str.Split('+');
                List<double> res = new List<double>();
                for (int j = 0; j < tmp.Length; j++)
                {
                    if (tmp[j].Length > 0)
                    {
                        res.AddRange(PipeBlockInfoL1(tmp[j]));
                    }
                }
                return res;
            }
            else
            {
                return PipeBlockInfoL1(str);
            }
        }
        public List<List<double>> PipeBlockInfoL3(string str)
        {
            List<List<double>> list = new List<List<double>>();
            if (str.Contains(";"))//一孔一模组，但是可组合为：矩形组合；圆形组合；圆形方形组合,例如：2 X:DN1000+DN800;2X:DN1200+DN800
            {
                // Each non-empty ';' part becomes its own inner list, so a trailing ';' adds no
                // empty group.
                string[] tmp = str.Split(';');//去除末尾的;
                for (int i = 0; i < tmp.Length; i++)
                {
                    if (tmp[i].Length > 0)
                    {
                        list.Add(PipeBlockInfoL2(tmp[i]));
                    }
                }
                return list;
            }
            else
            {
                list.Add(PipeBlockInfoL2(str));
                return list;
            }
        }
        public List<List<double>> PipeBlockInfoL4(string str)
        {
            List<List<double>> list = new List<List<double>>();
            // The string must contain a space. The token before it, minus its last character, is
            // the count.
            string[] tmp = str.Split(' ');//一孔或者多孔
            int number = Convert.ToInt32(tmp[0].Substring(0, tmp[0].Length - 1));
            string info = tmp[1];
            // When the count is above 1 and there is no ';', the same group is repeated count
            // times. For example, a count of 3 with "2xDN100" gives three lists of [0.1, 0.1].
            // Otherwise the count is ignored and L3 parses the groups.
            if (number > 1 && !info.Contains(";"))
            {
                for (int i = 0; i < number; i++)
                {
                    list.Add(PipeBlockInfoL2(info));
                }
            }
            else
            {
                list = PipeBlockInfoL3(info);
            }
            return list;
        }
        #endregion

        #region AddRange

        /// <summary>
        /// Copies every column of b into a starting at column n. a must have at least b's row count
        /// and n plus b's column count of columns. A null b changes nothing.
        /// </summary>
        public static void AddRange(double[,] a, double[,] b, int n)
        {
            if (b != null)
            {
                int rowNumber = b.GetLength(0);
                int colNumber = b.GetLength(1);

                for (int i = 0; i < colNumber; i++)
                {
                    for (int j = 0; j < rowNumber; j++)
                    {
                        a[j, n + i] = b[j, i];
                    }
                }
            }
        }


        /// <summary>
        /// Sums the column counts of the non-null arguments, which gives the width to allocate
        /// before filling it with AddRange at running offsets. A non-null argument that is not
        /// double[,] makes the cast throw.
        /// </summary>
        public static int Number(params object[] values)
        {
            int r = 0;
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] != null)
                    r += ((double[,])values[i]).GetLength(1);
            }
            return r;
        }

        #endregion

        #region 2D向量运算

        public static double[] Add(double[] a, double[] b)
        {
            // Only the first three components are used, so both arrays need at least three.
            double[] r = { a[0] + b[0], a[1] + b[1], a[2] + b[2] };
            return r;
        }
        /// <summary>
        /// 求a-b的值
        /// </summary>
        public static double[] Subtract(double[] a, double[] b)
        {
            double[] r = { a[0] - b[0], a[1] - b[1], a[2] - b[2] };
            return r;
        }

        #endregion

        #region 3D矩阵运算


        public static double[,] MM(double[,] a, double[,] b)
        {
            int ra = a.GetLength(0);
            int ca = a.GetLength(1);
            int rb = b.GetLength(0);
            int cb = b.GetLength(1);
            // The new array starts at zero, so += accumulates the products. The inner dimensions
            // are not checked: a shorter b throws, and a longer b has its extra rows ignored.
            double[,] r = new double[ra, cb];

            for (int i = 0; i < ra; i++)
            {
                for (int j = 0; j < cb; j++)
                {
                    for (int k = 0; k < ca; k++)
                    {
                        r[i, j] += a[i, k] * b[k, j];
                    }
                }
            }
            return r;
        }
        /// <summary>
        /// 矩阵连乘，有序
        /// </summary>      
        public static double[,] MM(params object[] values)
        {
            // Multiplies strictly left to right, so argument order matters. A single argument is
            // returned as is.
            double[,] a = (double[,])values[0];
            for (int i = 1; i < values.Length; i++)
            {
                a = MM((double[,])a, (double[,])values[i]);
            }
            return a;
        }

        public static double[] MV(double[,] a, double[] b)
        {
            int ra = a.GetLength(0);
            int ca = a.GetLength(1);

            // Produces one value per row of a, so b needs at least as many entries as a has
            // columns.
            double[] r = new double[ra];

            for (int i = 0; i < ra; i++)
            {
                for (int k = 0; k < ca; k++)
                {
                    r[i] += a[i, k] * b[k];
                }
            }
            return r;
        }

        #endregion

        #region 4D矩阵运算

        /// <summary>
        /// Builds a new array element by element, so later in-place row operations leave the source
        /// untouched.
        /// </summary>
        public static double[,] DeepCopy(double[,] a)
        {
            int ra = a.GetLength(0);
            int ca = a.GetLength(1);
            double[,] r = new double[ra, ca];
            for (int i = 0; i < ra; i++)
            {
                for (int j = 0; j < ca; j++)
                {
                    r[i, j] = a[i, j];
                }
            }
            return r;
        }


        /// <summary>
        /// 矩阵第r1行和r2行互换位置，r2从0开始算
        /// </summary>
        public static double[,] Exchange(double[,] a, int r1, int r2)
        {
            int ra = a.GetLength(0);
            int ca = a.GetLength(1);
            // Swaps the rows in place and returns the same array. An index outside 0..rows-1
            // raises a plain Exception.
            if ((Math.Min(r2, r1) >= 0) && (Math.Max(r1, r2) < ra))
            {

                for (int j = 0; j < ca; j++)
                {
                    double t = a[r1, j];
                    a[r1, j] = a[r2, j];
                    a[r2, j] = t;
                }
                return a;
            }
            else
                throw new Exception("超出索引");
        }
        /// <summary>
        /// 矩阵第r1行乘一个数后加上第r2行，结果赋值第r2行，如果r2=-1,则操作都是矩阵第r1行
        /// </summary>
        public static double[,] Exchange(double[,] a, int r1, int r2, double num)
        {
            int ra = a.GetLength(0);
            int ca = a.GetLength(1);
            // When both indexes are valid, row r2 gains num times row r1.
            if ((Math.Min(r2, r1) >= 0) && (Math.Max(r1, r2) < ra))
            {

                for (int j = 0; j < ca; j++)
                {
                    a[r2, j] += a[r1, j] * num;
                }
                return a;
            }
            else if (r2 < 0)
            {
                for (int j = 0; j < ca; j++)
                {
                    a[r1, j] *=  num;
                }
                return a;
            }
            else
                throw new Exception("超出索引");
        }
        /// <summary>
        /// Returns an identity matrix the size of a square input and throws for a non-square one.
        /// Only the shape of a is used.
        /// </summary>
        private static double[,] EMatrix(double[,] a)
        {
            int m = a.GetLength(0);
            int n = a.GetLength(1);
            if (m == n)
            {
                double[,] e = new double[m, n];
                for (int i = 0; i < m; i++)
                {
                    for (int j = 0; j < n; j++)
                    {
                        if (i == j)
                            e[i, j] = 1;
                        else
                            e[i, j] = 0;
                    }
                }
                return e;
            }
            else
                throw new Exception("不是方阵，无法得到单位矩阵");
        }
        /// <summary>
        /// Builds an e-by-e identity matrix.
        /// </summary>
        public static double[,] EMatrix(int e)
        {
            double[,] r = new double[e, e];
            for (int i = 0; i < e; i++)
            {
                for (int j = 0; j < e; j++)
                {
                    if (i == j)
                        r[i, j] = 1;
                    else
                        r[i, j] = 0;
                }
            }
            return r;
        }

        public static double[,] Transpose(double[,] a)
        {
            int ra = a.GetLength(0);
            int ca = a.GetLength(1);
            // The result has a's dimensions swapped, so non-square inputs work.
            double[,] at = new double[ca, ra];

            //转置矩阵行列式颠倒
            for (int j = 0; j < ca; j++)
            {
                for (int i = 0; i < ra; i++)
                {
                    at[j, i] = a[i, j];
                }
            }
            return at;
        }
        #endregion

    }
}
