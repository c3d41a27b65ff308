using System;
using System.Threading;
using Newtonsoft.Json;
using StackExchange.Redis;

namespace CityServer.Lawer.Redis
{
    /// <summary>
    /// The services' shared cache in Redis. The server is the "redis" entry of the solution's
    /// ConnectionString.xml (e.g. 127.0.0.1:6379); with no entry, or while the server does not
    /// answer, IsCacheAvailable is false, reads give nothing and writes return false. Values are
    /// kept as JSON, strings as they are.
    /// </summary>
    public static class Cache
    {
        private static readonly object sync = new object();
        private static ConnectionMultiplexer connection;

        private static IDatabase Database
        {
            get
            {
                string configuration = ConnectionStringManager.GetConnString("redis");
                if (string.IsNullOrWhiteSpace(configuration))
                {
                    return null;
                }
                lock (sync)
                {
                    if (connection == null)
                    {
                        try
                        {
                            ConfigurationOptions options = ConfigurationOptions.Parse(configuration);
                            options.AbortOnConnectFail = false;
                            options.ConnectTimeout = 5000;
                            options.SyncTimeout = 15000;
                            // The replies come in through socket completions on the thread pool, which Mono grows
                            // by one thread at a time while the host's request threads wait for them.
                            int workers, completions;
                            ThreadPool.GetMinThreads(out workers, out completions);
                            ThreadPool.SetMinThreads(Math.Max(workers, 64), Math.Max(completions, 64));
                            connection = ConnectionMultiplexer.Connect(options);
                        }
                        catch (Exception)
                        {
                            return null;
                        }
                    }
                }
                return connection.IsConnected ? connection.GetDatabase() : null;
            }
        }

        public static bool IsCacheAvailable()
        {
            return Database != null;
        }

        public static bool ContainsKey(string key)
        {
            IDatabase db = Database;
            return db != null && db.KeyExists(key);
        }

        public static T GetT<T>(string key)
        {
            IDatabase db = Database;
            if (db == null)
            {
                return default(T);
            }
            RedisValue value = db.StringGet(key);
            if (value.IsNull)
            {
                return default(T);
            }
            if (typeof(T) == typeof(string))
            {
                return (T)(object)(string)value;
            }
            return JsonConvert.DeserializeObject<T>(value);
        }

        public static bool InsertT<T>(string key, T value)
        {
            return Set(key, value, null);
        }

        /// <summary>
        /// The entry is dropped at expiresAt.
        /// </summary>
        public static bool InsertT<T>(string key, T value, DateTime expiresAt)
        {
            return Set(key, value, expiresAt - DateTime.Now);
        }

        public static bool Insert(string key, object value)
        {
            return Set(key, value, null);
        }

        public static bool Remove(string key)
        {
            IDatabase db = Database;
            return db != null && db.KeyDelete(key);
        }

        private static bool Set(string key, object value, TimeSpan? expiry)
        {
            IDatabase db = Database;
            if (db == null)
            {
                return false;
            }
            string text = value as string ?? JsonConvert.SerializeObject(value);
            return db.StringSet(key, text, expiry);
        }
    }
}
