/*
 * Contract for the byte source a SeldenorReader reads from; in MemoryInputStream, Read throws on a
 * short read while TryRead returns the count copied.
 */
namespace Seldenor
{
	public interface IInputStream
	{
		#region Properties

		long Position
		{
			get;
			set;
		}

		long UnderlyingPosition
		{
			get;
		}

		bool CanSeek
		{
			get;
		}

		#endregion

		#region Methods

		void Close();

		void Read(byte[] buffer, int offset, int bytesToRead);

		int TryRead(byte[] buffer, int offset, int bytesToRead);

		#endregion		
	}
}
