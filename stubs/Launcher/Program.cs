// The start: what Android does to launch the app (create MainActivity, give it its launch
// Intent, call OnCreate on the main thread), then, once the start routine has routed and the
// page has loaded, the page the app shows and its visible texts. With "--login USER PASSWORD" it
// then types them into the login page and taps Login, as a user would, and prints again.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CarouselView.FormsPlugin.Abstractions;
using LanriNia.Droid;
using OxyPlot.Xamarin.Forms;
using Xamarin.Forms;

namespace LanriNia.Launcher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var activity = Launch();
            Print(Screen.WaitForPage(TimeSpan.FromSeconds(30)));
            if (args.Length == 3 && args[0] == "--login")
            {
                TypeLogin(args[1], args[2]);
                Thread.Sleep(500);
                Print(Screen.WaitForPage(TimeSpan.FromSeconds(30)));
                foreach (var alert in Forms.Alerts)
                    Console.WriteLine($"Alert: {alert.Title}: {alert.Message}");
            }
            return 0;
        }

        /// <summary>Types the user name and password into the login page shown and taps Login.</summary>
        public static void TypeLogin(string user, string password) => Screen.OnMain(() =>
        {
            var login = (Views.LoginPage)Application.Current.MainPage;
            login.FindByName<Entry>("username").Text = user;
            login.FindByName<Entry>("password").Text = password;
            login.FindByName<Button>("login").SendClicked();
        });

        static void Print(Page page)
        {
            Console.WriteLine("Page: " + page.GetType().Name);
            foreach (var text in Screen.OnMain(() => Screen.Texts(page).ToList()))
                Console.WriteLine("  " + text);
        }

        /// <summary>Creates MainActivity with its launch Intent and runs OnCreate as Android does.</summary>
        public static MainActivity Launch()
        {
            var activity = new MainActivity { Intent = new Android.Content.Intent(Android.Content.Intent.ActionMain) };
            Screen.OnMain(() => new Android.App.Instrumentation().CallActivityOnCreate(activity, null));
            return activity;
        }
    }

    /// <summary>Reads what the app shows, on the app's main thread.</summary>
    public static class Screen
    {
        public static T OnMain<T>(Func<T> read)
        {
            T result = default;
            Android.App.Application.SynchronizationContext.Send(_ => result = read(), null);
            return result;
        }

        public static void OnMain(Action act) => Android.App.Application.SynchronizationContext.Send(_ => act(), null);

        /// <summary>
        /// Waits until the start page has routed and the page shown has no busy overlay up for
        /// a moment, and returns it.
        /// </summary>
        public static Page WaitForPage(TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            int quiet = 0;
            while (DateTime.UtcNow < end && quiet < 3)
            {
                Thread.Sleep(300);
                var busy = OnMain(() => Application.Current?.MainPage is Views.StarterPage
                    || Texts(Application.Current.MainPage).Contains("Processing..."));
                quiet = busy ? 0 : quiet + 1;
            }
            return OnMain(() => Application.Current.MainPage);
        }

        /// <summary>The texts a user sees on the element, in order; hidden views are left out.</summary>
        public static IEnumerable<string> Texts(Element element)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                yield break;
            foreach (var text in OwnTexts(element).Where(t => !string.IsNullOrEmpty(t)))
                yield return text;
            foreach (var child in Children(element))
                foreach (var text in Texts(child))
                    yield return text;
        }

        static IEnumerable<string> OwnTexts(Element element)
        {
            switch (element)
            {
                case Label label: yield return label.Text; break;
                case Button button: yield return button.Text; break;
                case Entry entry: yield return string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.IsPassword ? new string('*', entry.Text.Length) : entry.Text; break;
                case Editor editor: yield return string.IsNullOrEmpty(editor.Text) ? editor.Placeholder : editor.Text; break;
                case DatePicker picker: yield return picker.Date.ToString(picker.Format); break;
                case PlotView plot: yield return plot.Model?.Title; break;
            }
        }

        public static IEnumerable<Element> Children(Element element)
        {
            switch (element)
            {
                case MasterDetailPage menu: return new Element[] { menu.Detail, menu.Master };
                case NavigationPage navigation: return new[] { navigation.CurrentPage };
                case ContentPage page: return new[] { page.Content };
                case ContentView view: return new[] { view.Content };
                case ScrollView scroll: return new[] { scroll.Content };
                case ViewCell cell: return new[] { cell.View };
                case Layout<View> layout: return layout.Children;
                case CarouselViewControl carousel: return carousel.ItemsSource?.OfType<Element>() ?? Enumerable.Empty<Element>();
                case ListView list: return Rows(list);
                default: return Enumerable.Empty<Element>();
            }
        }

        /// <summary>The list's cells as the list makes them: each group's header, then its rows.</summary>
        public static IEnumerable<Cell> Rows(ListView list)
        {
            ITemplatedItemsList<Cell> items = list.TemplatedItems;
            if (!list.IsGroupingEnabled)
                return items.ToList();
            return Enumerable.Range(0, items.Count).Select(items.GetGroup).SelectMany(g => new[] { g.HeaderContent }.Concat(g)).ToList();
        }
    }
}
