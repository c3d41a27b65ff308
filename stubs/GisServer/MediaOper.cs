// The media files of the GIS server stand-in (130's Media plug-in: GVP_MediaOpr.*, GVP_MediaOper.*,
// GVP_MobileMediaOper.*): pictures and documents kept with a layer's feature, in the map document's
// "media" list (each with its id, the layer and feature, file name, uploader, remark, time and its bytes).
// Uploads read the file from the url the request gives (a local path when bLocal is 1, else over HTTP);
// the list and search answer rows of the files (a search that finds none is refused, ErrQueryNoEle); a download answers one row (the 11 values the client
// reads by position: [7] the file's name, [8] its length, [9] the names inside a zip, [10] 1 when the
// data is a zip), '#', and the file's bytes; several mobile files go as one zip. Update sets the name
// and remark of the files listed, delete removes them. A feature, layer or file not there is refused.
using System.IO.Compression;
using System.Text.Json.Nodes;

namespace GisServerStandIn;

sealed class MediaFile
{
    public long OID { get; set; }
    public int layerId { get; set; }
    public long featureOID { get; set; }
    public string fileName { get; set; }
    public string uploader { get; set; }
    public string remark { get; set; }
    public string uploadTime { get; set; }
    public string data { get; set; }
}

static class MediaOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_MediaOpr.MediaUpLoad"] = MediaUpLoad;
        operations["GVP_MediaOpr.MediaUpdate"] = MediaUpdate;
        operations["GVP_MediaOpr.MediaDelete"] = MediaDelete;
        operations["GVP_MediaOper.MediaLst"] = MediaLst;
        operations["GVP_MediaOper.MediaDownLoad"] = MediaDownLoad;
        operations["GVP_MediaOpr.SelectMediaFile"] = SelectMediaFile;
        operations["GVP_MediaOpr.QueryProjectMediaFile"] = QueryProjectMediaFile;
        operations["GVP_MobileMediaOper.UpLoadMediaFile"] = MobileUpLoad;
        operations["GVP_MobileMediaOper.DownMediaFile"] = MobileDown;
        operations["GVP_MobileMediaOper.QueryMediaFile"] = MobileQuery;
    }

    static byte[] Read(string url, bool local)
    {
        try
        {
            if (local) return File.ReadAllBytes(LocalPath(url));
            using (var http = new HttpClient()) return http.GetByteArrayAsync(url).Result;
        }
        catch (Exception e)
        {
            throw new GisError("ErrFileRead", "读取文件失败：" + url + "，" + e.Message);
        }
    }

    /// <summary>A local path as the server's (Windows) file system finds it: '\\' separates, and a name matches
    /// in any case.</summary>
    public static string LocalPath(string url)
    {
        string[] parts = url.Replace('\\', '/').Split('/');
        var paths = new List<string> { parts[0] == "" ? "/" : parts[0] };
        foreach (string part in parts.Skip(1).Where(p => p != ""))
            paths = paths.Where(Directory.Exists).SelectMany(p => Directory.EnumerateFileSystemEntries(p)
                .Where(e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase))).ToList();
        return paths.FirstOrDefault(File.Exists) ?? url;
    }

    static MediaFile Add(MapDocument map, Layer layer, Feature feature, string name, string uploader, byte[] data)
    {
        var file = new MediaFile
        {
            OID = map.media.Count == 0 ? 1 : map.media.Max(m => m.OID) + 1, layerId = layer.id, featureOID = feature.OID, fileName = name,
            uploader = uploader ?? "", remark = "", uploadTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), data = Convert.ToBase64String(data)
        };
        map.media.Add(file);
        feature.mediaFlag = 1;
        return file;
    }

    static List<MediaFile> Of(MapDocument map, Layer layer, Feature feature)
    {
        return map.media.Where(m => m.layerId == layer.id && m.featureOID == feature.OID).ToList();
    }

    /// <summary>The files of the feature named by "name,id;id|name,id" (their ids after each comma); refused when none is there.</summary>
    static List<MediaFile> Listed(MapDocument map, Layer layer, Feature feature, string list)
    {
        var ids = new HashSet<long>((list ?? "").Split('|').Select(e => e.Substring(e.IndexOf(',') + 1)).SelectMany(e => Xml.ParseIds(e.Replace(';', ','))));
        List<MediaFile> files = Of(map, layer, feature).Where(m => ids.Contains(m.OID)).ToList();
        if (files.Count == 0) throw new GisError("ErrMediaNotExist", "要素" + feature.OID + "没有这些媒体文件：" + list);
        return files;
    }

    static string MediaUpLoad(Request request)
    {
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            Feature feature = layer.Feature(request.Long("nOID"));
            return Add(map, layer, feature, request.Str("strFileName"), "", Read(request.Str("url"), request.Str("bLocal") == "1")).OID.ToString();
        });
    }

    static string MediaUpdate(Request request)
    {
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            List<MediaFile> files = Listed(map, layer, layer.Feature(request.Long("nOID")), request.Str("strFileList"));
            foreach (MediaFile file in files)
            {
                if (!string.IsNullOrEmpty(request.Str("strFileName"))) file.fileName = request.Str("strFileName");
                file.remark = request.Str("strFileRemark") ?? "";
            }
            return files.Count.ToString();
        });
    }

    static string MediaDelete(Request request)
    {
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            Feature feature = layer.Feature(request.Long("nOID"));
            List<MediaFile> files = Listed(map, layer, feature, request.Str("strFiles"));
            map.media.RemoveAll(files.Contains);
            if (Of(map, layer, feature).Count == 0) feature.mediaFlag = 0;
            return files.Count.ToString();
        });
    }

    static string MediaLst(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            return Xml.Rows("MediaList", "Media", Of(map, layer, layer.Feature(request.Long("nOID")))
                .Select(m => new[] { Xml.V("OID", m.OID), Xml.V("FILENAME", m.fileName) }));
        });
    }

    /// <summary>The download's header row and its data.</summary>
    static string Download(string name, byte[] data, string zipList)
    {
        var row = new[]
        {
            Xml.V("LayerID", ""), Xml.V("OID", ""), Xml.V("GUID", ""), Xml.V("FILENAME", name), Xml.V("UPLOADER", ""), Xml.V("REMARK", ""), Xml.V("UPLOADTIME", ""),
            Xml.V("FILEPATH", name), Xml.V("DATALEN", data.Length), Xml.V("ZIPLIST", zipList), Xml.V("ISZIP", zipList == "" ? 0 : 1)
        };
        return Xml.Row("MediaFile", row) + "#" + Binary.Embed(data);
    }

    /// <summary>One file as it is, several as one zip of them.</summary>
    static string Download(List<MediaFile> files)
    {
        if (files.Count == 1) return Download(files[0].fileName, Convert.FromBase64String(files[0].data), "");
        using (var zip = new MemoryStream())
        {
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                foreach (MediaFile file in files)
                    using (Stream entry = archive.CreateEntry(file.fileName).Open())
                    {
                        byte[] data = Convert.FromBase64String(file.data);
                        entry.Write(data, 0, data.Length);
                    }
            return Download(Guid.NewGuid().ToString("N") + ".zip", zip.ToArray(), string.Join("|", files.Select(f => f.fileName)));
        }
    }

    static string MediaDownLoad(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerID"));
            List<MediaFile> files = Of(map, layer, layer.Feature(request.Long("nOID")))
                .Where(m => m.OID.ToString() == request.Str("strGUID") || m.fileName == request.Str("strFile")).ToList();
            if (files.Count == 0) throw new GisError("ErrMediaNotExist", "没有媒体文件：" + request.Str("strFile"));
            return Download(files.Take(1).ToList());
        });
    }

    static IEnumerable<KeyValuePair<string, string>[]> Found(MapDocument map, Layer layer, Feature feature)
    {
        return Of(map, layer, feature).Select(m => new[]
        {
            Xml.V("LayerID", layer.id), Xml.V("设备名称", layer.name), Xml.V("设备OID", feature.OID), Xml.V("文件名称", m.fileName),
            Xml.V("上传用户", m.uploader), Xml.V("文件备注", m.remark), Xml.V("OID", m.OID)
        });
    }

    /// <summary>Rows of the files found, with no root (the client puts its own around them); ErrQueryNoEle for none.</summary>
    static string Found(IEnumerable<KeyValuePair<string, string>[]> rows)
    {
        string found = string.Concat(rows.Select(r => Xml.Row("Media", r)));
        if (found == "") throw new GisError("ErrQueryNoEle", "没有找到媒体文件");
        return found;
    }

    /// <summary>The files of the features that the condition (strDevCon) and area select, on the layer nLayerID (all
    /// layers for -1), whose name or remark holds the key word (strMediaKeyWord; any for none).</summary>
    static string SelectMediaFile(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Region region = request.Region("nType");
            string word = request.Str("strMediaKeyWord") ?? "";
            IEnumerable<Layer> layers = request.Long("nLayerID") == -1 ? map.layers : new[] { map.LayerById(request.Long("nLayerID")) };
            var rows = layers.SelectMany(l => l.Select(request.Str("strDevCon"), region).SelectMany(f => Found(map, l, f)))
                .Where(r => r[3].Value.Contains(word) || r[5].Value.Contains(word));
            return Found(rows);
        });
    }

    static string QueryProjectMediaFile(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            Layer layer = map.LayerById(request.Long("nLayerId"));
            return Found(Of(map, layer, layer.Feature(request.Long("nOid"))).Select(m => new[]
            {
                Xml.V("文件名", m.fileName), Xml.V("上传人员", m.uploader), Xml.V("备注", m.remark),
                Xml.V("文件类别", Path.GetExtension(m.fileName).TrimStart('.')), Xml.V("上传时间", m.uploadTime)
            }));
        });
    }

    /// <summary>The feature of the layer strLayerName whose field strFldName holds strElemGUID.</summary>
    static Feature Element(Layer layer, Request request)
    {
        string field = request.Str("strFldName");
        if (!layer.Known(field)) throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + field);
        return layer.features.FirstOrDefault(f => f.Value(field) == request.Str("strElemGUID"))
            ?? throw new GisError("ErrFeatureNotExist", "图层" + layer.name + "中没有" + field + "为" + request.Str("strElemGUID") + "的要素");
    }

    static string MobileUpLoad(Request request)
    {
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerByName(request.Str("strLayerName"));
            Feature feature = Element(layer, request);
            string[] names = (request.Str("strFileName") ?? "").Split(','), urls = (request.Str("url") ?? "").Split(',');
            if (names.Length != urls.Length) throw new GisError("ErrParam", "文件名与地址个数不符");
            for (int i = 0; i < names.Length; i++) Add(map, layer, feature, names[i], request.Str("strUploader"), Read(urls[i], request.Long("bLocal") == 1));
            return names.Length.ToString();
        });
    }

    static List<MediaFile> MobileFiles(MapDocument map, Request request, string names)
    {
        Layer layer = map.LayerByName(request.Str("strLayerName"));
        List<MediaFile> files = Of(map, layer, Element(layer, request));
        if (!string.IsNullOrEmpty(names)) files = files.Where(m => names.Split(',').Contains(m.fileName)).ToList();
        if (files.Count == 0) throw new GisError("ErrMediaNotExist", "没有媒体文件：" + names);
        return files;
    }

    static string MobileDown(Request request)
    {
        return MapDocument.Use(request, false, map => Download(MobileFiles(map, request, request.Str("strFiles"))));
    }

    static string MobileQuery(Request request)
    {
        return MapDocument.Use(request, false, map => Download(MobileFiles(map, request, null)));
    }
}
