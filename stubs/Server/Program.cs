// Stand-in for the app's back-end API, on this machine: the four endpoints the app posts to,
// answered from a data file (users, companies, device types with their columns, devices with
// their locations and entries). Entry times in the file are minutes before now, so the charts
// always have recent data. Submitted messages are kept and appended to a messages file.
//
// Settings: LANRINIA_DATA (the data file, default data.json beside the program),
// LANRINIA_MESSAGES (the messages file, default messages.jsonl beside the data file), and the
// address with --urls (default http://127.0.0.1:5080).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

var settings = new ConfigurationBuilder().AddEnvironmentVariables().AddCommandLine(args).Build();
var dataFile = settings["LANRINIA_DATA"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
var url = settings["urls"] ?? "http://127.0.0.1:5080";
var server = LanriNia.Server.ApiServer.Start(dataFile, url, settings["LANRINIA_MESSAGES"]);
Console.WriteLine($"LanriNia API stand-in on {url} with data {Path.GetFullPath(dataFile)}");
server.App.WaitForShutdown();

namespace LanriNia.Server
{
    public class ApiServer
    {
        public WebApplication App { get; private set; }

        /// <summary>Every login request, as the app sent it.</summary>
        public List<JObject> LoginRequests { get; } = new List<JObject>();

        /// <summary>Every message stored, with the id of the user who sent it.</summary>
        public List<(string UserId, string Message)> Messages { get; } = new List<(string, string)>();

        string dataFile;
        string messagesFile;

        public static ApiServer Start(string dataFile, string url, string messagesFile = null)
        {
            var server = new ApiServer
            {
                dataFile = dataFile,
                messagesFile = messagesFile ?? Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), "messages.jsonl")
            };
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls(url);
            builder.Logging.ClearProviders();
            var app = builder.Build();
            app.MapPost("/api/validatemobileuser", server.ValidateMobileUser);
            app.MapPost("/Api/FetchData", server.FetchData);
            app.MapPost("/Api/FetchDataEntry", server.FetchDataEntry);
            app.MapPost("/api/submitusermessage", server.SubmitUserMessage);
            app.Start();
            server.App = app;
            return server;
        }

        /// <summary>The data file is read for every request, so edits show at once.</summary>
        JObject Data => JObject.Parse(File.ReadAllText(dataFile));

        static JObject FindUser(JObject data, string userId) =>
            data["users"].Children<JObject>().FirstOrDefault(u => (string)u["id"] == userId);

        IResult ValidateMobileUser(HttpRequest request)
        {
            var login = JObject.Parse(request.Form["Json"].ToString());
            lock (LoginRequests)
                LoginRequests.Add(login);
            var user = Data["users"].Children<JObject>()
                .FirstOrDefault(u => string.Equals((string)u["username"], (string)login["Username"], StringComparison.OrdinalIgnoreCase));
            if (user == null || (string)user["password"] != (string)login["Password"])
                return Json(new { result = "FAILURE", message = "Invalid username or password", displayName = "" });
            return Json(new { result = "SUCCESS", message = (string)user["id"], displayName = (string)user["displayName"] });
        }

        IResult FetchData(HttpRequest request)
        {
            var data = Data;
            var user = FindUser(data, request.Form["UserId"]);
            if (user == null)
                return Results.BadRequest("Unknown user");
            var now = DateTime.UtcNow;
            var answer = data["deviceTypes"].Children<JObject>()
                .Where(t => (string)t["companyId"] == (string)user["companyId"])
                .Select(t => new
                {
                    DeviceType = (string)t["deviceType"],
                    ColumnCombo = t["columns"].ToString(Formatting.None),
                    Devices = DevicesOf(data, user, (string)t["deviceType"]).Select(d => new
                    {
                        Device = DeviceRow(d),
                        Location = (string)d["location"],
                        Entries = d["entries"].Children<JObject>().Select(e => new
                        {
                            EntryId = (int)e["id"],
                            EntryVal = e["values"],
                            EntryTime = now.AddMinutes(-(double)e["minutesAgo"]),
                            Customer_Identity = (string)e["customer"]
                        })
                    })
                });
            return Json(answer);
        }

        IResult FetchDataEntry(HttpRequest request)
        {
            var data = Data;
            var user = FindUser(data, request.Form["UserId"]);
            if (user == null)
                return Results.BadRequest("Unknown user");
            var company = data["companies"].Children<JObject>().First(c => (string)c["Com_Id"] == (string)user["companyId"]);
            var userRes = new JObject
            {
                ["User_Id"] = user["id"],
                ["User_Name"] = user["username"],
                ["Display_Name"] = user["displayName"],
                ["Role"] = user["role"],
                ["User_Mobile_Number"] = user["mobile"],
                ["User_Location"] = user["location"]
            };
            userRes.Merge(company);
            var now = DateTime.UtcNow;
            var devices = DevicesOf(data, user, null).ToList();
            var entries = devices.SelectMany(d =>
            {
                var columns = data["deviceTypes"].Children<JObject>()
                    .First(t => (string)t["companyId"] == (string)d["companyId"] && (string)t["deviceType"] == (string)d["deviceType"])["columns"]
                    .Select(c => (string)c[0]).ToList();
                return d["entries"].Children<JObject>().Select(e => EntryRow(d, e, columns, now));
            });
            var answer = new { userRes, deRes = entries, deviceRes = devices.Select(DeviceRow) };
            return Json(answer);
        }

        /// <summary>An entry as the app's DataEntry5 row.</summary>
        static JObject EntryRow(JObject d, JObject e, List<string> columns, DateTime now)
        {
            var time = now.AddMinutes(-(double)e["minutesAgo"]);
            var row = new JObject
            {
                ["ID"] = e["id"],
                ["Device_Id"] = d["Device_Id"],
                ["Device_Location"] = d["location"],
                ["Device_IMEI"] = d["Device_IMEI"],
                ["Date_Time_Stamp"] = time,
                ["Date_Time_Stamp_Server"] = time,
                ["Customer_Identity"] = e["customer"]
            };
            // D1 to D5 hold the counts of the type's first five columns.
            for (int i = 0; i < 5; i++)
                row["D" + (i + 1)] = i < columns.Count ? (int?)e["values"][columns[i]] ?? 0 : 0;
            return row;
        }

        IResult SubmitUserMessage(HttpRequest request)
        {
            string userId = request.Form["UserId"], message = request.Form["message"];
            if (FindUser(Data, userId) == null)
                return Json(new { Status = "FAILURE", Message = "Unknown user, please log in again" });
            if (string.IsNullOrWhiteSpace(message))
                return Json(new { Status = "FAILURE", Message = "The message is empty" });
            lock (Messages)
            {
                Messages.Add((userId, message));
                File.AppendAllText(messagesFile, JsonConvert.SerializeObject(new { UserId = userId, Message = message, Time = DateTime.UtcNow }) + "\n");
            }
            return Json(new { Status = "SUCCESS", Message = "Stored" });
        }

        static IResult Json(object answer) => Results.Text(JsonConvert.SerializeObject(answer), "application/json");

        static IEnumerable<JObject> DevicesOf(JObject data, JObject user, string deviceType) =>
            data["devices"].Children<JObject>().Where(d =>
                (string)d["companyId"] == (string)user["companyId"] && (deviceType == null || (string)d["deviceType"] == deviceType));

        /// <summary>The device as the app's Devices row: every field but the stand-in's own.</summary>
        static JObject DeviceRow(JObject device)
        {
            var row = new JObject(device.Properties().Where(p => p.Name.StartsWith("Device_")));
            row["Device_Type"] = device["deviceType"];
            row["Device_Location"] = device["location"];
            return row;
        }
    }
}
