/*
 * Contract for a text log sink, with plain and line-ending append and write calls.
 */
namespace Seldenor
{
	public interface ILogger
	{
		bool Open();
		void Close();
		void Append(string message);
		void AppendLine(string message);
		void Write(string message);
		void WriteLine(string message);
	}
}
