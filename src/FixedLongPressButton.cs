using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A button inside a FixedScrollRect. A press held for pressTime without a drag of the scroll
/// fires onLongPress; a drag takes the press over, and the scroll ends it with EndPress.
/// </summary>
public class FixedLongPressButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public FixedScrollRect scroll;
	public float pressTime = 0.5f;
	public UnityEvent onLongPress = new UnityEvent();

	bool isPressed;

	public void OnPointerDown(PointerEventData eventData)
	{
		isPressed = true;
		StopAllCoroutines();
		StartCoroutine(Press());
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		isPressed = false;
	}

	public void EndPress(Vector2 position)
	{
		isPressed = false;
	}

	IEnumerator Press()
	{
		float time = 0;
		while (isPressed)
		{
			//ドラッグ中ならスクロールに任せる.
			if (scroll.CheckPressedStill(this))
			{
				yield break;
			}
			if (time >= pressTime)
			{
				isPressed = false;
				onLongPress.Invoke();
				yield break;
			}
			yield return null;
			time += Time.deltaTime;
		}
	}
}
