// A plain stand-in of the game's server, written for this project from the client's requests:
// the song list, the rankings and the play results (/music/...).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Stubs
{
    public sealed partial class GameServer
    {
        static readonly string[] Difficulties = { "normal", "hard", "expert" };

        JsonNode MusicSelect(Call c)
        {
            var p = c.Player;
            var ev = catalog.Event;
            var evSong = catalog.Song(ev.MusicId);
            return new JsonObject
            {
                ["event_stage"] = new JsonArray(new JsonObject
                {
                    ["event_id"] = ev.EventId,
                    ["stage_id"] = ev.StageId,
                    ["status"] = ev.Status,
                    ["stage_name"] = ev.StageName,
                    ["music"] = new JsonObject
                    {
                        ["music_id"] = evSong.MusicId,
                        ["game_title"] = evSong.GameTitle,
                        ["music_title"] = evSong.MusicTitle,
                        ["composer"] = evSong.Composer,
                        ["expert"] = evSong.Difficulty[2].ToString(),
                        ["hard"] = evSong.Difficulty[1].ToString(),
                        ["normal"] = evSong.Difficulty[0].ToString(),
                    },
                    ["user"] = new JsonObject
                    {
                        ["point"] = p.EventPoint.ToString(),
                        ["ranking"] = EventRank(p),
                        ["next_reward_point"] = NextReward(p),
                    },
                }),
                ["stage"] = new JsonArray(catalog.Stages.Select(s => (JsonNode)new JsonObject
                {
                    ["stage_id"] = s.StageId,
                    ["purchase"] = p.Purchased.Contains(s.StageId) ? "1" : "0",
                    ["stage_name"] = s.StageName,
                    ["music"] = new JsonArray(s.Music.Select(id => (JsonNode)SongEntry(p, catalog.Song(id))).ToArray()),
                }).ToArray()),
            };
        }

        /// <summary>The song's enemy: the catalog's, until a capture puts a new one in its place.</summary>
        Species Enemy(Player p, Song song) => catalog.Species(p.Enemies.TryGetValue(song.MusicId, out var n) ? n : song.Enemy);

        /// <summary>A copy with every value as text (the result replies' enemy is all strings).</summary>
        static JsonNode Strings(JsonNode node) => node is JsonObject o
            ? new JsonObject(o.Select(kv => KeyValuePair.Create(kv.Key, Strings(kv.Value))))
            : JsonValue.Create(node.ToString());

        JsonObject SongEntry(Player p, Song song)
        {
            var kind = Enemy(p, song);
            var entry = new JsonObject
            {
                ["music_id"] = song.MusicId,
                ["game_title"] = song.GameTitle,
                ["music_title"] = song.MusicTitle,
                ["composer"] = song.Composer,
            };
            var enemy = new JsonObject
            {
                ["monster_number"] = kind.Number,
                ["monster_rarity"] = kind.Rarity.ToString(),
                ["monster_name"] = kind.Name,
                ["encount"] = p.Met.Contains(kind.Number) ? 1 : 0,
            };
            for (var d = 0; d < 3; d++)
            {
                var play = p.Play(song.MusicId, d);
                entry[Difficulties[d]] = new JsonObject
                {
                    ["score"] = play.Best.ToString(),
                    ["difficulty"] = song.Difficulty[d].ToString(),
                    ["clear"] = play.Clear,
                    ["clear_normal"] = play.ClearNormal,
                    ["mission_group"] = song.Mission[d][0],
                    ["mission_value"] = song.Mission[d][1],
                };
                // The enemy grows by half its base per difficulty step, its skills by one level.
                var slots = new JsonObject();
                for (var i = 0; i < kind.Skills.Count; i++)
                    slots["slot_" + (i + 1)] = new JsonObject { ["skill_id"] = kind.Skills[i], ["skill_level"] = (d + 1).ToString() };
                enemy[Difficulties[d]] = new JsonObject
                {
                    ["enemy_param"] = new JsonObject
                    {
                        ["attack"] = kind.Attack * (2 + d) / 2,
                        ["defense"] = kind.Defense * (2 + d) / 2,
                        ["hp"] = kind.Hp * (2 + d) / 2,
                    },
                    ["skill_list"] = slots,
                };
            }
            entry["enemy_info"] = enemy;
            return entry;
        }

        /// <summary>The partner shown beside a player in the rankings (number 1 when none is owned).</summary>
        static (string number, string rarity) Avatar(Player p)
        {
            var partner = p.Partner;
            return partner == null ? ("1", "0") : (partner.Kind.Number.ToString(), partner.Kind.Rarity.ToString());
        }

        /// <summary>The best scores of every player for one song and difficulty.</summary>
        JsonNode Ranking(Call c)
        {
            var key = c["music_id"] + "/" + c["difficulty"];
            var rows = players.Values
                .Select(p => (p, best: p.Plays.TryGetValue(key, out var play) ? play.Best : 0))
                .Where(r => r.best > 0).OrderByDescending(r => r.best).Take(50)
                .Select((r, i) => (JsonNode)new JsonObject
                {
                    ["user_id"] = r.p.Id,
                    ["user_name"] = r.p.Name,
                    ["score"] = r.best.ToString(),
                    ["rank"] = (i + 1).ToString(),
                    ["partner_otogami_number"] = Avatar(r.p).number,
                    ["rarity"] = Avatar(r.p).rarity,
                });
            return new JsonObject { ["lanking"] = new JsonArray(rows.ToArray()) };
        }

        IEnumerable<Player> EventStandings() =>
            players.Values.Where(p => p.EventPoint > 0).OrderByDescending(p => p.EventPoint).ThenBy(p => int.Parse(p.Id));

        string EventRank(Player p) =>
            p.EventPoint > 0 ? (EventStandings().ToList().IndexOf(p) + 1).ToString() : "-";

        string NextReward(Player p) =>
            catalog.Event.Rewards.Where(r => r.Point > p.EventPoint).Select(r => r.Point.ToString()).FirstOrDefault() ?? "-";

        JsonNode EventRanking(Call c)
        {
            var p = c.Player;
            var rows = EventStandings().Take(10).Select((x, i) => (JsonNode)new JsonObject
            {
                ["rank"] = (i + 1).ToString(),
                ["user_name"] = x.Name,
                ["point"] = x.EventPoint.ToString(),
                ["partner_otogami_number"] = Avatar(x).number,
                ["rarity"] = Avatar(x).rarity,
            });
            return new JsonObject
            {
                ["lanking"] = new JsonArray(rows.ToArray()),
                ["user_lanking"] = new JsonObject { ["point"] = p.EventPoint.ToString(), ["rank"] = EventRank(p) },
            };
        }

        /// <summary>A play's result (mode normal, tune, event or battle): coins of score/1000, player and
        /// partner EXP, the best before this play, clear flags (normal: clear_normal; tune and a won
        /// battle: clear), creature pieces outside normal mode, a recipe of the song's enemy when it was
        /// captured, then the song's new enemy (the first creature not yet met; as in music/select), and
        /// event points with the rewards they pass.</summary>
        JsonNode Result(Call c, string mode)
        {
            var p = c.Player;
            var song = catalog.Song(c["music_id"]) ?? throw new Refused(404);
            var diff = c.Int("rank", -1);
            var step = Math.Max(diff, 0);
            var score = Math.Max(0, c.Int("score"));
            var win = mode != "battle" || c.Int("win") == 1;

            var money = score / 1000;
            p.Money += money;
            var exp = 10 * (step + 1) + score / 20000;
            var life = p.AddExperience(exp);
            var pieces = mode == "normal" || !win ? 0 : 1 + step;
            p.Piece += pieces;
            var reward = new JsonObject
            {
                ["rank"] = p.Rank.ToString(),
                ["money"] = money.ToString(),
                ["get_experience"] = exp.ToString(),
                ["experience"] = p.Experience.ToString(),
                ["experience_next"] = p.ExperienceNext.ToString(),
                ["life"] = life.ToString(),
                ["otogami_piece"] = pieces.ToString(),
            };
            if (diff >= 0 && diff < 3)
            {
                var play = p.Play(song.MusicId, diff);
                reward["high_score"] = play.Best.ToString();
                play.Best = Math.Max(play.Best, score);
                if (mode == "normal") play.ClearNormal = 1;
                else if (mode != "event" && win) play.Clear = 1;
            }
            var reply = new JsonObject { ["reward"] = reward };

            if ((mode == "tune" || mode == "battle") && win && c.Int("capture") == 1)
            {
                var recipe = NewRecipe(p, Enemy(p, song), step);
                reply["recipe_info"] = new JsonObject
                {
                    ["recipe_id"] = recipe.Id,
                    ["monster_number"] = recipe.Kind.Number.ToString(),
                    ["rank"] = recipe.Rank.ToString(),
                    ["cost"] = recipe.Cost.ToString(),
                };
                var next = catalog.Creatures.FirstOrDefault(k => !p.Met.Contains(k.Number));
                if (next != null)
                {
                    p.Enemies[song.MusicId] = next.Number;
                    reply["new_enemy"] = Strings(SongEntry(p, song));
                }
            }
            if (p.Creatures.TryGetValue(c["monster_id"], out var partner))
            {
                var gained = 5 * (step + 1) + score / 50000;
                var ups = partner.AddExperience(gained);
                reply["partner_info"] = new JsonObject
                {
                    ["get_experience"] = gained.ToString(),
                    ["experience"] = partner.Exp.ToString(),
                    ["next_experience"] = partner.NextExp.ToString(),
                    ["level"] = partner.Level.ToString(),
                    ["level_delta"] = ups.ToString(),
                };
            }
            if (mode == "event")
            {
                var points = score / 1000;
                var passed = catalog.Event.Rewards.Where(r => r.Point > p.EventPoint && r.Point <= p.EventPoint + points).ToList();
                p.EventPoint += points;
                foreach (var r in passed) Give(p, r, "イベント報酬");
                reward["point"] = points.ToString();
                reward["total_point"] = p.EventPoint.ToString();
                reward["ranking"] = EventRank(p);
                reward["next_reward_point"] = NextReward(p);
                reply["total_event_point_reward"] = new JsonArray(passed.Select(r => (JsonNode)(r.ItemType == "4"
                    ? new JsonObject { ["item_type"] = r.ItemType, ["monster_number"] = r.MonsterNumber.ToString() }
                    : new JsonObject { ["item_type"] = r.ItemType })).ToArray());
            }
            if (mode == "battle" && !reply.ContainsKey("new_enemy")) reply["new_enemy"] = new JsonObject();
            return reply;
        }
    }
}
