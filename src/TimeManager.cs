/*
 * Advances Music_Time by the fixed timestep while audio plays; NoteManager compares chart timings
 * against it.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class TimeManager : MonoBehaviour {

	public Game_Config _Config;

	public double Music_Time;

	void Start () {
		this.FixedUpdateAsObservable () 
			.Where (_ => _Config._AudioSource.isPlaying) 
			.Subscribe (_ =>  { Music_Time += Time.fixedDeltaTime;
			});
	}

}
