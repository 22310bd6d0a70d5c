/*
 * Each Onoff call flips the flavor object between active and inactive.
 */
using UnityEngine;

public class flavor_onoff : MonoBehaviour {
	public GameObject flavor;
	public void Onoff(){
		if (flavor.active) {
			flavor.SetActive(false);
		}
		else {
			flavor.SetActive(true);
		}
	}
}
