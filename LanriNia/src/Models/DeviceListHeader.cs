using System.Collections.Generic;

namespace LanriNia.Models
{
    /// <summary>
    /// A device group in the device list: its location and the rows shown when it is expanded.
    /// </summary>
    public class DeviceListHeader
    {
        public string Device_Location { get; set; }
        public List<DeviceListValue> DeviceListVal { get; set; } = new List<DeviceListValue>();
    }
}
