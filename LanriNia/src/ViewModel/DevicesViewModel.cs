/*
 * Loads stored device data for the devices screen and exposes it as a list of collapsible location
 * groups filtered by device type. On construction it queues main-thread work that waits two
 * seconds, then runs UpdateBtnCategory and LoadDevices in that order, because the category chosen
 * by the first is the filter used by the second. IsBusy brackets that work and mirrors itself into
 * ShowPopup. Both steps read the first stored record and deserialize its Data JSON as a list of
 * type groups. Choosing another category through CategorySelectedCommand reruns only LoadDevices,
 * and tapping a header flips its Expanded state.
 */
using LanriNia.APIModels;
using LanriNia.DatabaseModel;
using LanriNia.Models;
using MvvmHelpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Windows.Input;

namespace LanriNia.ViewModel
{
    public class DevicesViewModel : Base_VM
    {
        DbTable<FetchedData> FetchedDataDb;

        /// <summary>
        /// LoadDevices replaces this collection as a whole rather than clearing and refilling it,
        /// so the public setter's change notice is what makes the view rebind.
        /// </summary>
        ObservableRangeCollection<DeviceListHeaderViewModel> deviceListHeader { get; set; } = new
            ObservableRangeCollection<DeviceListHeaderViewModel>();

        public ObservableRangeCollection<DeviceListHeaderViewModel> DeviceListHeader
        {
            get
            {
                return deviceListHeader;
            }
            set
            {
                if (deviceListHeader != value)
                {
                    deviceListHeader = value;
                    OnPropertyChanged(nameof(DeviceListHeader));
                }
            }
        }

        public ICommand HeaderClickCommand { private set; get; }
        public ICommand CategorySelectedCommand { private set; get; }

