/*
 * Contract for the server side of a passport; IncomingConnection keeps reading after a packet
 * error or Seldenor exception only when Finish returns true.
 */
namespace Seldenor
{
	public interface IConnectionFactory
	{
		bool Activate();
		void Deactivate();
		void WaitUntilDeactivate();
		void Destroy();
		void WaitUntilDestroy();

		IPassport Passport
		{
			get;
		}

		IObjectAdapter ObjectAdapter
		{
			get;
		}
	
		bool Finish(IIncomingConnection connection, SeldenorDisconnectReason reason);
	}
}
