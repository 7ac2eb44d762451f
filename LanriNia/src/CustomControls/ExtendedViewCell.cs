using Xamarin.Forms;

namespace LanriNia.CustomControls
{
	/// <summary>
	/// Extended view cell.
	/// </summary>
	public class ExtendedViewCell : ViewCell
	{

		/// <summary>
		/// Color.Default means no selection colour has been set. This class only stores the value,
		/// so whatever reads it must apply it.
		/// </summary>
		public static readonly BindableProperty SelectedBackgroundColorProperty =
			 BindableProperty.Create("SelectedBackgroundColor", typeof(Color), typeof(ExtendedViewCell), Color.Default, BindingMode.OneWay);

		/// <summary>
		/// Gets or sets the color of the selected background.
		/// </summary>
		/// <value>The color of the selected background.</value>
		public Color SelectedBackgroundColor
		{
			get { return (Color)GetValue(SelectedBackgroundColorProperty); }
			set { SetValue(SelectedBackgroundColorProperty, value); }
		}
	}
}
