// The offline task operations (GVP_EditOper.G_*Task*) of the GIS server stand-in that 309's project
// box sends: a map's tasks, kept beside its document in <data>/<mapName>.tasks.json, each with its
// number (CaseID), name, state, step (NodeName), remark, layers, range (the polygon or rectangle the
// request gives; none for the whole map) and the users who hold it (Handler: the maker's name, the
// users named when it is made from a file, or those it is handed to). G_CreateTask and
// G_CreateTaskByFile make one (a name already held, or a layer the map lacks, is refused), the CaseID;
// G_GetAllTaskInfo and G_GetAllTaskInfoByLoginUserID the tasks a user holds, the count, '#' and their
// rows; G_QueryTaskReg all tasks' rows; G_TurnToTask hands a task on to users at a step.
// 059's map service takes a task offline by its name (strTaskName): G_CheckOutTask (a task already out
// refused), G_DownloadTask and G_UploadTask (of a task that is out) and G_CheckInTask (brings it back);
// their reply is the header alone.
// G_CreateTaskEx (245's and 030's offline edit tasks) makes one as G_CreateTask does, numbered by the case
// the client gives (strUserId, kept as CaseNo), held by strInputPeople, in the district strRegName; its reply
// is the task's project GUID in braces, '#', the task's name, '#', and the task's project: the map document
// with the layers it names (strLayerIDList) and of their features those in its range.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace GisServerStandIn;

static class TaskOper
{
    public static void Register(Dictionary<string, Func<Request, string>> operations)
    {
        operations["GVP_EditOper.G_CreateTask"] = r => Create(r, new[] { r.Str("strUserId") ?? "" });
        operations["GVP_EditOper.G_CreateTaskByFile"] = r => Create(r, Users(r.Str("strUnderUserIDs")).DefaultIfEmpty(r.Str("nLoginUserId") ?? "").ToArray());
        operations["GVP_EditOper.G_CreateTaskEx"] = CreateEx;
        operations["GVP_EditOper.G_GetAllTaskInfo"] = r => Held(r, r.Str("strUserId"));
        operations["GVP_EditOper.G_GetAllTaskInfoByLoginUserID"] = r => Held(r, r.Str("nLoginUserID"));
        operations["GVP_EditOper.G_QueryTaskReg"] = r => Tasks(r, false, tasks => Rows(tasks));
        operations["GVP_EditOper.G_TurnToTask"] = TurnToTask;
        operations["GVP_EditOper.G_CheckOutTask"] = r => Offline(r, false, true);
        operations["GVP_EditOper.G_DownloadTask"] = r => Offline(r, true, true);
        operations["GVP_EditOper.G_UploadTask"] = r => Offline(r, true, true);
        operations["GVP_EditOper.G_CheckInTask"] = r => Offline(r, true, false);
    }

    /// <summary>The named task, which must be out (or not out, as asked), left out or brought back.</summary>
    static string Offline(Request request, bool mustBeOut, bool leaveOut)
    {
        string name = request.Str("strTaskName");
        return Tasks(request, true, tasks =>
        {
            JsonObject task = tasks.FirstOrDefault(t => t["TaskName"]?.ToString() == name) ?? throw new GisError("ErrTaskNotExist", "任务不存在：" + name);
            bool isOut = task["Offline"]?.GetValue<bool>() == true;
            if (isOut != mustBeOut) throw new GisError("ErrTaskState", (isOut ? "任务已离线：" : "任务未离线：") + name);
            task["Offline"] = leaveOut;
            return "";
        });
    }

