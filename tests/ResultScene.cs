using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The host's part of the Result and Battle_Result scenes: what the login leaves for the logged-in player
// (first-run save files, the starter as partner), what the song select and a finished play leave in the
// data assets, and the scenes' objects wired as the scenes do.
sealed class ResultScene
{
    public readonly User_DATA User;
    public readonly MUSIC_DATA Music = ScriptableObject.CreateInstance<MUSIC_DATA>();
    public readonly Score_DATA Score = ScriptableObject.CreateInstance<Score_DATA>();
    public readonly Otogami_DATA Otogami = ScriptableObject.CreateInstance<Otogami_DATA>();
    public readonly Otogami_Score_DATA Recipes = ScriptableObject.CreateInstance<Otogami_Score_DATA>();
    public readonly PATH_DATA Path = ScriptableObject.CreateInstance<PATH_DATA>();
    readonly List<Object> parts = new List<Object>();

    // The player's User_DATA and its starter's monster_id.
    public ResultScene(User_DATA user, string starter)
    {
        User = user;
        User.user_name = "ゲスト";
        User.rank = 1; User.max_experience = 100; User.money = 1000;
        Save_Json.FileWrite("Achievement", Resources.Load<TextAsset>("Database/Achievement").text);
        Save_Json.FileWrite("stamina", "{\"stamina\":\"50\",\"exp\":\"0\"}");
        Save_Json.FileWrite("Otogami_organization_" + User.user_id, "{\"otogami_list\":[null,null,null,null,null],\"organization\":{}}");
        Otogami.My_Otogami_ID = starter;
        Otogami.My_Otogami_Number = User.User_Icon_Otogami_Number = "5";
        Otogami.My_Otogami_Name = "ナミネ";
        Otogami.Otogami_Level = 1; Otogami.experience = 0; Otogami.max_experience = 50;
        // The creatures' image bundles BundleDownload fetched on Title.
        foreach (var bundle in new[] { Path.Tex_Otogami_Icon, Path.Tex_Otogami_Thum, Path.Tex_Otogami_recipe })
            for (int n = 1; n <= 41; n++)
                for (var e = AssetBundleCachingLoad.flie_downloader(bundle + n, "" + n, 0); e.MoveNext();) { }

        Song("1", "1", 1, "コダマ", 0, 300000);
        foreach (var flags in new[] { Music.normal_clear_flag, Music.hard_clear_flag, Music.expert_clear_flag,
            Music.standard_normal_clear_flag, Music.standard_hard_clear_flag, Music.standard_expert_clear_flag })
            flags["5"] = 0;
    }

    // The song select's choice: song, its enemy and the enemy's mission.
    public ResultScene Song(string music, string stage, int enemy, string name, int mission, int value, string mode = "Tune", string difficulty = "NORMAL")
    {
        Music.now_select_Music = music; Music.now_select_stage_id = stage; Music._Music_Title = "Song " + music;
        Music.now_selet_Mode = mode; Music.now_select_difficult = difficulty;
        Otogami.Enemy_Otogami_Number = enemy; Otogami.Enemy_Otogami_Name = name;
        Otogami.mission_grope = mission; Otogami.mission_value = value;
        return this;
    }

    // What the play left: score, max combo and the PERFECT, GREAT, GOOD, BAD, MISS counts.
    public ResultScene Play(int score, int maxCombo, params int[] counts)
    {
        Score.My_Score = score; Score.Max_Combo = maxCombo; Score.My_Decision_Count = counts;
        return this;
    }

    public T Get<T>() => parts.OfType<T>().First();

    public GameObject NowLoading => parts.OfType<GameObject>().First(o => o.name == "nowLoading");

    public ResultScene BuildResult() => Build("Result", typeof(Result_PostReqest), typeof(ResultController), typeof(Result_Events),
        typeof(Retry_Lock), typeof(get_Item_view_setactive));

    public ResultScene BuildBattleResult() => Build("Battle_Result", typeof(Battle_Result_PostReqest), typeof(Battle_ResultController),
        typeof(Battle_Result_Events));

    public ResultScene Build(string name, params Type[] scripts)
    {
        EngineHost.BuildScene(name, () =>
        {
            parts.Clear();
            parts.AddRange(new Object[] { User, Music, Score, Otogami, Recipes, Path, Prefab("Otogami_Score"), Prefab("Event_Item"), new GameObject("nowLoading") });
            NowLoading.SetActive(false);
            foreach (var t in scripts.Concat(new[] { typeof(Update_orgOtogami), typeof(SelectPost), typeof(Postrequests) }))
                parts.Add(new GameObject(t.Name).AddComponent(t));
            Get<Postrequests>().Retry = SceneObjects.RetryPopup(Get<SelectPost>());
            foreach (var c in parts.OfType<MonoBehaviour>().Where(c => !(c is SelectPost)).ToList()) Wire(c);
        });
        return this;
    }

    // The first frame (the scripts' Start sends the result), then frames until its reply is in.
    public ResultScene Start()
    {
        EngineHost.Frame();
        RunUntil(() => !NowLoading.activeSelf, 2);
        return this;
    }

    // Frames until done() holds, at most the given simulated seconds.
    public static void RunUntil(Func<bool> done, float seconds = 60)
    {
        for (var n = (int)(seconds * 60); !done() && n > 0; n--) EngineHost.Frame();
    }

    static GameObject Prefab(string name)
    {
        var prefab = EngineHost.Prefab(name);
        prefab.AddComponent<Image>();
        return prefab;
    }

    // The script's unset fields: the scene's shared objects by type (GameObjects by name), else its own UI,
    // made hidden, closed or at 0 as the scene holds it; arrays get five.
    void Wire(Component c)
    {
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(c) == null))
            f.SetValue(c, parts.FirstOrDefault(o => f.FieldType.IsInstanceOfType(o) && (!(o is GameObject) || o.name == f.Name))
                ?? Make(f.FieldType, f.Name));
    }

    object Make(Type t, string name)
    {
        if (t.IsArray)
        {
            var a = Array.CreateInstance(t.GetElementType(), 5);
            for (int i = 0; i < 5; i++) a.SetValue(Make(t.GetElementType(), name + i), i);
            return a;
        }
        if (t == typeof(string)) return "";
        if (t == typeof(TweenScale)) return new TweenScale();
        if (t == typeof(GameObject))
        {
            var o = new GameObject(name);
            o.SetActive(false);
            return o;
        }
        var own = new[] { typeof(Popups), typeof(NumSprite), typeof(LoadingAnimation) };
        if (!typeof(Component).IsAssignableFrom(t) || (t.Assembly == typeof(Popups).Assembly && !own.Contains(t))) return null;
        var c = new GameObject(name).AddComponent(t);
        if (own.Contains(t)) Wire(c);
        if (c is Popups) c.transform.localScale = new Vector3(0, 0, 0);
        if (c is NumSprite) Places.SetValue(c, Enumerable.Range(0, 7).Select(p => new NumSprite.ValueList(
            Enumerable.Range(0, 10).Select(d => { var o = new GameObject(name + p + "_" + d); o.SetActive(d == 0); return o; }).ToList())).ToList());
        return c;
    }

    static readonly FieldInfo Places = typeof(NumSprite).GetField("_valueListList", BindingFlags.Instance | BindingFlags.NonPublic);

    // The number a NumSprite shows (its places units first, each showing one digit sprite).
    public static int Shown(NumSprite n) => ((List<NumSprite.ValueList>)Places.GetValue(n))
        .Select((p, i) => Math.Max(0, p.Numbers.FindLastIndex(d => d.activeSelf)) * (int)Math.Pow(10, i)).Sum();
}
