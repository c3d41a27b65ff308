/*
 * Builds a map image of a requested extent from a tile pyramid. GetTileByRect picks a level,
 * automatically when given -1, and works out which tile rows and columns cover the extent. It
 * fetches each tile through the caller's DeleGate_GetTile, stitches them onto a white mosaic, then
 * cuts the requested window out and scales it to the ImageFormat's size. clipResolution and
 * getLevelByNearestPixelsize serve only the automatic level choice. BlankBitMap supplies the
 * white, optionally transparent, image returned whenever the extent falls outside the pyramid, and
 * the class keeps no state between calls.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.Tile;
using System.Diagnostics;
using ImageFormat = Peldavia.MapGISCitySvr.Lawer.Map.ImageFormat;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 切片工具类
    /// </summary>
    public sealed class TileTool
    {
        public TileTool()
        {
        }

        #region public Bitmap GetTileByRect(string tileServerName, TileInfo tileInfo, Envelope rect, ImageFormat image, int level, DeleGate_GetTile GetTile, int type)

        /// <summary>
        /// 根据范围获取切片图片
        /// </summary>
        /// <param name="tileServerName"></param>
        /// <param name="tileInfo"></param>
        /// <param name="rect"></param>
        /// <param name="image"></param>
        /// <param name="level"></param>
        /// <param name="GetTile"></param>
        /// <param name="type">
        /// 不同切片库切上来的图片是有区别的，适配平台切下来的是下y坐标从上往下开始依次增大的，
        /// 网上的切片是y坐标是从下往上依次增大，所以如果是从适配平台上切上来的切片则type传1，
        /// 如果从其他切片库切上来的切片则type传0（或者不传，因为默认会传0）
        /// </param>
        /// <returns></returns>
        public Bitmap GetTileByRect(string tileServerName, TileInfo tileInfo, Envelope rect, ImageFormat image, int level, DeleGate_GetTile GetTile, int type = 0)
        {
            // Level -1 asks for an automatic choice. Ground units per pixel are taken as the
            // larger of extent width per output pixel and extent height per output pixel; for
            // example, a 1000×400 extent into a 500×400 image gives max(2, 1) = 2, and the level
            // whose resolution is nearest 2 is used.
            if (level == -1)//传入-1 后台自动选择切片级别
            {
                //计算分辨率
                double resolution = clipResolution(Math.Max((rect.XMax - rect.XMin) / image.Weight, (rect.YMax - rect.YMin) / image.Height), tileInfo);
                //根据分辨率计算符合条件的级别
                level = getLevelByNearestPixelsize(resolution, tileInfo);
            }
            // A caller-given level outside Lods yields the blank image instead of an exception.
            if (level < 0 || level >= tileInfo.Lods.Count)
            {
                return BlankBitMap(image);
            }
            Envelope rectPerTile = new Envelope();
            rectPerTile.SpatialReference.ReferenceID = rect.SpatialReference.ReferenceID;
            rectPerTile.XMin = 0;
            rectPerTile.YMin = 0;
            // rectPerTile only holds a size: one tile spans resolution × tile pixels in ground
            // units, e.g. 2 × 256 = 512.
            rectPerTile.XMax = tileInfo.Lods[level].resolution * tileInfo.Width;
            rectPerTile.YMax = tileInfo.Lods[level].resolution * tileInfo.Height;

            int iStartRow, iStartColumn, iEndRow, iEndCol;
            // Type 0 counts rows downward from TileOrigin.y, with the origin at the top, while
            // type 1 counts rows upward from it; columns always count rightward from TileOrigin.x.
            // With origin x 0 and 512-unit tiles, XMin 1000 gives column 1 and XMax 1600 gives
            // column 3.
            switch (type)
            {
                case 1:
                    iStartRow = (int)((rect.YMin - tileInfo.TileOrigin.y) / rectPerTile.Height);
                    iStartColumn = (int)((rect.XMin - tileInfo.TileOrigin.x) / rectPerTile.Width);
                    iEndRow = (int)((rect.YMax - tileInfo.TileOrigin.y) / rectPerTile.Height);
                    iEndCol = (int)((rect.XMax - tileInfo.TileOrigin.x) / rectPerTile.Width);
                    break;
                case 0:
                default:
                    iStartRow = (int)((tileInfo.TileOrigin.y - rect.YMax) / rectPerTile.Height);
                    iStartColumn = (int)((rect.XMin - tileInfo.TileOrigin.x) / rectPerTile.Width);
                    iEndRow = (int)((tileInfo.TileOrigin.y - rect.YMin) / rectPerTile.Height);
                    iEndCol = (int)((rect.XMax - tileInfo.TileOrigin.x) / rectPerTile.Width);
                    break;
            }

            // The (int) casts truncate toward zero, so an index between -1 and 0 becomes 0 and
            // passes. Only extents reaching at least a full tile past the origin get the blank
            // image here.
            if (iStartRow < 0 || iStartColumn < 0) return BlankBitMap(image);
            if (iEndRow < 0 || iEndCol < 0) return BlankBitMap(image);
            if (iEndRow - iStartRow < 0 || iEndCol - iStartColumn < 0) return BlankBitMap(image);

            // The mosaic holds every covering tile at full tile size; columns 1 to 3 and rows 0 to
            // 1 give a 768×512 bitmap for 256-pixel tiles.
            Bitmap imagebitmap = new Bitmap((iEndCol - iStartColumn + 1) * tileInfo.Width, (iEndRow - iStartRow + 1) * tileInfo.Height, PixelFormat.Format32bppArgb);

            Graphics backgraphics = Graphics.FromImage(imagebitmap);
            //白色背景
            SolidBrush backColor = new SolidBrush(Color.White);
            Rectangle backRect = new Rectangle(0, 0, imagebitmap.Width, imagebitmap.Height);
            backgraphics.FillRectangle(backColor, backRect);

            backgraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            backgraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            //根据范围的切片行列号和列行号，拼合地图片
            for (int i = iStartRow; i <= iEndRow; i++)
            {
                for (int j = iStartColumn; j <= iEndCol; j++)
                {
                    Bitmap temptile = null;
                    System.IO.Stream tileStream = null;
                    try
                    {
                        // The delegate gets row i and column j in this method's counting
                        // direction, so the tile source must follow the same convention as the
                        // type argument.
                        tileStream = GetTile.Invoke(tileServerName, level, i, j);
                        // The stream stays open until after drawing, because a GDI+ Bitmap built
                        // from a stream needs that stream for its whole life.
                        temptile = new Bitmap(tileStream);
                    }
                    catch(Exception ex)
                    {
                        // A tile that cannot be fetched or decoded is skipped on its own, and its
                        // cell stays white.
                        Debug.WriteLine(ex.Message);
                        if (tileStream != null) tileStream.Dispose();
                        continue;
                    }
                    // Tiles narrower or shorter than 2 pixels count as empty and are skipped.
                    if (temptile.Width < 2 || temptile.Height < 2)
                    {
                        temptile.Dispose();
                        tileStream.Dispose();
                        continue;
                    }
                    // Each tile is drawn into its fixed cell, so a source of another size is
                    // stretched to tileInfo.Width × tileInfo.Height.
                    Rectangle desRect = new Rectangle(tileInfo.Width * (j - iStartColumn), tileInfo.Height * (i - iStartRow), tileInfo.Width, tileInfo.Height);
                    Rectangle sourRect = new Rectangle(0, 0, temptile.Width, temptile.Height);
                    backgraphics.DrawImage(temptile, desRect, sourRect, GraphicsUnit.Pixel);
                    temptile.Dispose();
                    tileStream.Dispose();
                }
            }
            backgraphics.Dispose();



            Bitmap outbitmap = new Bitmap(image.Weight, image.Height,PixelFormat.Format32bppArgb);
            //纠正后范围
            Envelope newRect = new Envelope();
            newRect.SpatialReference.ReferenceID = rect.SpatialReference.ReferenceID;
            // newRect is the ground extent the mosaic really covers, rebuilt from the tile
            // indices; columns 1 to 3 with 512-unit tiles and origin x 0 span X 512 to 2048.
            switch (type)
            {
                case 1:
                    newRect.XMin = tileInfo.TileOrigin.x + iStartColumn * rectPerTile.Width;
                    newRect.YMin = tileInfo.TileOrigin.y + iStartRow * rectPerTile.Height;
                    newRect.XMax = tileInfo.TileOrigin.x + (iEndCol + 1) * rectPerTile.Width;
                    newRect.YMax = tileInfo.TileOrigin.y + (iEndRow + 1) * rectPerTile.Height;
                    break;
                case 0:
                default:
                    newRect.XMin = tileInfo.TileOrigin.x + iStartColumn * rectPerTile.Width;
                    newRect.YMin = tileInfo.TileOrigin.y - (iEndRow + 1) * rectPerTile.Height;
                    newRect.XMax = tileInfo.TileOrigin.x + (iEndCol + 1) * rectPerTile.Width;
                    newRect.YMax = tileInfo.TileOrigin.y - iStartRow * rectPerTile.Height;
                    break;
            }
            // When the request starts left of the mosaic, which the truncation above allows, the
            // whole mosaic is scaled into the output. Otherwise the request's offset and size are
            // turned from ground units into mosaic pixels: with newRect X 512 to 2048 over 768
            // pixels, rect.XMin 1000 gives pixel 244 and a 600-unit width gives 300 pixels. The
            // vertical offset is measured down from newRect.YMax.
            Rectangle imageRect;
            //自动矫正后传入出图范围
            if (rect.XMin - newRect.XMin < 0)
            {
                imageRect = new Rectangle(0, 0, imagebitmap.Width, imagebitmap.Height);
            }
            else
            {
                imageRect = new Rectangle((int)((rect.XMin - newRect.XMin) * imagebitmap.Width / newRect.Width), (int)((newRect.YMax - rect.YMax) * imagebitmap.Height / newRect.Height), (int)(rect.Width * imagebitmap.Width / newRect.Width), (int)(rect.Height * imagebitmap.Height / newRect.Height));
            }

            Rectangle tilerect = new Rectangle(0, 0, outbitmap.Width, outbitmap.Height);
            //取出符合指定大小的图片
            Graphics g = Graphics.FromImage(outbitmap);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            // Drawing the pixel window into the full output rectangle resamples it to exactly
            // image.Weight × image.Height; the caller owns the returned bitmap.
            g.DrawImage(imagebitmap, tilerect, imageRect, GraphicsUnit.Pixel);
            g.Dispose();
            imagebitmap.Dispose();
            return outbitmap;
        }

        #endregion

        #region private double clipResolution(double resolution, TileInfo tileInfo)

        /// <summary>
        /// 分辨率容差处理
        /// </summary>
        /// <param name="resolution"></param>
        /// <returns></returns>
        private double clipResolution(double resolution, TileInfo tileInfo)
        {
            // Clamps the requested resolution between the last and first LOD resolutions, skipping
            // any bound that is NaN. With Lods from 100 down to 0.5, a request of 0.1 becomes 0.5
            // and 300 becomes 100, and an empty Lods list throws here.
            if (!double.IsNaN(tileInfo.Lods[tileInfo.Lods.Count - 1].resolution))
            {
                resolution = Math.Max(resolution, tileInfo.Lods[tileInfo.Lods.Count - 1].resolution);
            }
            if (!double.IsNaN(tileInfo.Lods[0].resolution))
            {
                resolution = Math.Min(resolution, tileInfo.Lods[0].resolution);
            }
            if (resolution < double.Epsilon)
            {
                resolution = double.Epsilon;
            }
            return resolution;
        }

        #endregion

        #region private int getLevelByNearestPixelsize(double resolution, TileInfo tileInfo)

        /// <summary>
        /// Linear search for the LOD with the closest resolution; because the comparison is strict,
        /// a tie keeps the earlier level. With resolutions 4, 2, 1 and a request of 1.5, levels 1
        /// and 2 tie at 0.5, so level 1 is returned.
        /// </summary>
        private int getLevelByNearestPixelsize(double resolution, TileInfo tileInfo)
        {
            int iIndex = 0;
            for (int i = 0; i < tileInfo.Lods.Count; i++)
            {
                if (Math.Abs(tileInfo.Lods[i].resolution - resolution) < Math.Abs(tileInfo.Lods[iIndex].resolution - resolution))
                {
                    iIndex = i;
                }
            }
            return iIndex;
        }

        #endregion

        #region private Bitmap BlankBitMap(ImageFormat image)

        private Bitmap BlankBitMap(ImageFormat image)
        {
            // With no usable format (null, or width, height or DPI below 1) this returns null, so
            // GetTileByRect can return null too.
            if (image == null || image.Weight < 1 || image.Height < 1 || image.DPI < 1)
            {
                return null;
            }
            //白色背景图
            Bitmap bitmap = new Bitmap(image.Weight, image.Height,PixelFormat.Format32bppArgb);
            Graphics graph = Graphics.FromImage(bitmap);
            SolidBrush backColor = new SolidBrush(Color.White);
            Rectangle backRect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            graph.FillRectangle(backColor, backRect);
            graph.Dispose();
            if (image.TransParent)
            {
                bitmap.MakeTransparent(Color.White);
            }
            return bitmap;
        }

        #endregion

        /// <summary>
        /// Tile source that, given server name, level, row and column, returns an image stream,
        /// which GetTileByRect disposes once the tile is drawn.
        /// </summary>
        public delegate System.IO.Stream DeleGate_GetTile(string tileServerName, int level, int row, int col);

    }
}
