/*
 * Android service that handles Firebase instance-ID token refresh events. It reads the current
 * token and keeps it in the local database as one NotificationToken record.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Firebase.Iid;
using LanriNia.DatabaseModel;
using LanriNia.Services;
using Newtonsoft.Json.Linq;

namespace LanriNia.Droid.Services
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseTokenRefresh : FirebaseInstanceIdService
    {
        const string TAG = "FirebaseTokenRefresh";

        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            Log.Debug(TAG, "Refreshed token received");
            UpdateToken(refreshedToken);
        }

        // Because this is async void, OnTokenRefresh returns before the save finishes, and any
        // database exception does not reach that caller.
        async void UpdateToken(string token)
        {
            DbTable<NotificationToken> notificationDb = new DbTable<NotificationToken>();
            // The key is fixed at 1, so there is only ever one token row, and each refresh
            // overwrites the previous token.
            var model = await notificationDb.GetModel(1);
            if (model is null)
            {
                model = new NotificationToken()
                {
                    Key = 1,
                    DeviceToken = token
                };
            }
            else
            {
                model.DeviceToken = token;
            }
            await notificationDb.SaveModal(model);
        }
    }
}
