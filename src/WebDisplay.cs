using UnityEngine;

/// <summary>
/// Shows a page in a native web view laid over the Unity screen.
/// </summary>
public class WebDisplay : MonoBehaviour {

    WebViewObject webViewObject;
    public GameObject Button;

    /// <summary>
    /// Webviewを閉じる
    /// </summary>
    public void closeWebView () {
        // Hides the view and destroys the GameObject made in OnClick; the next open makes a new one.
        webViewObject.SetVisibility(false);
        Destroy(webViewObject.gameObject);
    }

    /// <summary>
    /// タップされると、指定したWEBURLを開く
    /// </summary>
    public void OnClick (string url) {

        Button.SetActive(true);
		//WebViewObjectのインスタンスを生成
		GameObject Webview = new GameObject("WebViewObject");
		// Each click makes a new GameObject and WebViewObject and overwrites the field;
		// closeWebView destroys the latest one.
		webViewObject = Webview.AddComponent<WebViewObject>();

        webViewObject.Init(
            cb: (msg) =>
            {
            });

        //WebView内にてURLを開く
        webViewObject.LoadURL(url);

        //WebViewのサイズを設定
        webViewObject.SetMargins(Screen.width/ 10, Screen.height/ 6, Screen.width/ 10, (int) (Screen.height/14.5f));

        webViewObject.SetVisibility(true);
    }
    //tos切り替え
    public void tos_swich(){
        OnClick("https://publisher.example/g/otogami/webview/term.php");
    }
}
