/*
 * Contract for the byte sink a SeldenorWriter writes into; WriteEnd ends the output, which
 * BlobOutputStream does by flushing.
 */
namespace Seldenor
{
	public interface IOutputStream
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

		void Write(byte[] buffer, int offset, int bytesToWrite);
		void WriteEnd();

		#endregion
	}
}
