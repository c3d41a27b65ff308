/*
 * Contract for a value that writes itself with a SeldenorWriter and reads itself back with a
 * SeldenorReader.
 */
namespace Seldenor
{
	public interface ISeldenorSerializable
	{
		long WriteLength
		{
			get;
		}
		void Write(SeldenorWriter seldenorWriter);
		void Read(SeldenorReader seldenorReader);
	}
}
