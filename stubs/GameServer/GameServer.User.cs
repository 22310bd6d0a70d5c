// A plain stand-in of the game's server, written for this project from the client's requests:
// the /user/... requests (login, stones, stage purchase, presents, serial codes, profile, data version).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace Stubs
{
    public sealed partial class GameServer
    {
        static readonly string[] ItemNames = { "オトダマ", "コイン", "EXP", "オトガミの欠片" };

        /// <summary>Logs in the player of user_id when common_key matches; an empty user_id registers a
        /// new player. lastlogin is the time of the previous login ("0" at the first).</summary>
        JsonNode Login(Call c)
        {
            Player p;
            if (c["user_id"] == "") p = players[Register("ゲスト")];
            else if (!players.TryGetValue(c["user_id"], out p) || p.CommonKey != c["common_key"]) throw new Refused(401);
            var last = p.LastLogin;
            p.LastLogin = Date(DateTime.Now);
            return new JsonObject
            {
                ["result"] = 0,
                ["user_info"] = new JsonObject
                {
                    ["user_id"] = p.Id,
                    ["user_code"] = p.Code,
                    ["user_name"] = p.Name,
                    ["common_key"] = p.CommonKey,
                    ["lastlogin"] = last,
                    ["rank"] = p.Rank,
                    ["experience"] = p.Experience,
                    ["max_experience"] = p.ExperienceNext,
                    ["stamina"] = p.Stamina,
                    ["max_stamina"] = p.MaxStamina,
                    ["money"] = p.Money,
                    ["stone"] = p.Stone,
                    ["piece"] = p.Piece,
                    ["box_limit"] = p.BoxLimit,
                },
            };
        }

        /// <summary>Renames the player; a blank name keeps the old one.</summary>
        JsonNode ChangeName(Call c)
        {
            var p = c.Player;
            if (c["user_name"].Trim() != "") p.Name = c["user_name"].Trim();
            return new JsonObject { ["result"] = 0, ["user_name"] = p.Name };
        }

        /// <summary>Recovers stamina to max for one stone.</summary>
        JsonNode StoneUsed(Call c)
        {
            var p = c.Player;
            if (p.Stone < 1) return Ok(1);
            p.Stone--;
            p.Stamina = Math.Max(p.Stamina, p.MaxStamina);
            return Ok();
        }

        JsonNode PurchaseStage(Call c)
        {
            var p = c.Player;
            var stage = catalog.Stages.FirstOrDefault(s => s.StageId == c["stage_id"]) ?? throw new Refused(404);
            if (p.Purchased.Contains(stage.StageId)) return Ok();
            if (p.Stone < catalog.StagePrice) return Ok(1);
            p.Stone -= catalog.StagePrice;
            p.Purchased.Add(stage.StageId);
            return Ok();
        }

        JsonNode Presents(Player p) => new JsonObject
        {
            ["message"] = p.Presents.Count == 0 ? "プレゼントはありません" : "",
            ["present_list"] = new JsonArray(p.Presents.Select(x => (JsonNode)new JsonObject
            {
                ["present_id"] = x.Id,
                ["item_id"] = x.ItemType,
                ["item_name"] = ItemNames[int.Parse(x.ItemType)],
                ["item_type"] = x.ItemType,
                ["stock"] = x.Stock.ToString(),
                ["expire"] = x.Expire.ToString("yyyy-MM-dd HH:mm"),
                ["subject"] = x.Subject,
            }).ToArray()),
        };

        /// <summary>Applies the present's reward and answers the presents left.</summary>
        JsonNode ReceivePresent(Call c)
        {
            var p = c.Player;
            var present = p.Presents.FirstOrDefault(x => x.Id == c["present_id"]);
            if (present != null)
            {
                p.Presents.Remove(present);
                switch (present.ItemType)
                {
                    case "0": p.Stone += present.Stock; break;
                    case "1": p.Money += present.Stock; break;
                    case "2": p.AddExperience(present.Stock); break;
                    case "3": p.Piece += present.Stock; break;
                }
            }
            return Presents(p);
        }

        /// <summary>A valid, unused code puts its item into the presents.</summary>
        JsonNode Serial(Call c)
        {
            var p = c.Player;
            var code = c["code"].Trim();
            var gift = catalog.SerialCodes.FirstOrDefault(g => g.Code == code);
            string message;
            if (gift == null) message = "シリアルコードが正しくありません";
            else if (!p.UsedSerials.Add(code)) message = "このシリアルコードは使用済みです";
            else
            {
                Give(p, gift, "シリアルコード");
                message = "シリアルコードを受け付けました";
            }
            return new JsonObject { ["message"] = message };
        }

        /// <summary>Links the sign-in account; a link without the sign-in's token is refused.</summary>
        JsonNode ProfileLink(Call c)
        {
            if (c["access_token"] == "") throw new Refused(400);
            c.Player.AccountType = c["account_type"];
            return Ok();
        }

        JsonNode Download(Call c) => new JsonObject
        {
            ["url_info"] = new JsonObject { ["data_version"] = catalog.DataVersion },
            ["skill_info"] = new JsonArray(catalog.Skills.Select(s => (JsonNode)new JsonObject
            {
                ["skill_id"] = s.SkillId,
                ["skill_name"] = s.SkillName,
                ["rarity"] = s.Rarity,
                ["content"] = s.Content,
                ["level_max"] = s.LevelMax,
                ["value_info"] = new JsonArray(new JsonObject
                {
                    ["value_1"] = s.Values[0].ToString(),
                    ["value_2"] = s.Values[1].ToString(),
                    ["value_3"] = s.Values[2].ToString(),
                    ["value_4"] = s.Values[3].ToString(),
                    ["skill_time"] = s.Values[4].ToString(),
                }),
            }).ToArray()),
        };

        /// <summary>Hands a gift to the player: a recipe for item_type "4", else a present.</summary>
        void Give(Player p, Gift gift, string subject = null)
        {
            if (gift.ItemType == "4") NewRecipe(p, catalog.Species(gift.MonsterNumber), 0);
            else p.Presents.Add(new Present { Id = (++lastId).ToString(), ItemType = gift.ItemType, Stock = gift.Stock, Subject = subject ?? gift.Subject });
        }
    }
}
