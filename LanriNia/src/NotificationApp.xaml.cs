using LanriNia.Styles;
using LanriNia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanriNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationApp : Application
    {
        public NotificationApp()
        {
            // Loads the XAML resources first, so the page built next can resolve them.
            InitializeComponent();
            // The page and its converters look up the general styles.
            dictionary.MergedDictionaries.Add(new GeneralStyles());
            // The app opens directly on the notifications page.
            Current.MainPage = new NotificationPage();
        }
    }
}
