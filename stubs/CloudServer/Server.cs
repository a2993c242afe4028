// Stand-in for the shop's cloud server. The real server can't be had, so this one holds one shop, seeded from
// seed.json beside it, in memory and answers the cashier's /likeServer/... calls from that data (sign-in, sync,
// order upload, payments, statistics, purchase orders, goods, members); the calls change the data. Every other
// GET path is a file under files/ (update.json, repair.json, label templates); /repair/repair.zip is built at
// start from the files that repair.json lists. This file: listener, routing, files and JSON helpers;
// CloudApi.cs: the calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace CloudServer
{
    public partial class Server
    {
        private readonly string dataDir;
        private readonly object gate = new object();
        private HttpListener listener;
        private byte[] repairZip;

        private static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <param name="dataDir">folder holding seed.json and files/; the program's own folder when null</param>
        public Server(string dataDir = null)
        {
            this.dataDir = dataDir ?? AppContext.BaseDirectory;
        }

        /// <summary>Loads the seed afresh and listens on the given prefixes (e.g. "http://127.0.0.1:8080/").</summary>
        public void Start(params string[] prefixes)
        {
            Load(JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "seed.json"))).AsObject());
            repairZip = BuildRepairZip();
            listener = new HttpListener();
            foreach (var p in prefixes)
            {
                listener.Prefixes.Add(p);
            }
            listener.Start();
            var l = listener;
            Task.Run(async () =>
            {
                while (l.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await l.GetContextAsync(); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => Handle(ctx));
                }
            });
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        private void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            try
            {
                var segs = req.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
                Console.WriteLine(req.HttpMethod + " " + req.Url.PathAndQuery);
                if (segs.Length > 0 && segs[0] == "likeServer")
                {
                    var call = new Call(req, segs.Skip(1).ToArray());
                    JsonNode reply;
                    lock (gate)
                    {
                        reply = Route(call);
                    }
                    if (reply == null)
                    {
                        Send(ctx, 404, "application/json; charset=utf-8", Encoding.UTF8.GetBytes("{\"returnCode\":-1,\"message\":\"no such call\"}"));
                        return;
                    }
                    Send(ctx, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(reply.ToJsonString(JsonOut)));
                    return;
                }
                ServeFile(ctx, segs);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                try { Send(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message)); } catch (Exception) { }
            }
        }

        private void ServeFile(HttpListenerContext ctx, string[] segs)
        {
            var path = string.Join("/", segs);
            if (path == "repair/repair.zip")
            {
                Send(ctx, 200, "application/zip", repairZip);
                return;
            }
            var root = Path.GetFullPath(Path.Combine(dataDir, "files")) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(Path.Combine(root, path));
            if (!full.StartsWith(root, StringComparison.Ordinal) || !File.Exists(full))
            {
                Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                return;
            }
            var type = Path.GetExtension(full).ToLowerInvariant() switch
            {
                ".json" => "application/json; charset=utf-8",
                ".png" => "image/png",
                ".zip" => "application/zip",
                _ => "application/octet-stream",
            };
            Send(ctx, 200, type, File.ReadAllBytes(full));
        }

        private static void Send(HttpListenerContext ctx, int status, string type, byte[] body)
        {
            var res = ctx.Response;
            res.StatusCode = status;
            res.ContentType = type;
            res.ContentLength64 = body.Length;
            res.OutputStream.Write(body, 0, body.Length);
            res.Close();
        }

        /// <summary>
        /// The repair tool unzips flat (entry name = flist src) and creates a directory entry's folder in its working
        /// directory, so each src becomes a root entry holding files/{dest}, after one directory entry per dest folder.
        /// </summary>
        private byte[] BuildRepairZip()
        {
            var files = Path.Combine(dataDir, "files");
            var info = JsonNode.Parse(File.ReadAllText(Path.Combine(files, "repair.json")));
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                var list = info["flist"].AsArray();
                foreach (var dir in list.Select(f => Path.GetDirectoryName((string)f["dest"]).Replace('\\', '/')).Where(d => d.Length > 0).Distinct())
                {
                    zip.CreateEntry(dir + "/");
                }
                foreach (var f in list)
                {
                    using var s = zip.CreateEntry((string)f["src"]).Open();
                    var bytes = File.ReadAllBytes(Path.Combine(files, (string)f["dest"]));
                    s.Write(bytes, 0, bytes.Length);
                }
            }
            return ms.ToArray();
        }

        /// <summary>One request: method, path segments after /likeServer, parameters (query and form body), JSON body.</summary>
        private sealed class Call
        {
            public readonly string Method;
            public readonly string[] Seg;
            public readonly Dictionary<string, string> Params = new Dictionary<string, string>();
            public readonly JsonObject Body;

            public Call(HttpListenerRequest req, string[] seg)
            {
                Method = req.HttpMethod;
                Seg = seg;
                Parse(req.Url.Query.TrimStart('?'));
                string text = "";
                if (req.HasEntityBody)
                {
                    using var r = new StreamReader(req.InputStream, Encoding.UTF8);
                    text = r.ReadToEnd().Trim();
                }
                if (text.StartsWith("{"))
                {
                    Body = JsonNode.Parse(text).AsObject();
                }
                else
                {
                    Parse(text);
                }
            }

            private void Parse(string form)
            {
                foreach (var pair in form.Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    var kv = pair.Split('=', 2);
                    Params[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
                }
            }

            public string Segment(int i) => i < Seg.Length ? Seg[i] : null;

            /// <summary>First parameter present under any of the names (the query, the form body or the JSON body).</summary>
            public string Param(params string[] names)
            {
                foreach (var n in names)
                {
                    if (Params.TryGetValue(n, out var v)) return v;
                    if (Body != null && Body[n] is JsonValue j) return j.ToString();
                }
                return null;
            }
        }

        // ---- JSON record helpers ----

        private static string Str(JsonObject o, string key) => o?[key] is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToString()) : null;

        private static double Num(JsonObject o, string key)
        {
            if (!(o?[key] is JsonValue v)) return 0;
            if (v.TryGetValue(out double d)) return d;
            return double.TryParse(v.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        /// <summary>
        /// Copies only the given keys, strings as JSON strings and numbers as JSON numbers (0 when absent): the cashier's
        /// SimpleJson parse throws on a number for a string member and on null for a number member.
        /// </summary>
        private static JsonObject Project(JsonObject src, string[] strKeys, string[] numKeys)
        {
            var o = new JsonObject();
            foreach (var k in strKeys) o[k] = Str(src, k);
            foreach (var k in numKeys) o[k] = Num(src, k);
            return o;
        }

        private static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        private static DateTime Local(long sec) => DateTimeOffset.FromUnixTimeSeconds(sec).ToLocalTime().DateTime;

        private static long Sec(DateTime local) => new DateTimeOffset(local).ToUnixTimeSeconds();

        /// <summary>Epoch seconds of a stored time text: epoch digits as they are, a date text read as local time.</summary>
        private static long SecOf(string s)
        {
            if (string.IsNullOrEmpty(s)) return 0;
            if (long.TryParse(s, out var n)) return n;
            return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var t) ? Sec(t) : 0;
        }

        private static string Text(long sec) => Local(sec).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        private static string Iso(DateTime local) => local.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
    }
}
