/*
 * Serializes the fixed framing at the start of each packet and the headers that follow it.
 * PacketHeader is 20 bytes and leads a part. For part number 0, Check also requires room for the
 * 8-byte MessageHeader, and ProxyHelper follows that with a RequestHeader when sending or reads a
 * ResponseHeader after it when receiving. Each class writes and reads its fields in one fixed
 * order through SeldenorWriter and SeldenorReader, and WriteLength reports the byte count that
 * order produces. After Read, Check validates fields against the SeldenorProtocol constants and
 * returns an ErrorCode value.
 */
namespace Seldenor.Impl
{
    /// Seldenor Packet Header Template
    internal class PacketHeader : ISeldenorSerializable
    {
        /// Constructor of PacketHeader
        public PacketHeader()
        {
            // Same value as SeldenorProtocol.SELDENOR_MAGIC_NUMBER.
            magic = 0x42524F53;
            protocolMajor = SeldenorProtocol.SELDENOR_PROTOCOL_MAJOR;
            protocolMinor = SeldenorProtocol.SELDENOR_PROTOCOL_MINOR;
            // A new header describes a single final, uncompressed part of size 0, so Check rejects
            // it until PartSize is set to at least 28 for part 0.
            partType = SeldenorProtocol.SELDENOR_PART_FINAL;
            compression = SeldenorProtocol.SELDENOR_COMPRESSION_NONE;
            partSize = 0;
            partNumber = 0;
            reserved = 0;
        }

        /// <summary>
        /// Size of the whole part with its header counted, as Check's lower bounds of 20 and 28
        /// bytes imply.
        /// </summary>
        public int PartSize
        {
            get { return partSize; }
            set { partSize = value; }
        }

        public int PartNumber
        {
            get { return partNumber; }
            set { partNumber = value; }
        }

        public byte PartType
        {
            get { return partType; }
            set { partType = value; }
        }

        public byte Compression
        {
            get { return compression; }
            set { compression = value; }
        }

        /// <summary>
        /// Field order here is the wire layout: a 4-byte magic, four single bytes, then partSize,
        /// partNumber and reserved as 4-byte ints. Read must consume exactly the same order.
        /// </summary>
        public void Write(SeldenorWriter writer)
        {
            writer.Write(magic);
            writer.Write(protocolMajor);
            writer.Write(protocolMinor);
            writer.Write(partType);
            writer.Write(compression);
            writer.Write(partSize);
            writer.Write(partNumber);
            writer.Write(reserved);
        }

        public void Read(SeldenorReader reader)
        {
            // Nothing is validated while reading; call Check afterwards.
            magic = reader.ReadInt32();
            protocolMajor = reader.ReadByte();
            protocolMinor = reader.ReadByte();
            partType = reader.ReadByte();
            compression = reader.ReadByte();
            partSize = reader.ReadInt32();
            partNumber = reader.ReadInt32();
            reserved = reader.ReadInt32();
        }

        public long WriteLength
        {
            // 4 + 1×4 + 4×3 = 20 bytes, equal to SELDENOR_PACKET_HEADER_SIZE; a change to the
            // fields must keep both values in step.
            get { return 4 + 1 + 1 + 1 + 1 + 4 + 4 + 4; }
        }

