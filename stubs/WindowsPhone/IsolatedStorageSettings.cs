// Stand-in for the phone's isolated storage settings: the app's settings, kept as JSON in the file
// ApplicationSettings.json in the folder that the environment variable ISOLATED_STORAGE names, else
// in the folder of the program that runs the app. Save writes the file; the next run reads it back.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private static IsolatedStorageSettings applicationSettings;
        private readonly string path;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private IsolatedStorageSettings(string path)
        {
            this.path = path;
            if (File.Exists(path))
            {
                values = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path),
                    new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            }
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("ISOLATED_STORAGE") ?? AppContext.BaseDirectory;
                string path = Path.Combine(folder, "ApplicationSettings.json");
                if (applicationSettings?.path != path)
                {
                    applicationSettings = new IsolatedStorageSettings(path);
                }
                return applicationSettings;
            }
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

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(values));
        }
    }
}
