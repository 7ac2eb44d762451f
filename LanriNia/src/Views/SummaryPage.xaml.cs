using LanriNia.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanriNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SummaryPage : ContentPage
    {
        SummaryPageViewModel viewModel;

        public SummaryPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new SummaryPageViewModel();
        }

        /// <summary>
        /// A new From or To date reloads the daily totals.
        /// </summary>
        async void OnDateSelected(object sender, DateChangedEventArgs e)
        {
            await viewModel.ExecuteDateChange();
        }
    }
}
