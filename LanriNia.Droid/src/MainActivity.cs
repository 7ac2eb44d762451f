/*
 * Android launch activity that sets the tab and toolbar layouts, initializes plugin renderers and
 * Xamarin.Forms, loads App, then passes its launch intent to the Firebase push plugin.
 * Notification intents arrive through OnNewIntent or through OpenNewIntent, which replays the
 * activity's own Intent at most once per process. OpenNotification checks App's push setting and,
 * for a channel id like "Weekreport_42", replaces the main page with that week report.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Plugin.FirebasePushNotification;

namespace LanriNia.Droid
{
    [Activity(Label = "CyviLix", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        public static MainActivity Instance;
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Instance = this;
            // Set before base.OnCreate so the base activity uses these layouts.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);
            // Renderers are registered before Forms.Init and LoadApplication, so pages that use
            // carousels or plots can render.
            InitControls();
            Xamarin.Forms.Forms.Init(this, savedInstanceState);

            LoadApplication(new App());

            FirebasePushNotificationManager.ProcessIntent(this, Intent, true);
        }

        private void InitControls()
        {
            CarouselView.FormsPlugin.Android.CarouselViewRenderer.Init();
            OxyPlot.Xamarin.Forms.Platform.Android.PlotViewRenderer.Init();
        }

        /// <summary>
        /// Static, so the once-only replay holds across activity instances, not just this one.
        /// </summary>
        private static bool OpenedNotification = false;
        public void OpenNewIntent()
        {
            if (!OpenedNotification)
            {
                OnNewIntent(Intent);
                OpenedNotification = true;
            }
        }

        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);

            OpenNotification(intent);
        }

        private async void OpenNotification(Android.Content.Intent intent)
        {
            // If App reports notification opening as disabled, the intent is ignored.
            bool notificationActivityEnabled = await App.CheckNotificationPushSettings();
            if (!notificationActivityEnabled)
                return;

            if (intent != null && intent.Extras != null)
            {
                string channelId = intent.Extras.GetString("channel_id", string.Empty);

                // "Weekreport_42" splits to ["Weekreport","42"] and opens WeekreportPage(42). An
                // empty id splits to [""] and falls to default. A non-numeric id fails TryParse
                // and changes nothing.
                string[] parameters = channelId?.Split('_');

                if (parameters == null)
                    return;

                switch (parameters[0])
                {
                    case "Weekreport":
                        if (parameters.Length > 1 && !string.IsNullOrEmpty(parameters[1]))
                        {
                            int weekReportId;

                            bool isSuccessful = int.TryParse(parameters[1], out weekReportId);

                            if (isSuccessful)
                                App.Current.MainPage = new WeekreportPage(weekReportId);
                        }
                        break;

                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Only runs the base OnCreate.
    /// </summary>
    [Activity(Label = "Notification")]
    public class NotificationActivity : Android.App.Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }
}
