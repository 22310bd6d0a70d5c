/*
 * Tips the note 90 degrees on x once, then moves it along local -z at note_speed units per second.
 */
using UnityEngine;

public class Note : MonoBehaviour {

	public float note_speed;
	public float timing;
	public bool? touch_flag = null;
	public float difficulty;

	bool flag = true;

	void Start () {
		this.transform.Rotate (90f, 0, 0);
	}

	void FixedUpdate(){
		this.transform.Translate (0, 0, (-1) * note_speed * Time.fixedDeltaTime);
	}
		
}
