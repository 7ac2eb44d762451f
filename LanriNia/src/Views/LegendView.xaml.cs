/*
 * Code-behind for a Xamarin.Forms content view whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanriNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LegendView : ContentView
    {
        public LegendView()
        {
            // Builds the XAML-declared children, so they exist only after this call.
            InitializeComponent();
        }
    }
}
