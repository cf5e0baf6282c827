// Stand-in for the game's web servers (the *.example hosts): a small HTTP server on 127.0.0.1 with its data in memory.
// It answers the time services (ServerTimeGetter, ServerTime), the PHP endpoints of SQLManager, and stores and echoes
// any other POST. Route requests to it by setting GAME_SERVER_URL to its Url (see stubs/UnityEngine/Networking).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public partial class GameServer
{
    // One answer: status code and text body.
    public class Reply
    {
        public int status;
        public string body;

        public Reply(int status, string body)
        {
            this.status = status;
            this.body = body;
        }
    }

    // The incoming request, already decoded.
    public class Request
    {
        public string method;
        public string path;
        public Dictionary<string, string> query = new Dictionary<string, string>();
        public Dictionary<string, string> form = new Dictionary<string, string>();
        public string body = "";
    }

    readonly HttpListener listener = new HttpListener();
    readonly object gate = new object();
    int nextPlayerId = 1;

    // SQLManager's player rows by id: the query fields it sent (without hash), plus "playerId".
    public readonly Dictionary<int, Dictionary<string, string>> Players = new Dictionary<int, Dictionary<string, string>>();

    // Generic POSTs: the last body sent to each path.
    public readonly Dictionary<string, string> Posted = new Dictionary<string, string>();

    // Test hook: paths that answer with this status code instead of their normal reply.
    public readonly Dictionary<string, int> Failures = new Dictionary<string, int>();

    // Test hook: the time the server reports (UTC); null means the real clock.
    public DateTime? FixedUtcNow;

    public string Url { get; private set; }

    public static GameServer Start(int port = 0)
    {
        for (int attempt = 0; ; attempt++)
        {
            int chosen = port != 0 ? port : FreePort();
            var server = new GameServer();
            server.Url = "http://127.0.0.1:" + chosen;
            server.listener.Prefixes.Add(server.Url + "/");
            try
            {
                server.listener.Start();
            }
            catch (HttpListenerException) when (port == 0 && attempt < 5)
            {
                continue;
            }
            Task.Run(server.Serve);
            return server;
        }
    }

    public void Stop()
    {
        try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
    }

    static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Answer(context));
        }
    }

    void Answer(HttpListenerContext context)
    {
        Reply reply;
        try
        {
            Request request = Read(context.Request);
            lock (gate)
            {
                int failure;
                reply = Failures.TryGetValue(request.path, out failure) ? new Reply(failure, "forced failure") : Route(request);
            }
        }
        catch (Exception e)
        {
            reply = new Reply(500, e.Message);
        }
        try
        {
            byte[] bytes = Encoding.UTF8.GetBytes(reply.body ?? "");
            context.Response.StatusCode = reply.status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
        catch (Exception) { }
    }

    // Add new endpoints here.
    Reply Route(Request r)
    {
        switch (r.path)
        {
            case "/getTime": return GetTimeJson();
            case "/GetTime.php": return GetTimeSlashes();
            case "/time": return GetTimePlain();
            case "/AddNewData.php": return AddNewData(r);
            case "/UpdateData.php": return UpdateData(r);
            case "/UpdateName.php": return UpdateName(r);
            case "/GetData.php": return GetData(r);
            default: return RouteN(r) ?? StoreAndEcho(r);
        }
    }

    DateTime Now { get { return FixedUtcNow ?? DateTime.UtcNow; } }

    // ServerTimeGetter.IEnGetServerTimeFirebaseGetTime: a JSON string date, e.g. "2024-05-01T12:34:56.000Z".
    Reply GetTimeJson()
    {
        return new Reply(200, "\"" + Now.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture) + "\"");
    }

    // ServerTimeGetter.IEnGetServerTime: year/month/day/hour/minute/second.
    Reply GetTimeSlashes()
    {
        DateTime t = Now;
        return new Reply(200, string.Join("/", t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second));
    }

    // ServerTime (its timeUrl is set in the Inspector): a plain date that DateTime.TryParse reads in any culture.
    Reply GetTimePlain()
    {
        return new Reply(200, Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
    }

    static Dictionary<string, string> RowFields(Request r)
    {
        var row = new Dictionary<string, string>(r.query);
        row.Remove("hash");
        return row;
    }

    // Stores a new row; answers its id.
    Reply AddNewData(Request r)
    {
        int id = nextPlayerId++;
        Dictionary<string, string> row = RowFields(r);
        row["playerId"] = id.ToString();
        Players[id] = row;
        return new Reply(200, id.ToString());
    }

    // SQLManager sends no id here, only the name: updates the rows with that playerName; answers how many.
    Reply UpdateData(Request r)
    {
        string name;
        r.query.TryGetValue("playerName", out name);
        int count = 0;
        foreach (Dictionary<string, string> row in Players.Values)
        {
            string rowName;
            if (!row.TryGetValue("playerName", out rowName) || rowName != name) continue;
            foreach (KeyValuePair<string, string> field in RowFields(r)) row[field.Key] = field.Value;
            count++;
        }
        return new Reply(200, count.ToString());
    }

    Reply UpdateName(Request r)
    {
        Dictionary<string, string> row = FindPlayer(r);
        if (row == null) return new Reply(404, "no such player");
        string name;
        r.query.TryGetValue("playerName", out name);
        row["playerName"] = name ?? "";
        return new Reply(200, "OK");
    }

    // SQLManager splits the answer on '|' and reads [0] as the name and [6] as the summoner, so the fields are
    // playerName||playerId||summonerLevel||summonerId||minion1Level..3||skill1Level..4||enc1Id||enc1Level||enc2Id||enc2Level.
    static readonly string[] GetDataFields =
    {
        "playerName", "playerId", "summonerLevel", "summonerId", "minion1Level", "minion2Level", "minion3Level",
        "skill1Level", "skill2Level", "skill3Level", "skill4Level", "enc1Id", "enc1Level", "enc2Id", "enc2Level"
    };

    Reply GetData(Request r)
    {
        Dictionary<string, string> row = FindPlayer(r);
        if (row == null) return new Reply(404, "no such player");
        var values = new List<string>();
        foreach (string field in GetDataFields)
        {
            string value;
            values.Add(row.TryGetValue(field, out value) ? value : "");
        }
        return new Reply(200, string.Join("||", values));
    }

    Dictionary<string, string> FindPlayer(Request r)
    {
        string text;
        int id;
        Dictionary<string, string> row;
        if (r.query.TryGetValue("playerId", out text) && int.TryParse(text, out id) && Players.TryGetValue(id, out row)) return row;
        return null;
    }

    // Any other path: a POST is kept under its path and its body answered back; a GET answers what was kept.
    Reply StoreAndEcho(Request r)
    {
        if (r.method == "POST")
        {
            Posted[r.path] = r.body;
            return new Reply(200, r.body);
        }
        string kept;
        return Posted.TryGetValue(r.path, out kept) ? new Reply(200, kept) : new Reply(404, "not found");
    }

    static Request Read(HttpListenerRequest http)
    {
        var r = new Request { method = http.HttpMethod, path = http.Url.AbsolutePath };
        ParseFields(http.Url.Query.TrimStart('?'), r.query);
        if (http.HasEntityBody)
        {
            using (var reader = new StreamReader(http.InputStream, Encoding.UTF8)) r.body = reader.ReadToEnd();
            if ((http.ContentType ?? "").StartsWith("application/x-www-form-urlencoded")) ParseFields(r.body, r.form);
        }
        return r;
    }

    static void ParseFields(string text, Dictionary<string, string> into)
    {
        foreach (string pair in text.Split('&'))
        {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            into[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
    }
}
