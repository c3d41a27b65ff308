/*
 * Holds six performance figures for callers to fill in and read: two timings as doubles and four
 * byte counts as longs. Each is a plain get/set property over its own private field, with no
 * validation, locking or arithmetic, so every value starts at zero and changes only when a caller
 * assigns it.
 */
namespace Seldenor
{
    /// <summary>
    /// Summary description for SeldenorPerfmon.
    /// </summary>
    public class SeldenorPerfmon
    {
        /// <summary>
        /// No unit is enforced; the value is returned exactly as last assigned.
        /// </summary>
        public double NetworkTime
        {
            get
            {
                return networkTime;
            }
            set
            {
                networkTime = value;
            }
        }
        public double ServantTime
        {
            get
            {
                return servantTime;
            }
            set
            {
                servantTime = value;
            }
        }
        public long SendBytes
        {
            get
            {
                return sendBytes;
            }
            set
            {
                sendBytes = value;
            }
        }
        public long RecvBytes
        {
            get
            {
                return recvBytes;
            }
            set
            {
                recvBytes = value;
            }
        }
        /// <summary>
        /// Stored independently of SendBytes; this class computes no relation between the two, so
        /// callers must set both.
        /// </summary>
        public long RealSendBytes
        {
            get
            {
                return realSendBytes;
            }
            set
            {
                realSendBytes = value;
            }
        }
        public long RealRecvBytes
        {
            get
            {
                return realRecvBytes;
            }
            set
            {
                realRecvBytes = value;
            }
        }
        // private members
        private double networkTime;
        private double servantTime;
        private long sendBytes;
        private long recvBytes;
        private long realSendBytes;
        private long realRecvBytes;
    }
}
