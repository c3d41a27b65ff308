using System;

namespace Seldenor.Impl
{
    /// <summary>
    /// Construct a ObjectAdapterFactory object which is used to create ObjectAdapter.
    /// </summary>
    public sealed class ObjectAdapterFactory
    {
        internal ObjectAdapterFactory(Instance _instance, ICommunicator _communicator)
        {
            m_instance = _instance;
            m_communicator = _communicator;
        }
        /// <summary>
        /// Create a new ObjectAdapter instance.
        /// </summary>
        /// <param name="name">name of the ObjectAdapter</param>
        /// <returns>the new instance of ObjectAdapter</returns>
        public IObjectAdapter CreateObjectAdapter(String name)
        {
            // Every call builds a new adapter. Names are not checked or cached, so asking for the
            // same name twice gives two distinct adapters.
            IObjectAdapter rtn = new ObjectAdapter(m_instance, m_communicator, name);
            return rtn;
        }

        // private members
        private Instance m_instance;
        private ICommunicator m_communicator;
    }    
}
