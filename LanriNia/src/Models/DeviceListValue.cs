namespace LanriNia.Models
{
    /// <summary>
    /// One device row, with its dates already formatted for display.
    /// </summary>
    public class DeviceListValue
    {
        public string Device_Serial_Number { get; set; }
        public string Device_Activation_Date { get; set; }
        public string Device_Expiry_Date { get; set; }
    }
}
