/*
 * Drives a summary screen that reads cached device data from a local table, lets the user pick a
 * device category, locations and a date range, and shows the matching entries as per-day headers
 * with per-column counts. On every refresh, the first stored row's Data JSON is deserialized into
 * a list of MobileDataModel, and the category buttons, location options and daily list are all
 * built from it. Startup runs UpdateBtnCategory, then UpdateLocations, then UpdateSummaryData,
 * because the later steps read the CategorySelected value that the first one sets. View commands
 * toggle panels and expansion, and closing the filter panel or changing dates rebuilds the daily
 * list. IsBusy also shows and hides the popup during loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using System.Runtime.CompilerServices;

using System.Windows.Input;
using System.Collections.ObjectModel;
using LanriNia.ViewModel;
using MvvmHelpers;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using System.Globalization;
using OxyPlot.Xamarin.Forms;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using SQLite;
using Newtonsoft.Json;

using LanriNia.Models;
using LanriNia.Services;
using LanriNia.APIModels;
using LanriNia.DatabaseModel;
using Xamarin.Essentials;

namespace LanriNia.ViewModel
{
    public class SummaryPageViewModel : Base_VM
    {
        #region Private Variables
        /// <summary>
        /// Rows of the daily summary; UpdateSummaryData clears and refills this same instance, so
        /// bindings to it stay attached.
        /// </summary>
        ObservableRangeCollection<DailyCountHeaderViewModel> dailyCountList { get; set; } = new ObservableRangeCollection<DailyCountHeaderViewModel>();

        /// <summary>
        /// Cached fetch results; every Update method re-reads the whole table, uses only the first
        /// row's Data JSON, and returns early when the table is empty.
        /// </summary>
        DbTable<FetchedData> FetchedDataDb;
        ObservableCollection<DeviceLocation> locationList { get; set; } = new ObservableCollection<DeviceLocation>();
        private ObservableCollection<ActualDataViewModel> _actualdataList = new ObservableCollection<ActualDataViewModel>();

        string categorySelected { get; set; } = string.Empty;
        string btnCategorySelected { get; set; } = string.Empty;
        /// <summary>
        /// Shared helper that filters entries, splits the column list and counts values;
        /// UpdateSummaryData and ExecuteSelectListItemCommand both call it.
        /// </summary>
        ProcessingData processingData = new ProcessingData();

        /// <summary>
        /// Locations passed as the filter to UpdateSummaryData; UpdateLocations fills
        /// LocationOptions, not this list.
        /// </summary>
        List<string> locationSelected { get; set; } = new List<string>();
        List<SelectListItem> btnCategoryOptions { get; set; } = new List<SelectListItem>();
        List<SelectListItem> locationOptions { get; set; } = new List<SelectListItem>();

        /// <summary>
        /// True until the constructor's startup load finishes; ExecuteDateChange does nothing while
        /// it is set, so date changes during startup don't start a second load alongside InitAsync.
        /// </summary>
        bool doInitSync = true;
        #endregion

        #region PublicProperties
        public ObservableRangeCollection<DailyCountHeaderViewModel> DailyCountList
        {
            get {
                return dailyCountList;
            }
            set {
                dailyCountList = value;
                OnPropertyChanged("DailyCountList");
            }
        }
        public ICommand HeaderClickCommand { get; private set; }
        public ICommand PopupOutsideClickCommand { get; private set; }
        public ICommand FilterIconClickCommand { get; private set; }
        public ICommand SelectListItemCommand { get; private set; }
        public ICommand CategorySelectedCommand { get; private set; }

        public ObservableCollection<DeviceLocation> LocationList
        {
            get
            {
                return locationList;
            }

            set
            {
                if (locationList != value)
                {
                    locationList = value;

                    OnPropertyChanged("LocationList");
                }
            }
        }

		public ObservableCollection<ActualDataViewModel> ActualDataList
		{
			get
			{
				return _actualdataList;
			}

			set
			{
				if (_actualdataList != value)
				{
                    _actualdataList = value;

					OnPropertyChanged("ActualDataList");
				}
			}
		}

		DateTime maxFromDate { get; set; }
		public DateTime MaxFromDate
		{
			get { return maxFromDate; }
			set
			{
				if (maxFromDate != value)
				{
                    maxFromDate = value;
					OnPropertyChanged("MaxFromDate");
				}
			}
		}

		DateTime minToDate { get; set; }
		public DateTime MinToDate
		{
			get { return minToDate; }
			set
			{
				if (minToDate != value)
				{
                    minToDate = value;
					OnPropertyChanged("MinToDate");
				}
			}
		}

		DateTime maxToDate
		{
			// Read each time, so the upper bound for ToDate follows the clock instead of being
			// fixed at construction.
			get { return DateTime.Now; }
		}
		public DateTime MaxToDate
		{
			get { return maxToDate; }
		}

		DateTime fromDate { get; set; }
		/// <summary>
		/// Each accepted change also becomes MinToDate, so the to-date picker can't go below the
		/// from-date; the ToDate setter does the same in reverse through MaxFromDate.
		/// </summary>
		public DateTime FromDate
		{
			get { return fromDate; }
			set
			{
				if (fromDate != value)
				{
                    fromDate = value;
					MinToDate = value;
					OnPropertyChanged("FromDate");
				}
			}
		}

		DateTime toDate { get; set; }
		public DateTime ToDate
		{
			get { return toDate; }
			set
			{
				if (toDate != value)
				{
					toDate = value;
					MaxFromDate = value;
					OnPropertyChanged("ToDate");
				}
			}
		}

		private bool _isBusy { get; set; }
		/// <summary>
		/// Raises no change for IsBusy itself; the value goes to ShowPopup, so the popup shows for
		/// the whole load and hides when IsBusy returns to false.
		/// </summary>
		public bool IsBusy
		{
			get { return _isBusy; }
			set
			{
				if (_isBusy != value)
				{
					_isBusy = value;

					ShowPopup = value;
				}
			}
		}

		private bool _showPopup { get; set; }
		public bool ShowPopup
		{
			get { return _showPopup; }
			set
			{
				if (_showPopup != value)
				{
					_showPopup = value;

					OnPropertyChanged("ShowPopup");
				}
			}
		}

		string popupTxt { get; set; }
		public string PopupTxt
		{
			get { return popupTxt; }
			set
			{
				if (popupTxt != value)
				{
					popupTxt = value;
					OnPropertyChanged("PopupTxt");
				}
			}
		}

		private bool _filterPanelIsVisible { get; set; }
		public bool FilterPanelIsVisible
		{
			get { return _filterPanelIsVisible; }
			set
			{
				if (_filterPanelIsVisible != value)
				{
					_filterPanelIsVisible = value;

					OnPropertyChanged("FilterPanelIsVisible");
                }
			}
		}

		private bool _actualDataPanelIsVisible { get; set; }
		public bool ActualDataPanelIsVisible
		{
			get { return _actualDataPanelIsVisible; }
			set
			{
				if (_actualDataPanelIsVisible != value)
				{
					_actualDataPanelIsVisible = value;

					OnPropertyChanged("ActualDataPanelIsVisible");
				}
			}
		}

		/// <summary>
		/// Raises no change notification; UpdateLocations and UpdateSummaryData read it to pick the
		/// MobileDataModel whose DeviceType matches, ignoring case.
		/// </summary>
		public string CategorySelected
		{
			get { return categorySelected; }
			set
			{
				if(categorySelected != value)
				{
                    categorySelected = value;
                }
			}
		}

		/// <summary>
		/// Also sets CategorySelected, so the next UpdateCategory call loads that category; neither
		/// setter reloads data by itself.
		/// </summary>
		public string BtnCategorySelected
		{
			get { return btnCategorySelected; }
			set
			{
				if (btnCategorySelected != value)
				{
                    btnCategorySelected = value;
                    CategorySelected = value;
                }
			}
		}

		public List<string> LocationSelected
		{
			get { return locationSelected; }
			set
			{
				// List.Equals compares references, so any new list instance replaces the old one
				// even when the contents are equal.
				if (!locationSelected.Equals(value))
				{
                    locationSelected = value;
				}
			}
		}

		private bool showBtnCategory { get; set; }
		public bool ShowBtnCategory
		{
			get { return showBtnCategory; }
			set
			{
				if (showBtnCategory != value)
				{
					showBtnCategory = value;

                    OnPropertyChanged("ShowBtnCategory");
                }
			}
		}

		public List<SelectListItem> BtnCategoryOptions
		{
			get { return btnCategoryOptions; }
			set
			{
				// Same reference check as LocationSelected, so each new list from
				// UpdateBtnCategory always raises the change.
				if (!btnCategoryOptions.Equals(value))
				{
                    btnCategoryOptions = value;

					OnPropertyChanged("BtnCategoryOptions");
                }
			}
		}

		public List<SelectListItem> LocationOptions
		{
			get { return locationOptions; }
			set
			{
				if (!locationOptions.Equals(value))
				{
                    locationOptions = value;

                    OnPropertyChanged("LocationOptions");
                }
			}
		}
        #endregion

        /// <summary>
        /// The range starts 30 days back; FromDate is set before ToDate, so MinToDate and
        /// MaxFromDate end up as the two ends of the range.
        /// </summary>
        public SummaryPageViewModel()
        {
            FetchedDataDb = new DbTable<FetchedData>();
            FromDate = DateTime.Now.AddDays(-30);
            ToDate = DateTime.Now;

            HeaderClickCommand = new Command<object>(ExecuteHeaderClickCommand);
            PopupOutsideClickCommand = new Command(async () => await ExecutePopupOutsideClickCommand());
            FilterIconClickCommand = new Command(() => ExecuteFilterIconClickCommand());
            CategorySelectedCommand = new Command(async () => await ExecuteCategorySelectedCommand());
            SelectListItemCommand = new Command<object>(ExecuteSelectListItemCommand);

            // The queued work runs after the constructor returns. It shows the busy popup, waits 2
            // seconds, runs InitAsync, and only then clears doInitSync.
            Device.BeginInvokeOnMainThread(async () => 
            {
                IsBusy = true;
                await Task.Delay(2000);
               await InitAsync();
                IsBusy = false;
                doInitSync = false;
            });
        }

        /// <summary>
        /// Category buttons must come first, because UpdateCategory reads CategorySelected, which
        /// UpdateBtnCategory sets from the first stored model.
        /// </summary>
        async Task<bool> InitAsync()
        {
            await UpdateBtnCategory();
            await UpdateCategory();
            return true;
        }

        async Task<bool> UpdateCategory()
        {
            await UpdateLocations();
            await UpdateSummaryData();
            return true;
        }


        /// <summary>
        /// Builds one option per device of the selected category, all preselected; if the table is
        /// empty or no model matches the category, LocationOptions keeps its previous value.
        /// </summary>
        async Task<bool> UpdateLocations()
        {
            var dbData = await FetchedDataDb.GetTableList();
            if (dbData.Count == 0)
            {
                return true;
            }

            var mobileDataModel = JsonConvert.DeserializeObject<List<MobileDataModel>>(dbData[0].Data);
            // FirstOrDefault keeps only the first model whose type matches, so duplicate device
            // types after it are never shown.
            var selectedCategoryData = mobileDataModel.Where(x => x.DeviceType.ToLower() == this.CategorySelected.ToLower()).FirstOrDefault();

            if (selectedCategoryData == null)
            {
                return true;
            }

            List<SelectListItem> _locationOptions = new List<SelectListItem>();

            foreach (var item in selectedCategoryData.Devices)
            {
                _locationOptions.Add(new SelectListItem { IsSelected = true, Text = item.Location, Value = item.Location });
            }

            this.LocationOptions = _locationOptions;

            return true;
        }

        async Task<bool> UpdateBtnCategory()
        {
            var dbData = await FetchedDataDb.GetTableList();
            if (dbData.Count == 0)
            {
                return true;
            }

            var mobileDataModel = JsonConvert.DeserializeObject<List<MobileDataModel>>(dbData[0].Data);

            // With exactly one model the category button is hidden; with zero models neither
            // branch runs and ShowBtnCategory keeps its old value.
            if (mobileDataModel.Count() == 1)
            {
                ShowBtnCategory = false;
            }

            if (mobileDataModel.Count() > 1)
            {
                ShowBtnCategory = true;
                var deviceTypes = mobileDataModel.Select(x => x.DeviceType).ToList();
                List<SelectListItem> _btnCategoryOptions = new List<SelectListItem>();

                foreach (var item in deviceTypes)
                {
                    _btnCategoryOptions.Add(new SelectListItem { Text = item, Value = item });
                }

                // The first device type starts selected; this branch only runs with at least two
                // models, so index 0 exists.
                _btnCategoryOptions[0].IsSelected = true;
                BtnCategoryOptions = _btnCategoryOptions;
            }

            // Runs for any list, so a single category is still selected even though its button is
            // hidden. An empty list leaves no category.
            CategorySelected = mobileDataModel.FirstOrDefault()?.DeviceType ?? string.Empty;

            return true;
        }

        /// <summary>
        /// Rebuilds DailyCountList from stored data for the current category, locations and dates.
        /// If no category is chosen yet, it only picks the first model's type and returns without
        /// building rows, so a second call is needed to fill the list.
        /// </summary>
        async Task<bool> UpdateSummaryData()
        {
            var dbData = await FetchedDataDb.GetTableList();

            if (dbData.Count == 0)
            {
                return true;
            }

            var mobileDataModel = JsonConvert.DeserializeObject<List<MobileDataModel>>(dbData[0].Data);

            if (string.IsNullOrEmpty(this.CategorySelected) && mobileDataModel.Count > 0)
            {
                this.CategorySelected = mobileDataModel[0].DeviceType;
                return true;
            }

            var selectedCategoryData = mobileDataModel.Where(x => x.DeviceType.ToLower() == this.CategorySelected.ToLower()).FirstOrDefault();

            if (selectedCategoryData == null)
            {
                return true;
            }

            // Cleared only after a matching category is found, so the early returns above leave
            // the previous rows on screen.
            DailyCountList.Clear();

            var locations = LocationSelected;

            // The date is formatted then reparsed with a fixed pattern so the range starts at
            // 00:00:00 on FromDate regardless of the time part; the invariant culture on both
            // sides keeps the Gregorian year and "AM"/"PM" independent of device locale.
            // Example: FromDate 14:30 on 05-03-2024 becomes 05-03-2024 00:00:00.
            DateTime StartDateTime = DateTime.ParseExact(FromDate.ToString("dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + " 00:00:00:AM", "dd-MM-yyyy hh:mm:ss:tt", System.Globalization.CultureInfo.InvariantCulture);
            // The end is 23:59:59 on ToDate, so equal from and to dates cover that whole day; for
            // example, ToDate 05-03-2024 09:00 becomes 05-03-2024 23:59:59.
            DateTime EndDateTime = DateTime.ParseExact(ToDate.ToString("dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + " 11:59:59:PM", "dd-MM-yyyy hh:mm:ss:tt", System.Globalization.CultureInfo.InvariantCulture);

            var devices = selectedCategoryData.Devices;
            var summaryObject = processingData.GetFilteredSummaryEntries(devices, locations, StartDateTime, EndDateTime); // Summary Data
            // Sorting newest first before GroupBy puts the groups newest day first, since GroupBy
            // keeps the order in which each key is first met; each day's entries also stay newest
            // first. Keys are local dates in the current culture's "MMM dd yyyy" form.
            var groupedData = summaryObject.OrderByDescending(x => x.EntryTime.ToLocalTime()).ToList().GroupBy(x => x.EntryTime.ToLocalTime().ToString("MMM dd yyyy"));
            var colSplit = processingData.DeseralizeColumnCombo(0, selectedCategoryData.ColumnCombo);
            foreach (var item in groupedData)
            {
                // colnums is read by the same index as colSplit, so it must have at least
                // colSplit.Count entries; Dictionary.Add throws if colSplit holds a name twice.
                var colnums = processingData.GetSummaryEntriesColumnCount(item.ToList(), colSplit);
                Dictionary<string, int> dataValues = new Dictionary<string, int>();

                for(int i = 0; i < colSplit.Count; i++)
                {
                    dataValues.Add(colSplit[i], colnums[i]);
                }

                var fdback = new Feedback { DataValues = dataValues, dataList = item.ToList() };
                // TotalCount is the number of entries on that local date, for example 3 entries
                // give 3; each header holds a single Feedback carrying all of them.
                var dailyCount = new DailyCountHeader { Date = item.Key, TotalCount = item.Count() };
                dailyCount.Feedbacks.Add(fdback);

                DailyCountList.Add(new DailyCountHeaderViewModel(dailyCount, false));
            }

            return true;
        }

        /// <summary>
        /// Expects a FeedbackViewModel, and any other parameter fails the cast. Groups the entries
        /// by location in first-seen order, lists each group oldest first with 12-hour local times,
        /// and then opens the detail panel.
        /// </summary>
        void ExecuteSelectListItemCommand(object param)
        {
            var feedBack = (FeedbackViewModel)param;

            var locationGroups = feedBack.dataList.GroupBy(x => x.Location).ToList();

            ActualDataList.Clear();
            foreach (var item in locationGroups)
            {
                ActualDataModel actualDataModel = new ActualDataModel();
                actualDataModel.Location = item.Key;

                foreach(var entry in item.ToList().OrderBy(x=>x.EntryTime.ToLocalTime()).ToList())
                {
                    actualDataModel.items.Add(new ActualDataItemModel
                    {
                        Time = entry.EntryTime.ToLocalTime().ToString("hh:mm:ss tt"),
                        Feedback = processingData.GetFeedbackVal(entry),
                        CustomerIdentity = entry.Customer_Identity
                    });
                }

                ActualDataList.Add(new ActualDataViewModel(actualDataModel,true));
            }

            ActualDataPanelIsVisible = true;
        }

        /// <summary>
        /// Flips Expanded on either header kind; any other parameter type is ignored.
        /// </summary>
        void ExecuteHeaderClickCommand(object item)
        {
            if(item is DailyCountHeaderViewModel)
            {
                var headerViewModel = (DailyCountHeaderViewModel)item;
                headerViewModel.Expanded = !headerViewModel.Expanded;
            }

            if (item is ActualDataViewModel)
            {
                var headerViewModel = (ActualDataViewModel)item;
                headerViewModel.Expanded = !headerViewModel.Expanded;
            }
        }

        /// <summary>
        /// Closing the filter panel is the step that applies new location filters, by rebuilding
        /// the summary under the busy popup; the detail panel just closes.
        /// </summary>
        async Task<bool> ExecutePopupOutsideClickCommand()
        {
            if (FilterPanelIsVisible)
            {
                FilterPanelIsVisible = false;
                IsBusy = true;
                 await UpdateSummaryData();
                IsBusy = false;
            }


            if (ActualDataPanelIsVisible)
            {
                ActualDataPanelIsVisible = false;
            }


            return true;
        }

        /// <summary>
        /// Toggles the filter panel; opening it loads nothing, and the reload waits for the outside
        /// click.
        /// </summary>
        void ExecuteFilterIconClickCommand()
        {
            if (!_filterPanelIsVisible)
            {
                FilterPanelIsVisible = true;
            }
            else
            {
                FilterPanelIsVisible = false;
            }
        }

        /// <summary>
        /// Reloads locations and summary for whatever CategorySelected holds, which
        /// BtnCategorySelected sets.
        /// </summary>
        async Task<bool> ExecuteCategorySelectedCommand()
        {
            IsBusy = true;
            await UpdateCategory();
            IsBusy = false;
            return true;
        }

        /// <summary>
        /// Public entry for date changes; it is skipped until startup finishes, then rebuilds the
        /// daily list from the current FromDate and ToDate.
        /// </summary>
        public async Task<bool> ExecuteDateChange()
        {

            if (doInitSync)
            {
                return true;
            }

            IsBusy = true;
            await UpdateSummaryData();
           IsBusy = false;

            return true;
        }

    }

    /// <summary>
    /// Selectable location entry whose IsSelected raises a change only when the value actually
    /// differs.
    /// </summary>
    public class DeviceLocation : Base_VM
    {
        public string LocationName { get; set; }

        private bool _isSelected { get; set; }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;

                    OnPropertyChanged("IsSelected");
                }
            }
        }
    }


}
