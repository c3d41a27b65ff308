/*
 * Contract for a named container that maps object ids to servants and owns the passports it
 * listens on. It moves through activate, deactivate and destroy stages, with a matching wait for
 * the last two, and lets callers register for disconnect notification.
 */
namespace Seldenor
{
	public interface IObjectAdapter
	{
		string Name
		{
			get;
		}
		void Activate();
		void Destroy();
		void WaitUntilDestroy();
		void Deactivate();
		void WaitUntilDeactivate();
		bool IsDeactivated();
		bool IsDestroyed();
		void AddServant(IServantObject _object, string objectId);
		void RemoveServant(string objectId);
		IServantObject FindServant(string objectId);

		///// <remarks>
		///// strPassport: tcp://127.0.0.1:8031
		///// </remarks>
		IPassport AddPassport(string strPassport);
		void RemovePassport(IPassport passport);
		string[] GetProxyString(string objectId);
		bool RegisterDisconnectNotification(OnDisconnected callbackFunction, object userParam);
		void DisconnectNotify(SeldenorDisconnectReason reason);	
	}
}
