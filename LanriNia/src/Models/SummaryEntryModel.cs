using LanriNia.APIModels;

namespace LanriNia.Models
{
    /// <summary>
    /// An entry together with the location of the device that recorded it.
    /// </summary>
    public class SummaryEntryModel : EntryModel
    {
        public string Location { get; set; }
    }
}
