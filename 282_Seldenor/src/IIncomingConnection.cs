/*
 * Contract for a server connection that reads request headers from its transceiver.
 */
namespace Seldenor
{
	public interface IIncomingConnection
	{
		bool Activate();
		void Destroy();
		void WaitUntilDestroy();

		ITransceiver Transceiver
		{
			get;
		}

		void RecvPacketHeader(byte[] buffer, int offset);
	}
}
