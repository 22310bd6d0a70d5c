/*
 * A ScrollRect that tracks whether a drag is running. Start hands this instance to each active
 * child LongPressButton. The button that last called CheckPressedStill gets EndPress with the
 * release position when the drag ends, and then the record is cleared. Unlike FixedScrollRect, it
 * does no snapping.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LongScrollRect : ScrollRect
{
	public bool isDrag { get; private set; }

	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		isDrag = true;
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		isDrag = false;

		if (pressedButton)
		{
			pressedButton.EndPress(eventData.position);
		}
		pressedButton = null;
	}

	protected override void Start()
	{
		base.Start();

		//小さいボタンを入れてる.
		foreach (LongPressButton button in GetComponentsInChildren<LongPressButton>())
		{
			button.scroll = this;
		}
	}

	[SerializeField] LongPressButton pressedButton;

	public bool CheckPressedStill(LongPressButton button)
	{
		pressedButton = button;
		if (isDrag)
		{
			return true;
		}
		return false;
	}
}
