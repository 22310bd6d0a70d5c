/*
 * Builds the Main or Battle scene for a test host, using the SceneObjects helpers, and drives it
 * one frame at a time with simulated touches. The constructor fills the data assets a song
 * selection would leave. Build passes Make to EngineHost, and Make creates every object and wires
 * the inspector references between the managers. Battle mode adds the gauge, skills and enemy on
 * top of the Main set. After Build, RunUntil, Touch, Tap, Press and PlayAll advance frames until
 * the music time reaches chart time plus Offset. Shown and Live read back the number sprites and
 * the note pools.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static SceneObjects;

// The host's part of the Main and Battle scenes: their objects and inspector fields, the data assets a
// song selection leaves, and a finger that taps the shipped chart's lanes at given music times.
sealed class PlayScene
{
    // The shipped charts: (time, lanes) of each line; the hold in lane 1 lasts 1 s.
    public const double SingleAt = 4.0, DoubleAt = 4.5, HoldAt = 5.0, HoldEndAt = 6.0, PerfectAt = 6.5, SlideAt = 7.0;
    // Notes are due 8 frames (the default "timing" setting) after their chart time.
    public const double Offset = 8 / 60.0;

    /// <summary>
    /// These assets are created when the object is built, so tests can change them between
    /// construction and Build. Make then hands the same instances to Game_Config and the other
    /// components.
    /// </summary>
    public readonly MUSIC_DATA Music = ScriptableObject.CreateInstance<MUSIC_DATA>();
    public readonly Otogami_DATA Otogami = ScriptableObject.CreateInstance<Otogami_DATA>();
    public readonly Score_DATA Score = ScriptableObject.CreateInstance<Score_DATA>();
    public readonly Skill_DATA SkillData = ScriptableObject.CreateInstance<Skill_DATA>();

    /// <summary>
    /// These references are null until Build runs Make. The battle-only ones (SkillManager, Skills,
    /// DebugPanel, DebugText, Gauge, EnemyComboLabel) stay null in Main mode.
    /// </summary>
    public Game_Config Config;
    public GameController Game;
    public InputManager Input;
    public ScoringManager Scoring;
    public NumSprite ScoreLabel, ComboLabel, EnemyComboLabel;
    public Slider Progress, Gauge;
    public Camera Camera;
    public GameObject Pose, Destroyer;
    public GameObject[] Labels, Cursors;
    public List<ParticleSystem>[] Effects;
    public readonly Dictionary<string, GameObject> Pools = new Dictionary<string, GameObject>();
    public SkillManager SkillManager;
    public Skills Skills;
    public Skillset_Debag DebugPanel;
    public Text DebugText;
    /// <summary>
    /// For each NumSprite made by Number, its digit objects per place, units first. Shown reads
    /// them back.
    /// </summary>
    readonly Dictionary<NumSprite, List<List<GameObject>>> places = new Dictionary<NumSprite, List<List<GameObject>>>();

    public PlayScene(string mode = "Normal")
    {
        // Any mode string other than "Battle" makes Build load the Main scene.
        Music.now_selet_Mode = mode;
        Music.now_select_difficult = "NORMAL";
        Music.now_select_source_path = "MusicalScores/Normal/song01n";
        Music.now_select_audio_name = "song01";
        Music._Music_Title = "First Light";
        Music.now_select_Note_Speed = 7;   // notes take 10.5 / 7 = 1.5 s to the judge line
        // Both judgement count arrays start at five zeros.
        Score.My_Decision_Count = new int[5];
        Score.Enemy_Decision_Count = new int[5];
        Otogami.My_Otogami_Number = "5";
        Otogami.My_Attack = 100; Otogami.My_Defence = 80; Otogami.My_Stamina = 500;
        Otogami.My_set_skil_list = new List<string> { "1", "7", "24" };
        Otogami.My_set_skil_level_list = new List<string> { "1", "1", "1" };
        Otogami.Enemy_Otogami_Number = 1; Otogami.Enemy_Otogami_Name = "コダマ";
        Otogami.Enemy_Attack = 95; Otogami.Enemy_Defence = 85; Otogami.Enemy_Stamina = 480;
        Otogami.Enemy_set_skil_list = new List<string> { "32", "4", "10" };
        Otogami.Enemy_set_skil_level_list = new List<string> { "1", "1", "1" };
        // value_1..4 and skill_time per id, as the download fills them
        Skill("1", 20, 0, 0, 0, 50);
        Skill("18", 0, 0, 0, 0, 0);
        Skill("32", 5, 0, 0, 0, 0);
    }

    /// <summary>
    /// Each v holds value_1..value_4 and then skill_time, so every call needs at least five
    /// numbers, or indexing v throws. A second call with the same id overwrites the earlier values.
    /// </summary>
    public void Skill(string id, params int[] v)
    {
        SkillData.value_1[id] = v[0]; SkillData.value_2[id] = v[1]; SkillData.value_3[id] = v[2];
        SkillData.value_4[id] = v[3]; SkillData.skill_time[id] = v[4];
    }

    public PlayScene Build()
    {
        // Only the exact string "Battle" picks the Battle scene. Make is run as the scene's
        // builder, and it fills the public fields.
        EngineHost.BuildScene(Music.now_selet_Mode == "Battle" ? "Battle" : "Main", Make);
        return this;
    }

    /// <summary>
    /// Each object is made by Obj with the same active flag. Objs("Label", 3), for example, gives
    /// three inactive objects.
    /// </summary>
    static GameObject[] Objs(string name, int n, bool active = false) => Many(name, n, o => Obj(o, active));

    // Effects hide themselves 0.5 s after each time they show (AutoDestroyParticle).
    static List<ParticleSystem> Particles(string name, int n, bool autoHide = false) => Enumerable.Range(0, n).Select(i =>
    {
        // Each system is named with its index appended, for example "Effect0_0" to "Effect0_2".
        var p = Add<ParticleSystem>(name + i);
        // Auto-hiding systems start inactive. Systems without autoHide stay active as created.
        if (autoHide) { p.gameObject.AddComponent<AutoDestroyParticle>(); p.gameObject.SetActive(false); }
        return p;
    }).ToList();

    // A number of digit places, units first, each with the sprites 0..9 (0 showing).
    NumSprite Number(string name, int count)
    {
        var n = Add<NumSprite>(name);
        var list = new List<List<GameObject>>();
        for (int p = 0; p < count; p++)
        {
            // Only digit 0 of each place starts active, so a new 7-place label reads "0000000"
            // through Shown.
            var digits = Enumerable.Range(0, 10).Select(d => Obj(name + p + "_" + d, d == 0)).ToList();
            // The digits are parented with worldPositionStays false, so they keep their local
            // placement under the label.
            digits.ForEach(d => d.transform.SetParent(n.transform, false));
            list.Add(digits);
        }
        // The private _valueListList field is set through reflection, with one ValueList per
        // place, in the same units-first order as places.
        SetField(n, "_valueListList", list.Select(d => new NumSprite.ValueList(d)).ToList());
        places[n] = list;
        return n;
    }

    // What a number shows, highest place first; a place showing nothing is a blank.
    public string Shown(NumSprite n) => string.Concat(places[n].AsEnumerable().Reverse().Select(p =>
    {
        // The active digit's index is the shown figure. For a 3-place label whose units show 7,
        // whose tens show 4 and whose hundreds show nothing, the result is " 47".
        var on = p.FindIndex(d => d.activeSelf);
        return on < 0 ? " " : on.ToString();
    }));

    // A pool: a template whose inactive children are the notes, tagged "Note" on layer 8 with a box collider.
    // The prefab's rotation is such that Note.Start's Rotate(90,0,0) leaves local z along world z.
    GameObject Pool(string name, string child, Action<GameObject> extra = null)
    {
        var template = new GameObject(name);
        // Each pool holds three notes.
        for (int i = 0; i < 3; i++)
        {
            var note = new GameObject(child) { tag = "Note", layer = 8 };
            note.transform.SetParent(template.transform, false);
            note.transform.Rotate(-90, 0, 0);
            note.AddComponent<BoxCollider>();
            note.AddComponent<Note>();
            // The extra components are added before the note is deactivated, so they exist on
            // every pooled copy.
            extra?.Invoke(note);
            note.SetActive(false);
        }
        // The assignment both records the template in Pools, for Live, and returns it.
        return Pools[name] = template;
    }

    void Make()
    {
        var configObject = new GameObject("Game_Config");
        Config = configObject.AddComponent<Game_Config>();
        Config._MUSIC_DATA = Music; Config._Otogami_DATA = Otogami; Config._Score_DATA = Score;
        Config._User_DATA = ScriptableObject.CreateInstance<User_DATA>();
        Config._User_DATA.user_name = "Player";
        Config._PATH_DATA = ScriptableObject.CreateInstance<PATH_DATA>();
        Config._AudioSource = configObject.AddComponent<AudioSource>();
        Config.My_Icon = Add<Image>("My_Icon"); Config.My_Icon_Frame = Add<Image>("My_Icon_Frame");
        Config.My_Image = Add<Image>("My_Image"); Config.My_Otogami_Name = Add<Text>("My_Otogami_Name");
        Config.ScoreLabel = ScoreLabel = Number("ScoreLabel", 7);

        var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        Camera = cameraObject.AddComponent<Camera>();
        // Each image effect is present on the camera but disabled, so none affects the frame until
        // something enables it.
        void Off<T>() where T : Behaviour => cameraObject.AddComponent<T>().enabled = false;
        Off<BloomAndFlares>(); Off<NoiseAndScratches>(); Off<Blur>(); Off<Twirl>(); Off<MotionBlur>();
        Off<VignetteAndChromaticAberration>(); Off<Grayscale>(); Off<SepiaTone>(); Off<Tonemapping>(); Off<Fisheye>();
        // The judge-line object is created in both modes, but only Skills refers to it, in the
        // battle part below.
        var judgeLine = new GameObject("LaneDecision");

        var loading = Add<LoadingAnimation>("LoadingAnimation");
        loading.FadeIn = Obj("FadeIn", false); loading._FadeOut = Obj("FadeOut", true);
        loading.Fade = loading.gameObject.AddComponent<Animator>(); loading.images = Objs("LoadingIcon", 2, true);
        var changeScenes = Add<ChangeScenes>("ChangeScenes");
        changeScenes._LoadingAnimation = loading;

        Game = Config._GameController = Add<GameController>("GameController");
        Game._Config = Config; Game._ChangeScenes = changeScenes; Game._LoadingAnimation = loading;
        Game.title = Add<Text>("Title"); Game.difficult = Add<Text>("Difficult");
        Game.Pose = Pose = Obj("Pose", false);
        Game.button = Add<Button>("PoseButton");
        // A click on the pause button shows Pose and calls SetPhase("POSE").
        Game.button.onClick.AddListener(() => { Pose.SetActive(true); Game.SetPhase("POSE"); });
        Game.game_label = Labels = Objs("Label", 3);   // ready, full combo, clear
        Game.Charactor = Obj("Charactor", true); Game.Score = Obj("Score", true); Game.Character_BG = Obj("Character_BG", true);
        Game.Music_progress = Progress = Add<Slider>("Music_progress");

        Config._TimeManager = Add<TimeManager>("TimeManager");
        Config._TimeManager._Config = Config;
        Config._MusicManager = Add<MusicManager>("MusicManager");
        Config._MusicManager._Config = Config;
        Config._Music_progress = Add<Music_progress>("Music_progress_bar");
        // The progress bar component and GameController share the same Slider, so both read the
        // same fill.
        Config._Music_progress._Config = Config; Config._Music_progress.fill = Progress;

        Scoring = Config._ScoringManager = Add<ScoringManager>("ScoringManager");
        Scoring._Config = Config;
        Scoring.comboObj = Obj("Combo", true); Scoring.comboObj.AddComponent<Animator>();
        Scoring.ComboLabel = ComboLabel = Number("ComboLabel", 3);
        Scoring.ComboBonus = Number("ComboBonus", 2);
        Scoring.timing = Objs("Timing", 5);
        Scoring.timingAnimation = Add<Animator>("TimingAnimation");
        Scoring.otogami_reaction = Objs("Reaction", 3);

        var notes = Config._NoteManager = Add<NoteManager>("NoteManager");
        notes._Config = Config;
        notes.Single = Pool("Single", "Single");
        notes.Single_double = Pool("Single_double", "Single");
        notes.Perfect = Pool("Perfect", "Perfect");
        notes.Slide = Pool("Slide", "Slide");
        // Hold ends get a MeshRenderer, and hold starts get a line, a mesh and a HoldLineRenderer
        // that reports to Scoring.
        notes.Hold_end = Pool("Hold_end", "HoldEnd", n => n.AddComponent<MeshRenderer>());
        Action<GameObject> hold = n =>
        {
            n.AddComponent<LineRenderer>(); n.AddComponent<MeshRenderer>();
            n.AddComponent<HoldLineRenderer>()._ScoringManager = Scoring;
        };
        notes.Hold_Start = Pool("Hold_Start", "HoldStart", hold);
        // Both hold pools share the same setup action, so single and double hold starts are built
        // the same way.
        notes.Hold_Start_duble = Pool("Hold_Start_duble", "HoldStart", hold);

        Destroyer = new GameObject("NoteDestroyer");
        // The box is 10 wide, which covers lane x from -2 to 2, and thin in z at z = -10. A note
        // passing this plane enters the trigger.
        Destroyer.transform.position = new Vector3(0, 0.52f, -10);
        var trigger = Destroyer.AddComponent<BoxCollider>();
        trigger.isTrigger = true; trigger.size = new Vector3(10, 1, 0.2f);
        Destroyer.AddComponent<NoteDestroyer>()._ScoringManager = Scoring;

        Input = Add<InputManager>("InputManager");
        Input.gameObject.AddComponent<AudioSource>();
        Input._Config = Config; Input.Destroyer = Destroyer; Input.test = Add<Text>("test");
        Input.cursor_effects = Cursors = Objs("Cursor", 5);
        // Four effect lists of three auto-hiding systems each, for example Effect2_0 to Effect2_2.
        Effects = Enumerable.Range(0, 4).Select(i => Particles("Effect" + i + "_", 3, true)).ToArray();
        // "Effects" is set through reflection, with one effectlist per lane list. The three hold
        // effect lists have eight systems each.
        SetField(Input, "Effects", Effects.Select(e => new InputManager.effectlist(e)).ToList());
        Input.holde_effect = Enumerable.Range(0, 3).Select(i => new InputManager.hold_effectlist(Particles("HoldEffect" + i + "_", 8, true))).ToList();

        // Main mode ends here. Battle mode continues with the enemy, gauge, skills and debug
        // panel.
        if (Music.now_selet_Mode != "Battle") return;
        Config.My_CutIn = Add<Image>("My_CutIn");
        Config.Enemy_Icon = Add<Image>("Enemy_Icon"); Config.Enemy_Icon_Frame = Add<Image>("Enemy_Icon_Frame");
        Config.Enemy_Image = Add<Image>("Enemy_Image"); Config.Enemy_Otogami_Name = Add<Text>("Enemy_Otogami_Name");
        Config.Enemy_CutIn = Add<Image>("Enemy_CutIn");

        var gauge = Config._Gauge_controller = Add<Gauge_controller>("Gauge_controller");
        // The gauge is given the same Otogami and Score assets as Config.
        gauge._Otogami_DATA = Otogami; gauge._Score_DATA = Score; gauge.ButtleGauge = Gauge = Add<Slider>("ButtleGauge");

        SkillManager = Config._SkillManager = Add<SkillManager>("SkillManager");
        Skills = Add<Skills>("Skills");
        SkillManager._Config = Config; SkillManager._Skills = Skills; SkillManager._Otogami_DATA = Otogami;
        // Three icons and three covers per side, one for each of the three skills set in the
        // constructor.
        SkillManager.My_Skill_icons = Many("My_Skill_icon", 3, Add<Image>); SkillManager.My_Skill_Covers = Many("My_Skill_Cover", 3, Add<Image>);
        SkillManager.Enemy_Skill_icons = Many("Enemy_Skill_icon", 3, Add<Image>); SkillManager.Enemy_Skill_Covers = Many("Enemy_Skill_Cover", 3, Add<Image>);
        SkillManager.My_Skill_CutIN = Obj("My_Skill_CutIN", false).AddComponent<Animator>();
        SkillManager.Enemy_Skill_CutIN = Obj("Enemy_Skill_CutIN", false).AddComponent<Animator>();
        SkillManager.skill_ready = Particles("SkillReady", 2).ToArray();
        SkillManager._AudioSource = SkillManager.gameObject.AddComponent<AudioSource>();

        Skills.BackGround = Add<SpriteRenderer>("BackGround"); Skills.LaneDecision = judgeLine; Skills.MainCamera = Camera;
        Skills._Game_Config = Config; Skills._Otogami_DATA = Otogami; Skills._Score_DATA = Score; Skills._Skill_DATA = SkillData;
        Skills._SkillManager = SkillManager; Skills.skill_cut_image = Objs("SkillCut", 2);
        Skills._AudioSource = Skills.gameObject.AddComponent<AudioSource>();
        Skills.Skill_particles = Particles("SkillParticle", 2).ToArray();
        Skills.My_skill_effects = Particles("MySkillEffect", 3).ToArray(); Skills.Enemy_skill_effects = Particles("EnemySkillEffect", 3).ToArray();
        Skills.My_buff_effects = Particles("MyBuff", 2).ToArray(); Skills.Enemy_buff_effects = Particles("EnemyBuff", 2).ToArray();
        // arasigami starts inactive.
        Skills.arasigami = Obj("arasigami", false);

        var enemy = Config._Enemy = Add<Enemy>("Enemy");
        enemy._Config = Config; enemy._SkillManager = SkillManager; enemy._Gauge_controller = gauge;
        enemy.comboObj = Obj("EnemyCombo", true); enemy.comboObj.AddComponent<Animator>();
        // The enemy's combo label has three places, like the player's.
        enemy.ComboLabel = EnemyComboLabel = Number("EnemyComboLabel", 3);
        enemy.otogami_reaction = Objs("EnemyReaction", 3);

        DebugPanel = Add<Skillset_Debag>("Skillset_Debag");
        DebugPanel.text = DebugText = Add<Text>("DebugText"); DebugPanel._Skill_DATA = SkillData; DebugPanel._Slider = Add<Slider>("DebugSlider");
    }

    /// <summary>
    /// Valid only after Build, because Config is null until Make runs.
    /// </summary>
    public double MusicTime => Config._TimeManager.Music_Time;

    // The notes of a pool that are on the lanes now.
    public GameObject[] Live(string pool) => Pools[pool].transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.activeSelf).ToArray();

    /// <summary>
    /// One frame is run at a time until the music time is at least musicTime, and the loop stops at
    /// once if it already is. The assert fails once 3000 frames pass without getting there.
    /// </summary>
    public void RunUntil(double musicTime)
    {
        for (int frames = 0; MusicTime < musicTime; frames++)
        {
            Assert.True(frames < 3000, "the music does not reach " + musicTime);
            EngineHost.Frame();
        }
    }

    // A finger on a lane, in the lower half of the simulated screen (lane 2 is the centre, world x = lane - 2).
    public Touch Finger(int lane, TouchPhase phase, float y = 100) =>
        new Touch { position = new Vector2(((lane - 2) / (5f * Screen.width / Screen.height) + 1) * Screen.width / 2f, y), phase = phase };

    // The given fingers for one frame, then none.
    public void Touch(params Touch[] fingers)
    {
        // The touches are cleared after the single frame, so the next frame sees no finger at all,
        // with no Ended phase.
        EngineHost.SetTouches(fingers);
        EngineHost.Frame();
        EngineHost.SetTouches();
    }

    // Taps the lanes when the music reaches the chart time plus late seconds.
    public void Tap(double chartTime, double late, params int[] lanes)
    {
        // Tap(SingleAt, 0, 2), for example, runs until music time 4.0 + 0.1333 and then touches
        // lane 2 for one frame.
        RunUntil(chartTime + Offset + late);
        Touch(lanes.Select(l => Finger(l, TouchPhase.Began)).ToArray());
    }

    // Keeps a finger on the lane from the chart time until the release time (Ended), or leaves it there.
    public void Press(int lane, double from, double? release)
    {
        RunUntil(from + Offset);
        Touch(Finger(lane, TouchPhase.Began));
        // The finger is left set as Stationary, so every later frame keeps seeing it until touches
        // are replaced.
        EngineHost.SetTouches(Finger(lane, TouchPhase.Stationary));
        if (release == null) return;
        // Until the release time, the Stationary finger stays on every frame that RunUntil runs.
        RunUntil(release.Value + Offset);
        Touch(Finger(lane, TouchPhase.Ended));
    }

    // Every note of the chart hit on time.
    public void PlayAll()
    {
        // Lanes 0 and 4 are tapped in the same frame for the double note.
        Tap(SingleAt, 0, 2);
        Tap(DoubleAt, 0, 0, 4);
        // The hold finger is never released with Ended. It stays Stationary until past the hold's
        // end, and then the Tap on lane 3 replaces it.
        Press(1, HoldAt, null);
        RunUntil(HoldEndAt + Offset + 0.1);
        Tap(PerfectAt, 0, 3);
        RunUntil(SlideAt + Offset - 0.1);
        // The slide is taken by a Stationary finger on lane 2 with no Began, held from 0.1 s
        // before to 0.1 s after the due time, and then lifted by clearing touches.
        EngineHost.SetTouches(Finger(2, TouchPhase.Stationary));
        RunUntil(SlideAt + Offset + 0.1);
        EngineHost.SetTouches();
    }

    public void RunUntilScene(string name)
    {
        // The loop runs frames until the active scene's name matches, and the assert fails after
        // 3000 frames without a change.
        for (int frames = 0; UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != name; frames++)
        {
            Assert.True(frames < 3000, "no scene " + name);
            EngineHost.Frame();
        }
    }
}
