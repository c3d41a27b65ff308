// The map drawing operations of the GIS server stand-in that the older Peldavia.MapGISCitySvr services send (148's
// WMS, 146's tile plug): a map's layers (GVP_MapServer.GetMapLayerLst: the count, '#', a Layer row each), a map image
// of an extent (GVP_MapServer.GetMap: nWidth x nHeight pixels of rcBox, the layers whose strLayerState entry is 1, all
// for none) and a tile (GVP_TileOper.GetTile: level grade, row counted from the bottom of the level's 2^grade rows, col;
// the tile scheme that WebGisPlusOper's metadata give: 256 pixels, origin at the top left of the features, resolution
// 1024 / 2^grade). The server is a renderer, which is not rebuilt: the images are plain PNG drawings of the stored
// features (points as small squares, lines and polygon outlines as one-pixel lines, a colour per geometry type) on a
// white or, for nTransparent 1, transparent ground. An image reply is the header, '#', its byte count, '#', the PNG.
using System.IO.Compression;
using System.Xml.Linq;
using System.Text;

namespace GisServerStandIn;

static class MapServerOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations, Dictionary<string, Func<Request, byte[]>> images)
    {
        operations["GVP_MapServer.GetMapLayerLst"] = request => MapDocument.Use(request, false, map =>
            map.layers.Count + "#" + string.Concat(map.layers.Select(l => Xml.Row("Layer", new[] { Xml.V("LayerID", l.id), Xml.V("LayerName", l.name), Xml.V("GeomType", l.GeomType) }))));
        images["GVP_MapServer.GetMap"] = GetMap;
        images["GVP_TileOper.GetTile"] = GetTile;
    }

    static byte[] GetMap(Request request)
    {
        int width = request.Int("nWidth"), height = request.Int("nHeight");
        if (width <= 0 || height <= 0 || width > 4096 || height > 4096) throw new GisError("ErrParam", "图像大小无效：" + width + "x" + height);
        XElement box = request.Element("rcBox") ?? throw new GisError("ErrParam", "缺少显示范围");
        double x0 = Xml.Number(box.Element("xmin")?.Value), y0 = Xml.Number(box.Element("ymin")?.Value);
        double x1 = Xml.Number(box.Element("xmax")?.Value), y1 = Xml.Number(box.Element("ymax")?.Value);
        if (x1 <= x0 || y1 <= y0) throw new GisError("ErrParam", "显示范围无效");
        string[] state = (request.Str("strLayerState") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
        return MapDocument.Use(request, false, map =>
        {
            var layers = map.layers.Where((l, i) => state.Length == 0 || (i < state.Length && state[i].Trim() == "1"));
            return Draw(layers, width, height, x0, y0, x1, y1, request.Int("nTransparent") == 1);
        });
    }

    static byte[] GetTile(Request request)
    {
        int grade = request.Int("grade");
        long rows = 1L << Math.Clamp(grade, 0, 30);
        long row = rows - 1 - request.Long("row"), col = request.Long("col");
        if (grade < 0 || row < 0 || row >= rows || col < 0) throw new GisError("ErrParam", "瓦片编号无效：" + grade + "/" + request.Long("row") + "/" + col);
        return MapDocument.Use(request, false, map =>
        {
            var points = map.layers.SelectMany(l => l.features).Where(f => f.geometry != null).SelectMany(f => f.geometry.Parts()).SelectMany(p => p).ToList();
            double ox = points.Count == 0 ? 0 : points.Min(p => p.X), oy = points.Count == 0 ? 0 : points.Max(p => p.Y);
            double size = 256 * 1024.0 / (1 << grade);
            return Draw(map.layers, 256, 256, ox + col * size, oy - (row + 1) * size, ox + (col + 1) * size, oy - row * size, false);
        });
    }

    public static byte[] Draw(IEnumerable<Layer> layers, int width, int height, double x0, double y0, double x1, double y1, bool transparent)
    {
        var canvas = new Canvas(width, height, transparent);
        double sx = width / (x1 - x0), sy = height / (y1 - y0);
        foreach (Layer layer in layers)
        {
            uint color = layer.geometryType == "line" ? 0xFF0000FFu : layer.geometryType == "polygon" ? 0xFF00A000u : 0xFFFF0000u;
            foreach (Feature feature in layer.features.Where(f => f.geometry != null))
                foreach (Pt[] part in feature.geometry.Parts())
                {
                    var pixels = part.Select(p => ((int)Math.Floor((p.X - x0) * sx), (int)Math.Floor((y1 - p.Y) * sy))).ToArray();
                    if (pixels.Length == 1) canvas.Square(pixels[0].Item1, pixels[0].Item2, color);
                    for (int i = 0; i + 1 < pixels.Length; i++) canvas.Line(pixels[i], pixels[i + 1], color);
                }
        }
        byte[] png = canvas.Png();
        return Encoding.ASCII.GetBytes(png.Length + "#").Concat(png).ToArray();
    }

    /// <summary>RGBA pixels and their PNG file.</summary>
    public sealed class Canvas
    {
        readonly int width, height;
        readonly uint[] pixels;

        public Canvas(int width, int height, bool transparent)
        {
            this.width = width;
            this.height = height;
            pixels = Enumerable.Repeat(transparent ? 0x00FFFFFFu : 0xFFFFFFFFu, width * height).ToArray();
        }

        void Set(int x, int y, uint color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public void Square(int x, int y, uint color)
        {
            for (int dx = -2; dx <= 2; dx++)
                for (int dy = -2; dy <= 2; dy++) Set(x + dx, y + dy, color);
        }

        public void Line((int, int) a, (int, int) b, uint color)
        {
            int x = a.Item1, y = a.Item2, dx = Math.Abs(b.Item1 - x), dy = -Math.Abs(b.Item2 - y);
            int stepX = x < b.Item1 ? 1 : -1, stepY = y < b.Item2 ? 1 : -1, error = dx + dy;
            for (int n = 0; n < 100000; n++)
            {
                Set(x, y, color);
                if (x == b.Item1 && y == b.Item2) break;
                int e2 = 2 * error;
                if (e2 >= dy) { error += dy; x += stepX; }
                if (e2 <= dx) { error += dx; y += stepY; }
            }
        }

        public byte[] Png()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = 0; y < height; y++)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < width; x++)
                    {
                        uint c = pixels[y * width + x];
                        z.Write(new[] { (byte)(c >> 16), (byte)(c >> 8), (byte)c, (byte)(c >> 24) });
                    }
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header, width);
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var size = new byte[4];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(size, data.Length);
            png.Write(size);
            byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(body);
            System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(size, Crc(body));
            png.Write(size);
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
