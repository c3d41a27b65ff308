/*
 * Forward-only cursor over serializable items: MoveNext advances, and Current gives the item.
 */
namespace Seldenor
{
	public interface IIterativeSequence<T>
		where T : ISeldenorSerializable, new() 
	{
		bool MoveNext();

		T Current 
		{
			get;
		}
	}
}
