// The GIS server stand-in's map drawing (GVP_MapServer.GetMap, GetMapNoCache, GetMapByCon and GetMapEx, which
// the map service's exports and tiles send): the stored features of the map's visible layers (strLayerState: a state
// per layer, 1 drawn, 0 not, in the map's layer order; none: all drawn) that lie in the box (rcBox) drawn into
// an image of nWidth by nHeight pixels on white, lines in blue, polygons' outlines in green, points as red
// squares; GetMapByCon draws only the features of a layer that meet its condition (DataLst: layerid,
// strCondition). The dynamic annotation map (GVP_MapServer.GetDynamicAnnotationMapEx) draws, for want of
// fonts, a black bar where each such feature's label stands (a point's place, a line's middle vertex, a
// polygon's mean vertex). The reply is the header, '#', the picture's description (PwPicInfo: its type, length and
// box), '#' and the PNG's bytes, written here (no drawing library: a plain raster and PNG writer).
// GVP_MapServer.GetDynamicAnnotationListEx lists the layers that the map document gives an annotation field
// ("annotation": "编号"), a Layer row each (LayerID, LayerName, Visible 1). GVP_MapServer.GetDispLabel (258's
// PwDispLabelInfo) gives the labels of such a layer (strLayerID) in the box (rect) for a picture of nWidth by nHeight
// pixels: the count, '#' and a Label row each (Text: the annotation field's value, X, Y: the label's place, its box for
// 12 pixels a character and 12 high, Angle 0); a layer without an annotation field is refused.
using System.Buffers.Binary;
using System.IO.Compression;
using System.Text;
using System.Xml.Linq;

namespace GisServerStandIn;

