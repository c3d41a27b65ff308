/*
 * Parses coordinate text into map points, computes planar line lengths and ring areas and
 * perimeters, and passes buffer requests to a GIS server. The text inputs are first stripped of
 * brackets, braces, colons and quotes, then split on commas. Tokens containing "paths" or "rings"
 * mark where a new group of coordinates begins. getMapPoints pairs the remaining tokens into X/Y
 * points tagged with the input spatial reference id. Lengths and areas are plain Euclidean values
 * in input units, built from GetLineLength and Heron's formula in GetAreaOfTriangle.
 * BufferCalculate looks up map info by service name, sends a PwCalculateBufferOper, and turns the
 * single-row XML reply into polygons through StringToPolygon.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PeldaviaIGeometry = Peldavia.MapGISCitySvr.Geometry.IGeometryFactory;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapGISCitySvr.Geometry;
using System.ServiceModel;
using System.Linq;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// Serves as both the geometry factory and the service factory; it declares no instance fields,
    /// so each method works only from its arguments and the map info it looks up.
    /// </summary>
    public class Geometry : PeldaviaIGeometry, IServiceFactory, ICloneable
    {
        public string _GetLoadCode()
        {
            return "MapGISGeometry";
        }

        /// <summary>
        /// Delegates the lookup by service name to SvrTool; BufferCalculate treats a null result as
        /// an unknown service.
        /// </summary>
        public MapInfo _GetMapInfo(string ServerName)
        {
            return SvrTool.GetMapInfo(ServerName);
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy; since no fields are declared here, the copy
        /// carries no state of its own.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        /// <summary>
        /// 坐标转换（点，线，面）
        /// </summary>
        /// <param name="inputwkid">空间参考id</param>
        /// <param name="outputwkid">输出空间参考id</param>
        /// <param name="pathpoints">点集合</param>
        /// <returns></returns>
        public string _Trancoordinator_path(string inputwkid, string outputwkid, string pathpoints, ExportEnum type)
        {
            string strResult = "";
            // Strips geometry keywords, brackets, braces, colons and quotes, leaving
            // comma-separated numbers behind a leading "paths" or "rings" word; for example
            // {paths:[[[1,2],[3,4]]]} becomes paths1,2,3,4.
            string strPath = pathpoints.Replace(":", "").Replace("Polygon", "").Replace("Polyline", "").Replace("Multipoint", "").Replace("Point", "").Replace("[", "").Replace("]", "").Replace("}", "").Replace("{", "").Replace("geometryType", "").Replace("esriGeometryPolygon", "").Replace("\"", "");
            // Remove(5) keeps the first five characters, which choose the output key below; text
            // shorter than five characters after stripping throws ArgumentOutOfRangeException.
            string pathflag = strPath.Remove(5);
            // The keyword is dropped only after pathflag has been taken, so the first token
            // becomes a plain number for getMapPoints.
            strPath = strPath.Replace("paths", "").Replace("rings", "");
            string[] poitarr = strPath.Split(',');
            List<string> stringPoint = new List<string>();
            //转换为标准形式
            for (int i = 0; i < poitarr.Count(); i++)
            {
                stringPoint.Add(poitarr[i]);
            }
            // Each consecutive pair of tokens becomes one point tagged with inputwkid.
            List<MapPoint> mappoints = getMapPoints(stringPoint, inputwkid);
            // Any prefix other than "paths" is written under the rings key. In the example, points
            // (1,2),(3,4) give {geometries:[{paths:[[[1,2],[3,4]]]}]}, and all points go into a
            // single path or ring whatever grouping the input had.
            if (pathflag == "paths")
            {

                strResult += "{geometries:[{paths:[[";
                for (int i = 0; i < mappoints.Count; i++)
                {
                    // The comma goes before every point except the first, so no trailing separator
                    // is emitted.
                    if (i != 0)
                    {
                        strResult += ",";
                    }
                    strResult += "[";
                    strResult += mappoints[i].X.ToString();
                    strResult += ",";
                    strResult += mappoints[i].Y.ToString();
                    strResult += "]";
                }
                strResult += "]]}]}";
            }
            else
            {
                strResult += "{geometries:[{rings:[[";
                for (int i = 0; i < mappoints.Count; i++)
                {
                    if (i != 0)
                    {
                        strResult += ",";
                    }
                    strResult += "[";
                    strResult += mappoints[i].X.ToString();
                    strResult += ",";
                    strResult += mappoints[i].Y.ToString();
                    strResult += "]";
                }
                strResult += "]]}]}";
            }
            return strResult;
        }
        /// <summary>
        /// Leaves comma-separated tokens, with keywords such as "paths" or "rings" still joined to
        /// the number that follows them.
        /// </summary>
        private string string_serialization(string str)
        {
            str = str.Replace("[", "");
            str = str.Replace("]", "");
            str = str.Replace("}", "");
            str = str.Replace("{", "");
            str = str.Replace(":", "");
            str = str.Replace("\"", "");
            return str;
        }
        private List<MapPoint> getMapPoints(List<string> d, string inputwkid)
        {
            // Pairs tokens as X then Y; the loop stops at Count - 1, so a trailing odd token is
            // ignored and three tokens yield a single point.
            List<MapPoint> linearmapPoints = new List<MapPoint>();
            // inputwkid is parsed once, and non-numeric text throws FormatException before any
            // point is built.
            int id = int.Parse(inputwkid);
            for (int i = 0; i < d.Count - 1; i += 2)
            {
                Peldavia.MapGISCitySvr.Lawer.Base.MapPoint point = new MapPoint(0, 0);
                // double.Parse throws FormatException on an empty or non-numeric token, such as
                // text left over from outside the coordinate arrays.
                point.X = double.Parse(d[i]);
                point.Y = double.Parse(d[i + 1]);
                point.SpatialReference.ReferenceID = id;
                linearmapPoints.Add(point);
            }
            return linearmapPoints;
        }

        /// <summary>
        /// 计算同坐标系线集合中线要素的长度。
        /// </summary>
        /// <param name="inputwkid">空间参考id</param>
        /// <param name="pathpoints">线的点集合</param>
        /// <param name="type">输出类型</param>
        /// <returns>几何长度集合</returns>
        public Peldavia.MapGISCitySvr.Geometry.Length _Calculatelength(string inputwkid, string pathpoints, ExportEnum type)
        {
            // After splitting on commas, each token containing "paths" closes the current group
            // and starts a new one holding that token's number.
            string str = string_serialization(pathpoints);
            Peldavia.MapGISCitySvr.Geometry.Length pathpoint = new Peldavia.MapGISCitySvr.Geometry.Length();
            string[] strarray = str.Split(',');
            List<string> ls = new List<string>();
            strarray = str.Split(',');
            List<List<string>> list_path = new List<List<string>>();
            #region 用来识别多条线的情况，这里得到的是二级列表
            for (int i = 0; i < strarray.Count(); i++)
            {
                // For {paths:[[[0,0],[3,4]]]} the tokens are paths0,0,3,4, which gives the groups
                // [] and [0,0,3,4].
                if (strarray[i].IndexOf("paths") > -1)
                {
                    strarray[i] = strarray[i].Replace("paths", "");
                    list_path.Add(ls);
                    ls = new List<string>();
                    ls.Add(strarray[i]);
                }
                else
                {
                    ls.Add(strarray[i]);
                }
            }
            #endregion
            #region
            // The last group is only added here, after the loop. Group 0 holds whatever came
            // before the first "paths" token, so the loop starts at 1 and skips it; with no
            // "paths" token, lengths stays empty.
            list_path.Add(ls);
            ls = new List<string>();//清除缓存
            for (int j = 1; j < list_path.Count; j++)
            {
                // A group with fewer than three tokens throws FaultException, which a WCF caller
                // receives as a fault.
                if (list_path[j].Count < 3)
                {
                    throw new FaultException("计算长度时点要大于等于2个");
                }
                double polygoncount = 0;
                List<MapPoint> ponits = new List<MapPoint>();
                ponits = getMapPoints(list_path[j], inputwkid);
                // Sums the distances between consecutive points; the example group has one
                // segment, of length 5.
                for (int k = 1; k < ponits.Count; k++)
                {
                    polygoncount = polygoncount + Math.Abs(GetLineLength(ponits[k - 1], ponits[k]));      
                }
                // One length is added per group, in input order.
                pathpoint.lengths.Add(polygoncount);
            }
            #endregion
            return pathpoint;
        }

        /// <summary>
        /// 	计算同坐标系面集合中单个面要素的面积和周长。
        /// </summary>
        /// <param name="inputwkid">空间参考id</param>
        /// <param name="pathpoints">面的点集合</param>
        /// <param name="type">输出类型</param>
        /// <returns>面积和周长集合</returns>
        public Peldavia.MapGISCitySvr.Geometry.AreasAndLengths _Calcuateareaandlength(string inputwkid, string pathpoints, ExportEnum type)
        {
            Peldavia.MapGISCitySvr.Geometry.AreasAndLengths areasandLength = new Peldavia.MapGISCitySvr.Geometry.AreasAndLengths();
            // Groups the tokens the same way as _Calculatelength, but splits at tokens containing
            // "rings".
            string str = string_serialization(pathpoints);
            string[] strarray;
            List<string> ls = new List<string>();
            strarray = str.Split(',');
            List<List<string>> list_ring = new List<List<string>>();
            for (int i = 0; i < strarray.Count(); i++)
            {
                if (strarray[i].IndexOf("rings") > -1)
                {
                    strarray[i] = strarray[i].Replace("rings", "");
                    list_ring.Add(ls);
                    ls = new List<string>();
                    ls.Add(strarray[i]);
                }
                else
                {
                    ls.Add(strarray[i]);
                }
            }
            #region
            list_ring.Add(ls);
            ls = new List<string>();//清除缓存
            // Group 0, the text before the first "rings" token, is skipped.
            for (int j = 1; j < list_ring.Count; j++)
            {
                if (list_ring[j].Count < 3)
                {
                    throw new FaultException("计算长度时点要大于等于2个");
                }
                double perimetercount = 0;
                double areacount = 0;
                List<MapPoint> mappoints = new List<MapPoint>();
                mappoints = getMapPoints(list_ring[j], inputwkid);
                #region 计算周长
                // Only consecutive segments are summed, so the closing edge counts only when the
                // last point repeats the first; the unit square (0,0),(1,0),(1,1),(0,1) gives 3,
                // or 4 with (0,0) appended.
                for (int index = 1; index < mappoints.Count; index++)
                {
                    perimetercount = perimetercount + GetLineLength(mappoints[index - 1], mappoints[index]);
                }
                // The perimeter is appended before the point-count check below, but a throw there
                // discards the whole result.
                areasandLength.lengths.Add(perimetercount);
                #endregion
                #region 计算面积
                // Three or more tokens can still yield fewer than three points because tokens are
                // paired, and such a ring throws here.
                if (mappoints.Count < 3)
                {
                    throw new FaultException("计算长度时点要大于等于3个");
                }
                // The area is a fan of triangles from the first point. Each triangle's Heron area
                // takes the sign of the cross product, so opposite-turning pieces cancel and
                // concave rings are measured correctly.
                MapPoint op1 = mappoints[0];
                // 求其他两点的向量
                for (int index1 = 1; index1 < mappoints.Count - 1; ++index1)
                {
                    MapPoint p1 = mappoints[index1];
                    MapPoint p2 = mappoints[index1 + 1];
                    MapPoint p11 = new MapPoint(p1.X - op1.X, p1.Y - op1.Y);
                    MapPoint p21 = new MapPoint(p2.X - p1.X, p2.Y - p1.Y);
                    // For the unit square, triangles (0,0),(1,0),(1,1) and (0,0),(1,1),(0,1) both
                    // have a cross product of 1 and each adds 0.5, giving area 1.
                    double dir = p11.X * p21.Y - p11.Y * p21.X; //叉积

                    int sign = 0;
                    if (dir > 0)
                        sign = 1;
                    else if (dir < 0)
                        sign = -1;
                    // A zero cross product marks a degenerate triangle, such as one formed by a
                    // repeated closing point, and adds nothing.
                    if (sign != 0)
                    {
                        double area = GetAreaOfTriangle(op1, p1, p2) * sign;
                        areacount += (area);
                    }
                }
                // The absolute value makes the area the same for either ring orientation.
                areasandLength.areas.Add(Math.Abs(areacount));
                #endregion
            }
            #endregion
            return areasandLength;
        }
        /// <summary>
        /// 根据三点获取三角形的面积
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <returns></returns>
        private double GetAreaOfTriangle(MapPoint p1, MapPoint p2, MapPoint p3)
        {
            // Applies Heron's formula to the three side lengths; sides 3, 4, 5 give p = 6 and
            // sqrt(6*3*2*1) = 6.
            double lineLength1 = GetLineLength(p1, p2);
            double lineLength2 = GetLineLength(p2, p3);
            double lineLength3 = GetLineLength(p3, p1);
            double p = (lineLength1 + lineLength2 + lineLength3) / 2;
            // Rounding can make the product slightly negative for near-collinear points, so it is
            // clamped at zero before Sqrt.
            double area = System.Math.Sqrt(System.Math.Max(0.0, p * (p - lineLength1) * (p - lineLength2) * (p - lineLength3)));
            return area;
        }
        /// <summary>
        /// 根据两点获取两点间的距离
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        private double GetLineLength(MapPoint p1, MapPoint p2)
        {
            // Euclidean distance in input coordinate units that ignores the spatial reference;
            // (0,0) to (3,4) gives sqrt(25) = 5. The squared sum is formatted to text and parsed
            // back before the root is taken.
            return System.Math.Sqrt(double.Parse(((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y)).ToString()));
        }

        /// <summary>
        /// 根据坐标字符串初始化多面对象
        /// </summary>
        /// <param name="strPolygon">坐标字符串（多个点以逗号分割）</param>
        /// <param name="polygon">多面对象</param>
        /// <returns></returns>
        private bool StringToPolygon(string strPolygon, out Polygon polygon)
        {
            // A new Polygon is always assigned to the out parameter, even when the method returns
            // false.
            polygon = new Polygon();
            polygon.GeomtryType = "Polygon";

            //不带孔
            if (!strPolygon.Contains("|"))
            {
                polygon.Rings = new ObservableCollection<Peldavia.MapGISCitySvr.Lawer.Base.PointCollection>();
                // Without "|", the whole string is one ring of X,Y pairs; fewer than 8 tokens
                // (under four points) returns false, and the caller drops the piece.
                string[] strPoints = strPolygon.Split(',');
                if (strPoints.Length < 8)
                    return false;

                Peldavia.MapGISCitySvr.Lawer.Base.PointCollection pointCollection = new Peldavia.MapGISCitySvr.Lawer.Base.PointCollection();
                for (int point = 0; point < strPoints.Length - 1; point += 2)
                {
                    MapPoint pg = new MapPoint();
                    pg.X = double.Parse(strPoints[point]);
                    pg.Y = double.Parse(strPoints[point + 1]);
                    pointCollection.Add(pg);
                }
                polygon.Rings.Add(pointCollection);
            }
            else //带孔
            {
                string[] rings = null;
                string[][] pointList = null;

                // With "|", each piece becomes its own ring in order, with no minimum point count;
                // an empty piece gives an empty ring.
                rings = strPolygon.Split('|');
                pointList = new string[rings.Count()][];
                for (int i = 0; i < rings.Count(); i++)
                {
                    pointList[i] = rings[i].Split(',');
                }

                //对于孔处理，列表下标为0的数据是外环，下标为1的是内环。
                polygon.Rings = new ObservableCollection<Peldavia.MapGISCitySvr.Lawer.Base.PointCollection>();
                for (int ring = 0; ring < rings.Count(); ring++)
                {
                    Peldavia.MapGISCitySvr.Lawer.Base.PointCollection pointCollection = new Peldavia.MapGISCitySvr.Lawer.Base.PointCollection();
                    for (int point = 0; point < pointList[ring].Length - 1; point += 2)
                    {
                        MapPoint pg = new MapPoint();
                        // Parse errors propagate as exceptions, and BufferCalculate's catch
                        // handles them.
                        pg.X = double.Parse(pointList[ring][point]);
                        pg.Y = double.Parse(pointList[ring][point + 1]);
                        pointCollection.Add(pg);
                    }
                    polygon.Rings.Add(pointCollection);
                }
            }
            // Returns true whenever parsing finishes; bad numbers throw rather than return false.
            return true;
        }
        /// <summary>
        /// 矢量化服务,GNSBuffer分析
        /// </summary>
        /// <param name="ServerName">服务名称</param>
        /// <param name="strDotsInfo">点类型几何参数：格式：X1,Y1,X2,Y2|X3,Y3,X4,Y4。即：点要素之间使用"|"分隔；点要素内部使用","分隔.</param>
        /// <param name="strLineInfo">线类型几何参数：格式：X1,Y1,X2,Y2|X3,Y3,X4,Y4。即：线要素之间使用"|"分隔；线要素内部使用","分隔。</param>
        /// <param name="strRegInfo">面类型几何参数：（指无内环）格式：x11, y11,x12, y12,x13,y13。即：坐标串之间使用","分隔。
        /// <para>或者（指有内环）格式：1:1:p11Xcoord,p11 Ycoord|p12Xcoord,p12 Ycoord|p13Xcoord,p13 Ycoord;1:2:p21Xcoord,p21 Ycoord|p22Xcoord,p22 Ycoord|p23Xcoord,p23 Ycoord。即：1:1：外环开始；p11Xcoord,p11 Ycoord：第一个坐标点的X、Y值；p12Xcoord,p12 Ycoord：第二个坐标点的X、Y值；p13Xcoord,p13 Ycoord：第三个坐标果X、Y值。1:1：1表示多面体的编号；第二个1表示多面体中的环号。</para>
        /// </param>
        /// <param name="dradius">缓冲半径，按照地图坐标计算</param>
        /// <returns></returns>
        public BufferResult BufferCalculate(string ServerName, string strDotsInfo, string strLineInfo, string strRegInfo, double dradius)
        {
            // bSuccess starts true and is cleared by a send failure, an ErrFlag of 0, or a parse
            // error.
            BufferResult bResult = new BufferResult();
            bResult.bSuccess = true;
            MapInfo mInfo = _GetMapInfo(ServerName);
            if (mInfo == null)
            {
                // An unknown service name is reported as a fault, not as bSuccess false.
                throw new FaultException("服务不存在");
            }
            // The client is set up from the map data source: DSN, plus Aux1 parsed as an integer
            // (FormatException if it is not numeric); Aux2 below supplies the map name.
            GisSeverClient client = new GisSeverClient();
            //连接GIS服务器
            client.InitWebSvr(mInfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mInfo.LayersInfo.MapDataSource.Aux1), "", false);
            //构建请求
            PwCalculateBufferOper pco = new PwCalculateBufferOper();
            // The operation name selects the server-side buffer calculation, and the three
            // geometry strings and the radius are passed through unchanged.
            pco.opName = "GVP_EditOper.CalculateBuffer";
            pco.mapName = mInfo.LayersInfo.MapDataSource.Aux2;//mapname
            pco.dradius = dradius;
            pco.strDotsInfo = strDotsInfo;
            pco.strLineInfo = strLineInfo;
            pco.strRegInfo = strRegInfo;
            //执行请求
            BaseResultInfo rr;
            // Any exception from the request becomes bSuccess false instead of propagating.
            try
            {
                rr = client.SendRequest(pco);
            }
            catch (Exception)
            {
                bResult.bSuccess = false;
                return bResult;
            }
            // An ErrFlag of 0 is treated as failure.
            if (rr.ErrFlag == 0)
            {
                bResult.bSuccess = false;
                return bResult;
            }
            //获取结果
            string indexStr = System.Text.Encoding.Default.GetString(rr.rtnData, 0, rr.rtnData.Length);
            DataSet ds = new DataSet();
            Tools.GetDSFromXML(indexStr, out ds);
            DataTable dt = ds.Tables[0].Copy();

            // Results are read only when the table has exactly one row; otherwise bSuccess stays
            // true and nothing is added.
            if (dt.Rows.Count == 1)
            {
                try
                {
                    // Each kind is read only if its input was non-empty and the reply has the
                    // matching column. The cell holds polygons separated by '#', and any piece
                    // StringToPolygon rejects is dropped silently.
                    if (!string.IsNullOrEmpty(strDotsInfo) && dt.Columns.Contains("Points"))
                    {
                        string[] strPnt = dt.Rows[0]["Points"].ToString().Split('#');
                        foreach (string str in strPnt)
                        {
                            Polygon temp = null;
                            if (StringToPolygon(str, out temp))
                            {
                                bResult.PntBufferResult.Add(temp);
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(strLineInfo) && dt.Columns.Contains("Lines"))
                    {
                        string[] strLine = dt.Rows[0]["Lines"].ToString().Split('#');
                        foreach (string str in strLine)
                        {
                            Polygon temp = null;
                            if (StringToPolygon(str, out temp))
                            {
                                bResult.LinBufferResult.Add(temp);
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(strRegInfo) && dt.Columns.Contains("Regs"))
                    {
                        string[] strReg = dt.Rows[0]["Regs"].ToString().Split('#');
                        foreach (string str in strReg)
                        {
                            Polygon temp = null;
                            if (StringToPolygon(str, out temp))
                            {
                                bResult.RegBufferResult.Add(temp);
                            }
                        }
                    }
                }
                catch
                {
                    // A parse error clears bSuccess but keeps the polygons already added to the
                    // result lists.
                    bResult.bSuccess = false;
                }
            }
            return bResult;
        }
    }
}
