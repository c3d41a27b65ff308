namespace Seldenor
{
	/// <summary>
	/// The internal state of the ObjectAdapter.
	/// </summary>
	public enum ObjectAdapterStatus
	{
		/// <summary>
		/// An adapter goes from active to inactive and then to destroyed.
		/// </summary>
		ObjectAdapterActive = 0,
		ObjectAdapterInactive = 1,
		ObjectAdapterDestroy = 2

	}
}
