namespace Seldenor
{
	public enum OperationMode 
	{
		/// <summary>
		/// One-way calls get no reply; a request id of 0 selects this mode.
		/// </summary>
		ModeTwoWay = 0,
		ModeOneWay = 1,
		// Names that the generated proxies use for a call that waits for its reply.
		PM_AUTOMATION = ModeTwoWay,
		INVOKE = ModeTwoWay
	}

}
