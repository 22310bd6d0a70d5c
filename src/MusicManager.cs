/*
 * Loads the selected song into the shared audio source and starts it on request. Start sets the
 * volume from the BGM preference (default 5, giving 0.25) and loads "test_" from Resources and any
 * other song through AssetBundleCachingLoad. PlayMusicFromStart needs the clip in place, since it
 * schedules GameOver at clip length plus 2 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;
using System.Threading;

public class MusicManager : MonoBehaviour
{
    public Game_Config _Config;
    public bool music_is_playing;
    public float music;
    public void PlayMusicFromStart()
    {
        music_is_playing = true;
        _Config._AudioSource.Play();
		//再生時間が過ぎたら終わり
		Observable.Timer(TimeSpan.FromSeconds(_Config._AudioSource.clip.length + 2)).Subscribe(_ => {
			_Config._GameController.SetPhase("GameOver");
		}).AddTo(this);
	}
    void Start()
    {
        _Config._AudioSource.volume = PlayerPrefs.GetInt("BGM", 5) / 20f;
        if (_Config._MUSIC_DATA.now_select_audio_name == "test_")
        {
            _Config._AudioSource.clip = Resources.Load<AudioClip>("Sounds/" + _Config._MUSIC_DATA.now_select_audio_name);
            music = _Config._AudioSource.clip.length;
        }
        else
		{
			StartCoroutine(audioLoad());
		}
    }
	IEnumerator audioLoad()
	{
		AssetBundleCachingLoad.CallLoadAudioe(_Config._AudioSource, _Config._PATH_DATA.Sounds + _Config._MUSIC_DATA.now_select_audio_name, _Config._MUSIC_DATA.now_select_audio_name, 0, this);
		// Polls once per frame until the clip arrives; if it never does, the coroutine keeps
		// waiting.
		while (_Config._AudioSource.clip == null)
		{
			yield return 0;
		}

		music = _Config._AudioSource.clip.length;
		if (_Config._MUSIC_DATA.now_selet_Mode != "Battle")
			_Config._Music_progress.init();
	}
}
