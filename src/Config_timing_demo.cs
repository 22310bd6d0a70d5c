/*
 * Runs a timing-calibration demo against a reference track. Four pooled notes are launched in turn
 * on a two-second cycle, and the player's taps are raycast at the judgement line and graded by how
 * far the elapsed time is from each note's due time. An elapsed-time counter advances in
 * FixedUpdate once the track plays, and generate_note releases the next note when that counter
 * reaches its spawn time. restart deactivates notes in the same round-robin order, both after a
 * graded tap and when a note enters a trigger. The game BGM is paused while this component is
 * enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;

public class Config_timing_demo : MonoBehaviour {
    private Note[] _Note = new Note[4];
    [SerializeField]
    private float[] timing = new float[4];

    public GameObject timing_obj;
    public GameObject[] note;

    private float frame_time = 1 / 60f;

    private float next_timing; // 次にノーツを投げるタイミングを格納する
    private float adjTime; // 逆算用
    private float decision = 3; // 当たり判定
    private float distance = 10.5f; // ゲームオブジェクトの距離
    private float time; // ゲームオブジェクト進行時間
    private int count; //ゲームオブジェクトを表示させるオブジェクト番号
    private int reset_count;
    /// <summary>
    /// Window widths in frames, which dicision accumulates: the four grades accept errors of up to
    /// 3, 7.5, 11 and 13.5 frames.
    /// </summary>
    private float[] decisions = new float[]{3,4.5f,3.5f,2.5f};
    public MUSIC_DATA _MUSIC_DATA;
    public ParticleSystem effect;
    private float ray_long; //レイの長さ
    private float ray_start_position_z;
    public AudioSource _AudioSource;//基準音楽を鳴らす場所
    public ParticleSystem[] Effects;//タイミングが合っていた場合
    private bool isPlaying;//再生しているか
    private GameObject _GameBGM;
    private AudioSource _Audio_GameBGM;
    public GameObject[] timing_label;
    public Animator timingAnimation;//タイミングバーのアニメーター
    public Text text;
    /// <summary>
    /// Raycasts hit only colliders on layer 8.
    /// </summary>
    private int layerMask = 1 << 8;

    void Start () {
        //距離から逆算
        adjTime = distance / _MUSIC_DATA.now_select_Note_Speed;
        for (int i = 0; i < note.Length; i++){
            // Due times start at 4, 6, 8 and 10 seconds, and every note starts parked at (-1,
            // 0.52, 3).
            timing[i] = 4.0f + i * 2;
            _Note[i] = note[i].GetComponent<Note>();
            _Note[i].note_speed = _MUSIC_DATA.now_select_Note_Speed;
            note[i].transform.position = new Vector3(-1, 0.52f, 3);
        }
        // The ray spans the distance a note moves in 16 frames and is centred on z = -7.5; for
        // example, speed 10 gives 16/60 × 10 ≈ 2.67 units starting at z ≈ -8.83.
        ray_long = frame_time * 16f * _MUSIC_DATA.now_select_Note_Speed;
        ray_start_position_z = -7.5f - ray_long / 2;

        try{
            _GameBGM = GameObject.Find("GameBGM");
            _Audio_GameBGM = _GameBGM.GetComponent<AudioSource>();
            // If GameBGM is absent, the exception is swallowed and _Audio_GameBGM stays null,
            // which OnEnable and OnDisable check for.
            _Audio_GameBGM.Pause();
        }catch{
        }

        StartCoroutine (play_music ());

        //FrameUpdateStream
        this.UpdateAsObservable ()
            .Where (_ => Input.touches.Length > 0)
            .Subscribe(_ => {
                tapevent ();
            });

		this.UpdateAsObservable()
            .Where(_ => time >= timing[count % 4] - adjTime + frame_time * PlayerPrefs.GetInt("timing", 8))
			.Subscribe(_ =>
				{
				generate_note();});
		
	}

	// BGMを流す処理
	IEnumerator play_music(){
		// Yielding the clip waits one frame before playback starts.
		yield return this._AudioSource.clip;
		this. _AudioSource.Play ();
		isPlaying = true;

		// From here time counts in fixed steps, and both spawning and grading read this clock.
		var TimerStream = this.FixedUpdateAsObservable()
			.Where(_ => isPlaying);
		TimerStream.Subscribe(_ =>
			{
				time += Time.fixedDeltaTime;
			});
	}

    void OnEnable()
    {
        _AudioSource.UnPause();
        if (_Audio_GameBGM)
        {
            _Audio_GameBGM.Pause();
        }
    }

    void OnDisable()
    {
        _AudioSource.Pause();
        if (_Audio_GameBGM)
        {
            _Audio_GameBGM.UnPause();
        }
    }

    /// <summary>
    /// Sums the first range window widths; for example, dicision(2) = 3 + 4.5 = 7.5 frames.
    /// </summary>
    private float dicision(int range){
        float target = 0;
        for (int i = 0; i < range; i++)
            target += decisions[i];
        return target;
    }

    // 判定ラインとtouchdataの位置関係を計算
    private void timingcheck_single(GameObject note, Note _Note){
        // Tries the narrowest grade first, and the first window that contains the error picks the
        // effect and label at index i-1. An error of 5 frames (about 0.083 s) gets index 1, and
        // errors beyond 13.5 frames do nothing.
        float timecode = Mathf.Abs(time - _Note.timing);
        for (float i = 1.0f; i <= 4; i++){
            if (timecode <= dicision((int)i) * frame_time) {
                Effects[(int)i - 1].gameObject.SetActive(true);
                Effects[(int)i - 1].transform.position = new Vector3(note.transform.position.x, 0.52f, -7.5f);
                Effects[(int)i - 1].Play(true);
                note.SetActive(false);
                for(int j = 0; j < timing_label.Length; j++)
                {
                    timing_label[j].SetActive(false);
                }
                timing_label[(int)i - 1].SetActive(true);
                timingAnimation.Play("TimingAnimation", 0, 0f);
                restart();
                return;
            }
        }
    }
	//ノーツ要素の判定
	private void NoteDecison(GameObject note, TouchPhase touchphase){
		Note _Note = note.GetComponent<Note>();
		
		if (touchphase == TouchPhase.Began) {
			timingcheck_single (note, _Note); // single判定
		}
	}

	// ユーザーがタップしたときのイベント
	// rayinput
	private void tapevent()
	{
		foreach (var touchdata in Input.touches) {
			// ----raycast---- //
			Ray ray;
			Vector3 touchpos = touchdata.position;
			touchpos.z = 3.0f;
			Vector3 pos = Camera.main.ScreenToWorldPoint (touchpos);
			// The ray runs along +z at the touch's world x and the note height 0.52.
			ray = new Ray (new Vector3 (pos.x, 0.52f, ray_start_position_z), new Vector3 (0, 0, ray_long));

			RaycastHit hit = new RaycastHit ();
			if (Physics.Raycast (ray, out hit, ray_long,layerMask)) {
				GameObject target = hit.transform.gameObject;
				NoteDecison (target, touchdata.phase);
			}
		}
	}

	void generate_note()
	{
		note[count % 4].SetActive(true);
		note[count % 4].transform.position = new Vector3(-1, 0.52f, 3);
        var spawned_note = note[count % 4].GetComponent<Note>();
		// The due time is this slot's time plus the offset; the next slot then gets 4 + 2 × (count
		// + 1), so after the fourth spawn slot 0 becomes 12, which keeps the two-second cycle.
		spawned_note.timing = this.timing[count % 4] + frame_time * PlayerPrefs.GetInt("timing", 8);
		float set_timing = 4.0f + 2.0f * (count + 1);
		count++;
		this.timing[count % 4] = set_timing;
    }

    public void onclick (bool set_avtive){
        timing_obj.SetActive(set_avtive);
    }

    public void restart(){
        // Resets notes in the same order that generate_note releases them, returning each to its
        // start position.
        note[reset_count % 4].SetActive(false);
        note[reset_count % 4].transform.position = new Vector3(-1, 0.52f, 3);
        reset_count++;
    }

    /// <summary>
    /// A note entering this object's trigger is reset like a tapped one, but with no effect or
    /// label.
    /// </summary>
    void OnTriggerEnter(Collider other){
        if (other.tag == "Note")
        {
            var note = other.GetComponent<Note>();
            restart();
        }
    }
}
