using System;
using FreeRedis;
using Newtonsoft.Json;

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
        private static RedisClient client;

        private static RedisClient Client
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
                    if (client == null)
                    {
                        client = new RedisClient(configuration + ",connectTimeout=5000,receiveTimeout=15000,sendTimeout=15000");
                    }
                }
                return client;
            }
        }

        private static T Run<T>(Func<RedisClient, T> command, T nothing)
        {
            RedisClient redis = Client;
            if (redis == null)
            {
                return nothing;
            }
            try
            {
                return command(redis);
            }
            catch (Exception)
            {
                // The server did not answer (refused, timed out, or the connection broke).
                return nothing;
            }
        }

        public static bool IsCacheAvailable()
        {
            return Run(redis => redis.Ping() != null, false);
        }

        public static bool ContainsKey(string key)
        {
            return Run(redis => redis.Exists(key), false);
        }

        public static T GetT<T>(string key)
        {
            string value = Run(redis => redis.Get(key), null);
            if (value == null)
            {
                return default(T);
            }
            if (typeof(T) == typeof(string))
            {
                return (T)(object)value;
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
            return Run(redis => redis.Del(key) > 0, false);
        }

        private static bool Set(string key, object value, TimeSpan? expiry)
        {
            string text = value as string ?? JsonConvert.SerializeObject(value);
            return Run(redis =>
            {
                if (expiry.HasValue)
                {
                    redis.Set(key, text, expiry.Value);
                }
                else
                {
                    redis.Set(key, text);
                }
                return true;
            }, false);
        }
    }
}
