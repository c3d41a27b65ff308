namespace Seldenor
{
	/// <summary>
	/// Passport type
	/// </summary>
	///
	public enum PassportType 
	{
		/// <summary>
		/// The transport a passport describes.
		/// </summary>
		UnknownPassport = 0,
		TcpPassport = 1,
		UdpPassport = 2,
		SslPassport = 3
	}
}
