/*
 * Contract for a listening endpoint that opens a socket, accepts peers as transceivers and closes.
 */
using System.Net.Sockets;

namespace Seldenor
{
	public interface IAcceptor
	{
		Socket Fd();
		bool Open();
		void Close();
		ITransceiver Accept();
		void ConnectToSelf();
		string ToString();
	}
}
