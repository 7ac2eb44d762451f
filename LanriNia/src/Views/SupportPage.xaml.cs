/*
 * Lets the user reach support in three ways: posting a typed message to the server, opening the
 * phone dialer, or composing an email. Submit_Clicked checks the editor text and the network,
 * shows a busy popup, posts the stored UserId and the message as form fields, and hides the popup
 * in each result branch before alerting. Mail_Support reads a local user record to sign the mail
 * body, then hands the message to the platform's email composer.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using LanriNia.DatabaseModel;
using LanriNia.Models;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanriNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportPage : ContentPage
    {
        public SupportPage()
        {
            InitializeComponent();
        }

        async void Submit_Clicked(System.Object sender, System.EventArgs e)
        {
            // Null or empty text stops here, before any network or storage access, so the popup
            // never appears.
            if(string.IsNullOrEmpty(editor.Text))
            {
                await DisplayAlert("Input Error!", "Input should not be empty", "Ok");
                return;
            }
            if(!CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert("Connectivity Error!", "No network Connection", "Ok");
                return;
            }
            // The popup is shown before the awaits, so it covers both the secure-storage read and
            // the post.
            Popup.IsVisible = true;
            var userid = await SecureStorage.GetAsync("UserId");
            var formContent = new FormUrlEncodedContent(new[]
           {
                new KeyValuePair<string,string>("UserId",userid),
                new KeyValuePair<string,string>("message",editor.Text),
            });
            // A new client is created per click and disposed when the method returns, through the
            // using declaration.
            using var httpclient = new HttpClient();
            HttpResponseMessage responseMessage;
            try
            {
                responseMessage = await httpclient.PostAsync(App.BaseUrl + "/api/submitusermessage", formContent);
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is System.Threading.Tasks.TaskCanceledException)
            {
                // An unreachable server or a timeout is answered like an error status below.
                responseMessage = new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            }
            // A 2xx status alone is not treated as success. The JSON body's Status must also equal
            // "SUCCESS"; otherwise the server's Message is shown.
            if(responseMessage.IsSuccessStatusCode)
            {
                var response = JsonConvert.DeserializeObject<MessageResponse>(await responseMessage.Content.ReadAsStringAsync());
                if(response.Status == "SUCCESS")
                {
                    Popup.IsVisible = false;
                    await DisplayAlert("Success!", "Submitted Successfully! We will get back to you shortly!", "Ok");
                    // The editor is cleared only on success, so the typed text stays available for
                    // another try after any error.
                    editor.Text = "";
                }
                else
                {
                    Popup.IsVisible = false;
                    await DisplayAlert("Error!", response.Message, "Ok");
                }
            }
            else
            {
                Popup.IsVisible = false;
                await DisplayAlert("Server Error!", "Servor Error!! Will try later!!", "Ok");
            }
        }

        void Call_Support(System.Object sender, System.EventArgs e)
        {
            PhoneDialer.Open("+915550100200");
        }

        async void Mail_Support(System.Object sender, System.EventArgs e)
        {
            try
            {
                DbTable<UserTable> userTable = new DbTable<UserTable>();
                // Reads the record with key 1 so its Displayname can sign the mail body; without one
                // the body is left unsigned.
                UserTable profileTable = await userTable.GetModel(1);
                var message = new EmailMessage
                {
                    Subject = "Queries/Suggestions/Feedbacks",
                    Body = "Hello Cyvilix, \n\n\n Thanks,\n"+profileTable?.Displayname+".",
                    To = { "support@helpdesk.example" }
                };
                // Only FeatureNotSupportedException leads to an alert. Other exceptions end the
                // handler without any message.
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException fne)
            {
                // Email is not supported on this device
                await DisplayAlert("Error!", "Sorry!! Email is not supported on this device.", "Ok");
            }
            catch (Exception ex)
            {

            }
        }
    }
}
