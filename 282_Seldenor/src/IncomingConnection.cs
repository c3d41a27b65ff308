/*
 * Serves one accepted connection on its own worker thread. Activate starts the thread, which waits
 * for data, reads the fixed 28-byte header, checks it, and then either ends the connection or
 * hands the request to an ObjectHelper. The error and close paths report to the connection factory
 * through Finish, and a final Finish with a null connection is sent when none of them ran. Destroy
 * clears the active flag, closes the transceiver and joins the thread, so it has to follow
 * Activate.
 */
using System;
using System.IO;
using System.Threading;

namespace Seldenor
{
	namespace Impl
	{
		public sealed class IncomingConnection : IIncomingConnection
		{
			internal IncomingConnection(IConnectionFactory factory, ITransceiver transceiver)
			{
				m_factory = factory;
				m_transceiver = transceiver;
				m_workingThread = null;
				m_bActivate = false;
			}

			public bool Activate()
			{
				lock(this)
				{
					m_bActivate = true;
				}
				m_workingThread = new Thread(new ThreadStart(_ThreadRun));
				m_workingThread.Start();

				return true;
			}

			public void Destroy()
			{
				lock(this)
				{
					m_bActivate = false;
				}

				// The worker leaves its loop only when the flag is false or a read fails, so
				// clearing the flag and closing the transceiver come before the Join.
				m_transceiver.Close();
				m_workingThread.Join();

				lock(this)
				{
					Monitor.PulseAll(this);
				}
			}

			public void WaitUntilDestroy()
			{
				// Only an active connection is torn down; a call after Destroy finds the flag
				// false and returns.
				if(GetActivate())
				{
					Destroy();
				}
			}

			public bool GetActivate()
			{
				bool ret;

				lock(this)
				{
					ret = m_bActivate;
				}

				return ret;
			}

			public ITransceiver Transceiver
			{
				get
				{
					ITransceiver t;

					lock(this)
					{
						t = m_transceiver;
					}

					return t;
				}
			}

			public void RecvPacketHeader(byte[] buffer, int offset)
			{
				if (m_transceiver == null)
				{
					throw new ObjectDisposedException("m_transceiver");
				}
				else
				{
					if (!m_transceiver.WaitForRead())
						throw new Seldenor.TimeoutException();
					
					// Packet header plus message header; the loop keeps reading until all 28 bytes
					// are in, because one stream Read may return fewer, for example 10 and then
					// 18.
					int bytesMustRead = 28;
					int bytesActualRead = 0;
					Stream stm = m_transceiver.GetStreamForRead();

					while (bytesMustRead > 0)
					{
						bytesActualRead = stm.Read(buffer, offset, bytesMustRead);
						if (bytesActualRead == 0)
						{
							// A zero-byte read means the stream has ended, which is reported as
							// ObjectDisposedException.
							throw new ObjectDisposedException("m_transceiver");
						}
						bytesMustRead -= bytesActualRead;
						offset += bytesActualRead;
					}
				}
			}

			private void _ThreadRun()
			{
				// Set whenever a Finish call names this connection, so the fallback Finish after
				// the loop runs only when none did.
				bool notifySucceeded = false;
				byte[] buffer = new byte[28];
				while (GetActivate())
				{
					if (m_transceiver.WaitForRead())
					{
						try
						{
							RecvPacketHeader(buffer, 0);
						} 
						catch (Exception e)
						{
							Util.Logger.WriteLine(e.ToString());
							break;
						}
					
						SeldenorReader reader = new SeldenorReader(new MemoryInputStream(buffer, 0, 28));
						PacketHeader packetHeader = new PacketHeader();
						MessageHeader messageHeader = new MessageHeader();
						packetHeader.Read(reader);
						messageHeader.Read(reader);
						int packetValid = packetHeader.Check();
						int messageValid = messageHeader.Check();
						// A nonzero result from either check counts as a bad packet, and the
						// factory's return value decides whether to read the next header.
						if (packetValid != 0 || messageValid != 0)
						{
							if(!GetActivate()) break;
							notifySucceeded = true;
							if(!m_factory.Finish(this, SeldenorDisconnectReason.PacketError)) break;
						} 
						else if (messageHeader.MessageType == 67)
						{
							if (!GetActivate()) break;
							notifySucceeded = true;
							m_factory.Finish(this, SeldenorDisconnectReason.Normal);
							break;
						}
						else if (messageHeader.MessageType == 82)
						{
							// Compression values 1 and 2 both turn compression on for the reply;
							// any other value leaves it off.
							bool useCompression = (packetHeader.Compression == 2) || (packetHeader.Compression == 1);
							ObjectHelper helper = new ObjectHelper(this, m_factory.ObjectAdapter, useCompression, buffer);
							try
							{
								helper.Invoke();
							} 
							catch (SeldenorException e)
							{
								Util.Logger.WriteLine(e.ToString());
								if(GetActivate()) 
								{
									notifySucceeded = true;
									// After a Seldenor exception the connection continues only if the
									// factory agrees; any other exception always ends it.
									if(m_factory.Finish(this, SeldenorDisconnectReason.SeldenorException))
										continue;
								}
								break;
							} 
							catch (Exception e) 
							{
								Util.Logger.WriteLine(e.ToString());
								if(GetActivate()) 
								{
									notifySucceeded = true;
									m_factory.Finish(this, SeldenorDisconnectReason.Unknown);
								}
								break;
							}
						}
					}
				}

				if (!notifySucceeded) 
				{
					// Tells the factory the connection ended when no earlier Finish named it, as
					// after a failed header read.
					m_factory.Finish(null, SeldenorDisconnectReason.Normal);
				}
			}

			private IConnectionFactory m_factory;
			private ITransceiver m_transceiver;
			private bool m_bActivate;
			private Thread m_workingThread;
		}
	}
}
