/*
 * Lets shared code ask for the notification intent through the Xamarin.Forms DependencyService,
 * and passes the request straight to the static MainActivity instance.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using LanriNia.DependencyServices;

[assembly: Xamarin.Forms.Dependency(typeof(LanriNia.Droid.DependencyServices.NotificationIntent))]

namespace LanriNia.Droid.DependencyServices
{
    public class NotificationIntent : INotificationIntent
    {
        public void GetNotificationIntent()
        {
            MainActivity.Instance.OpenNewIntent();
        }
    }
}
