using LanriNia.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanriNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// The page last shown; LoginPageViewModel shows its alerts on it.
        /// </summary>
        public static LoginPage Instance;

        public LoginPage()
        {
            Instance = this;
            InitializeComponent();
            BindingContext = new LoginPageViewModel();
        }
    }
}
