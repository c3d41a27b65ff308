/*
 * Holds the machine's host name and OS version string, read once when the single shared instance
 * is first requested.
 */
using System;
using System.Net;

namespace Seldenor
{
    public sealed class Singleton
    {
        Singleton()
        {
            _hostName = Dns.GetHostName();
            _osVersion = Environment.OSVersion.ToString();
        }

        private static volatile Singleton instance;
        private static object syncRoot = new Object();

        private string _hostName;
        private string _osVersion;

        public static Singleton Instance
        {
            get
            {
                // Double-checked locking: the unlocked test skips the lock once created, the
                // second test under the lock stops two threads each building one, and volatile
                // keeps threads from seeing a half-built instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Singleton();
                    }
                }

                return instance;
            }
        }

        public string HostName
        {
            get
            {
                return _hostName;
            }
        }

        public string OsVersion
        {
            get
            {
                return _osVersion;
            }
        }
    }
}