static class MapServerOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_MapServer.GetMap"] = Draw;
        operations["GVP_MapServer.GetMapNoCache"] = Draw;
        operations["GVP_MapServer.GetMapByCon"] = Draw;
        operations["GVP_MapServer.GetMapEx"] = Draw;
        operations["GVP_MapServer.GetDynamicAnnotationMapEx"] = request => Draw(request, true);
        // 148's WMS: the map's layers (the count, '#', a Layer row each: LayerID, LayerName, GeomType).
        operations["GVP_MapServer.GetMapLayerLst"] = request => MapDocument.Use(request, false, map =>
            map.layers.Count + "#" + string.Concat(map.layers.Select(l => Xml.Row("Layer", new[] { Xml.V("LayerID", l.id), Xml.V("LayerName", l.name), Xml.V("GeomType", l.GeomType) }))));
        operations["GVP_MapServer.GetDynamicAnnotationListEx"] = AnnotationList;
        operations["GVP_MapServer.GetDispLabel"] = DispLabel;
        // 269's tiles (146's tile service): a tile drawn as the map of its box.
        operations["GVP_TileOper.GetTile"] = Tile;
    }

    /// <summary>
    /// A tile (grade, row counted from the bottom of the grade's 2^grade rows, col) of the scheme that the map's metadata give
    /// (WebGisPlusOper: 256 pixels, origin at the top left of the features, resolution 1024 / 2^grade): the map of its box.
    /// </summary>
    static string Tile(Request request)
    {
        int grade = request.Int("grade");
        long rows = 1L << Math.Clamp(grade, 0, 30);
        long row = rows - 1 - request.Long("row"), col = request.Long("col");
        if (grade < 0 || grade > 30 || row < 0 || row >= rows || col < 0) throw new GisError("ErrParam", "瓦片编号无效：" + grade + "/" + request.Long("row") + "/" + col);
        var points = MapDocument.Use(request, false, map => map.layers.SelectMany(l => l.features).Where(f => f.geometry != null).SelectMany(f => f.geometry.Parts()).SelectMany(p => p).ToList());
        double ox = points.Count == 0 ? 0 : points.Min(p => p.X), oy = points.Count == 0 ? 0 : points.Max(p => p.Y), size = 256 * 1024.0 / (1L << grade);
        return Draw(new Request(new XElement("PwMapDispOpr", new XElement("mapName", request.Str("mapName")), new XElement("nWidth", 256), new XElement("nHeight", 256),
            new XElement("rcBox", new XElement("xmin", Xml.Text(ox + col * size)), new XElement("ymin", Xml.Text(oy - (row + 1) * size)),
                new XElement("xmax", Xml.Text(ox + (col + 1) * size)), new XElement("ymax", Xml.Text(oy - row * size))))), false);
    }

    static string AnnotationList(Request request)
    {
        return MapDocument.Use(request, false, map => string.Concat(map.layers.Where(l => !string.IsNullOrEmpty(l.annotation))
            .Select(l => Xml.Row("Layer", new[] { Xml.V("LayerID", l.id), Xml.V("LayerName", l.name), Xml.V("Visible", 1) }))));
    }

    static string DispLabel(Request request)
    {
        XElement box = request.Element("rect") ?? throw new GisError("ErrParam", "缺少标注范围");
        double xmin = Xml.Number(box.Element("xmin")?.Value), ymin = Xml.Number(box.Element("ymin")?.Value);
        double xmax = Xml.Number(box.Element("xmax")?.Value), ymax = Xml.Number(box.Element("ymax")?.Value);
        int width = request.Int("nWidth"), height = request.Int("nHeight");
        if (width <= 0 || height <= 0 || xmax <= xmin || ymax <= ymin)
            throw new GisError("ErrParam", "标注范围或图片大小无效");
        var area = new Region(new[] { new Pt(xmin, ymin), new Pt(xmax, ymin), new Pt(xmax, ymax), new Pt(xmin, ymax) });
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("strLayerID"));
            if (string.IsNullOrEmpty(layer.annotation)) throw new GisError("ErrParam", "图层" + layer.name + "没有注记字段");
            double unitX = (xmax - xmin) / width, unitY = (ymax - ymin) / height;
            var rows = layer.Select(null, area).Where(f => !string.IsNullOrEmpty(f.Value(layer.annotation)) && LabelPoint(f.geometry) != null).Select(f =>
            {
                string text = f.Value(layer.annotation);
                var (x, y) = LabelPoint(f.geometry).Value;
                double halfWidth = text.Length * 6 * unitX, halfHeight = 6 * unitY;
                return new[]
                {
                    Xml.V("Text", text), Xml.V("X", x), Xml.V("Y", y), Xml.V("XMin", x - halfWidth), Xml.V("XMax", x + halfWidth),
                    Xml.V("YMin", y - halfHeight), Xml.V("YMax", y + halfHeight), Xml.V("Angle", 0)
                };
            }).ToList();
            return rows.Count + "#" + Xml.Rows("Labels", "Label", rows);
        });
    }

    /// <summary>Where a feature's label stands: a point's place, a line's middle vertex, a polygon's mean vertex; null for none.</summary>
    static (double, double)? LabelPoint(Geometry geometry)
    {
        if (geometry == null) return null;
        List<List<double>> vertices = geometry.x.HasValue && geometry.y.HasValue
            ? new List<List<double>> { new List<double> { geometry.x.Value, geometry.y.Value } }
            : ((geometry.IsPolygon ? geometry.rings : geometry.paths) ?? new List<List<List<double>>>()).FirstOrDefault();
        if (vertices == null || vertices.Count == 0) return null;
        return geometry.IsPolygon ? (vertices.Average(v => v[0]), vertices.Average(v => v[1])) : (vertices[vertices.Count / 2][0], vertices[vertices.Count / 2][1]);
    }

    static string Draw(Request request)
    {
        return Draw(request, false);
    }

    static string Draw(Request request, bool annotation)
    {
        XElement box = request.Element("rcBox") ?? throw new GisError("ErrParam", "缺少地图范围");
        double xmin = Xml.Number(box.Element("xmin")?.Value), ymin = Xml.Number(box.Element("ymin")?.Value);
        double xmax = Xml.Number(box.Element("xmax")?.Value), ymax = Xml.Number(box.Element("ymax")?.Value);
        int width = request.Int("nWidth"), height = request.Int("nHeight");
        if (width <= 0 || height <= 0 || width > 4096 || height > 4096 || xmax <= xmin || ymax <= ymin)
            throw new GisError("ErrParam", "地图范围或图片大小无效");
        var conditions = (request.Element("DataLst")?.Elements("PwQueryLayer") ?? Enumerable.Empty<XElement>())
            .ToDictionary(q => (int)Xml.Number(q.Element("layerid")?.Value), q => q.Element("strCondition")?.Value);
        string[] states = (request.Str("strLayerState") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);

        var image = new Raster(width, height);
        Func<double, double, (double, double)> pixel = (x, y) => ((x - xmin) / (xmax - xmin) * width, (ymax - y) / (ymax - ymin) * height);
        MapDocument.Use(request, false, map =>
        {
            for (int i = 0; i < map.layers.Count; i++)
            {
                Layer layer = map.layers[i];
                if (states.Length > 0 && (i >= states.Length || states[i].Trim() != "1"))
                    continue;
                conditions.TryGetValue(layer.id, out string condition);
                foreach (Feature feature in layer.Select(condition, null))
                    if (annotation) image.Label(feature.geometry, pixel);
                    else image.Draw(feature.geometry, pixel);
            }
            return "";
        });
        byte[] png = image.Png();
        string info = "<PwPicInfo><strName>" + Xml.Escape(request.Str("strImgType") ?? "png") + "</strName><nLen>" + png.Length + "</nLen><XMin>" + Xml.Text(xmin)
            + "</XMin><YMin>" + Xml.Text(ymin) + "</YMin><XMax>" + Xml.Text(xmax) + "</XMax><YMax>" + Xml.Text(ymax) + "</YMax></PwPicInfo>#";
        return info + Binary.Embed(png);
    }

    /// <summary>An RGBA image on opaque white, with the plainest drawing of points, lines and polygon outlines.</summary>
    sealed class Raster
    {
        static readonly byte[] Line = { 0, 0, 255, 255 }, Outline = { 0, 160, 0, 255 }, Point = { 255, 0, 0, 255 }, Text = { 0, 0, 0, 255 };
        readonly int width, height;
        readonly byte[] rgba;

        public Raster(int width, int height)
        {
            this.width = width;
            this.height = height;
            rgba = Enumerable.Repeat((byte)255, width * height * 4).ToArray();
        }

        public void Draw(Geometry geometry, Func<double, double, (double, double)> pixel)
        {
            if (geometry == null) return;
            if (geometry.x.HasValue && geometry.y.HasValue)
            {
                var (px, py) = pixel(geometry.x.Value, geometry.y.Value);
                for (int dx = -2; dx <= 2; dx++)
                    for (int dy = -2; dy <= 2; dy++)
                        Set((int)Math.Floor(px) + dx, (int)Math.Floor(py) + dy, Point);
                return;
            }
            byte[] colour = geometry.IsPolygon ? Outline : Line;
            foreach (var part in geometry.IsPolygon ? geometry.rings : geometry.paths ?? new List<List<List<double>>>())
                for (int k = 1; k < part.Count; k++)
                {
                    var (x0, y0) = pixel(part[k - 1][0], part[k - 1][1]);
                    var (x1, y1) = pixel(part[k][0], part[k][1]);
                    Segment(x0, y0, x1, y1, colour);
                }
        }

        /// <summary>A bar of 9 by 3 pixels where the feature's label stands.</summary>
        public void Label(Geometry geometry, Func<double, double, (double, double)> pixel)
        {
            var place = LabelPoint(geometry);
            if (place == null) return;
            var (px, py) = pixel(place.Value.Item1, place.Value.Item2);
            for (int dx = -4; dx <= 4; dx++)
                for (int dy = -1; dy <= 1; dy++)
                    Set((int)Math.Floor(px) + dx, (int)Math.Floor(py) + dy, Text);
        }

        void Segment(double x0, double y0, double x1, double y1, byte[] colour)
        {
            int steps = (int)Math.Ceiling(Math.Max(Math.Abs(x1 - x0), Math.Abs(y1 - y0)));
            if (steps > 4 * (width + height)) steps = 4 * (width + height);
            for (int s = 0; s <= steps; s++)
            {
                double t = steps == 0 ? 0 : (double)s / steps;
                Set((int)Math.Floor(x0 + (x1 - x0) * t), (int)Math.Floor(y0 + (y1 - y0) * t), colour);
            }
        }

        void Set(int x, int y, byte[] colour)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            Array.Copy(colour, 0, rgba, (y * width + x) * 4, 4);
        }

        /// <summary>The image as a PNG: 8-bit RGBA (opaque), each row unfiltered, one zlib stream.</summary>
        public byte[] Png()
        {
            var rows = new MemoryStream();
            using (var z = new ZLibStream(rows, CompressionLevel.Fastest, true))
                for (int y = 0; y < height; y++)
                {
                    z.WriteByte(0);
                    z.Write(rgba, y * width * 4, width * 4);
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", rows.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BinaryPrimitives.WriteInt32BigEndian(head, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            png.Write(head);
            png.Write(data);
            byte[] crc = new byte[4];
            BinaryPrimitives.WriteUInt32BigEndian(crc, Crc(head.AsSpan(4).ToArray().Concat(data)));
            png.Write(crc);
        }

        static uint Crc(IEnumerable<byte> bytes)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                c ^= b;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xFFFFFFFF;
        }
    }
}
