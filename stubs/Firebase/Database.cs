// Stand-in for Firebase.Database: one JSON tree in memory per app; set, get and remove by '/' path for real.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Firebase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        static readonly object gate = new object();
        static readonly Dictionary<FirebaseApp, FirebaseDatabase> instances = new Dictionary<FirebaseApp, FirebaseDatabase>();

        internal readonly object treeGate = new object();
        internal JObject tree = new JObject();

        public static FirebaseDatabase DefaultInstance { get { return GetInstance(FirebaseApp.DefaultInstance); } }

        public static FirebaseDatabase GetInstance(FirebaseApp app)
        {
            lock (gate)
            {
                FirebaseDatabase db;
                if (!instances.TryGetValue(app, out db))
                {
                    db = new FirebaseDatabase();
                    instances[app] = db;
                }
                return db;
            }
        }

        public DatabaseReference RootReference { get { return new DatabaseReference(this, new string[0]); } }

        // Test hook: the whole tree of the default app as JSON ("{}" when empty).
        public static string GetTreeJsonForTest()
        {
            FirebaseDatabase db = DefaultInstance;
            lock (db.treeGate) return db.tree.ToString(Formatting.None);
        }

        // Test hook: empties the tree of every app.
        public static void ResetForTest()
        {
            lock (gate)
            {
                foreach (FirebaseDatabase db in instances.Values)
                    lock (db.treeGate) db.tree = new JObject();
            }
        }
    }

    public class DatabaseReference
    {
        readonly FirebaseDatabase db;
        readonly string[] path;

        internal DatabaseReference(FirebaseDatabase db, string[] path)
        {
            this.db = db;
            this.path = path;
        }

        public DatabaseReference Child(string pathString)
        {
            // Keys are not checked in this stub; the SDK rejects paths containing '.', '#', '$',
            // '[' or ']'.
            string[] more = (pathString ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            return new DatabaseReference(db, path.Concat(more).ToArray());
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            return FirebaseTasks.Run(() =>
            {
                lock (db.treeGate)
                {
                    JToken node = db.tree;
                    foreach (string key in path)
                    {
                        node = (node as JObject)?[key];
                        if (node == null) break;
                    }
                    return new DataSnapshot(JsonTree.ToValue(node));
                }
            });
        }

        public Task SetValueAsync(object value)
        {
            // Json.NET accepts any serializable object here, including custom classes, while the
            // SDK's SetValueAsync takes only strings, numbers, booleans, dictionaries and lists.
            JToken token = value == null ? null : JToken.FromObject(value);
            return FirebaseTasks.Run(() => Write(token));
        }

        public Task SetRawJsonValueAsync(string json)
        {
            return FirebaseTasks.Run(() => Write(string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })));
        }

        public Task RemoveValueAsync()
        {
            return FirebaseTasks.Run(() => Write(null));
        }

        void Write(JToken value)
        {
            JToken stored = JsonTree.Normalize(value);
            lock (db.treeGate)
            {
                if (path.Length == 0)
                {
                    // A primitive written at the root empties the tree in this stub, whereas the
                    // SDK stores it as the root's value.
                    db.tree = stored as JObject ?? new JObject();
                    return;
                }
                // Walk down, making maps where needed (a leaf in the way is replaced by a map).
                var chain = new List<JObject> { db.tree };
                JObject node = db.tree;
                for (int i = 0; i < path.Length - 1; i++)
                {
                    JObject next = node[path[i]] as JObject;
                    if (next == null)
                    {
                        if (stored == null) return;
                        next = new JObject();
                        node[path[i]] = next;
                    }
                    node = next;
                    chain.Add(node);
                }
                string last = path[path.Length - 1];
                if (stored == null) node.Remove(last);
                else node[last] = stored;
                // An empty map does not exist in the tree: prune upwards.
                for (int i = chain.Count - 1; i > 0; i--)
                {
                    if (chain[i].Count > 0) break;
                    chain[i - 1].Remove(path[i - 1]);
                }
            }
        }
    }

    public class DataSnapshot
    {
        internal DataSnapshot(object value)
        {
            Value = value;
        }

        // Maps are Dictionary<string,object>, arrays List<object>, numbers long or double; null when nothing is stored.
        public object Value { get; private set; }

        public string GetRawJsonValue()
        {
            return Value == null ? null : JsonConvert.SerializeObject(Value);
        }
    }

    // The tree keeps maps (JObject) and leaves (JValue) only, as the real database does.
    static class JsonTree
    {
        public static JToken Normalize(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined) return null;
            if (token is JArray array)
            {
                var map = new JObject();
                for (int i = 0; i < array.Count; i++)
                {
                    JToken child = Normalize(array[i]);
                    if (child != null) map[i.ToString()] = child;
                }
                return map.Count == 0 ? null : map;
            }
            if (token is JObject obj)
            {
                var map = new JObject();
                foreach (JProperty p in obj.Properties())
                {
                    JToken child = Normalize(p.Value);
                    if (child != null) map[p.Name] = child;
                }
                return map.Count == 0 ? null : map;
            }
            return token.DeepClone();
        }

        public static object ToValue(JToken token)
        {
            if (token == null) return null;
            if (token is JObject obj)
            {
                // Integer keys filling more than half of 0..max come back as an array, as in the real database.
                var indexes = new List<int>();
                foreach (JProperty p in obj.Properties())
                {
                    int n;
                    if (!int.TryParse(p.Name, out n) || n < 0 || n.ToString() != p.Name) { indexes = null; break; }
                    indexes.Add(n);
                }
                if (indexes != null && indexes.Count > 0 && indexes.Max() < 2 * indexes.Count)
                {
                    var list = new List<object>(new object[indexes.Max() + 1]);
                    foreach (JProperty p in obj.Properties()) list[int.Parse(p.Name)] = ToValue(p.Value);
                    return list;
                }
                var dict = new Dictionary<string, object>();
                foreach (JProperty p in obj.Properties()) dict[p.Name] = ToValue(p.Value);
                return dict;
            }
            var value = (JValue)token;
            switch (value.Type)
            {
                case JTokenType.Integer: return Convert.ToInt64(value.Value);
                case JTokenType.Float:
                    double d = Convert.ToDouble(value.Value);
                    if (Math.Floor(d) == d && Math.Abs(d) < 9e15) return (long)d;
                    return d;
                case JTokenType.Boolean: return (bool)value;
                default: return value.ToString();
            }
        }
    }
}
