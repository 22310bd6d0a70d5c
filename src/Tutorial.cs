/*
 * Drives step-by-step tutorial overlays whose completion is kept per key in the "tutorial" save,
 * as a boolean at index 0. Start picks a flow from start_key. Each event call hides the previous
 * step and shows the next one, and the call after the last step closes the overlay and saves the
 * key as done.
 */
using UnityEngine;
using LitJson;
using UniRx;
using UniRx.Triggers;

public class Tutorial : MonoBehaviour {
	[HideInInspector] public bool flag = false;
	private int count;
	public GameObject[] tutorial_obj;
	public GameObject tutorial;
	public MUSIC_DATA _MUSIC_DATA;
	public string start_key;
	public GameObject balloon_image;

	public GameObject[] balloons;

	/// <summary>
	/// Starts above 1 so that the first event is not throttled; the update subscription in Start
	/// adds frame time to it.
	/// </summary>
	float time = 10;

	void Start(){
		this.UpdateAsObservable ()
			.Subscribe (_ => {
				time+=Time.deltaTime;
			});
		
		if(start_key == "none"){
			return;
		}

		if (start_key == "clear-map") {
			tutorial_event2 ("clear-map");
			return;
		}
		string json = Save_Json.FileLoad ("tutorial");

		JsonData _json = JsonMapper.ToObject (json);

		if ((bool)_json [start_key] [0]) {
			return;
		}
		tutorial.SetActive (true);

		if (!flag) {
			tutorial_event (start_key);
		}
	}

	public void tutorial_event (string key) {

		// Calls made within one second of the last accepted call are ignored.
		if (time < 1) {
			return;
		}

		time = 0;

		string json = Save_Json.FileLoad ("tutorial");

		JsonData _json = JsonMapper.ToObject (json);

		if ((bool)_json [key] [0]) {
			return;
		}

		tutorial.SetActive (true);
		try
		{
			// On the first call count is 0, so index -1 throws and the exception is swallowed.
			tutorial_obj [count-1].SetActive (false);
		}
		catch{
		}

		// With 3 steps, calls one to three show steps 0, 1 and 2; the fourth call hides step 2,
		// closes the overlay and saves the key.
		if (count == tutorial_obj.Length){
			tutorial.SetActive (false);
			_json[key][0] = true;
			Save_Json.FileWrite ("tutorial", JsonMapper.ToJson (_json));

		} else {
			tutorial_obj [count].SetActive (true);
			count++;
		}
	}

	public void tutorial_event2 (string key) {
		if (time < 1) {
			return;
		}
		time = 0;

		string json = Save_Json.FileLoad ("tutorial");

		JsonData _json = JsonMapper.ToObject (json);

		if ((bool)_json [key] [0]) {
			return;
		}

		try{
			// Continues only if entry "1" is nonzero in at least one of the six clear tables; any
			// exception also exits.
			if(_MUSIC_DATA.standard_normal_clear_flag ["1"] == 0
				&& _MUSIC_DATA.standard_hard_clear_flag ["1"] == 0
				&& _MUSIC_DATA.standard_expert_clear_flag ["1"] == 0
				&& _MUSIC_DATA.normal_clear_flag ["1"] == 0
				&& _MUSIC_DATA.hard_clear_flag ["1"] == 0
				&& _MUSIC_DATA.expert_clear_flag ["1"] == 0){
				return;
			}
		}
		catch{
			return;
		}

		tutorial.SetActive (true);
		try
		{
			tutorial_obj [count-1].SetActive (false);
		}
		catch{
		}

		if (count == tutorial_obj.Length){
			tutorial.SetActive (false);
			_json[key][0] = true;
			Save_Json.FileWrite ("tutorial", JsonMapper.ToJson (_json));

		} else {
			tutorial_obj [count].SetActive (true);
			count++;
		}
	}

	public void tutorial_balloon (string key) {
		string json = Save_Json.FileLoad ("tutorial");

		JsonData _json = JsonMapper.ToObject (json);

		if ((bool)_json [key] [0]) {
			return;
		}

		// Balloons are shown at most once per key, because the key is saved as done right
		// afterwards.
		for(int i=0; i<balloons.Length; i++){
			balloons [i].SetActive (true);
		}

		_json [key] [0] = true;

		Save_Json.FileWrite ("tutorial", JsonMapper.ToJson (_json));

	}

	public void movie_tutorial (){
		
		Handheld.PlayFullScreenMovie ("file://" + Application.persistentDataPath + "/Tutorial.mp4", Color.black,
			FullScreenMovieControlMode.Full);
		balloon_image.SetActive (true);
	}

	public void movie_CancelOnInput (){
		Handheld.PlayFullScreenMovie ("file://" + Application.persistentDataPath + "/Tutorial.mp4", Color.black,
			FullScreenMovieControlMode.CancelOnInput);
	}
}
