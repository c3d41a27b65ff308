/*
 * Three layers each run the base OutMap, then rebuild its GetMap bitmap with a white margin
 * holding text: the secret class puts a right-aligned caption strip above the map, the author
 * class puts a vertical text column in a left margin, and the publish class puts two text blocks
 * in a strip below. Each builds a new 32bpp ARGB bitmap with the map's resolution, fills it white,
 * copies the map in at an offset, draws the text, then makes GetMap a copy of that bitmap and
 * disposes the working bitmap. Font sizes are stored as pixels at 96 DPI and scaled by the DPI
 * given to the constructor. When there is nothing to draw, bitMap is set to GetMap and no margin
 * is added.
 */
using System;
using System.Linq;
using Peldavia.MapGISCitySvr.Plug.ServiceManage;
using System.Drawing;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 密级
    /// </summary>
    public class AtlasOutSecret : AtlasOutBase
    {
        /// <summary>
        /// 标题标信息
        /// </summary>
        public string caption = "1级保密";

        /// <summary>
        /// Size in pixels at 96 DPI; the captionFontPix getter returns it scaled, while the setter
        /// stores the unscaled value.
        /// </summary>
        private int captionfontpix = 10;
        /// <summary>
        /// 密级
        /// </summary>
        /// <param name="dpi"></param>
        public AtlasOutSecret(double dpi)
        {
            this.DPI = dpi;
        }
        /// <summary>
        /// 密级文本字的体大小---按DPI换算后。
        /// </summary>
        public int captionFontPix
        {
            get
            {
                // Scales and truncates: at DPI 300 a size of 10 gives 10*300/96 = 31.25, so 31.
                // Below DPI 9.6 it gives 0, and OutMap then skips the caption.
                return (int)(this.captionfontpix * DPI / 96.0);
            }
            set
            {
                this.captionfontpix = value;
            }
        }

        public override void OutMap()
        {
            // The base call must run first, since everything below reads the GetMap it leaves.
            base.OutMap();
            #region 添加标题
            if (caption == null || captionFontPix < 1)
            {
                bitMap = GetMap;
                return;
            }
            // This Graphics on the current map serves only to measure the text and is disposed
            // before the new bitmap is built.
            System.Drawing.Graphics gdi = System.Drawing.Graphics.FromImage(GetMap);

            // The caption wraps at a quarter of the map width, e.g. 300 px for a 1200 px map.
            int wdh = GetMap.Width / 4;
            System.Drawing.Font font = new Font(new FontFamily("黑体"), captionFontPix, GraphicsUnit.Pixel);
            System.Drawing.SizeF sizeInfo = gdi.MeasureString(caption, font, wdh);
            gdi.Dispose();

            // The strip height is the measured text height plus 1, truncated: 12.6 gives 13 extra
            // rows.
            Bitmap bitmap = new Bitmap(GetMap.Width, GetMap.Height + (int)(sizeInfo.Height + 1), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // Keeping the map's resolution leaves its physical size unchanged in the output.
            bitmap.SetResolution(GetMap.HorizontalResolution, GetMap.VerticalResolution);
            gdi = System.Drawing.Graphics.FromImage(bitmap);
            SolidBrush bgBrush = new SolidBrush(Color.White);
            Rectangle bgRect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            gdi.FillRectangle(bgBrush, bgRect);
            // The map is shifted down by the same (int)(height + 1) used to enlarge the bitmap, so
            // it fits exactly below the strip.
            Rectangle rect = new Rectangle(0, (int)(sizeInfo.Height + 1), GetMap.Width, GetMap.Height);
            Rectangle rect1 = new Rectangle(0, 0, GetMap.Width, GetMap.Height);
            gdi.DrawImage(GetMap, rect, rect1, GraphicsUnit.Pixel);

            // x = width − text width − 1 aligns the caption one pixel from the right edge.
            gdi.DrawString(caption, font, new SolidBrush(Color.Black), new RectangleF(bitmap.Width - sizeInfo.Width - 1, 0, sizeInfo.Width, sizeInfo.Height));
            // GetMap becomes a copy so that the working bitmap can be disposed two lines later.
            GetMap = new Bitmap(bitmap);
            GetMap.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
            gdi.Dispose();
            bitmap.Dispose();

            // When the layer below is itself an AtlasOutBase, its GetMap is disposed here.
            if (GetUnderBitmap is AtlasOutBase)
                ((GetUnderBitmap as AtlasOutBase).GetMap).Dispose();
            #endregion
        }
    }
    /// <summary>
    /// 作业单位
    /// </summary>
    public class AtlasOutAuthor : AtlasOutBase
    {
        /// <summary>
        /// 作业单位
        /// </summary>
        public string caption = "作业单位全称";

        private int captionfontpix = 10;
        /// <summary>
        /// 作业单位
        /// </summary>
        /// <param name="dpi"></param>
        public AtlasOutAuthor(double dpi)
        {
            this.DPI = dpi;
        }
        /// <summary>
        /// 作业单位文本字的体大小---按DPI换算后。
        /// </summary>
        public int captionFontPix
        {
            get
            {
                return (int)(this.captionfontpix * DPI / 96.0);
            }
            set
            {
                this.captionfontpix = value;
            }
        }

        public override void OutMap()
        {
            base.OutMap();
            #region 添加标题---在左侧边界上，持单位信息，每个字一行
            // The left margin is 2.5 scaled font sizes wide, e.g. 31 px gives 77. It is computed
            // before the null check, which only reads the font size.
            int wbian = (int)(this.captionFontPix * 2.50);
            if (caption == null || captionFontPix < 1)
            {
                bitMap = GetMap;
                return;
            }
            Bitmap bitmap = new Bitmap(GetMap.Width + wbian, GetMap.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            bitmap.SetResolution(GetMap.HorizontalResolution, GetMap.VerticalResolution);
            Graphics gdi = System.Drawing.Graphics.FromImage(bitmap);
            SolidBrush bgBrush = new SolidBrush(Color.White);
            Rectangle bgRect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            gdi.FillRectangle(bgBrush, bgRect);
            // The map is shifted right by the margin width; the height stays the same.
            Rectangle rect = new Rectangle(wbian, 0, GetMap.Width, GetMap.Height);
            Rectangle rect1 = new Rectangle(0, 0, GetMap.Width, GetMap.Height);
            gdi.DrawImage(GetMap, rect, rect1, GraphicsUnit.Pixel);
            Font font = new Font(new FontFamily("黑体"), this.captionFontPix, GraphicsUnit.Pixel);
            // The text column is the caption length times the font size, capped at a third of the
            // image height: 6 chars at 31 px give 186, under a 300 cap for a 900 px image.
            int charHeight = Math.Min(bitmap.Height / 3, (this.caption.Length) * this.captionFontPix);
            // x = one font size places a one-character-wide column inside the margin. The top is
            // height − column − height/10, e.g. 900 − 186 − 90 = 624, so the text ends about a
            // tenth above the bottom. DirectionVertical stacks the characters downward.
            gdi.DrawString(
                    caption, font,
                new SolidBrush(Color.Black),
                new System.Drawing.RectangleF(this.captionFontPix, bitmap.Height - charHeight - bitmap.Height / 10, this.captionFontPix, bitmap.Height + 1),
                new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.DirectionVertical)
            );
            GetMap = new Bitmap(bitmap);
            GetMap.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
            gdi.Dispose();
            bitmap.Dispose();

            if (GetUnderBitmap is AtlasOutBase)
                ((GetUnderBitmap as AtlasOutBase).GetMap).Dispose();
            #endregion
        }
    }
    /// <summary>
    /// 发布说明
    /// </summary>
    public class AtlasOutPublish : AtlasOutBase
    {
        /// <summary>
        /// 发布说明
        /// </summary>
        public string publishDescribe = "探测员:张三\r\n测量员:李四\r\n绘图员:王五\r\n检查员:赵六";

        private int publishfontpix = 10;
        /// <summary>
        /// 图幅附注信息
        /// </summary>
        public string informationDescribe = "2011年6月8日 星期三测图\r\n武汉独立坐标系\r\n东湖高程系，等高线50\r\n2011年3月地下管线探测,2011年5月计算机制图\r\n1999年版图式";

        private int informationfontpix = 10;
        /// <summary>
        /// 发布说明
        /// </summary>
        /// <param name="dpi"></param>
        public AtlasOutPublish(double dpi)
        {
            this.DPI = dpi;
        }
        /// <summary>
        /// 发布说明文本字的体大小---按DPI换算后。
        /// </summary>
        public int publishFontPix
        {
            get
            {
                return (int)(publishfontpix * DPI / 96.0);
            }
            set
            {
                this.publishfontpix = value;
            }
        }
        /// <summary>
        /// 图幅附注文本字的体大小---按DPI换算后。
        /// </summary>
        public int informationFontPix
        {
            get
            {
                return (int)(informationfontpix * DPI / 96.0);
            }
            set
            {
                this.informationfontpix = value;
            }
        }

        public override void OutMap()
        {
            base.OutMap();
            #region 添加标题---在右下角添加标题
            // Only when both texts are null is the strip skipped.
            if (publishDescribe == null && informationDescribe == null)
            {
                bitMap = GetMap;
                return;
            }
            System.Drawing.Graphics gdi = System.Drawing.Graphics.FromImage(GetMap);

            // The publish block wraps at an eighth of the map width and the information block at a
            // third.
            int publishwdh = GetMap.Width / 8;
            float publishFont = publishFontPix;
            System.Drawing.Font publishfont = new Font(new FontFamily("黑体"), publishFont, GraphicsUnit.Pixel);
            System.Drawing.SizeF publishSizeInfo = gdi.MeasureString(publishDescribe, publishfont, publishwdh);
            int informationwdh = GetMap.Width / 3;
            float informationInfo = informationFontPix;
            System.Drawing.Font informationfont = new Font(new FontFamily("黑体"), informationInfo, GraphicsUnit.Pixel);
            System.Drawing.SizeF informationSizeInfo = gdi.MeasureString(informationDescribe, informationfont, informationwdh);


            // The extra height is the taller measured block plus twice the larger font size, cast
            // before doubling: blocks of 80 and 120 with 31 px fonts give 120 + 62 = 182.
            Bitmap bitmap = new Bitmap(GetMap.Width, GetMap.Height + (int)Math.Max(publishSizeInfo.Height, informationSizeInfo.Height) + (int)Math.Max(publishFont, informationInfo) * 2, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            bitmap.SetResolution(GetMap.HorizontalResolution, GetMap.VerticalResolution);
            gdi = System.Drawing.Graphics.FromImage(bitmap);
            SolidBrush bgBrush = new SolidBrush(Color.White);
            Rectangle bgRect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            gdi.FillRectangle(bgBrush, bgRect);
            Rectangle rect = new Rectangle(0, 0, GetMap.Width, GetMap.Height);
            Rectangle rect1 = new Rectangle(0, 0, GetMap.Width, GetMap.Height);
            // The map stays at the top without offset; the text strip goes below it.
            gdi.DrawImage(GetMap, rect, rect1, GraphicsUnit.Pixel);
            //倒向第一个非白色的间距
            int informationLeft = 0;
            #region 倒向第一个非白色的间距
            // Scans the middle row of the new bitmap from the left, counting pure white pixels
            // until the first other colour. This gives the map content's left inset, so the
            // information block lines up with it. The row lies inside the map while the added
            // strip is shorter than the map.
            for (int i = 0; i < bitmap.Width; i++)
            {
                Color c = bitmap.GetPixel(i, bitmap.Height / 2);
                // All four channels must equal white, so any near-white pixel ends the count.
                if (c.A == Color.White.A && c.B == Color.White.B && c.R == Color.White.R && c.G == Color.White.G)
                    informationLeft++;
                else
                    break;
            }
            #endregion
            int publishLeft = 0;
            #region 这里是判断PublishDescribe从右边开始 前面有多少白色列
            // The same scan from the right counts white columns before the map content's right
            // edge.
            for (int i = bitmap.Width - 1; i >= 0; i--)
            {
                Color c = bitmap.GetPixel(i, bitmap.Height / 2);
                if (c.A == Color.White.A && c.B == Color.White.B && c.R == Color.White.R && c.G == Color.White.G)
                    publishLeft++;
                else
                    break;
            }
            #endregion
            // x = width − block width − right inset aligns the publish block's right edge with the
            // content; y sits 2 px below the map.
            gdi.DrawString(publishDescribe, publishfont, new SolidBrush(Color.Black), new RectangleF(bitmap.Width - publishSizeInfo.Width - publishLeft, GetMap.Height + 2, publishSizeInfo.Width, publishSizeInfo.Height));
            // The information block starts at the left inset found by the first scan.
            gdi.DrawString(informationDescribe, informationfont, new SolidBrush(Color.Black), new RectangleF(informationLeft, GetMap.Height + 2, informationSizeInfo.Width, informationSizeInfo.Height));
            GetMap = new Bitmap(bitmap);
            GetMap.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
            gdi.Dispose();
            bitmap.Dispose();

            // As in the other layers, the layer below has its GetMap disposed.
            if (GetUnderBitmap is AtlasOutBase)
                ((GetUnderBitmap as AtlasOutBase).GetMap).Dispose();
            #endregion
        }
    }
}