        /// <summary>
        /// Returns the first failing check as an error code, or SELDENOR_ERROR_NOERROR.
        /// </summary>
        public int Check()
        {
            if (magic != 0x42524F53)
            {
                return (int)ErrorCode.SELDENOR_ERROR_INVALID_MAGIC_NUMBER; // not magic ('S', 'O', 'R', 'B')
            }

            // Both version bytes must equal this build's constants exactly, so a 2.0 or 2.2 header
            // is rejected like any other mismatch.
            if (protocolMajor != SeldenorProtocol.SELDENOR_PROTOCOL_MAJOR ||
                protocolMinor != SeldenorProtocol.SELDENOR_PROTOCOL_MINOR)
            {
                return (int)ErrorCode.SELDENOR_ERROR_INVALID_PACKET_HEADER;
            }

            // Only the three part markers are accepted; any other byte, including 0, is an invalid
            // header.
            if (partType != SeldenorProtocol.SELDENOR_PART_ABORT &&
                partType != SeldenorProtocol.SELDENOR_PART_FINAL &&
                partType != SeldenorProtocol.SELDENOR_PART_INTERMEDIATE)
            {
                return (int)ErrorCode.SELDENOR_ERROR_INVALID_PACKET_HEADER;
            }

            if (compression != SeldenorProtocol.SELDENOR_COMPRESSION_NONE &&
                compression != SeldenorProtocol.SELDENOR_COMPRESSION_USED &&
                compression != SeldenorProtocol.SELDENOR_COMPRESSION_USABLE)
            {
                return (int)ErrorCode.SELDENOR_ERROR_INVALID_PACKET_HEADER;
            }

            // A negative part number is rejected before the size checks run.
            if (partNumber < 0)
            {
                return (int)ErrorCode.SELDENOR_ERROR_INVALID_PACKET_HEADER;
            }

            // Part 0 also carries the MessageHeader, so its size must hold 28 bytes, while later
            // parts need only the 20-byte packet header. Example: partNumber 0 with partSize 24
            // fails, but partNumber 1 with partSize 24 passes. Sizes above 64000 fail in either
            // branch with the same error code that too-small sizes get.
            if (partNumber == 0)
            {
                if (partSize < SeldenorProtocol.SELDENOR_FIRST_HEADER_SIZE ||
                    partSize > SeldenorProtocol.MAX_SELDENOR_PACKET_SIZE)
                {
                    return (int)ErrorCode.SELDENOR_ERROR_PKTSIZE_TOO_SMALL;
                }
            }
            else
            {
                if (partSize < SeldenorProtocol.SELDENOR_PACKET_HEADER_SIZE ||
                    partSize > SeldenorProtocol.MAX_SELDENOR_PACKET_SIZE)
                {
                    return (int)ErrorCode.SELDENOR_ERROR_PKTSIZE_TOO_SMALL;
                }
            }

            return (int)ErrorCode.SELDENOR_ERROR_NOERROR;
        }

        /// <summary>
        /// Compared against the constant in Check; a mismatch is the first error reported.
        /// </summary>
        private int magic;              // Magic Number
        private byte protocolMajor;     // Seldenor Protocol major version
        private byte protocolMinor;     // Seldenor Protocol minor version
        private byte partType;          // Indicates Intermediate/Final packet
        private byte compression;       // Compression information
        private int partSize;           // Indicates packet size
        private int partNumber;         // Indicates packet order number
        /// <summary>
        /// Written as 0 and read back, but Check never inspects it.
        /// </summary>
        private int reserved;           // Reserved
    }

    /// <summary>
    /// 8-byte header that follows the packet header in the first part. Together they make the
    /// 28-byte SELDENOR_FIRST_HEADER_SIZE.
    /// </summary>
    internal class MessageHeader : ISeldenorSerializable
    {
        /// <summary>
        /// Writes the 8-byte layout: encoding major, encoding minor, message type, request type,
        /// then a 4-byte reserved int. Read mirrors this order.
        /// </summary>
        public void Write(SeldenorWriter writer)
        {
            writer.Write(encodingMajor);
            writer.Write(encodingMinor);
            writer.Write(messageType);
            writer.Write(requestType);
            writer.Write(reserved);
        }

        public void Read(SeldenorReader reader)
        {
            encodingMajor = reader.ReadByte();
            encodingMinor = reader.ReadByte();
            messageType = reader.ReadByte();
            requestType = reader.ReadByte();
            reserved = reader.ReadInt32();
        }

        public long WriteLength
        {
            get { return 1 + 1 + 1 + 1 + 4; }
        }
        
        /// <summary>
        /// Used on the sending side. The encoding version always comes from this build, so a header
        /// built here passes Check's version test.
        /// </summary>
        public MessageHeader(
            byte msgType,
            byte reqType)
        {
            encodingMajor = SeldenorProtocol.SELDENOR_ENCODING_MAJOR;
            encodingMinor = SeldenorProtocol.SELDENOR_ENCODING_MINOR;
            messageType = msgType;
            requestType = reqType;
            reserved = 0;
        }

