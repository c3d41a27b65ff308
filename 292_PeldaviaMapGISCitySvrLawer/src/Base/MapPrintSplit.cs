/*
 * Scales a map bitmap and cuts it into page-sized bitmaps for printing. The static Split copies
 * its arguments into a new instance's properties and calls the instance Split. That method picks a
 * scale when PrintScale is 0 (FullPageScale for Type 0, FixSizePageScale for Type 2), resizes the
 * map by that factor, and tiles the result over the page's printable area. Page sizes and margins
 * are millimetres converted to pixels as mm / 25.4 * DPI. Each returned bitmap is a whole white
 * page holding one tile, in row-major order, and is left for the caller to dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
  public sealed class MapPrintSplit
  {
    /// <summary>
    /// The constructor taking a Bitmap stores the caller's object, not a copy.
    /// </summary>
    private Bitmap MapOriginal = null;
    /// <summary>
    /// Page size in millimetres, A4 portrait by default; the properties keep each side at 1 or
    /// more.
    /// </summary>
    private int pagesize_horizontal = 210;
    private int pagesize_vertical = 297;
    /// <summary>
    /// Margins in millimetres, stored without checks.
    /// </summary>
    private int pageleft = 0;
    private int pageright = 0;
    private int pagetop = 0;
    private int pagebottom = 0;
    /// <summary>
    /// Source pixels per output pixel; 0 asks Split to compute it from type.
    /// </summary>
    private double printscale = 0;
    /// <summary>
    /// Only 0 and 2 make Split compute a scale; any other value needs PrintScale set beforehand, or
    /// Split returns null.
    /// </summary>
    private int type = 0; // 0需要传输入参数，地图全面  1返回默认比例地图  2返回当时比例地图
    /// <summary>
    /// Box size for Type 2, read as millimetres like the page size.
    /// </summary>
    private int fixHight = 0;
    private int fixWidth = 0;
    /// <summary>
    /// Pixels per inch for every millimetre conversion, also stamped on the output bitmaps.
    /// </summary>
    private double dpi = 300;//默认300dpi
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="mapPath">需要切片的图片路径</param>
    public MapPrintSplit(string mapPath)
    {
      // A Bitmap loaded from a path keeps GDI+'s lock on the file until it is disposed.
      MapOriginal = new Bitmap(mapPath);
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="bMap">需要切片的图片（有bitmap类型）</param>
    public MapPrintSplit(Bitmap bMap)
    {
      MapOriginal = bMap;
    }
    /// <summary>
    /// 静态Split方法
    /// </summary>
    /// <param name="bMap">原始图像</param>
    /// <param name="PageSize_Horizontal">纸张水平大小</param>
    /// <param name="PageSize_Vertical">纸张竖直方向大小</param>
    /// <param name="PageLeft">页面左边距</param>
    /// <param name="PageRight">页面右边距</param>
    /// <param name="PageTop">页面上边距</param>
    /// <param name="PageBottom">页面下边距</param>
    /// <param name="PrintScale">打印比例</param>
    /// <param name="Type">0需要传输入参数，地图全面  1返回默认比例地图  2返回当时比例地图（制定放大倍数）3指定图片大小</param>
    /// <param name="FixHight">图片指定大小的高</param>
    /// <param name="FixWidth">图片指定大小的宽</param>
    /// <param name="Dpi">切片图大小（传入地图大支）</param>
    /// <returns></returns>
    public static Bitmap[] Split(Bitmap bMap, int PageSize_Horizontal, int PageSize_Vertical, int PageLeft, int PageRight, int PageTop, int PageBottom, double PrintScale, int Type, int FixHight, int FixWidth, double Dpi)
    {
      MapPrintSplit SplitObj = new MapPrintSplit(bMap);
      SplitObj.PageSize_Horizontal = PageSize_Horizontal;
      SplitObj.PageSize_Vertical = PageSize_Vertical;
      SplitObj.PageLeft = PageLeft;
      SplitObj.PageRight = PageRight;
      SplitObj.PageTop = PageTop;
      SplitObj.PageBottom = PageBottom;
      SplitObj.PrintScale = PrintScale;
      SplitObj.DPI = Dpi;
      SplitObj.Type = Type;
      SplitObj.FixHight = FixHight;
      SplitObj.FixWidth = FixWidth;
      // The order of the property sets does not matter, since Split reads only the stored fields.
      return SplitObj.Split();
    }
    public Bitmap[] Split()
    {
      if (MapOriginal == null) { return null; }
      // A scale set by the caller wins; the helpers run only when it is still 0.
      if (printscale == 0)
      {
        if (type == 0)
        {
          printscale = FullPageScale(MapOriginal, PageSize_Horizontal, PageSize_Vertical, PageLeft, PageRight, PageTop, PageBottom, DPI);
        }
        else if (type == 2)
        {
          printscale = FixSizePageScale(MapOriginal, FixHight, FixWidth, DPI);
        }

      }
      // A zero scale here means an unsupported type or input rejected by the scale helpers.
      if (printscale == 0) { return null; }

      Size mapImgSize = new Size(MapOriginal.Width, MapOriginal.Height);
      // Dividing by the scale gives the printed size: scale 2 turns a 4000 by 3000 image into 2000
      // by 1500.
      mapImgSize.Width = Convert.ToInt32(mapImgSize.Width / printscale);
      mapImgSize.Height = Convert.ToInt32(mapImgSize.Height / printscale);
      // Example: A4 at 300 DPI truncates to 2480 by 3507 pixels. Each margin pair's sum is doubled
      // before subtraction, so 10 mm left and right remove 472 pixels, leaving 2008 in width.
      Size MaxPageSize = new Size((int)(PageSize_Horizontal / 25.4 * DPI), (int)(PageSize_Vertical / 25.4 * DPI));
      MaxPageSize.Width = MaxPageSize.Width - (int)((PageLeft + PageRight) / 25.4 * DPI * 2);
      MaxPageSize.Height = MaxPageSize.Height - (int)((PageTop + PageBottom) / 25.4 * DPI * 2);
      // Margins that use up the whole page leave nothing to print, and Split returns null.
      if (MaxPageSize.Width < 1 || MaxPageSize.Height < 1) { return null; }
      List<Point> PointList = new List<Point>();
      int PageNumberX = 0;//横切片个数
      int PageNumberY = 0;//纵切片个数
      // Ceiling division: a 5000-pixel-wide map over 2008-pixel tiles gives 2 full tiles plus a
      // remainder, so 3 columns.
      if (mapImgSize.Width % MaxPageSize.Width == 0)
      {
        PageNumberX = mapImgSize.Width / MaxPageSize.Width;
      }
      else
      {
        PageNumberX = mapImgSize.Width / MaxPageSize.Width + 1;
      }
      if (mapImgSize.Height % MaxPageSize.Height == 0)
      {
        PageNumberY = mapImgSize.Height / MaxPageSize.Height;
      }
      else
      {
        PageNumberY = mapImgSize.Height / MaxPageSize.Height + 1;
      }
      // Tile origins go row by row, so pages run left to right, then top to bottom.
      for (int i = 0; i < PageNumberY; i++)
      {
        for (int j = 0; j < PageNumberX; j++)
        {
          PointList.Add(new Point(j * MaxPageSize.Width, i * MaxPageSize.Height));
        }
      }
      if (PointList.Count < 1)
      {
        return null;
      }
      // The map is resampled once at the scaled size, so every tile is cut from the same image.
      Bitmap bMap_mapImgSize = new Bitmap(mapImgSize.Width, mapImgSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
      bMap_mapImgSize.SetResolution((float)DPI, (float)DPI);
      Graphics g_MapImgSize = Graphics.FromImage(bMap_mapImgSize);
      g_MapImgSize.DrawImage(MapOriginal, new Rectangle(0, 0, bMap_mapImgSize.Width, bMap_mapImgSize.Height), new Rectangle(0, 0, MapOriginal.Width, MapOriginal.Height), GraphicsUnit.Pixel);
      g_MapImgSize.Dispose();
      List<Bitmap> BitmapSplitBackList = new List<Bitmap>();
      for (int i = 0; i < PointList.Count; i++)
      {
        int X;//将放大的bitpmap放置于小bit中心
        int Y;//将放大的bitpmap放置于小bit中心
        // The tile is centred on the page when the scaled map is narrower or shorter than the
        // page; otherwise it starts at the left or top margin. The offset is the same for every
        // tile.
        if ((int)((PageSize_Horizontal / 25.4 * DPI - mapImgSize.Width) / 2) < 0)
        {
          X = (int)(PageLeft / 25.4 * DPI);
        }
        else
        {
          X = (int)((PageSize_Horizontal / 25.4 * DPI - mapImgSize.Width) / 2);
        }
        if ((int)((PageSize_Vertical / 25.4 * DPI - mapImgSize.Height) / 2) < 0)
        {
          Y = (int)(PageTop / 25.4 * DPI);
        }
        else
        {
          Y = (int)((PageSize_Vertical / 25.4 * DPI - mapImgSize.Height) / 2);
        }
        Rectangle rect = new Rectangle(X, Y, MaxPageSize.Width, MaxPageSize.Height);

        // The source window is one printable area wide and high, at this tile's origin in the
        // scaled map.
        Rectangle sourceRect = new Rectangle(PointList[i].X, PointList[i].Y, MaxPageSize.Width, MaxPageSize.Height);
        //  基木图新建大小为原地图加上上下左右的间隙  
        Bitmap bitMap = new Bitmap((int)(PageSize_Horizontal / 25.4 * DPI), (int)(PageSize_Vertical / 25.4 * DPI));
        bitMap.SetResolution((float)DPI, (float)DPI);
        Graphics graphics = Graphics.FromImage(bitMap);
        graphics.SmoothingMode = SmoothingMode.HighQuality;
        graphics.CompositingQuality = CompositingQuality.HighQuality;
        //设置成白色
        graphics.Clear(Color.White);
        graphics.DrawImage(bMap_mapImgSize, rect, sourceRect, GraphicsUnit.Pixel);
        graphics.Dispose();
        BitmapSplitBackList.Add(bitMap);
      }
      // Only the scaled copy is freed here; the page bitmaps are returned to the caller.
      bMap_mapImgSize.Dispose();
      if (BitmapSplitBackList.Count < 1) { return null; }
      Bitmap[] BitmapSplitBackArr = new Bitmap[BitmapSplitBackList.Count];
      for (int i = 0; i < BitmapSplitBackList.Count; i++)
      {
        BitmapSplitBackArr[i] = BitmapSplitBackList[i];
      }
      BitmapSplitBackList.Clear();
      return BitmapSplitBackArr;
    }

    public int PageSize_Horizontal
    {
      get { return pagesize_horizontal; }
      set
      {
        // Values below 1 are raised to 1, so the page conversion never starts from zero or a
        // negative size.
        if (value < 1)
        {
          pagesize_horizontal = 1;
        }
        else
        {
          pagesize_horizontal = value;
        }
      }
    }
    public int PageSize_Vertical
    {
      get { return pagesize_vertical; }
      set
      {
        if (value < 1)
        {
          pagesize_vertical = 1;
        }
        else
        {
          pagesize_vertical = value;
        }
      }
    }
    public int PageLeft
    {
      get { return pageleft; }
      set { pageleft = value; }
    }
    public int PageRight
    {
      get { return pageright; }
      set { pageright = value; }
    }
    public int PageTop
    {
      get { return pagetop; }
      set { pagetop = value; }
    }
    public int PageBottom
    {
      get { return pagebottom; }
      set { pagebottom = value; }
    }
    public double PrintScale
    {
      get { return printscale; }
      set { printscale = value; }
    }
    public int Type
    {
      get { return type; }
      set { type = value; }
    }
    public int FixHight
    {
      get { return fixHight; }
      set { fixHight = value; }
    }
    public int FixWidth
    {
      get { return fixWidth; }
      set { fixWidth = value; }
    }
    public double DPI
    {
      get { return dpi; }
      set { dpi = value; }
    }
    /// <summary>
    /// 返回纸张大小参数（地图全面）
    /// </summary>
    /// <param name="bMap">原始图像</param> 
    /// <param name="PageSize_Horizontal">纸张水平大小</param>
    /// <param name="PageSize_Vertical">纸张竖直方向大小</param>
    /// <param name="PageLeft">页面左边距</param>
    /// <param name="PageRight">页面右边距</param>
    /// <param name="PageTop">页面上边距</param>
    /// <param name="PageBottom">页面下边距</param>
    /// <param name="dpi">切片图大小（传入地图大支）</param>
    /// <returns></returns>
    public static double FullPageScale(Bitmap bMap, int PageSize_Horizontal, int PageSize_Vertical, int PageLeft, int PageRight, int PageTop, int PageBottom, double dpi)
    {
      // A null bitmap or any negative size or margin gives 0, which Split treats as failure.
      if ((bMap == null) || (PageSize_Horizontal < 0) || (PageSize_Vertical < 0) || (PageLeft < 0) || (PageRight < 0) || (PageTop < 0) || (PageBottom < 0))
      {
        return 0;
      }
      Size mapImgSize = new Size(bMap.Width, bMap.Height);
      // Each margin is subtracted once from the page size. Example at 300 DPI with no margins: A4
      // is 2480 by 3507 pixels, and a 4000 by 3000 image gives ratios of 1.613 across and 0.855
      // down. The larger ratio, 1.613, makes the whole image fit the width.
      Size MaxPageSize = new Size((int)((PageSize_Horizontal - PageLeft - PageRight) / 25.4 * dpi), (int)((PageSize_Vertical - PageTop - PageBottom) / 25.4 * dpi));
      double PageScaleX = (double)mapImgSize.Width / MaxPageSize.Width;//返回的比例值
      double PageScaleY = (double)mapImgSize.Height / MaxPageSize.Height;//返回的比例值
      return Math.Max(PageScaleX, PageScaleY);
    }
    /// <summary>
    /// 当时显示比例地图（当时比例地图）
    /// </summary>
    /// <param name="bMap">原始图像</param> 
    /// <param name="fixHight">图片高度</param>
    /// <param name="fixWidth">图片宽度</param>
    /// <param name="dpi">切片图大小（传入地图大支）</param>
    /// <returns></returns>
    public static double FixSizePageScale(Bitmap bMap, int fixHight, int fixWidth, double dpi)
    {
      if ((bMap == null) || (fixHight < 0) || (fixWidth < 0))
      {
        return 0;
      }
      Size mapImgSize = new Size(bMap.Width, bMap.Height);
      // fixWidth and fixHight are converted as millimetres, and taking the larger ratio keeps the
      // whole image inside that box.
      double PageScaleX = (double)mapImgSize.Width / (fixWidth / 25.4 * dpi);//返回的比例值
      double PageScaleY = (double)mapImgSize.Height / (fixHight / 25.4 * dpi);//返回的比例值
      return Math.Max(PageScaleX, PageScaleY);
    }

  }
}
