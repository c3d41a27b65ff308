namespace Seldenor
{
	public enum OperationMode 
	{
		/// <summary>
		/// One-way calls get no reply; a request id of 0 selects this mode.
		/// </summary>
		ModeTwoWay = 0,
		ModeOneWay = 1
	}

}
