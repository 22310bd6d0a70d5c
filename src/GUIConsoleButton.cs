/*
 * Draws an IMGUI button in _buttonRect whose label shows the console's isShow state; clicking
 * toggles Show and Hide.
 */
using UnityEngine;

public class GUIConsoleButton : MonoBehaviour
{
	public GUIConsole console;

	[SerializeField] private Rect _buttonRect = new Rect(0, 0, 100, 100);

	//----------------------------------------- MonoBehaviour
	private void Awake ()
	{
		// Falls back to a GUIConsole on the same GameObject. If none is found, OnGUI draws
		// nothing.
		if (this.console == null) {
			this.console = GetComponent<GUIConsole>();
		}
	}

	private void OnGUI ()
	{
		if (this.console != null) {
			var label = string.Format("Console:{0}", console.isShow);
			if(GUI.Button(_buttonRect, label)){
				if(console.isShow){
					console.Hide();
				}else{
					console.Show();
				}
			}
		}
	}
}
