/*
 * Groups DeviceDataModel items under a device type and a column combination string.
 */
using System.Collections.Generic;

namespace LanriNia.APIModels
{
    public class MobileDataModel
    {
        public string DeviceType { get; set; }
        public string ColumnCombo { get; set; }
        public List<DeviceDataModel> Devices { get; set; }
    }
}
