/*
 * Shows playback progress on a slider. init must run after the audio clip is assigned, because it
 * reads the clip's length.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class Music_progress : MonoBehaviour {

	public Slider fill;
	public Game_Config _Config;

	public Vector3 fill_area;

	public float music_length;

	public float fill_par_frame;

	public void init(){

		music_length = _Config._AudioSource.clip.length;

			 
		fill.value = 0;

		// While audio plays, the slider value is time divided by length, so 30 s into a 120 s clip
		// gives 0.25.
		this.ObserveEveryValueChanged(_ => _Config._AudioSource.time)
			.Where (_ => _Config._AudioSource.isPlaying)
			.Subscribe(_ =>  fill.value = _Config._AudioSource.time / music_length);

	}

}
