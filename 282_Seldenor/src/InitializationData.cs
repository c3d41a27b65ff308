using System;

namespace Seldenor
{
    /// <summary>
    /// This class contains initialization data supplied by the application for
    /// a a new communicator.
    /// </summary>
    public class InitializationData : ICloneable
    {

	/// <summary>
	/// The Properties used when creating a new communicator.
	/// </summary>
	public IProperties properties;

	/// <summary>
	/// Clone this structure.
	/// </summary>
        /// <returns>Returns a clone of this collection.</returns>
	public object Clone()
	{
	    // This is a shallow copy, so the clone refers to the same properties object as the
	    // original.
	    return MemberwiseClone();
	}
    }
}
