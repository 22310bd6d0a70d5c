/*
 * Each click alternates between opening and closing. Opening slides the shared _menu_view in,
 * waits 0.4 s, then slides in the clicked object's SlideInMenu. Closing runs in the reverse order
 * with a 0.3 s gap. show_menu flips at once, before the coroutine finishes.
 */
using UnityEngine;
using System.Collections;

public class swich_view : MonoBehaviour {
	public SlideInMenu _menu_view;
	bool show_menu = true;//メニューのオン
	public void Onclick(GameObject obj)
   	{
		SlideInMenu view = obj.GetComponent<SlideInMenu>();
		if(show_menu){
			StartCoroutine(open(view));
			show_menu = false;
		}else{
			StartCoroutine(close(view));
			show_menu = true;
		}
	}

	IEnumerator open(SlideInMenu view){
		_menu_view.SlideIn();
		yield return new WaitForSeconds(0.4f);
		view.SlideIn();
		yield return 0;
	}
	IEnumerator close(SlideInMenu view){
		view.SlideOut();
		yield return new WaitForSeconds(0.3f);
		_menu_view.SlideOut();
		yield return 0;
	}

}
