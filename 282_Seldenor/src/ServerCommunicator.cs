/*
 * Server-side communicator that keeps object adapters by name and drives their shutdown. Shutdown
 * marks the communicator shut down, clears m_instance, wakes waiters and deactivates each adapter.
 * WaitForShutdown blocks until that has happened and then waits for each adapter to finish
 * deactivating. Destroy waits the same way, then detaches the map and destroys the adapters. After
 * Shutdown, adapters can no longer be created or looked up.
 */
using System;
using System.Collections;
using System.Threading;
using System.Security.Permissions;
using System.Security.Principal;
using System.Security.Cryptography;
 
namespace Seldenor
{
	namespace Impl
	{
		internal sealed class ServerCommunicator : ICommunicator
		{
			private Instance m_instance;
			private ObjectAdapterFactory m_objectAdapterFactory;
			private Hashtable m_namedObjectAdaptersMap;
			private bool m_shutdown;
			private bool m_waitForShutdown;

			//
			// ICommunicator methods
			//
			public void Destroy()
			{
				WaitForShutdown();

				Hashtable hashTable;
				lock(this)
				{
					hashTable = m_namedObjectAdaptersMap;
					m_namedObjectAdaptersMap = null;
				}

				// A second Destroy finds the map already detached and returns.
				if (hashTable == null)
				{
					return;
				}

				// Destroy
				foreach(IObjectAdapter adapter in hashTable.Values)
				{
					adapter.Destroy();
				}
			}

			public void Shutdown()
			{
				Hashtable hashTable;
				lock(this)
				{
					if (m_shutdown)
					{
						return;
					}
					m_shutdown = true;
					hashTable = m_namedObjectAdaptersMap;
					m_instance = null;
					Monitor.PulseAll(this);
				}			

				// Deactivate
				foreach(IObjectAdapter adapter in hashTable.Values)
				{
					adapter.Deactivate();
				}
			}

			public void WaitForShutdown()
			{
				lock(this)
				{
					while (m_instance != null)
					{
						Monitor.Wait(this);
					}

					// m_waitForShutdown lets one caller at a time wait on the adapters; other
					// callers block until it is cleared and pulsed below.
					while (m_waitForShutdown)
					{
						Monitor.Wait(this);
					}

					m_waitForShutdown = true;
				}

				if(m_namedObjectAdaptersMap != null)
				{
					foreach(IObjectAdapter adapter in m_namedObjectAdaptersMap.Values)
					{
						adapter.WaitUntilDeactivate();
					}
				}

				lock(this)
				{
					m_waitForShutdown = false;
					Monitor.PulseAll(this);
				}
			}

			public bool IsShutdown()
			{
				bool shutdown;
				lock(this)
				{
					shutdown = m_shutdown;
				}

				return shutdown;
			}

			public IObjectAdapter CreateObjectAdapter(string name)
			{
				// Returns null after shutdown, for a name already in use, or when the factory
				// gives no adapter.
				if(IsShutdown())
				{
					return null;
				}
				lock(this)
				{
					if (m_namedObjectAdaptersMap.Contains(name))
					{
						return null;
					}
				}
				IObjectAdapter adapter = m_objectAdapterFactory.CreateObjectAdapter(name);
				if(adapter == null) 
					return null;

				lock(this)
				{
					m_namedObjectAdaptersMap.Add(name, adapter);
				}

				return adapter;
			}

			public IProxyObject CreateProxy(string proxyString)
			{
				// This communicator does not create proxies; the call always returns null.
				return null;
			}

			public IObjectAdapter FindObjectAdapter(string name)
			{
				lock(this)
				{
					if(m_waitForShutdown || m_shutdown || m_namedObjectAdaptersMap == null)
						return null;

					// The Hashtable indexer gives null for an unknown name, the same result as
					// during a shutdown.
					return (IObjectAdapter)m_namedObjectAdaptersMap[name];
				}				
			}

			public void RemoveObjectAdapter(string name)
			{
				lock(this)
				{
					if(m_waitForShutdown || m_shutdown || m_namedObjectAdaptersMap == null)
						return;

					m_namedObjectAdaptersMap.Remove(name);
				}
			}

			public ServerCommunicator(Instance instance)
			{
				m_instance = instance;
				m_namedObjectAdaptersMap	= new Hashtable();
				m_objectAdapterFactory = new ObjectAdapterFactory(m_instance, this);
			}
		}

	}
}
