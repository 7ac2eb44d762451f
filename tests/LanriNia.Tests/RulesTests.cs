/*
 * Tests the ProcessingData filters and counters and ChartDateRangeHelper on small device lists
 * built in memory. Entries are created at local times around today's noon and stored as UTC, so
 * the time-window checks compare converted times. Each entry has a single column, and its
 * Customer_Identity is "C" plus that column, so a result can be traced back to the entry it came
 * from.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LanriNia.APIModels;
using LanriNia.Helper;
using LanriNia.Models;
using LanriNia.Services;
using Xunit;

namespace LanriNia.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// Staying at noon keeps the offsets of a few hours used below on the same calendar day.
        /// </summary>
        static readonly DateTime Noon = DateTime.Today.AddHours(12);
        readonly ProcessingData rules = new ProcessingData();

        /// <summary>
        /// count is added to the column's tally, so one entry can count as more than one; see the
        /// Fair entry with 2 below.
        /// </summary>
        static EntryModel Entry(DateTime local, string column, int count = 1) =>
            new EntryModel { EntryTime = local.ToUniversalTime(), EntryVal = new Dictionary<string, int> { [column] = count }, Customer_Identity = "C" + column };

        static DeviceDataModel Device(int id, string location, params EntryModel[] entries) =>
            new DeviceDataModel { Device = new Device { Device_Id = id }, Location = location, Entries = entries.ToList() };

        [Fact]
        public void Filtering_keeps_entries_inside_the_window_edges_included()
        {
            var inside = Entry(Noon, "Good");
            var devices = new List<DeviceDataModel>
            {
                Device(1, "Hall", Entry(Noon.AddDays(-1), "Fair"), inside, Entry(Noon.AddDays(-1).AddSeconds(-1), "Poor")),
                Device(2, "Gate", Entry(Noon.AddDays(-3), "Good"))
            };

            var entries = rules.GetFilteredEntries(devices, Noon.AddDays(-1), Noon);
            Assert.Equal(new[] { "Fair", "Good" }, entries.Select(e => e.EntryVal.Keys.Single()));

            // Gate has nothing in the window, so it is left out of the filtered data altogether,
            // and the caller's list keeps all three Hall entries.
            var data = rules.GetFilteredData(devices, Noon.AddDays(-1), Noon);
            Assert.Equal("Hall", data.Single().Location);
            Assert.Equal(2, data.Single().Entries.Count);
            Assert.Equal(3, devices[0].Entries.Count);
        }

        [Fact]
        public void Column_combo_splits_names_and_colours_and_counts_follow_column_order()
        {
            // The combo is a JSON array of [name, colour] pairs; index 0 selects the names and
            // index 1 the colours.
            var combo = "[[\"V.Good\",\"#279A3C\"],[\"Good\",\"#81CB6A\"],[\"Fair\",\"#FF8721\"]]";
            var names = rules.DeseralizeColumnCombo(0, combo);
            Assert.Equal(new[] { "V.Good", "Good", "Fair" }, names);
            Assert.Equal(new[] { "#279A3C", "#81CB6A", "#FF8721" }, rules.DeseralizeColumnCombo(1, combo));

            var entries = new[] { Entry(Noon, "Fair", 2), Entry(Noon, "V.Good"), Entry(Noon, "Fair"), Entry(Noon, "Unknown") };
            // Counts follow the names order: V.Good 1, Good 0, Fair 2+1=3; the Unknown column is
            // ignored.
            Assert.Equal(new[] { 1, 0, 3 }, rules.GetEntriesColumnCount(entries, names));
        }

        [Fact]
        public void Summary_entries_follow_the_location_list_and_name_their_feedback()
        {
            var devices = new List<DeviceDataModel>
            {
                Device(1, "Hall", Entry(Noon, "Good"), Entry(Noon.AddDays(-5), "Poor")),
                Device(2, "Gate", Entry(Noon, "Fair"))
            };

            // Only Hall is selected and the window is ±1h around noon, so Gate is excluded by
            // location and Hall's five-day-old Poor entry by time.
            var summary = rules.GetFilteredSummaryEntries(devices, new List<string> { "Hall" }, Noon.AddHours(-1), Noon.AddHours(1));
            var entry = summary.Single();
            Assert.Equal(("Hall", "CGood"), (entry.Location, entry.Customer_Identity));
            Assert.Equal(new[] { 0, 1 }, rules.GetSummaryEntriesColumnCount(summary, new List<string> { "Fair", "Good" }));
            Assert.Equal("Good", rules.GetFeedbackVal(entry));
            // An empty location list gives no entries, even with a nine-day window.
            Assert.Empty(rules.GetFilteredSummaryEntries(devices, new List<string>(), Noon.AddDays(-9), Noon));
        }

        [Fact]
        public void Date_ranges_step_back_from_today_or_forward_from_a_start()
        {
            // Steps back from today in blocks of two days: back[2] runs from today 23:59:59 down
            // to yesterday 00:00, and back[0] from day −4 at 23:59:59 down to day −5. StartDate is
            // always the later bound.
            var back = ChartDateRangeHelper.GetDateRange(4, 2);
            Assert.Equal(3, back.Count);
            Assert.Equal((DateTime.Today.AddDays(-4).AddHours(23).AddMinutes(59).AddSeconds(59), DateTime.Today.AddDays(-5)), (back[0].StartDate, back[0].EndDate));
            Assert.Equal((DateTime.Today.AddHours(23).AddMinutes(59).AddSeconds(59), DateTime.Today.AddDays(-1)), (back[2].StartDate, back[2].EndDate));

            // Going forward from day −6 in steps of three gives day −5 to day −3 and day −2 to
            // today. EndDate here holds the earlier bound, which is why the select swaps the two
            // fields.
            var forward = ChartDateRangeHelper.GetDateRange(DateTime.Today.AddDays(-6), 3);
            Assert.Equal(new[]
            {
                (DateTime.Today.AddDays(-5), DateTime.Today.AddDays(-3).AddHours(23).AddMinutes(59).AddSeconds(59)),
                (DateTime.Today.AddDays(-2), DateTime.Today.AddHours(23).AddMinutes(59).AddSeconds(59))
            }, forward.Select(r => (r.EndDate, r.StartDate)));
            // Starting at today leaves no later day, so there are no ranges.
            Assert.Empty(ChartDateRangeHelper.GetDateRange(DateTime.Today, 1));

            var culture = CultureInfo.CurrentCulture;
            // th-TH uses the Thai Buddhist calendar; identical results show the ranges do not
            // depend on the culture's calendar.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                Assert.Equal(back.Select(r => (r.StartDate, r.EndDate)), ChartDateRangeHelper.GetDateRange(4, 2).Select(r => (r.StartDate, r.EndDate)));
                Assert.Equal(forward.Select(r => (r.StartDate, r.EndDate)), ChartDateRangeHelper.GetDateRange(DateTime.Today.AddDays(-6), 3).Select(r => (r.StartDate, r.EndDate)));
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }
    }
}
