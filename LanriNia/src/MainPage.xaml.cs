/*
 * Builds the app's main drawer shell: a fixed menu of five entries is bound to the drawer list,
 * and the detail area starts as a NavigationPage holding the dashboard. Choosing an entry swaps
 * the detail content for a new instance of that page. Logout clears the stored user id, drops the
 * user and fetched-data tables, resets the app status record and returns to the login page.
 */
using LanriNia.DatabaseModel;
using LanriNia.Models;
using LanriNia.Views;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LanriNia
{
    public partial class MainPage : MasterDetailPage
    {
        public List<MasterPageMenuItem> MenuList = new List<MasterPageMenuItem>();

        public MainPage()
        {
            InitializeComponent();

            MenuList.Add(new MasterPageMenuItem
            {
                Title = "Dashboard",
                Icon = "dashboard.png",
                TargetType = typeof(DashboardPage)
            });
            MenuList.Add(new MasterPageMenuItem
            {
                Title = "Summary",
                Icon = "summary.png",
                TargetType = typeof(SummaryPage)
            });
            MenuList.Add(new MasterPageMenuItem
            {
                Title = "Devices",
                Icon = "devices.png",
                TargetType = typeof(DevicesPage)
            });
            MenuList.Add(new MasterPageMenuItem
            {
                Title = "Support",
                Icon = "support.png",
                TargetType = typeof(SupportPage)
            });
            MenuList.Add(new MasterPageMenuItem
            {
                Title = "Notitfication",
                Icon = "support.png",
                TargetType = typeof(NotificationPage)
            });


            navDrawerList.ItemsSource = MenuList;

            // The detail must be a NavigationPage because OnMenuItemSelected pushes onto and trims
            // Detail.Navigation.
            Detail = new NavigationPage(new DashboardPage());
            // Runs without being awaited, so the constructor finishes before the welcome text is
            // set from the user row with key 1.
            SetDisplayName();
            
        }

        async void SetDisplayName()
        {
            DbTable<UserTable> UserDb = new DbTable<UserTable>();
            UserTable model = await UserDb.GetModel(1);
            UserName.Text = "Welcome " + model.Displayname;
        }

        async void OnMenuItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MasterPageMenuItem;
            if (item != null)
            {
                // Each target type needs a public parameterless constructor for
                // Activator.CreateInstance to build it.
                await Detail.Navigation.PushAsync((Page)Activator.CreateInstance(item.TargetType));

                // Removes the page that was on top before the push, keeping the stack one page
                // deep: [Dashboard] becomes [Dashboard, Summary], then index 0 is removed, leaving
                // [Summary].
                Detail.Navigation.RemovePage(Detail.Navigation.NavigationStack[Detail.Navigation.NavigationStack.Count-2]);

                IsPresented = false;
            }
        }

        async void OnLogoutTapped(object sender, EventArgs args)
        {
            SecureStorage.Remove("UserId");
            DbTable<UserTable> UserDb = new DbTable<UserTable>();
            DbTable<FetchedData> FetchDb = new DbTable<FetchedData>();
            DbTable<AppStatusModel> AppStatusDb = new DbTable<AppStatusModel>();
            var model = new AppStatusModel
            {
                LastDataFetchedTime = DateTime.Now,
                DataFetched = false,
                FetchingStarted = false,
                Key = 1
            };
            await FetchDb.DropTable();
            await UserDb.DropTable();
            // Saved after the drops, with both flags false and key 1, so the next login starts a
            // fresh data fetch.
            await AppStatusDb.SaveModal(model);

            App.dataFetched = false;
            Application.Current.MainPage = new LoginPage();
        }
    }
}
