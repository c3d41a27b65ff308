/*
 * Contract for a two-way byte channel: initialize it with a timeout, wait for readiness, read and
 * write raw bytes or through streams, and shut down one or both directions.
 */
using System;
using System.IO;

namespace Seldenor
{
	public interface ITransceiver
	{
		string Type();
		bool NeedValidate
		{
			get;
		}

		void Initialize(int timeout);
		void Close();
		bool IsClosed
		{
			get;
		}

		object Handle();
		Stream GetStreamForRead();
		Stream GetStreamForWrite();

		void ShutdownWrite();
		void ShutdownReadWrite();
		int Write(byte[] buffer, int offset, int length);
		int Read(byte[] buffer, int offset, int length);
		bool WaitForWrite();
		bool WaitForRead();
	}
}
