/*
 * Wraps one device value model read-only for binding, passing through its serial number and its
 * already formatted activation and expiry date strings unchanged. Each getter reads the wrapped
 * model on every access, but no change notice is ever raised.
 */
using LanriNia.Models;

namespace LanriNia.ViewModel
{
    public class DeviceListValueViewModel
    {
        public DeviceListValue deviceVal;

        public DeviceListValueViewModel(DeviceListValue _deviceVal)
        {
            deviceVal = _deviceVal;
        }

        public string DeviceSerialNumber
        {
            get
            {
                return deviceVal.Device_Serial_Number;
            }
        }

        public string DeviceActivationDate
        {
            get
            {
                return deviceVal.Device_Activation_Date;
            }
        }

        public string DeviceExpiryDate
        {
            get
            {
                return deviceVal.Device_Expiry_Date;
            }
        }
    }

}
