// Stand-in for the UniWebView plugin (a native web view): nothing is drawn. Load fetches the page
// through HttpClient (which honours HttpClient.DefaultProxy) and reports on the next frame whether it
// loaded; with no network (Application.internetReachability) the load fails. While the view is shown,
// the back key (Escape) asks OnWebViewShouldClose, and closes the view if the answer is yes.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

    public event LoadCompleteDelegate OnLoadComplete;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;

    /// <summary>The page that Load opens.</summary>
    public string url;

    public bool autoShowWhenLoadComplete;

    /// <summary>Whether the view is on screen.</summary>
    public bool shown { get; private set; }

    public void Load()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            EngineLoop.RunOnMainThread(() => LoadFinished(false, "The Internet connection appears to be offline."));
            return;
        }
        EngineLoop.WaitFor(Fetch(url));
    }

    private async Task Fetch(string page)
    {
        bool success = false;
        string error = null;
        try
        {
            using (var client = new HttpClient(new HttpClientHandler { Proxy = HttpClient.DefaultProxy, UseProxy = true }))
            using (var answer = await client.GetAsync(page))
            {
                success = answer.IsSuccessStatusCode;
                if (!success) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
            }
        }
        catch (Exception e)
        {
            error = e.Message;
        }
        EngineLoop.RunOnMainThread(() => LoadFinished(success, error));
    }

    private void LoadFinished(bool success, string errorMessage)
    {
        if (this == null) return;
        Debug.Log("UniWebView " + url + (success ? " loaded" : " failed: " + errorMessage));
        if (success && autoShowWhenLoadComplete) Show();
        OnLoadComplete?.Invoke(this, success, errorMessage);
    }

    public void Show()
    {
        shown = true;
        Debug.Log("UniWebView shows " + url);
    }

    public void Hide()
    {
        shown = false;
        Debug.Log("UniWebView hidden");
    }

    /// <summary>No toolbar is drawn here.</summary>
    public void HideToolBar(bool animate)
    {
    }

    void Update()
    {
        if (shown && Input.GetKeyDown(KeyCode.Escape) && (OnWebViewShouldClose == null || OnWebViewShouldClose(this)))
        {
            Hide();
            Destroy(this);
        }
    }
}
