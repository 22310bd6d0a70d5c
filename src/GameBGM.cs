/*
 * Keeps one background-music player alive across scene loads and switches its track by scene name.
 * Update compares the active scene name each frame and calls changeBGM only when the name changes;
 * changeBGM picks a track or a pause for that scene. A track change fades the volume out by 0.01
 * per frame. load_music then loads the clip from Resources after half a second and fades it back
 * up to the saved level. A request for the clip already loaded only resumes it if it is paused,
 * and scenes not listed leave the music as it is.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameBGM : MonoBehaviour
{
	private string sceneName = string.Empty;
	private AudioClip AudioClip;
	private AudioSource _AudioSource;
	public MUSIC_DATA _MUSIC_DATA;
	public PATH_DATA PATH_DATA;
	
	void Start(){
		DontDestroyOnLoad(this);
		_AudioSource = this.gameObject.GetComponent<AudioSource>();
		// The saved BGM setting is divided by 20, so the default 5 gives 0.25; the same value is
		// the fade-in target in change_bgm and load_music.
		_AudioSource.volume = PlayerPrefs.GetInt("BGM",5)/20f;
	}
	
	void Update(){
		if(sceneName != SceneManager.GetActiveScene().name)
		{
			sceneName = SceneManager.GetActiveScene().name;
			changeBGM(sceneName);
		}
	}
	
	private void changeBGM(string sceneName){
		switch (sceneName)
		{
			case "Title":
				StartCoroutine(change_bgm("Otogami_Game_BGM_Loop", "GameBGM/Otogami_Game_BGM_Loop"));
				break;
			case "Menu":
				StartCoroutine(change_bgm("Otogami_Game_BGM_Loop", "GameBGM/Otogami_Game_BGM_Loop"));
				break;
			case "Store":
				StartCoroutine(change_bgm("Otogami_Game_BGM_Loop", "GameBGM/Otogami_Game_BGM_Loop"));
				break;
			case "Achievement":
				StartCoroutine(change_bgm("Otogami_Game_BGM_Loop", "GameBGM/Otogami_Game_BGM_Loop"));
				break;
			case "OtogamiTop":
				StartCoroutine(change_bgm("Otogami_Game_BGM_Loop", "GameBGM/Otogami_Game_BGM_Loop"));
				break;
			case "Config":
				StartCoroutine(change_bgm("Otogami_Game_BGM_Loop", "GameBGM/Otogami_Game_BGM_Loop"));
				break;
			case "Story":
				StartCoroutine(change_bgm("Otogami_Game_BGM_Inst", "GameBGM/Otogami_Game_BGM_Inst"));
				break;
			case "World":
				// World fades out before pausing, while Main below pauses at once and leaves the
				// volume unchanged.
				StartCoroutine(bgm_pause());
				break;
			case "Main":
				if (_AudioSource.isPlaying) {
	            	_AudioSource.Pause();
	            }
				break;
			case "Result":
				// After a song, the selected song's demo clip plays; the same string serves as the
				// clip name to compare and as the Resources path.
				StartCoroutine(change_bgm(_MUSIC_DATA.Music_Demo_Path[_MUSIC_DATA.now_select_Music], _MUSIC_DATA.Music_Demo_Path[_MUSIC_DATA.now_select_Music]));
				break;
			case "Battle_Result":
				StartCoroutine(change_bgm(_MUSIC_DATA.Music_Demo_Path[_MUSIC_DATA.now_select_Music], _MUSIC_DATA.Music_Demo_Path[_MUSIC_DATA.now_select_Music]));
				break;
			default :
				break;
       	}
	}
	
	IEnumerator bgm_pause(){
		while (_AudioSource.volume != 0) {
	    	_AudioSource.volume -= 0.05f;
	    	yield return 0;
	    }
	    _AudioSource.Pause();
	}
	
	IEnumerator change_bgm(string bgm_name, string bgm_path){
		if (_AudioSource.clip != null) {
          	// A clip name different from bgm_name means a new track, so the volume fades to zero
          	// before loading; from 0.25 the fade takes 25 frames.
          	if (_AudioSource.clip.name != bgm_name) {
	            while (_AudioSource.volume != 0) {
	            	_AudioSource.volume -= 0.01f;
	            	yield return 0;
	            }
	            StartCoroutine(load_music(bgm_path));
	        } else {
	            if (_AudioSource.isPlaying == false) {
					_AudioSource.UnPause();
					// Resuming fades up from the current volume, which is zero after World's fade
					// but still at the saved level after Main's pause, so in that case no fade
					// runs.
					while (_AudioSource.volume < PlayerPrefs.GetInt("BGM",5)/20f) {
		            	_AudioSource.volume += 0.01f;
		            	yield return 0;
		            }
				}
	        }
	    }else{
	    	while (_AudioSource.volume != 0) {
            	_AudioSource.volume -= 0.01f;
            	yield return 0;
            }
            StartCoroutine(load_music(bgm_path));
	    }
	    yield return 0;
	}
	
	//Assets/Resources/* からのパス
	IEnumerator load_music(string bgm_path){
		yield return new WaitForSeconds (0.5f);
		ResourceRequest request;
		try{
			// If LoadAsync throws, the coroutine ends and the old clip stays assigned at zero
			// volume.
			request = Resources.LoadAsync<AudioClip>(bgm_path);
		}catch{
			yield break;
		}
		while (!request.isDone) {yield return 0;}
		_AudioSource.clip = request.asset as AudioClip;
		_AudioSource.Play();
		while (_AudioSource.volume < PlayerPrefs.GetInt("BGM",5)/20f) {
        	_AudioSource.volume += 0.01f;
        	yield return 0;
        }
	}
}
