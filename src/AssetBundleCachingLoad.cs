using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャッシュBundleでアセットを読み込む
/// </summary>

public static class AssetBundleCachingLoad
{
	//ローカルキャッシュデータ
	private static Dictionary<string, AssetBundleRef> dictAssetBundleRefs;

	static AssetBundleCachingLoad()
	{
		dictAssetBundleRefs = new Dictionary<string, AssetBundleRef>();
	}

	public static AssetBundle getAssetBundle(string url, int version)//アセットバンドルの先読み取得
	{
		// The key is the URL with the version appended, so the same URL at another version is
		// cached separately, and "a/b" at version 1 and "a/b1" at version 0 share a key.
		string keyname = url + version.ToString();
		AssetBundleRef abRef;
		if (dictAssetBundleRefs.TryGetValue(keyname, out abRef))
		{
			return abRef.assetBundle;
		}
		// Returns null for a bundle this class never loaded, even if Unity's disk cache holds it.
		return null;
	}

	/// <summary>
	/// アセットバンドルのextractを用いて、AssetBundle経由からAudioSourceに音声データをセットします。
	/// </summary>
	/// <param name="_AudioSource">セット先</param>
	/// <param name="BundleURL">URL</param>
	/// <param name="AssetName">アセット名</param>
	/// <param name="version">バージョン</param>
	public static void CallLoadAudioe(AudioSource _AudioSource, string BundleURL, string AssetName, int version, MonoBehaviour instance)
	{
		// The coroutine runs on the caller's MonoBehaviour, so it stops if that object is disabled
		// or destroyed.
		instance.StartCoroutine(LoadAudio(_AudioSource, BundleURL, AssetName, version, instance));
	}

	private static IEnumerator LoadAudio(AudioSource _AudioSource, string BundleURL, string AssetName, int version, MonoBehaviour instance)
	{
		while (!Caching.ready)
		{
			yield return null;
		}

		string keyName = BundleURL + version.ToString();//Key作成

		// Two loads of one key that start before either finishes both take the download branch;
		// the bundle that finishes first is the one cached.
		if (dictAssetBundleRefs.ContainsKey(keyName))
		{//キャッシュ済みのとき
			AssetBundle bundle = getAssetBundle(BundleURL, version);
			// The clip is null when the bundle has no asset of that name or the asset is not an
			// AudioClip.
			_AudioSource.clip = bundle.LoadAsset(AssetName) as AudioClip;
		}
		else
		{
			using (WWW www = WWW.LoadFromCacheOrDownload(BundleURL, version))//非同期読み込み
			{
				yield return www;
				if (www.error != null)
				{
					// The exception ends only this coroutine, and the AudioSource keeps its
					// earlier clip.
					throw new UnityException("WWW download had an error" + www.error);
				}

				AssetBundle bundle = www.assetBundle;
				_AudioSource.clip = bundle.LoadAsset(AssetName) as AudioClip;

				//キャッシュ追加
				AssetBundleRef abRef = new AssetBundleRef(BundleURL, version);
				abRef.assetBundle = bundle;
				// The bundle is cached only after the asset is read, so a throw while loading
				// leaves nothing cached.
				if (!dictAssetBundleRefs.ContainsKey(keyName))
					dictAssetBundleRefs.Add(keyName, abRef);

			}
		}
	}

	/// <summary>
	///アセットバンドルのextractを用いて、AssetBundle経由からpngを取り出し、UIのImage経由貼りつけ
	/// </summary>
	/// <param name="_image">UIImageコンポーネント</param>
	/// <param name="BundleURL">URL</param>
	/// <param name="AssetName">アセット名</param>
	/// <param name="version">バージョン</param>
	public static void CallLoadSprite(Image _image, string BundleURL, string AssetName, int version, MonoBehaviour instance)
	{
		instance.StartCoroutine(LoadSprite(_image, BundleURL, AssetName, version, instance));
	}

	private static IEnumerator LoadSprite(Image _image, string BundleURL, string AssetName, int version, MonoBehaviour instance)
	{
		// Wait for the Caching system to be ready
		while (!Caching.ready)
			yield return null;

		string keyName = BundleURL + version.ToString();//Key作成

		if (dictAssetBundleRefs.ContainsKey(keyName))
		{//キャッシュ済みのとき
			AssetBundle bundle = getAssetBundle(BundleURL, version);
			// Sprites are looked up by the asset name plus ".png", so callers pass the bare name.
			_image.sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", AssetName));
		}
		else
		{
			// Start a download of the given URL
			using (WWW www = WWW.LoadFromCacheOrDownload(BundleURL, version))
			{//非同期読み込み
				yield return www;
				if (www.error != null)
				{
					throw new UnityException("WWW download had an error" + www.error);
				}

				AssetBundle bundle = www.assetBundle;
				_image.sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", AssetName));

				//キャッシュ追加
				AssetBundleRef abRef = new AssetBundleRef(BundleURL, version);
				abRef.assetBundle = bundle;
				if (!dictAssetBundleRefs.ContainsKey(keyName))
					dictAssetBundleRefs.Add(keyName, abRef);
			}
		}
	}

	/// <summary>
	/// アセットバンドルを先読みしてキャッシュに追加します。
	/// </summary>
	/// <param name="BundleURL">URL</param>
	/// <param name="AssetName">アセット名</param>
	/// <param name="version">バージョン</param>
	/// <returns></returns>
	public static IEnumerator flie_downloader(string BundleURL, string AssetName, int version)
	{
		string keyName = BundleURL + version.ToString();//Key作成
		// The check runs before waiting on Caching.ready, so a bundle already in memory returns at
		// once.
		if (dictAssetBundleRefs.ContainsKey(keyName))
		{//キャッシュ済みのとき
			yield break;
		}

		while (!Caching.ready)
			yield return null;

		// Start a download of the given URL
		using (WWW www = WWW.LoadFromCacheOrDownload(BundleURL, version))
		{//非同期読み込み
			while (!www.isDone)
			{
				// Yielding 0 waits one frame, like yielding null.
				yield return 0;
			}
			if (www.error != null)
			{
				throw new UnityException("WWW download had an error" + www.error);
			}

			//ダウンロード終了
			AssetBundle bundle = www.assetBundle;

			//キャッシュ追加
			AssetBundleRef abRef = new AssetBundleRef(BundleURL, version);
			abRef.assetBundle = bundle;
			if (!dictAssetBundleRefs.ContainsKey(keyName))
				dictAssetBundleRefs.Add(keyName, abRef);

		}
	}

	private class AssetBundleRef
	{
		public AssetBundle assetBundle;
		public int version;
		public string url;

		public AssetBundleRef(string strUrlIn, int intVersionIn)
		{
			url = strUrlIn;
			version = intVersionIn;
		}
	}
}
