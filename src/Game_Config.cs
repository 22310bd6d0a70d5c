/*
 * A shared hub that gameplay components reach through one reference. It holds the selected music,
 * character, score, user and path data, the managers, the UI images and texts for both sides, and
 * per-play flags. Its Start copies the selected note speed over the default.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game_Config : MonoBehaviour
{
    //全体管理データ
    public MUSIC_DATA _MUSIC_DATA;
    public Otogami_DATA _Otogami_DATA;
    public Score_DATA _Score_DATA;
    public User_DATA _User_DATA;
    public PATH_DATA _PATH_DATA;

    public TimeManager _TimeManager;
    public AudioSource _AudioSource;
    
    public GameController _GameController;
    public NoteManager _NoteManager;
    public ScoringManager _ScoringManager;
    public MusicManager _MusicManager;
    public Gauge_controller _Gauge_controller;
	public SkillManager _SkillManager;

	//キャラクター情報
	public Image My_Icon, My_Icon_Frame,My_Image;
	public Text My_Otogami_Name;
	public Image My_CutIn;
	public Image Enemy_Icon, Enemy_Icon_Frame,Enemy_Image;
	public Text Enemy_Otogami_Name;
	public Image Enemy_CutIn;
	public Music_progress _Music_progress;
	public float bps=2.5f,note_speed=5f;
	[System.NonSerialized]
	public float[]decision= new float[] { 3f, 4.5f, 3.5f, 2.5f };
	public NumSprite ScoreLabel;
	public Enemy _Enemy;
	public GameObject[] My_Skills;
	public int Skill_count;
	public bool My_combo_protection, Enemy_combo_protection,perfect_flag,enemy_perfect_flag,skill_cut,Enemy_skill_cut;
	public bool My_decision_up,Enemy_decision_up;
	public bool reverce;
	public bool gray_notes=true;
    // Start is called before the first frame update
    void Start()
    {
        note_speed = _MUSIC_DATA.now_select_Note_Speed;
    }
}
