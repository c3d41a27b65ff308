/*
 * Carries one incoming request from header parsing to the reply. Invoke reads the message and
 * request headers, fills the Context, finds the servant by object name, and calls Dispatch with
 * this helper, whose Reader and Writer the servant can use. FinishServant creates the writer and
 * writes the reply status, either as a bare compact status or as a message header and a response
 * header. Invoke then ends and closes the writer for two-way calls.
 */
using System;

namespace Seldenor
{
	public class ObjectHelper
	{
		public void Invoke()
		{
			if (m_adapter == null) 
			{
				Util.Logger.WriteLine("ObjectHelper.Invoke(): m_adapter == null. Please check that it is not closed first!");
				return ;
			}
			

			//
			// Read request header.
			//
			m_reader = new SeldenorReader(new TransceiverInputStream(
				m_connection.Transceiver.GetStreamForRead(), m_firstHeader));
			
			// The reader sits on the connection's stream together with m_firstHeader, the 28
			// header bytes that IncomingConnection already took off that stream.
			Impl.MessageHeader messageHeader = new Impl.MessageHeader();
			m_reader.Read(messageHeader);
			Impl.RequestHeader requestHeader = new Impl.RequestHeader();
			m_reader.Read(requestHeader);

			m_context.NetworkGapMode = (NetworkGapType)requestHeader.NetworkGap;
			m_context.Handle = m_connection.Transceiver.Handle();
			m_context.ObjectName = requestHeader.ObjectName;
			m_context.OperationName = requestHeader.OperationName;
			// Request id 0 marks a one-way call; id 7, for example, is two-way, and the response
			// header later echoes 7.
			m_context.OpMode = requestHeader.RequestId == 0 ? OperationMode.ModeOneWay : OperationMode.ModeTwoWay;

			m_requestId = requestHeader.RequestId;

			//
			// Find servant object in object adapter.
			//
			IServantObject servantObject = m_adapter.FindServant(requestHeader.ObjectName);
			if(servantObject == null)
			{
				// The lookup failed, so a fixed error status is written; for two-way calls the
				// reply is ended and closed here because Dispatch never runs.
				FinishServant(536870924);
				if(m_context.OpMode == OperationMode.ModeTwoWay)
				{
					m_writer.WriteEnd();
					m_writer.Close();
				}
				return ;
			}

			try
			{
				servantObject.Dispatch(this);
				m_reader.Close();
				// For one-way calls FinishServant returns before creating a writer, so only
				// two-way calls end and close one.
				if(m_context.OpMode == OperationMode.ModeTwoWay)
				{
					m_writer.WriteEnd();
					m_writer.Close();
				}
			}
			catch(SeldenorException exception)
			{
				// Only SeldenorException is caught here; anything else reaches IncomingConnection,
				// which ends the connection.
				Util.Logger.WriteLine(exception.ToString());
			}
		}

		public void PrepareServant()
		{
			if(m_context.OpMode == OperationMode.ModeTwoWay)
			{
				// ServantTime in the response header is measured from this stamp, so this should
				// run before FinishServant.
				m_servantStartTime = DateTime.Now;
			}
		}

		public void FinishServant(int retValue)
		{
			if(m_context.OpMode == OperationMode.ModeOneWay)
			{
				return ;
			}

			// Compact modes send only a bare status, with no packet header: one byte that is 0 or 1 in
			// 1-bit mode, a mapped code in 7-bit mode, the raw int in 4-byte mode.
			if(m_context.NetworkGapMode == NetworkGapType.NetworkGap1Bit ||
				m_context.NetworkGapMode == NetworkGapType.NetworkGap7Bit ||
				m_context.NetworkGapMode == NetworkGapType.NetworkGap4Byte)
			{				
				// Only the bytes written are sent, taken from the writer's position; in 1-bit mode
				// a retValue of -3 writes the byte 1, so exactly one byte goes out.
				byte[] status = new byte[4];
				m_writer = new SeldenorWriter(new MemoryOutputStream(status, 0, 4));
				if(m_context.NetworkGapMode == NetworkGapType.NetworkGap1Bit)
				{
					if(retValue == 0)
						m_writer.Write((byte)0);
					else
						m_writer.Write((byte)1);
				} 
				else if(m_context.NetworkGapMode == NetworkGapType.NetworkGap7Bit)
				{
					m_writer.Write(SeldenorErrorCode.MapErrorCodeTo1BCode(retValue));
				}
				else
				{
					m_writer.Write(retValue); 
				}
				m_connection.Transceiver.GetStreamForWrite().Write(status, 0, (int)m_writer.OutputStream.Position);
			}
			else
			{
				Impl.ResponseHeader responseHeader = new Impl.ResponseHeader();
				responseHeader.ReplyStatus = retValue;
				responseHeader.RequestId = m_requestId;
				responseHeader.ServantTime = DateTime.Now.Subtract(m_servantStartTime).TotalMilliseconds;

			
				Impl.MessageHeader messageHeader = new Impl.MessageHeader(
					(byte)80, 
					(byte)0);

				// Kept in m_writer so that the servant's results follow the headers on the same
				// stream, and so that Invoke can later end and close it.
				m_writer = new SeldenorWriter(new TransceiverOutputStream(
					m_connection.Transceiver.GetStreamForWrite(), m_useCompression));
						
				m_writer.Write(messageHeader);
				m_writer.Write(responseHeader);			
			}
		}

		// For internal use only
		public ObjectHelper(IIncomingConnection connection, IObjectAdapter adapter, bool useCompression, byte[] firstHeader)
		{
			m_connection = connection;
			m_adapter = adapter;
			m_context = new Context();
			m_useCompression = useCompression;
			m_firstHeader = firstHeader;
		}

		public SeldenorReader Reader
		{
			get
			{
				return m_reader;
			}
		}

		public SeldenorWriter Writer
		{
			get
			{
				return m_writer;
			}
		}

		public Context InvokeContext
		{
			get
			{
				return m_context;
			}
		}

		public bool UseCompression
		{
			get
			{
				return m_useCompression;
			}
			set
			{
				m_useCompression = value;
			}
		}
		
		private SeldenorReader m_reader;
		private SeldenorWriter m_writer;
		private Context m_context;
		private int m_requestId;
		private DateTime m_servantStartTime;
		private bool m_useCompression;
		private byte[] m_firstHeader;
		private IIncomingConnection m_connection;
		private IObjectAdapter m_adapter;
	}
}
