// Stand-in for Windows Phone's System.IO.IsolatedStorage.IsolatedStorageSettings: the application's
// settings, kept as JSON in a file of its isolated store (the real IsolatedStorageFile).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        const string FileName = "__ApplicationSettings";
        static IsolatedStorageSettings applicationSettings;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return applicationSettings ??= Load(); }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            return values.Remove(key);
        }

        public void Save()
        {
            using (var stream = new IsolatedStorageFileStream(FileName, FileMode.Create, IsolatedStorageFile.GetUserStoreForApplication()))
            {
                JsonSerializer.Serialize(stream, values);
            }
        }

        // A new start of the application reads its settings again.
        internal static void Reset()
        {
            applicationSettings = null;
        }

        static IsolatedStorageSettings Load()
        {
            var settings = new IsolatedStorageSettings();
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            if (store.FileExists(FileName))
            {
                using (var stream = new IsolatedStorageFileStream(FileName, FileMode.Open, store))
                {
                    // Every value comes back as a string after a restart, and a saved value that
                    // is not a JSON string makes this deserialization throw; the real class keeps
                    // each value's type.
                    foreach (KeyValuePair<string, string> pair in JsonSerializer.Deserialize<Dictionary<string, string>>(stream))
                    {
                        settings.values[pair.Key] = pair.Value;
                    }
                }
            }
            return settings;
        }
    }
}
