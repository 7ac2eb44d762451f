namespace LanriNia.Models
{
    /// <summary>
    /// One entry in the actual-data drill-down, formatted for display.
    /// </summary>
    public class ActualDataItemModel
    {
        public string Time { get; set; }
        public string Feedback { get; set; }
        public string CustomerIdentity { get; set; }
    }
}
