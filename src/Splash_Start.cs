/*
 * Shows each splash object in turn for 2.5 seconds while the Title scene loads in the background,
 * then lets Title activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash_Start : MonoBehaviour
{
	public GameObject[] Splash;
	void Start(){
		eeatPlugin.CPI("YOUR_APP_ID","YOUR_HASH_KEY",string.Empty,"app.example","YOUR_SECRET_KEY");
		
		Debug.logger.logEnabled = false;
		
		StartCoroutine(wait_Splash());
	}
	
	private IEnumerator wait_Splash(){
		AsyncOperation async = SceneManager.LoadSceneAsync("Title");
        async.allowSceneActivation = false;
		for(int i = 0; i < Splash.Length; i++){
			Splash[i].SetActive(true);
			yield return new WaitForSeconds(2.5f);
		}
		
		// While activation is held, loading stops at progress 0.9, so the loop waits for that
		// value rather than 1.
		while(async.progress < 0.9f){ yield return new WaitForEndOfFrame(); }
        async.allowSceneActivation = true;
	}
}
