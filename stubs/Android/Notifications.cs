// Stand-in for Android's notification service (Android.App notifications, the support library's
// NotificationCompat, Android.Media sounds): it keeps the channels created and the notifications
// posted, so they can be read back as from the status bar.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    public enum NotificationImportance { Default = 3, High = 4 }

    public enum NotificationVisibility { Secret = -1, Private = 0, Public = 1 }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 134217728 }

    public class PendingIntent
    {
        public int RequestCode { get; private set; }
        public Intent Intent { get; private set; }

        /// <summary>
        /// Context and flags are ignored here, and each call gives a new object. Android returns
        /// the existing PendingIntent when the request code and intent match one already made, and
        /// with UpdateCurrent it replaces that one's extras.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent { RequestCode = requestCode, Intent = intent };
    }

    public class Notification
    {
        public string ChannelId { get; internal set; }
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
        public int SmallIcon { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public string Group { get; internal set; }
        public bool GroupSummary { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
    }

    public class NotificationChannel : IDisposable
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public bool ShouldVibrate { get; private set; }
        public bool ShouldShowLights { get; private set; }
        public Android.Net.Uri Sound { get; private set; }
        public NotificationVisibility LockscreenVisibility { get; set; }

        public void EnableVibration(bool vibration) => ShouldVibrate = vibration;

        public void EnableLights(bool lights) => ShouldShowLights = lights;

        /// <summary>
        /// Here the audio attributes are dropped and only the sound uri is kept. Android stores
        /// both with the channel.
        /// </summary>
        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes) => Sound = sound;

        public void Dispose() { }
    }

    public class StatusBarNotification
    {
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public Notification Notification { get; internal set; }
    }

    public class NotificationManager : IDisposable
    {
        static readonly object gate = new object();
        static readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        static readonly List<StatusBarNotification> active = new List<StatusBarNotification>();

        public static NotificationManager FromContext(Context context) => new NotificationManager();

        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (gate)
                return channels.TryGetValue(channelId, out var channel) ? channel : null;
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            // Here a channel with an id already created replaces the stored one whole, settings
            // included. Android keeps an existing channel's settings and updates only its name and
            // description.
            lock (gate)
                channels[channel.Id] = channel;
        }

        /// <summary>Posts a notification; one with the same tag and id is replaced.</summary>
        public void Notify(string tag, int id, Notification notification)
        {
            // Here a notification is kept whatever its ChannelId, even null or an id never
            // created. Android 8 and later does not post a notification whose channel does not
            // exist.
            lock (gate)
            {
                active.RemoveAll(x => x.Tag == tag && x.Id == id);
                active.Add(new StatusBarNotification { Tag = tag, Id = id, Notification = notification });
            }
        }

        public StatusBarNotification[] GetActiveNotifications()
        {
            lock (gate)
                return active.ToArray();
        }

        public void CancelAll()
        {
            lock (gate)
                active.Clear();
        }

        public void Dispose() { }
    }
}

namespace Android.Support.V4.App
{
    using Android.App;

    public static class NotificationCompat
    {
        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context) { }

            public Builder(Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Builder SetContentTitle(string title) { notification.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { notification.ContentText = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }
            public Builder SetGroupSummary(bool isGroupSummary) { notification.GroupSummary = isGroupSummary; return this; }
            public Builder SetGroup(string groupKey) { notification.Group = groupKey; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }

            /// <summary>
            /// Here every call returns the same Notification, so setter calls made after Build
            /// still change notifications already built. The support library builds a new
            /// Notification on each call.
            /// </summary>
            public Notification Build() => notification;
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string uri;

        Uri(string uri) { this.uri = uri; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => uri;
    }
}

namespace Android.Media
{
    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4 }

    public enum AudioUsageKind { Notification = 5 }

    public static class RingtoneManager
    {
        /// <summary>
        /// For Alarm this gives a uri ending in "alarm", while Android's default alarm uri ends in
        /// "alarm_alert". Ringtone and Notification give the same uris as Android.
        /// </summary>
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) =>
            Android.Net.Uri.Parse("content://settings/system/" + (type == RingtoneType.Notification ? "notification_sound" : type.ToString().ToLowerInvariant()));
    }

    public class AudioAttributes
    {
        public AudioUsageKind Usage { get; private set; }

        public class Builder
        {
            readonly AudioAttributes attributes = new AudioAttributes();

            public Builder SetUsage(AudioUsageKind usage) { attributes.Usage = usage; return this; }

            public AudioAttributes Build() => attributes;
        }
    }
}
