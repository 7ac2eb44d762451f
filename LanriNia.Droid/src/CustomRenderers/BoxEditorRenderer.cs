/*
 * Registers two Android renderers for Xamarin.Forms editors through assembly attributes. Each one
 * waits until both the native control and the new element exist, then replaces the control's
 * background with a transparent GradientDrawable. The box variant also draws a fixed-color
 * outline.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Graphics = Android.Graphics;

[assembly: ExportRenderer(typeof(LanriNia.CustomControls.BoxEditor), typeof(LanriNia.Droid.CustomRenderers.BoxEditorRenderer))]
[assembly: ExportRenderer(typeof(LanriNia.CustomControls.NoBorderEditor), typeof(LanriNia.Droid.CustomRenderers.NoBorderEditorRenderer))]

namespace LanriNia.Droid.CustomRenderers
{
    public class BoxEditorRenderer : EditorRenderer
    {
        public BoxEditorRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            // Control is null until the base call has created the native view, and NewElement is
            // null when the element is being detached, so the background is set only while
            // attaching.
            if (Control == null || e.NewElement == null)
            {
                return;
            }

            GradientDrawable gd = new GradientDrawable();
            gd.SetColor(Graphics.Color.Transparent.ToArgb());
            // The stroke width is in pixels, so the border is three physical pixels thick on every
            // screen density.
            gd.SetStroke(3, Graphics.Color.ParseColor("#ffbd87"));
            Control.Background = gd;
        }
    }

    public class NoBorderEditorRenderer : EditorRenderer
    {
        public NoBorderEditorRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            if (Control == null || e.NewElement == null)
            {
                return;
            }

            GradientDrawable gd = new GradientDrawable();
            gd.SetColor(Graphics.Color.Transparent.ToArgb());
            // With no stroke, the platform's default editor background is replaced by nothing
            // visible.
            Control.Background = gd;
        }
    }
}
