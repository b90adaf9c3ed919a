using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace TorriNo.Utils.Cache
{
    /// <summary>
    /// Keeps loaded values as JSON files in one folder, one file a key.
    /// </summary>
    public class FileCache
    {
        private readonly string directory;

        public FileCache(string directory)
        {
            this.directory = directory;
        }

        /// <summary>
        /// Drops the entry when it is older than maxAge.
        /// </summary>
        public void Clear(string key, TimeSpan maxAge)
        {
            var path = GetPath(key);
            if (File.Exists(path) && DateTime.UtcNow - File.GetLastWriteTimeUtc(path) > maxAge)
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Returns the stored entry; without one, the value is loaded, stored and returned.
        /// </summary>
        public async Task<T> LoadAsync<T>(string key, Func<Task<T>> load)
        {
            var path = GetPath(key);
            if (File.Exists(path))
            {
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
            }

            var value = await load();
            File.WriteAllText(path, JsonConvert.SerializeObject(value));
            return value;
        }

        private string GetPath(string key)
        {
            return Path.Combine(directory, key + ".json");
        }
    }
}
