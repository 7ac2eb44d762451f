using System;

using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Util;
using Firebase.Messaging;
using LanriNia.DatabaseModel;
using Plugin.FirebasePushNotification;
using Android.Support.V4.App;
using System.Linq;

namespace LanriNia.Droid.Services
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]

    public class FirebaseNotificationService : FirebaseMessagingService
    {
        const string TAG = "FirebaseNotificationService";
        const string CYVILIX_KEY = "CyviLixKey";

        // Serves as both the pending-intent request code and the notification id. Each
        // notification takes the next one so notifications stay separate. It is static, so a
        // recreated service goes on from the last id.
        static int BUILDER_ID = 100;
        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Debug(TAG, "From: " + message.From);

            message.Data.TryGetValue("Message", out var body);
            message.Data.TryGetValue("Type", out var type);

            // A message without a non-blank "Message" data entry is dropped, so nothing is stored
            // or shown.
            if (String.IsNullOrWhiteSpace(body))
                return;
            SendNotification(body, type);
        }

        // The caller does not wait, so OnMessageReceived returns before saving finishes.
        async void SendNotification(string messageBody, string messageType)
        {
            var title = "Cyvilix";
            DbTable<StoreNotifications> dbTable = new DbTable<StoreNotifications>();
            var notification = new StoreNotifications()
            {
                Message = messageBody,
                DateTime = DateTime.Now.ToLocalTime(),
                MessageType = messageType
            };
            // The message is stored before the notification is built. If saving throws, this
            // notification is skipped.
            try
            {
                await dbTable.SaveModal(notification);
            }
            catch (Exception)
            {
                return;
            }
            // Taken in one step, so two messages whose saves finish together get their own ids.
            int builderId = System.Threading.Interlocked.Increment(ref BUILDER_ID) - 1;
            var intent = new Intent(BaseContext, typeof(MainActivity));

            intent.SetAction("cyvilixNotification");
            intent.PutExtra("Message", messageBody);
            // A distinct request code per notification keeps each pending intent's "Message"
            // extra. With a shared code, UpdateCurrent would overwrite the extra of the earlier
            // matching intent.
            var pendingIntent = PendingIntent.GetActivity(BaseContext, builderId, intent, PendingIntentFlags.UpdateCurrent);
            using (NotificationManager notificationManager = NotificationManager.FromContext(this.BaseContext))
            {
                NotificationCompat.Builder builder;
                // Android versions older than Android 8.0 (Oreo)
                if (Build.VERSION.SdkInt < BuildVersionCodes.O)
                {
                    builder = new NotificationCompat.Builder(BaseContext)
                        .SetContentTitle(title)
                        .SetContentText(messageBody)
                        .SetAutoCancel(true)
                        .SetSmallIcon(Resource.Drawable.icon)
                        .SetGroupSummary(true)
                        .SetGroup(CYVILIX_KEY)
                        .SetContentIntent(pendingIntent);
                }
                // Android versions Oreo or later
                else
                {
                    // The package name is the channel id. The channel is created only once, so
                    // later changes to these settings do not reach an existing channel.
                    string channelId = BaseContext.PackageName;
                    var notificationChannel = notificationManager.GetNotificationChannel(channelId);
                    if (notificationChannel is null)
                    {
                        notificationChannel = new NotificationChannel(
                           channelId,
                           "Messages from Cyvilix",
                           NotificationImportance.High);
                        notificationChannel.EnableVibration(true);
                        notificationChannel.EnableLights(true);
                        notificationChannel.SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification), new AudioAttributes.Builder().SetUsage(AudioUsageKind.Notification).Build());
                        notificationChannel.LockscreenVisibility = NotificationVisibility.Public;
                        notificationManager.CreateNotificationChannel(notificationChannel);
                    }
                    // This only releases the managed wrapper. The channel stays registered.
                    notificationChannel?.Dispose();
                    builder = new NotificationCompat.Builder(BaseContext, channelId)
                        .SetContentTitle(title)
                        .SetContentText(messageBody)
                        .SetAutoCancel(true)
                        .SetSmallIcon(Resource.Drawable.icon)
                        .SetContentIntent(pendingIntent)
                        .SetGroup(CYVILIX_KEY)
                        .SetGroupSummary(true);
                }

                // The tag together with builderId identifies the notification. Reusing the same
                // pair replaces the earlier notification.
                notificationManager.Notify("CyviLix", builderId, builder.Build());
            }
        }
    }
}
