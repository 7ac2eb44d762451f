// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init installs a Forms platform with no
// screen (main thread, timers, named sizes, system resources, renderer and dependency
// registration, alerts recorded and answered), FormsAppCompatActivity loads the app, and
// EditorRenderer gives custom renderers a native control to style. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>Every alert the app has shown, oldest first.</summary>
        public static List<AlertArguments> Alerts { get; } = new List<AlertArguments>();

        public static bool IsInitialized { get; private set; }

        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            if (IsInitialized)
                return;
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            // Registers the renderers the loaded assemblies export, then their [Dependency] classes.
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            // The answer is the cancel button, the only one the app's alerts have.
            MessagingCenter.Subscribe<Page, AlertArguments>(Alerts, Page.AlertSignalName, (page, alert) =>
            {
                // No dialog appears here: the alert is recorded and answered at once, whereas
                // Xamarin.Forms on Android shows a dialog and waits for the user's choice.
                Alerts.Add(alert);
                alert.SetResult(false);
            });
            IsInitialized = true;
        }

        sealed class PlatformServices : IPlatformServices
        {
            static SynchronizationContext MainThread => Android.App.Application.SynchronizationContext;

            public bool IsInvokeRequired => SynchronizationContext.Current != MainThread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always Light here, unlike Android, where the requested theme follows the device's
            /// dark-mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => MainThread.Post(_ => action(), null);

            public Ticker CreateTicker() => new MainThreadTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Title: return 24;
                    default: return 14;
                }
            }

            /// <summary>
            /// Every name gives Color.Default here, while Android resolves the name to a system
            /// color.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var client = new HttpClient())
                    return new MemoryStream(await client.GetByteArrayAsync(uri));
            }

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on the stand-in.");

            /// <summary>
            /// Does nothing here, whereas on Android the URI is handed to another app through an
            /// intent.
            /// </summary>
            public void OpenUriAction(Uri uri) { }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                BeginInvokeOnMainThread(async () =>
                {
                    do
                        await Task.Delay(interval);
                    while (callback());
                });
            }

            public void QuitApplication() { }

            /// <summary>
            /// Every view measures as zero by zero here, instead of by the size of its native
            /// control.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(0, 0));
        }

        /// <summary>Animations step on the main thread at about 60 frames a second.</summary>
        sealed class MainThreadTicker : Ticker
        {
            Timer timer;

            protected override void EnableTimer() =>
                timer = new Timer(_ => Android.App.Application.SynchronizationContext.Post(__ => SendSignals(), null), null, 0, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }

        /// <summary>A 1080 x 1920 phone held upright.</summary>
        sealed class PhoneInfo : DeviceInfo
        {
            /// <summary>
            /// The screen size, scale and portrait orientation are fixed and never change here,
            /// whereas Android reports the display's real metrics and its rotation.
            /// </summary>
            public PhoneInfo() { CurrentOrientation = DeviceOrientation.Portrait; }

            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => new Size(360, 640);

            public override double ScalingFactor => 3;
        }

        sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    using global::Android.OS;

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected override void OnCreate(Bundle savedInstanceState) => base.OnCreate(savedInstanceState);

        protected override void OnNewIntent(global::Android.Content.Intent intent) => base.OnNewIntent(intent);

        /// <summary>
        /// Makes the app current, starts it and sends Appearing to each page it shows. Every page
        /// put on screen counts as rendered, so it can show alerts.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            application.DescendantAdded += (sender, e) => Render(e.Element);
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage) && application.MainPage != null)
                {
                    Render(application.MainPage);
                    application.MainPage.SendAppearing();
                }
            };
            Render(application.MainPage);
            application.SendStart();
            application.MainPage?.SendAppearing();
        }

        static void Render(Element element)
        {
            if (element is Page page)
                page.IsPlatformEnabled = true;
            switch (element)
            {
                case MasterDetailPage menu:
                    Render(menu.Master);
                    Render(menu.Detail);
                    break;
                case NavigationPage navigation:
                    foreach (var child in navigation.Navigation.NavigationStack)
                        Render(child);
                    break;
            }
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public class EditorRenderer : IRegisterable
    {
        readonly global::Android.Content.Context context;

        public EditorRenderer(global::Android.Content.Context context)
        {
            this.context = context;
        }

        public Editor Element { get; private set; }

        public global::Android.Widget.EditText Control { get; private set; }

        public void SetElement(Editor element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<Editor>(old, element));
        }

        /// <summary>Creates the native editor the first time an element is attached.</summary>
        protected virtual void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            if (e.NewElement != null && Control == null)
                Control = new global::Android.Widget.EditText(context);
        }
    }
}
