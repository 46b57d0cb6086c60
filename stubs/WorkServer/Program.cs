// Stand-in for the app's HTTP server (see /work/shared/api.md): POST <base>/api.php with the form
// field fromDevice (JSON), routed by "action". Answers are computed from data.json (or --data FILE)
// and from in-memory state; nothing is written back to disk.
using System.Globalization;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var dataFile = app.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
var server = new WorkServer(JsonNode.Parse(File.ReadAllText(dataFile))!.AsObject());

app.MapPost("/{**path}", async (HttpContext http) =>
{
    if (!http.Request.Path.Value!.EndsWith("/api.php")) return Results.NotFound();
    try
    {
        var form = await http.Request.ReadFormAsync();
        var answer = JsonNode.Parse(form["fromDevice"].ToString()) is JsonObject req ? server.Handle(req) : null;
        return answer is null ? Results.BadRequest() : Results.Text(answer.ToJsonString(), "application/json");
    }
    catch (Exception e) when (e is InvalidOperationException or System.Text.Json.JsonException or FormatException)
    {
        return Results.BadRequest();
    }
});

await app.StartAsync();
Console.WriteLine("listening on " + string.Join(" ", app.Urls));
await app.WaitForShutdownAsync();

/// <summary>The server's data and state; every method answers one action, null meaning 400.</summary>
sealed class WorkServer(JsonObject data)
{
    readonly Lock gate = new();
    readonly List<JsonObject> entries = [];
    int nextEntryId = 1000;

    JsonArray Data(string key) => data[key]!.AsArray();

    public JsonObject? Handle(JsonObject req)
    {
        lock (gate)
            return (string?)req["action"] switch
            {
                "getUser" => GetUser(req),
                "getProcessing" => Wrap("processing", Data("processing").DeepClone()),
                "getProject" => GetProject(req),
                "getProcessingProjectDetail" => With(Stamp(),
                    ("toDevice", new JsonObject { ["processingprojectdetail"] = Data("production").DeepClone() })),
                "updateProcessingProjectDetail" => UpdateRow(req),
                "sendTechinicianProject" => SendEntry(req),
                "updateTechinicianProject" => UpdateEntry(req),
                "getTechinicianProject" => History(req),
                _ => null,
            };
    }

    JsonObject GetUser(JsonObject req)
    {
        var tech = Data("technicians").FirstOrDefault(t => (string?)t!["pin"] == Str(req["pin"]));
        var toDevice = tech is null
            ? new JsonObject { ["idTechnician"] = 0, ["response"] = "KO", ["message"] = "loginUser003",
                ["lastname"] = "", ["address"] = "", ["city"] = "", ["birthday"] = "" }
            : With(Without(tech, "pin"), ("response", "OK"), ("message", "loginUser001"));
        return new JsonObject { ["toDevice"] = toDevice };
    }

    JsonObject GetProject(JsonObject req)
    {
        var projects = Data("projects")
            .Where(p => Int(p!["idProcessing"]) == Int(req["idProcessing"]) && Int(p["idResource"]) == Int(req["idResource"]))
            .Select(p => (JsonNode?)Without(p!, "idProcessing", "idResource"));
        return Wrap("project", new JsonArray([.. projects]));
    }

    JsonObject? UpdateRow(JsonObject req)
    {
        var row = Data("production").SelectMany(p => p!["processing"]!.AsArray())
            .FirstOrDefault(r => Int(r!["idProcessingProjectDetail"]) == Int(req["idProcessingProjectDetail"]));
        if (row is null) return null;
        row["qtVerified"] = Int(req["qtVerified"]);
        return With(Stamp(), ("toDevice", "qtVerified updated"));
    }

    JsonObject SendEntry(JsonObject req)
    {
        string[] key = ["idTechnician", "date", "fromTime", "toTime", "idProject", "idProcessing", "idResource"];
        var entry = entries.FirstOrDefault(e => key.All(k => Str(e[k]) == Str(req[k])));
        if (entry is null)
        {
            entry = Without(req, "action", "token", "app");
            entry["idTechnicianProject"] = nextEntryId++;
            entry["break"] ??= new JsonArray();
            entries.Add(entry);
        }
        return With(Stamp(), ("idTechnicianProject", (int)entry["idTechnicianProject"]!));
    }

