// The pipe network that the GIS server stand-in's network analyses (the GP service's: closed-valve
// coverage, sections, connection, accident handling) run on: each line feature is a pipe between the
// points at its two ends, each point feature a node at its point; features meet where their points
// are the same. A node's kind is read from its layer's name: valves (阀), users (用户, 水表) and
// sources (水源). Also the binary part of a reply (a drawn image) and the plain drawing it holds.
using System.Text;

namespace GisServerStandIn;

sealed class PipeNetwork
{
    public sealed class Pipe
    {
        public Layer Layer;
        public Feature Feature;
        public string From, To;
        public Pt[] Points;
        public double Length;
    }

    public sealed class Node
    {
        public Layer Layer;
        public Feature Feature;
        public string Key;
        public Pt Point;
    }

    public readonly List<Pipe> Pipes = new List<Pipe>();
    public readonly List<Node> Nodes = new List<Node>();
    public readonly Dictionary<string, Pt> Points = new Dictionary<string, Pt>();

    /// <summary>The network of the map's line and point layers (only those named, when names are given).</summary>
    public PipeNetwork(MapDocument map, Func<Layer, bool> use = null)
    {
        foreach (Layer layer in map.layers.Where(l => use == null || use(l)))
            foreach (Feature feature in layer.features.Where(f => f.geometry != null))
            {
                var parts = feature.geometry.Parts().Where(p => p.Length > 0).ToList();
                if (parts.Count == 0) continue;
                if (layer.geometryType == "line")
                {
                    Pt[] points = parts.SelectMany(p => p).ToArray();
                    var pipe = new Pipe { Layer = layer, Feature = feature, Points = points, From = points[0].Key, To = points[points.Length - 1].Key };
                    pipe.Length = Length(points);
                    Points[pipe.From] = points[0];
                    Points[pipe.To] = points[points.Length - 1];
                    Pipes.Add(pipe);
                }
                else if (layer.geometryType != "polygon")
                {
                    var node = new Node { Layer = layer, Feature = feature, Key = parts[0][0].Key, Point = parts[0][0] };
                    Points[node.Key] = node.Point;
                    Nodes.Add(node);
                }
            }
    }

    public static double Length(Pt[] points)
    {
        double length = 0;
        for (int i = 1; i < points.Length; i++) length += points[i - 1].To(points[i]);
        return length;
    }

    /// <summary>The pipe's length: its 管长 where it holds a number, else the length of its line.</summary>
    public static double PipeLength(Pipe pipe)
    {
        string value = pipe.Feature.Value("管长");
        return !string.IsNullOrEmpty(value) && double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double v) ? v : pipe.Length;
    }

    public static bool IsValve(Layer layer) { return layer.name.Contains("阀"); }
    public static bool IsUser(Layer layer) { return layer.name.Contains("用户") || layer.name.Contains("水表"); }
    public static bool IsSource(Layer layer) { return layer.name.Contains("水源"); }

    public IEnumerable<Node> NodesAt(string key) { return Nodes.Where(n => n.Key == key); }
    public IEnumerable<Pipe> PipesAt(string key) { return Pipes.Where(p => p.From == key || p.To == key); }

    public Pipe PipeOf(Layer layer, long oid)
    {
        layer.Feature(oid);
        return Pipes.FirstOrDefault(p => p.Layer == layer && p.Feature.OID == oid) ?? throw new GisError("ErrNotPipe", "图层" + layer.name + "的要素" + oid + "不是管段");
    }

    public Node NodeOf(Layer layer, long oid)
    {
        layer.Feature(oid);
        return Nodes.FirstOrDefault(n => n.Layer == layer && n.Feature.OID == oid) ?? throw new GisError("ErrNotNode", "图层" + layer.name + "的要素" + oid + "不是节点");
    }

    /// <summary>The node keys and pipes reached from the start keys; a key that stops the trace is reached but not passed.</summary>
    public (HashSet<string> keys, List<Pipe> pipes) Trace(IEnumerable<string> starts, Func<string, bool> stops)
    {
        var keys = new HashSet<string>();
        var pipes = new List<Pipe>();
        var open = new Queue<string>(starts);
        while (open.Count > 0)
        {
            string key = open.Dequeue();
            if (!keys.Add(key) || stops(key)) continue;
            foreach (Pipe pipe in PipesAt(key).Where(p => !pipes.Contains(p)))
            {
                pipes.Add(pipe);
                open.Enqueue(pipe.From == key ? pipe.To : pipe.From);
            }
        }
        return (keys, pipes);
    }

    /// <summary>The pipes of the shortest way between two node keys (by length), null when they are not connected.</summary>
    public List<Pipe> Path(string from, string to, Func<string, bool> stops = null)
    {
        var dist = new Dictionary<string, double> { [from] = 0 };
        var via = new Dictionary<string, Pipe>();
        var done = new HashSet<string>();
        while (true)
        {
            string key = dist.Where(d => !done.Contains(d.Key)).OrderBy(d => d.Value).Select(d => d.Key).FirstOrDefault();
            if (key == null) return null;
            if (key == to) break;
            done.Add(key);
            if (key != from && stops != null && stops(key)) continue;
            foreach (Pipe pipe in PipesAt(key))
            {
                string next = pipe.From == key ? pipe.To : pipe.From;
                double d = dist[key] + pipe.Length;
                if (!dist.ContainsKey(next) || d < dist[next]) { dist[next] = d; via[next] = pipe; }
            }
        }
        var path = new List<Pipe>();
        for (string key = to; key != from;)
        {
            Pipe pipe = via[key];
            path.Insert(0, pipe);
            key = pipe.From == key ? pipe.To : pipe.From;
        }
        return path;
    }

    /// <summary>Features grouped by layer as the server lists them: "layer:oid,oid|layer:oid" (the layer by name).</summary>
    public static string Group(IEnumerable<(Layer layer, Feature feature)> items)
    {
        return string.Join("|", items.Distinct().GroupBy(i => i.layer.name).Select(g => g.Key + ":" + string.Join(",", g.Select(i => i.feature.OID).OrderBy(o => o))));
    }

    /// <summary>Features as the clients name them: "layer:oid,oid|layer:oid", the layer by id or name.</summary>
    public static List<(Layer layer, Feature feature)> Parse(MapDocument map, string text)
    {
        var items = new List<(Layer, Feature)>();
        foreach (string part in (text ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] pair = part.Split(':');
            if (pair.Length != 2) throw new GisError("ErrParam", "要素串无效：" + part);
            Layer layer = int.TryParse(pair[0], out int id) ? map.LayerById(id) : map.LayerByName(pair[0]);
            items.AddRange(Xml.ParseIds(pair[1]).Select(oid => (layer, layer.Feature(oid))));
        }
        return items;
    }

    /// <summary>The convex hull of the points (closed), as the server writes a region: "x,y,x,y".</summary>
    public static string Hull(IEnumerable<Pt> points)
    {
        var p = points.Distinct().OrderBy(c => c.X).ThenBy(c => c.Y).ToList();
        if (p.Count < 3) return string.Join(",", p.Select(c => Xml.Text(c.X) + "," + Xml.Text(c.Y)));
        Func<Pt, Pt, Pt, double> cross = (o, a, b) => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);
        var hull = new List<Pt>();
        foreach (var pass in new[] { p, Enumerable.Reverse(p).ToList() })
        {
            int start = hull.Count;
            foreach (Pt c in pass)
            {
                while (hull.Count >= start + 2 && cross(hull[hull.Count - 2], hull[hull.Count - 1], c) <= 0) hull.RemoveAt(hull.Count - 1);
                hull.Add(c);
            }
            hull.RemoveAt(hull.Count - 1);
        }
        hull.Add(hull[0]);
        return string.Join(",", hull.Select(c => Xml.Text(c.X) + "," + Xml.Text(c.Y)));
    }

    /// <summary>A feature as a row of the replies: its layer, OID, geometry type (点, 线, 区), attributes and points.</summary>
    public static string Row(string element, Layer layer, Feature feature)
    {
        var values = new List<KeyValuePair<string, string>> { Xml.V("LayerID", layer.id), Xml.V("OID", feature.OID), Xml.V("GeomType", layer.GeomType) };
        values.AddRange(layer.fields.Where(f => f.name != "OID").Select(f => Xml.V(f.name, feature.Value(f.name))));
        values.Add(Xml.V("xyPoints", feature.geometry?.XYPoints()));
        return Xml.Row(element, values);
    }
}

