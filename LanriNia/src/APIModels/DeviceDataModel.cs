using System.Collections.Generic;
using LanriNia.Models;

namespace LanriNia.APIModels
{
    /// <summary>
    /// Device is the LanriNia.Models type here, because Xamarin.Forms is not imported.
    /// </summary>
    public class DeviceDataModel
    {
        public Device Device { get; set; }
        public string Location { get; set; }
        public List<EntryModel> Entries { get; set; }
    }
}
