// Stand-in for OxyPlot.Xamarin.Forms: the Forms view that holds a plot model (nothing draws it
// here), the model type the app builds, and the Forms-to-OxyPlot colour conversion.
namespace OxyPlot.Xamarin.Forms
{
    public class PlotView : global::Xamarin.Forms.View
    {
        public PlotModel Model { get; set; }
    }

    public class ViewResolvingPlotModel : PlotModel
    {
    }

    public static class ExtensionMethods
    {
        public static OxyColor ToOxyColor(this global::Xamarin.Forms.Color color) =>
            OxyColor.FromArgb((byte)(color.A * 255), (byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255));
    }
}
