// Stand-in for Akavache, which is not served here: the user-account blob cache kept on disk in
// the app's data folder (LocalApplicationData, which the Android host points at the app's own
// folder), with the object methods the app calls.

using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using Akavache.Sqlite3;
using Newtonsoft.Json;

namespace Akavache
{
    /// <summary>
    /// Key-value store of byte blobs, each with an optional absolute expiration.
    /// </summary>
    public interface IBlobCache
    {
        IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null);

        /// <summary>
        /// Fails with <see cref="KeyNotFoundException"/> for a missing or expired key.
        /// </summary>
        IObservable<byte[]> Get(string key);

        IObservable<Unit> Invalidate(string key);
    }

    /// <summary>
    /// The app's caches.
    /// </summary>
    public static class BlobCache
    {
        private static SQLitePersistentBlobCache _userAccount;

        /// <summary>
        /// Kept under the app's data folder, so it outlives the process.
        /// </summary>
        public static IBlobCache UserAccount
        {
            get
            {
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                    Environment.SpecialFolderOption.Create), "BlobCache", "userblobs");
                return _userAccount?.Folder == folder ? _userAccount : _userAccount = new SQLitePersistentBlobCache(folder);
            }
        }
    }

    /// <summary>
    /// Objects stored as JSON, as Akavache's own serialization does.
    /// </summary>
    public static class JsonSerializationMixin
    {
        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value,
            DateTimeOffset? absoluteExpiration = null)
        {
            var data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
            return blobCache.Insert(key, data, absoluteExpiration);
        }

        public static IObservable<T> GetObject<T>(this IBlobCache blobCache, string key)
        {
            return blobCache.Get(key).Select(data => JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data)));
        }

        /// <summary>
        /// Returns the cached object, or fetches, stores and returns a new one when the key is
        /// missing or expired. A failed fetch is passed on and nothing is stored.
        /// </summary>
        public static IObservable<T> GetOrFetchObject<T>(this IBlobCache blobCache, string key, Func<Task<T>> fetchFunc,
            DateTimeOffset? absoluteExpiration = null)
        {
            return blobCache.GetObject<T>(key).Catch<T, KeyNotFoundException>(_ =>
                Observable.FromAsync(fetchFunc)
                    .SelectMany(value => blobCache.InsertObject(key, value, absoluteExpiration).Select(__ => value)));
        }
    }
}

namespace Akavache.Sqlite3
{
    /// <summary>
    /// The persistent cache; here one file per key in a folder instead of one SQLite database.
    /// </summary>
    public class SQLitePersistentBlobCache : IBlobCache
    {
        private readonly object _locker = new object();

        public SQLitePersistentBlobCache(string folder)
        {
            Folder = folder;
            Directory.CreateDirectory(folder);
        }

        internal string Folder { get; }

        public IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null)
        {
            var entry = new Entry { ExpiresAt = absoluteExpiration, Data = data };
            lock (_locker)
            {
                File.WriteAllText(GetPath(key), JsonConvert.SerializeObject(entry));
            }

            return Observable.Return(Unit.Default);
        }

        public IObservable<byte[]> Get(string key)
        {
            Entry entry = null;
            lock (_locker)
            {
                var path = GetPath(key);
                if (File.Exists(path))
                {
                    entry = JsonConvert.DeserializeObject<Entry>(File.ReadAllText(path));
                }
            }

            if (entry == null || entry.ExpiresAt <= DateTimeOffset.Now)
            {
                return Observable.Throw<byte[]>(new KeyNotFoundException("The given key was not present in the cache: " + key));
            }

            return Observable.Return(entry.Data);
        }

        public IObservable<Unit> Invalidate(string key)
        {
            lock (_locker)
            {
                File.Delete(GetPath(key));
            }

            return Observable.Return(Unit.Default);
        }

        private string GetPath(string key)
        {
            return Path.Combine(Folder, Uri.EscapeDataString(key) + ".json");
        }

        private class Entry
        {
            public DateTimeOffset? ExpiresAt { get; set; }

            public byte[] Data { get; set; }
        }
    }
}
