namespace Seldenor.Impl
{
    using System;

    /// Seldenor Protocol Definition
    public abstract class SeldenorProtocol
    {
        //! Seldenor Protocol Major Version
        public const byte SELDENOR_PROTOCOL_MAJOR = (byte)2;
        //! Seldenor Protocol Minor Version
        public const byte SELDENOR_PROTOCOL_MINOR = (byte)1;

        //! Seldenor Encoding Major Version
        public const byte SELDENOR_ENCODING_MAJOR = (byte)2;
        //! Seldenor Encoding Minor Version
        public const byte SELDENOR_ENCODING_MINOR = (byte)0;

        //! Packet body is intermediate
        public const byte SELDENOR_PART_INTERMEDIATE = (byte)73;
        //! Packet body is end
        public const byte SELDENOR_PART_FINAL = (byte)70;
        //! Cancel operation
        public const byte SELDENOR_PART_ABORT = (byte)65;

        //! Magic Number "SORB"
        public const int SELDENOR_MAGIC_NUMBER = 0x42524F53;

        //! Message type is invalid
        public const byte SELDENOR_MESSAGE_TYPE_INVALID = (byte)0;
        //! Message type is invocation request
        public const byte SELDENOR_MESSAGE_TYPE_REQUEST = (byte)82;
        //! Message type is invocation response
        public const byte SELDENOR_MESSAGE_TYPE_REPLY = (byte)80;
        //! Message type is close
        public const byte SELDENOR_MESSAGE_TYPE_CLOSE = (byte)67;
        /// Message type is cancel
        public const byte SELDENOR_MESSAGE_TYPE_CANCEL = (byte)88;

        /// compression option is none
        public const byte SELDENOR_COMPRESSION_NONE = (byte)0;

        /// compression option is used
        public const byte SELDENOR_COMPRESSION_USED = (byte)1;

        /// compression option is usable
        public const byte SELDENOR_COMPRESSION_USABLE = (byte)2;

        //! Request type is synchronous
        public const byte SELDENOR_REQUEST_SYNC = (byte)0;
        //! Request type is asynchronous
        public const byte SELDENOR_REQUEST_ASYNC = (byte)1;

        //! Seldenor Packet Header Length
        public const int SELDENOR_PACKET_HEADER_SIZE = 20; // 4 + 1 + 1 + 1 + 1 + 4 + 4 + 4
        //! Seldenor First Packet Header Length
        public const int SELDENOR_FIRST_HEADER_SIZE = 28; // 4 + 1 + 1 + 1 + 1 + 4 + 4 + 4 + 1 + 1 + 1 + 1 + 4
        //! Maximum Single Packet Size
        public const int MAX_SELDENOR_PACKET_SIZE = 64000; // 64Kbyte
        //! Maximum Single Packet Payload Size
        public const int MAX_SELDENOR_PLAYLOAD_SIZE = 63980; // 64Kbyte - Seldenor header length
        //! Minimum Single Packet Size
        public const int MIN_SELDENOR_PACKET_SIZE = 20; // 20byte
        //! Minimum Payload Size for compress
        public const int MIN_COMPRESSION_PLAYLOAD_SIZE = 100; // 100byte

        //! for TCP
        public const int DISENABLE_NAGLE = 1;

        //! string read block size
        public const int SELDENOR_STREAM_CHAR_TO_READ = 64;
        //! blob (array of octets) read block size
        public const int SELDENOR_STREAM_BLOB_BUF_SIZE = 65536;
    }
}
