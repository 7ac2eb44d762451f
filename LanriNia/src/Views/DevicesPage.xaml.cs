/*
 * Xamarin.Forms page that builds its compiled XAML layout and binds it to a new devices view
 * model.
 */
using LanriNia.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanriNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DevicesPage : ContentPage
    {
        public DevicesPage()
        {
            InitializeComponent();
            // Each page instance gets its own fresh view model for its bindings to read.
            BindingContext = new DevicesViewModel();
        }
    }
}