/// <summary>
/// The binary part of a reply: an operation's text carries it between two marks as base64, and the
/// reply sends those bytes as they are.
/// </summary>
static class Binary
{
    const char Mark = '\uE000';

    public static string Embed(byte[] data)
    {
        return Mark + Convert.ToBase64String(data) + Mark;
    }

    public static byte[] Bytes(string answer)
    {
        int start = answer.IndexOf(Mark);
        if (start < 0) return Encoding.UTF8.GetBytes(answer);
        int end = answer.IndexOf(Mark, start + 1);
        return Encoding.UTF8.GetBytes(answer.Substring(0, start))
            .Concat(Convert.FromBase64String(answer.Substring(start + 1, end - start - 1)))
            .Concat(Encoding.UTF8.GetBytes(answer.Substring(end + 1))).ToArray();
    }
}

/// <summary>A plain drawing: white, lines in black, written as a 24-bit BMP.</summary>
sealed class Drawing
{
    readonly int width, height;
    readonly byte[] pixels;

    public Drawing(int width, int height)
    {
        this.width = width;
        this.height = height;
        pixels = Enumerable.Repeat((byte)255, width * height * 3).ToArray();
    }

    public void Line(double x0, double y0, double x1, double y1)
    {
        int steps = (int)Math.Max(Math.Abs(x1 - x0), Math.Abs(y1 - y0)) + 1;
        for (int i = 0; i <= steps; i++)
        {
            int x = (int)Math.Round(x0 + (x1 - x0) * i / steps), y = (int)Math.Round(y0 + (y1 - y0) * i / steps);
            if (x >= 0 && x < width && y >= 0 && y < height) Array.Clear(pixels, (y * width + x) * 3, 3);
        }
    }

    public void Circle(double x, double y, double r)
    {
        for (int i = 0; i < 24; i++)
            Line(x + r * Math.Cos(i * Math.PI / 12), y + r * Math.Sin(i * Math.PI / 12), x + r * Math.Cos((i + 1) * Math.PI / 12), y + r * Math.Sin((i + 1) * Math.PI / 12));
    }

    public byte[] Bmp()
    {
        int stride = (width * 3 + 3) / 4 * 4;
        var bmp = new byte[54 + stride * height];
        Action<int, int> put = (at, v) => BitConverter.GetBytes(v).CopyTo(bmp, at);
        bmp[0] = (byte)'B'; bmp[1] = (byte)'M';
        put(2, bmp.Length); put(10, 54); put(14, 40); put(18, width); put(22, height);
        bmp[26] = 1; bmp[28] = 24; put(34, stride * height);
        for (int y = 0; y < height; y++)
            Array.Copy(pixels, y * width * 3, bmp, 54 + (height - 1 - y) * stride, width * 3);
        return bmp;
    }
}
