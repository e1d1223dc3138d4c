// Stand-in for the game's server and the public holiday API; loopback only, answers built from data files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

public class GameServer
{
    // Addresses answered with a data file as it stands.
    private static readonly Dictionary<string, string> Files = new Dictionary<string, string>
    {
        ["/app/version"] = "version.json",
        ["/app/xiuxian"] = "Xiuxian.dat",
        ["/app/mofa"] = "Magic.dat",
        ["/app/xiuxiantalents"] = "XiuXianTalents.dat",
        ["/app/mohuantalents"] = "MohuanTalents.dat",
        ["/app/uservisitors"] = "uservisitors.json",
        ["/app/rawardswitch"] = "rawardswitch.json",
        ["/app/award"] = "award.json",
    };

    private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    private readonly HttpListener listener = new HttpListener();
    private readonly string dataDir;
    // Gift codes used this run, as "deviceId code".
    private readonly HashSet<string> usedGifts = new HashSet<string>();

    /// <summary>Every request any server in this process got, as "METHOD /path/", recorded before it is answered.</summary>
    public static readonly List<string> Requests = new List<string>();

    /// <summary>dataDir null: the data shipped beside the built server.</summary>
    public GameServer(int port, string dataDir = null)
    {
        this.dataDir = dataDir ?? Path.Combine(AppContext.BaseDirectory, "data");
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public void Start()
    {
        listener.Start();
        new Thread(Loop) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    private void Loop()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return; // stopped
            }
            try
            {
                Answer(context);
            }
            catch (Exception e)
            {
                // HttpListener answered itself (411 for a POST without a length) or the client left.
                Console.Error.WriteLine(e.Message);
            }
        }
    }

    private void Answer(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        lock (Requests) Requests.Add(request.HttpMethod + " " + request.Url.AbsolutePath);
        string path = request.Url.AbsolutePath.TrimEnd('/');
        int status = 200;
        string answer = "";
        try
        {
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            if (path == "/app/ucommit")
            {
                string pid = HttpUtility.ParseQueryString(body)["pid"] ?? request.QueryString["pid"];
                answer = Read(pid == "1000001" ? "Magic.dat" : "Xiuxian.dat");
            }
            else if (path == "/app/gift")
            {
                answer = Gift(body);
            }
            else if (path.StartsWith("/api/holiday/year/"))
            {
                answer = Holiday(path.Substring("/api/holiday/year/".Length));
            }
            else if (Files.TryGetValue(path, out string file))
            {
                answer = Read(file);
            }
            else
            {
                status = 404;
            }
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
            status = 500;
            answer = "";
        }
        byte[] bytes = Encoding.UTF8.GetBytes(answer);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json; charset=utf-8";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
        Console.WriteLine(request.HttpMethod + " " + request.Url.AbsolutePath + " -> " + status);
    }

    // Body: the game's gift request as JSON (deviceId, cdk...). gift.json: {"code":{"use","talent","type"}}.
    private string Gift(string body)
    {
        JsonNode request = JsonNode.Parse(body);
        string code = (string)request["cdk"] ?? "";
        string device = (string)request["deviceId"] ?? "";
        JsonNode gift = JsonNode.Parse(Read("gift.json"))[code];
        string msg = gift == null ? "礼包码不存在" : !usedGifts.Add(device + " " + code) ? "该礼包码已兑换过" : null;
        JsonObject answer = msg == null
            ? new JsonObject { ["code"] = 1, ["msg"] = "", ["data"] = gift.DeepClone() }
            : new JsonObject { ["code"] = 0, ["msg"] = msg };
        return answer.ToJsonString(Json);
    }

    // holiday.json: {"MM-dd":{"holiday","name"}}; the answer adds "date" in the year asked.
    private string Holiday(string year)
    {
        JsonObject holiday = new JsonObject();
        foreach (KeyValuePair<string, JsonNode> day in JsonNode.Parse(Read("holiday.json")).AsObject())
        {
            JsonNode entry = day.Value.DeepClone();
            entry["date"] = year + "-" + day.Key;
            holiday[day.Key] = entry;
        }
        return new JsonObject { ["holiday"] = holiday }.ToJsonString(Json);
    }

    private string Read(string file)
    {
        return File.ReadAllText(Path.Combine(dataDir, file));
    }

    /// <summary>Arguments: port (default 5080), data folder (default: beside the server). Runs until stdin closes or Ctrl+C.</summary>
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        GameServer server = new GameServer(port, args.Length > 1 ? args[1] : null);
        server.Start();
        Console.WriteLine("GameServer on http://127.0.0.1:" + port + "/");
        ManualResetEvent done = new ManualResetEvent(false);
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
        new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
        done.WaitOne();
        server.Stop();
    }
}
