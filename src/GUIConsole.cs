using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On-screen debug console: collects every log message and, while shown, lists them below the
/// GUIConsoleButton, each in the color of its filter.
/// </summary>
public class GUIConsole : MonoBehaviour
{
	public enum LogFilter
	{
		All,
		Log,
		Warning,
		Error
	}

	private const float LINE_HEIGHT = 20;

	private readonly List<KeyValuePair<LogType, string>> _logs = new List<KeyValuePair<LogType, string>>();

	public bool isShow { get; private set; }

	public void Show ()
	{
		this.isShow = true;
	}

	public void Hide ()
	{
		this.isShow = false;
	}

	//----------------------------------------- MonoBehaviour
	private void Awake ()
	{
		Application.logMessageReceived += this.OnLogMessage;
	}

	private void OnDestroy ()
	{
		Application.logMessageReceived -= this.OnLogMessage;
	}

	private void OnLogMessage (string condition, string stackTrace, LogType type)
	{
		this._logs.Add(new KeyValuePair<LogType, string>(type, condition));
	}

	private void OnGUI ()
	{
		if (!this.isShow) {
			return;
		}
		// The newest messages that fit below the 100 px button are drawn, oldest first.
		int lines = (int)((Screen.height - 100) / LINE_HEIGHT);
		int first = System.Math.Max(0, this._logs.Count - lines);
		for (int i = first; i < this._logs.Count; i++) {
			GUI.contentColor = this._logs[i].Key.GetFilter().GetContentColor();
			GUI.Label(new Rect(0, 100 + (i - first) * LINE_HEIGHT, Screen.width, LINE_HEIGHT), this._logs[i].Value);
		}
	}
}
