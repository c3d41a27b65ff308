/*
 * Sends one XML request over a new TCP connection and returns the raw reply body. Any failure
 * closes the socket and returns null.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Linq;
using System.IO;

namespace CityServer.Lawer.GISServerK9.supportClasses
{
    class SocketOper
    {

        public byte[] Send(string xml, string ip, int port, int sendTimeout = 1800000, int receiveTimeout = 1800000)
        {
            if (string.IsNullOrEmpty(xml))
                return null;

            var socket = new System.Net.Sockets.Socket(AddressFamily.InterNetwork,
                SocketType.Stream, ProtocolType.IP);
            socket.NoDelay = true;
            socket.SendTimeout = sendTimeout;
            socket.ReceiveTimeout = receiveTimeout;
            try
            {
                // The ip must be a literal IPv4 address; a host name makes IPAddress.Parse throw,
                // and the catch returns null.
                socket.Connect(IPAddress.Parse(ip), port);

                var s = Encoding.Default.GetBytes(xml);
                // The length prefix counts encoded bytes and uses BitConverter's machine byte
                // order. The reply's length prefix is instead read as network (big-endian) order
                // further down.
                s = BitConverter.GetBytes(s.Length).Concat(s).ToArray();

                int sent = 0;
                // Sends in slices of at most 64 KiB; SafeSend throws if a slice makes no progress.
                while (sent < s.Length)
                    sent += socket.SafeSend(s, sent, Math.Min(s.Length - sent, 64 * 1024), SocketFlags.None);

                var hl = new byte[4];
                {
                    int received = 0;
                    while (received < hl.Length)
                        received += socket.SafeReceive(hl, received, hl.Length - received, SocketFlags.None);
                }

                // 长度值倒序，大字节序->小字节序
                int dl = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(hl, 0));
                if (dl < 0)
                    throw new SocketException(10064);
                byte[] d;
                using (var ms = new MemoryStream())
                {
                    // The buffer is at most 64 KiB. A declared length of 0 skips the loop and
                    // returns an empty array.
                    var chunk = new byte[Math.Min(dl, 64 * 1024)];
                    int received = 0;
                    while (received < dl)
                    {
                        int n = socket.SafeReceive(chunk, 0, Math.Min(dl - received, chunk.Length), SocketFlags.None);
                        ms.Write(chunk, 0, n);
                        received += n;
                    }


                    if (received < dl)
                        throw new SocketException(10064);

                    d = ms.ToArray();
                }

                socket.Shutdown(SocketShutdown.Both);
                socket.Close();

                return d;

            }
            catch
            {
                // Every exception, including a timeout after the 1,800,000 ms default (30
                // minutes), ends here and becomes null.
                socket.Close();
                return null;
            }


        }
       
    }
}
