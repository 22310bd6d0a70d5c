/*
 * Shows and hides the loading overlay. Fadein turns on the fade-in object and every icon, while
 * FadeOut sets the animator's Speed to 1, hides the icons after half a second and the _FadeOut
 * object after another half second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingAnimation : MonoBehaviour
{
	public GameObject FadeIn;
	public GameObject _FadeOut;
	public Animator Fade;
	
	public GameObject[] images;

	public void FadeOut()
	{
		Fade.SetFloat("Speed", 1.0f);
		StartCoroutine(delet_icon());
	}

	IEnumerator delet_icon()
	{
		yield return new WaitForSeconds( 0.5f );
		for (int i = 0; i < images.Length; i++) {
			images[i].SetActive(false);
		}
		yield return new WaitForSeconds( 0.5f );
		_FadeOut.SetActive(false);
	}

	public void Fadein(){
		FadeIn.SetActive(true);
		for(int i = 0; i<images.Length;i++){
			images[i].SetActive(true);
		}
	}
}
