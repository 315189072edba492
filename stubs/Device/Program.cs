// Stand-in for the Android device: it launches the app's MainLauncher activity with an Intent whose
// extras are the key=value arguments, prints the URL that its WebView shows, then takes the user's and
// the system's events from standard input, one a line: tap <url>, back, sslerror, token.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Net.Http;
using Android.Views;
using Android.Webkit;
using Firebase.Iid;

namespace Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Type[] app = Assembly.Load("GALDETOR").GetTypes();
            var intent = new Intent();
            foreach (string arg in args)
            {
                string[] pair = arg.Split('=', 2);
                intent.PutExtra(pair[0], pair.Length > 1 ? pair[1] : "");
            }
            var activity = (Activity)Activator.CreateInstance(app.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
            activity.Intent = intent;
            try
            {
                new Instrumentation().CallActivityOnCreate(activity, null);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return 1;
            }
            WebView view = activity.views.Values.OfType<WebView>().Single();
            Console.WriteLine("url: " + view.Url);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', 2);
                switch (words[0])
                {
                    case "tap" when words.Length > 1:
                        if (!view.WebViewClient.ShouldOverrideUrlLoading(view, words[1]))
                            view.LoadUrl(words[1]);
                        Console.WriteLine("url: " + view.Url);
                        break;
                    case "back":
                        // Only a key-down is sent, with an empty KeyEvent. A real device sends a
                        // down and an up.
                        activity.OnKeyDown(Keycode.Back, new KeyEvent());
                        if (activity.IsFinishing)
                        {
                            Console.WriteLine("finished");
                            return 0;
                        }
                        Console.WriteLine("url: " + view.Url);
                        break;
                    case "sslerror":
                        var handler = new SslErrorHandler();
                        view.WebViewClient.OnReceivedSslError(view, handler, new SslError(view.Url));
                        Console.WriteLine("ssl: " + handler.Answer);
                        break;
                    case "token":
                        Type service = app.Single(t => t.GetCustomAttribute<ServiceAttribute>() != null
                            && t.GetCustomAttribute<IntentFilterAttribute>()?.Actions.Contains("com.google.firebase.INSTANCE_ID_EVENT") == true);
                        ((FirebaseInstanceIdService)Activator.CreateInstance(service)).OnTokenRefresh();
                        break;
                    default:
                        Console.WriteLine("unknown event: " + line + " (tap <url>, back, sslerror, token)");
                        break;
                }
            }
            return 0;
        }
    }
}
