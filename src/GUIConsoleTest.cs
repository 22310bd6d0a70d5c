/*
 * Debug buttons in a column 100 wide down the right screen edge. Each sends one log type through
 * Debug and bumps a shared counter.
 */
using System;
using UnityEngine;

public class GUIConsoleTest : MonoBehaviour {
	private int _debugCount = 0;
	private void OnGUI ()
	{
		if (GUI.Button(new Rect(Screen.width - 100, 0, 100, 100), "Log"))
		{
			Debug.Log("Log:" + this._debugCount);
			this._debugCount++;
		}
		
		if (GUI.Button(new Rect(Screen.width - 100, 100, 100, 100), "Warning"))
		{
			Debug.LogWarning("Log:" + this._debugCount);
			this._debugCount++;
		}
		
		if (GUI.Button(new Rect(Screen.width - 100, 200, 100, 100), "Error"))
		{
			Debug.LogError ("Log:" + this._debugCount);
			this._debugCount++;
		}
		
		if (GUI.Button(new Rect(Screen.width - 100, 300, 100, 100), "Exception"))
		{
			// This one logs an empty Exception without the counter, but the count still rises.
			Debug.LogException (new Exception());
			this._debugCount++;
		}
	}
}
