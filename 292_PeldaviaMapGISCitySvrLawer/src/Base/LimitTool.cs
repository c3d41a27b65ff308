/*
 * Clips geometries, map images, extents and query results to a restriction polygon that arrives as
 * a string. AreaLimitToGeo, AreaLimitToImage and AreaLimitToFind parse the restriction with
 * Filter_Con_Geom.StringToGeom. They give back their input untouched when the string is empty,
 * parsing throws, or the parsed shape is not a Polygon. AreaLimitToEnvelope sends a rectangle
 * through AreaLimitToGeo and reparses the answer. The other methods call the Polygon tests
 * IsPointIn, IsEnvelopeWithIn, IsEnvelopeIn, IsPolygonWithIn and IsPolygonIn directly. In every
 * method, a relation value of 1 or more from the WithIn tests leaves the input as it is.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Linq;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
namespace Peldavia.MapGISCitySvr.Lawer.Base
{
  /// <summary>
  /// 对服务地图的处理，根据制定了约束区域，对地图进行相应的裁剪,同时去掉约束区域之外的所有符号
  /// </summary>
  public class LimitTool
  {
    /// <summary>
    /// 约束区间外的几何子元素叠去除
    /// </summary>
    /// <param name="geometryType">约束几何类型</param>
    /// <param name="geometry">约束几何体</param>
    /// <param name="inSR">约束几何体的坐标系统</param>
    /// <param name="limitType">要约束的几何类型</param>
    /// <param name="limitPolygon">要约束的几何体</param>
    /// <param name="limitSR">要约束的几何体的坐标系统</param>
    /// <param name="outGeometryType">返回约束后的几何类型</param>
    /// <param name="outGeometry">返回约束后的几何体</param>
    public static void AreaLimitToGeo(string geometryType, string geometry, int inSR, string limitType, string limitPolygon, int limitSR, out string outGeometryType, out string outGeometry)
    {
      //如果约束映射范围不为空，则对服务地图进行裁剪
      outGeometryType = geometryType;
      // The outputs start out equal to the input, so every early return below hands back the
      // geometry unchanged.
      outGeometry = geometry;
      if (!string.IsNullOrEmpty(limitPolygon))
      {
        Geometry inGeometry = null;
        Geometry limitGeometry = null;
        try
        {
          inGeometry = Filter_Con_Geom.StringToGeom(geometryType, geometry, inSR);
          // The restriction is always parsed as a polygon here, whatever limitType says.
          limitGeometry = Filter_Con_Geom.StringToGeom(Filter_Con_Geom.GeomeFilterTypeEnum.Polygon, limitPolygon, limitSR);
        }
        catch (System.Exception ex)
        {
          System.Diagnostics.Debug.WriteLine(ex.Message);
          return;
        }
        if (limitGeometry.GeomtryType != "Polygon")
        {
          return;
        }
        //需要判断三个类型（Envlope,Point,Polygon）
        //目前裁剪只针对Envelope和Polygon,Point不做处理(只要发生了交集)
        Polygon limitPol = limitGeometry as Polygon;
        // Only Point, Envelope and Polygon inputs are handled; any other type falls through and
        // the input strings are returned unchanged.
        switch (inGeometry.GeomtryType)
        {
          case "Point":
            MapPoint pt = inGeometry as MapPoint;
            // A point outside the restriction becomes the point string "0,0"; a point inside keeps
            // its original text.
            if (!limitPol.IsPointIn(pt))
            {
              outGeometryType = "Point";
              outGeometry = "0,0";
            }
            break;
          case "Envelope":
            Envelope rect = inGeometry as Envelope;
            Polygon polRect = new Polygon();
            // A relation of 1 or more leaves the envelope as given; any smaller value, negative
            // included, goes on to clipping.
            short relation = limitPol.IsEnvelopeWithIn(rect);
            //不相交则需要过滤掉数据
            if (relation < 1)
            {
              // When IsEnvelopeIn reports no overlap, the output becomes the rectangle string
              // "0,0,0,0".
              if (!limitPol.IsEnvelopeIn(rect, out polRect))
              {
                outGeometryType = "Envelope";
                outGeometry = "0,0,0,0";
                break;
              }
              Envelope envBack = new Envelope();
              // The clipped shape goes back as an Envelope when IsEnvelope finds it is still a
              // rectangle, and otherwise as a Polygon. Both are written as DataContract JSON, not
              // in the comma-separated form the input used.
              if (polRect.IsEnvelope(out envBack))
              {
                outGeometryType = "Envelope";
                DataContractJsonSerializer json = new DataContractJsonSerializer(envBack.GetType());
                MemoryStream stream = new MemoryStream();
                json.WriteObject(stream, envBack);
                // The JSON bytes are turned back into text with the system default encoding.
                outGeometry = Encoding.Default.GetString(stream.ToArray());
              }
              else
              {
                outGeometryType = "Polygon";
                DataContractJsonSerializer json = new DataContractJsonSerializer(polRect.GetType());
                MemoryStream stream = new MemoryStream();
                json.WriteObject(stream, polRect);
                outGeometry = Encoding.Default.GetString(stream.ToArray());
              }
            }
            // Returning here has the same effect as break, because nothing follows the switch.
            return;

          case "Polygon":
            Polygon limitPolygon_poly = inGeometry as Polygon;
            Polygon resultPolygon_poly = new Polygon();
            // Same scheme as the envelope case: relation 1 or more keeps the input, otherwise
            // IsPolygonIn clips it, and no overlap yields the string "0|0|0".
            short relation_poly = limitPol.IsPolygonWithIn(limitPolygon_poly);
            if (relation_poly < 1)
            {
              if (!limitPol.IsPolygonIn(limitPolygon_poly, out resultPolygon_poly))
              {
                outGeometryType = "Polygon";
                outGeometry = "0|0|0";
                break;
              }
              outGeometryType = "Polygon";
              DataContractJsonSerializer json_poly = new DataContractJsonSerializer(resultPolygon_poly.GetType());
              MemoryStream stream_poly = new MemoryStream();
              json_poly.WriteObject(stream_poly, resultPolygon_poly);
              outGeometry = Encoding.Default.GetString(stream_poly.ToArray());
            }
            break;
        }
      }
    }


    /// <summary>
    /// 修改输出地图图片的范围
    /// </summary>
    /// <param name="rect">地图范围</param>
    /// <param name="imgStream">图片流</param>
    /// <param name="limitType">约束类型</param>
    /// <param name="limitPolygon">约束的几何体</param>
    ///  <param name="limitSR">约束的几何体的坐标系</param>
    /// <returns>裁剪后的图片流</returns>
    public static Stream AreaLimitToImage(Stream imgStream, Envelope rect, string limitType, string limitPolygon, int limitSR)
    {
      Geometry limitGeometry = null;
      if (!string.IsNullOrEmpty(limitPolygon))
      {
        try
        {
          limitGeometry = Filter_Con_Geom.StringToGeom(Filter_Con_Geom.GeomeFilterTypeEnum.Polygon, limitPolygon, limitSR);
        }
        catch (System.Exception ex)
        {
          System.Diagnostics.Debug.WriteLine(ex.Message);
          return imgStream;
        }
        if (limitGeometry.GeomtryType != "Polygon")
        {
          return imgStream;
        }
        Polygon sourcePolygon = new Polygon();
        Polygon limitPolygon_ = limitGeometry as Polygon;
        // An extent rated 1 or more needs no masking, so the original stream comes back as is. An
        // extent for which IsEnvelopeIn finds no overlap yields null instead of a stream.
        if (limitPolygon_.IsEnvelopeWithIn(rect) >= 1)
        {
          return imgStream;
        }

        if (!limitPolygon_.IsEnvelopeIn(rect, out sourcePolygon))
        {
          return null;
        }
        //创建裁剪范围图片
        Bitmap orignalImage = new Bitmap(imgStream);
        if (orignalImage == null)
        {
          return null;
        }
        // Map-to-pixel transform: subtract the extent's lower-left corner, divide by map units per
        // pixel, and flip Y because image rows grow downward. Example: XMin 100, YMin 200, an
        // extent of 1000 by 800 on a 500 by 400 image gives 2 units per pixel both ways. Map point
        // (300, 600) then lands at pixel (100, 400 - 200) = (100, 200).
        MapPoint pt = new MapPoint(rect.XMin, rect.YMin);
        double scaleX = rect.Width / orignalImage.Width;
        double scaleY = rect.Height / orignalImage.Height;
        //转换到图片坐标系
        foreach (PointCollection pc in sourcePolygon.Rings)
        {
          foreach (MapPoint p in pc)
          {
            // The ring points are rewritten in place, so sourcePolygon holds pixel coordinates
            // from here on.
            p.X = p.X - pt.X;
            p.Y = p.Y - pt.Y;
            p.X = p.X / scaleX;
            p.Y = orignalImage.Height - p.Y / scaleY;
          }
        }
        List<Point> pltlst = new List<Point>();
        foreach (MapPoint p in sourcePolygon.Rings[0])
        {
          pltlst.Add(new Point(Convert.ToInt32(p.X), Convert.ToInt32(p.Y)));
        }
        GraphicsPath gp = new GraphicsPath();
        // All rings go into one path; with GraphicsPath's default alternate fill mode, a ring
        // lying inside another acts as a hole in the clip.
        foreach (PointCollection pc in sourcePolygon.Rings)
        {
          Point[] points = new Point[pc.Count()];
          for (int i = 0; i < pc.Count(); i++)
          {
            // Pixel coordinates are truncated toward zero, not rounded.
            points[i].X = (int)(pc[i].X);
            points[i].Y = (int)(pc[i].Y);
          }
          gp.AddPolygon(points);
        }
        // The new bitmap starts fully transparent, so everything outside the clip stays
        // transparent after DrawImage.
        Bitmap newBitmap = new Bitmap(orignalImage.Width, orignalImage.Height);
        Graphics g = Graphics.FromImage(newBitmap);
        //通过Graphics的DrawImage方法在裁剪区域内绘制原始图片
        g.SetClip(gp);
        g.DrawImage(orignalImage, 0, 0, orignalImage.Width, orignalImage.Height);
        //将白色的部分变透明
        newBitmap.MakeTransparent(Color.White);
        MemoryStream stream = new MemoryStream();
        // PNG is used because it keeps the alpha channel that the clip and MakeTransparent
        // produced.
        newBitmap.Save(stream, ImageFormat.Png);
        newBitmap.Dispose();
        orignalImage.Dispose();
        g.Dispose();
        //字节流转换成图片
        byte[] bytes = stream.ToArray();
        // A fresh MemoryStream over the bytes starts at position 0, whereas stream is left at its
        // end after Save.
        return new MemoryStream(bytes);
      }
      else
      {
        return imgStream;
      }
    }

    /// <summary>
    /// 修改输出地图图片的范围
    /// </summary>
    /// <param name="rect">源地图范围</param>
    /// <param name="limitType">约束类型</param>
    /// <param name="limitPolygon">约束的几何体(json)</param>
    ///  <param name="limitSR">约束的几何体的坐标系</param>
    /// <param name="bkRect">背景图的范围</param>
    public static void AreaLimitToEnvelope(Envelope rect, string limitType, string limitPolygon, int limitSR, out Envelope bkRect)
    {
      //源与目的背景范围一致
      if (string.IsNullOrEmpty(limitPolygon))
      {
        bkRect = rect;
      }
      else
      {
        bkRect = new Envelope();
        string geoType = "Envelope";
        // The extent is written as the "xmin,ymin,xmax,ymax" string that AreaLimitToGeo takes for
        // an Envelope, with the current culture's number formatting. The extent's own spatial
        // reference ID goes in as inSR.
        string geo = rect.XMin.ToString() + "," + rect.YMin.ToString() + "," + rect.XMax.ToString() + "," + rect.YMax.ToString();
        int geoSR = rect.SpatialReference.ReferenceID;
        string outGeometryType = "";
        string outGeometry = "";
        LimitTool.AreaLimitToGeo(geoType, geo, geoSR, limitType, limitPolygon, limitSR, out outGeometryType, out outGeometry);
        Geometry geometry = null;
        try
        {
          // Whatever AreaLimitToGeo produced is reparsed with the type name it returned. If that
          // throws, bkRect stays the empty Envelope created above.
          geometry = Filter_Con_Geom.StringToGeom(outGeometryType, outGeometry, geoSR);
        }
        catch (System.Exception ex)
        {
          System.Diagnostics.Debug.WriteLine(ex.Message);
          return;
        }
        // For a clipped polygon, the background range is the polygon's bounding box, not the
        // polygon itself.
        bkRect = geometry.Extent;
      }
    }

    /// <summary>
    /// 对查询结果的数据进行过滤
    /// </summary>
    /// <param name="findResult">待过滤的查询结果</param>
    /// <param name="limitType">约束类型</param>
    /// <param name="limitPolygon">约束几何体</param>
    /// <param name="limitSR">约束几何体所在的坐标系统</param>
    /// <returns></returns>
    public static FindResult AreaLimitToFind(FindResult findResult, string limitType, string limitPolygon, int limitSR)
    {
      if (string.IsNullOrEmpty(limitPolygon))
      {
        return findResult;
      }
      // Kept features are added to this clone, and each dropped feature lowers its totalRcdNum by
      // one.
      FindResult outRst = findResult.Clone() as FindResult;
      Geometry geometry = null;
      Geometry limitGeometry = null;
      try
      {
        geometry = null;
        // Unlike the other methods, this one parses the restriction with the caller's limitType,
        // yet it still requires a Polygon result.
        limitGeometry = Filter_Con_Geom.StringToGeom(limitType, limitPolygon, limitSR);
      }
      catch (System.Exception ex)
      {
        System.Diagnostics.Debug.WriteLine(ex.Message);
        return findResult;
      }
      if (limitGeometry.GeomtryType != "Polygon")
      {
        return findResult;
      }
      Feature[] features = findResult.Features;
      Polygon limitPolygon_delegate = limitGeometry as Polygon;
      foreach (Feature f in features)
      {
        bool isRemove = false;
        // f.GeomTry is assumed to be set; switch reads its GeomtryType directly.
        geometry = f.GeomTry;
        switch (geometry.GeomtryType)
        {
          case "Point":
            MapPoint pt = geometry as MapPoint;
            if (!limitPolygon_delegate.IsPointIn(pt))
            {
              isRemove = true;
            }
            break;

          case "Envelope":
            Envelope rect = geometry as Envelope;
            Polygon polRect = new Polygon();
            short relation = limitPolygon_delegate.IsEnvelopeWithIn(rect);
            // 1 or more keeps the envelope, a negative value drops the feature, and 0 clips it. A
            // clip that finds no overlap also drops the feature.
            if (relation >= 1)
            {
              break;
            }
            if (relation < 0)
            {
              isRemove = true;
              break;
            }
            if (!limitPolygon_delegate.IsEnvelopeIn(rect, out polRect))
            {
              isRemove = true;
              break;
            }
            Envelope rectBack = new Envelope();
            if (polRect.IsEnvelope(out rectBack))
            {
              // The clipped geometry is written back onto f itself, so the feature inside the
              // caller's findResult changes too.
              f.GeomTry = rectBack;
            }
            else
            {
              f.GeomTry = polRect;
            }
            break;
          case "Polygon":
            Polygon ply = geometry as Polygon;
            Polygon plyRt = new Polygon();
            //不相交则过滤数
            short relation_poly = limitPolygon_delegate.IsPolygonWithIn(ply);
            // Same three-way rule as for envelopes: keep, drop, or replace with the clipped
            // polygon.
            if (relation_poly >= 1)
            {
              break;
            }
            if (relation_poly < 0)
            {
              isRemove = true;
              break;
            }
            if (!limitPolygon_delegate.IsPolygonIn(ply, out plyRt))
            {
              isRemove = true;
              break;
            }
            f.GeomTry = plyRt;
            break;
        }
        if (isRemove)
        {
          outRst.totalRcdNum--;
        }
        else
        {
          Feature newf = new Feature();
          // The copy gets its own attribute dictionary but shares the geometry object with f.
          newf.Attributes.Atts = new Dictionary<string, string>(f.Attributes.Atts);
          newf.GeomTry = f.GeomTry;
          outRst.AddFeature(newf);
        }
      }
      return outRst;
    }
  }
}
