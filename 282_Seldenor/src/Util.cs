using System.Threading;

namespace Seldenor
{
    /// <summary>
    /// This class provide utility routines for initializing Freedom.
    /// </summary>
    public sealed class Util
    {
        /// <summary>
        /// Provides access to the Freedom logger.
        /// </summary>
        /// <returns>The logger object.</returns>
        public static ILogger Logger
        {
            get { return logger; }
        }


        //
        // Creates a local communicator instance from specified Initialization data.
        //
        /// <summary>
        /// Creates a processless communicator instance from specified Initialization data.
        /// </summary>
        /// <returns>A local communicator instance.</returns>
        public static ICommunicator Initialize()
        {
            // The overloads without a flag always open the logger. Pass false to a flag overload
            // to create a communicator without opening it.
            Logger.Open();
            return new Impl.Communicator(new Impl.Instance(new InitializationData()));
        }
        public static ICommunicator Initialize(bool bTryEnableLog)
        {
            if(bTryEnableLog)
                Logger.Open();
            return new Impl.Communicator(new Impl.Instance(new InitializationData()));
        }     

        //
        // Creates a local communicator instance from specified Initialization data.
        // 
	/// <summary>
 	/// Create a processless communicator instance from specified initialization data.
	/// </summary>
	/// <param name="initData">Initialization data.</param>
	/// <returns>A Processless communicator instance.</returns>
        public static ICommunicator Initialize(bool bTryEnableLog, InitializationData initData)
        {
            if (bTryEnableLog)
                Logger.Open();            
            return new Impl.Communicator(new Impl.Instance(initData));
        }

	/// <summary>
 	/// Create a processless communicator instance from specified initialization data.
	/// </summary>
	/// <param name="initData">Initialization data.</param>
	/// <returns>A Processless communicator instance.</returns>
        public static ICommunicator Initialize(InitializationData initData)
        {
            Logger.Open();
            return new Impl.Communicator(new Impl.Instance(initData));
        }

        /// <summary>
        /// Creates a server-only communicator instance with no service from .ini.
        /// </summary>
        /// <returns>A server communicator instance.</returns>
        public static ICommunicator ServerInitialize()
        {
            Logger.Open();
            // The server-only and client-only factories differ from Initialize only in the
            // communicator type built over the instance.
            return new Impl.ServerCommunicator(new Impl.Instance(new InitializationData()));
        }


        /// <summary>
        /// Creates a server-only communicator instance with no service from .ini.
        /// </summary>
        /// <param name="bTryEnableLog">Whether to enable the log file.</param>
        /// <param name="initData">Initialization data.</param>
        /// <returns>A server communicator instance.</returns>
        public static ICommunicator ServerInitialize(bool bTryEnableLog, InitializationData initData)
        {
            if (bTryEnableLog)
                Logger.Open();
            return new Impl.ServerCommunicator(new Impl.Instance(initData));
        }


        /// <summary>
        /// Creates a client-only communicator instance from specified Initialization data.
        /// </summary>
        /// <returns>A client communicator instance.</returns>
        public static ICommunicator ClientInitialize()
        {
            Logger.Open();
            return new Impl.ClientCommunicator(new Impl.Instance(new InitializationData()));
        }


        /// <summary>
        /// Creates a client-only communicator instance from specified Initialization data.
        /// </summary>
        /// <param name="bTryEnableLog">Whether to enable the log file.</param>
        /// <param name="initData">Initialization data.</param>
        /// <returns>A client communicator instance.</returns>
        public static ICommunicator ClientInitialize(bool bTryEnableLog, InitializationData initData)
        {
            if (bTryEnableLog)
                Logger.Open();
            return new Impl.ClientCommunicator(new Impl.Instance(initData));
        }


        //
        // Get a thread-safe unique id
        //
        public static int GetUniqueRequestId()
        {
            // Interlocked makes the increment atomic across threads, so no two callers get the
            // same value until the counter wraps. The first id is 1, and after int.MaxValue the
            // next is int.MinValue.
            return Interlocked.Increment(ref UniqueRequestId);
        }

        /// <summary>
        /// The class has only static members, and the private constructor prevents instances.
        /// </summary>
        private Util()
        {
        }

        /// <summary>
        /// Every communicator in the process shares this one logger. It is created once when the
        /// class is first used, and each factory call that enables logging calls Open on this same
        /// object.
        /// </summary>
        private static ILogger logger = new Impl.SeldenorFileLogger();
        private static int UniqueRequestId;
    }
}