        /// <summary>
        /// The default constructor sets both types to INVALID (0), so Check fails until Read fills
        /// them. The 0 in requestType matches SELDENOR_REQUEST_SYNC, though, so only messageType makes
        /// it fail.
        /// </summary>
        public MessageHeader()
        {
            encodingMajor = SeldenorProtocol.SELDENOR_ENCODING_MAJOR;
            encodingMinor = SeldenorProtocol.SELDENOR_ENCODING_MINOR;
            messageType = SeldenorProtocol.SELDENOR_MESSAGE_TYPE_INVALID;
            requestType = SeldenorProtocol.SELDENOR_MESSAGE_TYPE_INVALID;
            reserved = 0;
        }

        public int Check()
        {
            // The encoding version must match exactly, separately from the protocol version that
            // PacketHeader checks.
            if (encodingMajor != SeldenorProtocol.SELDENOR_ENCODING_MAJOR ||
                encodingMinor != SeldenorProtocol.SELDENOR_ENCODING_MINOR)
            {
                return (int)ErrorCode.SELDENOR_ERROR_INVALID_PACKET_HEADER;
            }

            // Only CLOSE, REQUEST, REPLY and CANCEL pass; the INVALID value set by the default
            // constructor does not.
            if (messageType != SeldenorProtocol.SELDENOR_MESSAGE_TYPE_CLOSE &&
                messageType != SeldenorProtocol.SELDENOR_MESSAGE_TYPE_REQUEST &&
                messageType != SeldenorProtocol.SELDENOR_MESSAGE_TYPE_REPLY &&
                messageType != SeldenorProtocol.SELDENOR_MESSAGE_TYPE_CANCEL)
            {
                return (int)ErrorCode.SELDENOR_ERROR_INVALID_PACKET_HEADER;
            }

            // SYNC is 0 and ASYNC is 1; any other request byte fails.
            if (requestType != SeldenorProtocol.SELDENOR_REQUEST_ASYNC &&
                requestType != SeldenorProtocol.SELDENOR_REQUEST_SYNC)
            {
                return (int)ErrorCode.SELDENOR_ERROR_INVALID_PACKET_HEADER;
            }

            return (int)ErrorCode.SELDENOR_ERROR_NOERROR;
        }

        public byte MessageType
        {
            get { return messageType; }
            set { messageType = value; }
        }

        public byte RequestType
        {
            get { return requestType; }
            set { requestType = value; }
        }

        private byte encodingMajor;
        private byte encodingMinor;
        private byte messageType;
        private byte requestType;
        private int reserved;
    }

    internal class RequestHeader : ISeldenorSerializable
    {
        /// <summary>
        /// Unlike the fixed headers, this one has variable length: a gap byte and a request id,
        /// then the two strings in SeldenorWriter's string encoding. Read must follow the same
        /// order.
        /// </summary>
        public void Write(SeldenorWriter writer)
        {
            writer.Write(NetworkGap);
            writer.Write(RequestId);
            writer.Write(ObjectName);
            writer.Write(OperationName);
        }

        public void Read(SeldenorReader reader)
        {
            NetworkGap = reader.ReadByte();
            RequestId = reader.ReadInt32();
            ObjectName = reader.ReadString();
            OperationName = reader.ReadString();
        }

        public long WriteLength
        {
            get
            {
                // Summed from SeldenorWriter.LengthOf for each field, so the total changes with
                // the lengths of ObjectName and OperationName.
                return
                    SeldenorWriter.LengthOf(NetworkGap) +
                    SeldenorWriter.LengthOf(RequestId) +
                    SeldenorWriter.LengthOf(ObjectName) +
                    SeldenorWriter.LengthOf(OperationName) ;
            }
        }

        public byte NetworkGap;
        public int RequestId;
        public string ObjectName;
        public string OperationName;
    }

    internal class ResponseHeader : ISeldenorSerializable
    {
        public void Write(SeldenorWriter writer)
        {
            // Fixed layout of request id, reply status, then servant time as an 8-byte double.
            // ProxyHelper compares RequestId with the id it sent and returns ReplyStatus as its
            // result.
            writer.Write(RequestId);
            writer.Write(ReplyStatus);
            writer.Write(ServantTime);
        }

        public void Read(SeldenorReader reader)
        {
            RequestId = reader.ReadInt32();
            ReplyStatus = reader.ReadInt32();
            ServantTime = reader.ReadDouble();
        }

        public long WriteLength
        {
            get
            {
                return 4 + 4 + 8; // = 16
            }
        }

        public int RequestId;
        public int ReplyStatus;
        public double ServantTime;
    }
}
