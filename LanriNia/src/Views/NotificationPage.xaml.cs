/*
 * Shows stored notifications in reverse table order, marks a tapped one as opened and saves it
 * before reloading the list and showing its text in an alert, and clears all of them by dropping
 * the table. The constructor exposes the page through a static field and loads the list once, and
 * each later change reloads it from the table.
 */
using LanriNia.DatabaseModel;
using LanriNia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanriNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : ContentPage
    {
        public static NotificationPage Instance;
        public NotificationPage()
        {
            Instance = this;
            InitializeComponent();
            RefreshListView();
        }
        /// <summary>
        /// Runs as async void, so callers continue without waiting for the reload to finish.
        /// </summary>
        async void RefreshListView()
        {
            DbTable<StoreNotifications> store = new DbTable<StoreNotifications>();
            var item = await store.GetTableList();
            item.Reverse();
            lv_notification.ItemsSource = item;
        }

        async void lv_notification_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null; // de-select the row
            var notification = (StoreNotifications)e.Item;
            notification.IsOpened = true;

            DbTable<StoreNotifications> store = new DbTable<StoreNotifications>();
            await store.SaveModal(notification);
            // This reload isn't awaited, so the alert can open before the list refreshes.
            RefreshListView();

            // Summary messages take their alert title from the first message line; other types use
            // the upper-cased type name.
            if (notification.MessageType.ToLower() == "summary")
            {
                await DisplayAlert(GetLocation(notification.Message), notification.Message, "Ok");
            }
            else
            {
                await DisplayAlert(notification.MessageType.ToUpper(), notification.Message, "Ok");
            }
        }

        async void Clear_All(object sender, System.EventArgs e)
        {
            DbTable<StoreNotifications> store = new DbTable<StoreNotifications>();
            await store.DropTable();
            RefreshListView();
        }

        string GetLocation(string message)
        {
            // For example, "Location - Park\nRain" gives "Park"; a message with no newline is used
            // whole, minus the prefix.
            return message.Split('\n')[0].Replace("Location -", "").Trim();
        }
    }
}
