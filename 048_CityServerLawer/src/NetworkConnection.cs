/*
 * Opens an authenticated connection to a remote disk share through the Windows WNet API for the
 * lifetime of the object, so callers wrap share work in a using block. The constructor calls
 * WNetAddConnection2 and throws Win32Exception carrying any nonzero result code. Dispose cancels
 * the connection with force set to true, so it is closed even when files are still open. The
 * finalizer calls Dispose(false), which cancels nothing, so only an explicit Dispose drops the
 * connection.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace CityServer.Lawer
{
    public class NetworkConnection : IDisposable
    {
        readonly string _networkName;

        public NetworkConnection(string networkName, string userName, string password)
        {
            _networkName = networkName;

            var netResource = new NetResource()
            {
                Scope = ResourceScope.GlobalNetwork,
                ResourceType = ResourceType.Disk,
                DisplayType = ResourceDisplaytype.Share,
                RemoteName = networkName
            };

            // Flags 0 omits CONNECT_UPDATE_PROFILE, so the connection is not remembered for later
            // logons, and no local drive letter is assigned.
            int result = WNetAddConnection2(
                netResource,
                password,
                userName,
                0);

            if (result != 0)
            {
                // The message names the share and user plus the Win32 error code; the password is
                // left out.
                string err = string.Format("Error connecting to remote share ({0}:{1}): [{2}]", networkName, userName, result);
                throw new Win32Exception(result, err);
            }
        }

        ~NetworkConnection()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                WNetCancelConnection2(_networkName, 0, true);
            }
        }

        /// <summary>
        /// Mirrors the native NETRESOURCE structure, so field order and types must match it; as a
        /// class it is passed to the API by reference.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class NetResource
        {
            public ResourceScope Scope;
            public ResourceType ResourceType;
            public ResourceDisplaytype DisplayType;
            public int Usage;
            public string LocalName;
            public string RemoteName;
            public string Comment;
            public string Provider;
        }

        /// <summary>
        /// Numbering starts at 1 to match the native RESOURCE_CONNECTED value; the following
        /// members take 2 to 5.
        /// </summary>
        public enum ResourceScope : int
        {
            Connected = 1,
            GlobalNetwork,
            Remembered,
            Recent,
            Context
        };

        public enum ResourceType : int
        {
            Any = 0,
            Disk = 1,
            Print = 2,
            Reserved = 8,
        }

        public enum ResourceDisplaytype : int
        {
            Generic = 0x0,
            Domain = 0x01,
            Server = 0x02,
            Share = 0x03,
            File = 0x04,
            Group = 0x05,
            Network = 0x06,
            Root = 0x07,
            Shareadmin = 0x08,
            Directory = 0x09,
            Tree = 0x0a,
            Ndscontainer = 0x0b
        }

        /// <summary>
        /// The native signature takes the password before the user name, and the call above keeps
        /// that order.
        /// </summary>
        [DllImport("mpr.dll")]
        private static extern int WNetAddConnection2(NetResource netResource,
            string password, string username, int flags);

        [DllImport("mpr.dll")]
        private static extern int WNetCancelConnection2(string name, int flags,
            bool force);
    }
}
