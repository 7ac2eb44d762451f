/*
 * Checks the dashboard against the fixture's data. The first login fetches and stores the data.
 * Later opens, and the duration and category buttons, redraw the three charts from storage, and
 * the refresh icon fetches again. Expected numbers come from Counts, which recounts the fixture
 * entries, so a change to the fixture data flows into the assertions. These tests share one
 * running app and database with the other App collection classes, so each one starts by logging in
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CarouselView.FormsPlugin.Abstractions;
using LanriNia.CustomControls;
using LanriNia.DatabaseModel;
using LanriNia.Models;
using LanriNia.ViewModel;
using LanriNia.Views;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Xamarin.Forms;
using Xamarin.Forms;
using Xunit;

namespace LanriNia.Tests
{
    [Collection("App")]
    public class DashboardTests
    {
        readonly AppFixture app;

        public DashboardTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// Reads the carousel's charts on the main thread; the result is null rather than an
        /// exception when the carousel has no ItemsSource.
        /// </summary>
        List<PlotView> Charts(Page page) =>
            Ui.Get(() => Ui.Find<CarouselViewControl>(page).ItemsSource?.Cast<PlotView>().ToList());

        /// <summary>
        /// For each column, counts the entries of this type from the last days days, leaving out
        /// Quay because it belongs to company 2. For Feedback over 28 days this gives 18, 15, 13,
        /// 11, 9. For example, V.Good holds every fifth entry of L01 to L11 (j = 0, 5, 10), which
        /// is 11 + 6 + 1 entries.
        /// </summary>
        int[] Counts(string type, int days, string[] columns) =>
            columns.Select(c => app.Entries.Count(e => e.Type == type && e.Location != "Quay" && e.Column == c && e.Time >= DateTime.Now.AddDays(-days))).ToArray();

        /// <summary>
        /// Taps the radio button with this value inside the named RadioButtonsLayout, then settles
        /// so the redraw is over before any chart is read.
        /// </summary>
        void Choose(Page page, string radioLayout, string value)
        {
            var button = Ui.Find<MB_RadioButton>(page.FindByName<RadioButtonsLayout>(radioLayout), b => b.Value == value);
            Ui.Tap(button);
            Ui.Settle();
        }

        [Fact]
        public async Task First_open_fetches_and_draws_pie_columns_bars_and_legend()
        {
            // Login lands on the dashboard inside the menu's NavigationPage; anything else leaves
            // page null and fails the type check.
            var page = Ui.Login().Detail is NavigationPage nav ? Ui.Get(() => nav.CurrentPage) : null;
            Assert.IsType<DashboardPage>(page);
            // One stored FetchedData row and DataFetched set in status row 1 show that the login's
            // fetch was saved.
            Assert.Single(await new DbTable<FetchedData>().GetTableList());
            Assert.True((await new DbTable<AppStatusModel>().GetModel(1)).DataFetched);

            var charts = Charts(page);
            Assert.Equal(new[] { "Overall Summary", "Date-Range wise Summary", "Location wise Summary" }, charts.Select(c => c.Model.Title));
            var pie = (PieSeries)charts[0].Model.Series.Single();
            Assert.Equal(AppFixture.FeedbackColumns, pie.Slices.Select(s => s.Label));
            Assert.Equal(Counts("Feedback", 28, AppFixture.FeedbackColumns), pie.Slices.Select(s => (int)s.Value));

            // 28/7: four weekly columns; every recent entry is in the last week.
            var columns = charts[1].Model.Series.Cast<ColumnSeries>().ToList();
            Assert.Equal(4, ((CategoryAxis)charts[1].Model.Axes[0]).ActualLabels.Count);
            // The last of the four weekly labels spans today and the six days before it. Fixture
            // entries are at most 1440 × 5 + 720 + 11 minutes old, about 5.5 days, so columns 0 to
            // 2 must sum to zero.
            Assert.Equal(DateTime.Today.AddDays(-6).ToString("MMM dd") + "-" + DateTime.Today.ToString("MMM dd"), ((CategoryAxis)charts[1].Model.Axes[0]).ActualLabels[3]);
            Assert.Equal(Counts("Feedback", 7, AppFixture.FeedbackColumns), columns.Select(s => (int)s.Items[3].Value));
            Assert.All(columns, s => Assert.Equal(0, s.Items.Take(3).Sum(i => i.Value)));

            // Top ten locations, busiest on top (last on a left axis): L11 has 11 entries, L01 is left out.
            var bars = charts[2].Model;
            // Inside 28 days L01 has one entry, the fewest, so it is the location dropped; the
            // other ten run from L02 to L11, least to most.
            Assert.Equal(Enumerable.Range(2, 10).Select(k => $"L{k:00}"), ((CategoryAxis)bars.Axes[0]).ActualLabels);
            // Item 9 is the top bar; summed over the column series it is L11's total of 11.
            Assert.Equal(11, bars.Series.Cast<BarSeries>().Sum(s => s.Items[9].Value));

            var legend = Ui.Texts(page.FindByName<LegendLayout>("legend"));
            Assert.Equal(AppFixture.FeedbackColumns, legend);
        }

        [Fact]
        public async Task Second_open_uses_stored_data_and_refresh_fetches_again()
        {
            Ui.Login();
            // Keeps the login's fetch time; leaving for Devices and coming back must not change
            // it.
            var fetched = (await new DbTable<AppStatusModel>().GetModel(1)).LastDataFetchedTime;
            Ui.Open("Devices");
            var page = Ui.Open("Dashboard");
            Assert.Equal(fetched, (await new DbTable<AppStatusModel>().GetModel(1)).LastDataFetchedTime);
            Assert.Equal(3, Charts(page).Count);
            Choose(page, "categoryButtons", "Hygiene");

            Ui.Tap(page.FindByName<Image>("refreshIcon"));
            Ui.Settle();
            // Refresh must store a later fetch time than the login's, and the pie shows Feedback
            // again even though Hygiene was chosen.
            Assert.True((await new DbTable<AppStatusModel>().GetModel(1)).LastDataFetchedTime > fetched);
            Assert.Equal(Counts("Feedback", 28, AppFixture.FeedbackColumns), ((PieSeries)Charts(page)[0].Model.Series[0]).Slices.Select(s => (int)s.Value));

            // After the refresh selects the first category, tapping the one chosen before redraws it.
            Choose(page, "categoryButtons", "Hygiene");
            // The Hygiene device has Clean 2 and Dirty 1, dated 20 and 21 days back, so both fall
            // inside the 28-day default.
            Assert.Equal(new[] { 2, 1 }, ((PieSeries)Charts(page)[0].Model.Series[0]).Slices.Select(s => (int)s.Value));

            // A refresh that cannot reach the server keeps the stored charts and records no fetch.
            Ui.WithBaseUrl(AppFixture.FreeLoopbackUrl(), () =>
            {
                // Nothing listens on the free loopback port, so this refresh cannot connect.
                Ui.Tap(page.FindByName<Image>("refreshIcon"));
                Ui.Settle();
            });
            var status = await new DbTable<AppStatusModel>().GetModel(1);
            // After the failed refresh the popup must be hidden, and neither FetchingStarted nor
            // DataFetched may be set in status row 1.
            Assert.False(Ui.Get(() => ((DashboardViewModel)page.BindingContext).ShowPopup) || status.FetchingStarted || status.DataFetched);
            Assert.Equal(3, Charts(page).Count);

            // Data fetched on the same weekday a week before is fetched again.
            status.LastDataFetchedTime = DateTime.Now.AddDays(-7);
            status.DataFetched = true;
            await new DbTable<AppStatusModel>().SaveModal(status);
            // Status row 1 now records a completed fetch seven days ago, and the static
            // App.dataFetched flag is cleared. Reopening the dashboard must leave a fetch time
            // from the last day.
            App.dataFetched = false;
            Ui.Open("Devices");
            Ui.Open("Dashboard");
            Assert.True((await new DbTable<AppStatusModel>().GetModel(1)).LastDataFetchedTime > DateTime.Now.AddDays(-1));
        }

        [Fact]
        public void A_company_without_devices_sees_no_data_on_dashboard_devices_and_summary()
        {
            Ui.Login("eve", "pw3");
            // Company 3 has no devices, so the dashboard shows its empty message, and Devices and
            // Summary must not still show their loading text.
            Assert.Contains("No data available for the selected period", Ui.Texts(Ui.Shown));
            foreach (var title in new[] { "Devices", "Summary" })
                Assert.DoesNotContain("Processing...", Ui.Texts(Ui.Open(title)));
        }

        [Fact]
        public void Duration_and_category_redraw_from_stored_data()
        {
            Ui.Login();
            var page = Ui.Shown;

            // 7/1 draws seven daily columns ending today. Entries 720 + k minutes old fall today
            // or yesterday depending on the clock, so perDay recounts each day from the entries'
            // Time values instead of using fixed numbers.
            Choose(page, "durationButtons", "7/1");
            var daily = Charts(page)[1].Model;
            Assert.Equal(Enumerable.Range(0, 7).Select(d => DateTime.Today.AddDays(d - 6).ToString("MMM dd")), ((CategoryAxis)daily.Axes[0]).ActualLabels);
            var perDay = Enumerable.Range(0, 7).Select(d => app.Entries.Count(e => e.Type == "Feedback" && e.Location != "Quay" && e.Time.Date == DateTime.Today.AddDays(d - 6)));
            Assert.Equal(perDay, Enumerable.Range(0, 7).Select(d => (int)daily.Series.Cast<ColumnSeries>().Sum(s => s.Items[d].Value)));

            Choose(page, "durationButtons", "90/15");
            // Over 90 days L01's Poor entry from 40 days back is counted, so the Poor slice is 12
            // rather than 11.
            Assert.Equal(Counts("Feedback", 90, AppFixture.FeedbackColumns), ((PieSeries)Charts(page)[0].Model.Series[0]).Slices.Select(s => (int)s.Value));

            Choose(page, "categoryButtons", "Hygiene");
            Assert.Equal(new[] { 2, 1 }, ((PieSeries)Charts(page)[0].Model.Series[0]).Slices.Select(s => (int)s.Value));
            // The legend switches to the Hygiene columns, in their order.
            Assert.Equal(AppFixture.HygieneColumns, Ui.Texts(page.FindByName<LegendLayout>("legend")));

            Choose(page, "durationButtons", "7/1");
            // Hygiene entries are 20 and 21 days old, so the 7-day window is empty:
            // IsDataAvailable is false, the empty message shows and the chart titles are gone.
            Assert.False(Ui.Get(() => ((DashboardViewModel)page.BindingContext).IsDataAvailable));
            Assert.Contains("No data available for the selected period", Ui.Texts(page));
            Assert.DoesNotContain("Overall Summary", Ui.Texts(page));

            // A category the view model sets shows as the only chosen button.
            Ui.Do(() => ((DashboardViewModel)page.BindingContext).BtnCategorySelected = "Feedback");
            Assert.Equal(new[] { "Feedback" }, Ui.All<MB_RadioButton>(page.FindByName<RadioButtonsLayout>("categoryButtons")).Where(b => b.IsSelected).Select(b => b.Value));
        }
    }
}
