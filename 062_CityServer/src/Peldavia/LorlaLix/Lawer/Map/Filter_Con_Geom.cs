/*
 * Turns geometry sent as text into Lawer geometry objects and keeps it together with a query's map
 * extent, screen size, pixel tolerance, buffer distance and spatial relation. The string
 * StringToGeom normalizes ArcGIS-style type names and passes control to the enum overload. That
 * overload reads JSON when a "spatialReference" key appears, otherwise plain comma-separated
 * numbers, with "|" separating parts for polygons and polylines. The constructors fill the fields
 * from request strings. GetQueryPoint, GetQueryEnvelope and GetQueryPolygon then turn the stored
 * geometry and tolerance into a search shape, converting pixel tolerance to map units through
 * CellScale.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.Text;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Collections.Generic;

namespace Peldavia.MapGISCitySvr.Lawer.Map {
    // The Lawer's Geometry, not the namespace Peldavia.MapGISCitySvr.Geometry (122) that the one assembly also holds.
    using Geometry = Peldavia.MapGISCitySvr.Lawer.Base.Geometry;

    #region 请求参数部分
    /// <summary>
    /// 空间信息过滤器:导出服务使用ArcGIS识别器的扩展
    /// </summary>
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class Filter_Con_Geom : IExtensibleDataObject {

        #region 变量
        /// <summary>
        /// Stays null until a constructor parses a geometry. The query helpers branch on its
        /// GeomtryType string.
        /// </summary>
        private Geometry geometry = null;
        private Peldavia.MapGISCitySvr.Lawer.Base.Envelope mapextent = null;
        private Screen imageDisplay = null;
        private int tolerance = 0;
        private double bufdistance = 0;
        /// <summary>
        /// Starts as SpatialRelIntersects, and only the SpatialRel setter changes it.
        /// </summary>
        private spatialRelEnum spatialrel = spatialRelEnum.SpatialRelIntersects;
        #endregion

        #region 构造方法
        //默认构造方法
        public Filter_Con_Geom() {
            Init();
        }
        #endregion

        #region 属性
        public ExtensionDataObject ExtensionData {
            get;
            set;
        }

        /// <summary>
        /// The geometry stays null until a constructor parses one. The query helpers read it
        /// without a null check, so they need a geometry to be present.
        /// </summary>
        private void Init() {
            geometry = null;
            mapextent = new Envelope();
            imageDisplay = new Screen();
            tolerance = 0;
            bufdistance = 0;
        }
        //识别构造函数
        public Filter_Con_Geom(string geometryType, string geometry, string mapExtent, string imageDisplay, int tolerance, int sr) {
            // Identify filter: the geometry in reference sr, the extent as "xmin,ymin,xmax,ymax",
            // the screen as "width,height,dpi" and the tolerance in screen pixels.
            Init();
            if (!string.IsNullOrEmpty(geometryType)
                && !string.IsNullOrEmpty(geometry)) {
                this.geometry = StringToGeom(geometryType, geometry, sr);
            }

            if (!string.IsNullOrEmpty(mapExtent)) {
                string[] _mbr = mapExtent.Split(',');
                // "0,0,1000,500" gives XMin 0, YMin 0, XMax 1000, YMax 500. With fewer than four
                // values the default bounds stay, but the reference ID below is still set to sr.
                if (_mbr.Length >= 4) {
                    this.mapextent.XMin = double.Parse(_mbr[0]);
                    this.mapextent.YMin = double.Parse(_mbr[1]);
                    this.mapextent.XMax = double.Parse(_mbr[2]);
                    this.mapextent.YMax = double.Parse(_mbr[3]);
                }
                this.mapextent.SpatialReference.ReferenceID = sr;
            }

            if (!string.IsNullOrEmpty(imageDisplay)) {
                string[] dips = imageDisplay.Split(',');
                // "800,400,96" gives Width 800, Height 400, DPI 96. Fewer than three values keep
                // the default Screen.
                if (dips.Length >= 3) {
                    this.imageDisplay.Width = int.Parse(dips[0]);
                    this.imageDisplay.Height = int.Parse(dips[1]);
                    this.imageDisplay.DPI = int.Parse(dips[2]);
                }
            }
            // Kept in pixels; CellScale converts it to map units when a query shape is built.
            this.tolerance = tolerance;
        }

        //查询构造方法
        // 245's offline tasks name only the geometry.
        public Filter_Con_Geom(string geometryType, string geometry) : this(geometryType, geometry, 0, 0d) {
        }

        /// <summary>
        /// Query filter: a geometry plus a buffer distance in map units. The extent and screen stay
        /// as Init created them.
        /// </summary>
        public Filter_Con_Geom(string geometryType, string geometry, int sr, double bufdistance) {
            Init();
            if (!string.IsNullOrEmpty(geometryType)
                && !string.IsNullOrEmpty(geometry)) {
                this.geometry = StringToGeom(geometryType, geometry, sr);
            }
            this.bufdistance = bufdistance;
        }

        /// <summary>
        /// A non-empty spatialRel goes through the SpatialRel setter. Otherwise the Intersects
        /// default stays.
        /// </summary>
        public Filter_Con_Geom(string geometryType, string geometry, int inSR, string spatialRel, double bufdistance) {
            Init();
            if (!string.IsNullOrEmpty(geometryType)
                && !string.IsNullOrEmpty(geometry)) {
                this.geometry = StringToGeom(geometryType, geometry, inSR);
            }
            if (!string.IsNullOrEmpty(spatialRel)) {
                SpatialRel = spatialRel;
            }
            this.bufdistance = bufdistance;
        }

        #endregion

        #region 方法
        /// <summary>
        /// 写XYPoint系列坐标字符串格式转化为对象数组
        /// </summary>
        /// <param name="geometryType">几何对象类型</param>
        /// <param name="geometry">几何对象类型对应坐标字符串</param>
        /// <param name="sr">坐标空间参考ID</param>
        /// <returns>始终返回null</returns>
        public static string XYPointsToGeomSerilization(string geometryType, string geometry, int sr) {
            var o = StringToGeom(geometryType, geometry, sr);
            if (o != null) {
                return null;
            }
            else {
                return null;
            }
        }
        /// <summary>
        /// 查询过滤器构造查询几何查询对象
        /// </summary>
        /// <param name="geomType">序列化类型</param>
        /// <param name="geometry">字符串格式数据</param>
        /// <param name="sr"></param>
        /// <returns></returns>
        public static Geometry StringToGeom(string geometryType, string geometry, int sr) {
            // Both arguments must be non-empty, or a FaultException is raised for the service
            // caller.
            if (string.IsNullOrEmpty(geometryType) || string.IsNullOrEmpty(geometry)) {
                throw new FaultException("因为输入参数异常,无法序列化对象");
            }
            //兼容ArcGIS类型
            if (geometryType.IndexOf("esriGeometry") > -1) {
                // "esriGeometryPolygon" becomes "Polygon", so ArcGIS type names parse against
                // GeomeFilterTypeEnum.
                geometryType = geometryType.Replace("esriGeometry", string.Empty);
            }
            // GeometryTypeEnum.GeoMultiPolygon (309's task ranges): polygons, each after a "|".
            if (geometryType == "GeoMultiPolygon") {
                // Each "|"-separated part then becomes one ring of a single Polygon.
                geometryType = "Polygon";
            }
            // The case is ignored: 258's queries name a point layer's features GeometryTypeEnum.MultiPoint, this Multipoint.
            return StringToGeom((GeomeFilterTypeEnum)Enum.Parse(typeof(GeomeFilterTypeEnum), geometryType, true), geometry, sr);

        }

        /// <summary>
        /// Returns null in these cases: a Point with fewer than two values, an Envelope with fewer
        /// than four, a single-part Polygon or Polyline with fewer than four, or non-JSON "points"
        /// text with fewer than four numbers. Enum values outside the switch also return null.
        /// </summary>
        public static Geometry StringToGeom(GeomeFilterTypeEnum geometryType, string geometry, int sr) {
            if (string.IsNullOrEmpty(geometry)) {
                throw new FaultException("因为输入参数异常,无法序列化对象");
            }
            String[] sourceXY = null;
            // Polygon text is split further down, once it is known whether "|" separates several
            // parts.
            if (geometryType != GeomeFilterTypeEnum.Polygon) {
                sourceXY = geometry.Split(',');
            }

            switch (geometryType) {
                case GeomeFilterTypeEnum.Point:
                    // A point takes one of three forms: JSON, "x:..,y:.." or plain "x,y". Fewer
                    // than two comma parts fall through to null.
                    if (sourceXY.Length >= 2) {
                        MapPoint data = new MapPoint();
                        // Any text carrying a spatialReference key is treated as a full JSON
                        // MapPoint.
                        if (geometry.Contains("spatialReference")) {
                            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(MapPoint));
                            MemoryStream msObj = new MemoryStream(Encoding.UTF8.GetBytes(geometry));
                            try {
                                data = ser.ReadObject(msObj) as MapPoint;
                            }
                            catch (Exception e) {
                                throw new FaultException("序列化格式错误,请检查:" + geometry + "或者问题在于:" + e.Message);
                            }
                        }
                        else if (geometry.Contains("x:") && geometry.Contains("y:")) {
                            // "x:10,y:20" splits into "x:10" and "y:20", and the parts after the
                            // colons give X 10 and Y 20.
                            string[] x = sourceXY[0].Split(':');
                            string[] y = sourceXY[1].Split(':');
                            data.X = double.Parse(x[1]);
                            data.Y = double.Parse(y[1]);
                        }
                        else {
                            // "10,20" gives X 10, Y 20; values after the second are ignored.
                            data.X = double.Parse(sourceXY[0]);
                            data.Y = double.Parse(sourceXY[1]);
                        }
                        // A new reference carrying sr replaces whatever the JSON held, so every
                        // point returned from here is in sr.
                        data.SpatialReference = new SpatialReference();
                        data.SpatialReference.ReferenceID = sr;
                        data.GeomtryType = "Point";
                        return data;
                    }
                    break;
                case GeomeFilterTypeEnum.Multipoint:
                    MultiPoint mdata = new MultiPoint();
                    // JSON is read only when both keys appear. Text with no "points" key skips
                    // both branches and returns an empty MultiPoint rather than null.
                    if (geometry.Contains("spatialReference")
                        && geometry.Contains("points")) {
                        DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(MultiPoint));
                        MemoryStream msObj = new MemoryStream(Encoding.UTF8.GetBytes(geometry));
                        try {
                            mdata = ser.ReadObject(msObj) as MultiPoint;
                        }
                        catch (Exception e) {
                            throw new FaultException("序列化格式错误,请检查:" + geometry + "或者问题在于:" + e.Message);
                        }
                    }
                    else if (geometry.Contains("points")) {
                        #region
                        // Removing the key and all braces and brackets turns
                        // "points":[[1,2],[3,4]] into "1,2,3,4", which is read in pairs as (1,2)
                        // and (3,4).
                        string ptStr = geometry;
                        ptStr = ptStr.Replace("\"points\":", string.Empty);
                        ptStr = ptStr.Replace("{", string.Empty);
                        ptStr = ptStr.Replace("}", string.Empty);
                        ptStr = ptStr.Replace("[", string.Empty);
                        ptStr = ptStr.Replace("]", string.Empty);
                        string[] points = ptStr.Split(',');
                        // At least two points (four numbers) are required; fewer leave through the
                        // break and return null.
                        if (points.Count() >= 4) {
                            for (int p = 0; p < points.Count(); p += 2) {
                                mdata.Points.Add(new MapPoint(double.Parse(points[p]), double.Parse(points[p + 1])));
                            }
                        }
                        else {
                            break;
                        }
                        #endregion
                    }
                    mdata.GeomtryType = "MultiPoint";
                    return mdata;
                case GeomeFilterTypeEnum.Envelope:
                    // The envelope is read either as JSON or as "xmin,ymin,xmax,ymax", and needs
                    // four comma parts either way.
                    if (sourceXY.Length >= 4) {
                        var data = new Envelope();
                        if (geometry.Contains("spatialReference")) {
                            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(Envelope));
                            MemoryStream msObj = new MemoryStream(Encoding.UTF8.GetBytes(geometry));
                            try {
                                data = ser.ReadObject(msObj) as Envelope;
                            }
                            catch (Exception e) {
                                throw new FaultException("序列化格式错误,请检查:" + geometry + "或者" + e.Message);
                            }
                        }
                        else {
                            // sr is applied on this plain-text path; a JSON envelope keeps the
                            // reference it was deserialized with.
                            data.XMin = double.Parse(sourceXY[0]);
                            data.YMin = double.Parse(sourceXY[1]);
                            data.XMax = double.Parse(sourceXY[2]);
                            data.YMax = double.Parse(sourceXY[3]);
                            data.SpatialReference.ReferenceID = sr;
                        }
                        data.GeomtryType = "Envelope";
                        return data;
                    }
                    break;
                case GeomeFilterTypeEnum.Polygon:
                case GeomeFilterTypeEnum.Polyline:
                    #region "101849.793800006,2439064.4214|122724.738200001,2451324.6679";
                    string[] sources = null;
                    string[][] PaSources = null;
                    // "a,b,c,d|e,f,g,h" gives two parts, and each part is split into its own
                    // coordinate array.
                    if (geometry.Contains("|")) {
                        sources = geometry.Split('|');
                        PaSources = new string[sources.Count()][];
                        for (int i = 0; i < sources.Count(); i++) {
                            PaSources[i] = sources[i].Split(',');
                        }
                    }
                    else {
                        // A single part needs at least two points (four numbers), otherwise null
                        // is returned.
                        sourceXY = geometry.Split(',');
                        if (sourceXY.Length < 4) {
                            break;
                        }
                    }
                    PointCollection poitCollection = new PointCollection();
                    List<PointCollection> poitCollections = new List<PointCollection>();
                    // Only non-JSON text is read into points here. JSON text skips both loops and
                    // is deserialized below.
                    if (!geometry.Contains("spatialReference")
                        && !geometry.Contains("|")) {
                        // Steps in pairs while i < Length - 1, so a trailing unpaired value is
                        // dropped: "1,2,3,4,5" gives (1,2) and (3,4).
                        for (int i = 0; i < sourceXY.Length - 1; i += 2) {
                            MapPoint MapPoint = new MapPoint();
                            MapPoint.X = double.Parse(sourceXY[i]);
                            MapPoint.Y = double.Parse(sourceXY[i + 1]);
                            poitCollection.Add(MapPoint);
                        }
                    }
                    else if (!geometry.Contains("spatialReference")
                        && geometry.Contains("|")) {
                        // One PointCollection per "|" part; the polyline branch uses these as its
                        // paths.
                        for (int j = 0; j < PaSources.Length; j++) {
                            PointCollection pc = new PointCollection();
                            for (int k = 0; k < PaSources[j].Length - 1; k += 2) {
                                MapPoint MapPoint = new MapPoint();
                                MapPoint.X = double.Parse(PaSources[j][k]);
                                MapPoint.Y = double.Parse(PaSources[j][k + 1]);
                                pc.Add(MapPoint);
                            }
                            poitCollections.Add(pc);
                        }
                    }
                    if (geometryType == GeomeFilterTypeEnum.Polyline) {
                        Polyline data = new Polyline();
                        if (geometry.Contains("spatialReference")) {
                            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(Polyline));
                            MemoryStream msObj = new MemoryStream(Encoding.UTF8.GetBytes(geometry));
                            try {
                                data = ser.ReadObject(msObj) as Polyline;
                            }
                            catch (Exception e) {
                                throw new FaultException("序列化格式错误,请检查:" + geometry + "或者" + e.Message);
                            }
                        }
                        else {
                            if (!geometry.Contains("|")) {
                                // Single-part text becomes a polyline with one path.
                                data.Paths = new ObservableCollection<PointCollection>();
                                data.Paths.Add(poitCollection);
                            }
                            else if (geometry.Contains("|")) {
                                data.Paths = new ObservableCollection<PointCollection>();
                                for (int tmpI = 0; tmpI < poitCollections.Count; tmpI++)
                                    data.Paths.Add(poitCollections[tmpI]);
                            }
                        }
                        data.GeomtryType = "Polyline";
                        return data;
                    }
                    else if (geometryType == GeomeFilterTypeEnum.Polygon) {
                        Polygon data = new Polygon();
                        if (geometry.Contains("spatialReference")) {
                            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(Polygon));
                            MemoryStream msObj = new MemoryStream(Encoding.UTF8.GetBytes(geometry));
                            try {
                                data = ser.ReadObject(msObj) as Polygon;
                            }
                            catch (Exception e) {
                                throw new FaultException("序列化格式错误,请检查:" + geometry + "或者" + e.Message);
                            }
                        }
                        else {
                            if (!geometry.Contains("|")) {
                                data.Rings = new ObservableCollection<PointCollection>();
                                data.Rings.Add(poitCollection);
                            }
                            else {
                                data.Rings = new ObservableCollection<PointCollection>();
                                // Rings are rebuilt directly from PaSources with the same pairwise
                                // stepping, one ring per "|" part.
                                for (int pap = 0; pap < sources.Count(); pap++) {
                                    PointCollection pc = new PointCollection();
                                    for (int k = 0; k < PaSources[pap].Length - 1; k += 2) {
                                        MapPoint MapPoint = new MapPoint();
                                        MapPoint.X = double.Parse(PaSources[pap][k]);
                                        MapPoint.Y = double.Parse(PaSources[pap][k + 1]);
                                        pc.Add(MapPoint);
                                    }
                                    data.Rings.Add(pc);
                                }
                            }
                        }
                        data.GeomtryType = "Polygon";
                        return data;
                    }
                    break;
                    #endregion
                default:
                    break;
            }
            // Reached through the breaks above when the input is too short, or for an enum value
            // the switch does not handle.
            return null;
        }
        #endregion

        #region DataMember
        [DataMember(Order = 0)]
        public string GeometryType {
            // Returns null when no geometry was parsed.
            get { return geometry == null ? null : geometry.GeomtryType.ToString(); }
        }

        [DataMember(Order = 1)]
        public Envelope MapExtent {
            get { return mapextent; }
            set { mapextent = value; }
        }

        [DataMember(Order = 2)]
        public Screen ImageDisplay {
            get { return imageDisplay; }
            set { imageDisplay = value; }
        }

        [DataMember(Order = 3)]
        public int Tolerance {
            get { return tolerance; }
            set { tolerance = value; }
        }

        [DataMember(Order = 4)]
        public double Bufdistance {
            get { return bufdistance; }
            set { bufdistance = value; }
        }

        [DataMember(Order = 5)]
        public string SpatialRel {
            get { return spatialrel.ToString(); }
            set {
                // "esriSpatialRelContains" becomes "SpatialRelContains" before a case-sensitive
                // parse. A name outside spatialRelEnum throws ArgumentException.
                var newvalue = value.Replace("esri", "");
                this.spatialrel = (spatialRelEnum)Enum.Parse(typeof(spatialRelEnum), newvalue, false);
            }
        }

        public Geometry Geom {
            get { return geometry; }
            set { geometry = value; }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 获取地图点量测
        /// </summary>
        /// <param name="pt">地图点量测</param>
        /// <param name="distance">地图量测</param>
        /// <returns>返回是否成功</returns>
        public bool GetQueryPoint(out MapPoint pt, out double distance) {
            MapPoint mapPt = new MapPoint();
            // Returns false unless the geometry is a point and at least one of tolerance or
            // bufdistance is positive. The && binds tighter than the ||.
            if (this.geometry.GeomtryType != GeometryTypeEnum.Point.ToString()
                || tolerance <= 0 && bufdistance <= 0) {
                pt = mapPt;
                distance = 0;
                return false;
            }
            // A positive buffer takes precedence over tolerance. With no buffer, tolerance 4 and a
            // CellScale of 1.25 give a distance of 5.
            if (bufdistance > 0) {
                distance = this.bufdistance;
            }
            else {
                distance = tolerance * CellScale;
            }
            pt = this.geometry as MapPoint;
            return true;
        }

        /// <summary>
        /// 获取带有容差的查询外包框
        /// </summary>
        /// <returns>返回查询外包框</returns>
        public Envelope GetQueryEnvelope() {
            // Only an envelope geometry yields a result; any other type returns null.
            if (this.geometry.GeomtryType != GeometryTypeEnum.Envelope.ToString()) {
                return null;
            }
            Envelope envelope = this.geometry as Envelope;
            // Moves each edge of the stored envelope outward by tolerance in map units: tolerance
            // 2 with CellScale 1.25 moves each edge by 2.5. The envelope is changed in place, so
            // Geom holds the widened bounds afterwards.
            if (tolerance > 0) {
                envelope.XMax += (tolerance * CellScale);
                envelope.XMin -= (tolerance * CellScale);
                envelope.YMax += (tolerance * CellScale);
                envelope.YMin -= (tolerance * CellScale);
            }
            return envelope;
        }

        /// <summary>
        /// 获取带有容差的查询面对象
        /// </summary>
        /// <returns>返回查询面</returns>
        public Polygon GetQueryPolygon() {
            // Only polygons and polylines qualify. A polyline also needs a positive tolerance or
            // buffer to be widened into an area.
            if (this.geometry.GeomtryType != GeometryTypeEnum.Polygon.ToString()
                && this.geometry.GeomtryType != GeometryTypeEnum.Polyline.ToString()) {
                return null;
            }
            if (this.geometry.GeomtryType == GeometryTypeEnum.Polyline.ToString()) {
                if (tolerance <= 0 && bufdistance <= 0) {
                    return null;
                }
            }
            Polygon res = null;
            // A polygon is returned as stored, whatever the tolerance or buffer.
            if (this.geometry.GeomtryType == GeometryTypeEnum.Polygon.ToString()) {
                return this.geometry as Polygon;
            }
            else {
                // With no buffer, tolerance in map units is written into bufdistance, so
                // Bufdistance reports that value afterwards.
                if (bufdistance <= 0) {
                    this.bufdistance = tolerance * CellScale;
                }
                // The polyline's Buf produces the polygon that is returned.
                res = (this.geometry as Polyline).Buf(bufdistance);
            }
            return res;
        }

        /// <summary>
        /// 获取比例尺
        /// </summary>
        public double CellScale {
            get {
                // Map units per pixel averaged over both axes: an extent 1000 wide and 500 high on
                // an 800 by 400 screen gives 1500 / 1200 = 1.25.
                return (this.mapextent.Width + this.mapextent.Height) / (this.imageDisplay.Width + this.imageDisplay.Height);
            }
        }
        #endregion

        #region 枚举
        /// <summary>
        /// The names the string StringToGeom parses, ignoring case. An "esriGeometry" prefix is
        /// removed first, and "GeoMultiPolygon" is read as Polygon.
        /// </summary>
        [DataContract]
        public enum GeomeFilterTypeEnum {
            Envelope,
            Polygon,
            Point,
            Polyline,    //折线
            Multipoint    //点集合
        }
        #endregion
    }
    #endregion
}
