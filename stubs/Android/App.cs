// Stand-in for Android's activity, intent, OS, logging and view APIs (Mono.Android): the members that
// the app and the stand-in device call. There is no screen: SetContentView inflates the WebViews of a
// layout, and Instrumentation runs OnCreate on a main looper of its own.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    public class Application
    {
        public static Context Context { get; } = new Context();
    }

    public class Activity : Context
    {
        internal readonly Dictionary<int, View> views = new Dictionary<int, View>();

        public Intent Intent { get; set; }

        public bool IsFinishing { get; private set; }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        // Inflates Resources/layout/<name>.axml beside the app, <name> being that of the app's
        // Resource.Layout constant with this value; each WebView is kept under its android:id.
        public void SetContentView(int layoutResID)
        {
            Assembly app = GetType().Assembly;
            string name = ResourceClass(app, "Layout").GetFields().First(f => (int)f.GetRawConstantValue() == layoutResID).Name;
            string file = Path.Combine(Path.GetDirectoryName(app.Location), "Resources", "layout", name + ".axml");
            Type ids = ResourceClass(app, "Id");
            XNamespace android = "http://schemas.android.com/apk/res/android";
            // Only WebView elements are registered, so FindViewById gives null for every other
            // view of the layout. Android inflates them all.
            foreach (XElement element in XDocument.Load(file).Root.DescendantsAndSelf("WebView"))
            {
                string id = ((string)element.Attribute(android + "id")).Split('/')[1];
                views[(int)ids.GetField(id).GetRawConstantValue()] = new WebView();
            }
        }

        static Type ResourceClass(Assembly app, string kind)
        {
            return app.GetTypes().Single(t => t.Name == kind && t.DeclaringType?.Name == "Resource");
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)views.GetValueOrDefault(id);
        }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back)
                return false;
            IsFinishing = true;
            return true;
        }
    }

    public class Instrumentation
    {
        // Returns once OnCreate has run to its end, awaits included, and passes on what it throws.
        public void CallActivityOnCreate(Activity activity, Bundle icicle)
        {
            var looper = new MainLooper();
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(looper);
            try
            {
                // Android's Instrumentation returns as soon as OnCreate returns. This one keeps
                // running posted continuations until every async operation started on the looper
                // has completed.
                looper.Run(() => activity.OnCreate(icicle));
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        class MainLooper : SynchronizationContext
        {
            readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
            int operations;

            public override void Post(SendOrPostCallback d, object state)
            {
                queue.Add(() => d(state));
            }

            public override void OperationStarted()
            {
                Interlocked.Increment(ref operations);
            }

            public override void OperationCompleted()
            {
                if (Interlocked.Decrement(ref operations) == 0)
                    queue.CompleteAdding();
            }

            public void Run(Action start)
            {
                OperationStarted();
                try
                {
                    start();
                }
                finally
                {
                    OperationCompleted();
                }
                foreach (Action work in queue.GetConsumingEnumerable())
                    work();
            }
        }
    }
}

namespace Android.Content
{
    public class Context
    {
    }

    public class Intent
    {
        public Bundle Extras { get; private set; }

        public Intent PutExtra(string name, string value)
        {
            Extras ??= new Bundle();
            Extras.values[name] = value;
            return this;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }
}

namespace Android.OS
{
    public class Bundle
    {
        internal readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public ICollection<string> KeySet()
        {
            return values.Keys;
        }

        public string GetString(string key)
        {
            return values.GetValueOrDefault(key);
        }
    }

    public static class Build
    {
        /// <summary>
        /// Android reports the device's own model. This stub reads DEVICE_MODEL and gives "unknown"
        /// when it is unset.
        /// </summary>
        public static string Model => Environment.GetEnvironmentVariable("DEVICE_MODEL") ?? "unknown";
    }

    public abstract class AsyncTask<TParams, TProgress, TResult>
    {
        protected abstract TResult RunInBackground(params TParams[] @params);

        protected virtual void OnPostExecute(TResult result)
        {
        }

        Task<TResult> result;

        /// <summary>
        /// Unlike Android, which throws when a task is executed a second time, this stub lets
        /// Execute be called again. OnPostExecute runs on a thread-pool continuation here, not on
        /// the UI thread as in Android.
        /// </summary>
        public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
        {
            result = Task.Run(() => RunInBackground(@params));
            result.ContinueWith(done => OnPostExecute(done.Result), TaskContinuationOptions.OnlyOnRanToCompletion);
            return this;
        }

        // Waits for RunInBackground and returns its result.
        public TResult GetResult()
        {
            return result.Result;
        }
    }
}

namespace Android.Util
{
    // logcat is standard output.
    public static class Log
    {
        public static void Debug(string tag, string msg)
        {
            Console.WriteLine("D/" + tag + ": " + msg);
        }

        public static void Debug(string tag, string format, params object[] args)
        {
            Debug(tag, string.Format(format, args));
        }
    }
}

namespace Android.Views
{
    public class View
    {
    }

    public enum Keycode
    {
        Back = 4,
    }

    public class KeyEvent
    {
    }
}

namespace Android.Graphics
{
    public class Bitmap
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // The ids in Resource.Designer.cs are final here: nothing to update.
        public static void UpdateIdValues()
        {
        }
    }
}
