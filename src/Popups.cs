/*
 * Plays one scale tween to open the popup and another to close it, and records in state which of
 * them finished last. Start sets up both tweens on this GameObject and subscribes to their end
 * events. Until one ends, state reads Open, the enum's zero value.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// ポップアップ共通
/// </summary>
public class Popups : MonoBehaviour
{
	public TweenScale open;
	public TweenScale close;

    public Popups.State state{get; private set;}

    void Start(){
        open.Setup(gameObject);
        open.scaleEndAsObservable.Subscribe(_ => state = State.Open);

        close.Setup(gameObject);
        close.scaleEndAsObservable.Subscribe(_ => state = State.Close);
    }

	/// <summary>
	/// 開く
	/// </summary>
	public void Open()
	{
		open.Play();
	}

	/*! 開く（アルファ無し）*/
	public void OtherOpen()
	{
		open.Play();
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		close.Play();
        
	}

    public enum State : int{
        Open,
        Close,
        UnUsed
    }
}
