/*
 * Text colour per log filter: white, yellow or red. Any other filter, such as All, falls back to
 * white.
 */
using UnityEngine;

internal static class LogFilterExtension
{
	internal static Color GetContentColor (this GUIConsole.LogFilter self)
	{
		switch (self) {
		case GUIConsole.LogFilter.Log:
			return Color.white;
		case GUIConsole.LogFilter.Warning:
			return Color.yellow;
		case GUIConsole.LogFilter.Error:
			return Color.red;
		}
		return Color.white;
	}
}
