/*
 * Loads a scene asynchronously behind the loading fade, letting only one scene change start per
 * component instance. LoadScene holds activation until loading reaches its ready point, frees
 * memory, waits one second, then lets the scene switch in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeScenes : MonoBehaviour
{
	public LoadingAnimation _LoadingAnimation;
	public StaminaController _StaminaController;
	private bool isChangeScenes;

	private void Start()
	{
		isChangeScenes = false;
	}
	public void ChangeScene( string scence )
	{
		// Time scale is restored before the guard, so even an ignored repeat call resumes normal
		// time.
		Time.timeScale = 1;
		if( isChangeScenes )
		{
			return;
		}

		// Any failure in the stamina hook, including an unassigned reference, is ignored so the
		// scene change still goes ahead.
		try{
			_StaminaController.OnChangeSceane();
		}catch{

		}
		
		isChangeScenes = true;
		_LoadingAnimation.Fadein();

		StartCoroutine(LoadScene( scence ));
	}

	IEnumerator LoadScene( string scence )
	{		

		AsyncOperation async = SceneManager.LoadSceneAsync( scence );
		async.allowSceneActivation = false;		
		// Unity stops progress at 0.9 while activation is held, so this loop ends once everything
		// but activation is done.
		while( async.progress < 0.9f )
		{						
			yield return new WaitForEndOfFrame();
		}
		System.GC.Collect();
		Resources.UnloadUnusedAssets();		
		yield return new WaitForSeconds( 1.0f );		
		async.allowSceneActivation = true;		
	}
}
