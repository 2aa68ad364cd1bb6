// Stand-in for Xamarin.Essentials (Android): Platform keeps the activity, DeviceInfo reports Android and its version, Preferences persist in a JSON file of the app's private folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle) => CurrentActivity = activity;

        /// <summary>
        /// Does nothing here; Xamarin.Essentials forwards the result to complete pending permission
        /// requests.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }

    public readonly record struct DevicePlatform(string Name)
    {
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public override string ToString() => Name;
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static Version Version => Version.Parse(Build.VERSION.Release + (Build.VERSION.Release.Contains('.') ? "" : ".0"));
    }

    public static class Preferences
    {
        static readonly object gate = new object();

        static string FilePath =>
            Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.Create), "xamarin.essentials.preferences.json");

        static Dictionary<string, JsonElement> Load() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();

        static T Read<T>(string key, T defaultValue)
        {
            lock (gate)
                return Load().TryGetValue(key, out var value) ? value.Deserialize<T>() : defaultValue;
        }

        static void Write<T>(string key, T value)
        {
            lock (gate)
            {
                var values = Load();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = JsonSerializer.SerializeToElement(value);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
        }

        public static string Get(string key, string defaultValue) => Read(key, defaultValue);

        public static int Get(string key, int defaultValue) => Read(key, defaultValue);

        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue);

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, int value) => Write(key, value);

        public static void Set(string key, bool value) => Write(key, value);
    }
}
