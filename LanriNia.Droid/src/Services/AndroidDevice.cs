/*
 * Supplies the device identifier to shared code through DependencyService by reading the secure
 * settings ANDROID_ID value from the application content resolver.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using LanriNia.Services;

[assembly: Xamarin.Forms.Dependency(typeof(LanriNia.Droid.Services.AndroidDevice))]

namespace LanriNia.Droid.Services
{
    public class AndroidDevice : IDevice
    {
        public string GetIdentifier()
        {
            // The value is read again on every call and is not cached here.
            return Android.Provider.Settings.Secure.GetString(
                    Application.Context.ContentResolver,
                    Android.Provider.Settings.Secure.AndroidId);
        }
    }
}
