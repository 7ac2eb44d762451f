/*
 * Drives a dashboard that fetches usage data for the signed-in user and stores the raw JSON
 * response in a local table. It turns that response into three charts for a carousel plus a colour
 * legend. On start it waits on the main thread, then either reuses data fetched earlier that day
 * or fetches again, fills the device-type buttons and draws the charts. The refresh command
 * repeats fetch, buttons and charts in that order. Category and duration choices reach the charts
 * through CategorySelected, Duration and durationRangeDiff, which SetChartData reads each time it
 * rebuilds from the stored response.
 */
using LanriNia.APIModels;
using LanriNia.DatabaseModel;
using LanriNia.Helper;
using LanriNia.Models;
using LanriNia.Services;
using Newtonsoft.Json;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Xamarin.Forms;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;


namespace LanriNia.ViewModel
{
    public class DashboardViewModel : Base_VM
    {
        /// <summary>
        /// Starts true; SetChartData sets it false on each early exit and true only once charts are
        /// about to be built.
        /// </summary>
        private bool isDataAvailable { get; set; } = true;

        public bool IsDataAvailable
        {
            get { return isDataAvailable; }
            set
            {
                if (isDataAvailable == value)
                    return;

                isDataAvailable = value;
                OnPropertyChanged("IsDataAvailable");
            }
        }

        /// <summary>
        /// Local table holding the fetched JSON response; every reader here takes its first row.
        /// </summary>
        private DbTable<FetchedData> FetchedDataDb;

        /// <summary>
        /// Status table that this class only reads and writes under key 1, recording when a fetch
        /// started and whether it finished.
        /// </summary>
        private DbTable<AppStatusModel> AppStatusDb;

        private List<SelectListItem> durationOptions { get; set; } = new List<SelectListItem>();
        private List<SelectListItem> btnCategoryOptions { get; set; } = new List<SelectListItem>();

        public List<SelectListItem> DurationOptions
        {
            get { return durationOptions; }
            set
            {
                if (durationOptions == value)
                    return;

                durationOptions = value;
                OnPropertyChanged("DurationOptions");
            }
        }

        public List<SelectListItem> BtnCategoryOptions
        {
            get { return btnCategoryOptions; }
            set
            {
                if (btnCategoryOptions == value)
                    return;

                btnCategoryOptions = value;
                OnPropertyChanged("BtnCategoryOptions");
            }
        }

        private string durationSelected { get; set; } = string.Empty;
        private string categorySelected { get; set; } = string.Empty;

        private string btnCategorySelected { get; set; } = string.Empty;

        public string DurationSelected
        {
            get => durationSelected;
            set
            {
                if (durationSelected == value)
                    return;
                durationSelected = value;
                // The value must be "days/step" with numbers on both sides, otherwise Split or
                // Convert throws; "28/7" gives Duration 28 and durationRangeDiff 7.
                var split = value.Split('/');
                durationRangeDiff = Convert.ToInt32(split[1]);
                Duration = Convert.ToInt32(split[0]);
            }
        }


        public string CategorySelected
        {
            get => categorySelected;
            set
            {
                if (categorySelected == value)
                    return;
                categorySelected = value;
            }
        }

        public string BtnCategorySelected
        {
            get => btnCategorySelected;
            set
            {
                if (btnCategorySelected == value)
                    return;
                btnCategorySelected = value;
                // Keeps CategorySelected in step with the button choice, because SetChartData
                // filters by CategorySelected.
                CategorySelected = value;
                OnPropertyChanged("BtnCategorySelected");
            }
        }
        private int duration { get; set; }
        /// <summary>
        /// Width in days of each date range on the column chart, passed to ChartDateRangeHelper
        /// together with the window start.
        /// </summary>
        private int durationRangeDiff { get; set; }

        public int Duration
        {
            get { return duration; }
            set
            {
                if (duration == value)
                    return;

                duration = value;
            }
        }

        private bool showBtnCategory { get; set; }

