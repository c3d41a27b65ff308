namespace Seldenor
{
	/// <summary>
	/// 当Sorba断开的时候会回调到此函数
	/// </summary>
	public delegate void OnDisconnected(object userParam, SeldenorDisconnectReason reason);
}
