/*
 * Contract for a client connection: send a close message, close, and read reply headers under a
 * network gap mode.
 */
namespace Seldenor
{
	public interface IOutgoingConnection
	{
		ITransceiver Transceiver
		{
			get;
		}

		void SendCloseMessage();
		void Close();

		void IncreaseIPC();
		void DecreaseIPC();

		void RecvPacketHeader(byte[] buffer, int offset, NetworkGapType NetworkGapMode);
	}
}