    static IEnumerable<string> Users(string list)
    {
        return (list ?? "").Split(new[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(u => u.Trim()).Where(u => u != "");
    }

    /// <summary>Does the work on the request's map's tasks (the map must be there); saves them when the work changes them.</summary>
    static string Tasks(Request request, bool edit, Func<List<JsonObject>, string> work)
    {
        return MapDocument.Use(request, false, map =>
        {
            string path = Path.Combine(MapDocument.Folder, request.Str("mapName") + ".tasks.json");
            var tasks = File.Exists(path) ? JsonSerializer.Deserialize<List<JsonObject>>(File.ReadAllText(path)) : new List<JsonObject>();
            string result = work(tasks);
            if (edit) File.WriteAllText(path, JsonSerializer.Serialize(tasks, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            return result;
        });
    }

    static string Rows(IEnumerable<JsonObject> tasks)
    {
        return Xml.Rows("Tasks", "Task", tasks.Select(t => new[] { "CaseID", "TaskName", "State", "NodeName", "Handler", "Remark", "LayerIDs", "xyPoints" }
            .Select(f => Xml.V(f, f == "Handler" ? string.Join(",", t["Handler"].AsArray().Select(h => h.ToString())) : t[f]?.ToString()))));
    }

    static string Held(Request request, string user)
    {
        return Tasks(request, false, tasks =>
        {
            var held = tasks.Where(t => t["Handler"].AsArray().Any(h => h.ToString() == user)).ToList();
            return held.Count + "#" + Rows(held);
        });
    }

    /// <summary>The task's range as the server writes coordinates ("x,y,x,y"): the polygon or the rectangle given; none for the whole map.</summary>
    static string Range(Request request)
    {
        switch (request.Int("nRectType"))
        {
            case 1:
                XElement r = request.Element("rect") ?? throw new GisError("ErrParam", "缺少任务矩形");
                string x0 = r.Element("xmin")?.Value, y0 = r.Element("ymin")?.Value, x1 = r.Element("xmax")?.Value, y1 = r.Element("ymax")?.Value;
                return string.Join(",", x0, y0, x1, y0, x1, y1, x0, y1, x0, y0);
            case 4:
                var ring = (request.Element("pPolyXY")?.Elements("D_Dot") ?? Enumerable.Empty<XElement>()).Select(d => d.Element("x")?.Value + "," + d.Element("y")?.Value).ToList();
                if (ring.Count < 3) throw new GisError("ErrParam", "任务范围少于3个点");
                return string.Join(",", ring);
            default:
                return "";
        }
    }

    static string Create(Request request, string[] handlers)
    {
        string name = request.Str("strTaskName");
        if (string.IsNullOrEmpty(name)) throw new GisError("ErrParam", "缺少任务名称");
        string range = Range(request);
        return MapDocument.Use(request, false, map =>
        {
            var layers = Users(request.Str("strLayerIDList")).ToList();
            foreach (string id in layers) map.LayerById(long.TryParse(id, out long v) ? v : -1);
            return Tasks(request, true, tasks =>
            {
                if (tasks.Any(t => t["TaskName"]?.ToString() == name)) throw new GisError("ErrTaskExist", "任务已经存在：" + name);
                long caseId = tasks.Count == 0 ? 1 : tasks.Max(t => (long)t["CaseID"]) + 1;
                var handler = new JsonArray();
                foreach (string h in handlers) handler.Add(h);
                tasks.Add(new JsonObject
                {
                    ["CaseID"] = caseId, ["TaskName"] = name, ["State"] = request.Str("strState"), ["NodeName"] = request.Str("strNodeName"),
                    ["Handler"] = handler, ["Remark"] = request.Str("strRemark"), ["LayerIDs"] = string.Join(",", layers),
                    ["FileUrl"] = request.Str("strFileUrl"), ["xyPoints"] = range
                });
                return caseId.ToString();
            });
        });
    }

    static string CreateEx(Request request)
    {
        string guid = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
        string project = MapDocument.Use(request, false, map =>
        {
            Region region = request.Region("nRectType");
            var layers = Users(request.Str("strLayerIDList")).Select(id => map.LayerById(long.TryParse(id, out long v) ? v : -1)).ToList();
            foreach (Layer layer in layers) layer.features = layer.Select(null, region).ToList();
            map.layers = layers;
            map.tables = new List<Table>();
            map.media = new List<MediaFile>();
            return JsonSerializer.Serialize(map, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        });
        Create(request, new[] { request.Str("strInputPeople") ?? "" });
        Tasks(request, true, tasks =>
        {
            JsonObject task = tasks.Last();
            task["CaseNo"] = request.Str("strUserId");
            task["Region"] = request.Str("strRegName");
            task["PrjGuid"] = guid;
            return "";
        });
        return guid + "#" + request.Str("strTaskName") + "#" + project;
    }

    static string TurnToTask(Request request)
    {
        var users = Users(request.Str("strUserIDs")).ToList();
        if (users.Count == 0) throw new GisError("ErrParam", "缺少移交的用户");
        return Tasks(request, true, tasks =>
        {
            JsonObject task = tasks.FirstOrDefault(t => (long)t["CaseID"] == request.Long("nCaseRcd"))
                ?? throw new GisError("ErrTaskNotExist", "任务不存在：" + request.Str("nCaseRcd"));
            var handler = new JsonArray();
            foreach (string u in users) handler.Add(u);
            task["Handler"] = handler;
            task["NodeName"] = request.Str("strNodeName");
            task["Remark"] = request.Str("strRemark");
            return task["CaseID"].ToString();
        });
    }
}
