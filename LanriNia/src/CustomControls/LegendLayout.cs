/*
 * Shows a horizontal legend: for each LayoutItems entry it adds a 15 by 15 colour swatch beside a
 * label. Replacing LayoutItems clears the old entries and rebuilds them all.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace LanriNia.CustomControls
{
	public class LegendLayout:StackLayout
	{
		public LegendLayout()
		{
			Orientation = StackOrientation.Horizontal;
			Spacing = 15;
			HorizontalOptions = LayoutOptions.CenterAndExpand;
		}

		/// <summary>
		/// Only assigning a different dictionary triggers a rebuild; adding entries to the current
		/// one does not.
		/// </summary>
		public static readonly BindableProperty LayoutItemsProperty =
            BindableProperty.Create("LayoutItems", typeof(Dictionary<string,string>), typeof(LegendLayout), new Dictionary<string,string>(), propertyChanged: LayoutItemsPropertyChanged);
		
        public Dictionary<string,string> LayoutItems
		{
            get { return (Dictionary<string,string>)GetValue(LayoutItemsProperty); }
            set {  SetValue(LayoutItemsProperty, value);	}
		}

        static void LayoutItemsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (LegendLayout)bindable;
			if (control != null)
			{
                control.Children.Clear();
                foreach (KeyValuePair<string, string> item in (Dictionary<string, string>)newValue)
                {
                    StackLayout stackLayout = new StackLayout() { Orientation = StackOrientation.Horizontal,VerticalOptions=LayoutOptions.Center,Spacing=2};
                    // The dictionary value is parsed as a hex colour string, and the key becomes
                    // the label text.
                    stackLayout.Children.Add(new BoxView { Color = Color.FromHex(item.Value) ,WidthRequest=15,HeightRequest=15});
                    // The label style is read from the application's resources under
                    // lbl_regular_text, and FontSize 12 set here overrides the style's size.
                    stackLayout.Children.Add(new Label { Text = item.Key, Style = (Style)Application.Current.Resources["lbl_regular_text"], FontSize=12 });
                    control.Children.Add(stackLayout);
                }
			}
		}
	}
}
