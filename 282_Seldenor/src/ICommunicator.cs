/*
 * Contract for the top-level runtime object: shutdown and teardown, plus creating object adapters
 * and proxies.
 */
namespace Seldenor
{
	public interface ICommunicator
	{
		void Destroy();
		void Shutdown();
		void WaitForShutdown();
		bool IsShutdown();
		IObjectAdapter CreateObjectAdapter(string name);
		IProxyObject CreateProxy(string proxyString);
	}
}
