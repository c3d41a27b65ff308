namespace Seldenor
{
	/// <summary>
	/// Selects the reply form: None sends a full response header, the other values send only a
	/// compact status.
	/// </summary>
	public enum NetworkGapType 
	{
		NetworkGapNone = 0,
		NetworkGap1Bit = 1,
		NetworkGap7Bit = 2,
		NetworkGap4Byte = 4
	}
}
