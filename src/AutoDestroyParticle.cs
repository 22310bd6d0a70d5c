/*
 * Each time this object is enabled, a timer hides it after 0.5 s; AddTo ends the subscription when
 * this component is destroyed.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System.Threading;

public class AutoDestroyParticle : MonoBehaviour
{
	private ParticleSystem particleSystem;

	void OnEnable()
	{
		particleSystem = GetComponent<ParticleSystem>();

		// 0.5秒後にこのオブジェクトを消す
		Observable.Timer(TimeSpan.FromSeconds(0.5))
			.Subscribe(_ => 
			{
			particleSystem.gameObject.SetActive(false);
            }).AddTo(this);
	}


}
