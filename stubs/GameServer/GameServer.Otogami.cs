// A plain stand-in of the game's server, written for this project from the client's requests:
// the creature requests (/myotogami/..., the album, the starter creature).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Stubs
{
    public sealed partial class GameServer
    {
        Creature NewCreature(Player p, Species kind)
        {
            var c = new Creature { Id = (++lastId).ToString(), Kind = kind };
            p.Creatures[c.Id] = c;
            p.Met.Add(kind.Number);
            return c;
        }

        Recipe NewRecipe(Player p, Species kind, int difficulty)
        {
            var r = new Recipe { Id = (++lastId).ToString(), Kind = kind, Rank = kind.Rarity, Cost = 3 * (kind.Rarity + 1) + difficulty };
            p.Recipes[r.Id] = r;
            p.Met.Add(kind.Number);
            return r;
        }

        static Creature Owned(Player p, string monsterId) =>
            p.Creatures.TryGetValue(monsterId, out var c) ? c : throw new Refused(404);

        /// <summary>API_Detail_info: every field a string.</summary>
        static JsonObject Info(Creature c) => new JsonObject
        {
            ["monster_number"] = c.Kind.Number.ToString(),
            ["monster_name"] = c.Kind.Name,
            ["monster_type"] = c.Kind.Type.ToString(),
            ["monster_mold"] = "0",
            ["monster_personal"] = "0",
            ["rank"] = c.Kind.Rarity.ToString(),
            ["nextExp"] = c.NextExp.ToString(),
            ["curExp"] = c.Exp.ToString(),
            ["attack"] = c.Attack.ToString(),
            ["defense"] = c.Defense.ToString(),
            ["hp"] = c.Hp.ToString(),
            ["skill_point"] = c.SkillPoint.ToString(),
            ["flavor"] = c.Kind.Flavor,
            ["protect"] = c.Protect,
            ["maxLv"] = c.MaxLevel.ToString(),
            ["curLv"] = c.Level.ToString(),
        };

        JsonNode MyList(Call c) => new JsonObject
        {
            ["result"] = 0,
            ["mylist"] = new JsonArray(c.Player.Creatures.Values.Select(x => (JsonNode)new JsonObject
            {
                ["monster_name"] = x.Kind.Name,
                ["monster_id"] = x.Id,
                ["monster_number"] = x.Kind.Number.ToString(),
                ["monster_moid"] = "",
                ["type"] = x.Kind.Type.ToString(),
                ["rank"] = x.Kind.Rarity.ToString(),
                ["level"] = x.Level.ToString(),
                ["attack"] = x.Attack.ToString(),
                ["defense"] = x.Defense.ToString(),
                ["hp"] = x.Hp.ToString(),
                ["protect"] = x.Protect,
                ["regdate"] = Date(x.RegDate),
            }).ToArray()),
        };

        JsonNode Detail(Call c)
        {
            var x = Owned(c.Player, c["monster_id"]);
            return new JsonObject
            {
                ["result"] = 0,
                ["otogami_info"] = Info(x),
                ["skill_list"] = new JsonArray(x.Kind.Skills.Select((id, i) => (JsonNode)new JsonObject
                {
                    ["skill_id"] = id,
                    ["skill_level"] = x.SkillLevels[i].ToString(),
                }).ToArray()),
            };
        }

        JsonNode Protect(Call c)
        {
            var x = Owned(c.Player, c["monster_id"]);
            if (c["protect"] != "0" && c["protect"] != "2") return Ok(1);
            x.Protect = c["protect"];
            return Ok();
        }

        /// <summary>A locked creature, the partner and the last creature are kept.</summary>
        JsonNode Release(Call c)
        {
            var p = c.Player;
            var x = Owned(p, c["monster_id"]);
            if (x.Protect == "2" || x.Id == p.PartnerId || p.Creatures.Count == 1) return Ok(1);
            p.Creatures.Remove(x.Id);
            return Ok();
        }

        JsonNode Partner(Call c)
        {
            var p = c.Player;
            p.PartnerId = Owned(p, c["monster_id"]).Id;
            return Ok();
        }

        /// <summary>Feeding resource creatures to a target: each gives 30 EXP per level and rarity step,
        /// and costs 100 coins per target level. The estimate only projects; the synthesis pays,
        /// consumes the resources and levels the target.</summary>
        JsonNode Synthesis(Call c, bool commit)
        {
            var p = c.Player;
            var target = Owned(p, c["target_id"]);
            var ids = c["resource_id"].Split(',', System.StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
            var resources = ids.Select(id => Owned(p, id)).ToList();
            var exp = resources.Sum(r => 30 * r.Level * (r.Kind.Rarity + 1));
            var money = 100 * target.Level * resources.Count;
            var result = 0;
            if (resources.Any(r => r == target || r.Protect == "2" || r.Id == p.PartnerId) || (commit && p.Money < money))
            {
                result = 1;
            }
            else if (commit)
            {
                p.Money -= money;
                foreach (var r in resources) p.Creatures.Remove(r.Id);
                target.AddExperience(exp);
            }
            var shown = target;
            if (!commit && result == 0)
            {
                shown = new Creature { Id = target.Id, Kind = target.Kind, Level = target.Level, Exp = target.Exp, SkillPoint = target.SkillPoint, Protect = target.Protect };
                shown.AddExperience(exp);
            }
            return new JsonObject { ["result"] = result, ["exp"] = exp.ToString(), ["money"] = money.ToString(), ["otogami_status"] = Info(shown) };
        }

        JsonNode SpTable(Call c)
        {
            var table = new JsonObject();
            for (var i = 0; i < catalog.SpTable.Count; i++) table[(i + 1).ToString()] = catalog.SpTable[i].ToString();
            return new JsonObject { ["sp_table"] = table };
        }

        /// <summary>Raises one skill by one level for its SP cost (sp_table[level-1]).</summary>
        JsonNode Distribute(Call c)
        {
            var x = Owned(c.Player, c["monster_id"]);
            var slot = x.Kind.Skills.IndexOf(c["skill_id"]);
            if (slot < 0) return Ok(1);
            var level = x.SkillLevels[slot];
            var cost = catalog.SpTable[level - 1];
            if (c.Int("level") != level + 1 || level + 1 > int.Parse(catalog.Skill(c["skill_id"]).LevelMax) || x.SkillPoint < cost) return Ok(1);
            x.SkillPoint -= cost;
            x.SkillLevels[slot]++;
            return Ok();
        }

        JsonNode Album(Call c)
        {
            var p = c.Player;
            return new JsonObject
            {
                ["result"] = 0,
                ["otogami_list"] = new JsonArray(catalog.Creatures.OrderBy(k => k.Number).Select(k => (JsonNode)new JsonObject
                {
                    ["monster_number"] = k.Number.ToString(),
                    ["monster_name"] = k.Name,
                    ["register"] = p.Met.Contains(k.Number) ? "1" : "0",
                    ["flavor"] = k.Flavor,
                }).ToArray()),
            };
        }

        /// <summary>The starter creature: made once (a repeat answers the same one) and made the partner.</summary>
        JsonNode Tutorial(Call c)
        {
            var p = c.Player;
            var kind = catalog.Species(c.Int("monster_number")) ?? throw new Refused(404);
            var x = p.Creatures.Values.FirstOrDefault(k => k.Kind == kind) ?? NewCreature(p, kind);
            if (p.PartnerId == "") p.PartnerId = x.Id;
            return new JsonObject { ["monster_id"] = x.Id };
        }
    }
}
