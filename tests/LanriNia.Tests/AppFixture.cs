using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LanriNia.Launcher;
using LanriNia.Server;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace LanriNia.Tests
{
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture> { }

    /// <summary>One entry of the test data: its device, location, column and age.</summary>
    public record TestEntry(int Id, int DeviceId, string Location, string Type, string Column, int MinutesAgo)
    {
        public DateTime Time => DateTime.Now.AddMinutes(-MinutesAgo);
    }

    /// <summary>
    /// Starts the server stand-in on a free loopback port with the test data, gives the app a
    /// fresh data folder, points it at the server and starts it through MainActivity.
    /// </summary>
    public class AppFixture
    {
        public static readonly string[] FeedbackColumns = { "V.Good", "Good", "Fair", "Poor", "V.Poor" };
        public static readonly string[] HygieneColumns = { "Clean", "Dirty" };

        public ApiServer Server { get; }
        public string BaseUrl { get; }
        public List<TestEntry> Entries { get; } = new List<TestEntry>();

        public AppFixture()
        {
            var folder = Path.Combine(Path.GetTempPath(), "lanrinia-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(folder, "data"));
            var dataFile = Path.Combine(folder, "server.json");
            File.WriteAllText(dataFile, JsonConvert.SerializeObject(BuildData()));

            BaseUrl = FreeLoopbackUrl();
            Server = ApiServer.Start(dataFile, BaseUrl);
            Environment.SetEnvironmentVariable("LANRINIA_BASE_URL", BaseUrl);

            // The tests block pool threads while they wait for the app, and the app's saves need
            // pool threads too: without spare ones each save waits for the pool to grow.
            ThreadPool.SetMinThreads(16, 16);
            Launcher.Program.Launch();
            Screen.WaitForPage(TimeSpan.FromSeconds(30));
        }

        /// <summary>An address on this machine where nothing listens yet.</summary>
        public static string FreeLoopbackUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"http://127.0.0.1:{port}";
        }

        /// <summary>
        /// Company 1 (user ann) has Feedback devices L01 to L11, device k with k entries within
        /// the last six days and L01 one more 40 days ago, and a Hygiene device whose entries are
        /// 20 and 21 days old. Company 2 (user zed) has one Feedback device. Company 3 (user eve)
        /// has no devices.
        /// </summary>
        object BuildData()
        {
            var devices = new List<object>();
            void Add(int id, string company, string type, string location, IEnumerable<(string Column, int Count, int MinutesAgo)> entries)
            {
                var list = entries.Select(e =>
                {
                    var entry = new TestEntry(Entries.Count + 1, id, location, type, e.Column, e.MinutesAgo);
                    Entries.Add(entry);
                    return new { id = entry.Id, minutesAgo = e.MinutesAgo, values = new Dictionary<string, int> { [e.Column] = e.Count }, customer = "C" + entry.Id };
                }).ToList();
                devices.Add(new
                {
                    Device_Id = id, companyId = company, deviceType = type, location,
                    Device_Serial_Number = "SN" + id, Device_IMEI = "IMEI" + id,
                    Device_Activation_Date = new DateTime(2026, 1, id, 0, 0, 0, DateTimeKind.Utc),
                    Device_Expiry_Date = new DateTime(2027, 1, id, 0, 0, 0, DateTimeKind.Utc),
                    entries = list
                });
            }
            for (int k = 1; k <= 11; k++)
            {
                var entries = Enumerable.Range(0, k).Select(j => (FeedbackColumns[j % 5], 1, 1440 * (j % 6) + 720 + k)).ToList();
                if (k == 1)
                    entries.Add(("Poor", 1, 1440 * 40 + 720));
                Add(k, "1", "Feedback", $"L{k:00}", entries);
            }
            Add(12, "1", "Hygiene", "Washroom", new[] { ("Clean", 2, 1440 * 20 + 720), ("Dirty", 1, 1440 * 21 + 720) });
            Add(13, "2", "Feedback", "Quay", new[] { ("Good", 1, 720) });
            return new
            {
                companies = new[] { new { Com_Id = 1, Com_Name = "Ann Co" }, new { Com_Id = 2, Com_Name = "Zed Co" } },
                users = new[]
                {
                    new { id = "7", username = "ann", password = "pw1", displayName = "Ann Lee", companyId = "1", role = "Admin" },
                    new { id = "9", username = "zed", password = "pw9", displayName = "Zed Solo", companyId = "2", role = "User" },
                    new { id = "3", username = "eve", password = "pw3", displayName = "Eve New", companyId = "3", role = "User" }
                },
                deviceTypes = new object[]
                {
                    new { companyId = "1", deviceType = "Feedback", columns = FeedbackColumns.Select((c, i) => new[] { c, "#00000" + i }) },
                    new { companyId = "1", deviceType = "Hygiene", columns = HygieneColumns.Select((c, i) => new[] { c, "#FFFFF" + i }) },
                    new { companyId = "2", deviceType = "Feedback", columns = FeedbackColumns.Select((c, i) => new[] { c, "#00000" + i }) }
                },
                devices
            };
        }
    }

    /// <summary>What a user does and sees, run on the app's main thread.</summary>
    public static class Ui
    {
        public static T Get<T>(Func<T> read) => Screen.OnMain(read);

        public static void Do(Action act) => Screen.OnMain(act);

        public static Page Page => Get(() => Application.Current.MainPage);

        /// <summary>The page a user looks at: the menu's detail page, or the main page.</summary>
        public static Page Shown => Get(() => Application.Current.MainPage is MasterDetailPage menu
            ? ((NavigationPage)menu.Detail).CurrentPage
            : Application.Current.MainPage);

        public static List<string> Texts(Element element) => Get(() => Screen.Texts(element).ToList());

        public static List<AlertArguments> Alerts => Get(() => Forms.Alerts.ToList());

        public static void ClearAlerts() => Do(() => Forms.Alerts.Clear());

        /// <summary>Waits for the page to settle: no start page and no busy overlay.</summary>
        public static Page Settle()
        {
            Thread.Sleep(300);
            return Screen.WaitForPage(TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// Polls the condition off the main thread, so it may wait on the app's tasks; a read that
        /// meets a table the app is rebuilding counts as not yet.
        /// </summary>
        public static void WaitUntil(Func<bool> condition, int seconds = 60)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!System.Threading.Tasks.Task.Run(() => { try { return condition(); } catch (Exception) { return false; } }).Result)
            {
                Assert.True(DateTime.UtcNow < end, "timed out waiting");
                Thread.Sleep(100);
            }
        }

        /// <summary>Runs the act with the app pointed at another API address, then points it back.</summary>
        public static void WithBaseUrl(string url, Action act)
        {
            var before = Environment.GetEnvironmentVariable("LANRINIA_BASE_URL");
            Environment.SetEnvironmentVariable("LANRINIA_BASE_URL", url);
            try { act(); }
            finally { Environment.SetEnvironmentVariable("LANRINIA_BASE_URL", before); }
        }

        public static void Tap(View view) => Do(() =>
        {
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                tap.SendTapped(view);
        });

        public static T Find<T>(Element root, Func<T, bool> match = null) where T : Element =>
            All<T>(root).First(x => match == null || match(x));

        public static IEnumerable<T> All<T>(Element root) where T : Element =>
            Get(() => Walk(root).OfType<T>().ToList());

        static IEnumerable<Element> Walk(Element element) =>
            element == null ? Enumerable.Empty<Element>() : new[] { element }.Concat(Screen.Children(element).SelectMany(Walk));

        /// <summary>Logs out if signed in, then logs in on the login page and waits for the menu.</summary>
        public static MainPage Login(string user = "ann", string password = "pw1")
        {
            Logout();
            TypeLogin(user, password);
            WaitUntil(() => Application.Current.MainPage is MainPage);
            return (MainPage)Settle();
        }

        /// <summary>Taps Logout in the menu when signed in, and waits for the login page.</summary>
        public static Views.LoginPage Logout()
        {
            if (Page is MainPage main)
                Tap(Find<StackLayout>(main.Master, s => s.GestureRecognizers.Count > 0));
            else if (!(Page is Views.LoginPage))
                Do(() => Application.Current.MainPage = new Views.LoginPage());
            WaitUntil(() => Application.Current.MainPage is Views.LoginPage);
            return (Views.LoginPage)Settle();
        }

        public static void TypeLogin(string user, string password)
        {
            Launcher.Program.TypeLogin(user, password);
            Settle();
        }

        /// <summary>Opens the menu entry with this title and returns the page it shows.</summary>
        public static Page Open(string title)
        {
            var main = (MainPage)Page;
            Do(() => main.FindByName<ListView>("navDrawerList").SelectedItem = main.MenuList.First(m => m.Title == title));
            Settle();
            return Shown;
        }
    }
}
