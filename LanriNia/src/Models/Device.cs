using LanriNia.DatabaseModel;

namespace LanriNia.Models
{
    /// <summary>
    /// A device as the server sends it inside DeviceDataModel; it has the same shape as the stored
    /// Devices row.
    /// </summary>
    public class Device : Devices
    {
    }
}
