// A plain stand-in of the game's server, written for this project from the client's requests:
// the recipe screen's requests (/myrecipe/...: list, awaken, sale, lock). Recipes are added by a
// result's recipe_info and by event or gift rewards (NewRecipe).
using System.Linq;
using System.Text.Json.Nodes;

namespace Stubs
{
    public sealed partial class GameServer
    {
        static Recipe OwnedRecipe(Player p, string recipeId) =>
            p.Recipes.TryGetValue(recipeId, out var r) ? r : throw new Refused(404);

        /// <summary>The player's recipes, oldest first; every field a string.</summary>
        JsonNode RecipeList(Call c) => new JsonObject
        {
            ["result"] = 0,
            ["recipe_list"] = new JsonArray(c.Player.Recipes.Values.OrderBy(r => r.RegDate).Select(r => (JsonNode)new JsonObject
            {
                ["recipe_id"] = r.Id,
                ["monster_number"] = r.Kind.Number.ToString(),
                ["recipe_name"] = r.Kind.Name,
                ["rank"] = r.Rank.ToString(),
                ["cost"] = r.Cost.ToString(),
                ["protect"] = r.Protect,
                ["regdate"] = Date(r.RegDate),
            }).ToArray()),
        };

        /// <summary>Pays the recipe's cost in pieces and turns it into an owned creature.</summary>
        JsonNode AwakeRecipe(Call c)
        {
            var p = c.Player;
            var r = OwnedRecipe(p, c["recipe_id"]);
            if (p.Piece < r.Cost) return Ok(1);
            p.Piece -= r.Cost;
            p.Recipes.Remove(r.Id);
            var reply = Ok();
            reply["monster_id"] = NewCreature(p, r.Kind).Id;
            return reply;
        }

        /// <summary>Sells an unlocked recipe for 100 coins per piece of its cost.</summary>
        JsonNode SellRecipe(Call c)
        {
            var p = c.Player;
            var r = OwnedRecipe(p, c["recipe_id"]);
            if (r.Protect == "2") return Ok(1);
            var money = 100 * r.Cost;
            p.Money += money;
            p.Recipes.Remove(r.Id);
            var reply = Ok();
            reply["money"] = money.ToString();
            return reply;
        }

        JsonNode RecipeProtect(Call c)
        {
            var r = OwnedRecipe(c.Player, c["recipe_id"]);
            if (c["protect"] != "0" && c["protect"] != "2") return Ok(1);
            r.Protect = c["protect"];
            return Ok();
        }
    }
}
