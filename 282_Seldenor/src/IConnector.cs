/*
 * Contract for opening an outgoing connection to an endpoint within a timeout.
 */
using System.Net;

namespace Seldenor
{
	public interface IConnector
	{
		IOutgoingConnection Connect(EndPoint remoteEP, int timeout);
	}
}
