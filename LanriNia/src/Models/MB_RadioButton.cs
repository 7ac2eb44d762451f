/*
 * Option drawn as a 15 by 15 image beside a label. ImageOn, ImageOff and IsSelected each recompute
 * the shown image when set, so they may be set in any order, and a tap passes the button itself to
 * Command.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace LanriNia.Models
{
    /// <summary>
    /// An image and a label that show the on or off image by IsSelected; a tap executes Command
    /// with the button itself as its parameter.
    /// </summary>
    public class MB_RadioButton : StackLayout
    {
        readonly Image image = new Image { WidthRequest = 15, HeightRequest = 15, VerticalOptions = LayoutOptions.Center };
        readonly Label label = new Label { VerticalOptions = LayoutOptions.Center, TextColor = Color.Black };

        string imageOn;
        string imageOff;
        bool isSelected;

        public MB_RadioButton()
        {
            Orientation = StackOrientation.Horizontal;
            Spacing = 5;
            label.SetDynamicResource(StyleProperty, "lbl_regular_text");
            Children.Add(image);
            Children.Add(label);

            var tap = new TapGestureRecognizer();
            // The tap never changes IsSelected itself: the command receives this button and
            // decides, and with no command set the tap does nothing.
            tap.Tapped += (sender, e) => Command?.Execute(this);
            GestureRecognizers.Add(tap);
        }

        public string LabelText
        {
            get => label.Text;
            set => label.Text = value;
        }

        /// <summary>
        /// Value is stored for callers and not read by this class.
        /// </summary>
        public string Value { get; set; }

        public string LabelFontSize
        {
            get => label.FontSize.ToString();
            // Parsed with the invariant culture, so "14.5" gives 14.5 whatever the device's
            // culture; text that is not a number throws FormatException.
            set => label.FontSize = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public string ImageOn
        {
            get => imageOn;
            set { imageOn = value; UpdateImage(); }
        }

        public string ImageOff
        {
            get => imageOff;
            set { imageOff = value; UpdateImage(); }
        }

        public bool IsSelected
        {
            get => isSelected;
            set { isSelected = value; UpdateImage(); }
        }

        public ICommand Command { get; set; }

        void UpdateImage()
        {
            image.Source = isSelected ? imageOn : imageOff;
        }
    }
}
