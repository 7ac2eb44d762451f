/*
 * Drives the login page through its input checks, an offline attempt, a refused login, failed
 * logins and a successful one. It also checks that each menu entry swaps the detail page and what
 * logout clears. Login state, SecureStorage and the database carry over between tests, so each
 * test begins with Logout or Login.
 */
using System.Linq;
using System.Threading.Tasks;
using LanriNia.DatabaseModel;
using LanriNia.Views;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace LanriNia.Tests
{
    [Collection("App")]
    public class LoginTests
    {
        readonly AppFixture app;

        public LoginTests(AppFixture app) { this.app = app; }

        [Fact]
        public void Login_checks_input_and_network_before_posting()
        {
            Ui.Logout();
            // Comparing the request count before and after shows that no rejected attempt reached
            // the server.
            var sent = app.Server.LoginRequests.Count;
            Ui.ClearAlerts();
            // An empty user name, an empty password and a lost network each raise their alert
            // before anything is posted.
            Ui.TypeLogin("", "pw1");
            Ui.TypeLogin("ann", "");
            CrossConnectivity.Current.IsConnected = false;
            try { Ui.TypeLogin("ann", "pw1"); }
            finally { CrossConnectivity.Current.IsConnected = true; }

            Assert.Equal(new[] { "Username Should not be Empty", "Password Should not be Empty", "No network available!" },
                Ui.Alerts.Select(a => a.Message));
            Assert.Equal(sent, app.Server.LoginRequests.Count);
            Assert.IsType<LoginPage>(Ui.Page);
        }

        [Fact]
        public async Task Login_refusal_and_server_error_keep_the_login_page()
        {
            Ui.Logout();
            Ui.ClearAlerts();
            Ui.TypeLogin("ann", "wrong");
            // A missing path and a port with no listener both fail with Login Error rather than
            // the refusal message.
            Ui.WithBaseUrl(app.BaseUrl + "/missing", () => Ui.TypeLogin("ann", "pw1"));
            Ui.WithBaseUrl(AppFixture.FreeLoopbackUrl(), () => Ui.TypeLogin("ann", "pw1"));

            Assert.Equal(new[] { ("Invalid Credentials", "Invalid username or password"), ("Invalid Credentials", "Login Error"), ("Invalid Credentials", "Login Error") },
                Ui.Alerts.Select(a => (a.Title, a.Message)));
            Assert.IsType<LoginPage>(Ui.Page);
            // No user id is stored after any of the failed logins.
            Assert.Null(await SecureStorage.GetAsync("UserId"));
        }

        [Fact]
        public async Task Login_success_stores_the_user_and_sends_the_device()
        {
            var main = Ui.Login();

            Assert.Equal("7", await SecureStorage.GetAsync("UserId"));
            // Row 1 of UserTable holds the server's id and display name for ann.
            var user = await new DbTable<UserTable>().GetModel(1);
            Assert.Equal(("7", "Ann Lee"), (user.Userid, user.Displayname));
            Assert.Contains("Welcome Ann Lee", Ui.Texts(main.Master));
            var request = app.Server.LoginRequests.Last();
            // When no notification token is stored, the app must send NA as Devtoken.
            var token = (await new DbTable<NotificationToken>().GetModel(1))?.DeviceToken ?? "NA";
            // Devid must equal the Android id read through a null content resolver.
            Assert.Equal(Android.Provider.Settings.Secure.GetString(null, Android.Provider.Settings.Secure.AndroidId), (string)request["Devid"]);
            Assert.Equal(DeviceInfo.Manufacturer + " " + DeviceInfo.Model, (string)request["Devmodel"]);
            Assert.Equal(("Android", token), ((string)request["Devtype"], (string)request["Devtoken"]));
        }

        [Fact]
        public void Menu_entries_each_swap_the_detail_page()
        {
            var main = Ui.Login();
            var expected = new[] { ("Summary", typeof(SummaryPage)), ("Devices", typeof(DevicesPage)), ("Support", typeof(SupportPage)),
                ("Notitfication", typeof(NotificationPage)), ("Dashboard", typeof(DashboardPage)) };
            foreach (var (title, type) in expected)
            {
                Assert.IsType(type, Ui.Open(title));
                // Each menu choice replaces the detail's page instead of pushing it, so the stack
                // stays at one page.
                Assert.Equal(1, Ui.Get(() => ((NavigationPage)main.Detail).Navigation.NavigationStack.Count));
            }
            Assert.Equal(5, main.MenuList.Count);
        }

        [Fact]
        public async Task Logout_clears_the_user_and_data_and_shows_login()
        {
            Ui.Login();
            Assert.NotEmpty(await new DbTable<FetchedData>().GetTableList());

            Ui.Logout();

            Assert.Null(await SecureStorage.GetAsync("UserId"));
            // Logout empties the fetched-data and user tables and resets both the stored fetch
            // flags and the static App.dataFetched flag.
            Assert.Empty(await new DbTable<FetchedData>().GetTableList());
            Assert.Empty(await new DbTable<UserTable>().GetTableList());
            var status = await new DbTable<AppStatusModel>().GetModel(1);
            Assert.False(status.DataFetched || status.FetchingStarted);
            Assert.False(App.dataFetched);
        }
    }
}
