/*
 * Tests push handling end to end. Receive builds a RemoteMessage and hands it to a
 * FirebaseNotificationService on the UI thread. The results are then read in two places: the
 * StoreNotifications table and the notifications that NotificationManager reports as active. The
 * token tests run FirebaseTokenRefresh and check that the single NotificationToken row is sent as
 * Devtoken at the next login. Tests in the "App" collection share one app and database, so each
 * test drops the tables it asserts on before it starts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Firebase.Iid;
using Firebase.Messaging;
using LanriNia.DatabaseModel;
using LanriNia.DependencyServices;
using LanriNia.Droid;
using LanriNia.Droid.Services;
using LanriNia.Views;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using Xunit;

namespace LanriNia.Tests
{
    /// <summary>
    /// The xUnit collection makes these tests run one after another with StartTests and
    /// SummaryTests and share the AppFixture instance.
    /// </summary>
    [Collection("App")]
    public class PushTests
    {
        /// <summary>
        /// Gives access to the fixture's server, whose recorded login bodies show which device
        /// token the app sent.
        /// </summary>
        readonly AppFixture fixture;

        public PushTests(AppFixture fixture) { this.fixture = fixture; }

        /// <summary>
        /// The tests index this array by the order in which notifications were posted, so
        /// Posted()[0] is the first message received.
        /// </summary>
        static StatusBarNotification[] Posted() => NotificationManager.FromContext(null).GetActiveNotifications();

        /// <summary>The running service: Android keeps one instance while it delivers messages.</summary>
        static readonly FirebaseNotificationService service = Ui.Get(() => new FirebaseNotificationService());

        /// <summary>
        /// Each message carries only the "Message" and "Type" data keys; by lets a test deliver
        /// through a freshly created service instead of the shared one.
        /// </summary>
        static void Receive(string message, string type, FirebaseNotificationService by = null) => Ui.Do(() =>
            (by ?? service).OnMessageReceived(new RemoteMessage("server", new Dictionary<string, string> { ["Message"] = message, ["Type"] = type })));

        /// <summary>
        /// Returns every stored notification row; the asserts expect them in the order the messages
        /// arrived.
        /// </summary>
        static Task<List<StoreNotifications>> Stored() => new DbTable<StoreNotifications>().GetTableList();

        /// <summary>Reads the token row as it is: GetModel rebuilds the table and would race the app's save.</summary>
        static string StoredToken() => new DbTable<NotificationToken>().GetTableList().Result.SingleOrDefault()?.DeviceToken;

        /// <summary>
        /// Covers both branches: before Oreo no channel is used, and from Oreo on the channel
        /// "com.lanrinia.droid" is used; a whitespace-only message must be neither stored nor
        /// posted.
        /// </summary>
        [Fact]
        public async Task Message_is_stored_and_posted_on_both_sdk_branches_and_blank_is_dropped()
        {
            await new DbTable<StoreNotifications>().DropTable();
            NotificationManager.FromContext(null).CancelAll();

            // M is API 23, below Oreo, so the channel branch is skipped; the finally restores Q so
            // a failed wait cannot leave later messages on the old branch.
            Build.VERSION.SdkInt = BuildVersionCodes.M;
            try
            {
                Receive("Location - L01\nAll good", "summary");
                Ui.WaitUntil(() => Posted().Length == 1);
            }
            finally { Build.VERSION.SdkInt = BuildVersionCodes.Q; }
            Receive("Door open", "alert");
            Ui.WaitUntil(() => Posted().Length == 2);
            // There is no wait here, so the count check further down (still 2) is what shows the
            // blank message posted nothing.
            Receive("  ", "alert");

            Assert.Equal(new[] { ("summary", "Location - L01\nAll good"), ("alert", "Door open") }, (await Stored()).Select(n => (n.MessageType, n.Message)));
            var old = Posted()[0].Notification;
            var oreo = Posted()[1].Notification;
            // The pre-Oreo notification has no channel id and carries the fixed title and the full
            // multi-line message.
            Assert.Equal((null, "Cyvilix", "Location - L01\nAll good"), (old.ChannelId, old.ContentTitle, old.ContentText));
            Assert.Equal(("com.lanrinia.droid", "Door open", Droid.Resource.Drawable.icon), (oreo.ChannelId, oreo.ContentText, oreo.SmallIcon));
            Assert.Equal(NotificationImportance.High, NotificationManager.FromContext(null).GetNotificationChannel("com.lanrinia.droid").Importance);
            // Tapping the notification must hand the message back through the intent's "Message"
            // extra.
            Assert.Equal("Door open", oreo.ContentIntent.Intent.Extras.GetString("Message", null));
            Assert.Equal(2, Posted().Length);

            // The system recreates the service between messages; each notification still stays.
            Receive("Window open", "alert", Ui.Get(() => new FirebaseNotificationService()));
            Ui.WaitUntil(() => Posted().Length == 3);
            Receive("Gate open", "alert", Ui.Get(() => new FirebaseNotificationService()));
            Ui.WaitUntil(() => Posted().Length == 4, 10);
            // Four distinct Message extras show that no later post replaced an earlier
            // notification's intent, even across new service instances.
            Assert.Equal(new[] { "Location - L01\nAll good", "Door open", "Window open", "Gate open" }, Posted().Select(p => p.Notification.ContentIntent.Intent.Extras.GetString("Message", null)));
        }

        [Fact]
        public async Task Notification_page_lists_newest_first_marks_opened_and_clears()
        {
            await new DbTable<StoreNotifications>().DropTable();
            Receive("Location - L03\nBusy day", "summary");
            // Each wait keeps the stored order, and with it the list order, deterministic.
            Ui.WaitUntil(() => Stored().Result.Count == 1);
            Receive("Door open", "alert");
            Ui.WaitUntil(() => Stored().Result.Count == 2);
            Ui.Login();
            var page = Ui.Open("Notitfication");
            var list = page.FindByName<ListView>("lv_notification");
            var texts = Ui.Texts(list);
            Assert.Equal(new[] { "ALERT", "Daily Summary of L03" }, new[] { texts[0], texts[2] });
            // Walks row → ViewCell → StackLayout and takes the second child, the title Label, to
            // read its style.
            Style TitleStyle(int row) => Ui.Get(() => ((Label)((StackLayout)((ViewCell)LanriNia.Launcher.Screen.Rows(list).ElementAt(row)).View).Children[1]).Style);
            Assert.Same(Ui.Get(() => Application.Current.Resources["lbl_bold_text"]), TitleStyle(1));

            Ui.ClearAlerts();
            // Tapping the unopened summary row shows an alert titled with the location code from
            // "Location - L03", marks the row IsOpened in the table and switches its title from
            // bold to regular style.
            Ui.Do(() => list.NotifyRowTapped(1));
            Ui.WaitUntil(() => Forms.Alerts.Count == 1);
            Assert.Equal(("L03", "Location - L03\nBusy day"), (Ui.Alerts[0].Title, Ui.Alerts[0].Message));
            Ui.WaitUntil(() => Stored().Result.Single(n => n.MessageType == "summary").IsOpened);
            Ui.WaitUntil(() => TitleStyle(1) == Application.Current.Resources["lbl_regular_text"]);

            // Clear All has to empty both the list and the StoreNotifications table.
            Ui.Do(() => Ui.Find<Button>(page, b => b.Text == "Clear All").SendClicked());
            Ui.WaitUntil(() => !Ui.Get(() => LanriNia.Launcher.Screen.Rows(list).Any()));
            Assert.Empty(await Stored());
        }

        [Fact]
        public void NotificationApp_opens_on_the_notification_page()
        {
            try
            {
                var shown = Ui.Get(() => new NotificationApp().MainPage);
                Assert.IsType<NotificationPage>(shown);
                Assert.Contains("Notification", Ui.Texts(shown));
            }
            finally
            {
                // Relaunching restores the normal app so the next test in the collection does not
                // start on NotificationApp's page.
                Launcher.Program.Launch();
                Ui.Settle();
            }
        }

        [Fact]
        public async Task Token_refresh_stores_the_token_and_the_next_login_sends_it()
        {
            var tokens = new DbTable<NotificationToken>();
            await tokens.DropTable();
            Ui.Do(() => new FirebaseTokenRefresh().OnTokenRefresh());
            Ui.WaitUntil(() => StoredToken() == FirebaseInstanceId.Instance.Token);
            var first = FirebaseInstanceId.Instance.Token;

            FirebaseInstanceId.Instance.DeleteInstanceId();
            Ui.Do(() => new FirebaseTokenRefresh().OnTokenRefresh());
            Ui.WaitUntil(() => StoredToken() == FirebaseInstanceId.Instance.Token);
            Assert.NotEqual(first, FirebaseInstanceId.Instance.Token);
            Assert.Single(await tokens.GetTableList());

            Ui.Login();
            Assert.Equal(FirebaseInstanceId.Instance.Token, (string)fixture.Server.LoginRequests.Last()["Devtoken"]);
        }

        [Fact]
        public async Task Weekreport_intent_opens_its_page_only_when_push_is_set_up()
        {
            // Routing depends on push being set up; the test proves this at the end by dropping
            // the token table.
            Ui.Do(() => new FirebaseTokenRefresh().OnTokenRefresh());
            Ui.WaitUntil(() => !string.IsNullOrEmpty(StoredToken()));
            Ui.Login();
            Page Deliver(string channel)
            {
                // Delivers the intent to the running activity as a new intent, then returns
                // whatever page is current once the UI settles.
                var intent = new Intent(Android.App.Application.Context, typeof(MainActivity)).PutExtra("channel_id", channel);
                Ui.Do(() => new Instrumentation().CallActivityOnNewIntent(MainActivity.Instance, intent));
                Ui.Settle();
                return Ui.Page;
            }
            try
            {
                // "Weekreport_x" has a non-numeric suffix and "Monthreport_5" has another prefix;
                // neither of them may navigate.
                Assert.IsType<MainPage>(Deliver("Weekreport_x"));
                Assert.IsType<MainPage>(Deliver("Monthreport_5"));
                var report = Assert.IsType<WeekreportPage>(Deliver("Weekreport_5"));
                Assert.Contains("Week report 5", Ui.Texts(report));

                Ui.Do(() => Application.Current.MainPage = new MainPage());
                // Startup path: the extra sits on the activity's own Intent and
                // GetNotificationIntent reads it.
                MainActivity.Instance.Intent = new Intent().PutExtra("channel_id", "Weekreport_3");
                Ui.Do(() => DependencyService.Get<INotificationIntent>().GetNotificationIntent());
                Ui.Settle();
                Assert.Contains("Week report 3", Ui.Texts(Ui.Page));
                Ui.Do(() => Application.Current.MainPage = new MainPage());
                // A second call on the same intent must stay on MainPage, so the channel is used
                // only once.
                Ui.Do(() => DependencyService.Get<INotificationIntent>().GetNotificationIntent());
                Assert.IsType<MainPage>(Ui.Settle());

                // With no token row stored, even a valid week report channel leaves MainPage in
                // place.
                await new DbTable<NotificationToken>().DropTable();
                Assert.IsType<MainPage>(Deliver("Weekreport_6"));
            }
            finally
            {
                Ui.Do(() => Application.Current.MainPage = new MainPage());
                Ui.Settle();
            }
        }
    }
}
