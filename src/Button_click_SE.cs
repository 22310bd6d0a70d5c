/*
 * Plays one-shot UI sounds through this object's AudioSource. Start must run first, since it
 * fetches the source and sets its volume.
 */
using UnityEngine;

public class Button_click_SE : MonoBehaviour {

	AudioSource _AudioSource;
	public AudioClip _apply_se;
	public AudioClip _cancel_se;
	public AudioClip _slide_se;
	public AudioClip _page_cual_se;

	void Start () {
		_AudioSource = GetComponent<AudioSource>();
		// The saved SE level is divided by 20, so the default of 5 gives a volume of 0.25.
		_AudioSource.volume = (PlayerPrefs.GetInt("SE", 5)) / 20f;
	}

	public void apply(){
		_AudioSource.PlayOneShot (_apply_se);
	}
	public void cancel(){
		_AudioSource.PlayOneShot (_cancel_se);
	}
	public void slide(){
		_AudioSource.PlayOneShot (_slide_se);
	}
	public void page_cual(){
		_AudioSource.PlayOneShot (_page_cual_se);
	}
}
