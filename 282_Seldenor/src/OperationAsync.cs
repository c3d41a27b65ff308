namespace Seldenor
{
	public enum OperationAsync
	{
		/// <summary>
		/// Whether a client call blocks for its reply.
		/// </summary>
		SyncIPC = 0,
		AsyncIPC = 1
	}
}
