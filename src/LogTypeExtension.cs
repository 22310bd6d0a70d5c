/*
 * Maps a Unity LogType to a console filter. Error, Assert and Exception all map to Error; an
 * unlisted type returns All.
 */
using UnityEngine;

internal static class LogTypeExtension
{
	internal static GUIConsole.LogFilter GetFilter (this LogType self)
	{
		switch (self) {
		case LogType.Error:
		case LogType.Assert:
		case LogType.Exception:
			return GUIConsole.LogFilter.Error;
		case LogType.Log:
			return GUIConsole.LogFilter.Log;
		case LogType.Warning:
			return GUIConsole.LogFilter.Warning;
		}
		return GUIConsole.LogFilter.All;
	}
}
