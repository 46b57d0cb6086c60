// Stand-in for Xamarin.Essentials Preferences (the phone's app settings): kept in
// preferences.json in the app-data folder.
namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly JsonFile Store = new JsonFile("preferences.json");

        public static string Get(string key, string defaultValue) =>
            Store.Update(map => map.TryGetValue(key, out var value) ? value : defaultValue, false);

        public static void Set(string key, string value) =>
            Store.Update(map => map[key] = value, true);

        public static void Clear() => Store.Update(map => { map.Clear(); return 0; }, true);
    }
}
