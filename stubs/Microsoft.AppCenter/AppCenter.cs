// Stand-in for the App Center crash and analytics service: each call writes one line to
// standard error instead of sending it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// appSecret is ignored here, whereas the real AppCenter.Start uses it to tie reports to
        /// the app.
        /// </summary>
        public static void Start(string appSecret, params Type[] services) =>
            Console.Error.WriteLine($"[AppCenter] start: {string.Join(", ", services.Select(s => s.Name))}");

        internal static string Format(IDictionary<string, string> properties) =>
            properties == null ? "" : " {" + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}")) + "}";
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) =>
            Console.Error.WriteLine($"[Crashes] {exception.GetType().FullName}: {exception.Message}{AppCenter.Format(properties)}");
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            Console.Error.WriteLine($"[Analytics] {name}{AppCenter.Format(properties)}");
    }
}
