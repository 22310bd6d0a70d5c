/*
 * Moves the content back to the local origin when clicked, which resets its scroll position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LitJson;

public class Story_scroll_reset : MonoBehaviour
{
	public RectTransform content;

	public void Onclick(){
		content.localPosition = new Vector3(0, 0, 0);
	}
}
