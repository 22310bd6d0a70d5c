/*
 * Posts a form carrying user_id to the given URL, with request headers read from PlayerPrefs, and
 * shows nowLoading while the request runs. Progress is printed each frame and any error is printed
 * at the end; then the request is disposed and the overlay hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Download_PostReqest : MonoBehaviour {
	public GameObject nowLoading;
	public IEnumerator flie_downloader(string url,string save_directory) {
		nowLoading.SetActive(true);

		Dictionary<string, string> headers = new Dictionary<string, string>();
		// Each header falls back to its default when PlayerPrefs has no stored value, so the
		// request is built even before any value has been saved.
		headers.Add ("user_id", PlayerPrefs.GetString ("user_id", "1"));
		headers.Add ("device_token", PlayerPrefs.GetString ("device_token", ""));
		headers.Add ("app_version", PlayerPrefs.GetString ("app_version", "1.0.0"));
		headers.Add ("data_version", PlayerPrefs.GetString ("data_version", "1.0.0"));
		headers.Add ("common_key", PlayerPrefs.GetString ("common_key", ""));

		WWWForm form = new WWWForm ();
		form.AddField ("user_id", PlayerPrefs.GetString ("user_id", "1"));
		byte[] rawData = form.data;
		WWW www = new WWW(url,rawData,headers);



		while(!www.isDone) {
			// Prints progress as a whole percent rounded up, so a progress of 0.374 prints 38.
			print(Mathf.CeilToInt(www.progress * 100));
			yield return null;
		}
		// An error is only printed; the overlay is hidden either way.
		if(!string.IsNullOrEmpty(www.error)) {
			print(www.error);
		} 
		www.Dispose();

		
		nowLoading.SetActive(false);
	}
}
