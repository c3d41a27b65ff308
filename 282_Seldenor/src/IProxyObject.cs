/*
 * Client handle to a remote object: its ids, type and ping checks, its connection, the last call's
 * perfmon data and the network gap mode.
 */
namespace Seldenor
{
	public interface IProxyObject
	{
		string ObjectName
		{
			get;
		}
		string ObjectId
		{
			get;
		}

		string[] ObjectIds
		{
			get;
		}


		int ObjectIsA(string objectId, ref bool isA);
		int ObjectPing();

		IOutgoingConnection Connection
		{
			get;
		}

		bool CopyFrom(IProxyObject another);

		SeldenorPerfmon LastPerfmon
		{
			get;
		}

		NetworkGapType NetworkGapMode
		{ 
			get;
			set;
		}


	}
}
