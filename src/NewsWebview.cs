/*
 * Creates a web view object at Start and loads the news page into it. Zero margins let it fill the
 * screen, and the callback logs each message the view sends.
 */
using UnityEngine;

public class NewsWebview : MonoBehaviour
{
    WebViewObject webViewObject;

    string url = "http://news.example/";

    void Start()
    {
        webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        webViewObject.Init(
                cb: (msg) =>
                {
                    Debug.Log(msg);
                });
       
        webViewObject.LoadURL(url);
        webViewObject.SetMargins(0, 0, 0, 0);
        webViewObject.SetVisibility(true);
    }
}