        bool _isBusy { get; set; } = false;
        /// <summary>
        /// Raises no notice of its own; the busy state reaches the view only through ShowPopup,
        /// which it sets to the same value.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;

            }
            set
            {
                if(_isBusy != value)
                {
                    _isBusy = value;
                    ShowPopup = value;
                }
              
            }
        }

        bool _showPopup { get; set; } = false;
        public bool ShowPopup
        {
            get
            {
                return _showPopup;
            }
            set
            {
                if (_showPopup != value)
                {
                    _showPopup = value;

                    OnPropertyChanged(nameof(ShowPopup));
                }
            }
        }



        string btnCategorySelected { get; set; } = String.Empty;
        /// <summary>
        /// Copies the choice into CategorySelected but does not reload; the reload happens only
        /// when CategorySelectedCommand runs and LoadDevices reads CategorySelected.
        /// </summary>
        public string BtnCategorySelected
        {
            get
            {
                return btnCategorySelected;
            }
            set
            {
                if (btnCategorySelected != value)
                {
                    btnCategorySelected = value;
                    CategorySelected = value;
                }
            }
        }


        string categorySelected { get; set; } = String.Empty;
        /// <summary>
        /// Raises no change notice, so the view is not told when UpdateBtnCategory sets the
        /// default; its only reader here is the LoadDevices filter.
        /// </summary>
        public string CategorySelected
        {
            get
            {
                return categorySelected;
            }
            set
            {
                if (categorySelected != value)
                {
                    categorySelected = value;
                }
            }
        }


        bool showBtnCategory { get; set; }
        public bool ShowBtnCategory
        {
            get
            {
                return showBtnCategory;
            }
            set
            {
                if (showBtnCategory != value)
                {
                    showBtnCategory = value;
                    OnPropertyChanged("ShowBtnCategory");
                }
            }
        }

        List<SelectListItem> btnCategoryOptions = new List<SelectListItem>();
        public List<SelectListItem> BtnCategoryOptions
        {
            get
            {
                return btnCategoryOptions;
            }
            set
            {
                // List Equals is reference equality, so assigning any new list instance, even one
                // with the same items, raises the notice.
                if (!btnCategoryOptions.Equals(value))
                {
                    btnCategoryOptions = value;
                    OnPropertyChanged(nameof(BtnCategoryOptions));
                }

            }
        }

        public DevicesViewModel()
        {
            FetchedDataDb = new DbTable<FetchedData>();
            HeaderClickCommand = new Command<DeviceListHeaderViewModel>((item) =>
            {
                ExecuteHeaderClickCommand(item);

            });

            CategorySelectedCommand = new Command(async () =>
            {
                await ExecuteCategorySelectedCommand();
            });


            // BeginInvokeOnMainThread queues the work and returns, so the constructor finishes
            // before any data loads and the list starts empty.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async() =>
            {
                IsBusy = true;

                await Task.Delay(TimeSpan.FromSeconds(2));
                await InitAsync();
               IsBusy = false;
            });
        }

        private async Task<bool> InitAsync()
        {
            await UpdateBtnCategory();
            await LoadDevices();
            return true;
        }

        private async Task<bool> UpdateBtnCategory()
        {

            List<FetchedData> listFetchedData = await FetchedDataDb.GetTableList();
            // With no stored record nothing changes here, CategorySelected stays empty, and
            // LoadDevices returns early on the same empty table.
            if(listFetchedData.Count == 0)
            {
                return true;
            }
            var mobileDataModel = JsonConvert.DeserializeObject<List<MobileDataModel>>
                (listFetchedData[0].Data);

            // Exactly one type hides the picker; a list with zero types leaves ShowBtnCategory as
            // it was.
            if(mobileDataModel.Count() == 1)
            {
                ShowBtnCategory = false;
            }

            // Two or more types give one option per type in stored order with the first marked
            // selected, so types A, B and C give three options with A selected.
            if(mobileDataModel.Count() > 1)
            {
                ShowBtnCategory = true;
                List<string> items = mobileDataModel.Select(x => x.DeviceType).ToList();

                List<SelectListItem> list = new List<SelectListItem>();
                foreach (var item in items)
                {
                    list.Add(new SelectListItem { Text = item, Value = item });
                }
                list[0].IsSelected = true;
                BtnCategoryOptions = list;
            }

            // Defaults to the first type; with no types there is no category.
            CategorySelected = mobileDataModel.FirstOrDefault()?.DeviceType ?? String.Empty;


            return true;
        }

        public async Task<bool> LoadDevices()
        {
            ObservableRangeCollection<DeviceListHeaderViewModel> deviceListHeaderViewModel
                = new ObservableRangeCollection<DeviceListHeaderViewModel>();

            List<FetchedData> listFetchedData = await FetchedDataDb.GetTableList();
            if (listFetchedData.Count == 0)
            {
                return true;
            }
            var mobileDataModel = JsonConvert.DeserializeObject<List<MobileDataModel>>
                (listFetchedData[0].Data);

            // Matches the category case-insensitively; with no matching type the list is empty.
            var devices = mobileDataModel.Where(x => x.DeviceType.ToLower() == CategorySelected.ToLower())
                .FirstOrDefault()?.Devices ?? new List<DeviceDataModel>();
            

            // Each device becomes its own header holding exactly one value row, so two devices at
            // the same location give two separate groups, not one group of two.
            foreach (var item in devices)
            {
                // Both dates are converted to local time and formatted as abbreviated month,
                // two-digit day and four-digit year, with month names from the current culture.
                DeviceListValue deviceValue = new DeviceListValue
                {
                    Device_Serial_Number = item.Device.Device_Serial_Number,                  
                    

                    Device_Activation_Date =
                    item.Device.Device_Activation_Date
                    .ToLocalTime().ToString("MMM dd yyyy"),

                    Device_Expiry_Date =
                    item.Device.Device_Expiry_Date
                    .ToLocalTime().ToString("MMM dd yyyy")
                };
                DeviceListHeader deviceHeader = new DeviceListHeader
                {
                    Device_Location = item.Location,

                    

                };

                deviceHeader.DeviceListVal.Add(deviceValue);

                // Passing false keeps each new group collapsed, so its row enters the visible
                // collection only after a header tap.
                deviceListHeaderViewModel.Add(new DeviceListHeaderViewModel(deviceHeader,false));
            }

            // The assignment comes last, so a load that returns early on an empty table leaves the
            // previous list on screen.
            DeviceListHeader = deviceListHeaderViewModel;
            return true;
        }

        void ExecuteHeaderClickCommand(DeviceListHeaderViewModel item)
        {
           
           // The header's own Expanded setter adds or clears its rows, so flipping the flag is all
           // the toggle needs.
           item.Expanded = !item.Expanded;
          
        }

        private async Task<bool> ExecuteCategorySelectedCommand()
        {
            // Shows the busy popup only around the reload; UpdateBtnCategory is not rerun, so the
            // options stay as first loaded.
            IsBusy = true;
            await LoadDevices();

            IsBusy = false;
            return true;
        }
    }
}
