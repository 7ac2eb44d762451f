/*
 * Shows a waiting page while it downloads the user's data entries and devices from the server and
 * stores them in local tables, tracking progress in one status record with Key 1. The constructor
 * creates the three tables and starts the fetch. The fetch first marks fetching as started, then
 * posts the stored user id, saves each returned record and writes the final status. Once the try
 * block ends, the page replaces the app's main page.
 */
using LanriNia.APIModels;
using LanriNia.DatabaseModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanriNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FetchingWaiterPage : ContentPage
    {
        DbTable<DataEntry5> DataEntryDb;
        DbTable<Devices> DeviceDb;
        DbTable<AppStatusModel> AppStatusDb;
        public FetchingWaiterPage()
        {
            InitializeComponent();
            DataEntryDb = new DbTable<DataEntry5>();
            DeviceDb = new DbTable<Devices>();
            AppStatusDb = new DbTable<AppStatusModel>();
            // Not awaited, so the constructor returns and the page shows while the fetch runs.
            OnFetchingDataAsync();
        }

        private async void OnFetchingDataAsync()
        {
            // Every status write uses Key 1, so all three describe the same record.
            AppStatusModel appStatusModel = new AppStatusModel()
            {
                LastDataFetchedTime = DateTime.Now,
                FetchingStarted = true,
                DataFetched = false,
                Key = 1
            };
            await AppStatusDb.SaveModal(appStatusModel);
            // Stays empty if reading secure storage throws, and the catch then skips the request.
            string UserID = "";
            try
            {
                UserID = await SecureStorage.GetAsync("UserId");
                var keyValues = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("UserId", UserID)
                    };
                // The user id goes as a form field named UserId, not in the URL.
                var formContent = new FormUrlEncodedContent(keyValues);
                var client = new HttpClient();
                HttpResponseMessage getrequest = await client.PostAsync(App.BaseUrl + "/Api/FetchDataEntry", formContent);
                FetchDataModel fetchData = new FetchDataModel();
                if (getrequest.IsSuccessStatusCode)
                {
                    string result = await getrequest.Content.ReadAsStringAsync();
                    fetchData = JsonConvert.DeserializeObject<FetchDataModel>(result);
                    foreach (DataEntry5 de in fetchData.deRes)
                    {
                        await DataEntryDb.SaveModal(de);
                    }
                    foreach (Devices device in fetchData.deviceRes)
                    {
                        await DeviceDb.SaveModal(device);
                    }
                    appStatusModel = new AppStatusModel()
                    {
                        LastDataFetchedTime = DateTime.Now,
                        FetchingStarted = false,
                        DataFetched = true,
                        Key = 1
                    };
                    await AppStatusDb.SaveModal(appStatusModel);
                }
                else
                {
                    // A non-success response stores no records and leaves DataFetched false with
                    // FetchingStarted cleared.
                    appStatusModel = new AppStatusModel()
                    {
                        LastDataFetchedTime = DateTime.Now,
                        FetchingStarted = false,
                        DataFetched = false,
                        Key = 1
                    };
                    await AppStatusDb.SaveModal(appStatusModel);
                }

            }
            catch (Exception)
            {
            }
            // Runs whether the request succeeded, failed or threw inside the try, since the catch
            // swallows every exception.
            Application.Current.MainPage = new MainPage();
        }
    }
}
