/*
 * Hosts a full-screen WebView whose start page is chosen from device data. OnCreate enables
 * JavaScript, plugins and DOM storage, awaits the advertising ID, then loads a URL carrying that
 * ID and the device model as query parameters. The nested HelloWebViewClient keeps every
 * navigation inside the same WebView and cancels loads that hit an SSL error, while OnKeyDown maps
 * Back to WebView history.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using System;
using System.Threading.Tasks;


using Android.Util;
using Android.Gms.Common;
using Android.Gms.Ads.Identifier;
using Android.Content;

namespace GALDETOR.Droid
{
    [Activity(Label = "Style TV", MainLauncher = true, Icon = "@drawable/icon", Theme = "@android:style/Theme.NoTitleBar", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : Activity
    {
        WebView web_view;
        string did;
        string model;

        const string TAG = "MainActivity";


        /// <summary>
        /// Returns the advertising-ID info, or null when the lookup throws; the exception is only
        /// logged, so callers get null rather than an exception.
        /// </summary>
        private async Task<AdvertisingIdClient.Info> GetAdInfo()
        {


            Android.Util.Log.Debug("spotx", "MainActivity | GetAdIDInfo start");

            AdvertisingIdClient.Info idInfo = null;

            try
            {
                idInfo = await Device.GetAdvertisingIdInfoAsync();
            }catch(Exception e)
            {
                Android.Util.Log.Debug("spotx", "MainActivity | GetAdInfo | e = " + e);

            }


            

            Android.Util.Log.Debug("spotx", "MainActivity | idInfo=" + idInfo);

            return idInfo;
        


        }



        /// <summary>
        /// Declared async void because Activity.OnCreate returns void; the awaits let the UI thread
        /// continue, and the page URL is loaded only after both lookups complete.
        /// </summary>
        protected override async void OnCreate(Bundle bundle)
        {

            if (Intent.Extras != null)
            {
                foreach (var key in Intent.Extras.KeySet())
                {
                    var value = Intent.Extras.GetString(key);
                    Log.Debug(TAG, "MainActivity | Key: {0} Value: {1}", key, value);
                }
            }



    

            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Main);

            web_view = FindViewById<WebView>(Resource.Id.webview);

            web_view.Settings.JavaScriptEnabled = true;
            web_view.Settings.PluginsEnabled = true;

            web_view.Settings.SetPluginState(WebSettings.PluginState.On);


            web_view.Settings.DomStorageEnabled = true;


            AdvertisingIdClient.Info idInfo = await GetAdInfo();

            Android.Util.Log.Debug("spotx", "MainActivity | idInfo =" + idInfo);

            // Unlike GetAdInfo, this lookup has no try block, and its Id alone supplies did.
            AdvertisingIdClient.Info idInfo2 = await Device.GetAdvertisingIdInfoAsync();

           


            Android.Util.Log.Debug("spotx", "MainActivity | deviceInfoTask =" + idInfo2);



            string task_did = idInfo2.Id;

            Android.Util.Log.Debug("spotx", "MainActivity | task_did =" + task_did);






            did = task_did;

            model = Android.OS.Build.Model;
           
            Android.Util.Log.Debug("spotx", "MainActivity | did="+did);



            Android.Util.Log.Debug("newTag", "MainActivity | device model="+model);
            // For did "abc" and model "X1" the query becomes ?did=abc&devicemodel=X1; both values
            // are concatenated as they are.
            web_view.LoadUrl(("https://www.videoportal.example/android.php?did=" + did) +"&devicemodel=" + model );



            // With this client set, link clicks and redirects go through ShouldOverrideUrlLoading
            // below rather than another app.
            web_view.SetWebViewClient(new HelloWebViewClient());


            IsPlayServicesAvailable();
           
            Android.Util.Log.Debug("newTag", "MainActivity | log test");






        }



        /// <summary>
        /// Back steps through WebView history while any exists; with none left it falls through to
        /// the default handling, which normally finishes the activity.
        /// </summary>
        public override bool OnKeyDown(Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
        {
            if (keyCode == Android.Views.Keycode.Back && web_view.CanGoBack())
            {
                web_view.GoBack();
                return true;
            }

            return base.OnKeyDown(keyCode, e);

        }

        /// <summary>
        /// Starts the download before logging did, then awaits the page, runs a blocking
        /// Device.getDeviceID call, and returns the page's character count.
        /// </summary>
        private async Task<int> GetPageLengthAsync()
        {
            Task<string> getStringTask = new System.Net.Http.HttpClient().GetStringAsync("https://docs.microsoft.com/dotnet");

            Android.Util.Log.Debug("spotx", "MainActivity | comb did =" + did);

            string urlContents = await getStringTask;


            new Device().getDeviceID();

            return urlContents.Length;
        }

        /// <summary>
        /// True only for ConnectionResult.Success; every other status code gives false.
        /// </summary>
        public bool IsPlayServicesAvailable()

        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);

            if (!(resultCode == ConnectionResult.Success))

            {
                return false;

            }
            else
            {
                return true;

            }
        }



        public class HelloWebViewClient : WebViewClient
        {


            /// <summary>
            /// Loads each requested URL in the same view and returns true to mark the navigation as
            /// handled.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {

                view.LoadUrl(url);
                return true;
            }

            public override void OnPageFinished(WebView view, string url)
            {

                Android.Util.Log.Debug("fromWV", "MainActivity | page finished ");

            }

            public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                Android.Util.Log.Debug("fromWV", "MainActivity | page started ");

            }

            /// <summary>
            /// Cancelling stops the load for any certificate error instead of proceeding.
            /// </summary>
            public override void OnReceivedSslError(WebView view, SslErrorHandler handler, Android.Net.Http.SslError error)
            {
                Android.Util.Log.Debug("HelloWebViewClient", "error =  " + error);
                handler.Cancel();
            }




        }

    }
}
