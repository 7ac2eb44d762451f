using System;
using LanriNia.DatabaseModel;
using LanriNia.Styles;
using LanriNia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using LanriNia.Services;

namespace LanriNia {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {

        public static string AppName { get { return "CyviLix"; } }
        /// <summary>
        /// The API address: the setting LANRINIA_BASE_URL when given, else the service's own.
        /// </summary>
        public static string BaseUrl { get { return Environment.GetEnvironmentVariable("LANRINIA_BASE_URL") ?? "https://app.service.example"; } }

        /// <summary>
        /// version of the tables
        /// if i update any table structure or add new table this value should be incremented by 1
        /// </summary>

        static int db_version = 4;

        /// <summary>
        /// All table versions share db_version, so raising it by one marks every table as changed
        /// at once.
        /// </summary>
        public static int V_Header = db_version;
        public static int V_AppStatusTable = db_version;
        public static int V_FetchedDataTable = db_version;
        public static int V_NotificationToken = db_version;
        public static int V_UserTable = db_version;
        public static int V_StoreNotifications = db_version;


        public static bool dataFetched = false;

        /// <summary>
        /// Static state lives for the whole process and starts cleared on each launch.
        /// </summary>
        public static bool ShowNotificationModel { get; set; } = false;
        public static int NotificationId { get; set; } = 0;
        public App() {
            /// Initialis the component
            InitializeComponent();

            /// calling method to load syles for app
            Loadstyles();
            // StarterPage is shown until the startup routine replaces MainPage.
            MainPage = new StarterPage();

        }

        /// <summary>
        /// this method will merge gernal style dictionary to resource dictionary
        /// so that this generalStyle can be accessed to all pages
        /// </summary>
        void Loadstyles() {

            // if any new style dictionary file is added it should be added below
            dictionary.MergedDictionaries.Add(new GeneralStyles());
        }

        /// <summary>
        /// method to instantiate when app start
        /// </summary> 
        protected override void OnStart () {
        }

        private void DbMigrationAsync() {
        }



        /// <summary>
        /// Push is set up on this device once a push token is stored under key 1.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> CheckNotificationPushSettings() {
            var token = await new DbTable<NotificationToken>().GetModel(1);
            return !string.IsNullOrEmpty(token?.DeviceToken);
        }

        protected override void OnSleep () {
            // Handle when your app sleeps
        }

        protected override void OnResume () {
            // Handle when your app resumes

        }


        private async void OnAppStart () {
            // Migration is awaited before any table is read or written, so the status row below is
            // saved against the current schema.
            await MigrationService.DBMigrationController();

            // A non-empty stored UserId is taken as a signed-in user; a missing or empty value
            // leads to the login path.
            if (!string.IsNullOrEmpty( await SecureStorage.GetAsync ("UserId"))) {
                MainPage = new MainPage();
            } else {
                // Key is fixed at 1, so each start without a user writes the same single status
                // row rather than adding new ones.
                var appStatusModel = new AppStatusModel {
                    LastDataFetchedTime = DateTime.Now,
                    DataFetched = false,
                    FetchingStarted = false,
                    Key = 1
                };
                var _appStatus = new DbTable<AppStatusModel>();

                await _appStatus.SaveModal(appStatusModel);
                MainPage = new LoginPage();
            }
        }
    }
}
