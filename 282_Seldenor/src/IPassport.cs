/*
 * An endpoint description, parsed from a string, yields the server connection factory, the
 * acceptor and the client connection for that endpoint; IPassportFactory builds one from its
 * string.
 */
using System;

namespace Seldenor
{
	/// <summary>
	/// Passport is used as server/client addresses (endpoints)
	/// </summary>
	
	public interface IPassport : IComparable
	{
		bool Initialize(string strPassport);
		PassportType Type();
		int Timeout
		{
			get;
			set;
		}
		bool IsCompress();
		bool Conflict(IPassport other);
		IConnectionFactory CreateConnectionFactory(IObjectAdapter adapter);
		IAcceptor CreateAcceptor();
		IOutgoingConnection CreateClientConnection();
	}

	public interface IPassportFactory
	{
		IPassport Create(string strPassport);
	}
}
