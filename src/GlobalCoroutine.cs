/*
 * Runs a coroutine on a new GameObject, created for each call and destroyed when the coroutine
 * ends.
 */
using UnityEngine;
using System.Collections;

//
// GlobalCoroutine.Go (MyCoroutineMethod());
//

public class GlobalCoroutine : MonoBehaviour
{
	public static void Go (IEnumerator coroutine)
	{
		GameObject g = new GameObject ();
		g.name = "GlobalCoroutine";
		GlobalCoroutine my = g.AddComponent<GlobalCoroutine> ();
		if (my != null) {
			my.StartCoroutine (my.Do (coroutine));
		}
	}

	IEnumerator Do (IEnumerator src)
	{
		// Advances src once per frame; the values it yields are ignored.
		while (src.MoveNext()) {
			yield return null;
		}
		Destroy (gameObject);
	}
}
