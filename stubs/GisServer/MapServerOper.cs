// The map drawing operations (GVP_MapServer.*) of the GIS server stand-in, a plain drawing of the
// stored features, not a renderer: GetMap, GetMapNoCache, GetMapByCon and GetMapEx draw the layers
// that the layer states (strLayerState, one state a layer in the document's order; 0 hidden) show,
// the features that each layer's condition (DataLst) selects, in the box (rcBox) and size asked:
// points as squares, lines two pixels wide, polygons filled and outlined, each layer in a colour of
// its own, on white (which the clients make transparent). GetDynamicAnnotationMapEx draws the labels
// of the layers that the document gives an annotation field ("annotation": "编号") as a bar of the
// label's length at each feature, and GetDynamicAnnotationListEx lists those layers. The image is a
// PNG whatever type is asked.
using System.IO.Compression;
using System.Xml.Linq;

namespace GisServerStandIn;

static class MapServerOper
{
    static readonly byte[][] Palette =
    {
        new byte[] { 0, 90, 200 }, new byte[] { 200, 30, 30 }, new byte[] { 0, 150, 60 },
        new byte[] { 220, 130, 0 }, new byte[] { 130, 50, 170 }, new byte[] { 0, 150, 160 }
    };

    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_MapServer.GetMap"] = r => Image(Draw(r, false));
        operations["GVP_MapServer.GetMapNoCache"] = r => Image(Draw(r, false));
        operations["GVP_MapServer.GetMapByCon"] = r => Image(Draw(r, false));
        operations["GVP_MapServer.GetMapEx"] = r => Image(Draw(r, false));
        operations["GVP_MapServer.GetDynamicAnnotationMapEx"] = r => Image(Draw(r, true));
        operations["GVP_MapServer.GetDynamicAnnotationListEx"] = AnnotationList;
    }

    /// <summary>A binary result: its length, '#' and the bytes.</summary>
    static string Image(byte[] image)
    {
        return image.Length + "#" + Binary.Embed(image);
    }

    /// <summary>The layers with an annotation field: a Layer row each (LayerID, LayerName, Visible 1).</summary>
    static string AnnotationList(Request request)
    {
        return MapDocument.Use(request, false, map => string.Concat(map.layers.Where(l => !string.IsNullOrEmpty(l.annotation))
            .Select(l => Xml.Row("Layer", new[] { Xml.V("LayerID", l.id), Xml.V("LayerName", l.name), Xml.V("Visible", 1) }))));
    }

    static byte[] Draw(Request request, bool annotation)
    {
        XElement box = request.Element("rcBox") ?? throw new GisError("ErrParam", "缺少出图范围");
        double xmin = Xml.Number(box.Element("xmin")?.Value), ymin = Xml.Number(box.Element("ymin")?.Value);
        double xmax = Xml.Number(box.Element("xmax")?.Value), ymax = Xml.Number(box.Element("ymax")?.Value);
        int width = request.Int("nWidth"), height = request.Int("nHeight");
        if (width < 1 || height < 1 || width > 4096 || height > 4096) throw new GisError("ErrParam", "图片大小无效：" + width + "x" + height);
        if (xmax <= xmin || ymax <= ymin) throw new GisError("ErrParam", "出图范围无效");
        string[] states = (request.Str("strLayerState") ?? "").Split(',');
        var conditions = new Dictionary<long, string>();
        foreach (XElement layer in request.Element("DataLst")?.Elements("PwQueryLayer") ?? Enumerable.Empty<XElement>())
            conditions[(long)Xml.Number(layer.Element("layerid")?.Value)] = layer.Element("strCondition")?.Value;
        byte[] image = null;
        MapDocument.Use(request, false, map =>
        {
            var canvas = new Canvas(width, height, xmin, ymin, xmax, ymax);
            for (int i = 0; i < map.layers.Count; i++)
            {
                Layer layer = map.layers[i];
                if (i >= states.Length || !int.TryParse(states[i], out int state) || state == 0) continue;
                if (annotation && string.IsNullOrEmpty(layer.annotation)) continue;
                conditions.TryGetValue(layer.id, out string condition);
                byte[] colour = annotation ? new byte[] { 60, 60, 60 } : Palette[i % Palette.Length];
                foreach (Feature feature in layer.Select(condition, null).Where(f => f.geometry != null))
                {
                    if (annotation) canvas.Label(feature.geometry.Parts()[0][0], (feature.Value(layer.annotation) ?? "").Length, colour);
                    else canvas.Geometry(feature.geometry, colour);
                }
            }
            image = canvas.Png();
            return "";
        });
        return image;
    }

    sealed class Canvas
    {
        readonly int w, h;
        readonly double x0, y0, sx, sy;
        readonly byte[] rgba;

        public Canvas(int width, int height, double xmin, double ymin, double xmax, double ymax)
        {
            w = width; h = height; x0 = xmin; y0 = ymax;
            sx = width / (xmax - xmin); sy = height / (ymax - ymin);
            rgba = new byte[w * h * 4];
            Array.Fill(rgba, (byte)255);
        }

        (double, double) Pixel(Pt p) { return ((p.X - x0) * sx, (y0 - p.Y) * sy); }

        void Set(int x, int y, byte[] c)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            int i = (y * w + x) * 4;
            rgba[i] = c[0]; rgba[i + 1] = c[1]; rgba[i + 2] = c[2]; rgba[i + 3] = 255;
        }

        void Block(double cx, double cy, int halfW, int halfH, byte[] c)
        {
            for (int y = (int)Math.Round(cy) - halfH; y <= (int)Math.Round(cy) + halfH; y++)
                for (int x = (int)Math.Round(cx) - halfW; x <= (int)Math.Round(cx) + halfW; x++) Set(x, y, c);
        }

        void Segment(Pt a, Pt b, byte[] c)
        {
            var (ax, ay) = Pixel(a);
            var (bx, by) = Pixel(b);
            int steps = (int)Math.Ceiling(Math.Max(Math.Abs(bx - ax), Math.Abs(by - ay)));
            if (steps > 20000) steps = 20000;
            for (int s = 0; s <= steps; s++)
            {
                double t = steps == 0 ? 0 : (double)s / steps;
                int x = (int)Math.Floor(ax + (bx - ax) * t), y = (int)Math.Floor(ay + (by - ay) * t);
                Set(x, y, c); Set(x + 1, y, c); Set(x, y + 1, c);
            }
        }

        public void Geometry(Geometry g, byte[] c)
        {
            List<Pt[]> parts = g.Parts();
            if (g.IsPolygon) Fill(parts, new byte[] { (byte)((c[0] + 255) / 2), (byte)((c[1] + 255) / 2), (byte)((c[2] + 255) / 2) });
            foreach (Pt[] part in parts)
            {
                if (part.Length == 1) { var (px, py) = Pixel(part[0]); Block(px, py, 3, 3, c); continue; }
                for (int i = 0; i + 1 < part.Length; i++) Segment(part[i], part[i + 1], c);
                if (g.IsPolygon) Segment(part[part.Length - 1], part[0], c);
            }
        }

        /// <summary>The rings filled by the even-odd rule, a scan line at each pixel row's middle.</summary>
        void Fill(List<Pt[]> rings, byte[] c)
        {
            var edges = rings.SelectMany(r => r.Select((p, i) => (Pixel(p), Pixel(r[(i + 1) % r.Length])))).ToList();
            for (int y = 0; y < h; y++)
            {
                double yc = y + 0.5;
                var xs = new List<double>();
                foreach (var ((ax, ay), (bx, by)) in edges)
                    if ((ay > yc) != (by > yc)) xs.Add(ax + (yc - ay) * (bx - ax) / (by - ay));
                xs.Sort();
                for (int k = 0; k + 1 < xs.Count; k += 2)
                    for (int x = (int)Math.Ceiling(xs[k] - 0.5); x <= (int)Math.Floor(xs[k + 1] - 0.5); x++) Set(x, y, c);
            }
        }

        public void Label(Pt at, int length, byte[] c)
        {
            var (px, py) = Pixel(at);
            for (int x = 0; x < Math.Max(1, length) * 6; x++)
                for (int y = -3; y <= 3; y++) Set((int)Math.Round(px) + 4 + x, (int)Math.Round(py) + y, c);
        }

        public byte[] Png()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = 0; y < h; y++)
                {
                    z.WriteByte(0);
                    z.Write(rgba, y * w * 4, w * 4);
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(0), w);
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), h);
            header[8] = 8; header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[4];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(head, data.Length);
            s.Write(head);
            byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(typed);
            System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(head, Crc(typed));
            s.Write(head);
        }

        static uint Crc(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }
    }
}
