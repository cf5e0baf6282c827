// The game server stand-in's side for SQLManagerN (the N generation's client): each player's data kept in memory
// under keys, answered back as ReturnResult JSON ({"resultCode":0,"error":"","data":...}).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
    // SQLManagerN's players by id: "name" and each key it sent (currency, stamina, stage, skill_<summonerId>, transferCode, fbId, arena, ...).
    public readonly Dictionary<int, Dictionary<string, string>> PlayersN = new Dictionary<int, Dictionary<string, string>>();
    public readonly List<string> Feedback = new List<string>();

    Reply RouteN(Request r)
    {
        lock (PlayersN)
        {
            switch (r.path)
            {
                case "/CreatePlayer": return CreatePlayerN(r);
                case "/GetPlayerData": return Result(PlayerDataN(PlayerN(r)));
                case "/UpdatePlayerData": PlayerN(r)[Field(r, "key")] = Field(r, "value"); return Result(null);
                case "/FindPlayer": return FindPlayerN(r);
                case "/GetArenaData": return ArenaN(r);
                case "/CreateFeedback": Feedback.Add(Field(r, "feedback")); return Result(null);
                default: return null;
            }
        }
    }

    static string Field(Request r, string name)
    {
        string value;
        return r.form.TryGetValue(name, out value) ? value : "";
    }

    static Reply Result(JToken data, int code = 0, string error = "")
    {
        var result = new JObject { ["resultCode"] = code, ["error"] = error };
        if (data != null) result["data"] = data;
        return new Reply(200, result.ToString(Newtonsoft.Json.Formatting.None));
    }

    Dictionary<string, string> PlayerN(Request r)
    {
        int id;
        int.TryParse(Field(r, "player_id"), out id);
        Dictionary<string, string> row;
        if (!PlayersN.TryGetValue(id, out row)) PlayersN[id] = row = new Dictionary<string, string> { ["player_id"] = id.ToString() };
        return row;
    }

    Reply CreatePlayerN(Request r)
    {
        int id = PlayersN.Count == 0 ? 1 : PlayersN.Keys.Max() + 1;
        PlayersN[id] = new Dictionary<string, string> { ["player_id"] = id.ToString(), ["name"] = Field(r, "name") };
        return Result(PlayerJson(PlayersN[id]));
    }

    static JObject PlayerJson(Dictionary<string, string> row)
    {
        var json = new JObject();
        foreach (var pair in row) json[pair.Key] = pair.Key == "player_id" ? (JToken)int.Parse(pair.Value) : pair.Value;
        return json;
    }

    /// <summary>The player's keys, with each summoner's skill levels (its "skill_" keys) also listed under "skills".</summary>
    static JObject PlayerDataN(Dictionary<string, string> row)
    {
        JObject json = PlayerJson(row);
        json["skills"] = new JArray(row.Where(p => p.Key.StartsWith("skill_")).Select(p => p.Value));
        return json;
    }

    Reply FindPlayerN(Request r)
    {
        string key = Field(r, "key"), value = Field(r, "value");
        var row = PlayersN.Values.FirstOrDefault(p => p.ContainsKey(key) && p[key] == value);
        return row == null ? Result(null, 1, "not found") : Result(PlayerJson(row));
    }

    Reply ArenaN(Request r)
    {
        var me = PlayerN(r);
        var others = PlayersN.Values.Where(p => p != me && p.ContainsKey("arena"))
            .Select(p => JObject.Parse(p["arena"])).OrderBy(a => (int)a["rank"]).ToList();
        // A new player comes with rank 0: the ladder places it at the bottom, one below the lowest rank held.
        var mine = JObject.Parse(Field(r, "arena"));
        if ((int)mine["rank"] == 0) mine["rank"] = others.Select(a => (int)a["rank"]).DefaultIfEmpty(0).Max() + 1;
        me["arena"] = mine.ToString(Newtonsoft.Json.Formatting.None);
        return Result(new JObject { ["players"] = new JArray(others), ["rank"] = mine["rank"] });
    }
}
