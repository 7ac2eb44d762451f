// Stand-in for Android.App, Android.Content and Android.OS: activities and services, intents,
// bundles, the main thread and the app's context. Android itself is not here; this holds only
// what the head calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Android.OS;

namespace Android.Content
{
    public class Context
    {
        public virtual Context BaseContext => Android.App.Application.Context;

        /// <summary>The package the app's manifest names.</summary>
        public virtual string PackageName => Android.App.Application.Context.PackageName;

        public ContentResolver ContentResolver { get; } = new ContentResolver();
    }

    public class ContentResolver
    {
    }

    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";

        public Intent() { }

        public Intent(string action) { Action = action; }

        public Intent(Context packageContext, Type type) { Component = type; }

        public string Action { get; set; }

        public Type Component { get; }

        /// <summary>Null until an extra is put.</summary>
        public Bundle Extras { get; private set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            (Extras ??= new Bundle()).PutString(name, value);
            return this;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
}

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void PutString(string key, string value) => values[key] = value;

        public string GetString(string key, string defaultValue) =>
            values.TryGetValue(key, out var value) && value != null ? value : defaultValue;
    }

    public enum BuildVersionCodes { Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29 }

    public static class Build
    {
        /// <summary>
        /// SdkInt starts at Q and can be set here, while on Android it is read-only and reports the
        /// level of the device running the app.
        /// </summary>
        public static class VERSION
        {
            /// <summary>The SDK level of this device; a test may set another.</summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Q;
        }
    }
}

namespace Android.App
{
    using Android.Content;

    public class Application : Context
    {
        static Application context;
        static MainThread mainThread;

        /// <summary>The app's context; its package name is read from the app's manifest.</summary>
        public static Context Context => context ??= new Application();

        /// <summary>The main (UI) thread, where Android runs the app's code and its continuations.</summary>
        public static SynchronizationContext SynchronizationContext => mainThread ??= new MainThread();

        string packageName;

        public override Context BaseContext => this;

        public override string PackageName => packageName ??= ReadPackageName();

        static string ReadPackageName()
        {
            var manifest = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            // The package name comes from an AndroidManifest.xml in the app's base folder and is
            // null when that file is absent, whereas on Android a package name is always present.
            return File.Exists(manifest) ? (string)XDocument.Load(manifest).Root.Attribute("package") : null;
        }
    }

    /// <summary>
    /// One thread that runs what is posted to it in order, as Android's main looper does.
    /// </summary>
    sealed class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;

        public MainThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                }
                catch (Exception ex)
                {
                    // An exception from a posted callback is only written to standard error and
                    // the loop goes on, whereas on Android an unhandled exception on the main
                    // thread ends the app.
                    Console.Error.WriteLine("Unhandled exception on the main thread: " + ex);
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { d(state); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                }, null);
                done.Wait();
            }
            if (error != null)
                throw error;
        }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }

        /// <summary>
        /// OnCreate and OnNewIntent do nothing here, whereas Android's base OnCreate does the
        /// activity's setup and must be called by overrides.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnNewIntent(Intent intent) { }

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
    }

    public class Service : Context
    {
    }

    /// <summary>Calls an activity's lifecycle methods as the system does.</summary>
    public class Instrumentation
    {
        public void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.PerformCreate(icicle);

        public void CallActivityOnNewIntent(Activity activity, Intent intent) => activity.PerformNewIntent(intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }

        public string[] Actions { get; }
    }
}
