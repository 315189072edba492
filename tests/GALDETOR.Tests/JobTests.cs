using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Webkit;
using GALDETOR.Droid;
using Xunit;

namespace GALDETOR.Tests
{
    // Each test starts the app as the stand-in device does; they set the environment and read
    // standard output, so they stay in this one class and run one after another.
    public class JobTests
    {
        /// <summary>
        /// The URL expected for the constructor's values: did is ADVERTISING_ID and devicemodel is
        /// DEVICE_MODEL, with the space in the model left unescaped.
        /// </summary>
        const string Portal = "https://www.videoportal.example/android.php?did=ad-42&devicemodel=Pixel 9";
        const string Watch = "https://www.videoportal.example/watch.php?v=1";

        readonly StringWriter output = new StringWriter();

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with all three variables
        /// set and an empty StringWriter, even after the last test clears ADVERTISING_ID.
        /// </summary>
        public JobTests()
        {
            Environment.SetEnvironmentVariable("ADVERTISING_ID", "ad-42");
            Environment.SetEnvironmentVariable("DEVICE_MODEL", "Pixel 9");
            Environment.SetEnvironmentVariable("FIREBASE_TOKEN", "tok-1");
            Console.SetOut(output);
            Console.SetError(output);
        }

        int RunDevice(string events, params string[] extras)
        {
            // ReadLine gives null once the string is used up, which ends the device's event loop
            // with exit code 0.
            Console.SetIn(new StringReader(events));
            return Device.Program.Main(extras);
        }

        string[] Answers()
        {
            // Keeps only the device's own lines (url:, finished, ssl:, unknown event) by dropping
            // the log lines and blank lines.
            return output.ToString().Split('\n').Where(l => !l.StartsWith("D/") && l != "").ToArray();
        }

        static MainActivity Launch()
        {
            // Runs MainActivity without the device: its Intent has no extras, and anything
            // OnCreate throws reaches the test.
            var activity = new MainActivity { Intent = new Intent() };
            new Instrumentation().CallActivityOnCreate(activity, null);
            return activity;
        }

        [Fact]
        public void Launch_logs_each_extra_and_opens_the_portal_with_advertising_id_and_model()
        {
            Assert.Equal(0, RunDevice("", "from=push", "id=7"));
            Assert.Contains("D/MainActivity: MainActivity | Key: from Value: push\nD/MainActivity: MainActivity | Key: id Value: 7\n", output.ToString());
            Assert.Equal(new[] { "url: " + Portal }, Answers());
        }

        [Fact]
        public void Launch_without_extras_logs_none_and_sets_up_the_web_view()
        {
            WebView view = Launch().FindViewById<WebView>(Resource.Id.webview);
            Assert.DoesNotContain("Key:", output.ToString());
            Assert.True(view.Settings.JavaScriptEnabled);
            Assert.True(view.Settings.PluginsEnabled);
            Assert.Equal(WebSettings.PluginState.On, view.Settings.GetPluginState());
            Assert.True(view.Settings.DomStorageEnabled);
            Assert.IsType<MainActivity.HelloWebViewClient>(view.WebViewClient);
            Assert.Equal(Portal, view.Url);
        }

        [Fact]
        public void Tapped_link_loads_in_the_same_web_view_and_logs_the_page()
        {
            RunDevice("tap " + Watch + "\n");
            Assert.Equal(new[] { "url: " + Portal, "url: " + Watch }, Answers());
            Assert.Contains("D/fromWV: MainActivity | page started \nD/fromWV: MainActivity | page finished \n", output.ToString());
        }

        [Fact]
        public void Back_steps_through_history_then_finishes_the_activity()
        {
            // History is Portal then Watch after the tap, and the first back shows Portal again.
            // The second back finishes the activity, so the device returns 0 and never reads the
            // third back.
            Assert.Equal(0, RunDevice("tap " + Watch + "\nback\nback\nback\n"));
            Assert.Equal(new[] { "url: " + Portal, "url: " + Watch, "url: " + Portal, "finished" }, Answers());
        }

        [Fact]
        public void Certificate_error_is_logged_and_cancelled()
        {
            RunDevice("sslerror\n");
            Assert.Contains("D/HelloWebViewClient: error =  ", output.ToString());
            Assert.Equal("ssl: cancelled", Answers().Last());
        }

        [Fact]
        public void Token_refresh_logs_the_instance_id_token()
        {
            RunDevice("token\n");
            Assert.Contains("D/MyFirebaseIIDService: Refreshed token: tok-1\n", output.ToString());
        }

        [Fact]
        public void Play_services_answer_success_only_with_an_advertising_id()
        {
            MainActivity activity = Launch();
            Assert.True(activity.IsPlayServicesAvailable());
            var observer = new MyObserver();
            observer.OnNext("");
            Assert.Equal("ad-42", observer.did);
            Assert.Equal("ad-42", new GALDETOR.Droid.Device().getDeviceID());

            // With no advertising ID, the stub reports ServiceMissing. Main returns 1 only when
            // OnCreate throws, and it does so before printing any URL.
            Environment.SetEnvironmentVariable("ADVERTISING_ID", null);
            Assert.False(activity.IsPlayServicesAvailable());
            Assert.Equal(1, RunDevice(""));
            Assert.DoesNotContain("url: ", output.ToString());
        }
    }
}
