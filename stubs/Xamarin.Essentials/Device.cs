// Stand-in for the Xamarin.Essentials device facts: main thread (the Forms main loop), app
// version (the entry assembly's) and the screen (a fixed phone-sized display).
using System;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) =>
            Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
    }

    public static class AppInfo
    {
        static Version Version => Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0, 0, 0);

        public static string VersionString => Version.ToString(3);

        public static string BuildString => Math.Max(Version.Revision, 0).ToString();
    }

    public static class VersionTracking
    {
        public static void Track() => Preferences.Set("VersionTracking.Current", CurrentVersion);

        public static string CurrentVersion => AppInfo.VersionString;
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; }
        public double Height { get; }
    }

    public static class DeviceDisplay
    {
        // A 1080x1920 phone screen.
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 1920);
    }
}
