using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json.Nodes;
using Stubs;
using UnityEngine;

// The game-server stand-in on a free port, named in GAME_SERVER_URL until it is disposed (then unset):
// a test's own, or a class fixture.
public sealed class TestServer : IDisposable
{
    public readonly GameServer Server;

    public TestServer() : this(null) { }

    // A server of the catalog at catalogPath (null: the shipped one).
    internal TestServer(string catalogPath)
    {
        Server = new GameServer(0, catalogPath).Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url);
    }

    // Registers a player and logs it in as the login does (PlayerPrefs "user_id" and User_DATA.user_id).
    public string LogIn(string name, User_DATA user)
    {
        PlayerPrefs.SetString("user_id", user.user_id = Server.Register(name));
        return user.user_id;
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        Server.Stop();
    }
}

// A test with the game-server stand-in and one registered player, logged in.
public abstract class PlayerTest : GameTest
{
    static readonly HttpClient http = new HttpClient();
    readonly TestServer host = new TestServer();
    protected readonly string UserId;
    protected readonly User_DATA User;

    protected PlayerTest(string name = "tester")
    {
        User = ScriptableObject.CreateInstance<User_DATA>();
        UserId = host.LogIn(name, User);
    }

    protected GameServer Server => host.Server;

    public override void Dispose()
    {
        base.Dispose();
        host.Dispose();
    }

    // A request of the player's straight to the server, to set up or check what it holds.
    protected JsonNode Call(string path, params (string, string)[] form) => CallAs(UserId, path, form);

    // The same as the player userId.
    protected JsonNode CallAs(string userId, string path, params (string, string)[] form)
    {
        var fields = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("user_id", userId) };
        foreach (var (k, v) in form) fields.Add(new KeyValuePair<string, string>(k, v));
        var reply = http.PostAsync(Server.Url + path, new FormUrlEncodedContent(fields)).Result;
        return JsonNode.Parse(reply.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result);
    }

    // The starter creature (#5) as the tutorial gives it: its monster_id.
    protected string Starter() => (string)Call("/myrecipe/tutorial/index", ("monster_number", "5"))["monster_id"];

    // A won tune play of the song at NORMAL that captures its enemy: one recipe and one piece.
    protected string EarnRecipe(string musicId) =>
        (string)Call("/music/result/tune", ("music_id", musicId), ("rank", "0"), ("capture", "1"), ("score", "500000"))["recipe_info"]["recipe_id"];
}
