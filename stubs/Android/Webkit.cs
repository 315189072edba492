// Stand-in for Android's WebView (Android.Webkit, Android.Widget, Android.Net.Http). It is no browser:
// it fetches and renders nothing, keeps the URL it shows and its history, and tells its WebViewClient
// when a page starts and finishes.
using System.Collections.Generic;
using Android.Graphics;
using Android.Net.Http;
using Android.Views;
using Android.Widget;

namespace Android.Webkit
{
    public class WebView : AbsoluteLayout
    {
        readonly List<string> history = new List<string>();
        int current = -1;

        public WebSettings Settings { get; } = new WebSettings();

        public WebViewClient WebViewClient { get; private set; }

        public string Url => current < 0 ? null : history[current];

        public void SetWebViewClient(WebViewClient client)
        {
            WebViewClient = client;
        }

        public void LoadUrl(string url)
        {
            if (url != Url)
            {
                history.RemoveRange(current + 1, history.Count - current - 1);
                history.Add(url);
                current++;
            }
            Show();
        }

        public bool CanGoBack()
        {
            return current > 0;
        }

        public void GoBack()
        {
            if (!CanGoBack())
                return;
            current--;
            Show();
        }

        void Show()
        {
            // Both callbacks run at once, on the caller's thread, inside LoadUrl or GoBack.
            // Android's WebView calls them later, as the page loads.
            WebViewClient?.OnPageStarted(this, Url, null);
            WebViewClient?.OnPageFinished(this, Url);
        }
    }

    public class WebSettings
    {
        public enum PluginState
        {
            On,
            Off,
        }

        PluginState pluginState = PluginState.Off;

        public bool JavaScriptEnabled { get; set; }
        public bool PluginsEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }

        public void SetPluginState(PluginState state)
        {
            pluginState = state;
        }

        public PluginState GetPluginState()
        {
            return pluginState;
        }
    }

    public class WebViewClient
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, SslError error)
        {
            handler.Cancel();
        }
    }

    // Records how the client answered: "cancelled" or "proceeded".
    public class SslErrorHandler
    {
        public string Answer { get; private set; }

        public void Cancel()
        {
            Answer = "cancelled";
        }

        public void Proceed()
        {
            Answer = "proceeded";
        }
    }
}

namespace Android.Widget
{
    public class AbsoluteLayout : View
    {
    }
}

namespace Android.Net.Http
{
    public class SslError
    {
        public SslError(string url)
        {
            Url = url;
        }

        public string Url { get; }

        public override string ToString()
        {
            return "certificate not trusted on URL: " + Url;
        }
    }
}
