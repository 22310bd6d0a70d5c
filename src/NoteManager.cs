/*
 * Spawns chart notes from pooled objects in time with the music. ReadCSV parses a comma-separated
 * chart into frames of two note slots and passes the list to the scoring manager. Start gathers
 * each pool from a template's children and subscribes a fixed-step check that compares
 * TimeManager's Music_Time with the next frame's timing. GenerateNote then places, times and
 * activates the matching pooled Note objects, advances list_index, and links each hold start to
 * its end through HoldLineRenderer. Nothing spawns until readCSV_flag is set true.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class NoteManager : MonoBehaviour {

	public Game_Config _Config;

	private Frame_score _Frame_score;

	private HoldLineRenderer _LineRenderer;

	public ParticleSystem[] holde_effect;

	GameObject[] Singles;
	public GameObject Single;

	GameObject[] Hold_Starts;
	public GameObject Hold_Start;

	GameObject[] Hold_ends;
	public GameObject Hold_end;

	GameObject[] Slides;
	public GameObject Slide;

	GameObject[] Singles_double;
	public GameObject Single_double;

	GameObject[] Hold_Starts_duble;
	public GameObject Hold_Start_duble;

	GameObject[] Perfects;
	public GameObject Perfect;

	int Sinle_index;
	int Hold_index;
	int Slide_index;
	int Sinle_double_index;
	int Hold_double_index;
	int Perfect_index;

	Music_score_index _Music_score_index = new Music_score_index ();

	List<Frame_score> Music_Frame_list = new List<Frame_score> ();

	/// <summary>
	/// Index of the frame the Start subscription tests and spawns next in
	/// _Music_score_index.Music_Frame_list.
	/// </summary>
	int list_index = 0;

	float distance = 10.5f;

	public float adjTime;

	/// <summary>
	/// One 60 Hz frame in seconds; PlayerPrefs "timing" (default 8) times this gives the player
	/// offset, 8 × 1/60 ≈ 0.133 s.
	/// </summary>
	float frametime = 0.016666668f;


	/// <summary>
	/// Must be true for GenerateNote to do anything; it is cleared once the last frame has been
	/// spawned.
	/// </summary>
	public bool readCSV_flag = false;


	private void GenerateNote(Frame_score _Frame_score){
		

		if (!readCSV_flag) {
			return;
		}

		// Advances list_index before spawning the frame passed in. At the last frame the index
		// stays put and the flag clears, so later calls return early.
		if (_Music_score_index.Music_Frame_list.Count - 1 > list_index) {
			list_index++;
		} else {
			readCSV_flag = false;
		}


		// A "none" in either slot marks a one-note frame: its Single or HoldStart uses the plain
		// pools, while two-note frames use the _double pools.
		bool one_note_frame = false;
		for (int i = 0; i < _Frame_score.note_type.Count; i++) {
			if (_Frame_score.note_type [i] == "none") {
				one_note_frame = true;
			}
		}

		for (int i = 0; i < _Frame_score.note_type.Count; i++) {

			// With perfect_flag set, Single entries are rewritten in the stored frame to Perfect
			// and take the Perfects pool.
			if ((_Frame_score.note_type [i] == "Single") && (_Config.perfect_flag)) {
				_Frame_score.note_type [i] = "Perfect";
			}

			switch (_Frame_score.note_type [i]) {
			case "Single":
				
				if (one_note_frame) {
					// Pools are reused round-robin by modulo: with 10 children the 11th Single
					// takes slot 0 again, whether or not that slot was deactivated.
					Singles [Sinle_index % Singles.Length].SetActive (true);
					Singles [Sinle_index % Singles.Length].name = "Single";
					// Lane x is note_position minus 2, so position 0 maps to x -2 and 4 to x 2;
					// every note starts at y 0.52, z 3.
					Singles [Sinle_index % Singles.Length].transform.position = new Vector3 (_Frame_score.note_position [i] - 2f, 0.52f, 3f);
					Note _Note = Singles [Sinle_index % Singles.Length].GetComponent<Note> ();
					// Stored timing carries the same player offset the spawn check adds, so the
					// note's timing matches the shifted schedule.
					_Note.timing = _Frame_score.timing +  frametime*PlayerPrefs.GetInt ("timing", 8);
					_Note.note_speed = _Config.note_speed;
					_Note.difficulty = _Frame_score.difficulty;
					Sinle_index++;
				} else {
					Singles_double [Sinle_double_index % Singles_double.Length].SetActive (true);
					Singles_double [Sinle_double_index % Singles_double.Length].name = "Single";
					Singles_double [Sinle_double_index % Singles_double.Length].transform.position = new Vector3 (_Frame_score.note_position [i] - 2f, 0.52f, 3f);
					Note _Note = Singles_double [Sinle_double_index % Singles_double.Length].GetComponent<Note> ();
					_Note.timing = _Frame_score.timing + frametime*PlayerPrefs.GetInt ("timing", 8);
					_Note.note_speed = _Config.note_speed;
					_Note.difficulty = _Frame_score.difficulty;
					Sinle_double_index++;
				}

				break;
			case "Perfect":

				Perfects [Perfect_index % Perfects.Length].SetActive (true);
				Perfects [Perfect_index % Perfects.Length].name = "Perfect";
				Perfects [Perfect_index % Perfects.Length].transform.position = new Vector3 (_Frame_score.note_position [i] - 2f, 0.52f, 3f);
				Note perfect_note = Perfects [Perfect_index % Perfects.Length].GetComponent<Note> ();
				perfect_note.timing = _Frame_score.timing + frametime*PlayerPrefs.GetInt ("timing", 8);
				perfect_note.note_speed = _Config.note_speed;
				perfect_note.difficulty = _Frame_score.difficulty;
				Perfect_index++;

				break;
			case "HoldStart":
				

				if (one_note_frame) {
					Hold_Starts [Hold_index % Hold_Starts.Length].name = "HoldStart";
					Hold_Starts [Hold_index % Hold_Starts.Length].transform.position = new Vector3 (_Frame_score.note_position [i] - 2f, 0.52f, 3f);
					Note _Note = Hold_Starts [Hold_index % Hold_Starts.Length].GetComponent<Note> ();
					// The start object comes from a pool, so touch_flag left over from an earlier
					// use is reset to null.
					_Note.touch_flag = null;
					_Note.timing = _Frame_score.timing +  frametime*PlayerPrefs.GetInt ("timing", 8);
					_Note.note_speed = _Config.note_speed;
					_Note.difficulty = _Frame_score.difficulty;
					Hold_ends [Hold_index % Hold_ends.Length].name = "HoldEnd";
					// The end sits holdtime × note_speed further along z, so at the same speed it
					// arrives holdtime seconds later; holdtime 0.5 at speed 8 puts it at z 7.
					Hold_ends [Hold_index % Hold_ends.Length].transform.position = new Vector3 (_Frame_score.note_position [i] - 2.01f, 0.52f, 3 + _Frame_score.holdtime [i] * _Config.note_speed);
					Note end_note = Hold_ends [Hold_index % Hold_ends.Length].GetComponent<Note> ();
					end_note.timing = _Frame_score.timing + _Frame_score.holdtime [i] +  frametime*PlayerPrefs.GetInt ("timing", 8);
					end_note.note_speed = _Config.note_speed;
					end_note.difficulty = _Frame_score.difficulty;
					// The start's line renderer is linked to its paired end before both are
					// activated.
					_LineRenderer = Hold_Starts [Hold_index % Hold_Starts.Length].GetComponent<HoldLineRenderer> ();
					_LineRenderer.atach_startobj ();
					_LineRenderer.atach_endobj (Hold_ends [Hold_index % Hold_ends.Length]);

					Hold_Starts [Hold_index % Hold_Starts.Length].SetActive (true);
					Hold_ends [Hold_index % Hold_ends.Length].SetActive (true);
				} else {
					Hold_Starts_duble [Hold_index % Hold_Starts_duble.Length].name = "HoldStart";
					Hold_Starts_duble [Hold_index % Hold_Starts_duble.Length].transform.position = new Vector3 (_Frame_score.note_position [i] - 2f, 0.52f, 3f);
					Note _Note = Hold_Starts_duble [Hold_index % Hold_Starts_duble.Length].GetComponent<Note> ();
					_Note.touch_flag = null;
					_Note.timing = _Frame_score.timing + frametime*PlayerPrefs.GetInt ("timing", 8);
					_Note.note_speed = _Config.note_speed;
					_Note.difficulty = _Frame_score.difficulty;
					Hold_ends [Hold_index % Hold_ends.Length].name = "HoldEnd";
					Hold_ends [Hold_index % Hold_ends.Length].transform.position = new Vector3 (_Frame_score.note_position [i] - 2.01f, 0.52f, 3 + _Frame_score.holdtime [i] * _Config.note_speed);
					Note end_note = Hold_ends [Hold_index % Hold_ends.Length].GetComponent<Note> ();
					end_note.timing = _Frame_score.timing + _Frame_score.holdtime [i] + frametime*PlayerPrefs.GetInt ("timing", 8);
					end_note.note_speed = _Config.note_speed;
					end_note.difficulty = _Frame_score.difficulty;
					_LineRenderer = Hold_Starts_duble [Hold_index % Hold_Starts_duble.Length].GetComponent<HoldLineRenderer> ();
					_LineRenderer.atach_startobj ();
					_LineRenderer.atach_endobj (Hold_ends [Hold_index % Hold_ends.Length]);

					Hold_Starts_duble [Hold_index % Hold_Starts_duble.Length].SetActive (true);
					Hold_ends [Hold_index % Hold_ends.Length].SetActive (true);
				}

				// One Hold_index serves both start pools and Hold_ends, pairing each start with
				// the end slot of the same index.
				Hold_index++;

				break;
			case "Slide":
				Slides [Slide_index % Slides.Length].SetActive (true);
				Slides [Slide_index % Slides.Length].name = "Slide";
				Slides [Slide_index % Slides.Length].transform.position = new Vector3 (_Frame_score.note_position [i] - 2f, 0.52f, 3f);
				Note slide_note = Slides [Slide_index % Slides.Length].GetComponent<Note> ();
				slide_note.timing = _Frame_score.timing + frametime*PlayerPrefs.GetInt ("timing", 8);
				slide_note.note_speed = _Config.note_speed;
				slide_note.difficulty = _Frame_score.difficulty;
				Slide_index++;
				break;
			}
		}
	}

	/// <summary>
	/// Each line is one frame: timing, two note types, two positions, two hold times, difficulty. A
	/// line with fewer than eight fields or a non-numeric field throws from indexing or
	/// float.Parse.
	/// </summary>
	public void ReadCSV (TextReader reader) {
		
		string line;
		
		while((line = reader.ReadLine()) != null) {
			string[] values = line.Split(',');
			_Frame_score = new Frame_score ();
			_Frame_score.timing = float.Parse (values [0]);
			_Frame_score.note_type.Add (values [1]);
			_Frame_score.note_type.Add (values [2]);
			// With reverce set, positions are mirrored as 4 minus the value, so 1 becomes 3.
			if(!_Config.reverce){
				_Frame_score.note_position.Add (float.Parse (values [3]));
				_Frame_score.note_position.Add (float.Parse (values [4]));
			}else{
				_Frame_score.note_position.Add (4f - float.Parse (values [3]));
				_Frame_score.note_position.Add (4f - float.Parse (values [4]));
			}
			_Frame_score.holdtime.Add (float.Parse (values [5]));
			_Frame_score.holdtime.Add (float.Parse (values [6]));
			_Frame_score.difficulty = float.Parse (values [7]);
			_Music_score_index.Music_Frame_list.Add (_Frame_score);
		}

		// Called once the whole chart is in the list, so the note count behind the per-note score
		// covers every frame.
		_Config._ScoringManager.cal_Note_pra_socre (_Music_score_index.Music_Frame_list);

	}


	void Start () {

		// Lead time in seconds before a note's timing at which it spawns; at speed 7 this is 10.5
		// / 7 = 1.5 s.
		adjTime = distance / _Config._MUSIC_DATA.now_select_Note_Speed;


		int i = 0;
		// Each pool holds the children of its template object, in hierarchy order.
		Singles = new GameObject[Single.transform.childCount];
		foreach(Transform note in Single.transform){
			Singles[i] = note.gameObject;
			i++;
		}

		i = 0;
		Hold_Starts = new GameObject[Hold_Start.transform.childCount];
		foreach(Transform note in Hold_Start.transform){
			Hold_Starts[i] = note.gameObject;
			i++;
		}

		i = 0;
		Hold_ends = new GameObject[Hold_end.transform.childCount];
		foreach(Transform note in Hold_end.transform){
			Hold_ends[i] = note.gameObject;
			i++;
		}

		i = 0;
		Slides = new GameObject[Slide.transform.childCount];
		foreach(Transform note in Slide.transform){
			Slides[i] = note.gameObject;
			i++;
		}

		i = 0;
		Singles_double = new GameObject[Single_double.transform.childCount];
		foreach(Transform note in Single_double.transform){
			Singles_double[i] = note.gameObject;
			i++;
		}

		i = 0;
		Hold_Starts_duble = new GameObject[Hold_Start_duble.transform.childCount];
		foreach(Transform note in Hold_Start_duble.transform){
			Hold_Starts_duble[i] = note.gameObject;
			i++;
		}

		i = 0;
		Perfects = new GameObject[Perfect.transform.childCount];
		foreach(Transform note in Perfect.transform){
			Perfects[i] = note.gameObject;
			i++;
		}


		// Spawns at most one frame per fixed step, once music time reaches timing − adjTime +
		// offset: timing 10 at speed 7 spawns at 10 − 1.5 + 0.133 ≈ 8.63. The list must be
		// non-empty before this runs, since the condition indexes it.
		this.FixedUpdateAsObservable () 
			.Where (_ => _Config._TimeManager.Music_Time >= _Music_score_index.Music_Frame_list [list_index].timing - adjTime + frametime * PlayerPrefs.GetInt ("timing", 8)) 
			.Subscribe (_ => { GenerateNote (_Music_score_index.Music_Frame_list [list_index]); });

			
	}

}
