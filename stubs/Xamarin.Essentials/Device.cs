// Stand-in for Xamarin.Essentials' device calls (SecureStorage, DeviceInfo, PhoneDialer, Email).
// There is no phone here: secure storage is a file in the app's data folder that lasts across
// starts, the dialer and the mail composer record what they were asked to open.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly object gate = new object();

        static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "SecureStorage.json");

        static Dictionary<string, string> Load() =>
            File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();

        public static Task<string> GetAsync(string key)
        {
            lock (gate)
                return Task.FromResult(Load().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            lock (gate)
            {
                var values = Load();
                values[key] = value;
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (gate)
            {
                var values = Load();
                var removed = values.Remove(key);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
                return removed;
            }
        }
    }

    public static class DeviceInfo
    {
        public static string Model => Environment.MachineName;

        public static string Manufacturer => Environment.OSVersion.Platform.ToString();
    }

    public static class PhoneDialer
    {
        /// <summary>The number the dialer was last opened on.</summary>
        public static string LastOpened { get; private set; }

        public static void Open(string number) => LastOpened = number;
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        /// <summary>Whether this device has a mail app; a test may take it away.</summary>
        public static bool HasMailApp { get; set; } = true;

        /// <summary>The mail last handed to the mail app.</summary>
        public static EmailMessage LastComposed { get; private set; }

        public static Task ComposeAsync(EmailMessage message)
        {
            if (!HasMailApp)
                throw new FeatureNotSupportedException("No mail app on this device.");
            LastComposed = message;
            return Task.CompletedTask;
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }
}