    JsonObject? UpdateEntry(JsonObject req)
    {
        var entry = entries.FirstOrDefault(e => Int(e["idTechnicianProject"]) == Int(req["idTechnicianProject"]));
        if (entry is null) return null;
        int from = Int(req["fromTime"]) ?? 0, to = Int(req["toTime"]) ?? 0;
        if (from == 0 && to == 0 && (Int(req["time"]) ?? 0) == 0 && (Int(req["time2"]) ?? 0) == 0)
        {
            entries.Remove(entry);
            return Stamp("deleted");
        }
        foreach (var k in new[] { "idProject", "idProcessing", "idResource", "date", "time", "time2", "note" })
            if (req.ContainsKey(k)) entry[k] = req[k]?.DeepClone();
        entry["fromTime"] = from.ToString("D6");
        entry["toTime"] = to.ToString("D6");
        var now = DateTime.Now;
        entry["updatedDate"] = now.ToString("yyyyMMdd");
        entry["updatedTime"] = now.ToString("HHmmss");
        Describe(entry);
        return Stamp("updated");
    }

    /// <summary>Refreshes the codes and descriptions after an update may have changed the ids.</summary>
    void Describe(JsonObject entry)
    {
        var activity = Data("processing").FirstOrDefault(p => Int(p!["idProcessing"]) == Int(entry["idProcessing"]));
        var resource = activity?["resource"]!.AsArray().FirstOrDefault(r => Int(r!["idResource"]) == Int(entry["idResource"]));
        var project = Data("projects").FirstOrDefault(p => Int(p!["idProject"]) == Int(entry["idProject"]));
        if (activity is not null) { entry["codeProcessing"] = Str(activity["code"]); entry["descriptionProcessing"] = Str(activity["description"]); }
        entry["codeResource"] = Str(resource?["codeResource"]);
        entry["descriptionResource"] = Str(resource?["descriptionResource"]);
        if (project is not null) { entry["codeProject"] = Str(project["code"]); entry["descriptionProject"] = Str(project["description"]); }
    }

    JsonObject History(JsonObject req)
    {
        int n = Int(req["n"]) ?? 50;
        var items = entries.Where(e => Int(e["idTechnician"]) == Int(req["idTechnician"]))
            .OrderByDescending(e => Str(e["date"]))
            .ThenByDescending(e => Int(e["fromTime"]) ?? 0)
            .ThenByDescending(e => Int(e["idTechnicianProject"]))
            .Take(n > 0 ? n : int.MaxValue)
            .Select(e => e.DeepClone());
        return Wrap("technicianproject", new JsonArray([.. items]));
    }

    /// <summary>{"toDevice": {response, message, date, time, key: list}}.</summary>
    static JsonObject Wrap(string key, JsonNode list) => new() { ["toDevice"] = With(Stamp(), (key, list)) };

    static JsonObject Stamp(string message = "")
    {
        var now = DateTime.Now;
        return new JsonObject { ["response"] = "OK", ["message"] = message,
            ["date"] = int.Parse(now.ToString("yyyyMMdd")), ["time"] = int.Parse(now.ToString("HHmmss")) };
    }

    static JsonObject With(JsonObject o, params (string Key, JsonNode? Value)[] fields)
    {
        foreach (var (k, v) in fields) o[k] = v;
        return o;
    }

    static JsonObject Without(JsonNode o, params string[] keys)
    {
        var copy = o.DeepClone().AsObject();
        foreach (var k in keys) copy.Remove(k);
        return copy;
    }

    /// <summary>Reads an int sent as a number or as a numeric string (the client's JSON is lenient).</summary>
    static int? Int(JsonNode? n) => n is JsonValue v
        ? v.TryGetValue(out int i) ? i : int.TryParse(v.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : null
        : null;

    static string? Str(JsonNode? n) => n is JsonValue v ? v.ToString() : null;
}
