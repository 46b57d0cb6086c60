// Stand-in for Xamarin.Essentials SecureStorage (the phone's keystore): kept in
// securestorage.json in the app-data folder, NOT encrypted.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly JsonFile Store = new JsonFile("securestorage.json");

        public static Task SetAsync(string key, string value)
        {
            Store.Update(map => map[key] = value, true);
            return Task.CompletedTask;
        }

        public static Task<string> GetAsync(string key) =>
            Task.FromResult(Store.Update(map => map.TryGetValue(key, out var value) ? value : null, false));

        public static bool Remove(string key) => Store.Update(map => map.Remove(key), true);

        public static void RemoveAll() => Store.Update(map => { map.Clear(); return 0; }, true);
    }
}
