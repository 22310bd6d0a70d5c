/*
 * Turns the UI scroll rect into a paged carousel. After a drag ends, Update eases the first
 * child's anchored position onto a multiple of InfiniteScroll.ItemScale, and the drag recorded in
 * OnEndDrag decides which multiple. Update also turns the position into crrent_world, an index
 * into the child InfiniteScroll's m_itemList. map_jump and icon_jump animate by whole items and
 * are guarded by the public wait flag. Start hands this instance to each child
 * FixedLongPressButton, and the button recorded through CheckPressedStill is told when the drag
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class FixedScrollRect : ScrollRect
{
	//減速ポータブル

	const float POWER = 15f;
	float acceleration = 0;

	/// <summary>
	/// Filled on the first read of infinityScroll. Update reads this field directly, but only after
	/// its AnchoredPosition call has already filled it through the property.
	/// </summary>
	InfiniteScroll _infinityScroll;
	InfiniteScroll infinityScroll
	{
		get
		{
			if (_infinityScroll == null)
			{
				_infinityScroll = GetComponentInChildren<InfiniteScroll>();
			}
			return _infinityScroll;
		}
	}

	RectTransform _rectTransform;

	/// <summary>
	/// Update resets time only on frames when no drag is running and the rect is slow, so time
	/// minus start_time in OnEndDrag is the drag's length in seconds.
	/// </summary>
	float time;
	Vector2 start_Pos;
	float start_time;
	/// <summary>
	/// Only the x part is used. It stays zero until the first drag or jump, and while x is zero
	/// Update moves nothing.
	/// </summary>
	Vector2 acceleration_flick;

	public bool isDrag { get; private set; }

	//ドラック中のスクロール量
	float Velocity
	{
		get
		{
			// On the vertical axis the sign is flipped to match AnchoredPosition, which also
			// negates y.
			return infinityScroll.direction == InfiniteScroll.ScrollDirection.Vertical
				? -velocity.y
				: velocity.x;
		}
	}

	//中のviewportのアンカー
	public float AnchoredPosition
    {
		get
		{
			if (_rectTransform == null)
			{
				_rectTransform = transform.GetChild(0).GetComponent<RectTransform>(); //最初の親を取る
			}
			return infinityScroll.direction == InfiniteScroll.ScrollDirection.Vertical
				? -_rectTransform.anchoredPosition.y
				: _rectTransform.anchoredPosition.x;
		}
		set
		{
			if (_rectTransform == null)
			{
				_rectTransform = transform.GetChild(0).GetComponent<RectTransform>();
			}
			// Writing this property sets the other axis of the child's anchoredPosition to zero.
			if (infinityScroll.direction == InfiniteScroll.ScrollDirection.Vertical)
			{
				_rectTransform.anchoredPosition = new Vector2(0, -value);
			}
			else
			{
				_rectTransform.anchoredPosition = new Vector2(value, 0);
			}
		}
	}

	public int crrent_world;

	private void Update()
	{
		time += Time.deltaTime;


        //都合よく.
        if (Mathf.RoundToInt(AnchoredPosition) > 0)
        {
			// Example with 3 items: a position of 2208 rounds to 1, 1 % 3 = 1, and 3 - 1 gives 2.
			// A position of 6624 gives 3 - 0 = 3, which the next check wraps to 0.
			crrent_world  = Mathf.Abs(_infinityScroll.m_itemList.Count - (Mathf.RoundToInt(AnchoredPosition / 2208) % _infinityScroll.m_itemList.Count));
			
			if(_infinityScroll.m_itemList.Count == crrent_world)
            {
				crrent_world = 0;
            }
        }
        else
        {
			try
			{
				// A position of -2208 gives Abs(-1 % 3) = 1. If the list is empty, the integer
				// modulo throws and the catch leaves crrent_world unchanged.
				crrent_world = Mathf.Abs(Mathf.RoundToInt(AnchoredPosition / 2208) % _infinityScroll.m_itemList.Count);
			}
            catch
            {

            }
        }
        



		// While a finger is down or the scroll axis moves faster than 200 per second, ScrollRect's
		// own inertia runs and time keeps counting.
		if (isDrag || Mathf.Abs(Velocity) > 200)
		{
			return;
		}
		time = 0;

		//ここからめっちゃ一生懸命作った計算やから
		//どうしても自転車を分解して組えなおす的な方法になってしまってる



		//スクロールを左にしてるときと右にしてるときとで動きを変えたい時.
		if (AnchoredPosition < 0)
		{

			//アイコンの大きさで割った余り.
			//とりあえず左寄せになってる.
			float surplus = AnchoredPosition % infinityScroll.ItemScale;


			//5000以上
			if (acceleration_flick.x > 0)
			{

				// In every branch, a flick x of 5000 or more picks the next lower multiple and
				// -5000 or less picks the next higher one. Weaker flicks pick the nearest
				// multiple. Example with ItemScale 100 at -130: the surplus is -30, so a weak
				// flick heads to -100 and a strong positive flick heads to -200.
				if (acceleration_flick.x >= 5000 ||  Mathf.Abs(surplus) > infinityScroll.ItemScale / 2)
				{
					float target = infinityScroll.ItemScale * (AnchoredPosition > 0 ? 1 : -1);
					// Each frame covers a fraction deltaTime * 15 of the remaining gap, about a
					// quarter at 60 frames a second, so the motion eases out.
					AnchoredPosition += (target - surplus) * Time.deltaTime * POWER;
				}
				else
				{
					// Subtracting a negative surplus moves toward the multiple nearer zero.
					AnchoredPosition -= surplus * Time.deltaTime * POWER;
				}
			}

			//-5000以下
			if (acceleration_flick.x < 0)
			{

				if (acceleration_flick.x <= -5000 || Mathf.Abs(surplus) < infinityScroll.ItemScale / 2)
				{
					// An exact half lands in the else branch, so a tie heads away from zero.
					AnchoredPosition -= surplus * Time.deltaTime * POWER;
				}
				else
				{
					float target = infinityScroll.ItemScale * (AnchoredPosition > 0 ? 1 : -1);
					AnchoredPosition += (target - surplus) * Time.deltaTime * POWER;
				}
			}
		}
        else
        {
			float surplus = AnchoredPosition % infinityScroll.ItemScale;


			if (acceleration_flick.x < 0)
			{

				if (acceleration_flick.x <= -5000 || Mathf.Abs(surplus) > infinityScroll.ItemScale / 2)
				{
					float target = infinityScroll.ItemScale * (AnchoredPosition > 0 ? 1 : -1);
					AnchoredPosition += (target - surplus) * Time.deltaTime * POWER;
				}
				else
				{
					AnchoredPosition -= surplus * Time.deltaTime * POWER;
				}
			}

			//5000以上
			if (acceleration_flick.x > 0)
			{

				if (acceleration_flick.x >= 5000 || Mathf.Abs(surplus) < infinityScroll.ItemScale / 2)
				{
					AnchoredPosition -= surplus * Time.deltaTime * POWER;
				}
				else
				{
					float target = infinityScroll.ItemScale * (AnchoredPosition > 0 ? 1 : -1);
					AnchoredPosition += (target - surplus) * Time.deltaTime * POWER;
				}
			}
		}




	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);

		//ドラックが始まったら位置と時間を入れる.
		start_Pos = eventData.pressPosition;
		// This stores the running time so OnEndDrag can compute the elapsed seconds.
		start_time = time;
		isDrag = true;


	}

	public override void OnEndDrag(PointerEventData eventData)
    {
		base.OnEndDrag(eventData);

		//accelerationは加速度。
		//始まりから終わりの位置まで割る経過時間(２乗)で求めた加速度
		acceleration_flick = (start_Pos - eventData.position) / Mathf.Pow(time - start_time, 2);

		//シンプルに位置移動が小さいとき
        if (Vector2.Distance(start_Pos, eventData.position) < 50)
        {
			//加速度を強めかかけていれば１かける
			//そうでなければ-1をかける.
			if (acceleration_flick.x > 0)
			{
				// A move under 50 pixels becomes a unit vector with the same x sign (zero counts
				// as negative). That stays far below 5000, so Update snaps to the nearest item.
				acceleration_flick = new Vector2(1, 0);
			}
			else
			{
				acceleration_flick = new Vector2(-1, 0);
			}
		}

		isDrag = false;

		// The button recorded by CheckPressedStill during this drag gets the release position, and
		// then the record is cleared.
		if (pressedButton)
		{
			pressedButton.EndPress(eventData.position);
		}
		pressedButton = null;
	}

	/// <summary>
	/// True when idle. The jump methods clear it, and the animation sets it back when it finishes.
	/// </summary>
	public bool wait = true;

	IEnumerator StartAnimation(int move) //moveは移動するアイコンの数
	{
		if(move > 0)
        {
			// A unit flick makes Update snap to the nearest item once the animation stops writing.
			acceleration_flick = new Vector2(1, 0);
        }
        else
        {
			acceleration_flick = new Vector2(-1, 0);
		}
		
		float startTime = Time.time;
		float startposition = AnchoredPosition;
		float duration = 0.5f;//アニメーションのデュレーションを0.5sec指定
		float target = move * infinityScroll.ItemScale; //移動する向きと大きさ

		// The loop exits without writing the exact end value, so Update's nearest-item snap closes
		// the remaining gap.
		while (Time.time - startTime < duration)
		{
			// Example: with move 2 and ItemScale 100, at 0.25 s the position is start + 100.
			AnchoredPosition = startposition + target * (Time.time - startTime) / duration;//値を渡してる
			yield return 0;
		}

		wait = true;
	}

	public void map_jump(int move)
    {
        if (wait)
        {
			wait = false;
			// map_jump(1) lowers the position by one ItemScale.
			StartCoroutine(StartAnimation(-move));
		}
    }
	public void icon_jump(int move)
	{
		if (wait)
		{
			wait = false;
			// Example: with crrent_world 0, icon_jump(2) moves by -2 items.
			StartCoroutine(StartAnimation(-(move - crrent_world)));
		}
	}
	

	protected override void Start()
	{
		base.Start();

		//LPBを拾ってscrollに自分をいれる
		foreach (FixedLongPressButton button in GetComponentsInChildren<FixedLongPressButton>())
		{
			// Only buttons that are active at Start are found, since inactive children are
			// skipped.
			button.scroll = this;
		}
	}

	[SerializeField] FixedLongPressButton pressedButton;

	public bool CheckPressedStill(FixedLongPressButton button)
	{
		// The latest caller is kept even when no drag is running, and it gets EndPress at the next
		// drag end.
		pressedButton = button;
		if (isDrag)
		{
			return true;
		}
		return false;
	}
}
