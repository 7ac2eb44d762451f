/*
 * Editor subclass adding no members; its constructor does nothing.
 */
using Xamarin.Forms;

namespace LanriNia.CustomControls
{
    public class BoxEditor:Editor
    {
        public BoxEditor()
        {
        }
    }
}
