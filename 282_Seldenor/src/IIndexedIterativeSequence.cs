/*
 * Extends the iterative sequence with a count and random access by 64-bit index.
 */
namespace Seldenor
{
	public interface IIndexedIterativeSequence<T> : IIterativeSequence<T>
		where T : ISeldenorSerializable, new() 
	{
		long Count
		{
			get;
		}

		T this[long index]
		{
			get;
		}
	}
}
