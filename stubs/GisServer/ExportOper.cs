// The exports of the GIS server stand-in that 030's GP service asks for: a query's features as an Excel file
// (GVP_QueryOper.AttQuery with bIsExport 1: the features of the first query layer of DataLst that its
// strCondition or strFeatureIDs and the area select, with its customfields; the reply is the count, the
// layer's name, the fields and an empty part, each after a '#', then the .xls bytes). The file is written
// by NPOI: a sheet named after the layer, the fields' names in the first row. Other AttQuery requests go to
// the handler registered before this one.
using System.Xml.Linq;
using NPOI.HSSF.UserModel;

namespace GisServerStandIn;

static class ExportOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        Func<Request, string> plain = operations.TryGetValue("GVP_QueryOper.AttQuery", out var p) ? p : null;
        operations["GVP_QueryOper.AttQuery"] = request => request.Int("bIsExport") == 1 ? AttQueryExport(request)
            : (plain ?? throw new GisError("ErrOperNotSupport", "不支持的操作：GVP_QueryOper.AttQuery"))(request);
    }

    /// <summary>An .xls of one sheet: the header row, then the rows.</summary>
    public static byte[] Xls(string sheetName, List<string> header, IEnumerable<List<string>> rows)
    {
        var book = new HSSFWorkbook();
        var sheet = book.CreateSheet(sheetName);
        int r = 0;
        foreach (var values in new[] { header }.Concat(rows))
        {
            var row = sheet.CreateRow(r++);
            for (int c = 0; c < values.Count; c++) row.CreateCell(c).SetCellValue(values[c] ?? "");
        }
        using (var memory = new MemoryStream())
        {
            book.Write(memory);
            return memory.ToArray();
        }
    }

    static string AttQueryExport(Request request)
    {
        return MapDocument.Use(request, false, map =>
        {
            XElement query = request.Element("DataLst")?.Elements("PwQueryLayer").FirstOrDefault() ?? throw new GisError("ErrParam", "没有给出查询图层");
            Layer layer = map.LayerById((long)Xml.Number(query.Element("layerid")?.Value));
            string asked = query.Element("customfields")?.Value;
            var fields = string.IsNullOrWhiteSpace(asked) ? layer.fields.Select(f => f.name).ToList() : asked.Split(',').Select(n => n.Trim()).Where(n => n != "").ToList();
            foreach (string name in fields.Where(n => !layer.Known(n))) throw new GisError("ErrFieldNotExist", "图层" + layer.name + "中没有字段：" + name);
            string ids = query.Element("strFeatureIDs")?.Value;
            var features = string.IsNullOrWhiteSpace(ids) ? layer.Select(query.Element("strCondition")?.Value, request.Region("nGeomType")).ToList()
                : Xml.ParseIds(ids).Select(layer.Feature).ToList();
            byte[] xls = Xls(layer.name, fields, features.Select(f => fields.Select(f.Value).ToList()));
            return features.Count + "#" + layer.name + "#" + string.Join(",", fields) + "##" + Binary.Embed(xls);
        });
    }
}
