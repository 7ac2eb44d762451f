namespace LanriNia.Models
{
    /// <summary>
    /// One option of a radio or checkbox layout: the text shown, the value it stands for and
    /// whether it starts selected.
    /// </summary>
    public class SelectListItem
    {
        public string Text { get; set; }
        public string Value { get; set; }
        public bool IsSelected { get; set; }
    }
}
