/*
 * Signs a user in from the login page. The login command checks that both fields are filled and
 * the network is up, then posts the device identity, push token and credentials as one form field
 * to the server. A successful reply stores the returned user id in secure storage and in the local
 * user table, then swaps the app's main page. Any other outcome clears the busy state and shows an
 * alert with the server's message or a fallback one. IsBusy drives the loading popup through
 * ShowPopup.
 */
using LanriNia.APIModels;
using LanriNia.DatabaseModel;
using LanriNia.Models;
using LanriNia.Services;
using LanriNia.Views;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace LanriNia.ViewModel
{
    public class LoginPageViewModel : Base_VM
    {
        DbTable<NotificationToken> notificationDb;
        DbTable<UserTable> userDb;

        private string _username;
        private string _password;
        
        private string _message;
        bool _isBusy { get; set; } = false;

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


        /// <summary>
        /// Has no change notice of its own; the view sees the busy state only through ShowPopup.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;

            }
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    ShowPopup = value;
                }

            }
        }



        public string Username
        {
            get => _username;
            set
            {
                if (_username != value)
                {
                    _username = value;
                    OnPropertyChanged(nameof(Username));
                }
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                if (_password != value)
                {
                    _password = value;
                    OnPropertyChanged(nameof(Password));
                }
            }
        }

        private string TAG = "LoginPageViewModel";

        public LoginPageViewModel()
        {
            notificationDb = new DbTable<NotificationToken>();
            userDb = new DbTable<UserTable>();

            DoLoginCommand = new Command(async () => {

                await ExecuteLoginCommand();
            });
        }
        private async Task ExecuteLoginCommand()
        {
            // The checks run in order and stop at the first failure, each with its own alert;
            // IsBusy is not set yet, so there is no popup to clear.
            if (string.IsNullOrEmpty(Username))
            {

                await LoginPage.Instance.DisplayAlert("Error!", "Username Should not be Empty", "OK");

                return;
            }
            else if(string.IsNullOrEmpty(Password))
            {
                await LoginPage.Instance.DisplayAlert("Error!", "Password Should not be Empty", "OK");

                return;
            }
            else if (!CrossConnectivity.Current.IsConnected)
            {
                await LoginPage.Instance.DisplayAlert(
               "Network Error!",
               "No network available!",
               "OK");

                return;
            }

            IsBusy = true;
            // The identifier comes from a platform service registered with DependencyService.
            var deviceId = DependencyService.Get<IDevice>().GetIdentifier();

            // Any platform other than Android and iOS sends an empty device type.
            string deviceType = "";
            if (Device.RuntimePlatform == Device.Android)
            {
                deviceType = "Android";
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                deviceType = "iOS";
            }

            // Only the stored token with key 1 is read; without it the request carries "NA".
            var notificationToken = await notificationDb.GetModel(1);
            string notificationDeviceToken = "NA";
            if(notificationToken != null)
            {
                notificationDeviceToken = notificationToken.DeviceToken;
            }
            


            string phoneModel = DeviceInfo.Model;
            string phoneMake = DeviceInfo.Manufacturer;

            var loginReq = new MLoginReq()
            {
                Devid = deviceId,
                Devmodel = phoneMake + " " + phoneModel,
                Devtoken = notificationDeviceToken,
                Devtype = deviceType,
                Username = Username,
                Password = Password

            };

            string json = JsonConvert.SerializeObject(loginReq);

            // The serialized request travels as a single form field named Json rather than as a
            // JSON body.
            var data = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("Json", json),
                    });

            using HttpClient httpClient = new HttpClient();
            HttpResponseMessage httpResponseMessage;
            try
            {
                httpResponseMessage = await httpClient.PostAsync(
                                    App.BaseUrl + "/api/validatemobileuser", data);
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                // An unreachable server or a timeout is answered like an error status below.
                httpResponseMessage = new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            }

            bool isValid = false;
            LoginJsonResponse loginres;
            // A non-success status, including the ServiceUnavailable response built in the catch
            // above, goes to the else branch with a generic message.
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                loginres = JsonConvert.
                DeserializeObject<LoginJsonResponse>(await httpResponseMessage.Content.ReadAsStringAsync());

                // A success status alone does not sign in: the body's result must be exactly
                // "SUCCESS", and otherwise the body's own message is shown in the alert.
                if (loginres.result == "SUCCESS")
                {
                    isValid = true;
                }

            }
            else
            {
                //Invalid Login
                loginres = new LoginJsonResponse()
                {
                    result = "FAILURE",
                    message = "Login Error"

                };

            }


            if (isValid)
            {
                // A failure to write secure storage is only logged, so sign-in still goes on to
                // the local user table.
                try
                {
                    // On success the message field carries the user id, not display text.
                    await SecureStorage.SetAsync("UserId", loginres.message);
                }
                catch(Exception ex)
                {
                    Console.WriteLine(TAG + ": " + ex.Message);
                    
                }
                
                // Key is fixed at 1, the same key for every sign-in.
                var userTable = new UserTable()
                {
                    Userid = loginres.message,
                    Displayname = loginres.displayName,
                    ProfileImageUrl = "imageNotYetgiven",
                    Key = 1
                };

                await userDb.SaveModal(userTable);

                // IsBusy is not reset on this path; the login page is replaced instead.
                Application.Current.MainPage = new MainPage();
            }
            else
            {
                // Busy is cleared before the alert so the loading popup is gone while the message
                // shows.
                IsBusy = false;
                await LoginPage.Instance.DisplayAlert("Invalid Credentials", loginres.message, "OK");
            }
        }



        public ICommand DoLoginCommand { get; private set; }
    }
}
