namespace LanriNia.Models
{
    /// <summary>
    /// Checkbox of a CheckboxLayout: shows its check image by IsSelected and passes itself to
    /// Command on a tap, as MB_RadioButton does.
    /// </summary>
    public class MB_CheckBoxButton : MB_RadioButton
    {
    }
}
