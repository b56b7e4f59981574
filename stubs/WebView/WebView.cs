// Stand-in for the WebView plugin's WebView (native web view not available here): keeps the URL it was asked to
// show, loads the page (through WWW) and gives its text (Text), and raises its callback with messages the page sends
// (Receive, PressCloseButton); nothing is drawn.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class WebView
{
    static WebView instance;

    public static WebView Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new WebView();
            }
            return instance;
        }
    }

    // Raised with (key, value) for each message the page sends, e.g. ("close", "").
    public event Action<string, string> callback;

    public string Url { get; private set; }
    public bool IsOpen { get; private set; }
    public bool HasCloseButton { get; private set; }

    WWW page;

    // The text that the open page shows (its markup dropped), once it has loaded; null else.
    public string Text
    {
        get { return IsOpen && page != null && page.isDone ? Regex.Replace(page.text, "<[^>]*>", string.Empty) : null; }
    }

    public void Initialize()
    {
        Url = null;
        IsOpen = false;
        HasCloseButton = false;
    }

    public void UseCloseButton()
    {
        HasCloseButton = true;
    }

    public void Open(string url)
    {
        Url = url;
        page = new WWW(url);
        IsOpen = true;
        Debug.Log("WebView.Open: " + url);
    }

    public void Close()
    {
        IsOpen = false;
    }

    public void Release()
    {
        IsOpen = false;
        callback = null;
        if (instance == this)
        {
            instance = null;
        }
    }

    // The page (or whoever plays its part) sends a message to the game.
    public void Receive(string key, string value)
    {
        if (IsOpen && callback != null)
        {
            callback(key, value ?? string.Empty);
        }
    }

    // The close button added by UseCloseButton sends "close".
    public void PressCloseButton()
    {
        if (HasCloseButton)
        {
            Receive("close", string.Empty);
        }
    }
}
