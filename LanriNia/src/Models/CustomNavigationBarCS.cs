/*
 * Horizontal header bar, 56 units high, whose one built-in child is a label bound to the bar's
 * TitleText and TitleTextFontSize. Setting either bindable property in XAML or code therefore
 * updates the title, and pages add further views after the label through Children.
 */
using Xamarin.Forms;

namespace LanriNia.Models
{
    /// <summary>
    /// Page header: the title, followed by any views the page adds to it (such as a Clear All
    /// button or a refresh icon).
    /// </summary>
    public class CustomNavigationBarCS : StackLayout
    {
        public static readonly BindableProperty TitleTextProperty =
            BindableProperty.Create(nameof(TitleText), typeof(string), typeof(CustomNavigationBarCS), string.Empty);

        public static readonly BindableProperty TitleTextFontSizeProperty =
            BindableProperty.Create(nameof(TitleTextFontSize), typeof(double), typeof(CustomNavigationBarCS), 20d);

        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }

        public double TitleTextFontSize
        {
            get => (double)GetValue(TitleTextFontSizeProperty);
            set => SetValue(TitleTextFontSizeProperty, value);
        }

        public CustomNavigationBarCS()
        {
            Orientation = StackOrientation.Horizontal;
            HeightRequest = 56;

            var title = new Label
            {
                Margin = new Thickness(20, 0, 0, 0),
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center
            };
            // The style comes by dynamic resource key, so the label follows later changes to that
            // resource. The Margin, TextColor and VerticalOptions set above are local values and
            // still win over the style's setters.
            title.SetDynamicResource(StyleProperty, "lbl_bold_text");
            // Binding to source this reads the bar's own property rather than the BindingContext,
            // so the title ignores whatever view model the page binds.
            title.SetBinding(Label.TextProperty, new Binding(nameof(TitleText), source: this));
            title.SetBinding(Label.FontSizeProperty, new Binding(nameof(TitleTextFontSize), source: this));
            Children.Add(title);
        }
    }
}
