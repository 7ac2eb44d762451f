/*
 * Tests the summary page against expected values computed from the fixture's seeded entries.
 * Feedback selects the entries the page should count, and Days groups them into newest-first daily
 * totals in the same "MMM dd yyyy" form the view model uses. Each test opens the page after
 * logging in, drives the filters, expanders and panels through Ui on the UI thread, and compares
 * the view model's lists with those expectations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LanriNia.CustomControls;
using LanriNia.Models;
using LanriNia.ViewModel;
using Xamarin.Forms;
using Xunit;

namespace LanriNia.Tests
{
    [Collection("App")]
    public class SummaryTests
    {
        readonly AppFixture app;

        public SummaryTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// Expected Feedback entries on or after the date of from, leaving out the "Quay" location.
        /// </summary>
        IEnumerable<TestEntry> Feedback(DateTime from) =>
            app.Entries.Where(e => e.Type == "Feedback" && e.Location != "Quay" && e.Time >= from.Date);

        /// <summary>
        /// Totals are counted per calendar day and ordered newest first, so index 0 is the latest
        /// day that has entries.
        /// </summary>
        static List<(string Date, int Total)> Days(IEnumerable<TestEntry> entries) =>
            entries.GroupBy(e => e.Time.Date).OrderByDescending(g => g.Key).Select(g => (g.Key.ToString("MMM dd yyyy"), g.Count())).ToList();

        static List<(string Date, int Total)> Shown(SummaryPageViewModel vm) =>
            Ui.Get(() => vm.DailyCountList.Select(d => (d.Date, d.TotalCount)).ToList());

        /// <summary>
        /// Logs in, opens the Summary page and returns it together with its view model for direct
        /// checks.
        /// </summary>
        static (Page, SummaryPageViewModel) OpenSummary()
        {
            Ui.Login();
            var page = Ui.Open("Summary");
            return (page, Ui.Get(() => (SummaryPageViewModel)page.BindingContext));
        }

        [Fact]
        public void Daily_totals_newest_first_and_a_day_expands_to_its_column_counts()
        {
            var (page, vm) = OpenSummary();
            // The page's default range covers the last 30 days.
            Assert.Equal(Days(Feedback(DateTime.Now.AddDays(-30))), Shown(vm));

            var list = page.FindByName<ListView>("dailyList");
            var header = Ui.Get(() => (ViewCell)LanriNia.Launcher.Screen.Rows(list).First());
            Ui.Tap(header.View);
            // Parses the first shown date back into a day so that day's entries can be counted per
            // column.
            var today = Feedback(DateTime.Now.AddDays(-30)).Where(e => e.Time.Date == DateTime.Parse(Shown(vm)[0].Date)).ToList();
            var frame = Ui.Find<TableFrame>(list);
            Assert.Equal(AppFixture.FeedbackColumns.Select(c => today.Count(e => e.Column == c)), Ui.Get(() => frame.Value.Values.ToList()));
            // The frame's texts are the column names, then the counts in the same order, then the
            // "Actual Data" button.
            Assert.Equal(AppFixture.FeedbackColumns.Concat(frame.Value.Values.Select(v => v.ToString())).Append("Actual Data"), Ui.Texts(frame));

            // A second tap on the same header collapses the day again.
            Ui.Tap(header.View);
            Assert.Empty(Ui.All<TableFrame>(list));
        }

        [Fact]
        public void Totals_are_the_same_under_a_non_gregorian_calendar()
        {
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            // Changing the default culture puts the app's threads on the Thai Buddhist calendar;
            // the totals must still match the Gregorian expectation.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("th-TH");
            try
            {
                var (_, vm) = OpenSummary();
                Assert.Equal(Days(Feedback(DateTime.Now.AddDays(-30))), Shown(vm));
            }
            finally { CultureInfo.DefaultThreadCurrentCulture = culture; }
        }

        [Fact]
        public void Unticked_locations_and_moved_dates_narrow_the_totals()
        {
            var (page, vm) = OpenSummary();
            var boxes = page.FindByName<CheckboxLayout>("locationCheckboxes");
            Ui.Tap(page.FindByName<Image>("filterIcon"));
            Assert.True(Ui.Get(() => vm.FilterPanelIsVisible));
            // Unticking one location also clears ALL; tapping the overlay BoxView closes the panel
            // and applies the filter.
            Ui.Tap(Ui.Find<MB_CheckBoxButton>(boxes, b => b.Value == "L11"));
            Assert.False(Ui.Get(() => Ui.Find<MB_CheckBoxButton>(boxes, b => b.Value == "ALL").IsSelected));
            Ui.Tap(Ui.Find<BoxView>(page));
            Ui.Settle();
            Assert.Equal(Days(Feedback(DateTime.Now.AddDays(-30)).Where(e => e.Location != "L11")), Shown(vm));

            Ui.Tap(page.FindByName<Image>("filterIcon"));
            var selectAll = Ui.Find<MB_CheckBoxButton>(boxes, b => b.Value == "ALL");
            // Ticking ALL selects all 11 locations; ticking it again clears them all, which leaves
            // no totals.
            Ui.Tap(selectAll);
            Assert.Equal(11, Ui.Get(() => vm.LocationSelected.Count));
            Ui.Tap(selectAll);
            Ui.Tap(Ui.Find<BoxView>(page));
            Ui.Settle();
            Assert.Empty(Shown(vm));

            Ui.Tap(page.FindByName<Image>("filterIcon"));
            Ui.Tap(selectAll);
            Ui.Tap(Ui.Find<BoxView>(page));
            Ui.Settle();
            // With every location restored, moving the from date to two days ago limits the totals
            // to those days.
            Ui.Do(() => page.FindByName<DatePicker>("fromDatePicker").Date = DateTime.Today.AddDays(-2));
            Ui.Settle();
            Assert.Equal(Days(Feedback(DateTime.Today.AddDays(-2))), Shown(vm));

            // An option given unticked starts out of Value, and ticking it adds it once.
            var layout = Ui.Get(() => new CheckboxLayout { Options = new List<SelectListItem> { new SelectListItem { Value = "a", IsSelected = true }, new SelectListItem { Value = "b" } } });
            Assert.Equal(new[] { "a" }, layout.Value);
            Ui.Tap(Ui.Find<MB_CheckBoxButton>(layout, b => b.Value == "b"));
            Assert.Equal(new[] { "a", "b" }, layout.Value);
        }

        [Fact]
        public void Actual_data_lists_each_location_oldest_first()
        {
            var (page, vm) = OpenSummary();
            var list = page.FindByName<ListView>("dailyList");
            Ui.Tap(Ui.Get(() => ((ViewCell)LanriNia.Launcher.Screen.Rows(list).First()).View));
            // The second child of the expanded frame's StackLayout is the button that opens the
            // actual data panel.
            var button = Ui.Get(() => ((StackLayout)Ui.Find<TableFrame>(list).Content).Children[1]);
            Ui.Tap(button);
            Assert.True(Ui.Get(() => vm.ActualDataPanelIsVisible));

            var day = DateTime.Parse(Shown(vm)[0].Date);
            // Expected rows are grouped by location in name order, each group oldest first, with
            // the identity "C" plus the entry id.
            var expected = Feedback(day).Where(e => e.Time.Date == day).GroupBy(e => e.Location).OrderBy(g => g.Key)
                .SelectMany(g => g.OrderBy(e => e.Time).Select(e => (g.Key, e.Column, "C" + e.Id))).ToList();
            var shown = Ui.Get(() => vm.ActualDataList.OrderBy(l => l.Location)
                .SelectMany(l => l.Select(r => (l.Location, r.Feedback, r.CustomerIdentity))).ToList());
            Assert.Equal(expected, shown);
            var first = Ui.Get(() => vm.ActualDataList[0][0]);
            Assert.Matches(@"^\d\d:\d\d:\d\d [AP]M$", first.Time);

            // The last BoxView on the page is the actual data panel's overlay, and tapping it
            // hides the panel.
            Ui.Tap(Ui.All<BoxView>(page).Last());
            Assert.False(Ui.Get(() => vm.ActualDataPanelIsVisible));
        }

        [Fact]
        public void Changing_category_reloads_locations_and_totals()
        {
            var (page, vm) = OpenSummary();
            // Choosing Hygiene reloads the locations down to Washroom only, and the totals then
            // cover every Hygiene entry.
            Ui.Tap(Ui.Find<MB_RadioButton>(page.FindByName<RadioButtonsLayout>("categoryButtons"), b => b.Value == "Hygiene"));
            Ui.Settle();
            Assert.Equal(new[] { "Washroom" }, Ui.Get(() => vm.LocationOptions.Select(o => o.Value)));
            Assert.Equal(Days(app.Entries.Where(e => e.Type == "Hygiene")), Shown(vm));
        }
    }
}
