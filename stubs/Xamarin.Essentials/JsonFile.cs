// Stand-in for the phone's app-private storage behind Xamarin.Essentials: a string map kept
// as a JSON object in a file of the app-data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;

namespace Xamarin.Essentials
{
    internal sealed class JsonFile
    {
        static readonly DataContractJsonSerializer Serializer = new DataContractJsonSerializer(
            typeof(Dictionary<string, string>),
            new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });

        readonly string _name;

        public JsonFile(string name) => _name = name;

        string FilePath
        {
            get
            {
                var folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData,
                    Environment.SpecialFolderOption.Create);
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, _name);
            }
        }

        // Reads the map, changes it, and writes it back when the change says so.
        public T Update<T>(Func<Dictionary<string, string>, T> change, bool write)
        {
            lock (this)
            {
                var path = FilePath;
                var map = new Dictionary<string, string>();
                if (File.Exists(path) && new FileInfo(path).Length > 0)
                    using (var stream = File.OpenRead(path))
                        map = (Dictionary<string, string>)Serializer.ReadObject(stream);
                var result = change(map);
                if (write)
                    using (var stream = File.Create(path))
                        Serializer.WriteObject(stream, map);
                return result;
            }
        }
    }
}
