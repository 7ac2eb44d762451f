/*
 * Turns one device header into an expandable group, and the group is itself a bindable collection
 * that holds the header's value rows only while expanded. The constructor wraps each model value
 * once into a private backing list. Toggling Expanded adds that list's contents to the visible
 * collection or clears them, and raises change notices for both Expanded and StateIcon so the
 * bound arrow image follows.
 */
using MvvmHelpers;
using System.ComponentModel;
using LanriNia.Models;

namespace LanriNia.ViewModel
{
    public class DeviceListHeaderViewModel: ObservableRangeCollection<DeviceListValueViewModel>
    {
        public DeviceListHeader deviceListHeader;


        public string DeviceLocation
        {
            get
            {
                return deviceListHeader.Device_Location;
            }
        }      

        /// <summary>
        /// Holds every wrapped row whether or not the group is expanded, so collapsing and
        /// re-expanding reuses the same view-model objects instead of rebuilding them.
        /// </summary>
        ObservableRangeCollection<DeviceListValueViewModel> DeviceListVal = new ObservableRangeCollection<DeviceListValueViewModel>();

        public DeviceListHeaderViewModel(DeviceListHeader _deviceListHeader,bool _expanded=false)
        {
            deviceListHeader = _deviceListHeader;
            expanded = _expanded;

            foreach (DeviceListValue value in _deviceListHeader.DeviceListVal)
            {
                DeviceListVal.Add(new DeviceListValueViewModel(value));
            }

            if(expanded == true)
            {
                AddRange(DeviceListVal);
            }
            
        }

        /// <summary>
        /// Setting this backing property directly changes the flag without raising notices and
        /// without adding or removing rows; only Expanded does both.
        /// </summary>
        public bool expanded { get; set; }
        public bool Expanded
        {
            get => expanded;

            set
            {
                // The equality guard stops a repeated true from appending the rows a second time,
                // since AddRange simply appends.
                if (expanded != value)
                {
                    expanded = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Expanded)));
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(StateIcon)));


                    if (expanded == true)
                    {
                        AddRange(DeviceListVal);
                    }
                    else
                    {
                        Clear();
                    }

                }
            }
        }

        public string StateIcon
        {
            get
            {
                if(!Expanded)
                {
                    return "expandArrow.png";
                }
                return "collapseArrow.png";
                
            }
        }
   }
}
