/*
 * Checks startup routing: with no stored user id, the app opens the login page and the app status
 * row 1 is not yet marked as fetched. After a login, relaunching goes straight to the menu page
 * with the user's greeting.
 */
using System.Linq;
using LanriNia.DatabaseModel;
using LanriNia.Launcher;
using LanriNia.Views;
using Xamarin.Essentials;
using Xunit;

namespace LanriNia.Tests
{
    [Collection("App")]
    public class StartTests
    {
        [Fact]
        public async System.Threading.Tasks.Task Start_routes_to_login_without_user_and_to_menu_with_one()
        {
            // Removing the stored UserId is what makes the launch treat the device as having no
            // user.
            Ui.Do(() => SecureStorage.Remove("UserId"));
            Launcher.Program.Launch();
            Assert.IsType<LoginPage>(Ui.Settle());
            var status = await new DbTable<AppStatusModel>().GetModel(1);
            Assert.False(status.DataFetched);
            Assert.Equal(new[] { "Login", "Username", "Password", "Login" }, Ui.Texts(Ui.Page));

            Ui.Login();
            Launcher.Program.Launch();
            var menu = Assert.IsType<MainPage>(Ui.Settle());
            Assert.Contains("Welcome Ann Lee", Ui.Texts(menu.Master));
        }
    }
}
