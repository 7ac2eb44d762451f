/*
 * Code-behind for a compiled XAML resource dictionary; its constructor loads the resources defined
 * in markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanriNia.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralStyles : ResourceDictionary
    {
        public GeneralStyles()
        {
            InitializeComponent();
        }
    }
}
