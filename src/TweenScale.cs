using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// Scale-only tween (no alpha) of a target GameObject, driven by the frame loop.
/// </summary>
[Serializable]
public class TweenScale
{
	public Vector3 from = new Vector3(0, 0, 0);
	public Vector3 to = new Vector3(1, 1, 1);
	public float duration = 0.2f;

	GameObject target;
	IDisposable playing;
	Subject<Unit> scaleEnd = new Subject<Unit>();

	/// <summary>
	/// Emits once each time a tween ends.
	/// </summary>
	public IObservable<Unit> scaleEndAsObservable { get { return scaleEnd; } }

	public void Setup(GameObject target)
	{
		this.target = target;
	}

	/// <summary>
	/// Starts from the start scale, replacing a tween still running.
	/// </summary>
	public void Play()
	{
		if (playing != null) {
			playing.Dispose();
		}
		float time = 0;
		target.transform.localScale = from;
		playing = target.transform.UpdateAsObservable().Subscribe(_ => {
			time += Time.deltaTime;
			float rate = Math.Min(time / duration, 1f);
			target.transform.localScale = from + (to - from) * rate;
			if (rate >= 1f) {
				playing.Dispose();
				playing = null;
				scaleEnd.OnNext(Unit.Default);
			}
		});
	}
}
