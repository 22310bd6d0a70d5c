/*
 * Builds the World scene for tests and holds the data assets it shares with the scene's scripts.
 * Load passes a build step to Scene, which clears parts, runs the step, then wires every
 * registered component's empty public fields. The build step registers one component per script
 * type, keyed by exact type, and adds the map, team and song objects; Load then runs the engine.
 * SaveTeam and Tutorials write save files the scripts read, and Rows reads back the ranking rows
 * they fill in. Get only sees parts of the latest build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using static SceneObjects;

// The host's part of the World (song select) scene: an object per script, wired as the scene does (the
// data assets, the scene's script of a field's type, else an engine object of its own), the map's pages
// (event, stage 1, stage 2), the songs' titles, the team's five slots; for the logged-in player.
sealed class WorldScene
{
    public readonly MUSIC_DATA Music = ScriptableObject.CreateInstance<MUSIC_DATA>();
    public readonly User_DATA User;
    public readonly Otogami_DATA Otogami = ScriptableObject.CreateInstance<Otogami_DATA>();
    public readonly PATH_DATA Path = ScriptableObject.CreateInstance<PATH_DATA>();
    public setMusicTitle[] Songs;
    public FixedScrollRect Team;
    /// <summary>
    /// Keyed by exact type, so a field finds a part only if its declared type equals the key, not a
    /// base type of it.
    /// </summary>
    readonly Dictionary<Type, Component> parts = new Dictionary<Type, Component>();

    /// <summary>
    /// Each space-separated name is looked up in the assembly of World_Config, and Load gives each
    /// one its own object.
    /// </summary>
    static readonly Type[] Scripts = ("World_Config World_PostReqest IndexWorld LoadingAnimation Postrequests SelectPost ScrollWait "
        + "ScrollStop Attach_Music setMode set_loss_life SwchStartText SlideInMenu Buy_stage_stamina_PostReqest Popups UserSetting "
        + "StaminaController Cheack_Stamina ChangeScenes Play_game Tutorial set_Organization_Otogami Ranking_PostReqest RankingNode "
        + "Event_Ranking_Post Event_Ranking_Node ChangeSpeed").Split(' ').Select(typeof(World_Config).Assembly.GetType).ToArray();

    // What the login leaves: the player's name and stones, the achievement and tutorial files.
    public WorldScene(User_DATA user)
    {
        User = user;
        User.user_name = "Alice";
        User.stone = 5;
        Save_Json.FileWrite("Achievement", Resources.Load<TextAsset>("Database/Achievement").text);
        Tutorials(true);
    }

    /// <summary>
    /// Writes one entry per tutorial key, each mapped to a one-element array holding done.
    /// </summary>
    public void Tutorials(bool done) => Save_Json.FileWrite("tutorial", JsonMapper.ToJson(
        new[] { "home", "play_song_select", "play_movie", "clear-map" }.ToDictionary(k => k, k => new[] { done })));

    // The team file as the Organization scene saves it: slots 0 and 2 filled, slot 1 empty.
    public void SaveTeam()
    {
        // The list holds ids by slot: the null keeps slot 1 empty, and slots 3 and 4 are absent.
        var team = new Organization { otogami_list = new List<string> { "c1", null, "c2" } };
        // Skills get levels from their position, so "1" is level 1 and "7" level 2.
        team.organization["c1"] = Creature("5 ナミネ 1 1 3 20 30 120 500 100 80", "1", "7");
        team.organization["c2"] = Creature("7 ツムギ 3 2 1 30 0 50 640 125 105", "15");
        Save_Json.FileWrite("Otogami_organization_" + User.user_id, JsonMapper.ToJson(team));
    }

    static API_Detail Creature(string info, params string[] skills)
    {
        // Fields in order: number, name, type, rank, current and max level, current and next exp,
        // hp, attack, defense. For example, the first creature in SaveTeam is number 5 at level 3
        // of 20, with 30 of 120 exp and hp 500.
        var v = info.Split(' ');
        return new API_Detail
        {
            otogami_info = new API_Detail_info
            {
                monster_number = v[0], monster_name = v[1], monster_type = v[2], rank = v[3], curLv = v[4], maxLv = v[5],
                curExp = v[6], nextExp = v[7], hp = v[8], attack = v[9], defense = v[10], skill_point = "2",
            },
            skill_list = skills.Select((s, i) => new Skill_info { skill_id = s, skill_level = (i + 1) + "" }).ToList(),
        };
    }

    /// <summary>
    /// Throws if the last build registered no part of exactly T.
    /// </summary>
    public T Get<T>() where T : Component => (T)parts[typeof(T)];

    /// <summary>
    /// Registers a fresh object for T, replacing any earlier part of T; inside a Scene build step,
    /// Scene then wires it.
    /// </summary>
    public T Part<T>() where T : Component => (T)(parts[typeof(T)] = new GameObject(typeof(T).Name).AddComponent<T>());

    public void Scene(Action build) => EngineHost.BuildScene("World", () =>
    {
        parts.Clear();
        build();
        // Runs after build so every part exists before any field is resolved.
        foreach (var c in parts.Values.ToList()) Wire(c);
    });

    // The full scene, and a second for the song list to load.
    public WorldScene Load()
    {
        Scene(() =>
        {
            var map = Scroller("Map", 3);
            // Any field typed FixedScrollRect receives the map. The team scroller is set on the
            // organization script directly before wiring, so it is kept.
            parts[typeof(FixedScrollRect)] = map;
            parts[typeof(InfiniteScroll)] = map.GetComponentInChildren<InfiniteScroll>();
            foreach (var t in Scripts) parts[t] = new GameObject(t.Name).AddComponent(t);
            Get<Postrequests>().Retry = RetryPopup(Get<SelectPost>());
            var index = Get<IndexWorld>();
            index.stage_icons = Many<Image>("stage", 3);
            index.crrent_stage_icons = Many<Image>("current", 3);
            index.lock_icons = Many<Image>("lock", 3);
            // Wire fills only empty fields, so values set here survive the wiring that follows
            // build.
            Get<Popups>().open = new TweenScale();
            Get<Popups>().close = new TweenScale();
            Get<Tutorial>().start_key = "none";
            // Both ranking scripts share one row prefab.
            Get<RankingNode>().User_Ranking_prefab = Get<Event_Ranking_Node>().User_Ranking_prefab = RowPrefab();
            var org = Get<set_Organization_Otogami>();
            org._Otogami_view_Mask = Team = Scroller("Team", 5);
            org.Skill_icons = Many<Image>("skill", 3);
            org.Skill_level = Many<Image>("level", 3);
            org.OrgNode = Enumerable.Range(0, 5).Select(i =>
            {
                var node = new GameObject("OrgNode" + i);
                Child<Image>(node, "Avater");
                Child<Image>(node, "frame");
                return node;
            }).ToArray();
            Songs = Enumerable.Range(1, 10).Select(i =>
            {
                // Songs are not in parts, so they are wired here directly; all scripts are
                // registered by now, so their script fields resolve.
                var song = Wire(new GameObject("Song" + i).AddComponent<setMusicTitle>());
                song.music_id = i;
                return song;
            }).ToArray();
        });
        EngineHost.Run(1);
        return this;
    }

    T Wire<T>(T c) where T : Component
    {
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Fields already set, by the build step or by the component itself, are left alone.
            if (f.GetValue(c) != null) continue;
            var t = f.FieldType;
            // Order of choice: the four data assets, then a part of exactly that type, then five
            // made elements for an array of engine types, then one made engine object, else null.
            f.SetValue(c, t == typeof(MUSIC_DATA) ? Music : t == typeof(User_DATA) ? User : t == typeof(Otogami_DATA) ? Otogami
                : t == typeof(PATH_DATA) ? Path : parts.TryGetValue(t, out var part) ? part
                : t.IsArray ? (Engine(t.GetElementType()) ? Many(f.Name, t.GetElementType(), 5) : null) : Engine(t) ? Make(f.Name, t) : null);
        }
        return c;
    }

    /// <summary>
    /// Types in the global namespace, as the scripts found by bare name are, have a null Namespace,
    /// so this gives false and unregistered script fields stay null.
    /// </summary>
    static bool Engine(Type t) => t == typeof(Sprite) || t == typeof(GameObject)
        || typeof(Component).IsAssignableFrom(t) && t.Namespace?.StartsWith("UnityEngine") == true;

    // A plain object field is a panel or overlay the scripts show: it starts hidden.
    static object Make(string name, Type t)
    {
        if (t == typeof(Sprite)) return new Sprite(name);
        if (t != typeof(GameObject)) return new GameObject(name).AddComponent(t);
        var o = new GameObject(name);
        o.SetActive(false);
        return o;
    }

    static Array Many(string name, Type t, int n)
    {
        var a = Array.CreateInstance(t, n);
        // Elements are named name plus index, e.g. stage0 to stage2 for Many<Image>("stage", 3).
        for (int i = 0; i < n; i++) a.SetValue(Make(name + i, t), i);
        return a;
    }

    public static T[] Many<T>(string name, int n) => (T[])Many(name, typeof(T), n);

    // A horizontal scroller of pages 2208 wide; its first child, the content, holds the plug-in and the pages.
    static FixedScrollRect Scroller(string name, int pages)
    {
        var scroll = new GameObject(name).AddComponent<FixedScrollRect>();
        // The content is the scroller's first child and carries the InfiniteScroll, which Load
        // finds with GetComponentInChildren.
        var content = Child<RectTransform>(scroll.gameObject, name + "Content").gameObject;
        var plugin = content.AddComponent<InfiniteScroll>();
        plugin.direction = InfiniteScroll.ScrollDirection.Horizontal;
        plugin.ItemScale = 2208;
        // Pages are children of the content named name plus index, e.g. Map0 to Map2.
        for (int i = 0; i < pages; i++) Child<RectTransform>(content, name + i);
        return scroll;
    }

    // A ranking row: the badge with its number, score, name, and the partner's avatar and frame.
    static GameObject RowPrefab()
    {
        var row = EngineHost.Prefab("Row");
        // The ranking number text sits under Frame, the path Rows reads as Frame/ranking.
        Child<Text>(Child<Image>(row, "Frame").gameObject, "ranking");
        Child<Text>(row, "Score");
        Child<Text>(row, "Name");
        var icon = Child<RectTransform>(row, "UserIcon").gameObject;
        Child<Image>(icon, "Avatar");
        Child<Image>(icon, "frame");
        return row;
    }

    // Each row as "number name score badge frame".
    public static string[] Rows(GameObject content) => content.transform.Cast<Transform>().Select(r => string.Join(" ",
        new[] { "Frame/ranking", "Name", "Score" }.Select(p => r.Find(p).GetComponent<Text>().text)
        .Concat(new[] { "Frame", "UserIcon/frame" }.Select(p => r.Find(p).GetComponent<Image>().sprite.name)))).ToArray();
}
