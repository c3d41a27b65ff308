using System;

namespace Seldenor
{
    /// <summary>
    /// Context class. It contains the client's information for current request.
    /// </summary>
    public class Context
    {
        /// <summary>
        /// The request handle of the native code.
        /// </summary>
        public Object Handle;

        /// <summary>
        /// The name of the operation.
        /// </summary>
        public String OperationName;
        
        /// <summary>
        /// The name of the servant object.
        /// </summary>
        public String ObjectName;

        /// <summary>
        /// The mode of the invocation
        /// </summary>
        public OperationMode OpMode;
        
        /// <summary>
        /// The Gap mode through network.
        /// </summary>
        public NetworkGapType NetworkGapMode;

        /// <summary>
        /// The name of the object adapter.
        /// </summary>
        public String ObjectAdapterName;
    }
}
