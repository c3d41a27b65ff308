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
		NetworkGap4Byte = 4,
		// Names that the other files and the generated proxies and skeletons use for NetworkGapNone.
		NetworkGap0Bit = NetworkGapNone,
		NetworkGap28Bytes = NetworkGapNone,
		NO_GAP = NetworkGapNone,
		PM_NORMAL_RESULT = NetworkGapNone,
		GAP_WORKSPACE = NetworkGapNone
	}
}
