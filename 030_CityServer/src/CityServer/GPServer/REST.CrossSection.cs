/*
 * Builds a cross-section picture of pipes cut by one section plane. Pipe end points are moved into
 * a frame where the section is the z = 0 plane and y carries elevation. Each pipe's crossing
 * point, ground level, burial depth and 2D box on that plane are then derived. The boxes and
 * ground levels give a total extent, which, with a pixels-per-unit rate, maps section coordinates
 * to bitmap pixels; the icon width shrinks until the notes along the section fit. Drawing lays out
 * a white page with a label table, a north arrow turned to the section direction, and the pipes
 * themselves, and because every step mutates or reads the shared pipe objects, the steps depend on
 * running in that order.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using CityServer.GPServer;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;

using NetServ.Net.Json;
using System.ServiceModel;
using CityServer.DataTypes;

using Newtonsoft.Json.Linq;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;


namespace CityServer.GPServer
{
    public partial class REST : IREST
    {
        /// <summary>
        /// Rewrites each pipe's startPoint and endPoint in place. Each point is widened with Vec4,
        /// passed with M to MV, and narrowed back with Vec3. Every later step reads these fields,
        /// so this has to run first; an empty list changes nothing.
        /// </summary>
        private void TransformPipePoint(List<BasePipeAttribute> list, double[,] M)
        {
            for (int index = 0; index < list.Count; index++)
            {
                list[index].startPoint = Vec3(MV(M, Vec4(list[index].startPoint)));
                list[index].endPoint = Vec3(MV(M, Vec4(list[index].endPoint)));
            }
        }

        /// <summary>
        /// For each pipe, finds where its centre line meets the plane through the origin with
        /// normal (0,0,1), and from that crossing derives three values rounded to two decimals. A
        /// pipe whose runtime type name matches none of the four branches keeps its previous 埋深.
        /// </summary>
        private void CalculateCrossPoint(List<BasePipeAttribute> list)
        {
            for (int index = 0; index < list.Count; index++)
            {
                // The line is given by its direction (end minus start) and one point on it
                // (start).
                list[index].crossPoint = PlaneLineIntersectPoint(Vec3(0, 0, 1), Vec3(0, 0, 0), Subtract(list[index].endPoint, list[index].startPoint), list[index].startPoint);
                // Index 1 of the crossing is stored as 管中心高程, so in the transformed frame y is
                // elevation.
                list[index].管中心高程 = Math.Round(list[index].crossPoint[1], 2);
                // Ground level is interpolated linearly between the two end ground levels by the
                // share of the pipe's length lying before the crossing. Example: 起点地面高程 10, 终点地面高程
                // 12, crossing a quarter of the way along gives 10 + 2 × 0.25 = 10.5.
                list[index].地面标高 = Math.Round(list[index].起点地面高程 + (list[index].终点地面高程 - list[index].起点地面高程) * Length(list[index].startPoint, list[index].crossPoint) / Length(list[index].startPoint, list[index].endPoint), 2);
                // Dispatch is by exact type name string, so a subclass of one of these types falls
                // through every branch.
                string name = list[index].GetType().Name;
                if (name == "CirclePipeAttribute")
                {
                    CirclePipeAttribute circlePipeAttribute = (CirclePipeAttribute)list[index];
                    // Depth is ground level minus centre elevation minus half the vertical size,
                    // here the radius. Example: 10.50 − 8.20 − 0.30 = 2.00.
                    list[index].埋深 = Math.Round(list[index].地面标高 - list[index].管中心高程 - circlePipeAttribute.radius, 2);
                }
                else if (name == "SquarePipeAttribute")
                {
                    SquarePipeAttribute squarePipeAttribute = (SquarePipeAttribute)list[index];
                    // Only startHeight is used, so a pipe whose end height differs is measured by
                    // its start size.
                    list[index].埋深 = Math.Round(list[index].地面标高 - list[index].管中心高程 - squarePipeAttribute.startHeight / 2.0, 2);
                }
                else if (name == "OpenDrainAttribute")
                {
                    OpenDrainAttribute openDrainAttribute = (OpenDrainAttribute)list[index];
                    list[index].埋深 = Math.Round(list[index].地面标高 - list[index].管中心高程 - openDrainAttribute.startHeight / 2.0, 2);
                }
                else if (name == "BlockPipeAttribute")
                {
                    BlockPipeAttribute blockPipeAttribute = (BlockPipeAttribute)list[index];
                    // Block sections use their single height.
                    list[index].埋深 = Math.Round(list[index].地面标高 - list[index].管中心高程 - blockPipeAttribute.height / 2.0, 2);
                }
            }
        }

        /// <summary>
        /// Computes each pipe's box on the section plane into its xmin, ymin, xmax, ymax fields,
        /// using the same outer sizes the drawing methods fill: radius × 1.2 for circles, and inner
        /// sizes plus twice the wall thickness for square pipes and open drains.
        /// CalculateCrossPoint must run first because the circle branch is placed at crossPoint.
        /// </summary>
        private void CrossSectionExtent(List<BasePipeAttribute> list)
        {
            for (int index = 0; index < list.Count; index++)
            {
                string name = list[index].GetType().Name;
                double[] smallerPoint = list[index].startPoint;
                double[] biggerPoint = list[index].endPoint;
                if (name == "CirclePipeAttribute")
                {
                    CirclePipeAttribute cpa = (CirclePipeAttribute)list[index];
                    double[] direction = Normalize(Subtract(biggerPoint, smallerPoint));
                    double[] zAxis = Vec3(0, 0, 1);
                    double[] side = Normalize(Cross(zAxis, direction));
                    double[] normal = Normalize(Cross(direction, side));
                    // The more the pipe tilts away from the z axis, the longer its cut grows along
                    // x. Example: if AngleR returns π/3, cos is 0.5, and a radius of 0.5 gives
                    // radiusX 1.2 while radiusY stays 0.6.
                    double angle = AngleR(direction, zAxis);
                    double radiusX = (double)cpa.radius * 1.2 / Math.Abs(Math.Cos(angle));
                    double radiusY = (double)cpa.radius * 1.2;
                    List<double[]> outline = new List<double[]>();
                    // The ring is sampled at 28 points in homogeneous form (w = 1) so it can go
                    // through the 4×4 transforms below. The box is taken from these samples, not
                    // from an exact ellipse.
                    int segments = 28;
                    for (int i = 0; i < segments; i++)
                    {
                        outline.Add(new double[4]
                        {
                            radiusX * Math.Cos(Math.PI * 2.0 / (double)segments * (double)i),
                            radiusY * Math.Sin(Math.PI * 2.0 / (double)segments * (double)i),
                            0.0,
                            1.0
                        });
                    }
                    double[] start2D = Vec3(smallerPoint[0], smallerPoint[1], 0.0);
                    double[] end2D = Vec3(biggerPoint[0], biggerPoint[1], 0.0);
                    // The horizontal direction, projected to z = 0, is measured against the x
                    // axis. The ring is rotated about their cross product by that angle. When the
                    // angle lies outside the open band ep0D..ep180D, the identity from EMatrix(4)
                    // is used instead.
                    double[] horizontal = Subtract(start2D, end2D);
                    double[] xAxis = Vec3(1, 0, 0);
                    double rotateAngle = AngleD(horizontal, xAxis);
                    double[,] rotate = (rotateAngle > ep0D && rotateAngle < ep180D) ? SetRotateD(rotateAngle, Cross(horizontal, xAxis)) : EMatrix(4);
                    // SetTranslate is built from cpa.crossPoint, and each sample goes through MV
                    // with the combined transform.
                    double[,] translate = SetTranslate(cpa.crossPoint);
                    double[,] transform = MM(translate, rotate);
                    for (int j = 0; j < segments; j++)
                    {
                        outline[j] = MV(transform, outline[j]);
                    }
                    // Bounds are folded into the pipe's existing xmin..ymax values rather than
                    // reset. Those fields must therefore start at values that don't clamp the
                    // result.
                    for (int k = 0; k < segments; k++)
                    {
                        cpa.xmin = Math.Min(outline[k][0], cpa.xmin);
                        cpa.ymin = Math.Min(outline[k][1], cpa.ymin);
                        cpa.xmax = Math.Max(outline[k][0], cpa.xmax);
                        cpa.ymax = Math.Max(outline[k][1], cpa.ymax);
                    }
                }
                else if (name == "SquarePipeAttribute")
                {
                    // The eight outer corners are offset from each end by half the outer width
                    // along side and half the outer height along normal. The four long edges
                    // joining matching corners are each cut by the z = 0 plane. The box of the
                    // four crossings is assigned outright, replacing earlier values.
                    SquarePipeAttribute cpa2 = (SquarePipeAttribute)list[index];
                    double[] direction = Normalize(Subtract(biggerPoint, smallerPoint));
                    // Here the side axis comes from the y axis crossed with the direction, not
                    // from the z axis used for circles.
                    double[] up = Vec3(0, 1, 0);
                    double[] side = Normalize(Cross(up, direction));
                    double[] normal = Normalize(Cross(direction, side));
                    // Example: startWidth 1.0 with thick 0.1 gives an outer width of 1.2, so
                    // corners sit 0.6 either side of the centre line.
                    double startWidth = cpa2.startWidth + 2.0 * (double)cpa2.thick;
                    double startHeight = cpa2.startHeight + 2.0 * (double)cpa2.thick;
                    double endWidth = cpa2.endWidth + 2.0 * (double)cpa2.thick;
                    double endHeight = cpa2.endHeight + 2.0 * (double)cpa2.thick;
                    double[] point = PVL(PVL(smallerPoint, side, startWidth / 2.0), normal, startHeight / 2.0);
                    double[] point2 = PVL(PVL(smallerPoint, side, startWidth / 2.0), normal, (0.0 - startHeight) / 2.0);
                    double[] point3 = PVL(PVL(smallerPoint, side, (0.0 - startWidth) / 2.0), normal, startHeight / 2.0);
                    double[] point4 = PVL(PVL(smallerPoint, side, (0.0 - startWidth) / 2.0), normal, (0.0 - startHeight) / 2.0);
                    double[] point5 = PVL(PVL(biggerPoint, side, endWidth / 2.0), normal, endHeight / 2.0);
                    double[] point6 = PVL(PVL(biggerPoint, side, endWidth / 2.0), normal, (0.0 - endHeight) / 2.0);
                    double[] point7 = PVL(PVL(biggerPoint, side, (0.0 - endWidth) / 2.0), normal, endHeight / 2.0);
                    double[] point8 = PVL(PVL(biggerPoint, side, (0.0 - endWidth) / 2.0), normal, (0.0 - endHeight) / 2.0);
                    double[] cross1 = PlaneLineIntersectPoint(Vec3(0, 0, 1), Vec3(0, 0, 0), Subtract(point, point5), point);
                    double[] cross2 = PlaneLineIntersectPoint(Vec3(0, 0, 1), Vec3(0, 0, 0), Subtract(point2, point6), point2);
                    double[] cross3 = PlaneLineIntersectPoint(Vec3(0, 0, 1), Vec3(0, 0, 0), Subtract(point3, point7), point3);
                    double[] cross4 = PlaneLineIntersectPoint(Vec3(0, 0, 1), Vec3(0, 0, 0), Subtract(point4, point8), point4);
                    cpa2.xmin = Math.Min(Math.Min(Math.Min(cross1[0], cross2[0]), cross3[0]), cross4[0]);
                    cpa2.ymin = Math.Min(Math.Min(Math.Min(cross1[1], cross2[1]), cross3[1]), cross4[1]);
                    cpa2.xmax = Math.Max(Math.Max(Math.Max(cross1[0], cross2[0]), cross3[0]), cross4[0]);
                    cpa2.ymax = Math.Max(Math.Max(Math.Max(cross1[1], cross2[1]), cross3[1]), cross4[1]);
                }
                else if (name == "OpenDrainAttribute")
                {
                    // Open drains get the same box as square pipes, taken from the full outer
                    // rectangle including its top edge, while DrawOpenDrain paints only a floor
                    // and two walls.
                    OpenDrainAttribute cpa3 = (OpenDrainAttribute)list[index];
                    double[] direction = Normalize(Subtract(biggerPoint, smallerPoint));
                    double[] up = Vec3(0, 1, 0);
                    double[] side = Normalize(Cross(up, direction));
                    double[] normal = Normalize(Cross(direction, side));
                    double startWidth = cpa3.startWidth + 2.0 * (double)cpa3.thick;
                    double startHeight = cpa3.startHeight + 2.0 * (double)cpa3.thick;
                    double endWidth = cpa3.endWidth + 2.0 * (double)cpa3.thick;
                    double endHeight = cpa3.endHeight + 2.0 * (double)cpa3.thick;
                    double[] point9 = PVL(PVL(smallerPoint, side, startWidth / 2.0), normal, startHeight / 2.0);
                    double[] point10 = PVL(PVL(smallerPoint, side, startWidth / 2.0), normal, (0.0 - startHeight) / 2.0);
                    double[] point11 = PVL(PVL(smallerPoint, side, (0.0 - startWidth) / 2.0), normal, startHeight / 2.0);
                    double[] point12 = PVL(PVL(smallerPoint, side, (0.0 - startWidth) / 2.0), normal, (0.0 - startHeight) / 2.0);
                    double[] point13 = PVL(PVL(biggerPoint, side, endWidth / 2.0), normal, endHeight / 2.0);
                    double[] point14 = PVL(PVL(biggerPoint, side, endWidth / 2.0), normal, (0.0 - endHeight) / 2.0);
                    double[] point15 = PVL(PVL(biggerPoint, side, (0.0 - endWidth) / 2.0), normal, endHeight / 2.0);
                    double[] point16 = PVL(PVL(biggerPoint, side, (0.0 - endWidth) / 2.0), normal, (0.0 - endHeight) / 2.0);
                    double[] cross1 = PlaneLineIntersectPoint(Vec3(0, 0, 1), Vec3(0, 0, 0), Subtract(point9, point13), point9);
                    double[] cross2 = PlaneLineIntersectPoint(Vec3(0, 0, 1), Vec3(0, 0, 0), Subtract(point10, point14), point10);
                    double[] cross3 = PlaneLineIntersectPoint(Vec3(0, 0, 1), Vec3(0, 0, 0), Subtract(point11, point15), point11);
                    double[] cross4 = PlaneLineIntersectPoint(Vec3(0, 0, 1), Vec3(0, 0, 0), Subtract(point12, point16), point12);
                    cpa3.xmin = Math.Min(Math.Min(Math.Min(cross1[0], cross2[0]), cross3[0]), cross4[0]);
                    cpa3.ymin = Math.Min(Math.Min(Math.Min(cross1[1], cross2[1]), cross3[1]), cross4[1]);
                    cpa3.xmax = Math.Max(Math.Max(Math.Max(cross1[0], cross2[0]), cross3[0]), cross4[0]);
                    cpa3.ymax = Math.Max(Math.Max(Math.Max(cross1[1], cross2[1]), cross3[1]), cross4[1]);
                }
                else if (name == "BlockPipeAttribute")
                {
                    // Blocks use width and height as given, with no wall thickness added and the
                    // same size at both ends.
                    BlockPipeAttribute cpa4 = (BlockPipeAttribute)list[index];
                    double[] direction = Normalize(Subtract(biggerPoint, smallerPoint));
                    double[] up = Vec3(0, 1, 0);
                    double[] side = Normalize(Cross(up, direction));
                    double[] normal = Normalize(Cross(direction, side));
                    double width = cpa4.width;
                    double height = cpa4.height;
                    double[] point17 = PVL(PVL(smallerPoint, side, width / 2.0), normal, height / 2.0);
                    double[] point18 = PVL(PVL(smallerPoint, side, width / 2.0), normal, (0.0 - height) / 2.0);
                    double[] point19 = PVL(PVL(smallerPoint, side, (0.0 - width) / 2.0), normal, height / 2.0);
                    double[] point20 = PVL(PVL(smallerPoint, side, (0.0 - width) / 2.0), normal, (0.0 - height) / 2.0);
                    double[] point21 = PVL(PVL(biggerPoint, side, width / 2.0), normal, height / 2.0);
                    double[] point22 = PVL(PVL(biggerPoint, side, width / 2.0), normal, (0.0 - height) / 2.0);
                    double[] point23 = PVL(PVL(biggerPoint, side, (0.0 - width) / 2.0), normal, height / 2.0);
                    double[] point24 = PVL(PVL(biggerPoint, side, (0.0 - width) / 2.0), normal, (0.0 - height) / 2.0);
                    double[] cross1 = PlaneLineIntersectPoint(Vec3(0, 0, 1), Vec3(0, 0, 0), Subtract(point17, point21), point17);
                    double[] cross2 = PlaneLineIntersectPoint(Vec3(0, 0, 1), Vec3(0, 0, 0), Subtract(point18, point22), point18);
                    double[] cross3 = PlaneLineIntersectPoint(Vec3(0, 0, 1), Vec3(0, 0, 0), Subtract(point19, point23), point19);
                    double[] cross4 = PlaneLineIntersectPoint(Vec3(0, 0, 1), Vec3(0, 0, 0), Subtract(point20, point24), point20);
                    cpa4.xmin = Math.Min(Math.Min(Math.Min(cross1[0], cross2[0]), cross3[0]), cross4[0]);
                    cpa4.ymin = Math.Min(Math.Min(Math.Min(cross1[1], cross2[1]), cross3[1]), cross4[1]);
                    cpa4.xmax = Math.Max(Math.Max(Math.Max(cross1[0], cross2[0]), cross3[0]), cross4[0]);
                    cpa4.ymax = Math.Max(Math.Max(Math.Max(cross1[1], cross2[1]), cross3[1]), cross4[1]);
                }
            }
        }

        /// <summary>
        /// Combines the per-pipe boxes into one [xmin, ymin, xmax, ymax] array. The vertical range
        /// is also stretched to each pipe's 地面标高, so the ground levels stay inside the picture.
        /// With an empty list the starting extremes are returned unchanged.
        /// </summary>
        private double[] TotalExtent(List<BasePipeAttribute> list)
        {
            double xmin = double.MaxValue;
            double ymin = double.MaxValue;
            double xmax = double.MinValue;
            double ymax = double.MinValue;
            for (int i = 0; i < list.Count; i++)
            {
                xmin = Math.Min(xmin, list[i].xmin);
                ymin = Math.Min(ymin, list[i].ymin);
                ymin = Math.Min(ymin, list[i].地面标高);
                xmax = Math.Max(xmax, list[i].xmax);
                ymax = Math.Max(ymax, list[i].ymax);
                ymax = Math.Max(ymax, list[i].地面标高);
            }
            return new double[4] { xmin, ymin, xmax, ymax };
        }

        /// <summary>
        /// Returns the pixel width the notes need along the section. Crossings are mapped to pixels
        /// by rate = ICON_WIDTH_PX / extent width, then walked in list order. A note closer than
        /// NOTE_DX to the previous placed note is pushed to exactly NOTE_DX past it, and the push
        /// carries on down the list. Example: positions 0, 10, 50 with NOTE_DX 30 become 0, 30, 60.
        /// </summary>
        private float CalculateTotalNoteWidth(List<BasePipeAttribute> list, double[] extent, float NOTE_DX, float ICON_WIDTH_PX)
        {
            double rate = (double)ICON_WIDTH_PX / (extent[2] - extent[0]);
            List<double> positions = new List<double>();
            for (int i = 0; i < list.Count; i++)
            {
                positions.Add((list[i].crossPoint[0] - extent[0]) * rate);
            }
            List<double> notePositions = new List<double>();
            double last = 0.0;
            for (int j = 0; j < list.Count; j++)
            {
                if (j == 0)
                {
                    notePositions.Add(positions[0]);
                    last = positions[0];
                    continue;
                }
                double position = positions[j];
                if (position - last < (double)NOTE_DX)
                {
                    position = last + (double)NOTE_DX;
                    last = position;
                }
                else
                {
                    last = position;
                }
                notePositions.Add(position);
            }
            // The result is the larger of the last note position and the last pipe's right edge in
            // pixels. Both take the last element in list order, not the one with the largest x. An
            // empty list makes Last() throw InvalidOperationException.
            double result = Math.Max((list.Last().xmax - extent[0]) * rate, notePositions.Last());
            return (float)result;
        }

        /// <summary>
        /// Lowers ICON_WIDTH_PX one pixel at a time, remeasuring each time, until the notes fit in
        /// NOTE_WIDTH_PX or the width drops below 1. Example: starting at 3.5 with notes that never
        /// fit returns 0.5, since 3.5, 2.5 and 1.5 each pass the ≥ 1 test and are reduced. NOTE_DX
        /// spacing does not shrink with the width.
        /// </summary>
        private float AdjustICON_WIDTH_PX(List<BasePipeAttribute> list, double[] extent, float NOTE_DX, float ICON_WIDTH_PX, float NOTE_WIDTH_PX)
        {
            for (float totalWidth = CalculateTotalNoteWidth(list, extent, NOTE_DX, ICON_WIDTH_PX); totalWidth > NOTE_WIDTH_PX && ICON_WIDTH_PX >= 1f; totalWidth = CalculateTotalNoteWidth(list, extent, NOTE_DX, ICON_WIDTH_PX))
            {
                ICON_WIDTH_PX -= 1f;
            }
            return ICON_WIDTH_PX;
        }

        /// <summary>
        /// Clears the page to white and draws a border inset by MARGIN. It then draws a FRAME_WIDTH
        /// by FRAME_HEIGHT label table, centred horizontally, with its bottom FRAME_BOTTOM above
        /// the page bottom, split into nine equal rows.
        /// </summary>
        private void DrawFrame(Bitmap pic, int PIC_WIDTH, int PIC_HEIGHT, float MARGIN, float FRAME_WIDTH, float FRAME_HEIGHT, float FRAME_BOTTOM, float FRAME_COLUMN_HEAD_WIDTH, float FRAME_RULE_LEFT, float FRAME_NOTE_XOFFSET)
        {
            using (Graphics graphics = Graphics.FromImage(pic))
            {
                graphics.Clear(Color.White);
                graphics.DrawRectangle(Pens.Black, MARGIN, MARGIN, (float)PIC_WIDTH - MARGIN * 2f, (float)PIC_HEIGHT - MARGIN * 2f);
                graphics.DrawRectangle(Pens.Black, ((float)PIC_WIDTH - FRAME_WIDTH) / 2f, (float)PIC_HEIGHT - FRAME_BOTTOM - FRAME_HEIGHT, FRAME_WIDTH, FRAME_HEIGHT);
                // i runs from 1 to 8, giving the eight inner lines between nine rows.
                for (int i = 1; i < 9; i++)
                {
                    float lineY = (float)PIC_HEIGHT - FRAME_BOTTOM - FRAME_HEIGHT + FRAME_HEIGHT / 9f * (float)i;
                    graphics.DrawLine(Pens.Black, ((float)PIC_WIDTH - FRAME_WIDTH) / 2f, lineY, ((float)PIC_WIDTH - FRAME_WIDTH) / 2f + FRAME_WIDTH, lineY);
                }
                // The header column divider stops at the top of the ninth row, so that last row
                // runs the full width undivided.
                graphics.DrawLine(Pens.Black, ((float)PIC_WIDTH - FRAME_WIDTH) / 2f + FRAME_COLUMN_HEAD_WIDTH, (float)PIC_HEIGHT - FRAME_BOTTOM - FRAME_HEIGHT, ((float)PIC_WIDTH - FRAME_WIDTH) / 2f + FRAME_COLUMN_HEAD_WIDTH, (float)PIC_HEIGHT - FRAME_BOTTOM - FRAME_HEIGHT / 9f);
            }
            // Labels start one pixel plus FRAME_NOTE_XOFFSET inside the table's left edge. y is
            // the middle of the first row, and each next label moves down one row height, so the
            // eight labels fill rows one to eight.
            float x = ((float)PIC_WIDTH - FRAME_WIDTH) / 2f + 1f + FRAME_NOTE_XOFFSET;
            float y = (float)PIC_HEIGHT - FRAME_BOTTOM - FRAME_HEIGHT + FRAME_HEIGHT / 9f / 2f;
            // One font size serves all labels. It is chosen from the first label so its trimmed
            // height is about half a row.
            float fontSize = EstimateFontSizeByHeight(pic, "黑体", "埋设方式", FRAME_HEIGHT / 9f / 2f);
            DrawFrameWord(pic, "埋设方式", fontSize, x, y);
            DrawFrameWord(pic, "管线类型", fontSize, x, y + FRAME_HEIGHT / 9f);
            DrawFrameWord(pic, "材  质", fontSize, x, y + FRAME_HEIGHT / 9f * 2f);
            DrawFrameWord(pic, "地面标高(m)", fontSize, x, y + FRAME_HEIGHT / 9f * 3f);
            DrawFrameWord(pic, "管线高程(m)", fontSize, x, y + FRAME_HEIGHT / 9f * 4f);
            DrawFrameWord(pic, "埋  深(m)", fontSize, x, y + FRAME_HEIGHT / 9f * 5f);
            DrawFrameWord(pic, "规  格(m)", fontSize, x, y + FRAME_HEIGHT / 9f * 6f);
            DrawFrameWord(pic, "间  距(m)", fontSize, x, y + FRAME_HEIGHT / 9f * 7f);
        }

        /// <summary>
        /// Draws word with its left edge at x and its vertical middle at y. It is centre-aligned at
        /// x plus half its measured width, and its height is trimmed to 85 % as in
        /// EstimateFontSizeByHeight, so sizes found there line up here. A new Graphics and Font are
        /// created and disposed on each call.
        /// </summary>
        private void DrawFrameWord(Bitmap pic, string word, float fontSize, float x, float y)
        {
            StringFormat stringFormat = new StringFormat
            {
                Alignment = StringAlignment.Center
            };
            using (Graphics graphics = Graphics.FromImage(pic))
            {
                using (Font font = new Font("黑体", fontSize))
                {
                    graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    SizeF sizeF = graphics.MeasureString(word, font, int.MaxValue, StringFormat.GenericTypographic);
                    sizeF.Height *= 0.85f;
                    graphics.DrawString(word, font, Brushes.Black, x + sizeF.Width / 2f, y - sizeF.Height / 2f, stringFormat);
                }
            }
        }

        /// <summary>
        /// Grows the size from 1 in steps of 0.5 until the measured width reaches width, then steps
        /// back 0.5, so the result is the first measured size that reached the target and the text
        /// can slightly exceed width. Example: if sizes 1 and 1.5 fall short and 2 reaches it, the
        /// loop ends at 2.5 and 2 is returned. With width at or below zero the loop never runs and
        /// 0.5 is returned; a null or empty word returns 1.
        /// </summary>
        private float EstimateFontSizeByWidth(Bitmap pic, string fontName, string word, double width)
        {
            if (string.IsNullOrEmpty(word))
            {
                return 1f;
            }
            float fontSize = 1f;
            double measured = 0.0;
            using (Graphics graphics = Graphics.FromImage(pic))
            {
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                while (measured < width)
                {
                    using (Font font = new Font(fontName, fontSize))
                    {
                        measured = graphics.MeasureString(word, font, int.MaxValue, StringFormat.GenericTypographic).Width;
                        fontSize += 0.5f;
                    }
                }
            }
            fontSize -= 0.5f;
            return fontSize;
        }

        /// <summary>
        /// Same search as EstimateFontSizeByWidth, but against the typographic height trimmed to 85
        /// %. DrawFrameWord and DrawCompass apply the same trim when placing text.
        /// </summary>
        private float EstimateFontSizeByHeight(Bitmap pic, string fontName, string word, double height)
        {
            if (string.IsNullOrEmpty(word))
            {
                return 1f;
            }
            float fontSize = 1f;
            double measured = 0.0;
            using (Graphics graphics = Graphics.FromImage(pic))
            {
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                while (measured < height)
                {
                    using (Font font = new Font(fontName, fontSize))
                    {
                        measured = graphics.MeasureString(word, font, int.MaxValue, StringFormat.GenericTypographic).Height * 0.85f;
                        fontSize += 0.5f;
                    }
                }
            }
            fontSize -= 0.5f;
            return fontSize;
        }

        /// <summary>
        /// Draws a north arrow turned by the section direction p0 → p1 in the xy plane, with an N
        /// label beyond the arrow tip.
        /// </summary>
        private void DrawCompass(Bitmap pic, MapPoint p0, MapPoint p1, float COMPASS_X, float COMPASS_Y, float COMPASS_WIDTH)
        {
            double[] direction = Normalize(Subtract(Vec3(p1.x, p1.y, 0.0), Vec3(p0.x, p0.y, 0.0)));
            double[] xAxis = Vec3(1, 0, 0);
            // Inside ep0D..ep180D, the sign of the cross product's z component picks the turning
            // side for the angle from AngleD. Outside that band the angle is used unsigned. Either
            // way 180 is then subtracted.
            double angle = AngleD(xAxis, direction);
            double[] normal = Cross(xAxis, direction);
            float rotation;
            if (!(angle < ep0D) && !(angle > ep180D))
            {
                rotation = (float)Math.Sign(normal[2]) * (float)angle - 180f;
            }
            else
            {
                rotation = (float)angle - 180f;
            }
            using (Graphics graphics = Graphics.FromImage(pic))
            {
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // Drawing units are scaled so that 5 units equal COMPASS_WIDTH. The blue disc of
                // diameter 5 spans the full width, and the white disc of diameter 4.6 leaves a
                // 0.1-unit blue ring.
                graphics.TranslateTransform(COMPASS_X, COMPASS_Y);
                graphics.ScaleTransform(COMPASS_WIDTH / 5f, COMPASS_WIDTH / 5f);
                graphics.RotateTransform(rotation);
                graphics.FillEllipse(Brushes.Blue, -2.5f, -2.5f, 5f, 5f);
                graphics.FillEllipse(Brushes.White, -2.3f, -2.3f, 4.6f, 4.6f);
                // The arrow polygon uses the same units. Before rotation, its tip at (0, 7)
                // reaches past the disc radius of 2.5 along +y.
                PointF[] points = new PointF[4]
                {
                    new PointF(0f, 0f),
                    new PointF(2f, -3.4641f),
                    new PointF(0f, 7f),
                    new PointF(-2f, -3.4641f)
                };
                graphics.FillPolygon(Brushes.Blue, points);
            }
            // The label uses a second, unscaled Graphics turned a further 180 degrees, so its −y
            // direction matches the arrow's +y. N is placed at −COMPASS_WIDTH/5 × 7, the tip's 7
            // units in pixels, minus its trimmed height, which puts it just beyond the tip.
            using (Graphics graphics2 = Graphics.FromImage(pic))
            {
                graphics2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                graphics2.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                graphics2.TranslateTransform(COMPASS_X, COMPASS_Y);
                graphics2.RotateTransform(rotation - 180f);
                // The N is sized so its width reaches 0.2631579 of COMPASS_WIDTH.
                float fontSize = EstimateFontSizeByWidth(pic, "Times New Roman", "N", 0.2631579f * COMPASS_WIDTH);
                using (Font font = new Font("Times New Roman", fontSize))
                {
                    SizeF sizeF = graphics2.MeasureString("N", font, int.MaxValue, StringFormat.GenericTypographic);
                    sizeF.Height *= 0.85f;
                    StringFormat stringFormat = new StringFormat
                    {
                        Alignment = StringAlignment.Center
                    };
                    graphics2.DrawString("N", font, Brushes.Blue, 0f, (0f - COMPASS_WIDTH) / 5f * 7f - sizeF.Height, stringFormat);
                }
            }
        }

        /// <summary>
        /// Maps each crossing to pixels as x = (crossPoint[0] − xmin) × rate + ICON_LEFT_PX and y =
        /// (ymax − crossPoint[1]) × rate + ICON_TOP_PX, flipped because bitmap y grows downward.
        /// Example: xmin 0, ymax 5, rate 20, crossing (2, 3) and offsets of 10 give pixel (50, 50).
        /// Four passes draw blocks, square pipes, open drains and then circular pipes, so later
        /// types are painted over earlier ones.
        /// </summary>
        private void DrawIcon(Bitmap pic, List<BasePipeAttribute> list, double[] extent, float ICON_WIDTH_PX, float ICON_TOP_PX, float ICON_LEFT_PX)
        {
            double rate = (double)ICON_WIDTH_PX / (extent[2] - extent[0]);
            for (int i = 0; i < list.Count; i++)
            {
                if (!(list[i].GetType().Name == "BlockPipeAttribute"))
                {
                    continue;
                }
                double x = (list[i].crossPoint[0] - extent[0]) * rate + (double)ICON_LEFT_PX;
                double y = (extent[3] - list[i].crossPoint[1]) * rate + (double)ICON_TOP_PX;
                double[] p = new double[2] { x, y };
                BlockPipeAttribute blockPipeAttribute = (BlockPipeAttribute)list[i];
                DrawBlockPipe(pic, blockPipeAttribute, p, rate, extent, ICON_TOP_PX, ICON_LEFT_PX);
            }
            for (int j = 0; j < list.Count; j++)
            {
                if (!(list[j].GetType().Name == "SquarePipeAttribute"))
                {
                    continue;
                }
                double x = (list[j].crossPoint[0] - extent[0]) * rate + (double)ICON_LEFT_PX;
                double y = (extent[3] - list[j].crossPoint[1]) * rate + (double)ICON_TOP_PX;
                double[] p = new double[2] { x, y };
                SquarePipeAttribute squarePipe = (SquarePipeAttribute)list[j];
                DrawSquarePipe(pic, squarePipe, p, rate);
            }
            for (int k = 0; k < list.Count; k++)
            {
                if (!(list[k].GetType().Name == "OpenDrainAttribute"))
                {
                    continue;
                }
                double x = (list[k].crossPoint[0] - extent[0]) * rate + (double)ICON_LEFT_PX;
                double y = (extent[3] - list[k].crossPoint[1]) * rate + (double)ICON_TOP_PX;
                double[] p = new double[2] { x, y };
                OpenDrainAttribute openDrain = (OpenDrainAttribute)list[k];
                DrawOpenDrain(pic, openDrain, p, rate, extent, ICON_LEFT_PX, ICON_TOP_PX);
            }
            for (int l = 0; l < list.Count; l++)
            {
                if (!(list[l].GetType().Name == "CirclePipeAttribute"))
                {
                    continue;
                }
                double x = (list[l].crossPoint[0] - extent[0]) * rate + (double)ICON_LEFT_PX;
                double y = (extent[3] - list[l].crossPoint[1]) * rate + (double)ICON_TOP_PX;
                double[] p = new double[2] { x, y };
                CirclePipeAttribute circlePipe = (CirclePipeAttribute)list[l];
                DrawCirclePipe(pic, circlePipe, p, rate);
            }
        }

        /// <summary>
        /// Paints a shape at 1.2 × radius in the pipe colour, then a white one at the radius,
        /// leaving a coloured wall of 0.2 × radius. The outer size matches the circle box in
        /// CrossSectionExtent.
        /// </summary>
        private void DrawCirclePipe(Bitmap pic, CirclePipeAttribute pipe, double[] p, double rate)
        {
            FillEllipse(pic, pipe.startPoint, pipe.endPoint, (double)pipe.radius * 1.2, p, rate, pipe.color);
            FillEllipse(pic, pipe.startPoint, pipe.endPoint, pipe.radius, p, rate, Color.White);
        }

        /// <summary>
        /// The outer fill uses inner sizes plus twice thick in the pipe colour; painting the inner
        /// sizes white over it leaves a wall of thick on each side.
        /// </summary>
        private void DrawSquarePipe(Bitmap pic, SquarePipeAttribute pipe, double[] p, double rate)
        {
            FillPolygon(pic, pipe.startPoint, pipe.startWidth + 2.0 * (double)pipe.thick, pipe.startHeight + 2.0 * (double)pipe.thick, pipe.endPoint, pipe.endWidth + 2.0 * (double)pipe.thick, pipe.endHeight + 2.0 * (double)pipe.thick, p, rate, pipe.color);
            FillPolygon(pic, pipe.startPoint, pipe.startWidth, pipe.startHeight, pipe.endPoint, pipe.endWidth, pipe.endHeight, p, rate, Color.White);
        }

        /// <summary>
        /// Draws an open drain as three coloured slabs with no top. Each slab's centre line is
        /// shifted from the pipe's centre line and cut by the z = 0 plane on its own. That crossing
        /// is mapped to pixels the same way as in DrawIcon.
        /// </summary>
        private void DrawOpenDrain(Bitmap pic, OpenDrainAttribute pipe, double[] p, double rate, double[] extent, double ICON_LEFT_PX, double ICON_TOP_PX)
        {
            double[] direction = Normalize(Subtract(pipe.endPoint, pipe.startPoint));
            double[] up = Vec3(0, 1, 0);
            double[] side = Normalize(Cross(up, direction));
            double[] normal = Normalize(Cross(direction, side));
            // The floor slab is moved along −normal by half the inner height H plus half thick. A
            // slab of height thick centred there spans −H/2 − thick to −H/2, and its width
            // includes both walls.
            double[] smallerPoint = PVL(pipe.startPoint, normal, (0.0 - ((double)pipe.startHeight / 2.0 + (double)pipe.thick / 2.0)));
            double[] biggerPoint = PVL(pipe.endPoint, normal, (0.0 - ((double)pipe.endHeight / 2.0 + (double)pipe.thick / 2.0)));
            double[] planeNormal = Vec3(0, 0, 1);
            double[] planeOrigin = Vec3(0, 0, 0);
            double[] crossPoint = PlaneLineIntersectPoint(planeNormal, planeOrigin, Subtract(biggerPoint, smallerPoint), biggerPoint);
            double x = (crossPoint[0] - extent[0]) * rate + ICON_LEFT_PX;
            double y = (extent[3] - crossPoint[1]) * rate + ICON_TOP_PX;
            FillPolygon(pic, smallerPoint, (double)pipe.startWidth + (double)pipe.thick * 2.0, pipe.thick, biggerPoint, (double)pipe.endWidth + (double)pipe.thick * 2.0, pipe.thick, new double[2] { x, y }, rate, pipe.color);
            // Each side wall is moved half the inner width plus half thick to the side and half
            // thick along −normal, with height H + thick. It spans from the floor's underside at
            // −H/2 − thick up to the inner top at H/2. Example: H 1.0 and thick 0.2 give a centre
            // at −0.1 and a half-height of 0.6, so −0.7 to 0.5.
            smallerPoint = PVL(PVL(pipe.startPoint, side, (double)pipe.startWidth / 2.0 + (double)pipe.thick / 2.0), normal, (0.0 - (double)pipe.thick) / 2.0);
            biggerPoint = PVL(PVL(pipe.endPoint, side, (double)pipe.endWidth / 2.0 + (double)pipe.thick / 2.0), normal, (0.0 - (double)pipe.thick) / 2.0);
            crossPoint = PlaneLineIntersectPoint(planeNormal, planeOrigin, Subtract(biggerPoint, smallerPoint), biggerPoint);
            x = (crossPoint[0] - extent[0]) * rate + ICON_LEFT_PX;
            y = (extent[3] - crossPoint[1]) * rate + ICON_TOP_PX;
            FillPolygon(pic, smallerPoint, pipe.thick, (double)pipe.startHeight + (double)pipe.thick, biggerPoint, pipe.thick, (double)pipe.endHeight + (double)pipe.thick, new double[2] { x, y }, rate, pipe.color);
            // Mirror of the previous wall on the opposite side.
            smallerPoint = PVL(PVL(pipe.startPoint, side, (0.0 - ((double)pipe.startWidth / 2.0 + (double)pipe.thick / 2.0))), normal, (0.0 - (double)pipe.thick) / 2.0);
            biggerPoint = PVL(PVL(pipe.endPoint, side, (0.0 - ((double)pipe.endWidth / 2.0 + (double)pipe.thick / 2.0))), normal, (0.0 - (double)pipe.thick) / 2.0);
            crossPoint = PlaneLineIntersectPoint(planeNormal, planeOrigin, Subtract(biggerPoint, smallerPoint), biggerPoint);
            x = (crossPoint[0] - extent[0]) * rate + ICON_LEFT_PX;
            y = (extent[3] - crossPoint[1]) * rate + ICON_TOP_PX;
            FillPolygon(pic, smallerPoint, pipe.thick, (double)pipe.startHeight + (double)pipe.thick, biggerPoint, pipe.thick, (double)pipe.endHeight + (double)pipe.thick, new double[2] { x, y }, rate, pipe.color);
        }

        /// <summary>
        /// Fills the block outline in the pipe colour, then draws its holes over it.
        /// </summary>
        private void DrawBlockPipe(Bitmap pic, BlockPipeAttribute pipe, double[] p, double rate, double[] extent, float ICON_TOP_PX, float ICON_LEFT_PX)
        {
            FillPolygon(pic, pipe.startPoint, pipe.width, pipe.height, pipe.endPoint, pipe.width, pipe.height, p, rate, pipe.color);
            DrawBlockPipeRow(pic, pipe, p, rate, extent, ICON_TOP_PX, ICON_LEFT_PX);
        }

        /// <summary>
        /// PipeBlockInfoL4 turns holeInfo into rows of sizes, and each row is as tall as its
        /// largest size. The rows are spaced with equal gaps above, between and below them. If the
        /// rows together are taller than the block, nothing is drawn; an exact fit gives zero gaps.
        /// </summary>
        private void DrawBlockPipeRow(Bitmap pic, BlockPipeAttribute pipe, double[] p, double rate, double[] extent, float ICON_TOP_PX, float ICON_LEFT_PX)
        {
            List<List<double>> rows = PipeBlockInfoL4(pipe.holeInfo);
            if (rows.Count == 0)
            {
                return;
            }
            List<double> rowHeights = new List<double>();
            for (int i = 0; i < rows.Count; i++)
            {
                rowHeights.Add(rows[i].Max());
            }
            double totalHeight = 0.0;
            for (int j = 0; j < rowHeights.Count; j++)
            {
                totalHeight += rowHeights[j];
            }
            if (!(totalHeight > (double)pipe.height))
            {
                double gap = ((double)pipe.height - totalHeight) / (double)(rows.Count + 1);
                double offset = gap;
                for (int k = 0; k < rows.Count; k++)
                {
                    // h is the row centre's offset from the block centre, and the first row gets
                    // the largest h, nearest +height/2. Example: height 1.0 and row heights 0.2
                    // and 0.3 give a gap of 0.5 / 3 ≈ 0.167, so h ≈ 0.233, then ≈ −0.183.
                    double h = (double)pipe.height / 2.0 - offset - rowHeights[k] / 2.0;
                    DrawBlockPipeCol(pic, pipe, h, rows[k], p, rate, extent, ICON_TOP_PX, ICON_LEFT_PX);
                    offset += rowHeights[k] + gap;
                }
            }
        }

        /// <summary>
        /// Spreads one row's sizes across the block width with equal gaps at both ends and between,
        /// the same way rows are spread vertically. The row is skipped when its sizes together
        /// exceed the width. Each d[j] is passed halved, along with the row's h.
        /// </summary>
        private void DrawBlockPipeCol(Bitmap pic, BlockPipeAttribute pipe, double h, List<double> d, double[] p, double rate, double[] extent, float ICON_TOP_PX, float ICON_LEFT_PX)
        {
            if (d.Count == 0)
            {
                return;
            }
            double totalWidth = 0.0;
            for (int i = 0; i < d.Count; i++)
            {
                totalWidth += d[i];
            }
            if (!(totalWidth > (double)pipe.width))
            {
                double gap = ((double)pipe.width - totalWidth) / (double)(d.Count + 1);
                double offset = gap;
                for (int j = 0; j < d.Count; j++)
                {
                    // x is the hole centre's offset from the block centre, with the first hole
                    // nearest +width/2. Example: width 1.0 and sizes 0.2, 0.2 give a gap of 0.2,
                    // so x = 0.2, then −0.2.
                    double x = (double)pipe.width / 2.0 - (offset + d[j] / 2.0);
                    DrawBlockPipeHole(pic, pipe, h, x, d[j] / 2.0, p, rate, extent, ICON_TOP_PX, ICON_LEFT_PX);
                    offset += d[j] + gap;
                }
            }
        }
    }
}
