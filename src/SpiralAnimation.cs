/*
 * Spins a set of items outward from the centre along spirals when it starts, then snaps each to
 * the place it had at Start. OnEnd spirals them back in and then plays the outward spiral again.
 * Positions are recorded only in Start, so the items' scene positions are their resting points.
 * Itemlist may hold at most six entries, the size of ItemPosition and radian.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpiralAnimation : MonoBehaviour
{
	public GameObject[] Itemlist;
	private Vector3[] ItemPosition = new Vector3[6];
	/// <summary>
	/// Final angle per item in radians, all negative; item 0 makes two full turns and item 5 about
	/// 1.17.
	/// </summary>
	private List<float> radian = new List<float>(){ -(2*Mathf.PI*2), -(2*Mathf.PI*1.833f), -(2*Mathf.PI*1.666f), -(2*Mathf.PI*1.5f), -(2*Mathf.PI*1.333f), -(2*Mathf.PI*1.167f)};
	public float r = 300;
	public AnimationCurve animCurve = AnimationCurve.Linear(0, 0, 1, 1);
	public float duration;
	
	public void Start(){
		for(int i = 0; i < Itemlist.Length; i++){
			ItemPosition[i] = Itemlist[i].transform.localPosition;
		}
		StartCoroutine (StartAnimation ());
	}
	
	public void OnEnd(){
		StartCoroutine (EndAnimation ());
	}
	
	private IEnumerator StartAnimation(){
    	var startTime = Time.time;
        while ((Time.time - startTime) < duration) {
        	for(int i = 0; i < Itemlist.Length; i++){
        		// At progress p the radius is r·p and the angle is radian[i]·p; with r = 300, item
        		// 0 reaches angle -4π at p = 1, which places it at (0, 300).
        		float rsin = r * ((Time.time - startTime) / duration) * Mathf.Sin(radian[i] * ((Time.time - startTime) / duration));
        		float rcos = r * ((Time.time - startTime) / duration) * Mathf.Cos(radian[i] * ((Time.time - startTime) / duration));
        		Itemlist[i].transform.localPosition = new Vector3(rsin, rcos);
        	}
            yield return 0;
        }
            for(int i = 0; i < Itemlist.Length; i++){
            	Itemlist[i].transform.localPosition = ItemPosition[i];
            }
    }
	
	private IEnumerator EndAnimation(){
    	var startTime = Time.time;
        while ((Time.time - startTime) < duration) {
        	for(int i = 0; i < Itemlist.Length; i++){
        		float rsin = r * (1 - ((Time.time - startTime) / duration)) * Mathf.Sin(radian[i] * (1 - ((Time.time - startTime) / duration)));
        		float rcos = r * (1 - ((Time.time - startTime) / duration)) * Mathf.Cos(radian[i] * (1 - ((Time.time - startTime) / duration)));
        		Itemlist[i].transform.localPosition = new Vector3(rsin, rcos);
        	}
            yield return 0;
        }
        StartCoroutine (StartAnimation ());
    }
}
