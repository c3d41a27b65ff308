/*
 * Turns a proxy string made of an object name, a colon and a passport into a ProxyObject. It
 * returns null for any string that cannot be split or whose passport cannot be created.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace Seldenor
{
	namespace Impl
	{
		public sealed class ProxyFactory
		{
			private Instance m_instance;
			private ICommunicator m_communicator;

			public IProxyObject CreateProxy(string proxyString)
			{
				if(proxyString == null) 
					return null;

				string s = proxyString.Trim();
				if(s.Length == 0) 
					return null;

				// The split is at the first colon, so the passport part may hold more colons;
				// "Echo : x:y" gives "Echo" and " x:y".
				int delim = s.IndexOfAny(new char[] { ':' });

				if(delim <= 0)
					return null;

				string first  = s.Substring(0, delim).Trim();
				string second = s.Substring(delim + 1);

				if(second.Length == 0)
					return null;
				
				// Creates a passport by its literal string.
				IPassport p = PassportFactory.CreatePassport(second);
				if(p != null) 
				{
					return new ProxyObject(m_communicator, p, first);
				}

				return null;
			}

			internal ProxyFactory(Instance instance, ICommunicator communicator)
			{
				m_instance = instance;
				m_communicator = communicator;
			}
		}
	}
}
