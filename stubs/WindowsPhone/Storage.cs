// Stand-in for the Windows Phone 7 runtime: the phone's clock behind DispatcherTimer, and the app's settings
// in isolated storage, kept in a file in the app's folder across launches once they are saved.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace System.Windows.Threading
{
    /// <summary>
    /// Ticks once per Interval of the phone's time while it runs; time passes only when the phone says so.
    /// </summary>
    public class DispatcherTimer
    {
        private static readonly List<DispatcherTimer> running = new List<DispatcherTimer>();
        private static TimeSpan now;
        private TimeSpan due;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            due = now + Interval;
            running.Remove(this);
            running.Add(this);
        }

        public void Stop()
        {
            running.Remove(this);
        }

        internal static void StopAll()
        {
            running.Clear();
        }

        /// <summary>
        /// Lets the time pass, ticking each running timer whenever its Interval is up.
        /// </summary>
        internal static void Advance(TimeSpan time)
        {
            TimeSpan end = now + time;
            DispatcherTimer next;
            while ((next = running.Where(t => t.due <= end).OrderBy(t => t.due).FirstOrDefault()) != null)
            {
                now = next.due;
                next.due += next.Interval;
                next.Tick?.Invoke(next, EventArgs.Empty);
            }
            now = end;
        }
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// The app's settings. Save writes them to a file in the app's folder (the current directory while the app
    /// runs), as the phone does when the app closes on Back, and a launch reads them back with their types.
    /// Changes that are not saved are lost when the app closes on an unhandled exception.
    /// </summary>
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "ApplicationSettings.json";
        private static IsolatedStorageSettings applicationSettings;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings => applicationSettings ??= Read();

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            values.Add(key, value);
        }

        public void Clear()
        {
            values.Clear();
        }

        /// <summary>
        /// Forgets the settings read so far, so that the next launch reads them again; a new install deletes them.
        /// </summary>
        internal static void Reset(bool newInstall)
        {
            applicationSettings = null;
            if (newInstall)
            {
                File.Delete(FileName);
            }
        }

        private static IsolatedStorageSettings Read()
        {
            IsolatedStorageSettings settings = new IsolatedStorageSettings();
            if (File.Exists(FileName))
            {
                foreach (KeyValuePair<string, Entry> entry in JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(FileName)))
                {
                    settings.values[entry.Key] = entry.Value.Value.Deserialize(Type.GetType(entry.Value.Type, true));
                }
            }
            return settings;
        }

        /// <summary>
        /// Writes the settings, each with its type, to the file.
        /// </summary>
        public void Save()
        {
            File.WriteAllText(FileName, JsonSerializer.Serialize(values.ToDictionary(v => v.Key,
                v => new Entry(v.Value.GetType().AssemblyQualifiedName, JsonSerializer.SerializeToElement(v.Value, v.Value.GetType())))));
        }

        private record Entry(string Type, JsonElement Value);
    }
}
