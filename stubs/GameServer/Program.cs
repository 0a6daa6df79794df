// Stand-in: the game's HTTP server (what RemoteRequest and RemoteRequestCubecat call: scores, ladder scores, rankings,
// version; and log uploads under /files/), on 127.0.0.1, with rankings built from the scores it was sent.
// Usage: GameServer [port] [--data scores.json] [--uploads folder]   (port also from GAME_SERVER_PORT, default 8780)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    public class Entry
    {
        public string OpenId { get; set; }
        public string Name { get; set; }
        public string Gender { get; set; }
        public int Score { get; set; }
        public string Icon40 { get; set; }
        public string Icon100 { get; set; }
        public long Time { get; set; }
    }

    public class Boards
    {
        public List<Entry> Normal { get; set; } = new List<Entry>();
        public List<Entry> Tianti { get; set; } = new List<Entry>();
    }

    public static class Program
    {
        private const int MaxRanks = 100;
        private static readonly JsonSerializerOptions FileOptions =
            new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase, WriteIndented = true };
        private static Boards boards = new Boards();
        private static string dataFile;
        private static string uploads = Path.Combine(Path.GetTempPath(), "game-server-uploads");

        public static int Main(string[] args)
        {
            string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8780";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    dataFile = args[++i];
                }
                else if (args[i] == "--uploads" && i + 1 < args.Length)
                {
                    uploads = args[++i];
                }
                else
                {
                    port = args[i];
                }
            }
            if (dataFile != null && File.Exists(dataFile))
            {
                boards = JsonSerializer.Deserialize<Boards>(File.ReadAllText(dataFile), FileOptions) ?? new Boards();
            }
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Game server on http://127.0.0.1:" + port + "/ (uploads in " + uploads + ")");
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try
                {
                    Handle(ctx);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                    Reply(ctx, 500, new Dictionary<string, object> { { "error", e.Message } });
                }
            }
        }

        private static void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string path = req.Url.AbsolutePath;
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                req.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            Console.WriteLine(req.HttpMethod + " " + path);
            int files = path.IndexOf("/files/", StringComparison.Ordinal);
            if (files >= 0 && (req.HttpMethod == "PUT" || req.HttpMethod == "POST"))
            {
                string[] parts = path.Substring(files + 7).Split('/')
                    .Select(WebUtility.UrlDecode).Where(p => p.Length > 0 && p != "." && p != "..").ToArray();
                if (parts.Length == 0)
                {
                    Reply(ctx, 400, new Dictionary<string, object> { { "error", "no file name" } });
                    return;
                }
                string target = Path.Combine(uploads, Path.Combine(parts));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.WriteAllBytes(target, body);
                Reply(ctx, 200, new Dictionary<string, object> { { "code", 0 }, { "message", "SUCCESS" } });
                return;
            }
            Dictionary<string, string> form = Form(req, body);
            string method = path.TrimEnd('/');
            if (method.EndsWith("/user/getVersion", StringComparison.Ordinal))
            {
                Reply(ctx, 200, new Dictionary<string, object> { { "ver", "1.0" }, { "updateDetails", "" } });
            }
            else if (method.EndsWith("/cubecatsubmitscore", StringComparison.Ordinal))
            {
                Reply(ctx, 200, Submit(boards.Normal, form));
            }
            else if (method.EndsWith("/cubecattiantisubmitscore", StringComparison.Ordinal))
            {
                Reply(ctx, 200, Submit(boards.Tianti, form));
            }
            else if (method.EndsWith("/getRanking", StringComparison.Ordinal))
            {
                Reply(ctx, 200, Ranking(boards.Normal, Field(form, "openId"), "Normal"));
            }
            else if (method.EndsWith("/getTiantiRanking", StringComparison.Ordinal))
            {
                Reply(ctx, 200, Ranking(boards.Tianti, Field(form, "openId"), "TianTi"));
            }
            else
            {
                Reply(ctx, 404, new Dictionary<string, object> { { "error", "unknown method " + path } });
            }
        }

        // A player's best score is kept. Answers {"isSuccess":1,"userRank":{...}}.
        private static Dictionary<string, object> Submit(List<Entry> board, Dictionary<string, string> form)
        {
            string openId = Field(form, "openId");
            int score;
            if (openId.Length == 0 || !int.TryParse(Field(form, "maxScore"), out score))
            {
                return new Dictionary<string, object> { { "isSuccess", 0 } };
            }
            Entry e = board.FirstOrDefault(x => x.OpenId == openId);
            if (e == null)
            {
                e = new Entry { OpenId = openId };
                board.Add(e);
            }
            e.Name = Field(form, "name");
            e.Gender = Field(form, "gender");
            e.Icon40 = Field(form, "icon40");
            e.Icon100 = Field(form, "icon100");
            if (score > e.Score || e.Time == 0)
            {
                e.Score = Math.Max(score, e.Score);
                e.Time = DateTime.UtcNow.Ticks;
            }
            if (dataFile != null)
            {
                File.WriteAllText(dataFile, JsonSerializer.Serialize(boards, FileOptions));
            }
            List<Entry> sorted = Sorted(board);
            return new Dictionary<string, object> { { "isSuccess", 1 }, { "userRank", Rank(e, sorted.IndexOf(e) + 1) } };
        }

        // {"ranksNormal":[top 100 ...],"userRankNormal":{...}} (the latter only when openId has a score); the ladder's
        // are "ranksTianTi" and "userRankTianTi".
        private static Dictionary<string, object> Ranking(List<Entry> board, string openId, string key)
        {
            List<Entry> sorted = Sorted(board);
            Dictionary<string, object> result = new Dictionary<string, object>();
            result["ranks" + key] = sorted.Take(MaxRanks).Select((e, i) => Rank(e, i + 1)).ToList();
            int own = sorted.FindIndex(e => e.OpenId == openId);
            if (own >= 0)
            {
                result["userRank" + key] = Rank(sorted[own], own + 1);
            }
            return result;
        }

        private static List<Entry> Sorted(List<Entry> board)
        {
            return board.OrderByDescending(e => e.Score).ThenBy(e => e.Time).ToList();
        }

        private static Dictionary<string, object> Rank(Entry e, int ranking)
        {
            return new Dictionary<string, object>
            {
                { "ranking", ranking }, { "openId", e.OpenId }, { "score", e.Score }, { "name", e.Name ?? "" },
                { "icon40", e.Icon40 ?? "" }, { "icon100", e.Icon100 ?? "" }
            };
        }

        // Fields of a url-encoded body (or of a flat JSON object), and of the query string.
        private static Dictionary<string, string> Form(HttpListenerRequest req, byte[] body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            string text = Encoding.UTF8.GetString(body).Trim();
            if (text.StartsWith("{", StringComparison.Ordinal))
            {
                foreach (JsonProperty p in JsonDocument.Parse(text).RootElement.EnumerateObject())
                {
                    form[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.ToString();
                }
                text = "";
            }
            foreach (string pair in (req.Url.Query.TrimStart('?') + "&" + text).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    form[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
                }
            }
            return form;
        }

        private static string Field(Dictionary<string, string> form, string name)
        {
            string value;
            return form.TryGetValue(name, out value) ? value : "";
        }

        private static void Reply(HttpListenerContext ctx, int status, object json)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(json));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
