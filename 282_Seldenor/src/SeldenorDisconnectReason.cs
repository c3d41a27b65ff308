/*
 * Reasons passed to connection factories when a connection ends; IncomingConnection uses four of
 * them.
 */
namespace Seldenor
{
	/// <summary>
	/// 与SorbaServer的连接断开时的原因。
	/// </summary>
	/// 

	public enum SeldenorDisconnectReason 
	{ 
		Normal = 0, 
		NetworkError = 1,
		NetworkClosed = 2, 
		PacketError = 3, 
		SeldenorException = 4,
		InvokeWin32Ex = 5, 
		Unknown = 6
	}
}
