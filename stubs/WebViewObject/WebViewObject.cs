// Plain stand-in for the web-view plugin's WebViewObject, written for this project from the
// scripts' calls. A web view is not rebuilt: it keeps the page URL, margins and visibility it is
// given, and shows nothing.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public string url { get; private set; }
    /// <summary>Left, top, right, bottom.</summary>
    public int[] margins { get; private set; }
    public bool visibility { get; private set; }

    /// <summary>No page runs here, so cb is never called.</summary>
    public void Init(Action<string> cb)
    {
    }

    public void LoadURL(string url)
    {
        this.url = url;
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        margins = new[] { left, top, right, bottom };
    }

    public void SetVisibility(bool v)
    {
        visibility = v;
    }
}
