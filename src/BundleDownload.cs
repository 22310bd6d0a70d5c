/*
 * Shows a loading screen while it fetches the assets the game needs before the title can be
 * tapped: three sets of 41 numbered textures, one sound per entry of the bundled music list after
 * the first, and a tutorial movie if it is not on disk. Each download runs as a coroutine through
 * AssetBundleCachingLoad.flie_downloader and is awaited before the next starts, so the label and
 * slider show one item at a time. Start clears the label and launches _Start. When _Start
 * finishes, the loading overlay and slider are hidden and TapStart is shown.
 */
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using LitJson;

public class BundleDownload : MonoBehaviour
{
    public PATH_DATA _PATH_DATA;
	public GameObject nowloading;
	public Text loadtext;
	public GameObject TapStart;
	private AssetBundle bundle;
	public Slider _Slider;
	/// <summary>
	/// Count of numbered textures per set; each of the three loops fetches indexes 1 to this value
	/// inclusive.
	/// </summary>
	private int OtogamiNum = 41;
	
	private void Start(){
		loadtext.text = string.Empty;
		StartCoroutine(_Start());
	}
	
	public IEnumerator _Start(){
		nowloading.SetActive(true);
		// When the saved version entry reads empty, the cache is cleaned and then the version is
		// written, so a later start that finds the entry skips the clean.
		if(Save_Json.FileLoad("version") == string.Empty){
            yield return Caching.CleanCache();
            Dictionary<string, string> json = new Dictionary<string, string>(){{"version", "1.1.3"}};
            Save_Json.FileWrite("version", JsonMapper.ToJson(json));
        }
		
		for(int i = 1; i <= OtogamiNum; i++){
			loadtext.text = "データダウンロード中...\n" + i + "/" + OtogamiNum;
			// Progress for item i of 41; for i = 20 the slider reads 20/41, about 0.49.
			_Slider.value = (float)i / (float)OtogamiNum;
			yield return (StartCoroutine(AssetBundleCachingLoad.flie_downloader(_PATH_DATA.Tex_Otogami_Icon + i, string.Empty + i, 0)));
		}
		for(int i = 1; i <= OtogamiNum; i++){
			loadtext.text = "データダウンロード中...\n" + i + "/" + OtogamiNum;
			_Slider.value = (float)i / (float)OtogamiNum;
			yield return (StartCoroutine(AssetBundleCachingLoad.flie_downloader(_PATH_DATA.Tex_Otogami_Thum + i, string.Empty + i, 0)));
		}
		for(int i = 1; i <= OtogamiNum; i++){
			loadtext.text = "データダウンロード中...\n" + i + "/" + OtogamiNum;
			_Slider.value = (float)i / (float)OtogamiNum;
			yield return (StartCoroutine(AssetBundleCachingLoad.flie_downloader(_PATH_DATA.Tex_Otogami_recipe + i, string.Empty + i, 0)));
		}
		TextAsset textAsset = (TextAsset)Resources.Load("Database/music_data");
        JsonData music_data = JsonMapper.ToObject(textAsset.text);
		
		// Element 0 is "test_", which MusicManager plays from Resources, so it is not counted or downloaded.
		for(int i = 1; i < music_data.Count; i++){
			loadtext.text = "データダウンロード中...\n" + i + " / " + (music_data.Count - 1);
			_Slider.value = (float)i / (float)(music_data.Count - 1);
			yield return (StartCoroutine(AssetBundleCachingLoad.flie_downloader(_PATH_DATA.Sounds + music_data[i], string.Empty + music_data[i], 0)));
		}
		
		string path = Application.persistentDataPath + "/Tutorial.mp4";
		// The movie is fetched only when the file is missing, and movie_Download then drives the
		// slider from its own progress.
		if(!File.Exists(path)){
			loadtext.text = "データダウンロード中...\n(0/1)";
			yield return (StartCoroutine(movie_Download()));
		}

		nowloading.SetActive(false);
		loadtext.text = string.Empty;
		TapStart.SetActive(true);
		_Slider.gameObject.SetActive(false);
	}
	
	private IEnumerator movie_Download(){
    	WWW www = new WWW ("https://game.example/resource/tutorial/Tutorial.mp4");
      	while (!www.isDone) {
			_Slider.value = www.progress;
			yield return null;
		}
    	// On error nothing is written, so the file is still missing and the next start tries
    	// again.
    	if( !string.IsNullOrEmpty(www.error) ) {
       		print( www.error );
       	}else{
      		File.WriteAllBytes( Application.persistentDataPath + "/Tutorial.mp4", www.bytes);
       	}
       	www.Dispose();
	}
}
