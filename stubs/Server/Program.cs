// Stands in for the app's REST back-end: the routes its services call, records in memory, reports computed from them.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Server;

// Starts the server, where every path reaches one handler: it splits the path into a route name
// and arguments, reads the body of a POST or PUT, turns a bearer token into a user, and, while
// holding a lock on the store, dispatches by method and route name. It then writes the reply's raw
// bytes, or its JSON with null properties removed.
ServerApp.Build(args).Run();

namespace Server
{
    public static class ServerApp
    {
        static readonly JsonSerializerOptions _json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly HashSet<string> _anonymous = new(StringComparer.OrdinalIgnoreCase) { "Authentication", "Registration", "GlobalLocation", "images" };

        /// <summary>Builds the server on a fresh copy of seed.json; `--urls` picks the address.</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning).AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
            var app = builder.Build();
            var store = new Store(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            app.Map("/{**path}", http => Handle(store, http));
            return app;
        }

        static async Task Handle(Store store, HttpContext http)
        {
            var req = http.Request;
            var segs = req.Path.Value.Substring(1).Split('/');
            var text = req.Method is "POST" or "PUT" ? await new StreamReader(req.Body).ReadToEndAsync() : "";
            var ctx = new Ctx(segs.Skip(1).ToArray(), null, null, req.Headers.AcceptLanguage.ToString(), $"{req.Scheme}://{req.Host}");
            Reply reply;
            lock (store)
            {
                var token = req.Headers.Authorization.ToString();
                var user = token.StartsWith("Bearer ") ? store.UserOfToken(token.Substring(7).Trim()) : null;
                if (user == null && !_anonymous.Contains(segs[0]))
                    reply = Store.Err(401, "err_RefreshToken");
                else
                {
                    try
                    {
                        var body = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, Store.NodeOptions) as JsonObject;
                        reply = store.Dispatch(req.Method, segs[0], ctx with { Body = body, User = user });
                    }
                    catch (Exception e) when (e is FormatException or JsonException or InvalidOperationException)
                    { reply = Store.Err(400, "str_Invalid"); }
                }
            }
            http.Response.StatusCode = reply.Status;
            http.Response.ContentType = reply.Type ?? "application/json; charset=utf-8";
            await http.Response.Body.WriteAsync(reply.Bytes ?? System.Text.Encoding.UTF8.GetBytes(Prune(reply.Json ?? new JsonObject()).ToJsonString(_json)));
        }

        /// <summary>Drops null-valued properties, so a value the client reads as a non-nullable type falls back to its default.</summary>
        static JsonNode Prune(JsonNode node)
        {
            if (node is JsonObject o)
                foreach (var (k, v) in o.ToList())
                {
                    if (v == null) o.Remove(k);
                    else Prune(v);
                }
            else if (node is JsonArray a)
                foreach (var v in a) Prune(v);
            return node;
        }
    }

    /// <summary>One request: path segments after the route name, JSON body, caller, language, base address for image URLs.</summary>
    public record Ctx(string[] Args, JsonObject Body, JsonObject User, string Lang, string Host)
    {
        public string Arg(int i) => i < Args.Length ? Args[i].Trim() : "";
    }

    public record Reply(int Status, JsonNode Json, byte[] Bytes = null, string Type = null);
}