        public bool ShowBtnCategory
        {
            get { return showBtnCategory; }
            set
            {
                if (showBtnCategory == value)
                    return;

                showBtnCategory = value;
                OnPropertyChanged("ShowBtnCategory");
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

        private string popupTxt { get; set; }

        public string PopupTxt
        {
            get => popupTxt;
            set
            {
                if (popupTxt == value)
                    return;

                popupTxt = value;

                OnPropertyChanged("PopupTxt");
            }
        }



        private bool _isBusy { get; set; }
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    // Busy state is shown through the popup: setting IsBusy sets ShowPopup, which
                    // raises its own change notification.
                    ShowPopup = value;

                }
            }
        }

        /// <summary>
        /// Maps each legend text to its hex colour for the selected category; it becomes an empty
        /// dictionary whenever there is nothing to chart.
        /// </summary>
        private Dictionary<string, string> colorCombo { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> ColorCombo
        {
            get { return colorCombo; }
            set
            {
                if (colorCombo == value)
                    return;

                colorCombo = value;
                OnPropertyChanged("ColorCombo");
            }
        }



        public ICommand DoFetchCommand { get; private set; }
        public ICommand CategorySelectedCommand { get; private set; }
        public ICommand DurationSelectedCommand { get; private set; }

        /// <summary>
        /// Replaced with a new collection on each successful chart build rather than edited in
        /// place.
        /// </summary>
        private ObservableCollection<PlotView> carouselSlideView { get; set; } = new ObservableCollection<PlotView>();
        public ObservableCollection<PlotView> CarouselSlideView
        {
            get { return carouselSlideView; }
            set
            {
                if (carouselSlideView != value)
                {
                    carouselSlideView = value;
                    OnPropertyChanged("CarouselSlideView");
                }
            }
        }

        /// <summary>
        /// Filtering and counting helper shared by SetChartData and all three chart builders.
        /// </summary>
        ProcessingData processingData = new ProcessingData();
        public DashboardViewModel()
        {
            FetchedDataDb = new DbTable<FetchedData>();
            AppStatusDb = new DbTable<AppStatusModel>();
            // Fetch first so the stored response is current, then rebuild the buttons from it,
            // then draw the charts with the category chosen there.
            DoFetchCommand = new Command(async () =>
            {
                IsBusy = true;
                await ExecuteFetchData();
                await UpdateBtnCategory();
                await SetChartData();
                IsBusy = false;
            });

            CategorySelectedCommand = new Command(async () =>
            {
                await ExecuteCategorySelectedCommand();
            });
            DurationSelectedCommand = new Command(async () =>
            {
                await ExecuteDurationSelectedCommand();
            });

            // Each Value encodes total days and range step as parsed by DurationSelected; "1
            // Month" is marked selected, matching the 28 and 7 that InitAsync sets.
            DurationOptions = new List<SelectListItem>
            {
                new SelectListItem {Text = "1 Week", Value = "7/1",IsSelected=false },
                new SelectListItem {Text = "1 Month", Value = "28/7",IsSelected=true},
                new SelectListItem {Text = "3 Month", Value = "90/15",IsSelected=false },
                new SelectListItem {Text = "6 Month", Value = "180/30",IsSelected=false }
            };

            // The initial load runs on the main thread after a 2-second delay, with the popup
            // shown throughout.
            Device.BeginInvokeOnMainThread(async () =>
            {
                IsBusy = true;
                await Task.Delay(2000);
                await InitAsync();
                IsBusy = false;
            });


        }

        private async Task<bool> InitAsync()
        {

            // App.dataFetched is a static flag shared across the app; once set, later instances
            // skip the fetch decision and go straight to buttons and charts.
            if (!App.dataFetched)
            {
                var fetchingStatus = await AppStatusDb.GetModel(1);

                if (fetchingStatus != null)
                {
                    // Data fetched earlier the same day is used as it is.
                    if (fetchingStatus.DataFetched && fetchingStatus.LastDataFetchedTime.ToString("dd MM yyyy").Equals(DateTime.Now.ToString("dd MM yyyy")))
                    {
                        // A fetch that started but did not succeed, or one from another day, leads
                        // to a new fetch below.
                        App.dataFetched = true;
                    }
                    else
                        await ExecuteFetchData();
                }
                else
                    await ExecuteFetchData();
            }

            await UpdateBtnCategory();
            // Sets the 1 Month default directly, 28 days in steps of 7, without going through
            // DurationSelected.
            this.durationRangeDiff = 7;
            this.Duration = 28;
            await SetChartData();


            return true;
        }

        /// <summary>
        /// Reads the stored response, shows device-type buttons only when there is more than one
        /// type, and selects the first type. With three types, three options are built and the
        /// first is marked selected. With no stored row it returns before touching any selection.
        /// </summary>
        private async Task<bool> UpdateBtnCategory()
        {
            var fetchedData = await FetchedDataDb.GetTableList();
            if (fetchedData.Count == 0)
                return true;

            var mobileDataModel = JsonConvert.DeserializeObject<List<MobileDataModel>>(fetchedData[0].Data);
            if (mobileDataModel.Count() <= 1)
                this.ShowBtnCategory = false;

            if (mobileDataModel.Count() > 1)
            {
                this.ShowBtnCategory = true;
                // A repeated DeviceType yields a repeated option, since the list is not
                // de-duplicated.
                var devices = mobileDataModel.Select(x => x.DeviceType).ToList();
                var model = new List<SelectListItem>();
                foreach (var device in devices)
                {
                    model.Add(new SelectListItem { Text = device, Value = device });
                }
                // Index 0 exists here because more than one device type was found.
                model[0].IsSelected = true;
                this.BtnCategoryOptions = model;
            }

            // An empty list leaves no category, and the charts show that no data is available.
            this.BtnCategorySelected = mobileDataModel.FirstOrDefault()?.DeviceType ?? string.Empty;

            return true;
        }

        /// <summary>
        /// Returns false only when offline; a failed HTTP response still marks this run as fetched,
        /// so no retry happens until the app starts again or the user refreshes.
        /// </summary>
        private async Task<bool> ExecuteFetchData()
        {
            // Offline, nothing is recorded and App.dataFetched is left unchanged, so a later
            // InitAsync decides again whether to fetch.
            if (!CrossConnectivity.Current.IsConnected)
            {
                return false;
            }

            // The status row is saved with FetchingStarted set before the request, so a stored row
            // still showing FetchingStarted marks a fetch that did not complete.
            var model = await AppStatusDb.GetModel(1);
            if (model == null)
            {
                model = new AppStatusModel { LastDataFetchedTime = DateTime.Now, FetchingStarted = true, DataFetched = false, Key = 1 };
            }
            else
            {
                model.LastDataFetchedTime = DateTime.Now;
                model.FetchingStarted = true;
                model.DataFetched = false;
            }

            await AppStatusDb.SaveModal(model);

            // The user id comes from secure storage and is sent as the only form field to the
            // FetchData endpoint.
            var userId = await SecureStorage.GetAsync("UserId");
            FormUrlEncodedContent formContent = new FormUrlEncodedContent
                (
                new[]
               {
                    new KeyValuePair<string, string>("UserId", userId),
               });


            // The client is disposed when the method returns.
            using var client = new HttpClient();
            HttpResponseMessage response;
            try
            {
                response = await client.PostAsync($"{App.BaseUrl}/Api/FetchData", formContent);
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                // An unreachable server or a timeout is handled like a failed response below.
                response = new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            }
            // Any non-success status, including the substituted 503, stores DataFetched as false,
            // which makes InitAsync fetch again on a later start.
            if (response.IsSuccessStatusCode)
            {
                var resdata = await response.Content.ReadAsStringAsync();
                // The table is dropped before saving, so the new response becomes the row that
                // readers take as fetchedData[0].
                await FetchedDataDb.DropTable();
                await FetchedDataDb.SaveModal(new FetchedData { Data = resdata });

                model.DataFetched = true;

            }
            else
                model.DataFetched = false;

            model.FetchingStarted = false;
            await AppStatusDb.SaveModal(model);

            App.dataFetched = true;

            return true;
        }


        /// <summary>
        /// Redraws from the stored response with the current CategorySelected; it does not fetch.
        /// </summary>
        private async Task<bool> ExecuteCategorySelectedCommand()
        {
            IsBusy = true;
            await SetChartData();

            IsBusy = false;

            return true;
        }

        /// <summary>
        /// Redraws from the stored response with the current Duration and durationRangeDiff; it
        /// does not fetch.
        /// </summary>
        private async Task<bool> ExecuteDurationSelectedCommand()
        {
            IsBusy = true;
            await SetChartData();


            IsBusy = false;
            return true;
        }



        /// <summary>
        /// Rebuilds the carousel and legend for CategorySelected over the last Duration days. There
        /// are three empty cases: no stored row, no matching device type, or nothing in range. Each
        /// sets IsDataAvailable false, clears ColorCombo and leaves the carousel as it was.
        /// </summary>
        private async Task<bool> SetChartData()
        {
            var fetchedData = await FetchedDataDb.GetTableList();
            if (fetchedData.Count == 0)
            {
                IsDataAvailable = false;
                ColorCombo = new Dictionary<string, string>();
                return true;
            }

            var mobileDataModel = JsonConvert.DeserializeObject<List<MobileDataModel>>(fetchedData[0].Data);
            // With no category chosen yet, the first device type is taken and the method returns
            // without drawing.
            if (string.IsNullOrEmpty(CategorySelected) && mobileDataModel.Count > 0)
            {
                CategorySelected = mobileDataModel[0].DeviceType;
                return true;
            }

            // Matching ignores case, so a category of "Phone" finds a DeviceType of "phone".
            var selectedCategoryData = mobileDataModel.Where(x => x.DeviceType.ToLower() == CategorySelected.ToLower()).FirstOrDefault();
            if (selectedCategoryData == null)
            {
                IsDataAvailable = false;
                ColorCombo = new Dictionary<string, string>();
                return true;
            }
            var devices = selectedCategoryData.Devices;

            // For Duration 28 this covers the 28 days up to the current time; both lists are
            // filtered from the same devices over the same window.
            var startDate = DateTime.Now.AddDays(-1 * duration);
            var endDate = DateTime.Now;
            var filteredEntries = processingData.GetFilteredEntries(devices, startDate, endDate);
            var filteredData = processingData.GetFilteredData(devices, startDate, endDate);

            if (filteredData.Count == 0 || filteredEntries.Count == 0)
            {
                IsDataAvailable = false;
                ColorCombo = new Dictionary<string, string>();
                return true;
            }

            IsDataAvailable = true;
            // Slide order is pie, column, stacked bar; each builder parses ColumnCombo again on
            // its own.
            this.CarouselSlideView = new ObservableCollection<PlotView> {
                GetPiechartView(filteredEntries,selectedCategoryData.ColumnCombo),
                GetColumnchartView(devices,selectedCategoryData.ColumnCombo),
                GetStackbarchartView(filteredData,selectedCategoryData.ColumnCombo)
            };

            var columnLegendText = processingData.DeseralizeColumnCombo(0, selectedCategoryData.ColumnCombo);
            var columnLegendColor = processingData.DeseralizeColumnCombo(1, selectedCategoryData.ColumnCombo);


            Dictionary<string, string> _colorList = new Dictionary<string, string>();

            // Legend texts and colours are paired by index; a repeated legend text would make
            // Dictionary.Add throw.
            for (int i = 0; i < columnLegendText.Count; i++)
            {
                _colorList.Add(columnLegendText[i], columnLegendColor[i]);
            }


            ColorCombo = _colorList;
            return true;

        }

        /// <summary>
        /// Draws one slice per legend column, sized by the count of filtered entries for that
        /// column and coloured from the paired hex value.
        /// </summary>
        private PlotView GetPiechartView(List<EntryModel> filteredEntries, string columnCombo)
        {
            var myModel = new ViewResolvingPlotModel { Title = "Overall Summary" };


            // Outside labels and tick lines are turned off; only the slice percentage, format
            // argument 2, is printed inside each slice, rounded to a whole number.
            var pieSeries = new OxyPlot.Series.PieSeries
            {
                StrokeThickness = 0.25,
                AngleSpan = 360,
                StartAngle = 0,
                TickHorizontalLength = 0,
                TickRadialLength = 0,
                OutsideLabelFormat = "",
                InsideLabelFormat = "{2:0} %"
            };

            var columnLegendText = processingData.DeseralizeColumnCombo(0, columnCombo);
            var columnLegendColor = processingData.DeseralizeColumnCombo(1, columnCombo);
            var entriesColumnCount = processingData.GetEntriesColumnCount(filteredEntries, columnLegendText);

            // entriesColumnCount is indexed in step with columnLegendText, so slice i takes count
            // i and colour i.
            for (int i = 0; i < columnLegendText.Count; i++)
            {
                var oxyColor = Xamarin.Forms.Color.FromHex(columnLegendColor[i]).ToOxyColor();
                pieSeries.Slices.Add(new OxyPlot.Series.PieSlice(columnLegendText[i], entriesColumnCount[i]) { Fill = oxyColor });
            }

            myModel.Series.Add(pieSeries);

            var plotView = new PlotView
            {
                Model = myModel
            };
            plotView.VerticalOptions = LayoutOptions.Fill;
            plotView.HorizontalOptions = LayoutOptions.Fill;
            return plotView;


        }

        /// <summary>
        /// Splits the Duration window into ranges of durationRangeDiff days and draws, for each
        /// legend column, one series with a count per range. For "3 Month" that is Duration 90 with
        /// a 15-day step.
        /// </summary>
        private PlotView GetColumnchartView(List<DeviceDataModel> deviceData, string columnCombo)
        {
            var myModel = new ViewResolvingPlotModel { Title = "Date-Range wise Summary" };

            // The window starts at midnight today minus Duration days, unlike SetChartData, which
            // counts back from the current time.
            var dateRange = ChartDateRangeHelper.GetDateRange(DateTime.Today.AddDays(-1 * duration), durationRangeDiff);
            var columnLegendText = processingData.DeseralizeColumnCombo(0, columnCombo);
            var columnLegendColor = processingData.DeseralizeColumnCombo(1, columnCombo);

            var categoryAxis = new CategoryAxis { Position = AxisPosition.Bottom, IsZoomEnabled = false, IsPanEnabled = false };
            var EntriesColumnData = new List<int[]>();

            foreach (var date in dateRange)
            {
                // The 1 Week view labels each column with a single day; longer views label the
                // span, EndDate first.
                if (duration != 7)
                    categoryAxis.ActualLabels.Add(date.EndDate.ToString("MMM dd") + "-" + date.StartDate.ToString("MMM dd"));
                else
                    categoryAxis.ActualLabels.Add(date.StartDate.ToString("MMM dd"));
                // EndDate and StartDate are passed in the same order as they appear in the label.
                var filteredEntries = processingData.GetFilteredEntries(deviceData, date.EndDate, date.StartDate);
                var entriesColumnCount = processingData.GetEntriesColumnCount(filteredEntries, columnLegendText);
                EntriesColumnData.Add(entriesColumnCount);

            }


            // Counts are gathered per range but series are built per legend column, so element[i]
            // picks column i's count in each range.
            for (int i = 0; i < columnLegendText.Count; i++)
            {

                var oxyColor = Xamarin.Forms.Color.FromHex(columnLegendColor[i]).ToOxyColor();
                var columnSeries = new ColumnSeries { StrokeThickness = 2, FillColor = oxyColor };
                foreach (var element in EntriesColumnData)
                {
                    columnSeries.Items.Add(new ColumnItem(element[i], -1));
                }

                myModel.Series.Add(columnSeries);
            }

            // The 90- and 180-day views get a smaller font for their longer span labels.
            if (duration == 7 || duration == 28)
            {
                categoryAxis.FontSize = 10;

            }
            else
            {
                categoryAxis.FontSize = 7.5;


            }
            myModel.Axes.Add(categoryAxis);
            myModel.Axes.Add(new LinearAxis { Position = AxisPosition.Left, IsZoomEnabled = false, IsPanEnabled = false });

            var plotView = new PlotView
            {
                Model = myModel
            };
            plotView.VerticalOptions = LayoutOptions.Fill;
            plotView.HorizontalOptions = LayoutOptions.Fill;
            return plotView;
        }

        /// <summary>
        /// Ranks devices by entry count in the filtered data and keeps at most the top 10. It draws
        /// one horizontal stacked bar per device, labelled with its location, with one segment per
        /// legend column.
        /// </summary>
        private PlotView GetStackbarchartView(List<DeviceDataModel> filteredData, string columnCombo)
        {
            var myModel = new ViewResolvingPlotModel { Title = "Location wise Summary" };

            var columnLegendText = processingData.DeseralizeColumnCombo(0, columnCombo);
            var columnLegendColor = processingData.DeseralizeColumnCombo(1, columnCombo);

            CategoryAxis categoryAxis = new CategoryAxis
            {
                FontSize = 10,
                MinorTickSize = 2,
                AxisTickToLabelDistance = 0,
                Position = AxisPosition.Left,
                IsZoomEnabled = false,
                IsPanEnabled = false
            };


            // Device ids must be distinct here, because Dictionary.Add throws on a repeated id.
            IDictionary<int, int> deviceIdEntryCount = new Dictionary<int, int>();
            foreach (var element in filteredData)
            {
                deviceIdEntryCount.Add(element.Device.Device_Id, element.Entries.Count);
            }
            var devicesByEntryCount = deviceIdEntryCount.OrderByDescending(x => x.Value).ToList();
            List<KeyValuePair<int, int>> topDevices;
            if (deviceIdEntryCount.Count > 10)
            {
                topDevices = devicesByEntryCount.Take(10).ToList();
            }
            else
                topDevices = devicesByEntryCount;
            // Reversal puts the busiest device last, which a left category axis draws at the top.
            topDevices.Reverse();
            var entriesColumnData = new List<int[]>();


            foreach (var element in topDevices)
            {
                var deviceId = element.Key;

                // The device's data is looked up again from filteredData so each label and its
                // counts follow the ranked order.
                var filteredDataelement = filteredData.Where(x => x.Device.Device_Id == deviceId).FirstOrDefault();
                if (filteredDataelement != null)
                {
                    var entriesColumnCount = processingData.GetEntriesColumnCount(filteredDataelement.Entries, columnLegendText);
                    entriesColumnData.Add(entriesColumnCount);
                    categoryAxis.ActualLabels.Add(filteredDataelement.Location);
                }

            }



            for (int i = 0; i < columnLegendText.Count; i++)
            {

                var oxyColor = Xamarin.Forms.Color.FromHex(columnLegendColor[i]).ToOxyColor();
                var barSeries = new BarSeries { StrokeThickness = 2, IsStacked = true, FillColor = oxyColor };
                foreach (var element in entriesColumnData)
                {
                    // Segments stack across series: bar k gets column i's count for device k as
                    // its i-th segment.
                    barSeries.Items.Add(new BarItem(element[i], -1));
                }

                myModel.Series.Add(barSeries);
            }



            myModel.Axes.Add(categoryAxis);
            myModel.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, IsZoomEnabled = false, IsPanEnabled = false });

            var plotView = new PlotView
            {
                Model = myModel
            };
            plotView.VerticalOptions = LayoutOptions.Fill;
            plotView.HorizontalOptions = LayoutOptions.Fill;
            return plotView;
        }
    }
}
