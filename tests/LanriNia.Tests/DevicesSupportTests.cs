/*
 * Covers the Devices list and the Support page. The list tests check device headers that expand
 * and collapse on tap and the category filter. The Support tests submit a message under each
 * failure the page reports, then use the phone and mail links. Checks read the app's alerts and
 * also what the fixture server, PhoneDialer and Email recorded.
 */
using System;
using System.Linq;
using LanriNia.CustomControls;
using LanriNia.Models;
using LanriNia.ViewModel;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace LanriNia.Tests
{
    [Collection("App")]
    public class DevicesSupportTests
    {
        readonly AppFixture app;

        public DevicesSupportTests(AppFixture app) { this.app = app; }

        [Fact]
        public void Devices_list_one_header_per_device_expanding_to_its_details()
        {
            Ui.Login();
            var page = Ui.Open("Devices");
            var list = Ui.Find<ListView>(page);
            // Only company 1's eleven Feedback devices are listed; the Hygiene device shows under
            // its own category (checked below), and Quay belongs to company 2.
            Assert.Equal(Enumerable.Range(1, 11).Select(k => $"L{k:00}"), Ui.Texts(list));

            var vm = Ui.Get(() => (DevicesViewModel)page.BindingContext);
            Ui.Tap(Ui.Get(() => ((ViewCell)LanriNia.Launcher.Screen.Rows(list).First()).View));
            // The fixture sets device 1's activation date in UTC; the page shows it in local time,
            // with the expiry one year later.
            var date = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
            Assert.Equal(new[] { "L01", "Serial Number", "SN1", "Activation Date", date.ToString("MMM dd yyyy"), "Expiry Date", date.AddYears(1).ToString("MMM dd yyyy"), "L02" },
                Ui.Texts(list).Take(8));
            // A second tap on the same header collapses it, leaving the eleven names.
            Ui.Tap(Ui.Get(() => ((ViewCell)LanriNia.Launcher.Screen.Rows(list).First()).View));
            Assert.Equal(11, Ui.Texts(list).Count);

            Ui.Tap(Ui.Find<MB_RadioButton>(page, b => b.Value == "Hygiene"));
            Ui.Settle();
            Assert.Equal(new[] { "Washroom" }, Ui.Texts(list));
        }

        [Fact]
        public void Support_submit_posts_the_message_or_explains_why_not()
        {
            Ui.Login();
            var page = Ui.Open("Support");
            var editor = page.FindByName<NoBorderEditor>("editor");
            var submit = Ui.Find<Button>(page, b => b.Text == "Submit");
            void Submit(string text)
            {
                // Sets the text and clicks on the main thread, then settles, so each submit is
                // over before the next one starts and the alerts arrive in order.
                Ui.Do(() => { editor.Text = text; submit.SendClicked(); });
                Ui.Settle();
            }
            Ui.ClearAlerts();

            Submit("");
            // Connectivity is restored in finally, so a failing submit cannot leave later tests
            // offline.
            CrossConnectivity.Current.IsConnected = false;
            try { Submit("Offline question"); }
            finally { CrossConnectivity.Current.IsConnected = true; }
            // A refused submit keeps the text; only the successful one clears the editor and
            // reaches the server under user id 7.
            Assert.Equal("Offline question", Ui.Get(() => editor.Text));
            Submit("Please call me");
            Assert.Equal("", Ui.Get(() => editor.Text));
            Assert.Contains(("7", "Please call me"), app.Server.Messages);

            // The server knows no user 999; UserId is set back to 7 after the failing submits.
            Ui.Do(() => SecureStorage.SetAsync("UserId", "999"));
            Submit("From a stranger");
            // A path the server does not serve and a port with no listener both produce the server
            // error alert.
            Ui.WithBaseUrl(app.BaseUrl + "/missing", () => Submit("Server down"));
            Ui.WithBaseUrl(AppFixture.FreeLoopbackUrl(), () => Submit("Server down"));
            Ui.Do(() => SecureStorage.SetAsync("UserId", "7"));

            Assert.Equal(new[]
            {
                ("Input Error!", "Input should not be empty"), ("Connectivity Error!", "No network Connection"),
                ("Success!", "Submitted Successfully! We will get back to you shortly!"),
                ("Error!", "Unknown user, please log in again"), ("Server Error!", "Servor Error!! Will try later!!"),
                ("Server Error!", "Servor Error!! Will try later!!")
            }, Ui.Alerts.Select(a => (a.Title, a.Message)));
            Assert.Equal("Server down", Ui.Get(() => editor.Text));
            // The editor keeps the last failed text, and the unknown user's message never reaches
            // the server's record.
            Assert.DoesNotContain(app.Server.Messages, m => m.Message == "From a stranger");
        }

        [Fact]
        public void Support_calls_and_mails_and_tells_when_mail_is_missing()
        {
            Ui.Login();
            var page = Ui.Open("Support");
            Ui.Tap(Ui.Find<Label>(page, l => l.Text == "55501 00200"));
            // The dialer gets the label's digits, without the space, behind a +91 prefix.
            Assert.Equal("+915550100200", PhoneDialer.LastOpened);

            var mail = Ui.Find<Label>(page, l => l.Text == "support@helpdesk.example");
            Ui.Tap(mail);
            // Mail is composed asynchronously, so the test waits for it before reading the
            // recipients and body.
            Ui.WaitUntil(() => Email.LastComposed != null);
            Assert.Equal(new[] { "support@helpdesk.example" }, Email.LastComposed.To);
            // The body ends signed with the logged-in user's display name.
            Assert.EndsWith("Thanks,\nAnn Lee.", Email.LastComposed.Body);

            Ui.ClearAlerts();
            // With no mail app the tap raises exactly one alert; HasMailApp is reset in finally
            // for later tests.
            Email.HasMailApp = false;
            try
            {
                Ui.Tap(mail);
                Ui.WaitUntil(() => Forms.Alerts.Count == 1);
            }
            finally { Email.HasMailApp = true; }
            Assert.Equal("Sorry!! Email is not supported on this device.", Ui.Alerts[0].Message);
        }
    }
}
