/*
 * Extension wrappers for Socket.Send and Receive that throw SocketException 10064 when a non-empty
 * request moves no bytes. A Receive of 0 means the peer closed the connection, so this throw stops
 * the length-driven loops in SocketOper and SocketOper2 from spinning forever.
 */
using System.Net.Sockets;

namespace CityServer.Lawer.GISServerK9.supportClasses
{
    /// <summary>
    /// Socket扩展方法：分段发送和接收数据，未能发送或接收到数据时抛出SocketException
    /// </summary>
    static class SafeSocket
    {
        public static int SafeSend(this Socket socket,
        byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            int sent = socket.Send(buffer, offset, size, socketFlags);


            if (size > 0 && sent < 1)
                throw new SocketException(10064);

            return sent;
        }

        public static int SafeReceive(this Socket socket,
        byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            int received = socket.Receive(buffer, offset, size, socketFlags);


            if (size > 0 && received < 1)
                throw new SocketException(10064);

            return received;
        }
    }
}
