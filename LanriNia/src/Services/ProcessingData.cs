using System;
using System.Collections.Generic;
using System.Linq;
using LanriNia.APIModels;
using LanriNia.Models;
using Newtonsoft.Json;

namespace LanriNia.Services
{
    /// <summary>
    /// The chart and summary rules: which entries fall inside a time window or a location list,
    /// and how their per-column counts add up. Entry times come from the server in UTC and are
    /// compared as local times, as the pages show them.
    /// </summary>
    public class ProcessingData
    {
        /// <summary>
        /// Every entry of every device whose local time lies from startDate to endDate, both
        /// included.
        /// </summary>
        public List<EntryModel> GetFilteredEntries(List<DeviceDataModel> devices, DateTime startDate, DateTime endDate)
        {
            return devices.SelectMany(x => EntriesIn(x, startDate, endDate)).ToList();
        }

        /// <summary>
        /// The devices that have entries in the window, each with only those entries.
        /// </summary>
        public List<DeviceDataModel> GetFilteredData(List<DeviceDataModel> devices, DateTime startDate, DateTime endDate)
        {
            var list = new List<DeviceDataModel>();
            foreach (var device in devices)
            {
                var entries = EntriesIn(device, startDate, endDate);
                if (entries.Count > 0)
                {
                    list.Add(new DeviceDataModel { Device = device.Device, Location = device.Location, Entries = entries });
                }
            }
            return list;
        }

        /// <summary>
        /// ColumnCombo is a JSON list of [column name, hex colour] pairs; index 0 gives the names
        /// and index 1 the colours, in column order.
        /// </summary>
        public List<string> DeseralizeColumnCombo(int index, string columnCombo)
        {
            var pairs = JsonConvert.DeserializeObject<List<List<string>>>(columnCombo);
            return pairs.Select(x => x[index]).ToList();
        }

        /// <summary>
        /// One count per column, in column order: the sum of that column's value over the
        /// entries. A column an entry does not name adds nothing.
        /// </summary>
        public int[] GetEntriesColumnCount(IEnumerable<EntryModel> entries, List<string> columns)
        {
            var counts = new int[columns.Count];
            foreach (var entry in entries)
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    if (entry.EntryVal != null && entry.EntryVal.TryGetValue(columns[i], out var value))
                    {
                        counts[i] += value;
                    }
                }
            }
            return counts;
        }

        /// <summary>
        /// The entries, with their device's location, of the devices at the given locations that
        /// lie in the window.
        /// </summary>
        public List<SummaryEntryModel> GetFilteredSummaryEntries(List<DeviceDataModel> devices, List<string> locations, DateTime startDate, DateTime endDate)
        {
            return devices.Where(x => locations.Contains(x.Location))
                .SelectMany(device => EntriesIn(device, startDate, endDate)
                    .Select(x => new SummaryEntryModel
                    {
                        EntryId = x.EntryId,
                        EntryVal = x.EntryVal,
                        EntryTime = x.EntryTime,
                        Customer_Identity = x.Customer_Identity,
                        Location = device.Location
                    }))
                .ToList();
        }

        /// <summary>
        /// One count per column, in column order, as GetEntriesColumnCount.
        /// </summary>
        public int[] GetSummaryEntriesColumnCount(List<SummaryEntryModel> entries, List<string> columns)
        {
            return GetEntriesColumnCount(entries, columns);
        }

        /// <summary>
        /// The feedback an entry gave: the columns it counts, joined by commas.
        /// </summary>
        public string GetFeedbackVal(SummaryEntryModel entry)
        {
            return string.Join(", ", entry.EntryVal.Where(x => x.Value > 0).Select(x => x.Key));
        }

        /// <summary>
        /// The device's entries whose local time lies from startDate to endDate, both included.
        /// </summary>
        List<EntryModel> EntriesIn(DeviceDataModel device, DateTime startDate, DateTime endDate)
        {
            return (device.Entries ?? new List<EntryModel>())
                .Where(x =>
                {
                    var time = x.EntryTime.ToLocalTime();
                    return time >= startDate && time <= endDate;
                })
                .ToList();
        }
    }
}
