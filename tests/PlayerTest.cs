using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json.Nodes;
using Stubs;
using UnityEngine;

// A test with the game-server stand-in and one registered player, logged in as the login does
// (PlayerPrefs "user_id" and User_DATA.user_id).
public abstract class PlayerTest : GameTest
{
    static readonly HttpClient http = new HttpClient();
    protected readonly GameServer Server = new GameServer(0).Start();
    protected readonly string UserId;
    protected readonly User_DATA User;

    protected PlayerTest()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url);
        UserId = Server.Register("tester");
        User = ScriptableObject.CreateInstance<User_DATA>();
        PlayerPrefs.SetString("user_id", UserId);
        User.user_id = UserId;
    }

    public override void Dispose()
    {
        base.Dispose();
        Server.Stop();
    }

    // A request of the player's straight to the server, to set up or check what it holds.
    protected JsonNode Call(string path, params (string, string)[] form)
    {
        var fields = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("user_id", UserId) };
        foreach (var (k, v) in form) fields.Add(new KeyValuePair<string, string>(k, v));
        var reply = http.PostAsync(Server.Url + path, new FormUrlEncodedContent(fields)).Result;
        return JsonNode.Parse(reply.Content.ReadAsStringAsync().Result);
    }

    // A won tune play of the song at NORMAL that captures its enemy: one recipe and one piece.
    protected string EarnRecipe(string musicId) =>
        (string)Call("/music/result/tune", ("music_id", musicId), ("rank", "0"), ("capture", "1"), ("score", "500000"))["recipe_info"]["recipe_id"];
}
