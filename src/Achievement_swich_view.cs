/*
 * Toggles a pair of sliding menus. Opening slides the chapter view in, then the given view after
 * 0.4 s. Closing runs in reverse with a 0.3 s gap.
 */
using UnityEngine;
using System.Collections;

public class Achievement_swich_view : MonoBehaviour {
	private bool show_menu = true;
	public SlideInMenu _Chapter_view;
	public void Onclick (GameObject obj) {
		SlideInMenu view = obj.GetComponent<SlideInMenu> ();
		if (show_menu) {
			StartCoroutine (open (view));
			// The flag flips at once, before the slides finish, so a quick second click starts the
			// reverse sequence.
			show_menu = false;
		} else {
			StartCoroutine (close (view));
			show_menu = true;
		}
	}


	IEnumerator open(SlideInMenu view){
		_Chapter_view.SlideIn ();
		yield return new WaitForSeconds (0.4f);
		view.SlideIn ();
		yield return 0;
	}

	IEnumerator close(SlideInMenu view){
		view.SlideOut ();
		yield return new WaitForSeconds (0.3f);
		_Chapter_view.SlideOut ();
		yield return 0;
	}
}
