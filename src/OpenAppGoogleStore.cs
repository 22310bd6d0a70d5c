using UnityEngine;

public class OpenAppGoogleStore : MonoBehaviour {
	/// <summary>
	/// Opens the store page through the market scheme, which needs a store app on the device.
	/// </summary>
	public void Onclick(){
       Application.OpenURL("market://details?id=YOUR_APP_PACKAGE_ID");
    }
}
