/*
 * Page that loads its XAML and then binds to a DashboardViewModel created anew for each page
 * instance.
 */
using LanriNia.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanriNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : ContentPage
    {
        public DashboardPage()
        {
            InitializeComponent();
            BindingContext = new DashboardViewModel();
        }
    }
}
