/*
 * Slides the attached UI element by one fixed distance and back, horizontally or vertically, along
 * an animation curve over duration seconds. Start records the starting local position as the out
 * position and derives the in positions from it, so it must run before any slide is requested.
 * Each slide writes the position every frame, then sets the exact end point when the time is up.
 */
using UnityEngine;
using System.Collections;

public class SlideInMenu : MonoBehaviour {
	
	private Vector3 inPosition;
	private Vector3 outPosition;
	
	private Vector3 inPositionVertical;
	private Vector3 outPositionVertical;
	
	public AnimationCurve animCurve = AnimationCurve.Linear(0, 0, 1, 1); // アニメーションカーブ変数宣言
    public float duration = 1f; // 動作スピード(秒)
    /// <summary>
    /// Slide distances in local units: horizontal slides move 2208 to the left, vertical ones 1242
    /// up.
    /// </summary>
    private float width = 2208;
    private float hight = 1242;
    
    void Start () {
		outPosition = transform.localPosition;
		inPosition = outPosition - new Vector3(width, 0, 0);
		
		outPositionVertical = transform.localPosition;
		inPositionVertical = outPosition + new Vector3(0, hight, 0);
	}
	
	public void SlideIn () {
		StartCoroutine(StartSlideHorizontal (true));
	}
	
	public void SlideOut () {
		StartCoroutine(StartSlideHorizontal (false));
	}
	
		public void SlideInVertical () {
		StartCoroutine(StartSlideVertical (true));
	}
	
	public void SlideOutVertical () {
		StartCoroutine(StartSlideVertical (false));
	}
	
	// 横
	IEnumerator StartSlideHorizontal (bool isSlideIn) {
        var startTime = Time.time;
        
        if (isSlideIn) {
            while ((Time.time - startTime) < duration) {
                // From an out position of (0,0,0) with the linear curve, halfway through x is
                // -1104, and the slide ends at -2208.
                transform.localPosition = outPosition - new Vector3(width, 0, 0) * animCurve.Evaluate((Time.time - startTime) / duration );
                yield return 0;
            }
        	transform.localPosition = outPosition - new Vector3(width, 0, 0);
        }
            else {
            while ((Time.time - startTime) < duration) {
                // Slide out always starts from the in position, so calling it before a slide in
                // makes the element jump there first.
                transform.localPosition = inPosition + new Vector3(width, 0, 0) * animCurve.Evaluate((Time.time - startTime) / duration );
                yield return 0;
            }
            transform.localPosition = inPosition + new Vector3(width, 0, 0);
        }
    }
    
    // 縦
    IEnumerator StartSlideVertical (bool isSlideIn) {
        var startTime = Time.time;
        
        if (isSlideIn) {
            while ((Time.time - startTime) < duration) {
                // Slide in moves up by hight from the recorded position, and slide out moves back
                // down from the in position.
                transform.localPosition = outPositionVertical + new Vector3(0, hight, 0) * animCurve.Evaluate((Time.time - startTime) / duration );
                yield return 0;
            }
            transform.localPosition = outPositionVertical + new Vector3(0, hight, 0);
        }
            else {
            while ((Time.time - startTime) < duration) {
                transform.localPosition = inPositionVertical - new Vector3(0, hight, 0) * animCurve.Evaluate((Time.time - startTime) / duration );
                yield return 0;
            }
            transform.localPosition = inPositionVertical - new Vector3(0, hight, 0);
        }
    }
}
