/*
 * Shows a loading page and then picks the app's first real page. When the page appears, it reads
 * "UserId" from secure storage. If a value is there, it switches to MainPage. Otherwise it saves a
 * fresh app-status record and switches to LoginPage.
 */
namespace LanriNia.Views {
    
    
    /// <summary>
    ///<para>Represents UI for the app to start with default UI at which there is loader to display as an initial load while loginpahe/home page downloads in back</para>
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\StarterPage.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class StarterPage : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        ///<para>Initial constructor to load the xaml components for the app</para>
        /// </summary>
        public StarterPage() {
            this.InitializeComponent();
        }
        
        private async System.Threading.Tasks.Task<bool> OnAppStartAsync() {
            // A null or empty value both lead to the login branch.
            string token = await Xamarin.Essentials.SecureStorage.GetAsync("UserId");
            if (!string.IsNullOrEmpty(token)) {
                global::Xamarin.Forms.Application.Current.MainPage= new MainPage();
            }
            else {
                // Key is fixed at 1, and both fetch flags start false with the current time
                // stamped.
                DatabaseModel.AppStatusModel appStatusModel = new DatabaseModel.AppStatusModel() { LastDataFetchedTime = global::System.DateTime.Now, DataFetched = false, FetchingStarted = false, Key = 1 };
                DatabaseModel.DbTable<DatabaseModel.AppStatusModel> AppStatusTable = new DatabaseModel.DbTable<DatabaseModel.AppStatusModel>();
                await AppStatusTable.SaveModal(appStatusModel);
                // The page switch waits for the save to finish, so login starts with the status
                // record stored.
                global::Xamarin.Forms.Application.Current.MainPage = new LoginPage();
            }
            return true;
        }
        
        /// <summary>
        ///<para>Called when the page has been rendered onto the UI. Calls an Async Method and Navigate</para>
        /// </summary>
        protected async override void OnAppearing() {
            base.OnAppearing();
            // The method is async void, so the caller does not wait for the page switch.
            await OnAppStartAsync();
        }
        
        
        /// <summary>
        /// Loads the layout from XAML when a resource or file provider can supply it; otherwise it
        /// builds a centred label above a running 75 by 75 activity indicator in code.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            if (global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery{AssemblyName = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(StarterPage)).Assembly.GetName(), ResourcePath = "Views/StarterPage.xaml", Instance = this})) {
                this.__InitComponentRuntime();
                return;
            }
            if ((Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null) && (Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(base.GetType()) != null)) {
                this.__InitComponentRuntime();
                return;
            }
            global::Xamarin.Forms.Label __label1 = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.ActivityIndicator __activityIndicator1 = new global::Xamarin.Forms.ActivityIndicator();
            global::Xamarin.Forms.StackLayout __stackLayout1 = new global::Xamarin.Forms.StackLayout();
            StarterPage __parent1 = this;
            global::Xamarin.Forms.Internals.INameScope __nameScope1 = global::Xamarin.Forms.Internals.NameScope.GetNameScope(__parent1);
            if ((__nameScope1 == null)) {
                __nameScope1 = new global::Xamarin.Forms.Internals.NameScope();
            }
            global::Xamarin.Forms.Internals.NameScope __nameScope = ((global::Xamarin.Forms.Internals.NameScope)(__nameScope1));
            global::Xamarin.Forms.Internals.NameScope.SetNameScope(__parent1, __nameScope);
            __label1.SetValue(global::Xamarin.Forms.Label.TextProperty, "App is loading.... Please wait");
            __label1.SetValue(global::Xamarin.Forms.Label.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            __label1.SetValue(global::Xamarin.Forms.Label.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
            __stackLayout1.Children.Add(__label1);
            __activityIndicator1.SetValue(global::Xamarin.Forms.ActivityIndicator.IsRunningProperty, true);
            __activityIndicator1.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 75d);
            __activityIndicator1.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 75d);
            __stackLayout1.Children.Add(__activityIndicator1);
            __parent1.SetValue(global::Xamarin.Forms.ContentPage.ContentProperty, __stackLayout1);
        }
        
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(StarterPage));
        }
    }
}
