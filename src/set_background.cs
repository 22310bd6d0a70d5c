/*
 * Picks a background by parsing the selected stage id as an index, for a SpriteRenderer or a UI
 * Image, and uses index 0 for the event music id. A missing component, an unparsable id or an
 * out-of-range index is caught and ignored.
 */
using UnityEngine;

public class set_background : MonoBehaviour {

	public MUSIC_DATA _MUSIC_DATA;

	public Sprite[] backgrounds;

	void Start () {
		try {
			this.GetComponent<SpriteRenderer> ().sprite = backgrounds [int.Parse (_MUSIC_DATA.now_select_stage_id)];
		} catch {
			
		}
		try{
			this.GetComponent<UnityEngine.UI.Image> ().sprite = backgrounds [int.Parse(_MUSIC_DATA.now_select_stage_id)];
		}catch{
		}

		if (_MUSIC_DATA.now_select_stage_id == _MUSIC_DATA.eventMusicID) {
			try {
				this.GetComponent<SpriteRenderer> ().sprite = backgrounds [0];
			} catch {
				this.GetComponent<UnityEngine.UI.Image> ().sprite = backgrounds [0];
			}
		}
	}
}
