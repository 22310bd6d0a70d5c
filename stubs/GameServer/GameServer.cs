// A plain stand-in of the game's server, written for this project from the client's requests
// (shared/spec/SERVER.md). It answers on every host the client names: requests keep their path and
// query, and are routed on the path with repeated slashes collapsed. State is held in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Stubs
{
    public sealed partial class GameServer
    {
        readonly int port;
        readonly Catalog catalog;
        readonly Dictionary<string, Func<Call, JsonNode>> routes;
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly object gate = new object();
        int lastId;
        WebApplication app;

        /// <summary>The stand-in on 127.0.0.1 at <paramref name="port"/> (0: a free port), serving the
        /// catalog at <paramref name="catalogPath"/> (default: catalog.json beside the assembly).</summary>
        public GameServer(int port = 0, string catalogPath = null)
        {
            this.port = port;
            catalog = Catalog.Load(catalogPath ?? Path.Combine(AppContext.BaseDirectory, "catalog.json"));
            routes = new Dictionary<string, Func<Call, JsonNode>>
            {
                ["/music/select/index"] = MusicSelect,
                ["/music/select/lanking"] = Ranking,
                ["/music/select/event_lanking"] = EventRanking,
                ["/music/result/normal"] = c => Result(c, "normal"),
                ["/music/result/tune"] = c => Result(c, "tune"),
                ["/music/result/event_stage"] = c => Result(c, "event"),
                ["/music/result/battle"] = c => Result(c, "battle"),
                ["/user/stone/used"] = StoneUsed,
                ["/user/purchase/stage"] = PurchaseStage,
                ["/user/purchase/verify_receipt"] = c => throw new Refused(403), // no purchase is ever credited
                ["/user/present/index"] = c => Presents(c.Player),
                ["/user/present/receive"] = ReceivePresent,
                ["/user/serial/index"] = Serial,
                ["/user/profile/link"] = ProfileLink,
                ["/user/download/index"] = Download,
                ["/user/login/index"] = Login,
                ["/user/profile/name"] = ChangeName,
                ["/myotogami/mylist/index"] = MyList,
                ["/myotogami/detail/index"] = Detail,
                ["/myotogami/detail/protect"] = Protect,
                ["/myotogami/detail/release"] = Release,
                ["/myotogami/detail/partner"] = Partner,
                ["/myotogami/synthesis/estimation"] = c => Synthesis(c, false),
                ["/myotogami/synthesis/index"] = c => Synthesis(c, true),
                ["/myotogami/skill_detail/sp_table"] = SpTable,
                ["/myotogami/skill_detail/distribute"] = Distribute,
                ["/register/otogami_list/index"] = Album,
                ["/myrecipe/tutorial/index"] = Tutorial,
                ["/myrecipe/mylist/index"] = RecipeList,
                ["/myrecipe/awake/index"] = AwakeRecipe,
                ["/myrecipe/sale/index"] = SellRecipe,
                ["/myrecipe/detail/protect"] = RecipeProtect,
            };
        }

        /// <summary>The base address to give GAME_SERVER_URL, e.g. http://127.0.0.1:5080.</summary>
        public string Url { get; private set; }

        public GameServer Start()
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.Services.AddSingleton<IHostLifetime, NoLifetime>(); // leaves the process's signals alone
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
            app = builder.Build();
            app.Run(Handle);
            app.StartAsync().GetAwaiter().GetResult();
            Url = app.Urls.First();
            return this;
        }

        public void Stop() => app.StopAsync().GetAwaiter().GetResult();

        /// <summary>Creates a player with the catalog's starter values (no creature yet: the client asks
        /// for its starter through myrecipe/tutorial/index) and returns its user_id.</summary>
        public string Register(string name)
        {
            lock (gate)
            {
                var s = catalog.Starter;
                var p = new Player
                {
                    Id = (++lastId).ToString(),
                    Code = (100000000 + Random.Shared.Next(900000000)).ToString(),
                    Name = name,
                    CommonKey = Guid.NewGuid().ToString("N"),
                    Stone = s.Stone, Money = s.Money, Piece = s.Piece,
                    Stamina = s.Stamina, MaxStamina = s.Stamina, BoxLimit = s.BoxLimit,
                };
                p.Purchased.UnionWith(catalog.Stages.Where(st => st.Free).Select(st => st.StageId));
                Give(p, s.Present);
                players[p.Id] = p;
                return p.Id;
            }
        }

        /// <summary>Host side (tests): gives the player a new creature of the catalog's monster
        /// <paramref name="number"/>, as awakening its recipe would, and returns its monster_id.</summary>
        public string AddCreature(string userId, int number)
        {
            lock (gate) return NewCreature(players[userId], catalog.Species(number)).Id;
        }

        /// <summary>Credits stones bought in the store to a player: a test's own call, since the receipt
        /// check never credits a purchase.</summary>
        public void Credit(string userId, int stones)
        {
            lock (gate) players[userId].Stone += stones;
        }

        static void Main(string[] args)
        {
            var server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : 5080).Start();
            Console.WriteLine("Game server stand-in on " + server.Url + " (set GAME_SERVER_URL to it; Ctrl+C stops)");
            Thread.Sleep(Timeout.Infinite);
        }

        sealed class NoLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancel) => Task.CompletedTask;
            public Task StopAsync(CancellationToken cancel) => Task.CompletedTask;
        }

        async Task Handle(HttpContext http)
        {
            var path = Regex.Replace(http.Request.Path.Value ?? "/", "/+", "/");
            var body = await new StreamReader(http.Request.Body, Encoding.UTF8).ReadToEndAsync();
            byte[] reply;
            http.Response.ContentType = "application/json; charset=utf-8";
            try
            {
                if (path.StartsWith("/resource/") || path == "/" || path.EndsWith("/term.php"))
                {
                    // Asset bundles, Tutorial.mp4 and the web-view pages: small placeholder bodies; a song's
                    // sound bundle is a silent WAV, whose length the engine stand-in gives its clip.
                    http.Response.ContentType = path.StartsWith("/resource/") ? "application/octet-stream" : "text/html";
                    reply = path.Contains("/sound/") ? SilentWav(8) : Encoding.UTF8.GetBytes("placeholder " + path);
                }
                else if (routes.TryGetValue(path, out var route))
                {
                    var form = QueryHelpers.ParseQuery(body).ToDictionary(kv => kv.Key, kv => kv.Value.ToString());
                    JsonNode json;
                    lock (gate) json = route(new Call(this, form, http.Request.Headers));
                    reply = Encoding.UTF8.GetBytes(json.ToJsonString());
                }
                else throw new Refused(404);
            }
            catch (Refused refused)
            {
                http.Response.StatusCode = refused.Status;
                reply = Encoding.UTF8.GetBytes("{\"result\":1}");
            }
            await http.Response.Body.WriteAsync(reply);
        }

        /// <summary>One request: its form fields and the player it comes from.</summary>
        sealed class Call
        {
            readonly GameServer server;
            readonly Dictionary<string, string> form;
            readonly IHeaderDictionary headers;

            public Call(GameServer server, Dictionary<string, string> form, IHeaderDictionary headers)
            {
                this.server = server;
                this.form = form;
                this.headers = headers;
            }

            public string this[string name] => form.TryGetValue(name, out var v) ? v : "";

            public int Int(string name, int fallback = 0) => int.TryParse(this[name], out var v) ? v : fallback;

            /// <summary>The player named by the request's user_id (or User_id) field, else by its
            /// user_id header; an unknown player is refused.</summary>
            public Player Player
            {
                get
                {
                    var id = this["user_id"];
                    if (id == "") id = this["User_id"];
                    if (id == "") id = headers["user_id"].ToString();
                    return server.players.TryGetValue(id, out var p) ? p : throw new Refused(401);
                }
            }
        }

        sealed class Refused : Exception
        {
            public readonly int Status;
            public Refused(int status) => Status = status;
        }

        static string Date(DateTime t) => t.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

        static JsonObject Ok(int result = 0) => new JsonObject { ["result"] = result };

        /// <summary>8-bit mono silence at 100 samples a second; 8 s outlasts the charts the game ships.</summary>
        static byte[] SilentWav(int seconds)
        {
            var body = new MemoryStream();
            var w = new BinaryWriter(body);
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + 100 * seconds); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(100); w.Write(100); w.Write((short)1); w.Write((short)8);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(100 * seconds); w.Write(Enumerable.Repeat((byte)128, 100 * seconds).ToArray());
            return body.ToArray();
        }
    }
}
