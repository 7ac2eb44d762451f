using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanriNia
{
    /// <summary>
    /// Opened from a "Weekreport_n" push notification; shows which week report it was.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeekreportPage : ContentPage
    {
        public WeekreportPage(int weekReportId)
        {
            InitializeComponent();
            reportLabel.Text = "Week report " + weekReportId;
        }
    }
}
