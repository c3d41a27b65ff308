/*
 * Internal contract for the three stages of a proxy call, each returning an int status.
 */
namespace Seldenor
{
	internal interface IProxyHelper
	{
		int FinishIPC();
		int InvokeIPC();
		int PrepareIPC();
	}
}
