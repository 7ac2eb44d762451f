// Stand-in for the rest of the Android surface the head calls: settings (the device's id), the
// log, graphics and drawables, views, Firebase messaging and instance id, the push plugin, and the
// renderers' Init calls of CarouselView and OxyPlot.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// The device's id for this app: made once, on first use, and kept in the app's data
            /// folder, as Android keeps it until the app is reinstalled.
            /// </summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name)
            {
                var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), name);
                if (!File.Exists(file))
                    File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 16));
                return File.ReadAllText(file);
            }
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            System.Diagnostics.Debug.WriteLine(tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Resource ids are fixed at build time here, so there is nothing to update.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb) { this.argb = argb; }

        public static Color Transparent => new Color(0);

        public int ToArgb() => argb;

        /// <summary>Parses "#RRGGBB" or "#AARRGGBB".</summary>
        public static Color ParseColor(string colorString)
        {
            var value = Convert.ToUInt32(colorString.TrimStart('#'), 16);
            return new Color((int)(colorString.Length == 7 ? value | 0xFF000000 : value));
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
    }

    public class GradientDrawable : Drawable
    {
        public int Color { get; private set; }
        public int StrokeWidth { get; private set; }
        public Android.Graphics.Color? StrokeColor { get; private set; }

        public void SetColor(int argb) => Color = argb;

        public void SetStroke(int width, Android.Graphics.Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }
    }
}

namespace Android.Views
{
    public class View
    {
        public View(Android.Content.Context context) { }

        public Android.Graphics.Drawables.Drawable Background { get; set; }
    }
}

namespace Android.Widget
{
    public class EditText : Android.Views.View
    {
        public EditText(Android.Content.Context context) : base(context) { }
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage
    {
        public RemoteMessage(string from, IDictionary<string, string> data)
        {
            From = from;
            Data = data;
        }

        public string From { get; }

        public IDictionary<string, string> Data { get; }
    }

    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceIdService : Android.App.Service
    {
        public virtual void OnTokenRefresh() { }
    }

    /// <summary>
    /// The app's push identity: a token is issued on first use and kept until the instance id
    /// is deleted, after which a new one is issued.
    /// </summary>
    public class FirebaseInstanceId
    {
        string token;

        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        public string Token => token ??= Guid.NewGuid().ToString("N");

        public void DeleteInstanceId() => token = null;
    }
}

namespace Plugin.FirebasePushNotification
{
    public static class FirebasePushNotificationManager
    {
        /// <summary>
        /// The plugin raises its notification-opened event for a push intent; the app handles
        /// none of its events, so there is nothing to raise here.
        /// </summary>
        public static void ProcessIntent(Android.App.Activity activity, Android.Content.Intent intent, bool enableDelayedResponse = true) { }
    }
}

namespace CarouselView.FormsPlugin.Android
{
    public static class CarouselViewRenderer
    {
        /// <summary>Nothing draws the carousel here, so there is no renderer to load.</summary>
        public static void Init() { }
    }
}

namespace OxyPlot.Xamarin.Forms.Platform.Android
{
    public static class PlotViewRenderer
    {
        /// <summary>Nothing draws the plots here, so there is no renderer to load.</summary>
        public static void Init() { }
    }
}
