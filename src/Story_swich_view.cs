/*
 * Toggles a pair of sliding panels. The first click slides the chapter view in and, 0.4 seconds
 * later, the clicked panel; the next click slides the panel out and then the chapter view 0.3
 * seconds after.
 */
using UnityEngine;
using System.Collections; 
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LitJson;

public class Story_swich_view : MonoBehaviour
{
	public SlideInMenu _Chapter_view;
	private bool show_menu = true;

	public void Onclick(GameObject obj){
		var view = obj.GetComponent<SlideInMenu>();
		if (show_menu == true) {
			StartCoroutine(open(view));
			show_menu = false;
		}
		else{
			StartCoroutine(close(view));
			show_menu = true;
		}
	}
	
	private IEnumerator open(SlideInMenu view){
		_Chapter_view.SlideIn();
		yield return new WaitForSeconds (0.4f);
		view.SlideIn();
		yield return 0;
	}
	
	private IEnumerator close(SlideInMenu view){
		view.SlideOut();
		yield return new WaitForSeconds (0.3f);
		_Chapter_view.SlideOut();
		yield return 0;
	}
}
