/*
 * Turns touches into note judgements. Each frame with touches, every touch in the lower half of
 * the screen becomes a world x, and a ray along +z on layer 8, centred on z -7.5, picks the note
 * under it. NoteDecison dispatches on the note's object name to a timing check that plays a pooled
 * hit effect, reports a grade index from 0 to 4 to the scoring manager and hides the note. Timing
 * windows come from dicision, counted in frames. Lane cursor effects light under touched lanes and
 * all go dark in frames with no touch.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System;
using UniRx.Triggers;
using UnityEngine.UI;

public class InputManager : MonoBehaviour
{
    public Game_Config _Config;
    public GameObject Destroyer;
    AudioSource _AudioSource;
    public AudioClip Clap;
    public GameObject[] cursor_effects;
	List<int> untouched_lanes;
	int soundId1;
    [SerializeField]
    private List<effectlist> Effects = new List<effectlist>();
    public List<hold_effectlist> holde_effect = new List<hold_effectlist>();
    public Text test;
    public Enemy _Enemy;
    /// <summary>
    /// The raycast sees only layer 8, the same value as Began_Layer_Mask.
    /// </summary>
    int layerMask = 1 << 8;
    /// <summary>
    /// About one frame at 60 fps, the rate GameController sets, so decision entries are counts of
    /// frames.
    /// </summary>
    float frame_time = 0.0166667f;
    float ray_long, ray_start_position_z;
    int Began_Layer_Mask = 1 << 8, Stationary_Layer_Mask = 1 << 9, Hold_Layer_Mask = 1 << 10;
	/// <summary>
	/// Per-finger index into the ring of 8 hold effects: the first two fingers, then one slot the rest share.
	/// </summary>
	int[] holde_last_play = new int[3];
    public float z_pos = 3.199f;
    /// <summary>
    /// Rotating counter over the three pooled effects per grade, shared by every note kind, so a
    /// fourth hit reuses the first effect.
    /// </summary>
    int effect_last_play = 0;
    //どれが投げられたか判定-----------------------
    private void timingcheck_single(GameObject note, Note _Note)
    {
        // Picks the narrowest window that contains the absolute offset. With the default decision
        // values the windows are 3, 7.5, 11 and 13.5 frames, about 0.05, 0.125, 0.183 and 0.225 s.
        // An offset of 0.1 s misses the first window and fits the second, giving grade 1. Outside
        // all four nothing happens and the note stays.
        float trigger_timing = Mathf.Abs(_Note.timing - (float)_Config._TimeManager.Music_Time);
        test.text = "" + (_Note.timing - (float)_Config._TimeManager.Music_Time);
        for (float i = 1f; i <= 4f; i++)
        {
            if (trigger_timing <= (dicision((int)i) * frame_time))
            {
                Effects[(int)i - 1].Effect[effect_last_play % 3].gameObject.SetActive(true);
                Effects[(int)i - 1].Effect[effect_last_play % 3].transform.position = new Vector3(note.transform.position.x, 0.52f, -7.5f);
                Effects[(int)i - 1].Effect[effect_last_play % 3].Play(true);
                effect_last_play++;
                _Config._ScoringManager.scoring((int)i - 1, _Note.difficulty);
                note.SetActive(false);
                break;
            }
        }

    }

    private void timingcheck_perfect(GameObject note, Note _Note)
    {
        float trigger_timing = Mathf.Abs(_Note.timing - (float)_Config._TimeManager.Music_Time);
        test.text = "" + (_Note.timing - (float)_Config._TimeManager.Music_Time);
        // Only the narrowest window counts; any tap outside it, early or late, scores grade 4 at
        // once and removes the note.
        if (trigger_timing <= (dicision(1) * frame_time))
        {
            //ここから
            Effects[0].Effect[effect_last_play % 3].gameObject.SetActive(true);
            Effects[0].Effect[effect_last_play % 3].transform.position = new Vector3(note.transform.position.x, 0.52f, -7.5f);
            Effects[0].Effect[effect_last_play % 3].Play(true);
            effect_last_play++;
            _Config._ScoringManager.scoring(0, _Note.difficulty);
            note.SetActive(false);
        }
        else
        {
            _Config._ScoringManager.scoring(4, _Note.difficulty);
            note.SetActive(false);
        }

    }

    private void timingcheck_Holde(GameObject note, Note _Note, TouchPhase touchphase,int touch_count)
    {
		// acc is only a comparison value for the nullable touch_flag. Finger indices above 2 are
		// folded into slot 2.
		bool acc = true;
		if (touch_count > 2)
			touch_count = 2;
        // A hold already marked missed ignores every later touch.
        if (_Note.touch_flag == false)
            return;
        float trigger_timing = Mathf.Abs(_Note.timing - (float)_Config._TimeManager.Music_Time);
        switch (touchphase)
        {
            case TouchPhase.Began:

				// A start that is already held is not judged again. Hold windows are twice the tap
				// windows, 0.1 to 0.45 s with the defaults. The start only sets touch_flag and
				// plays an effect, scoring nothing, and a touch outside all windows leaves the
				// flag as it was.
				if (_Note.touch_flag == acc)
					break;
                for (float i = 1f; i <= 4f; i++)
                {
                    //開始点
                    if (trigger_timing <= (dicision((int)i) * 2 * frame_time))
                    {
                        _Note.touch_flag = true;
                        //ここから
                        Effects[(int)i - 1].Effect[effect_last_play%3].gameObject.SetActive(true);
                        Effects[(int)i - 1].Effect[effect_last_play % 3].transform.position = new Vector3(note.transform.position.x, 0.52f, -7.5f);
                        Effects[(int)i - 1].Effect[effect_last_play % 3].Play(true);
                        effect_last_play++;
						return;
                    }
                }
                break;

            case TouchPhase.Stationary:
			
				if (_Note.touch_flag == acc)
				{
					// While held, a new effect starts only when the current one in this finger's
					// ring of 8 has stopped, so the effect repeats without stacking.
					if (!holde_effect[touch_count].Hold_Effect[holde_last_play[touch_count] % 8].isPlaying)
					{
						holde_last_play[touch_count]++;
						holde_effect[touch_count].Hold_Effect[holde_last_play[touch_count] % 8].gameObject.SetActive(true);
						holde_effect[touch_count].Hold_Effect[holde_last_play[touch_count] % 8].transform.position = new Vector3(note.transform.position.x, 0.52f, -7.5f);
						holde_effect[touch_count].Hold_Effect[holde_last_play[touch_count] % 8].Play(true);
					}
					break;
			}
                
                break;
            case TouchPhase.Moved:

				// Same as Stationary, so sliding a finger along the hold keeps its effect going.
				if (_Note.touch_flag == acc)
				{
					if (!holde_effect[touch_count].Hold_Effect[holde_last_play[touch_count] % 8].isPlaying)
					{
						holde_last_play[touch_count]++;
						holde_effect[touch_count].Hold_Effect[holde_last_play[touch_count] % 8].gameObject.SetActive(true);
						holde_effect[touch_count].Hold_Effect[holde_last_play[touch_count] % 8].transform.position = new Vector3(note.transform.position.x, 0.52f, -7.5f);
						holde_effect[touch_count].Hold_Effect[holde_last_play[touch_count] % 8].Play(true);
					}
					break;
				}
                
                break;

            case TouchPhase.Ended:
				// The release is judged against the end note's timing, but the score uses the
				// start note's difficulty. A release within a window scores and parks both objects
				// hidden at (10,10,10). A release outside the widest window marks the hold missed
				// and half-transparent, and HoldLineRenderer then scores grade 4 when the end
				// passes.
				if (_Note.touch_flag != acc)
					break;
                HoldLineRenderer _HoldLineRenderer = note.GetComponent<HoldLineRenderer>();
                GameObject end = _HoldLineRenderer.EndPosition;
                Note end_note = end.GetComponent<Note>();
                trigger_timing = Mathf.Abs(end_note.timing - (float)_Config._TimeManager.Music_Time);
                var MeshRenderer = note.GetComponent<MeshRenderer>();
                var MeshRenderer_e = end.GetComponent<MeshRenderer>();
                for (float i = 1f; i <= 4f; i++)
                {
                    //endの物
                    if (trigger_timing <= (dicision((int)i) * 2 * frame_time))
                    {
                        _Config._ScoringManager.scoring((int)i - 1, _Note.difficulty);
                        MeshRenderer.material.color = new Color(1, 1, 1, 1f);
                        note.transform.position = new Vector3(10, 10, 10);
                        end.transform.position = new Vector3(10, 10, 10);
                        note.SetActive(false);
                        end.SetActive(false);
                        break;
                    }
                }
                if (trigger_timing > (dicision(4) * 2 * frame_time))
                {
                    _Note.touch_flag = false;
                    MeshRenderer.material.color = new Color(1, 1, 1, 0.5f);
                }
                break;



        }
    }
    private void timingcheck_Slide(GameObject note, Note _Note)
    {
        // The offset is signed, not absolute: any contact from about 0.05 s before the timing
        // onward counts as grade 0, so a finger resting on the lane catches slides as they arrive.
        float trigger_timing = (_Note.timing - (float)_Config._TimeManager.Music_Time);
        if (trigger_timing <= (dicision(1) * frame_time))
        {
            note.SetActive(false);
            Effects[0].Effect[effect_last_play % 3].gameObject.SetActive(true);
            Effects[0].Effect[effect_last_play % 3].transform.position = new Vector3(note.transform.position.x, 0.52f, -7.5f);
            Effects[0].Effect[effect_last_play % 3].Play(true);
            effect_last_play++;
            _Config._ScoringManager.scoring(0, _Note.difficulty);
        }
    }
    //-------------------------------------

    ////どのノーツが判定されたか決める--------------
    private void NoteDecison(GameObject note, TouchPhase touchphase, int touch_count)
    {
        Note _Note = note.GetComponent<Note>();
        // Dispatch relies on exact GameObject names, and any other name only writes the debug
        // text. Single and Perfect judge only on Began, Slide on Moved or Stationary, and
        // HoldStart on every phase.
        switch (note.name)
        {
            case "Single":
                if (touchphase == TouchPhase.Began)
                    timingcheck_single(note, _Note);
                break;
            case "Perfect":
				if (touchphase == TouchPhase.Began)
                    timingcheck_perfect(note, _Note);
                break;
            case "HoldStart":
                timingcheck_Holde(note, _Note, touchphase, touch_count);
                break;
            case "Slide":
                if (touchphase == TouchPhase.Moved || touchphase == TouchPhase.Stationary)
                {
                    timingcheck_Slide(note, _Note);
                }

                break;
            default:
                test.text = "ミスあり";
                break;
        }
    }
    //どのノーツが判定されたか決める終わり--------------

    [System.Serializable]
    public class effectlist
    {
        /// <summary>
        /// Pool of particle systems for one grade, indexed by grade 0 to 3 in Effects; each needs
        /// at least three entries for the modulo-3 rotation.
        /// </summary>
        public List<ParticleSystem> Effect = new List<ParticleSystem>();
        public effectlist(List<ParticleSystem> effect)
        {
            this.Effect = effect;
        }
    }

    [System.Serializable]
    public class hold_effectlist
    {
        /// <summary>
        /// Ring of hold effects for one finger slot; it needs eight entries, and holde_effect needs
        /// three slots.
        /// </summary>
        public List<ParticleSystem> Hold_Effect = new List<ParticleSystem>();
        public hold_effectlist(List<ParticleSystem> hold_effect)
        {
            this.Hold_Effect = hold_effect;
        }
    }


    //判定取得時間
    float dicision(int range)
    {
        float val = 0;
        for (int i = 0; i < range; i++)
        {
            val += _Config.decision[i];
        }
        return val;
    }


    // Start is called before the first frame update
    void Start()
    {
        // The ray length covers the widest hold window at the selected note speed: 0.0166667 x
        // 13.5 x 2 x speed, about 2.25 at speed 5. Starting half of it before -7.5 centres the ray
        // there, from -8.625 to -6.375, and the Destroyer sits 0.52 beyond the ray start.
        ray_long = frame_time * dicision(4) * 2 * _Config._MUSIC_DATA.now_select_Note_Speed;
        ray_start_position_z = -7.5f - ray_long / 2f;
        test.text = _Config._MUSIC_DATA.now_select_Note_Speed + " : " + ray_long;
        Destroyer.transform.position = new Vector3(Destroyer.transform.position.x, Destroyer.transform.position.y, ray_start_position_z - 0.52f);
		_AudioSource = GetComponent<AudioSource>();
		// The SE preference defaults to 5, giving a volume of 0.25; a value of 20 gives full
		// volume.
		_AudioSource.volume= PlayerPrefs.GetInt("SE", 5) / 20f;

		//押された瞬間
		this.UpdateAsObservable().Where(_ => Input.touches.Length > 0).Subscribe(_ =>
        {
            tapevent();
        });
        //押されていない
        this.UpdateAsObservable().Where(_ => Input.touches.Length == 0).Subscribe(_ =>
        {
            nottap();
        });
    }

    void tapevent()
    {
        //停止中
        if (Time.timeScale == 0) return;
        //タッチされた数を数える
        int count = 0;
        // Rebuilt every frame; lanes a touch lights are removed, so the rest can be switched off
        // after the loop.
        untouched_lanes = new List<int>() { 0, 1, 2, 3, 4 };
        foreach (Touch touch in Input.touches)
        {
            // A touch in the upper half ends the whole frame's handling, including later touches
            // and the switch-off pass below.
            if(touch.position.y > Screen.height / 2f)
            {
                return;
            }
            //スクリーン座標をワールド座標に変換
            Vector3 From = touch.position;
            // z 3 is the depth given to ScreenToWorldPoint; only the resulting x is used for the
            // ray and the lanes.
            From.z = 3;
            Vector3 screenToWorld = Camera.main.ScreenToWorldPoint(From);
            test.text = Screen.height / 2f + "  :  " + From.y;
            //タッチ位置情報から光線をうつ
            Ray ray = new Ray(new Vector3(screenToWorld.x, 0.52f, ray_start_position_z), new Vector3(0, 0, ray_long));
            //タッチ位置から現るオブジェクトを判定用にする
            RaycastHit objecthit = new RaycastHit();
            // Ray normalises its direction, so ray_long as the max distance bounds hits to the
            // centred span; only the nearest layer-8 hit is judged.
            if (Physics.Raycast(ray, out objecthit, ray_long, layerMask))
            {
                GameObject note = objecthit.transform.gameObject;
                //ここで判定
                NoteDecison(note, touch.phase, count);
            }
            // Lane i + 2 lights when x is within 0.5 of i. With five effects, x from -2 to 2 maps
            // to lanes 0 to 4; for example, x = 0.7 lights lane 3.
            for (int i = -2; i < cursor_effects.Length - 2; i++)
            {
                if (Mathf.Abs(screenToWorld.x - i) < 0.5)
                {
                    cursor_effects[i + 2].SetActive(true);
					untouched_lanes.Remove(i + 2);
                }
            }

			// Lanes no finger touched are left in untouched_lanes and switched off below.
			count++;
        }
		// An index outside cursor_effects is caught, which silently ends the switch-off loop.
		try
		{
			for (int i = 0; i < untouched_lanes.Count; i++)
			{
				cursor_effects[untouched_lanes[i]].SetActive(false);
			}
		}
		catch
		{

		}

	}
    void nottap()
    {
        // Shows My_Decision_Count[4], the count at grade index 4, then switches off all five lane
        // cursors.
        test.text = "" + _Config._Score_DATA.My_Decision_Count[4];
        try
        {
            for (int i = 0; i < 5; i++)
            {
                cursor_effects[i].SetActive(false);
            }
        }
        catch
        {
        }
    }

}
