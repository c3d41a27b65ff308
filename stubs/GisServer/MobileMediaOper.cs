// The GIS server stand-in's media files of a feature sent from the mobile side (GVP_MobileMediaOper.UpLoadMediaFile):
// the feature of the layer strLayerName whose relation field strFldName holds strElemGUID takes the files
// strFileName (comma-separated, found at url: local paths, '\' or '/' apart, when bLocal is 1) as its media files (its media flag
// set); a layer, field or feature that is not there, or a local file that is missing, is refused.
namespace GisServerStandIn;

static class MobileMediaOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_MobileMediaOper.UpLoadMediaFile"] = UpLoadMediaFile;
    }

    /// <summary>The names of the files the feature took, comma-separated.</summary>
    static string UpLoadMediaFile(Request request)
    {
        string[] names = (request.Str("strFileName") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
        if (names.Length == 0) throw new GisError("ErrParam", "没有给出媒体文件");
        if (request.Long("bLocal") == 1)
            foreach (string file in (request.Str("url") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
                if (!File.Exists(file.Replace('\\', Path.DirectorySeparatorChar))) throw new GisError("ErrFileNotExist", "媒体文件不存在：" + file);
        return MapDocument.Use(request, true, map =>
        {
            Layer layer = map.LayerByName(request.Str("strLayerName"));
            string field = request.Str("strFldName");
            if (string.IsNullOrEmpty(field) || !layer.Known(field)) throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + field);
            Feature feature = layer.features.FirstOrDefault(f => f.Value(field) == request.Str("strElemGUID"))
                ?? throw new GisError("ErrFeatureNotExist", "图层" + layer.name + "中没有要素：" + request.Str("strElemGUID"));
            feature.mediaFlag = 1;
            return string.Join(",", names);
        });
    }
}
