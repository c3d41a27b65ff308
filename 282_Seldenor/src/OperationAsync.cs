namespace Seldenor
{
	public enum OperationAsync
	{
		/// <summary>
		/// Whether a client call blocks for its reply.
		/// </summary>
		SyncIPC = 0,
		AsyncIPC = 1,
		// Names that the generated proxies use for SyncIPC.
		PM_AUTO = SyncIPC,
		SYNC = SyncIPC
	}
}
